using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stage and global tuning. Load reads the shipped tuner data (Resources/TunerDB) at boot.
/// </summary>
public static class OGTuner
{
	public static List<StageParameters> stageParam;
	public static GlobalParameters globalParam;

	public static void Load()
	{
		TunerDB db = JsonUtility.FromJson<TunerDB>((Resources.Load("TunerDB") as TextAsset).text);
		stageParam = db.ABSet[0].stageParam;
		globalParam = new GlobalParameters();
		Debug.Log("[OGTuner] " + db.tunerName + " v" + db.tunerVersion + ": " + stageParam.Count + " stages");
	}
}

/// <summary>
/// One test group of the tuner data: the first 100 stages, which GameScene extends to 1000.
/// </summary>
[System.Serializable]
public class ABSet
{
	public List<StageParameters> stageParam;
}
