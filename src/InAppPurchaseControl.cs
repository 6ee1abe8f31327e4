/*
 * Runs the game's in-app purchase flow for Google/iOS builds through the IAP wrapper and for
 * Amazon builds through the Amazon IAP service. Nine parallel tables, indexed 0 to 8, hold each
 * product's store id, coin amount, display texts and prices. A purchase is queued with
 * purchaseIAP, and Update sends it to the store only after getIAPList has set productListReceived.
 * The store result then flows through one success path: show a popup, grant the item in
 * makePurchase, send analytics, save, and report the receipt. restoreTransactions re-grants the
 * lasting items (lucky charm, broker, irrigation) from the store's purchase history.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InAppPurchaseControl : MonoBehaviour
{
    public PlayerBehaviourScript pbs;

    /// <summary>
    /// Store ids in catalogue order; every other table below uses the same index for the same
    /// product, so entries must be added or reordered in all of them together.
    /// </summary>
    private string[] androidIAPs = { "com.alterel.virtualtown.iap.coins2500", "com.alterel.virtualtown.iap.coins6000", "com.alterel.virtualtown.iap.coins20000", "com.alterel.virtualtown.iap.coins50000", "com.alterel.virtualtown.iap.coins120000", "com.alterel.virtualtown.iap.coins400000", "com.alterel.virtualtown.iap.rabbitfoot", "com.alterel.virtualtown.iap.broker", "com.alterel.virtualtown.iap.irrigation" };
    /// <summary>
    /// Only requestProductData reads this list. Purchases, analytics and restores always use
    /// androidIAPs, so indices 6 and 7 are looked up under their Android ids on every platform.
    /// </summary>
    private string[] iosIAPs = { "com.alterel.virtualtown.iap.coins2500", "com.alterel.virtualtown.iap.coins6000", "com.alterel.virtualtown.iap.coins20000", "com.alterel.virtualtown.iap.coins50000", "com.alterel.virtualtown.iap.coins120000", "com.alterel.virtualtown.iap.coins400000", "com.alterel.virtualtown.iap.rabbitfoot2", "com.alterel.virtualtown.iap.broker2", "com.alterel.virtualtown.iap.irrigation" };
    /// <summary>
    /// Items 6 to 8 grant no coins, so CurrencyGiven reports 0 for them and getBoughtIAPValue
    /// leaves them out of its total.
    /// </summary>
    public int[] coinAmounts2 = {2500, 6000, 20000, 50000, 120000, 400000, 0, 0, 0};
    public string[] coinHeadings2 = { "2500", "6000", "20000", "50000", "120000", "400000", "Lucky Charm", "Broker", "Irrigation System" };
    /// <summary>
    /// Display prices; a successful product-list response replaces these with the store's localized
    /// price strings.
    /// </summary>
    public string[] coinCosts2 = { "$0.99", "$1.99", "$4.99", "$9.99", "$19.99", "$49.99", "$0.99", "$0.99", "$1.99" };
    /// <summary>
    /// Only the Google/iOS product callback refreshes these; Amazon builds keep the USD defaults.
    /// </summary>
    public string[] currencyCodes = {"USD", "USD", "USD", "USD", "USD", "USD", "USD", "USD", "USD"};
    public string[] coinDescriptions2 = { "2500 Coins", "6000 Coins", "20000 Coins", "50000 Coins", "120000 Coins", "400000 Coins", "Lucky Rabbit's Foot", "Broker", "Irrigation System" };
    /// <summary>
    /// Numeric prices are never refreshed from the store; validateIAP always reports these values,
    /// whatever the local currency.
    /// </summary>
    public double[] coinCostsValues2 = {0.99, 1.99, 4.99, 9.99, 19.99, 49.99, 0.99, 0.99, 1.99};

    #region "In-app Purchase Listing"
    public static int IAP_COINS_2500 = 1;
    public static int IAP_COINS_6000 = 2;
    public static int IAP_COINS_20000 = 3;
    public static int IAP_COINS_50000 = 4;
    public static int IAP_COINS_120000 = 5;
    public static int IAP_COINS_400000 = 6;
    public static int IAP_RABBIT_FOOT = 7;
    public static int IAP_BROKER = 8;
    #endregion

    #region "In-App Purchase Structures"
    public bool productListReceived; // A variable to verify that we have received all of our product information from the store        
    public bool cantConnect;    // If we cant connect, cancel off. We dont want to be stuck searching forever
    public bool waitForProductList;  // If we have loaded our products from our store, this turns false
    /// <summary>
    /// -1 means nothing is queued. Update takes values 0 to 8 from here once the product list has
    /// arrived.
    /// </summary>
    public int iapToPurchase = -1; // store our loaded purchase from the Store
    public bool purchaseInProgress;  // Check if we are still currently trying to buy a product
    /// <summary>
    /// Absolute deadline in Time.time seconds, set 10 seconds ahead by getIAPList; it stays 0 until
    /// then, so getConnectTimeout returns false before the first request.
    /// </summary>
    float connectTimeout;
    /// <summary>
    /// Guards the Amazon purchase handler: cleared when a purchase is sent, set after one is
    /// fulfilled, so a second response is ignored.
    /// </summary>
    private bool purchaseMade = false;
    public List<IAPProduct> productListIAP;    
    /// <summary>
    /// Set only by initIAP on Amazon builds; every Amazon branch below needs initIAP to have run
    /// first.
    /// </summary>
    com.amazon.device.iap.cpt.IAmazonIapV2 iapService;
    #endregion

    #region "Item Restore Variables"    
    public bool restoringProducts;
    /// <summary>
    /// Google path: counts every purchased item, consumables included. Amazon path: counts only the
    /// three lasting items it re-grants.
    /// </summary>
    public int restoredProducts;
    #endregion

    /// <summary>
    /// Amazon purchase responses carry no catalogue index, so the Amazon handler grants this one.
    /// Amazon purchases must therefore start through purchaseIAP.
    /// </summary>
    private int lastIAPPurchase = -1;
    /// <summary>
    /// Extra coins that makePurchase adds when the bought coin pack's index equals bonusActive; -1
    /// matches no pack.
    /// </summary>
    public int bonusAmount;
    public int bonusActive = -1;

    /// <summary>
    /// Clears the flags so that no purchase fires before getIAPList has asked for the product list.
    /// </summary>
    private void Start()
    {
        productListReceived = false;
        waitForProductList = false;
        iapToPurchase = -1;
    }

    private void Update()
    {
        // Only one purchase may be with the store at a time. The flag is cleared by the purchase
        // callbacks, or on Amazon by getIAPList, which the purchase handler calls.
        if (purchaseInProgress)
        {
            return;
        }

        // A queued purchase waits here until the store's product list arrives; if it never
        // arrives, the purchase stays queued.
        if ((iapToPurchase >= 0) && (waitForProductList) && (productListReceived))
        {            
            purchaseInProgress = true;

            // Amazon builds always use purchaseIAP2, which has its own Amazon branch. Elsewhere,
            // indices 0 to 5 (the coin packs) are bought as consumables, and 6 to 8 as
            // non-consumables.
            if (pbs.isAmazonBuild())
            {
                purchaseIAP2(iapToPurchase);
            }
            else
            if (iapToPurchase < 6)
            {
                purchaseIAP2(iapToPurchase);
            }
            else
            {
                    purchaseIAP2NC(iapToPurchase);
            }
            // Clearing the queue right after dispatch keeps the next frame from sending the same
            // purchase again.
            iapToPurchase = -1;
        }
    }

    #region "Standard In-App Purchase Code"
    // Initialize IAP
    public void initIAP() {
        // Amazon builds take the service singleton and start a user-data request, then return
        // before the Google/iOS wrapper is set up.
        if (pbs.isAmazonBuild())
        {
            iapService = com.amazon.device.iap.cpt.AmazonIapV2Impl.Instance;
            iapService.AddGetUserDataResponseListener(GetUserDataResponseEventHandler);
            com.amazon.device.iap.cpt.RequestOutput requestOutput = iapService.GetUserData();
            string requestId = requestOutput.RequestId;
            return;
        }

        IAP.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");  
    }

    // Make the actual call to retrieve the IAP data
    public void getIAPList()
    {
        // Resets the request state before each fetch; the Amazon purchase handler calls this
        // method again after every purchase.
        Debug.Log("Get IAP List...");        
        productListReceived = false;
        waitForProductList = true;
        // Clearing purchaseInProgress here lets Update dispatch again; on Amazon this is the only
        // step in this class that ends a purchase.
        purchaseInProgress = false;
        cantConnect = false;
        // Example: called at Time.time 30, getConnectTimeout starts returning true after 40 if no
        // list has arrived.
        connectTimeout = Time.time + 10;
        // Cleared so a stale list is not read while the new request is pending; it stays null on
        // Amazon builds, since the Amazon handler fills only the tables.
        productListIAP = null;

        if (pbs.isAmazonBuild())
        {
            // The listener is added on each call and the handler removes it, so each request gets
            // one response.
            iapService.AddGetProductDataResponseListener(GetProductDataResponseEventHandler);
            com.amazon.device.iap.cpt.SkusInput skus = new com.amazon.device.iap.cpt.SkusInput();
            List<String> platformSpecificIAPs = new List<string>();

            for (int i = 0; i < androidIAPs.Length; i++)
            {
                platformSpecificIAPs.Add(androidIAPs[i]);
            }

            skus.Skus = platformSpecificIAPs;

            com.amazon.device.iap.cpt.RequestOutput requestOutput = iapService.GetProductData(skus);
            return;
        }

        // The wrapper gets both id lists and uses the one for the running platform; the callback
        // arrives later, not during this call.
        IAP.requestProductData(iosIAPs, androidIAPs, (List<IAPProduct> productList) => {
            Debug.Log("VT: Product list received");
            // On a null list productListReceived stays false, so queued purchases keep waiting and
            // the connection timeout eventually trips.
            if(productList == null)
            {
                Debug.Log("Product list is null!!");
                return;
            }            

            productListIAP = productList;
            foreach (IAPProduct currentItem in productListIAP)
            {
                for (int i = 0; i < androidIAPs.Length; i++)
                {
                    // Matches each returned product to its catalogue slot by id; products the
                    // catalogue lacks are skipped, and slots the store omits keep their defaults.
                    if (androidIAPs[i] == currentItem.productId)
                    {
                        coinCosts2[i] = currentItem.price;
                        currencyCodes[i] = currentItem.currencyCode;
                        coinDescriptions2[i] = currentItem.description;
                        // Assigns the same id that just matched, so the id table does not change.
                        androidIAPs[i] = currentItem.productId;                        
                        break;
                    }
                }
            }
            // Set only after every slot is updated, so Update never buys with half-filled tables.
            productListReceived = true;
        });
    }

    // Check our connection
    public bool getConnectTimeout()
    {
        // True only when a deadline has been set and has passed. Callers use it to stop waiting
        // for the product list.
        if (connectTimeout < Time.time && connectTimeout > 0) { return true; }
        else { return false; }
    }

    public void validateIAP(int iap, String receipt, String signature)
    {        
        // Amazon purchases are reported with empty receipt and signature, a fixed USD code and the
        // table price. Other builds pass the store receipt and the refreshed currency code.
        if (pbs.isAmazonBuild())
        {
            pbs.swrve.validateIAP(androidIAPs[iap], coinCostsValues2[iap], "USD", String.Empty, String.Empty);            
            pbs.fb.LogPurchase(androidIAPs[iap], coinCostsValues2[iap], "USD");
        }
        else
        {
            pbs.swrve.validateIAP(androidIAPs[iap], coinCostsValues2[iap], currencyCodes[iap], receipt, signature);            
            pbs.fb.LogPurchase(androidIAPs[iap], coinCostsValues2[iap], currencyCodes[iap]);
            AppsFlyerControl.LogPurchase(androidIAPs[iap], coinCostsValues2[iap], currencyCodes[iap]);
        }
    }

    // Make the call to purchase the desired item.   
    public void purchaseIAP(int iap)
    {
        // Only queues the request; Update sends it on a later frame once the product list is
        // ready.
        iapToPurchase = iap;
        lastIAPPurchase = iap;
    }

    public void purchaseIAP2(int iap)
    {
        if (pbs.isAmazonBuild())
        {
            // The listener is added again on every purchase because the handler removes itself
            // when it runs.
            iapService.AddPurchaseResponseListener(PurchaseResponseEventHandler);
            com.amazon.device.iap.cpt.SkuInput skuInput = new com.amazon.device.iap.cpt.SkuInput();
            skuInput.Sku = androidIAPs[iap];
            com.amazon.device.iap.cpt.RequestOutput requestOutput = iapService.Purchase(skuInput);
            string requestID = requestOutput.RequestId;
            // Clearing this flag lets the handler act on the next response.
            purchaseMade = false;
            return;
        }
        // Google/iOS path: the result arrives in this callback, which does the grant, the
        // analytics and the state reset.
        IAP.purchaseConsumableProduct(androidIAPs[iap], (bool didSucceed, string error, string receipt, string signature) =>
        {
            if (!didSucceed)
            {
                Debug.Log("purchase error: " + error);

                pbs.menuControl.showPopup(pbs.dialogControl.dt.inAppPurchaseFailed[0], string.Empty, pbs.dialogControl.dt.inAppPurchaseFailed[1], MenuControl.ButtonTypes.OK, MenuControl.ButtonTypes.NONE, false);
            }
            else
            {                                
                // Template for coin packs; "*amount" is replaced with the pack size, e.g. index 1
                // gives "6000". Items 6 to 8 use their own texts.
                String output = pbs.dialogControl.dt.inAppPurchaseSuccessful2[1];
                if (iap == 6)               // IAP Lucky Charm
                    output = pbs.dialogControl.dt.inAppPurchaseSuccessful2[2];
                else if (iap == 7)          // IAP Broker
                    output = pbs.dialogControl.dt.inAppPurchaseSuccessful2[3];
                else if (iap == 8)          // IAP Irrigation
                    output = pbs.dialogControl.dt.inAppPurchaseSuccessfulIrrigation;
                else
                    output = output.Replace("*amount", "" + coinAmounts2[iap]);

                pbs.menuControl.showPopup(pbs.dialogControl.dt.inAppPurchaseSuccessful2[0], string.Empty,output, MenuControl.ButtonTypes.OK, MenuControl.ButtonTypes.NONE, false); // Your purchase was successful!
                // The grant comes before bigSaveAll so the saved state already holds the new coins
                // or item.
                makePurchase(iap);
                SwrveComponent.Instance.SDK.CurrencyGiven("coins", coinAmounts2[iap]);

                int sessionid = PreviewLabs.PlayerPrefs.GetInt("Session");

                // The first successful purchase sends an extra first-purchase event; the flag set
                // below makes every later purchase report first_purchase as false.
                if (!PreviewLabs.PlayerPrefs.GetBool("FirstPurchase")) {
                pbs.swrve.sendCustomEvent("VT.IAP.PURCHASE_" + androidIAPs[iap], "days", pbs.getTotalDaysPlayed(), "sessions", "" + sessionid, "first_purchase", "true", "coinsBalance", "" + pbs.hudcontrol.coins, "population", ""+pbs.totalNPCs, "generation", ""+pbs.portraitGrabber.totalPortraits);                        
                pbs.swrve.sendCustomEvent("VT.IAP.FIRST_PURCHASE", "days", pbs.getTotalDaysPlayed(), "sessions", ""+ sessionid, "sku", androidIAPs[iap]);
                } else {
                    pbs.swrve.sendCustomEvent("VT.IAP.PURCHASE_" + androidIAPs[iap], "days", pbs.getTotalDaysPlayed(), "sessions", "" + sessionid, "first_purchase", "false", "coinsBalance", "" + pbs.hudcontrol.coins, "population", "" + pbs.totalNPCs, "generation", "" + pbs.portraitGrabber.totalPortraits);
                }

                PreviewLabs.PlayerPrefs.SetBool("FirstPurchase", true);
                pbs.bigSaveAll();                
                
                // Runs last, after the grant and the save, so the item is kept even if reporting
                // fails.
                validateIAP(iap, receipt, signature);            
            }

            // Runs on failure too, so a failed purchase also frees Update to dispatch the next
            // one.
            iapToPurchase = -1;
            purchaseInProgress = false;
            pbs.resetMouse();
        });  
    }

    public void restoreTransactions()
    {
        // Google path: the restore finishes before this method returns. Amazon path: the results
        // arrive later in GetPurchaseUpdatesResponseEventHandler.
        restoringProducts = true;
        restoredProducts = 0;

        if (pbs.isAmazonBuild())
        {
            iapService.AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseEventHandler);
            com.amazon.device.iap.cpt.ResetInput resetInput = new com.amazon.device.iap.cpt.ResetInput();
            // Reset true asks for purchase history from the start; the handler asks for later
            // pages with Reset false.
            resetInput.Reset = true;
            com.amazon.device.iap.cpt.RequestOutput requestOutput = iapService.GetPurchaseUpdates(resetInput);
            return;
        }

        Debug.Log("VT: Purchased List = "+IAP.androidPurchasedItems.Count);
        // Reads the wrapper's list of purchased items; nothing here asks the store for a fresh
        // list.
        foreach(Prime31.GooglePurchase currentPurchase in IAP.androidPurchasedItems)
        {
            if (currentPurchase.productId == "com.alterel.virtualtown.iap.rabbitfoot")
            {
                // The inventory item is added only when the flag is not yet set, so restoring
                // twice gives one charm. The luck value is set each time.
                if (!PreviewLabs.PlayerPrefs.GetBool("LuckyCharm"))
                {
                    pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.LUCKY_CHARM, 0, false, 0);
                }
                PreviewLabs.PlayerPrefs.SetBool("LuckyCharm", true);
                pbs.luckValue = 0.1f;                
            }

            if (currentPurchase.productId == "com.alterel.virtualtown.iap.broker")
            {
                // Interest is doubled only when the Broker flag was unset. Example: a stored 0.05
                // becomes 0.1 once, and later restores leave it alone.
                if (!PreviewLabs.PlayerPrefs.GetBool("Broker"))
                {
                    pbs.interestValue = PreviewLabs.PlayerPrefs.GetFloat("Interest");
                    Debug.Log("Interest Value Obtained From PlayerPrefs.GetFloat(Interest) = " + pbs.interestValue);
                    pbs.interestValue *= 2.0f;                    
                }
                PreviewLabs.PlayerPrefs.SetBool("Broker", true);
            }
            // Restoring irrigation only sets the flag. Unlike makePurchase, it does not call
            // initIrrigationSystem.
            if (currentPurchase.productId == "com.alterel.virtualtown.iap.irrigation")
            {
                PreviewLabs.PlayerPrefs.SetBool("Irrigation", true);
            }
            restoredProducts++;
        }
    }

    // Make the call to purchase the desired item.   
    public void purchaseIAP2NC(int iap)
    {
        // Same Amazon branch as purchaseIAP2; Amazon has one purchase call for every item type.
        if (pbs.isAmazonBuild())
        {
            iapService.AddPurchaseResponseListener(PurchaseResponseEventHandler);
            com.amazon.device.iap.cpt.SkuInput skuInput = new com.amazon.device.iap.cpt.SkuInput();
            skuInput.Sku = androidIAPs[iap];
            com.amazon.device.iap.cpt.RequestOutput requestOutput = iapService.Purchase(skuInput);
            string requestID = requestOutput.RequestId;
            purchaseMade = false;
            return;
        }
        // Differs from purchaseIAP2 only in the store call. The success and failure handling below
        // repeats it step for step, so a change to one should go to both.
        Debug.Log("VT: Purchasing Non Consumable..." + iap);
        IAP.purchaseNonconsumableProduct(androidIAPs[iap], (bool didSucceed, string error, string receipt, string signature) =>
        {
            if (!didSucceed)
            {
                Debug.Log("purchase error: " + error);

                pbs.menuControl.showPopup(pbs.dialogControl.dt.inAppPurchaseFailed[0], string.Empty, pbs.dialogControl.dt.inAppPurchaseFailed[1], MenuControl.ButtonTypes.OK, MenuControl.ButtonTypes.NONE, false);
            }
            else
            {
                String output = pbs.dialogControl.dt.inAppPurchaseSuccessful2[1];
                if (iap == 6)               // IAP Lucky Charm
                    output = pbs.dialogControl.dt.inAppPurchaseSuccessful2[2];
                else if (iap == 7)          // IAP Broker
                    output = pbs.dialogControl.dt.inAppPurchaseSuccessful2[3];
                else if (iap == 8)          // IAP Irrigation
                    output = pbs.dialogControl.dt.inAppPurchaseSuccessfulIrrigation;
                else
                    output = output.Replace("*amount", "" + coinAmounts2[iap]);

                pbs.menuControl.showPopup(pbs.dialogControl.dt.inAppPurchaseSuccessful2[0], string.Empty, output, MenuControl.ButtonTypes.OK, MenuControl.ButtonTypes.NONE, false); // Your purchase was successful!
                makePurchase(iap);
                SwrveComponent.Instance.SDK.CurrencyGiven("coins", coinAmounts2[iap]);

                int sessionid = PreviewLabs.PlayerPrefs.GetInt("Session");

                if (!PreviewLabs.PlayerPrefs.GetBool("FirstPurchase")) {
                    pbs.swrve.sendCustomEvent("VT.IAP.PURCHASE_" + androidIAPs[iap], "days", pbs.getTotalDaysPlayed(), "sessions", "" + sessionid, "first_purchase", "true", "coinsBalance", "" + pbs.hudcontrol.coins, "population", "" + pbs.totalNPCs, "generation", "" + pbs.portraitGrabber.totalPortraits);
                    pbs.swrve.sendCustomEvent("VT.IAP.FIRST_PURCHASE", "days", pbs.getTotalDaysPlayed(), "sessions", "" + sessionid, "sku", androidIAPs[iap]);
                } else {
                    pbs.swrve.sendCustomEvent("VT.IAP.PURCHASE_" + androidIAPs[iap], "days", pbs.getTotalDaysPlayed(), "sessions", "" + sessionid, "first_purchase", "false", "coinsBalance", "" + pbs.hudcontrol.coins, "population", "" + pbs.totalNPCs, "generation", "" + pbs.portraitGrabber.totalPortraits);
                }

                PreviewLabs.PlayerPrefs.SetBool("FirstPurchase", true);
                pbs.bigSaveAll();

                validateIAP(iap, receipt, signature);                
            }

            iapToPurchase = -1;
            purchaseInProgress = false;
            pbs.resetMouse();
        });
    }

    // If we receive our product, the make the purchase
    public void makePurchase(int iap)
    {
        // Per-index purchase counter under keys "IAP0" to "IAP8". Example: a third purchase of
        // index 3 stores 3 under "IAP3". getBoughtIAPValue reads these counters.
        int purchaseCount = PreviewLabs.PlayerPrefs.GetInt("IAP" + iap);

        purchaseCount++;
        PreviewLabs.PlayerPrefs.SetInt("IAP" + iap, purchaseCount);

        // Records the id of the item just bought on the menu controller.
        pbs.menuControl.skuJustBought = androidIAPs[iap];

        switch (iap)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                pbs.hudcontrol.addToCoins(coinAmounts2[iap]);
                // Example: bonusActive 2 and bonusAmount 5000 make buying index 2 give 20000 +
                // 5000 coins; other packs get no bonus.
                if (bonusActive == iap)
                {
                    pbs.hudcontrol.addToCoins(bonusAmount);
                    pbs.hudcontrol.showMessage("Congratulations! You got a " + bonusAmount + " coin bonus!", 5f,false);
                }
                break;
            case 6: // Rabbit Foot
                pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.LUCKY_CHARM, 0, false, 0);
                PreviewLabs.PlayerPrefs.SetBool("LuckyCharm", true);
                pbs.luckValue = 0.1f;
                break;
            case 7: // Broker
                PreviewLabs.PlayerPrefs.SetBool("Broker", true);
                // Unlike restore, a new purchase doubles the stored interest without checking
                // whether Broker was already set.
                pbs.interestValue = PreviewLabs.PlayerPrefs.GetFloat("Interest");
                Debug.Log("Interest Value Obtained From PlayerPrefs.GetFloat(Interest) = " + pbs.interestValue);
                pbs.interestValue *= 2.0f;
                break;
            case 8: // Irrigation System
                PreviewLabs.PlayerPrefs.SetBool("Irrigation", true);
                // Unlike restore, a purchase sets up the irrigation system immediately.
                pbs.irrigationControl.initIrrigationSystem();
                break;
        }
    }
    #endregion

    #region "Amazon In-App Purchase Code"

    /// <summary>
    /// Reads the user-data fields and keeps none of them.
    /// </summary>
    private void GetUserDataResponseEventHandler(com.amazon.device.iap.cpt.GetUserDataResponse args)
    {
        string requestId = args.RequestId;
        string userId = args.AmazonUserData.UserId;
        string marketplace = args.AmazonUserData.Marketplace;
        string status = args.Status;
    }

    private void PurchaseResponseEventHandler(com.amazon.device.iap.cpt.PurchaseResponse args)
    {
        // Removed first, so this handler runs once for each Purchase call; purchaseIAP2 and
        // purchaseIAP2NC add it again.
        iapService.RemovePurchaseResponseListener(PurchaseResponseEventHandler);

        if (purchaseMade)
            return;

        // A null response is handled as a failure; purchaseInProgress stays set until the next
        // getIAPList.
        if (args == null)
        {
            Debug.Log("Amazon Purchase Failed");
            pbs.menuControl.showPopup(pbs.dialogControl.dt.inAppPurchaseFailed[0], string.Empty, pbs.dialogControl.dt.inAppPurchaseFailed[1], MenuControl.ButtonTypes.OK, MenuControl.ButtonTypes.NONE, false);
            return;
        }

        string status = args.Status;
        Debug.Log("Amazon Purchase Successful " + status);

        // Any status other than the exact string "SUCCESSFUL" takes the failure branch.
        if (status == "SUCCESSFUL")
        {
            String output = pbs.dialogControl.dt.inAppPurchaseSuccessful2[1];
            // Uses lastIAPPurchase because the response gives a SKU, not a catalogue index.
            if (lastIAPPurchase == 6)   // Rabbit Foot
                output = pbs.dialogControl.dt.inAppPurchaseSuccessful2[2];
            else if (lastIAPPurchase == 7)  // Broker
                output = pbs.dialogControl.dt.inAppPurchaseSuccessful2[3];
            else if(lastIAPPurchase == 8)   // Irrigation
                output = pbs.dialogControl.dt.inAppPurchaseSuccessfulIrrigation;
            else
                output = output.Replace("*amount", "" + coinAmounts2[lastIAPPurchase]);

            pbs.menuControl.showPopup(pbs.dialogControl.dt.inAppPurchaseSuccessful2[0], string.Empty, output, MenuControl.ButtonTypes.OK, MenuControl.ButtonTypes.NONE, false); // Your purchase was successful!
            // The grant, save and report come before the fulfillment notice below.
            makePurchase(lastIAPPurchase);
            SwrveComponent.Instance.SDK.CurrencyGiven("coins", coinAmounts2[lastIAPPurchase]);
            pbs.bigSaveAll();

            validateIAP(lastIAPPurchase, string.Empty, string.Empty);

            int sessionid = PreviewLabs.PlayerPrefs.GetInt("Session");

            if (!PreviewLabs.PlayerPrefs.GetBool("FirstPurchase")) {
                pbs.swrve.sendCustomEvent("VT.IAP.PURCHASE_" + androidIAPs[lastIAPPurchase], "days", pbs.getTotalDaysPlayed(), "sessions", "" + sessionid, "first_purchase", "true", "coinsBalance", "" + pbs.hudcontrol.coins, "population", "" + pbs.totalNPCs, "generation", "" + pbs.portraitGrabber.totalPortraits);
                pbs.swrve.sendCustomEvent("VT.IAP.FIRST_PURCHASE", "days", pbs.getTotalDaysPlayed(), "sessions", "" + sessionid, "sku", androidIAPs[lastIAPPurchase]);
            } else {
                pbs.swrve.sendCustomEvent("VT.IAP.PURCHASE_" + androidIAPs[lastIAPPurchase], "days", pbs.getTotalDaysPlayed(), "sessions", "" + sessionid, "first_purchase", "false", "coinsBalance", "" + pbs.hudcontrol.coins, "population", "" + pbs.totalNPCs, "generation", "" + pbs.portraitGrabber.totalPortraits);
            }

            PreviewLabs.PlayerPrefs.SetBool("FirstPurchase", true);
            // Tells Amazon the receipt has been fulfilled, after the item was granted.
            com.amazon.device.iap.cpt.NotifyFulfillmentInput notifyFulfillmentInput = new com.amazon.device.iap.cpt.NotifyFulfillmentInput();
            string receiptID = args.PurchaseReceipt.ReceiptId;
            notifyFulfillmentInput.ReceiptId = receiptID;
            notifyFulfillmentInput.FulfillmentResult = "FULFILLED";
            iapService.NotifyFulfillment(notifyFulfillmentInput);
            // Refreshes the product list and, by doing so, clears purchaseInProgress so Update can
            // dispatch again.
            getIAPList();
            purchaseMade = true;

        }
        else
        {
            pbs.menuControl.showPopup(pbs.dialogControl.dt.inAppPurchaseFailed[0], string.Empty, pbs.dialogControl.dt.inAppPurchaseFailed[1], MenuControl.ButtonTypes.OK, MenuControl.ButtonTypes.NONE, false);
            getIAPList();          
        }
    }

    private void GetProductDataResponseEventHandler(com.amazon.device.iap.cpt.GetProductDataResponse args)
    {
        // Removed at once, so getIAPList must add it again for each request.
        iapService.RemoveGetProductDataResponseListener(GetProductDataResponseEventHandler);
        string requestId = args.RequestId;
        Dictionary<string, com.amazon.device.iap.cpt.ProductData> productDataMap = args.ProductDataMap;
        List<string> unavailableSkus = args.UnavailableSkus;
        string status = args.Status;

        for (int i = 0; i < androidIAPs.Length; i++)
        {
            com.amazon.device.iap.cpt.ProductData productData;
            // Products absent from the map, or every product when the map is null, keep their
            // defaults and are skipped.
            if (productDataMap == null || !productDataMap.TryGetValue(androidIAPs[i], out productData))
                continue;
            coinCosts2[i] = productData.Price;
            coinDescriptions2[i] = productData.Description;
            androidIAPs[i] = productData.Sku;
        }

        // Set even when no product was found, so queued purchases go ahead with the default
        // tables.
        productListReceived = true;
    }

    private void GetPurchaseUpdatesResponseEventHandler(com.amazon.device.iap.cpt.GetPurchaseUpdatesResponse args)
    {
        // This event occurs whenever an entitlement is updated.
        // This initial call is the prompt to restore
        Debug.Log("VT: Purchase Updates = "+args.Status);
        string requestId = args.RequestId;
        string userId = args.AmazonUserData.UserId;
        string marketplace = args.AmazonUserData.Marketplace;
        List<com.amazon.device.iap.cpt.PurchaseReceipt> receipts = args.Receipts;
        string status = args.Status;
        bool hasMore = args.HasMore;

        // Only the three lasting SKUs are restored; coin packs are not re-granted. The same flag
        // checks as the Google path stop a restore from applying twice.
        foreach (com.amazon.device.iap.cpt.PurchaseReceipt currentPurchase in receipts)
        {
            if (currentPurchase.Sku == "com.alterel.virtualtown.iap.rabbitfoot")
            {
                if (!PreviewLabs.PlayerPrefs.GetBool("LuckyCharm"))
                {
                    pbs.hudcontrol.addObjectToInventory(HUDControl.UIObjectID.LUCKY_CHARM, 0, false, 0);
                }
                PreviewLabs.PlayerPrefs.SetBool("LuckyCharm", true);
                pbs.luckValue = 0.1f;
                restoredProducts++;
            }
            if (currentPurchase.Sku == "com.alterel.virtualtown.iap.irrigation")
            {
                PreviewLabs.PlayerPrefs.SetBool("Irrigation", true);
                restoredProducts++;
            }
            if (currentPurchase.Sku == "com.alterel.virtualtown.iap.broker")
            {
                if (!PreviewLabs.PlayerPrefs.GetBool("Broker"))
                {
                    pbs.interestValue = PreviewLabs.PlayerPrefs.GetFloat("Interest");
                    Debug.Log("Interest Value Obtained From PlayerPrefs.GetFloat(Interest) = " + pbs.interestValue);
                    pbs.interestValue *= 2.0f;
                }
                PreviewLabs.PlayerPrefs.SetBool("Broker", true);
                restoredProducts++;
            }
        }

        // History arrives in pages; each page triggers this handler again until hasMore is false.
        if (hasMore)
        {
            // Get the next chunk
            Debug.Log("VT: HAS MORE");
            com.amazon.device.iap.cpt.ResetInput resetInput = new com.amazon.device.iap.cpt.ResetInput();
            // Reset false continues from the last page instead of starting over.
            resetInput.Reset = false;
            com.amazon.device.iap.cpt.RequestOutput requestOutput = iapService.GetPurchaseUpdates(resetInput);
        }
        else
        {
            // The listener is removed only after the last page, so a later restoreTransactions
            // must add it again.
            iapService.RemoveGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseEventHandler);
            Debug.Log("VT: NO MORE");
        }
    }
    #endregion
    #region "Standard Helper Functions"
    public string getIAPName(int i)
    {
        // Returns the current Android store id for a catalogue index; indices outside 0 to 8
        // throw.
        return androidIAPs[i];
    }

    public int getBoughtIAPValue()
    {
        int i;
        int totalIAP = 0;
        // Sums purchase counts times coin amounts over all nine slots. Example: "IAP1" = 2 and
        // "IAP0" = 1 give 2×6000 + 2500 = 14500; items 6 to 8 add 0.
        for (i = 0; i < 9; i++)
        {
            int iapBought = PreviewLabs.PlayerPrefs.GetInt("IAP" + i);
            int bought = iapBought * coinAmounts2[i];
            totalIAP = totalIAP + bought;
        }
        return totalIAP;
    }
    #endregion
}
