// Stand-in for TechMgr's native phone dialogs: alerts stay open until answered, share sheets are printed.
using System;
using System.Collections.Generic;
using System.IO;

namespace TechMgr
{
	public static class NativeHelper
	{
		class Alert { public string title, message; public string[] buttons; public Action<int> onDismissed; }

		// Open alerts, the newest (on top) last.
		static readonly List<Alert> alerts = new List<Alert>();
		static Alert Top { get { return alerts.Count > 0 ? alerts[alerts.Count - 1] : null; } }

		public static bool IsAlertOpen { get { return alerts.Count > 0; } }
		public static string AlertTitle { get { return Top?.title; } }
		public static string AlertMessage { get { return Top?.message; } }
		public static string[] AlertButtons { get { return Top?.buttons; } }

		public static void ShowAlert(string title, string message, string button, string secondButton = null, Action<int> onDismissed = null)
		{
			var alert = new Alert { title = title, message = message, onDismissed = onDismissed,
				buttons = secondButton == null ? new[] { button } : new[] { button, secondButton } };
			alerts.Add(alert);
			Console.WriteLine("Alert: " + title + " | " + message.Replace("\n", " ") + " | [0] " + button + (secondButton == null ? "" : " [1] " + secondButton));
		}

		// The player presses button 0 or 1 of the open alert: it closes and tells its caller. False when there is no such button.
		public static bool Answer(int button)
		{
			Alert alert = Top;
			if (alert == null || button < 0 || button >= alert.buttons.Length) return false;
			alerts.Remove(alert);
			Console.WriteLine("Alert answered: " + alert.buttons[button]);
			alert.onDismissed?.Invoke(button);
			return true;
		}

		public static void ShowViralSurvey()
		{
			Console.WriteLine("Viral survey: shown");
		}

		public static void ShareCustomImage(string text, string url, string imagePath)
		{
			Console.WriteLine("Share sheet: " + text.Replace("\n", " ") + " " + url + " | image " + imagePath
				+ (File.Exists(imagePath) ? " (" + new FileInfo(imagePath).Length + " bytes)" : " (missing)"));
		}
	}
}
