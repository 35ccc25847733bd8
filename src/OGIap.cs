/*
 * Wraps store in-app billing for a Unity plugin: Init loads the saved OGIapDb and starts Prime31
 * IAP. Once billing is ready, product prices are fetched, cached and saved. PurchaseProduct and
 * RestoreProduct first record a pending entry on disk, then call the store or the native Android
 * object, and report back through OnPurchaseProductComplete or OnRestoreProductComplete. Native
 * replies arrive in string-argument methods that run the single stored completion handler, and
 * consumables are then reset natively so they can be bought again. One busy flag lets only one
 * operation run at a time; each reply clears it, or a 15-second timer does.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Prime31;
using UnityEngine;

using Assets.script;

public class OGIap : BasePlugin, IOGIap
{
	/// <summary>
	/// Created lazily by JavaObject and left null in the editor.
	/// </summary>
	private AndroidJavaObject m_javaObject;

	/// <summary>
	/// Set only in OnInitComplete; purchase and restore return early until it is true.
	/// </summary>
	private bool isBillingSupported;

	private OGIapDb m_db;
	public List<OGIapProductData> ProductDataList { get {return m_db.productDataList;} }

	/// <summary>
	/// Set through SetIsBusyTrue and cleared by the reply handlers, the idle branches, or the
	/// 15-second coroutine.
	/// </summary>
	private bool m_isBusy;

	public OGIapDelegate OnPurchaseProductComplete { get; set; }

	public OGIapDelegate OnRestoreProductComplete { get; set; }

	/// <summary>
	/// Holds one pending native-check handler only; each RestoreProduct or CheckHasPurchaseProduct
	/// call replaces it, and OnCheckHasPurchaseProductComplete runs it.
	/// </summary>
	private System.Action<bool> OnCheckHasPurchaseProductCompleteEvent;

	// [門牌10: Initialization]
	public override void Init()
	{
		m_db = TechMgr.Datastore.GetModel<OGIapDb> ();
		// The list is made non-null before the enable check, so ProductDataList can be read even
		// when IAP is switched off.
		if (m_db.productDataList == null) 
		{
			m_db.productDataList = new List<OGIapProductData>();
		}

	    if(!OGKey.EnableAllTech || !OGKey.EnableOGIap){return;}

		Init (OGKey.OGIapAndroidInAppBillingBase64EncodedRSAPublicKey);
	}

	private void Init(string inAppBillingBase64EncodedRSAPublicKey)
	{
		// An empty key is only logged; Prime31 init still runs with it.
		if (string.IsNullOrEmpty (inAppBillingBase64EncodedRSAPublicKey)) 
		{
            Debug.Log ("[OGIap] Init :: inAppBillingBase64EncodedRSAPublicKey null");
		}

		//=================================================
		Prime31.IAP.init (inAppBillingBase64EncodedRSAPublicKey);
	}

	/// <summary>
	/// Marks billing as usable, then requests prices for the cached catalog.
	/// </summary>
	void OnInitComplete ()
	{
		// done!
		isBillingSupported = true;
		UpdateCurrencyFromStore ();
	}

	void UpdateCurrencyFromStore ()
	{
		// Nothing is requested when the catalog is empty.
		if(ProductDataList == null){return;}
		if(ProductDataList.Count <= 0){return;}

		List<string> productIdList = new List<string> ();
		ProductDataList.ForEach( (x)=>{productIdList.Add(x.productId);} );

		//=================================================
		Prime31.IAP.requestProductData( productIdList.ToArray(), productIdList.ToArray(), OnRequestProductDataComplete );
	}

	void OnRequestProductDataComplete (List<IAPProduct> productList)
	{
		if (productList != null)
		{
			foreach (IAPProduct product in productList) 
			{
				// Each returned product is matched by exact id against the catalog, and unknown
				// ids are skipped. Example: currencyCode "USD" and price "0.99" give priceString
				// "USD0.99".
				OGIapProductData data = m_db.productDataList.Find((x)=>{ return (string.Compare(product.productId, x.productId) == 0);});

				if (data != null) 
				{
					data.priceString = product.currencyCode + product.price;
				}
			}
			TechMgr.Datastore.SaveModelToDisk<OGIapDb> ();
		}

		// On Android, pending entries left by an interrupted operation are checked next.
		if (OGPlatform.IsAndroid) {
			CheckHasPurchaseProduct ();
		}
	}

	#region Product

	public void PurchaseProduct (string productId, bool isConsumable)
	{
		if(!OGKey.EnableAllTech || !OGKey.EnableOGIap){
			Debug.Log ("[OGIap] PurchaseProduct :: EnableAllTech or EnableOGIap false");
			return;
		}

		if(!isBillingSupported)
		{
            if( LogEnabled ){ Debug.Log("[OGIap] isBillingSupported false"); }
			return;
		}

		if( !m_isBusy )
		{
			SetIsBusyTrue ();

			OGIapProductData productData = new OGIapProductData ();
			productData.productId = productId;
			productData.isConsumable = isConsumable;
			// The entry is saved before the store call, so if the app stops before the callback,
			// CheckHasPurchaseProduct finds the entry on a later start.
			m_db.checkProductPurchaseDataList.Add (productData);
			OGIapDbHelper.SaveModelToDisk(m_db);

            // Every product goes through the nonconsumable purchase call; consumables are reset
            // afterwards through ResetConsumableProduct.
            Prime31.IAP.purchaseNonconsumableProduct( productId, delegate(bool didSucceed, string error)
            {
			    // Errors are matched against exact message strings. "Already owned" counts as
			    // success and, for a consumable, leads to a reset. "User canceled" and any other
			    // error report false.
			    bool isItemAlreadyOwned = false;
			    string logString = string.Empty;
			    if (didSucceed)
			    {
				    // Purchase successfully!
				    logString = string.Format( "[OGIap] PurchaseProduct OnBuyProductSucceed\nproductId:{0}", productId );

				    if(OnPurchaseProductComplete != null)
				    {
					    OnPurchaseProductComplete.Invoke(productData.productId, true);
				    }
			    }
			    else if( string.Compare(error, "Unable to buy item (response: 7:Item Already Owned)") == 0 ) // for Android
			    {
				    // Purchase failed!

				    // Item Already Owned
				    logString = string.Format( "[OGIap] PurchaseProduct OnBuyProductSucceed(Item Already Owned)\nproductId:{0}", productId );

				    // Consumable -> You can consume this product and buy this purchase again
				    if( isConsumable )
				    {
					    isItemAlreadyOwned = true;
				    }

				    if(OnPurchaseProductComplete != null)
				    {
					    OnPurchaseProductComplete.Invoke(productData.productId, true);
				    }
			    }
			    else if( string.Compare(error, "User canceled. (response: -1005:User cancelled)" ) == 0 ) // for Android
			    {
				    // Purchase failed!
				    logString = string.Format( "[OGIap] PurchaseProduct OnBuyProductUserCanceled\nproductId:{0}", productId );

				    if(OnPurchaseProductComplete != null)
				    {
					    OnPurchaseProductComplete.Invoke(productData.productId, false);
				    }
			    }
			    else
			    {
				    // Purchase failed!
				    logString = string.Format( "[OGIap] PurchaseProduct OnBuyProductFailed\nproductId:{0} error:{1}", productId, error );

				    if(OnPurchaseProductComplete != null)
				    {
					    OnPurchaseProductComplete.Invoke(productData.productId, false);
				    }
			    }

			    // The pending entry is removed and saved whatever the outcome.
			    m_db.checkProductPurchaseDataList.Remove(productData);
			    OGIapDbHelper.SaveModelToDisk(m_db);

			    if(LogEnabled){
				    Debug.Log (logString);
			    }

			    // Busy is cleared before the reset, so the CheckHasPurchaseProduct call that
			    // follows the reset reply can run.
			    m_isBusy = false;

			    // Consumable
			    if(isConsumable){

				    // Purchase successfully!
				    if( didSucceed || isItemAlreadyOwned )
				    {
					    ResetConsumableProduct(productData.productId, productData.isConsumable);
				    }
			    }
            });

		}
		else
		{
			// While another operation is running, the request fails at once with false and is
			// never recorded.
			if(OnPurchaseProductComplete != null)
			{
				OnPurchaseProductComplete.Invoke(productId, false);
			}

			if( LogEnabled ){ Debug.Log (string.Format( "[OGIap] PurchaseProduct OnBuyProductFailed\nproductId:{0} error:Some buying are run !!", productId )); }
		}
	}

	#endregion

	#region Restore

	public void RestoreProduct (string productId, bool isConsumable)
	{
		if(!OGKey.EnableAllTech || !OGKey.EnableOGIap){
			Debug.Log ("[OGIap] RestoreProduct :: EnableAllTech or EnableOGIap false");
			return;
		}

		if(!isBillingSupported)
		{
            if( LogEnabled ){ Debug.Log("[OGIap] isBillingSupported false"); }
			return;
		}

		if( !m_isBusy )
		{
			SetIsBusyTrue ();

			// 紀錄產品,用於回復IAP
			OGIapProductData productData = new OGIapProductData ();
			productData.productId = productId;
			productData.isConsumable = isConsumable;
			m_db.checkProductPurchaseDataList.Add (productData);
			OGIapDbHelper.SaveModelToDisk(m_db);

			// Asks the native object whether the product is owned; the answer comes back through
			// OnCheckHasPurchaseProductComplete, which runs the handler set just below.
			JavaObject.Call ("CheckHasPurchaseProduct", new object[]{productId, gameObject.name});

			OnCheckHasPurchaseProductCompleteEvent = (bool didSucceed)=>{

				m_isBusy = false;

				string logString = string.Empty;

				if (didSucceed)
				{
					// Restore successfully!
					logString = string.Format( "[OGIap] RestoreProduct OnRestoreProductSucceed\nproductId:{0}", productId );

					if(OnRestoreProductComplete != null)
					{
						OnRestoreProductComplete.Invoke(productData.productId, true);
					}
				}
				else
				{
					// Restore failed!
					logString = string.Format( "[OGIap] RestoreProduct OnRestoreProductFailed\nproductId:{0}", productId );

					if(OnRestoreProductComplete != null)
					{
						OnRestoreProductComplete.Invoke(productData.productId, false);
					}
				}

				m_db.checkProductPurchaseDataList.Remove(productData);
				OGIapDbHelper.SaveModelToDisk(m_db);

				if(LogEnabled){
					Debug.Log (logString);
				}

				// Consumable
				if(didSucceed && isConsumable)
				{
					ResetConsumableProduct(productData.productId, productData.isConsumable);
				}
			};
		}
		else
		{
			// When busy, restore only clears the flag and invokes no callback.
			m_isBusy = false;
		}
	}

	#endregion

	AndroidJavaObject JavaObject
	{
		get{
			if (!Application.isEditor && m_javaObject == null) {
				m_javaObject = new AndroidJavaObject ("com.rentelor.iap.OGIap");
			}
			return m_javaObject;
		}
	}

	/// <summary>
	/// Android Only.
	/// </summary>
	void CheckHasPurchaseProduct ()
	{
		// Checks pending entries one at a time, oldest first; the busy guard stops a second chain
		// from starting while one is in progress.
		if(!m_isBusy)
		{
			SetIsBusyTrue ();

			if (m_db.checkProductPurchaseDataList.Count > 0) 
			{
				OGIapProductData data = m_db.checkProductPurchaseDataList[0];

				if(m_logEnabled){
					Debug.Log ("[OGIap] CheckHasPurchaseProduct productId:" + data.productId);
				}

				JavaObject.Call ("CheckHasPurchaseProduct", new object[]{data.productId, gameObject.name});

				// The entry is removed and saved before the reply arrives, so it leaves the disk
				// list whatever the answer.
				m_db.checkProductPurchaseDataList.Remove(data);
				TechMgr.Datastore.SaveModelToDisk<OGIapDb> ();

				// Trace with pending [A, B]: A is checked and removed. A false reply clears busy
				// and recurses to B. A true reply for consumable B reports success and resets B;
				// the reset reply calls this again, finds the list empty and clears busy.
				OnCheckHasPurchaseProductCompleteEvent = (bool didSucceed)=>{

					m_isBusy = false;

					if(didSucceed)
					{
						if(OnPurchaseProductComplete != null)
						{
							OnPurchaseProductComplete.Invoke(data.productId, true);
						}

						if(data.isConsumable)
						{
							ResetConsumableProduct(data.productId, data.isConsumable);
						}
					}
					else
					{
						CheckHasPurchaseProduct();
					}
				};
			}
			else
			{
				m_isBusy = false;
			}
		}
	}

	void SetIsBusyTrue()
	{
		m_isBusy = true;
		// The coroutine clears the flag after 15 seconds, so a reply that never arrives cannot
		// block later operations.
		StartCoroutine ("SetIsBusyFalse");
	}

	IEnumerator SetIsBusyFalse()
	{
		yield return new WaitForSeconds (15f);

		m_isBusy = false;
	}

	/// <summary>
	/// The argument must be a string that bool.Parse accepts. When no handler is stored, only the
	/// busy flag is cleared.
	/// </summary>
	void OnCheckHasPurchaseProductComplete (string didSucceed)
	{
		if(OnCheckHasPurchaseProductCompleteEvent != null){
			OnCheckHasPurchaseProductCompleteEvent.fire (bool.Parse(didSucceed));
		} else {
			m_isBusy = false;
		}
	}

	/// <summary>
	/// Android Only.
	/// </summary>
	public void ResetConsumableProduct (string productId, bool isConsumable)
	{
		if( m_logEnabled ) { Debug.Log ("[OGIap] ResetConsumableProduct\nproductId:" + productId); }

		JavaObject.Call ("ResetProduct", new object[]{productId, gameObject.name});
	}

	/// <summary>
	/// Either reset outcome resumes checking the remaining pending entries.
	/// </summary>
	void OnResetConsumableProductSucceed(string productId)
	{
		if( m_logEnabled ) { Debug.Log ("[OGIap] OnResetConsumableProductSucceedEvent\nproductId:" + productId); }

		CheckHasPurchaseProduct ();
	}

	void OnResetConsumableProductFailed(string productId)
	{
		if( m_logEnabled ) { Debug.Log ("[OGIap] OnResetConsumableProductFailedEvent\nproductId:" + productId); }

		CheckHasPurchaseProduct ();
	}

	#region Backdoor

	// [門牌24: Plugin Backdoor]
	public override void _RegisterBackdoor ()
	{
		// Debug menu buttons are registered only when IAP is enabled.
		if(!OGKey.EnableAllTech || !OGKey.EnableOGIap){return;}

		// Title
		TechMgr.Backdoor.AddTitle("[ OGIap ] for Sample Game");


		// Setting
		TechMgr.Backdoor.AddButton("Enable/Disable Logs", ()=>
			{
				m_logEnabled = !m_logEnabled;
				TechMgr.Backdoor.SetStatus("Iap Log Enabled = " + m_logEnabled);
			}
		);

		TechMgr.Backdoor.AddButton("Print Iap Data", ()=>
			{
				Debug.Log("===== Print Iap Data =====");

				if (ProductDataList != null && ProductDataList.Count > 0) 
				{							
					foreach(OGIapProductData data in ProductDataList)
					{
						Debug.LogFormat( "Iap id:{0}, price:{1}", data.productId, data.priceString );
					}
				}
			}
		);

		// Setting
		TechMgr.Backdoor.AddButton("Setup Iap", ()=>
			{
				// Adds the two sample products if they are absent, then runs Init again with a
				// fixed key string.
				if (ProductDataList.Find ((x) => {return x.productId == "samplesku_coin_pack_1";}) == null) 
				{
					ProductDataList.Add (new OGIapProductData {
						productId = "samplesku_coin_pack_1",
						isConsumable = true,
						priceString = "US$0.99"
					});
				} 

				if (ProductDataList.Find ((x) => {return x.productId == "samplesku_remove_ad";}) == null) 
				{
					ProductDataList.Add (new OGIapProductData {
						productId = "samplesku_remove_ad",
						isConsumable = false,
						priceString = "US$0.99"
					});
				} 

				Init ("YOUR_BASE64_ENCODED_RSA_PUBLIC_KEY");
			}
		);

		//=================================================
		TechMgr.Backdoor.AddButton("Buy Coin Pack 1", ()=>
			{
				Debug.Log("[OGIap] _BuyCoinPack1");

				PurchaseProduct( "samplesku_coin_pack_1", true );
			}
		);

		TechMgr.Backdoor.AddButton("Buy Remove Ad", ()=>
			{
				Debug.Log("[OGIap] _BuyRemoveAd");

				PurchaseProduct( "samplesku_remove_ad", false );
			}
		);

		TechMgr.Backdoor.AddButton("Restore Remove Ad", ()=>
			{
				Debug.Log("[OGIap] _RestoreProduct");

				RestoreProduct( "samplesku_remove_ad", false );
			}
		);

		TechMgr.Backdoor.AddButton("Clearn Buy History(Debug for Android)", ()=>
			{
				Debug.Log("[OGIap] _ResetProduct");

				// Resets the non-consumable sample product through the same native reset call.
				ResetConsumableProduct( "samplesku_remove_ad", false );
			}
		);

		// Space(line feed)
		TechMgr.Backdoor.AddSpacing();
	}
	#endregion
}
