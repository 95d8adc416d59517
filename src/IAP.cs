/*
 * Runs in-app purchases through the OpenIAB plugin. InitializeOpenIAB sets up Google Play as the
 * only store, and the billing-supported callback sets the flag that every purchase method checks
 * before it calls purchaseProduct. Each purchase method records the requested SKU in a field
 * before starting, because the failure callback gets only an error code and reads that field to
 * tell which item was already owned. A bought or already-owned full version stores an MD5 hash of
 * the device identifier in PlayerPrefs. IsFullVersion compares against that hash, and OnEnable
 * uses it to swap the visible buttons.
 */
using UnityEngine;
using System;

public class IAP: MonoBehaviour {

    /// <summary>
    /// Shown only while the full version is not unlocked; OnEnable hides it once IsFullVersion is
    /// true.
    /// </summary>
    [SerializeField]
    private GameObject fullVersionButton;

    [SerializeField]
    private GameObject donationButton;

    /// <summary>
    /// Used only by PurchaseFullVersion, to check which other packages are installed on the device.
    /// </summary>
    [SerializeField]
    private AndroidPluginBridge apb;

    /// <summary>
    /// Set only in billingSupportedEvent, so it stays false until OpenIAB reports that billing
    /// works. Until then every purchase method just logs.
    /// </summary>
    private bool _isInitialized;

    #region InappSKU

    private const string SKU_FULL_VERSION = "teljes_verzio";
    private const string SKU_SPOONFUL_OF_SUGAR = "spoonful_of_sugar_310";
    private const string SKU_SIP_OF_MILK = "sip_of_milk_310";
    private const string SKU_HALF_CUP_OF_COFFEE = "half_cup_of_coffee_310";
    private const string SKU_NEARLY_A_CUP_OF_COFFEE = "nearly_a_cup_of_coffee_310";
    private const string SKU_A_FULL_CUP_OF_COFFEE = "a_full_cup_of_coffee_310";

    #endregion

    /// <summary>
    /// SKU of the purchase in flight. It is written before each purchaseProduct call and reset to
    /// empty when a success or already-owned result is handled. purchaseFailedEvent depends on it
    /// because the failure event carries no SKU.
    /// </summary>
    private string INITIALIZED_PURCHASE_SKU = string.Empty;

    // Result code
    private int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7; 

    /// <summary>
    /// Subscribes each handler every time the component is enabled. OnDisable removes the same set,
    /// so enabling twice without disabling cannot stack duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        // Listen to all events
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

