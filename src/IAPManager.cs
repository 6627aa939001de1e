/*
 * Connects the game's shop to Unity IAP. The constructor registers every shop item except
 * watch-ads as a store product and starts initialization. inited tracks the store state: -1 not
 * ready or failed, 0 connecting, 1 ready. Purchase only reaches the store controller when the
 * state is 1. ProcessPurchase matches the product id to a shop item, grants coins, no-ads or the
 * starter kit, saves the profile and records analytics. RecoverPurchase asks the Apple extension
 * to restore earlier transactions.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPManager : IStoreListener {

    private IStoreController controller;
    private IExtensionProvider extensions;

	public static string endFix_google = "_google";
    public static string endFix_mac = "_mac";

    /// <summary>
    /// Starts at -1 and moves to 0 after Initialize is called; OnInitialized sets 1 and
    /// OnInitializeFailed sets -1.
    /// </summary>
    public int inited = -1;

    public IAPManager()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        for (int i = 0; i < ConstData.Shop_Items.Length; i++)
        {
            ShopItemType type = ConstData.Shop_Items[i].type;
            // Consumable is the default for any type the switch does not list.
            ProductType type_product = ProductType.Consumable;
            switch (type)
            {
                case ShopItemType.Coins:
                    type_product = ProductType.Consumable;
                    break;

                case ShopItemType.NoAds:
                    type_product = ProductType.NonConsumable;
                    break;

                case ShopItemType.StarterKit:
                    type_product = ProductType.NonConsumable;
                    break;

                case ShopItemType.WatchAds:
                    // Inside the switch, continue skips to the next item, so watch-ads entries are
                    // never registered as products.
                    continue;
            }
            // The product is registered under shopId; Google Play and Amazon use shopId and the
            // Apple App Store uses shopIdIOS. Because the definition id is always shopId,
            // ProcessPurchase can match on shopId on every store.
            builder.AddProduct(ConstData.Shop_Items[i].shopId, type_product, new IDs
            {
                {ConstData.Shop_Items[i].shopId, GooglePlay.Name  },
                {ConstData.Shop_Items[i].shopIdIOS, AppleAppStore.Name  },
                {ConstData.Shop_Items[i].shopId, AmazonApps.Name }
            });


        }

        UnityPurchasing.Initialize(this, builder);
        inited = 0;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
        inited = 1;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        inited = -1;
    }

    public void RecoverPurchase()
    {
        // extensions is only set by a successful initialization.
        if (extensions == null)
        {
            OverallScript.self.uis.ShowInfo("Recover Failed");
            return;
        }

        // Only the success of the restore is reported here; the restored items themselves come
        // back through ProcessPurchase.
        extensions.GetExtension<IAppleExtensions>().RestoreTransactions((result) =>
        {
            if (result)
			{
                OverallScript.self.uis.ShowInfo("Recover Successful");
            }
            else
			{
                OverallScript.self.uis.ShowInfo("Recover Failed");
            }
        });
    }

    /// <summary>
    /// Checks every shop item without breaking out of the loop and always returns Complete, so the
    /// store does not deliver the purchase again.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string productId = e.purchasedProduct.definition.id;
       
        for (int i = 0; i < ConstData.Shop_Items.Length; i++)
        {
            ShopItemData shopItem = ConstData.Shop_Items[i];
            if (shopItem.shopId == productId)
            {
                // Add the purchased product to the player's inventory
                if (shopItem.type == ShopItemType.Coins)
                {
                    OverallScript.self.AddCoin(shopItem.value1, true);

                    OverallScript.self.uis.ShowInfo("PURCHASE SUCCESSFUL:  \n"+shopItem.displayName);

                    Singleton<SFXManager>.self.PlaySFX(SFXManager.SID13_purchase);

                    // Marks that the player has bought something, whatever the item was.
                    OverallScript.self.profile.startKit_anyPurchased = true;
                    OverallScript.self.profile.SaveGame();

                    // Labels are built from the price, e.g. a cost of 5 gives "coin5".
                    AnalyticManager.self.RecordShop(shopItem.cost, "coin" + shopItem.cost);
                    AnalyticManager.self.RecordCoinBought(shopItem.value1, "coin" + shopItem.cost);
                }
                else if (shopItem.type == ShopItemType.NoAds)
                {
                    OverallScript.self.BuyNoAds();
                    OverallScript.self.uis.ShowInfo("PURCHASE SUCCESSFUL:  \n" + shopItem.displayName);

                    Singleton<SFXManager>.self.PlaySFX(SFXManager.SID13_purchase);

                    (OverallScript.self.uis.popups[(int)UIPopup.SHOP] as PopupShop).RefreshState();

                    OverallScript.self.profile.startKit_anyPurchased = true;
                    OverallScript.self.profile.SaveGame();
                    AnalyticManager.self.RecordShop(shopItem.cost, "noAds");

                }
                else if (shopItem.type == ShopItemType.StarterKit)
                {
                    // Only the first starter-kit purchase grants coins and records analytics. Any
                    // later delivery, such as a restore, only re-applies no-ads and saves.
                    if (!OverallScript.self.profile.startKitPurchased)
                    {
                        OverallScript.self.BuyNoAds();
                        OverallScript.self.AddCoin(shopItem.value1, true);

                        OverallScript.self.uis.ShowInfo("PURCHASE SUCCESSFUL:  \n" + shopItem.displayName);

                        Singleton<SFXManager>.self.PlaySFX(SFXManager.SID13_purchase);



                        (OverallScript.self.uis.popups[(int)UIPopup.SHOP] as PopupShop).RefreshState();
                        OverallScript.self.profile.startKitPurchased = true;
                        OverallScript.self.profile.startKit_anyPurchased = true;



                        OverallScript.self.profile.SaveGame();
                        AnalyticManager.self.RecordShop_StarterKit();
                        AnalyticManager.self.RecordCoinBought(shopItem.value1, "starterkit");
                    }
                    else
                    {
                        OverallScript.self.BuyNoAds();

                        (OverallScript.self.uis.popups[(int)UIPopup.SHOP] as PopupShop).RefreshState();

                        OverallScript.self.profile.startKit_anyPurchased = true;
                        OverallScript.self.profile.SaveGame();
                    }
                }

            }
        }

       
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Shows the failure reason to the player and also writes it to the log.
    /// </summary>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log(p.ToString());
        OverallScript.self.uis.ShowInfo("PURCHASE FAILED:\n"+p.ToString());
    }

    public void Purchase(string productId)
    {
        // Each store state gets its own message; only a ready store starts the purchase.
        if (inited ==-1)
        {
            OverallScript.self.uis.ShowInfo("PURCHASE SYSTEM FAILED, CHECK YOU Internet CONNECT");
        }
        else if (inited == 0)
        {
            OverallScript.self.uis.ShowInfo("CONNECTING TO STORE, TRY AGAIN LATER");
        }
        else
        {
            controller.InitiatePurchase(productId);
        }
    }
	
	
}
