// Stand-in for UnityEngine.Sprite, SpriteRenderer, Material, Shader, Texture2D, AudioClip, AudioSource and AndroidJavaObject (Unity engine), headless.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Sprite : Object { } // blank art: only its name

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		Material _material;
		public Material material { get { return _material ??= new Material(Shader.Find("Sprites/Default")); } set { _material = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Every name gives a new shader with that name here, while Unity's Shader.Find returns
		/// null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		[NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		[NonSerialized] readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

		public void SetFloat(string property, float value) { floats[property] = value; }
		public void SetColor(string property, Color value) { colors[property] = value; }
	}

	// RGBA pixels, row 0 at the bottom. Nothing is drawn here, so the screen reads back as opaque black.
	public class Texture2D : Object
	{
		readonly byte[] pixels;
		public int width { get; }
		public int height { get; }

		public Texture2D(int width, int height)
		{
			this.width = Math.Max(1, width); this.height = Math.Max(1, height);
			pixels = new byte[this.width * this.height * 4];
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
				{
					int px = destX + x, py = destY + y;
					if (px < 0 || py < 0 || px >= width || py >= height) continue;
					int i = (py * width + px) * 4;
					pixels[i] = pixels[i + 1] = pixels[i + 2] = 0; pixels[i + 3] = 255;
				}
		}

		public void Apply() { } // nothing to upload

		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
				for (int y = height - 1; y >= 0; y--)
				{
					z.WriteByte(0); // filter: none
					z.Write(pixels, y * width * 4, width * 4);
				}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new MemoryStream();
			WriteInt(ihdr, width); WriteInt(ihdr, height);
			ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }); // 8 bits, RGBA, deflate, no filter method, no interlace
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteInt(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }); }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = type.Select(ch => (byte)ch).ToArray();
			WriteInt(s, data.Length);
			s.Write(head); s.Write(data);
			WriteInt(s, (int)Crc(Crc(0xFFFFFFFFu, head), data) ^ -1);
		}

		static uint[] crcTable;
		static uint Crc(uint crc, byte[] data)
		{
			if (crcTable == null)
			{
				crcTable = new uint[256];
				for (uint n = 0; n < 256; n++)
				{
					uint c = n;
					for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					crcTable[n] = c;
				}
			}
			foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
			return crc;
		}
	}

	public class AudioClip : Object { } // blank: only its name

	// Silent: it keeps what a speaker would be doing.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		[NonSerialized] bool playing;

		public void Play() { playing = clip != null; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { } // overlaps whatever plays; blank clips end at once
		public bool isPlaying => playing && loop; // a blank clip is 0 s long: only a looping one keeps playing
	}

	public class AndroidJavaObject
	{
		readonly string className;

		/// <summary>
		/// No Java object is made here and the call is only logged, while Unity's constructor
		/// builds an instance of the named Java class through JNI.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Debug.Log("AndroidJavaObject new " + className + "(" + string.Join(", ", args) + "): no Java here");
		}

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaObject " + className + "." + methodName + "(" + string.Join(", ", args) + "): no Java here");
		}
	}
}
