using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace TechMgr
{
	/// <summary>
	/// Saved models, one file each in persistentDataPath named after the type: GameDb.json,
	/// OGIapDb.json, StatsDb.json (.xml where OGKey.OGDatastoreSaveAsXml).
	/// </summary>
	public static class Datastore
	{
		public static GameDb GameDb;

		static Dictionary<Type, object> models = new Dictionary<Type, object>();

		/// <summary>
		/// At boot: reads the saved game, and sets up a new one once.
		/// </summary>
		public static void Load()
		{
			models.Clear();
			GameDb = GetModel<GameDb>();
			if (GameDb.isVirginDb)
				SetUpVirginDb();
		}

		public static T GetModel<T>() where T : new()
		{
			object model;
			if (!models.TryGetValue(typeof(T), out model))
			{
				string path = PathOf(typeof(T));
				if (!File.Exists(path))
					model = new T();
				else if (OGKey.OGDatastoreSaveAsXml)
					using (StreamReader reader = new StreamReader(path))
						model = new XmlSerializer(typeof(T)).Deserialize(reader);
				else
					model = JsonUtility.FromJson<T>(File.ReadAllText(path));
				models[typeof(T)] = model;
			}
			return (T)model;
		}

		public static void SaveModelToDisk<T>() where T : new()
		{
			T model = GetModel<T>();
			if (OGKey.OGDatastoreSaveAsXml)
				using (StreamWriter writer = new StreamWriter(PathOf(typeof(T))))
					new XmlSerializer(typeof(T)).Serialize(writer, model);
			else
				File.WriteAllText(PathOf(typeof(T)), JsonUtility.ToJson(model));
		}

		public static void SaveGameDbToDisk()
		{
			SaveModelToDisk<GameDb>();
			Stats.Save();
		}

		static string PathOf(Type type)
		{
			return Path.Combine(Application.persistentDataPath, type.Name + (OGKey.OGDatastoreSaveAsXml ? ".xml" : ".json"));
		}

		/// <summary>
		/// The lists the scripts index but build only while null (a saved null list loads empty) are
		/// made here as GameModel.Init and StoreModel.InitNoData make them; the rest is left to them.
		/// </summary>
		static void SetUpVirginDb()
		{
			GameDb.tipCoinLeftList = new List<int>();
			for (int i = 0; i < 41; i++)
				GameDb.tipCoinLeftList.Add(OGTuner.globalParam.tipCoin);
			GameDb.fruitFrameDataList = FrameDataOf(OGTuner.globalParam.fruitItemList);
			GameDb.knifeFrameDataList = FrameDataOf(OGTuner.globalParam.knifeItemList);
			GameDb.wallFrameDataList = FrameDataOf(OGTuner.globalParam.wallItemList);
			GameDb.isVirginDb = false;
		}

		static List<FrameData> FrameDataOf(List<StoreView.FrameList> items)
		{
			List<FrameData> list = new List<FrameData>();
			foreach (StoreView.FrameList item in items)
				if (item.sku != "Null")
					list.Add(new FrameData { sku = item.sku, itemAnalyticsOrder = -1 });
			return list;
		}
	}
}
