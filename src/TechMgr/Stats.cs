using System;
using UnityEngine;

namespace TechMgr
{
	/// <summary>
	/// Seconds the app has been open, summed over launches. Saved with the game (StatsDb).
	/// </summary>
	public static class Stats
	{
		static int secondsBeforeLaunch;

		public static int AccumAppTimeInSeconds
		{
			get { return secondsBeforeLaunch + (int)Time.realtimeSinceStartup; }
		}

		public static void Load()
		{
			secondsBeforeLaunch = Datastore.GetModel<StatsDb>().accumAppTimeInSeconds;
		}

		public static void Save()
		{
			Datastore.GetModel<StatsDb>().accumAppTimeInSeconds = AccumAppTimeInSeconds;
			Datastore.SaveModelToDisk<StatsDb>();
		}
	}

	[Serializable]
	public class StatsDb
	{
		public int accumAppTimeInSeconds;
	}
}
