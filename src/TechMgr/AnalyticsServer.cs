using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace TechMgr
{
	/// <summary>
	/// Uploads the analytics as one JSON body (POST) to env ANALYTICS_SERVER_URL, else
	/// OGKey.OGAnalyticsServerUrl. The upload runs in the background; a failure is only logged.
	/// </summary>
	public static class AnalyticsServer
	{
		/// <summary>
		/// Fields the server side collects by itself.
		/// </summary>
		[Serializable]
		public class AutoDb
		{
			public int highestStageOrderPassed;
			public bool isNotRobot;
		}

		[Serializable]
		class Upload
		{
			public string sku, appVersion;
			public int buildNumber, accumAppTimeInSeconds;
			public AutoDb auto;
			public AnalyticsDB custom;
		}

		public static AutoDb m_autoDb = new AutoDb();
		static AnalyticsDB analyticsDb = new AnalyticsDB();
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

		/// <summary>
		/// The latest upload, for whoever needs to wait for it.
		/// </summary>
		public static Task lastUpload = Task.CompletedTask;

		/// <summary>
		/// A real player touched the screen: later uploads count as a person's.
		/// </summary>
		public static void ConfirmImNotRobot()
		{
			m_autoDb.isNotRobot = true;
		}

		public static void PostDataToServer()
		{
			if (!OGKey.EnableAllTech || !OGKey.EnableOGAnalyticsServer)
				return;
			analyticsDb.__UpdateCustomFieldsBeforeUploading();
			string json = JsonUtility.ToJson(new Upload { sku = OGKey.Sku, appVersion = OGKey.AppVersion, buildNumber = OGKey.BuildNumber,
				accumAppTimeInSeconds = Stats.AccumAppTimeInSeconds, auto = m_autoDb, custom = analyticsDb });
			string url = Environment.GetEnvironmentVariable("ANALYTICS_SERVER_URL");
			if (string.IsNullOrEmpty(url))
				url = OGKey.OGAnalyticsServerUrl;
			lastUpload = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage response = await http.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json"));
					if (!response.IsSuccessStatusCode)
						Debug.Log("[AnalyticsServer] upload refused: " + (int)response.StatusCode);
				}
				catch (Exception e)
				{
					Debug.Log("[AnalyticsServer] upload failed: " + e.Message);
				}
			});
		}
	}
}
