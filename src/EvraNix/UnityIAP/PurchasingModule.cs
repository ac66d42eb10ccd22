/*
 * Registers the Store adapter with Unity IAP under the name from Store.Name. The store is created
 * only on macOS and Windows editor and player platforms, so other platforms register a null store.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

namespace EvraNix.UnityIAP
{
    public class PurchasingModule : AbstractPurchasingModule
    {
        public override void Configure()
        {
            RegisterStore(Store.Name, InstantiateEvraNixStore());
        }

        protected IStore InstantiateEvraNixStore()
        {
            IStore store = null;
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.OSXDashboardPlayer:
                case RuntimePlatform.WindowsEditor:
                    store = new EvraNix.UnityIAP.Store();
                    break;
                // Every platform not listed above, including mobile and consoles, falls through
                // here and leaves store null.
                default:
                    break;
            }
            return store;
        }
    }
}
