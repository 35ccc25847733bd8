// Stand-in for UnityEngine.Application, Debug, Screen, Input and Camera (Unity engine), headless.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	// The player runs as an Android phone on a local network.
	public static class Application
	{
		public static bool isEditor => false;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate { get; set; } = -1;

		// GAME_DATA_DIR, else GameData beside the program; made if missing.
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(AppContext.BaseDirectory, "GameData");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
	}

	public static class Debug
	{
		static void Write(string kind, object message) { Console.Out.WriteLine(kind + (message ?? "Null")); }
		public static void Log(object message) { Write("[Log] ", message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogError(object message) { Write("[Error] ", message); }
		public static void LogException(Exception exception) { Write("[Exception] ", exception); }
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 2272;
	}

	public static class Input
	{
		public static Vector3 mousePosition => Engine.mousePosition;
	}

	// The scene's camera: orthographic, half-height 11.36 world units, so the 1280 x 2272 screen spans ±6.4 x ±11.36
	// around the camera (100 canvas units = 1 world unit on canvases scaled 0.01).
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 11.36f;

		// The enabled camera of an active live object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
					if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float h = orthographicSize, w = h * Screen.width / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2f - 1f) * w, c.y + (p.y / Screen.height * 2f - 1f) * h, c.z + p.z);
		}
	}
}
