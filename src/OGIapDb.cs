/*
 * Serializable persisted model holding the product catalog with cached prices, plus pending
 * purchase and restore entries kept across restarts.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class OGIapDb
{
    public int dbIapDsVersion;
    public List<OGIapProductData> checkProductPurchaseDataList = new List<OGIapProductData>();
    public List<OGIapProductData> productDataList = new List<OGIapProductData>();
}

public static class OGIapDbHelper
{
	/// <summary>
	/// Saves through Datastore by model type rather than through the passed instance.
	/// </summary>
	public static void SaveModelToDisk (this OGIapDb db)
	{
		TechMgr.Datastore.SaveModelToDisk<OGIapDb> ();
	}
}
