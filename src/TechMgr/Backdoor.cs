using System;
using System.Collections.Generic;

namespace TechMgr
{
	/// <summary>
	/// The developer backdoor: keeps the rows the plug-ins register (a title, a button, or an empty
	/// spacing row), the status line and whether its knob shows. It draws nothing.
	/// </summary>
	public static class Backdoor
	{
		public class Row
		{
			public string title;
			public Action onClick;
		}

		public static bool isKnobEnabled;
		public static string status = string.Empty;
		public static List<Row> rows = new List<Row>();

		public static void EnableKnob() { isKnobEnabled = true; }
		public static void DisableKnob() { isKnobEnabled = false; }
		public static void AddTitle(string title) { rows.Add(new Row { title = title }); }
		public static void AddButton(string title, Action onClick) { rows.Add(new Row { title = title, onClick = onClick }); }
		public static void AddSpacing() { rows.Add(new Row()); }
		public static void SetStatus(string text) { status = text; }
	}
}
