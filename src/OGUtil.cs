/*
 * Static helpers: platform checks against Unity's Application, an RRGGBBAA hex colour parser and
 * zero padding for numbers.
 */
using System.Globalization;
using UnityEngine;

public static class OGPlatform
{
	public static bool IsEditor { get { return Application.isEditor; } }
	public static bool IsAndroid { get { return Application.platform == RuntimePlatform.Android; } }
	public static bool IsIOS { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }
}

public static class OGGameUtil
{
	/// <summary>
	/// "RRGGBBAA", two hex digits a channel.
	/// </summary>
	public static Color HexToColor(string hex)
	{
		float[] c = new float[4];
		// Each pair at offset i*2 is parsed as hex and divided by 255, so "FF8000FF" gives 1,
		// about 0.502, 0, 1. Fewer than eight characters makes Substring throw.
		for (int i = 0; i < 4; i++)
			c[i] = int.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber) / 255f;
		return new Color(c[0], c[1], c[2], c[3]);
	}
}

public static class OGTechUtil
{
	/// <summary>
	/// For example PadZero(7, 4) gives "0007".
	/// </summary>
	public static string PadZero(int value, int length)
	{
		// Longer numbers are not cut: PadZero(12345, 4) gives "12345".
		return value.ToString().PadLeft(length, '0');
	}
}
