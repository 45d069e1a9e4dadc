/*
 * Wires the shop screen: for each page name it finds the page, its Content and its tab button
 * under the screen's first module, keeping three arrays indexed alike, then sets up the shop item
 * prefab.
 */
using UnityEngine;

namespace Host
{
    /// <summary>The lobby's shop screen: three pages (diamond, coin, stamina) with their tabs and item prefab.</summary>
    public static partial class Scenes
    {
        static SenceModuleMove ShopScreen(GameObject root)
        {
            ShopSenceManager shop = LobbyScreen<ShopSenceManager>(root, EScene.shop, true);
            GameObject scene = shop.Modules[0];
            shop.BG = Child(scene, "BG").transform;
            string[] pages = { "Diamond", "Coin", "Manual" };
            shop.ShopPages = new GameObject[pages.Length];
            shop.ShopContents = new Transform[pages.Length];
            shop.ShopMenuBtns = new tk2dUIItem[pages.Length];
            for (int i = 0; i < pages.Length; i++)
            {
                // Each name gives both objects: "Coin" finds CoinPage and CoinBtn.
                shop.ShopPages[i] = Child(scene, pages[i] + "Page");
                shop.ShopContents[i] = Child(shop.ShopPages[i], "Content").transform;
                shop.ShopMenuBtns[i] = Child<tk2dUIItem>(scene, pages[i] + "Btn");
                shop.ShopMenuBtns[i].gameObject.AddComponent<tk2dSprite>();
                // Only index 0, the Diamond page, starts active.
                if (i > 0) shop.ShopPages[i].SetActive(false);
            }
            shop.shopItemPre = LobbyPrefab<ShopItem>("ShopItem", go =>
            {
                // Each shop item gets a tk2dUIItem added next to its ShopItem. The price sprite is
                // looked up under the price text, not under the item's root.
                go.AddComponent<tk2dUIItem>();
                ShopItem item = go.GetComponent<ShopItem>();
                item.priceText = Child<TextMesh>(go, "priceText");
                item.firstBuySprite = Child<tk2dSprite>(go, "firstBuySprite").transform;
                At<tk2dSprite>(item.priceText.gameObject, "Sprite");
            });
            return shop;
        }
    }
}
