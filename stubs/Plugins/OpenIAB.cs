// Stand-in for the billing plug-in (OpenIAB). There is no store here: init reports billing
// supported, and every purchase answers unpaid. Nothing in it can answer paid.
using System;
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_EVERYTHING, VERIFY_ONLY_KNOWN, VERIFY_SKIP }

    public enum SearchStrategy { INSTALLER, BEST_FIT, INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public int checkInventoryTimeoutMs;
        public int discoveryTimeoutMs;
        public bool checkInventory;
        public OptionsVerifyMode verifyMode;
        public string[] prefferedStoreNames;
        public string[] availableStoreNames;
        public Dictionary<string, string> storeKeys;
        public SearchStrategy storeSearchStrategy;
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public class Inventory { }

    public class Purchase
    {
        public Purchase(string sku)
        {
            Sku = sku;
        }

        public string Sku { get; private set; }
    }

    public static class OpenIAB
    {
        /// <summary>Result code of a purchase that the user did not pay.</summary>
        public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;

        /// <summary>
        /// Options are ignored here, so no store key, timeout or search strategy changes the
        /// result; the OpenIAB plug-in uses them to pick and connect to a store before reporting
        /// support.
        /// </summary>
        public static void init(Options options)
        {
            OpenIABEventManager.RaiseBillingSupported();
        }

        public static void purchaseProduct(string sku)
        {
            OpenIABEventManager.RaisePurchaseFailed(BILLING_RESPONSE_RESULT_USER_CANCELED, "The purchase of " + sku + " was not paid.");
        }
    }
}

public static class OpenIABEventManager
{
    public static event Action billingSupportedEvent;
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<OnePF.Inventory> queryInventorySucceededEvent;
    public static event Action<string> queryInventoryFailedEvent;
    public static event Action<OnePF.Purchase> purchaseSucceededEvent;
    public static event Action<int, string> purchaseFailedEvent;
    public static event Action<OnePF.Purchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    internal static void RaiseBillingSupported()
    {
        billingSupportedEvent?.Invoke();
    }

    internal static void RaisePurchaseFailed(int code, string message)
    {
        purchaseFailedEvent?.Invoke(code, message);
    }
}
