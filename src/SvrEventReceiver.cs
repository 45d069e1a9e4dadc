/*
 * Sends one server event request at a time and hands the reply to the caller's callback. ReqEvent
 * ignores new requests while a callback is pending, increments the order id, and marks the
 * receiver as waiting, which blocks input outside the guide. GetEvent accepts only a reply whose
 * order id matches the latest request. It reports shortages for flags 2 to 4, clears the waiting
 * state, then invokes and drops the callback. While waiting, Update counts frames: the hint
 * appears at 10 and the request is abandoned at 200.
 */
using UnityEngine;

public class SvrEventReceiver : MonoBehaviour 
{
	public delegate void DSvrEvent(int flag,string param = null);
	
	public const string EnterNorMalRoom = "2";
	public const string BuyShopDiamond = "3:0:";
	public const string BuyShopCoin = "3:1:";
	public const string BuyShopManual = "3:2:";
	
	static private DSvrEvent mSvrEvent = null;
	static private int mOrderID = 0;
	static private string mParam = string.Empty;
	
	public GameObject ConnetSvrHint;
	
	private bool isConnetSvr = false;
	public bool IsConnetSvr{
		get{return isConnetSvr;}
		set{ 
			if(value != isConnetSvr){
				isConnetSvr = value;
				if (!GuideUI.isGuide) {
					UISceneManager.Instance.refuseInputPanel.SetActive(isConnetSvr);
					UISceneManager.refuseExitScene = isConnetSvr;
				}
				// The counter resets on every state change, so the timeout counts from the most
				// recent change.
				countTime = 0;
			}
		}
	}
	
	int countTime = 0;

    public static SvrEventReceiver instance;

    void Awake() {
        instance = this;
    }
	
	static public void ReqEvent(string eventID,DSvrEvent svrEvent,string param = "")
	{
		// While a callback is pending, further requests are dropped silently rather than queued.
		if(mSvrEvent == null)
		{
			++mOrderID;
			mParam = param;
			mSvrEvent = svrEvent;
			KBEMgr.Instance.reqUseEvent(eventID,mOrderID,mParam);
			if(instance != null){
				instance.IsConnetSvr = true;
			} 
		}
	}
	
	static public void ReqPayEvent(CurrencyType cryType,int value,DSvrEvent svrEvent,string param = "")
	{
		int toUiValue =-1;
		int ToCryValue = 0;
		string ToMyClient = string.Empty;
		if(cryType == CurrencyType.Coin)
		{
			ToMyClient = "0:0:";
			ToCryValue = AccountInformation.Instance.Coin - value;;
		}
		else if(cryType == CurrencyType.Diamonds)
		{
			ToMyClient = "0:1:";
			ToCryValue = AccountInformation.Instance.Diamond - value;
		}
		// The request is the prefix, the amount and the remaining balance. Coin with a balance of
		// 500 and a value of 120 gives "0:0:120:380". Other currency types give "120:0".
		string eventReq = ToMyClient+value+":"+ToCryValue;
		ReqEvent(eventReq,svrEvent,param);
	}
	
	static public void GetEvent(string eventID,int flag,int orderID,string param)
	{
		if(mOrderID == orderID && mSvrEvent != null)
		{
			
			// Shortage notices are raised only when a UIHintManager exists.
			if(UIHintManager.instance != null){
				if(flag == 2)
				{
					AccountInformation.Instance.NoEnoughEvent(CurrencyType.Physical);
				}
				else if(flag == 3)
				{
					AccountInformation.Instance.NoEnoughEvent(CurrencyType.Coin);
				}
				else if(flag == 4)
				{
					AccountInformation.Instance.NoEnoughEvent(CurrencyType.Diamonds);
				}
			}
			
			if(instance != null){
				instance.IsConnetSvr = false;
				if(instance.ConnetSvrHint.activeSelf){
					instance.ConnetSvrHint.SetActive(false);
				}
			}  
			
			// The callback runs before mSvrEvent is cleared, so a ReqEvent made from inside the
			// callback is ignored.
			mSvrEvent(flag,param);
			mSvrEvent = null;
		}
	}
	void Update(){
		if(IsConnetSvr){
			// Frames are counted, not seconds, so the hint delay and the timeout depend on frame
			// rate.
			countTime ++;
			if(countTime == 10){
				ConnetSvrHint.SetActive(true);
			} 
			
			if(countTime == 200){
				ConnetOverTime();
			}
		}
	}
	
	void ConnetOverTime(){
		UIHintManager.instance.CreateHint("请求超时！");
		// Clearing the callback makes GetEvent ignore a late reply, even one whose order id
		// matches.
		mSvrEvent = null;
		instance.IsConnetSvr = false;
		ConnetSvrHint.SetActive(false);
	}
}
