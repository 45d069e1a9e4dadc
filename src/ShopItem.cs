/*
 * One shop entry. InitItem fills the amount, bonus and price texts and the icon from the inspector
 * values, according to ShopType. A click plays the button sound, passes the item to
 * ShopSenceManager and uses up the first-purchase bonus, recording that in PlayerPrefs.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour {
	public ShopType shopType;
	public int shopIndex;
	public tk2dSprite shopSprite;
	public int buyValue;
	public int priceValue;
	public bool isFirstBuy;
	public Transform firstBuySprite;

	public TextMesh buyText;
	public TextMesh firstBuyText;
	public TextMesh priceText;

	private tk2dUIItem btn;
	void Awake() {
		btn = GetComponent<tk2dUIItem>();
	}
	void OnEnable() {
		btn.OnClick += BtnClick;
	}

	void OnDisable() {
		btn.OnClick -= BtnClick;
	}

	public void InitItem() {
		buyText.text = string.Format("{0}个", buyValue);

		// Only Coin and Manual items show the first-buy bonus. Otherwise the amount text moves
		// down 0.14 to fill the empty bonus line.
		if(isFirstBuy && shopType != ShopType.Diamond) {
			firstBuyText.text = string.Format("首次购买奖励{0}个", buyValue);
			firstBuySprite.renderer.enabled = true;
		} else {
			buyText.transform.localPosition += Vector3.down * .14f;
			firstBuyText.text = string.Empty;
			firstBuySprite.renderer.enabled = false;
		}
		if(shopType == ShopType.Diamond) {
			buyText.text += "钻石";
			shopSprite.SetSprite("diamond_" + shopIndex);

			// Diamonds show a currency price, for example priceValue 6 gives ￥6.00. Coin and
			// Manual items show x6, left-aligned, with their "Sprite" child icon enabled.
			priceText.text = string.Format("￥{0}.00", priceValue);
		} else if(shopType == ShopType.Coin) {
			buyText.text += "金币";
			shopSprite.SetSprite("coin_" + shopIndex);

			priceText.anchor = TextAnchor.MiddleLeft;
			priceText.text = string.Format("x{0}", priceValue);
			priceText.transform.FindChild("Sprite").renderer.enabled = true;
		} else if(shopType == ShopType.Manual) {
			buyText.text += "体力";
			shopSprite.SetSprite("manual_" + shopIndex);

			priceText.anchor = TextAnchor.MiddleLeft;
			priceText.text = string.Format("x{0}", priceValue);
			priceText.transform.FindChild("Sprite").renderer.enabled = true;
		}
	}

	private void BtnClick() {
		UISoundMgr.instance.PlayerBtnSound();
		// The flag is passed before it is cleared, so the shop sees this click as the first
		// purchase.
		ShopSenceManager.instance.ShopItemClick(this, isFirstBuy);
		if(isFirstBuy) {
			isFirstBuy = false;
			if(shopType == ShopType.Diamond) {
				// Stores "False" under the type and index, for example BuyCoin_2 for coin item 2.
				PlayerPrefs.SetString("BuyDiamond_" + shopIndex, isFirstBuy.ToString());
			} else if(shopType == ShopType.Coin) {
				PlayerPrefs.SetString("BuyCoin_" + shopIndex, isFirstBuy.ToString());
			} else if(shopType == ShopType.Manual) {
				PlayerPrefs.SetString("BuyManual_" + shopIndex, isFirstBuy.ToString());
			}
			firstBuyText.text = string.Empty;
			firstBuySprite.renderer.enabled = false;
		}
	}
}
