/*
 * Builds the promotion tab list from PrmDataSystem: for each type it spawns a pooled button and a
 * panel from prmPres at that type, stacks the buttons vertically and selects the first. The
 * ShowPanelIndex setter hides the old panel, swaps button sprites and shows the new one. Pools are
 * created in Awake, before Start builds the list. Opening and closing go through PanelMoveCtrl,
 * and the manager also shows award and gift box popups and a hint dot.
 */
using UnityEngine;
using System.Collections.Generic;

public class PromotionManager : MonoBehaviour {
	public Transform BtnContent;
	public Transform panelContent;
	public UIScrollableArea_zh BtnScroll;
	/// <summary>
	/// Vertical button spacing, also used to size the scroll content.
	/// </summary>
	private float BtnOffsetY = 0.85f;
	
	public Promotion[] prmPres;
	public tk2dUIItem prmBtnPre;
	private List<Promotion> prmObjList;
	private List<tk2dUIItem> prmBtnList;
	/// <summary>
	/// -1 means nothing selected, so the first selection has no old panel to hide.
	/// </summary>
	private int showPanelIndex = -1;
	/// <summary>
	/// Indexed by type value, like prmPres, to build button sprite names.
	/// </summary>
	private string[] prmNameArr=new string[]{"SignIn","Freshman","BuyDiamond","GiveGift","PayDiamond","FirstValue","AddGroup","Question"};
		
	public GameObject panel;
	public GameObject MaskBG;
	public tk2dUIItem closeBtn;
	public static PromotionManager instance;
	
	public GetAwardEffect getAwardEffectPre;

	public Transform giftBoxInfoPanel;
	public tk2dUIItem giftBoxInfoCloseBtn;
	
	public Transform newCompleteHint;
	
	#region GET & SET
	private int ShowPanelIndex{
		get{
			return showPanelIndex;
		}
		set{
			if(showPanelIndex!=value){
				// value must be a valid index into prmObjList; equal values are ignored.
				if(prmObjList[value]!=null){
					//隐藏旧界面
					if(showPanelIndex>=0 && prmObjList[showPanelIndex]!=null){
						prmObjList[showPanelIndex].ShowPanel(false);
					}
					//切换按钮
					SwitchBtn(showPanelIndex, value);
					//显示新界面
					showPanelIndex = value;
					prmObjList[showPanelIndex].ShowPanel(true);
				}
			}
		}
	}
	#endregion GET & SET
	
	private void Awake() {
		instance = this;
		ScreenAdaptation();
		
		for(int i=0;i<prmPres.Length;i++){
			prmPres[i].CreatePool();
		}
		prmBtnPre.CreatePool();
		getAwardEffectPre.CreatePool();
	}
	
	private Vector3 targetScalce = Vector3.one;
	private void ScreenAdaptation () {
		float screenOffsetScale = UISceneManager.screenOffsetScale;
		if(screenOffsetScale>0){
		}else if(screenOffsetScale<0){
			screenOffsetScale = -screenOffsetScale;
			// An offset of -1 shrinks targetScalce to (0.85, 0.85, 1); a positive offset changes
			// nothing.
			targetScalce  -= new Vector3(0.15f,0.15f,0f)*screenOffsetScale;
		}
	}
	
	private void OnEnable() {
		closeBtn.OnClick += ClosePanel;
		giftBoxInfoCloseBtn.OnClick += CloseGiftBoxInfoPanel;
	}
	private void OnDisable() {
		closeBtn.OnClick -= ClosePanel;
		giftBoxInfoCloseBtn.OnClick -= CloseGiftBoxInfoPanel;
	}
	
	private void Start () {
		GetPrmList();
	}
	
	private void OnDestroy() {
		if(prmBtnList!=null){
			for(int i=0;i<prmBtnList.Count;i++){
				// Removes the handler added in CreatePrmObjs.
				prmBtnList[i].OnDownUIItem -= PrmBtnClick;
			}
		}
	}
	
	public List<tk2dUIItem> GetPrmBtnList(){
		return prmBtnList;
	}
	
	public void JudgeShowNewHint(){
		// Shows the count of the first promotion with completions, not a sum: counts 0, 3, 5 show
		// 3.
		newCompleteHint.GetComponent<NewMsgHintDot>().ValueOfMsg = 0;
		for(int i=0;i<prmObjList.Count;i++){
			if(prmObjList[i].CompleteNum>0){
				newCompleteHint.GetComponent<NewMsgHintDot>().ValueOfMsg = prmObjList[i].CompleteNum;
				break;
			}
		}
	}
	
	private List<int> typeList;
	private void GetPrmList(){
		typeList = PrmDataSystem.GetPrmTypeList();
		// The three lists are parallel; entry i of each belongs to typeList[i].
		List<Dictionary<string, object>> dicList = PrmDataSystem.GetPrmList();
		List<Dictionary<string, object>> userDataList = PrmDataSystem.GetPrmUserDataList();
		CreatePrmObjs(typeList,dicList,userDataList);
	}
	