        // Reads PlayerPrefs each time; when the hash does not match, both buttons keep the state
        // set in the scene.
        if (IsFullVersion)
        {
            fullVersionButton.SetActive(false);
            donationButton.SetActive(true);
        }
    }

    /// <summary>
    /// Unsubscribing here matters because OpenIABEventManager events are static and would otherwise
    /// keep calling into a disabled or destroyed component.
    /// </summary>
    void OnDisable()
    {
        // Remove all event handlers
        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    /// <summary>
    /// Starts OpenIAB only while billing has not been confirmed. The flag is set later by
    /// billingSupportedEvent, not here, so calling this again before that callback runs init again.
    /// </summary>
    public void InitializeOpenIAB()
    {
        if (!_isInitialized)
        {
            string publickey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

            OnePF.Options options = new OnePF.Options();
            options.checkInventoryTimeoutMs = 20000;
            options.discoveryTimeoutMs = 10000;
            // Inventory is not queried at startup, so queryInventorySucceededEvent gets nothing
            // from init. Ownership of a SKU shows up only as the already-owned error when it is
            // bought again.
            options.checkInventory = false;
            options.verifyMode = OnePF.OptionsVerifyMode.VERIFY_SKIP;
            // Google is both the preferred store and the only available one, so the search
            // strategy can resolve to no other store.
            options.prefferedStoreNames = new string[]{OnePF.OpenIAB_Android.STORE_GOOGLE};
            options.availableStoreNames= new string[]{OnePF.OpenIAB_Android.STORE_GOOGLE};
            options.storeKeys = new System.Collections.Generic.Dictionary<string, string>()
            {{OnePF.OpenIAB_Android.STORE_GOOGLE, publickey}};
            options.storeSearchStrategy = OnePF.SearchStrategy.INSTALLER_THEN_BEST_FIT;
            OnePF.OpenIAB.init(options);
        }
    }

    /// <summary>
    /// Refuses the upgrade while either of the checked packages is installed and tells the user
    /// which one to remove. Freedom is checked first, so with both installed only the Freedom alert
    /// appears.
    /// </summary>
    public void PurchaseFullVersion()
    {
        if (_isInitialized)
        {
            bool freedomisInstalled = apb.IsAppInstalled("cc.madkite.freedom");
            bool luckyPatcherisInstalled = apb.IsAppInstalled("com.chelpus.lackypatch") || apb.IsAppInstalled("com.android.vending.billing.InAppBillingService.LUCK");

            if (freedomisInstalled)
            {
                UIPopupManager.pm.CreateAlert("You can not upgrade this application while \"Freedom\" is installed on your device. \nPlease uninstall \"Freedom\" first.", "OK");
            }

            else if (luckyPatcherisInstalled)
            {
				UIPopupManager.pm.CreateAlert("You can not upgrade this application while \"Lucky Patcher\" is installed on your device. \nPlease uninstall \"Lucky Patcher\" first.", "OK");
            }

            else
            {
                // Recorded before the call so a later already-owned failure can be matched to this
                // SKU.
                INITIALIZED_PURCHASE_SKU = SKU_FULL_VERSION;
                OnePF.OpenIAB.purchaseProduct(SKU_FULL_VERSION);
            }
        }

        else
        {
            Debug.Log("OpenIAB: Billing is not supported");
        }
    }

    /// <summary>
    /// Donate1 to Donate5 differ only in the SKU. Each records it, then starts the purchase, and
    /// each logs instead when billing has not been confirmed.
    /// </summary>
    public void Donate1()
    {
        if (_isInitialized)
        {
            INITIALIZED_PURCHASE_SKU = SKU_SPOONFUL_OF_SUGAR;
            OnePF.OpenIAB.purchaseProduct(SKU_SPOONFUL_OF_SUGAR);
        }

        else
        {
            Debug.Log("OpenIAB: Billing is not supported");
        }
    }

    public void Donate2()
    {
        if (_isInitialized)
        {
            INITIALIZED_PURCHASE_SKU = SKU_SIP_OF_MILK;
            OnePF.OpenIAB.purchaseProduct(SKU_SIP_OF_MILK);
        }

        else
        {
            Debug.Log("OpenIAB: Billing is not supported");
        }
    }

    public void Donate3()
    {
        if (_isInitialized)
        {
            INITIALIZED_PURCHASE_SKU = SKU_HALF_CUP_OF_COFFEE;
            OnePF.OpenIAB.purchaseProduct(SKU_HALF_CUP_OF_COFFEE);
        }

        else
        {
            Debug.Log("OpenIAB: Billing is not supported");
        }
    }

    public void Donate4()
    {
        if (_isInitialized)
        {
            INITIALIZED_PURCHASE_SKU = SKU_NEARLY_A_CUP_OF_COFFEE;
            OnePF.OpenIAB.purchaseProduct(SKU_NEARLY_A_CUP_OF_COFFEE);
        }

        else
        {
            Debug.Log("OpenIAB: Billing is not supported");
        }
    }

    public void Donate5()
    {
        if (_isInitialized)
        {
            INITIALIZED_PURCHASE_SKU = SKU_A_FULL_CUP_OF_COFFEE;
            OnePF.OpenIAB.purchaseProduct(SKU_A_FULL_CUP_OF_COFFEE);
        }

        else
        {
            Debug.Log("OpenIAB: Billing is not supported");
        }
    }

    /// <summary>
    /// Called by OpenIAB after init succeeds; it is the only place that enables purchasing.
    /// </summary>
    private void billingSupportedEvent()
    {
        _isInitialized = true;
    }

    /// <summary>
    /// Shows an alert only. The flag stays false, so later purchase taps only log.
    /// </summary>
    private void billingNotSupportedEvent(string error)
    {
        string alertMessage = "In app purchase is not supported on your device.";
        UIPopupManager.pm.CreateAlert(alertMessage, "OK");
    }

    /// <summary>
    /// Empty; with checkInventory off in InitializeOpenIAB, no inventory result is used anywhere in
    /// this class.
    /// </summary>
    private void queryInventorySucceededEvent(OnePF.Inventory inventory)
    {
    }

    private void queryInventoryFailedEvent(string error)
    {
        string alertMessage = "Getting informations about purchases from Google Play Store was unsuccessfull. Try again later.";
        UIPopupManager.pm.CreateAlert(alertMessage, "OK");    
    }

    /// <summary>
    /// Picks the message by the SKU the store returns, not the recorded one. Only the full-version
    /// case changes saved state; donations only show a thank-you alert.
    /// </summary>
    private void purchaseSucceededEvent(OnePF.Purchase purchase)
    {
        INITIALIZED_PURCHASE_SKU = string.Empty;

		string alertMessage = string.Empty;

		switch (purchase.Sku) 
		{
			case SKU_FULL_VERSION:
			EnableFullVersion();
			alertMessage = "You have successfully purchased the full version of the application. Enjoy its infinite possibilities.";
			UIPopupManager.pm.CreateAlert(alertMessage, "OK");
			break;
			case SKU_SPOONFUL_OF_SUGAR:
			alertMessage = "You have successfully donated 'A spoonful of sugar'. Thank you very much.";
			UIPopupManager.pm.CreateAlert(alertMessage, "OK");
			break;
			case SKU_SIP_OF_MILK:
			alertMessage = "You have successfully donated 'A sip of milk'. Thank you very much.";
			UIPopupManager.pm.CreateAlert(alertMessage, "OK");
			break;
			case SKU_HALF_CUP_OF_COFFEE:
			alertMessage = "You have successfully donated 'A half cup of coffee'. Thank you very much.";
			UIPopupManager.pm.CreateAlert(alertMessage, "OK");
			break;
			case SKU_NEARLY_A_CUP_OF_COFFEE:
			alertMessage = "You have successfully donated 'A nearly a cup of coffee'. Thank you very much.";
			UIPopupManager.pm.CreateAlert(alertMessage, "OK");
			break;
			case SKU_A_FULL_CUP_OF_COFFEE:
			alertMessage = "You have successfully donated 'A full cup of coffee'. Thank you very much.";
			UIPopupManager.pm.CreateAlert(alertMessage, "OK");
			break;
			// A SKU outside the six constants is only logged, with no alert to the user.
			default:
			Debug.Log("UnknownSKU:" + purchase.Sku);
			break;
		}
    }

    /// <summary>
    /// Code 7 means the user already owns the item. The recorded SKU tells which one; any other
    /// code shows a generic failure alert and leaves the recorded SKU unchanged.
    /// </summary>
    private void purchaseFailedEvent(int errorCode, string errorMessage)
    {
        if (errorCode == BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED)
        {
            string alertMessage = string.Empty;

            switch (INITIALIZED_PURCHASE_SKU)
            {
                // Owning the full version already unlocks it again on this device, so a reinstall
                // or a new device can restore it by buying once more.
                case SKU_FULL_VERSION:
                    INITIALIZED_PURCHASE_SKU = string.Empty;
                    EnableFullVersion();
                    alertMessage = "You have already purchased the full version. Enjoy its infinite possibilities.";
                    UIPopupManager.pm.CreateAlert(alertMessage, "OK");
                    break;
                case SKU_SPOONFUL_OF_SUGAR:
                    INITIALIZED_PURCHASE_SKU = string.Empty;
                    alertMessage = "You have already donated 'A spoonful of sugar', while the new update doesn't come out, you can not donate the same thing again.";
                    UIPopupManager.pm.CreateAlert(alertMessage, "OK");
                    break;
                case SKU_SIP_OF_MILK:
                    INITIALIZED_PURCHASE_SKU = string.Empty;
                    alertMessage = "You have already donated 'A sip of milk', while the new update doesn't come out, you can not donate the same thing again.";
                    UIPopupManager.pm.CreateAlert(alertMessage, "OK");
                    break;
                case SKU_HALF_CUP_OF_COFFEE:
                    INITIALIZED_PURCHASE_SKU = string.Empty;
                    alertMessage = "You have already donated 'A half cup of coffee', while the new update doesn't come out, you can not donate the same thing again.";
                    UIPopupManager.pm.CreateAlert(alertMessage, "OK");
                    break;
                case SKU_NEARLY_A_CUP_OF_COFFEE:
                    INITIALIZED_PURCHASE_SKU = string.Empty;
                    alertMessage = "You have already donated 'A nearly a cup of coffee', while the new update doesn't come out, you can not donate the same thing again.";
                    UIPopupManager.pm.CreateAlert(alertMessage, "OK");
                    break;
                case SKU_A_FULL_CUP_OF_COFFEE:
                    INITIALIZED_PURCHASE_SKU = string.Empty;
                    alertMessage = "You have already donated 'A full cup of coffee', while the new update doesn't come out, you can not donate the same thing again.";
                    UIPopupManager.pm.CreateAlert(alertMessage, "OK");
                    break;
                // Reached when code 7 arrives with the field empty, for example after a success
                // already cleared it; only a log line results.
                default:
                    Debug.Log("UnknownSKU" + INITIALIZED_PURCHASE_SKU);
                    break;
            }    
        }

        else
        {
            string alertMessage = "Unfortunatelly the purchase was unsuccessfull.";
            UIPopupManager.pm.CreateAlert(alertMessage, "OK");
        }
    }

    private void consumePurchaseSucceededEvent(OnePF.Purchase purchase)
    {
        Debug.Log("Product consumed successfully");

        // The item is consumed and you may add it to the user
    }

    private void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("Consuming the product was unsuccessful");
    }

    /// <summary>
    /// Stores the hash of the device identifier, so a PlayerPrefs copy from another device will not
    /// match in IsFullVersion. The timestamp is written in the exact format that IsFullVersion
    /// parses.
    /// </summary>
    private void EnableFullVersion()
    {
        string purchase_date = DateTime.Now.ToString("yyyyMMddHHmmss");
        string full_verison_hash_code = Md5Sum(SystemInfo.deviceUniqueIdentifier);

        PlayerPrefs.SetString("full_version", full_verison_hash_code);
        PlayerPrefs.SetString("purchase_date", purchase_date);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Static, so it can be checked without an instance; it reads PlayerPrefs on every access.
    /// </summary>
    public static bool IsFullVersion
    {
        get
        {
            if (PlayerPrefs.HasKey("full_version"))
            {
                //Date check

                string purchase_date = PlayerPrefs.GetString("purchase_date");
                // Throws if purchase_date is missing or not in the 14-digit format
                // EnableFullVersion writes.
                DateTime purchaseDate = DateTime.ParseExact(purchase_date, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                DateTime purchaseDateMin = DateTime.ParseExact("20160928200000", "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                DateTime purchaseDateMax = DateTime.ParseExact("20161028200000", "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);

                bool dateIsValid = purchaseDate < purchaseDateMax && purchaseDate > purchaseDateMin && purchaseDate < DateTime.Now;
                // Only this hash comparison decides the returned value.
                bool codeIsValid = PlayerPrefs.GetString("full_version") == Md5Sum(SystemInfo.deviceUniqueIdentifier);

                if (codeIsValid)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Returns the MD5 of the UTF-8 bytes as lowercase hex. Each of the 16 bytes gives two digits,
    /// so the result is 32 characters.
    /// </summary>
    public static string Md5Sum(string strToEncrypt)
    {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);
        // hash bytes
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);
        // Convert the hashed bytes to a string (base 16) 
        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            // ToString with base 16 drops leading zeros, so PadLeft keeps byte widths fixed: 0x0A
            // gives "a", which becomes "0a".
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }
        return hashString.PadLeft(32, '0');
    }
}
