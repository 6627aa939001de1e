/*
 * Starts the in-app purchase for the first entry of ConstData.Shop_Items when the purchase button
 * is pressed.
 */
using UnityEngine;

public class Popup_StarterKit : PopupBase
{

    public void OnBtnPurchase()
    {
        var shopId = ConstData.Shop_Items[0].shopId;
        OverallScript.self.iap.Purchase(shopId);
    }
}