	private void CreatePrmObjs(List<int> typeList, List<Dictionary<string, object>> dicList, List<Dictionary<string, object>> userDataList){
		tk2dUIItem prmBtn = null;
		Promotion prmObj = null;
		prmObjList=new List<Promotion>();
		prmBtnList = new List<tk2dUIItem>();
		// With no types only the hint shows, and no panel is selected.
		if(typeList.Count==0){
			panelContent.FindChild("NoPrmHintText").gameObject.SetActive(true);
			return;
		}
		for(int i=0;i<typeList.Count;i++){
			prmBtn = prmBtnPre.Spawn();
			prmBtn.transform.SetParent ( BtnContent );
			// Uses the count before adding, so y = 2.03 - 0.85*i; the third button sits at 0.33.
			prmBtn.transform.localPosition = new Vector3(0, 2.03f-BtnOffsetY*prmBtnList.Count, 0);
			prmBtn.transform.localScale = Vector3.one;
			prmBtn.GetComponent<tk2dSprite>().SetSprite("PrmBtnBG_0");
			prmBtn.transform.FindChild("Name").GetComponent<tk2dSprite>().SetSprite("PrmBtnText_"+prmNameArr[typeList[i]]+"_0");
			prmBtn.name = "PrmBtn_"+i;
			prmBtn.OnDownUIItem += PrmBtnClick;
			prmBtnList.Add(prmBtn);
			
			// The type value picks both the panel prefab and the button name.
			prmObj = prmPres[typeList[i]].Spawn();
			prmObjList.Add(prmObj);
			prmObj.transform.SetParent ( panelContent );
			prmObj.transform.localPosition = Vector3.forward;
			prmObj.transform.localScale = Vector3.one;
			prmObj.PrmIndex = i;
			prmObj.AnalysisData (dicList[i],userDataList[i]);
		}
		if(prmBtnList.Count<6){
			BtnScroll.ContentLength = 1.01f;
		}else{
			// Seven buttons give 0.85 + 0.85*2 = 2.55.
			BtnScroll.ContentLength = 0.85f+BtnOffsetY*(prmBtnList.Count-5);
		}
		// Runs the setter to highlight the first button and show its panel.
		ShowPanelIndex = 0;
	}
	
	private void PrmBtnClick(tk2dUIItem btn){
		for(int i=0;i<prmBtnList.Count;i++){
			// Matches by reference; the sound plays only on a match.
			if(btn==prmBtnList[i]){
				UISoundMgr.instance.PlayerBtnSound();
				ShowPanelIndex = i;
				return;
			}
		}
	}
	
	//切换按钮状态
	private void SwitchBtn(int oldValue,int newValue){
		// Suffix _0 is the normal sprite and _1 the selected one; oldValue -1 skips the reset.
		if(prmBtnList[newValue]!=null){
			if(oldValue>=0 && prmBtnList[oldValue]!=null){
				prmBtnList[oldValue].GetComponent<tk2dSprite>().SetSprite("PrmBtnBG_0");
				prmBtnList[oldValue].transform.FindChild("Name").GetComponent<tk2dSprite>().SetSprite("PrmBtnText_"+prmNameArr[typeList[oldValue]]+"_0");
			}
			prmBtnList[newValue].GetComponent<tk2dSprite>().SetSprite("PrmBtnBG_1");
			prmBtnList[newValue].transform.FindChild("Name").GetComponent<tk2dSprite>().SetSprite("PrmBtnText_"+prmNameArr[typeList[newValue]]+"_1");
		}
	}
	
	//打开，关闭界面
	public void OpenPanel(){
		isOpen = true;
		// Starts at half scale in front; PanelMoveCtrl animates it over 0.35 s with the mask.
		panel.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		transform.localPosition = Vector3.back*0.6f;
		PanelMoveCtrl.instance.OpenPanel( panel, 0.35f,MaskBG );
	}
	public bool isOpen;
	public void ClosePanel(){
		isOpen = false;
		PanelMoveCtrl.instance.ClosePanel ( panel, 0.2f,MaskBG,transform );
	}
	
	private void HidePanel(){
		// Parks the manager off to the side at x 12.
		transform.localPosition = new Vector3(12f,0,1);
	}
	
	/// <summary>
	/// 打开获取奖励界面
	/// </summary>
	/// <param name="type">奖励类型</param>
	/// <param name="num">奖励数量</param>
	public void OpenGetAwardPanel(int type, int num){
		// Wraps a single award in a list for the list overload.
		List<Award> aList = new List<Award>();
		Award award;
		award = new Award();
		award.awardType = (AwardType)type;
		award.awardNum = num;
		aList.Add(award);
		OpenGetAwardPanel(aList);
	}
	
	public void OpenGetAwardPanel(List<Award> awardList){
		GetAwardManager.instance.ShowAward(awardList,true);
	}
	
	//礼包奖励信息界面
	public void ShowGiftBoxInfoPanel(Vector3 pos, List<Award> awardList){
		giftBoxInfoPanel.gameObject.SetActive(true);
		Transform AwardsObj = giftBoxInfoPanel.FindChild("AwardPanel");
		// Places the award panel 0.6 below pos, keeping its z.
		AwardsObj.localPosition = new Vector3(pos.x, pos.y-0.6f, AwardsObj.localPosition.z);
		// A null list leaves the slots as they were.
		if(awardList==null){
			return;
		}
		// Only slots 0 to 2 are toggled.
		for(int i=0; i<3; i++){
			AwardsObj.FindChild("Award_"+i).gameObject.SetActive(i<awardList.Count);
		}
		for(int i=0; i<awardList.Count; i++){
			// Centres slots 0.6 apart: three awards sit at -0.6, 0 and 0.6, two at -0.3 and 0.3.
			AwardsObj.FindChild("Award_"+i).localPosition = Vector3.right * 0.6f * (i-((awardList.Count-1)/2f));
		}
		for(int i=0; i<awardList.Count; i++){
			// The sprite name is the award type's enum name.
			AwardsObj.FindChild("Award_"+i).GetComponent<tk2dSprite>().SetSprite(awardList[i].awardType.ToString());
			TextMesh awardNumText = AwardsObj.FindChild("Award_"+i+"/Num").GetComponent<TextMesh>();
			awardNumText.text = awardList[i].awardNum.ToString();
		}
	}
	private void CloseGiftBoxInfoPanel(){
		giftBoxInfoPanel.gameObject.SetActive(false);
	}
	
}
