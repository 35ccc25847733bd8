// Stand-in for TechMgr's rewarded-video ad service: a loaded video "plays" at once and pays its reward.
using System;

namespace TechMgr
{
	public static class Ad
	{
		public static event Action<string, double> OnVideoRewarded;
		public static event Action OnVideoClosed;

		static bool loaded;

		public static void LoadVideo() { loaded = true; }

		public static bool HasVideo() { return loaded; }

		public static void ShowVideo()
		{
			if (!loaded) return;
			loaded = false;
			Console.WriteLine("Ad: video played");
			OnVideoRewarded?.Invoke("Video", 1);
			OnVideoClosed?.Invoke();
		}
	}
}
