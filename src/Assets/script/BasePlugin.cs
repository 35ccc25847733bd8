using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.script
{
	/// <summary>
	/// A tech plug-in living on its own GameObject: TechMgr calls Init, then _RegisterBackdoor.
	/// </summary>
	public abstract class BasePlugin : MonoBehaviour
	{
		protected bool m_logEnabled = OGKey.EnableTechLogs;
		public bool LogEnabled { get { return m_logEnabled; } }

		public abstract void Init();
		public abstract void _RegisterBackdoor();
	}

	public delegate void OGIapDelegate(string productId, bool didSucceed);

	public interface IOGIap
	{
		List<OGIapProductData> ProductDataList { get; }
		OGIapDelegate OnPurchaseProductComplete { get; set; }
		OGIapDelegate OnRestoreProductComplete { get; set; }
		void PurchaseProduct(string productId, bool isConsumable);
		void RestoreProduct(string productId, bool isConsumable);
		void ResetConsumableProduct(string productId, bool isConsumable);
	}

	public static class DelegateExtensions
	{
		/// <summary>
		/// Raises the action when anything is listening.
		/// </summary>
		public static void fire<T>(this Action<T> action, T arg)
		{
			if (action != null)
				action(arg);
		}
	}
}
