using UnityEngine;

namespace TechMgr
{
	/// <summary>
	/// Called by GameMgr.Awake: loads the saved data and starts the plug-ins.
	/// </summary>
	public static class Boot
	{
		public static void Init(GameObject host)
		{
			Datastore.Load();
			Stats.Load();
			AnalyticsServer.m_autoDb = new AnalyticsServer.AutoDb();
			Backdoor.rows.Clear();

			OGIap iap = new GameObject("OGIap").AddComponent<OGIap>();
			iap.transform.SetParent(host.transform, false);
			iap.Init();
			iap._RegisterBackdoor();
		}
	}
}
