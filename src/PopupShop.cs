/*
 * Shop popup listing ConstData.Shop_Items. Init creates one item per entry, using the starter-kit
 * template for StarterKit entries, and every Show re-applies each entry through RefreshState.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupShop : PopupBase {

    public ShopItem tp_item;
    public ShopItemStarterKit tp_item_starter;
    public RectTransform container;
    private List<ShopItem> shopItems;


    public override void Show(bool useAni = true) {
        base.Show(useAni);
        RefreshState();
    }

    public override void Init()
    {
        tp_item.gameObject.SetActive(false);
        tp_item_starter.gameObject.SetActive(false);

        // Items are added in Shop_Items order, and RefreshState relies on index i matching in both
        // lists; shopItems exists only after Init, so Init must run before Show or RefreshState.
        shopItems = new List<ShopItem>();
        for (int i = 0; i < ConstData.Shop_Items.Length; i++) {
            ShopItemData item = ConstData.Shop_Items[i];

            if ( item.type == ShopItemType.StarterKit ) {
                var go = GameObject.Instantiate(tp_item_starter.gameObject, container);
                go.gameObject.SetActive(true);
                // The starter clone is read through its ShopItem component so both kinds share one
                // list.
                var sh_starter = go.GetComponent<ShopItem>();
                sh_starter.Set(item);
                shopItems.Add(sh_starter);
            } else {
                var go = GameObject.Instantiate(tp_item.gameObject, container);
                go.gameObject.SetActive(true);
                var sh = go.GetComponent<ShopItem>();
                sh.Set(item);
                shopItems.Add(sh);
            }
        }
    }

    public void RefreshState() {
        for (int i = 0; i < shopItems.Count; i++) {
            ShopItemData item = ConstData.Shop_Items[i];
            ShopItem sh_item = shopItems[i];
            sh_item.Set(item);
        }
    }
}
