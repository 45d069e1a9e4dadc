/*
 * Fills the costume info panel for whichever item a costume page selects and remembers its index,
 * price, lock state and unlock callback. A buy button appears only for a locked item with a
 * positive price and a callback. Buying asks SvrEventReceiver to pay and passes the item index as
 * text; BuyCallBack reads it back, runs the callback that was active when payment began, and saves
 * the outfit.
 */
using UnityEngine;

/// <summary>
/// 装扮界面（帽子、脸饰、尾部特效各页共用）：按钮的网格布局参数，右边的大图预览，
/// 以及选中装扮的信息面板（名字、获取来源、介绍、属性、价格）。没拥有的装扮可以在信息面板里购买：
/// 通过 SvrEventReceiver 付款，服务器确认后调用页面传进来的解锁回调。
/// </summary>
public class ClothesSceneManager : MonoBehaviour {

	public delegate void UnLockItemDelegate(int index);

	public static ClothesSceneManager instance = null;

	//装扮按钮的网格布局：第 i 个按钮在 i % lineCellNum 列、i / lineCellNum 行
	public static Vector3 ClothesPreInitPos = new Vector3(-1.05f, 0.6f, -0.01f);
	public static Vector2 ClothesPreOffset = new Vector2(0.7f, -0.75f);
	/// <summary>
	/// With 4 per row, button 5 lands in column 1, row 1.
	/// </summary>
	public static int lineCellNum = 4;

	//信息面板
	public tk2dSprite ClothSprite;			//大图预览
	public TextMesh NameText;				//名字
	public TextMesh GetTypeText;			//获取来源
	public TextMesh TypeText;				//装扮种类
	public TextMesh IntroduceText;			//介绍
	public TextMesh AttributeText;			//属性介绍
	public tk2dSprite LockSprite;			//未拥有的锁
	public tk2dUIItem BuyBtn;				//购买按钮
	public tk2dSprite PriceSprite;			//价格货币图标
	public tk2dTextMesh PriceText;			//价格
	public ParticleSystem UnlockParticle;	//购买成功特效

	//介绍文字每行的宽度
	public int introduceLineWidth = 300;

	private UnLockItemDelegate unLockItem;
	//正在付款的装扮的解锁回调（付款期间页面可能切换）
	private UnLockItemDelegate payUnLockItem;
	private int curIndex;
	private CurrencyType curCurrencyType;
	private int curCurrencyNumber;
	private bool isLocked;

	void Awake () {
		instance = this;
	}

	void OnEnable () {
		BuyBtn.OnClick += BuyBtnClick;
	}

	void OnDisable () {
		BuyBtn.OnClick -= BuyBtnClick;
	}

	/// <summary>
	/// 显示一件装扮的信息。unLockItem(index) 在购买成功后调用；isLock 表示还没拥有；
	/// clothesType 是装扮种类：1 服装，2 帽子，3 饰品（脸饰、尾部特效）。
	/// </summary>
	public void ShowClothesInfo(string getType, CurrencyType currencyType, int currencyNumber, string spriteName, string clothesName,
	                            string introduce, string attribute, UnLockItemDelegate unLockItem, int index, bool isLock, int clothesType = 2)
	{
		// Every field is overwritten on each call, so the panel always describes the last item
		// shown.
		this.unLockItem = unLockItem;
		curIndex = index;
		curCurrencyType = currencyType;
		curCurrencyNumber = currencyNumber;
		isLocked = isLock;

		ShowClothSprite(spriteName);
		NameText.text = clothesName;
		GetTypeText.text = getType;
		TypeText.text = GetClothesTypeName(clothesType);
		IntroduceText.text = Util_zh.TextOfNewline(IntroduceText, introduce, introduceLineWidth);
		AttributeText.text = attribute;

		FreshLockState();
	}

	/// <summary>
	/// 大图预览换成按钮上的图
	/// </summary>
	public void ShowClothSprite(string spriteName){
		ClothSprite.SetSprite(spriteName);
	}

	private string GetClothesTypeName(int clothesType){
		switch(clothesType){
		case 1:
			return "服装";
		case 2:
			return "帽子";
		case 3:
			return "饰品";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// 没拥有时显示锁；没拥有且有价格时才显示购买按钮（活动、抽奖得到的装扮不卖）
	/// </summary>
	private void FreshLockState(){
		LockSprite.renderer.enabled = isLocked;
		// An item priced 0, or shown without a callback, shows the lock but no buy button.
		bool canBuy = isLocked && curCurrencyNumber > 0 && unLockItem != null;
		BuyBtn.gameObject.SetActive(canBuy);
		if(canBuy){
			// Any currency other than Diamonds shows the coin icon.
			if(curCurrencyType == CurrencyType.Diamonds){
				PriceSprite.SetSprite("Diamond");
			}
			else{
				PriceSprite.SetSprite("Coin");
			}
			PriceText.text = curCurrencyNumber.ToString();
		}
	}

	private void BuyBtnClick(){
		// Owned items and items without a callback cannot be bought.
		if(!isLocked || unLockItem == null){
			return;
		}
		UISoundMgr.instance.PlayerBtnSound();
		// Captured here because another item, with a different callback, may be shown before the
		// reply arrives.
		payUnLockItem = unLockItem;
		//付款的装扮序号随请求带过去，回来时按它解锁
		SvrEventReceiver.ReqPayEvent(curCurrencyType, curCurrencyNumber, BuyCallBack, curIndex.ToString());
	}

	private void BuyCallBack(int flag, string param){
		// Flag 1 is success and flag 0 shows an error hint; any other flag does nothing.
		if(flag == 1){
			int index = int.Parse(param);
			UnLockItemDelegate callBack = payUnLockItem;
			// Cleared so the same payment cannot unlock twice.
			payUnLockItem = null;
			//回来之前可能已经换了装扮，只有还是这件时才更新面板
			if(callBack == unLockItem && index == curIndex){
				isLocked = false;
				FreshLockState();
			}
			// The effect and the unlock run even when the panel now shows a different item.
			UnlockParticle.Play();
			if(callBack != null){
				callBack(index);
				//买下即穿上（解锁回调已写入 GlobalData），保存
				CharacterShow.instance.SaveCostume();
			}
		}
		else if(flag == 0){
			UIHintManager.instance.CreateHint("购买装扮数据有误！");
		}
	}
}
