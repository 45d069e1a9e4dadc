/*
 * Shows a shortage popup when an account value update reports a failed deal, and sends the popup's
 * button to the matching purchase screen. OnEnable subscribes to AccountInformation value updates
 * and to both buttons' clicks, and OnDisable removes them, so the handlers run only while the
 * object is active. The update handler also reapplies the gold bonus for a new account level and
 * records that level for growth tasks. currencyType remembers which currency ran short, so the
 * fail button's click can open the right purchase screen.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BuyHint : MonoBehaviour {

	public static BuyHint instance;
	
	public GameObject windows_fail;
	public GameObject windows_success;
	public tk2dUIItem btn_fail;
	public tk2dUIItem btn_success;
	
	public delegate void BuyBack(object obj);
	private BuyBack GetSomeThings;
	private CurrencyType currencyType;
	
	private int num;
	private object obj;
	
	public bool isOpen = false;
	
	void Awake () {
		// Each Awake overwrites the static instance, so the BuyHint that woke last is the one
		// other code reaches.
		instance = this;
	}
	
	void OnEnable () {
		
		AccountInformation.Instance.ValueUpdateEvent += OnValueUpdateEventArgs;
		btn_fail.OnClickUIItem +=OnClick;
		btn_success.OnClickUIItem +=OnClick;
	}
	
	void OnDisable () {
		AccountInformation.Instance.ValueUpdateEvent -= OnValueUpdateEventArgs;
		btn_fail.OnClickUIItem -=OnClick;
		btn_success.OnClickUIItem -=OnClick;
	}
	
	void OnValueUpdateEventArgs(object obj,ValueUpdateEventArgs valueUpdateEventArgs) {
		if (valueUpdateEventArgs.key == "AccountLevel") {
            // This class's earlier bonus is removed before the new one is added, so BuyHint keeps
            // only one gold bonus, taken from the level just reached.
            TemporaryData.GetInstance().DecBouns(typeof(BuyHint));
            TemporaryData.GetInstance().AddBouns(AttributeBounsType.GoldBouns, typeof(BuyHint), LoadingResources.Instance.accountLevelData[AccountInformation.Instance.Level].glodBouns);
            LoadingSaveData.GetInstance().growthTaskSaveData.SetGrowthTaskData(GrowThTaskType.accountLevel, (int)valueUpdateEventArgs.newValue);
		}
		
		// Only updates whose deal flag is set open the popup. The text set here names the currency
		// that ran short.
		if (valueUpdateEventArgs.key == "CoinValue" && valueUpdateEventArgs.deal == true) {
			currencyType = CurrencyType.Coin;
			windows_fail.transform.FindChild("InfoText").GetComponent<TextMesh>().text = " 金币不足！";
			windows_fail.gameObject.SetActive(true);
			isOpen = true;
		}
		
		if (valueUpdateEventArgs.key == "DiamondValue" && valueUpdateEventArgs.deal  == true) {
			currencyType = CurrencyType.Diamonds;
			windows_fail.transform.FindChild("InfoText").GetComponent<TextMesh>().text = " 钻石不足！";
			windows_fail.gameObject.SetActive(true);
			isOpen = true;
		}
		
		if (valueUpdateEventArgs.key == "EnergyValue") {
			UnityEngine.Debug.Log(valueUpdateEventArgs.deal.ToString());
			if (valueUpdateEventArgs.deal == true) {
				currencyType = CurrencyType.Physical;
				windows_fail.transform.FindChild("InfoText").GetComponent<TextMesh>().text = " 体力不足！";
				windows_fail.gameObject.SetActive(true);
				isOpen = true;
			}
		}
	}
	
	public void OnClick(tk2dUIItem o) {
		// The fail popup closes before the purchase screen opens. currencyType still holds the
		// last value set by the update handler.
		if (o == btn_fail) {
			isOpen = false;
			windows_fail.gameObject.SetActive(false);
			if (currencyType == CurrencyType.Coin) {
				UpBarManager.instance.BuyCoinBtnClick();
			} else if (currencyType == CurrencyType.Diamonds) {
				UpBarManager.instance.BuyDiamondBtnClick();
			} else if (currencyType == CurrencyType.Physical) {
				UpBarManager.instance.BuyManualBtnClick();
			}
			// Closing the fail popup also closes the PVP options panel when that panel is open.
			if (PVPOptionMgr.instance.isOpen) {
				PVPOptionMgr.instance.ClosePanel();
			}
		}
		// The success button only hides its window and leaves isOpen unchanged.
		if (o == btn_success) {
			windows_success.gameObject.SetActive(false);
		}
	}
}
