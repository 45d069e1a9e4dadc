/*
 * Runs the naming panel for new players: it suggests a random name, checks typed input, and on
 * confirm shows and stores the chosen name. Start opens the panel only when isNewPlayer_ui is 1 or
 * 2, and places a random suggestion as the input's placeholder. On confirm, the typed text is used
 * if present, otherwise the placeholder. The name then goes to the top bar, the panel closes,
 * GlobalData stores the name and the guide is asked to continue. Button clicks are wired in
 * OnEnable and removed in OnDisable.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using System.Text.RegularExpressions;

public class GetPlayerName : MonoBehaviour {
	
	public GameObject GetNameObj;
	public GameObject maskBG;
	
	public tk2dUIItem RandomNameBtn;
	
	public tk2dUIItem ConfirmBtn;
	
	public static GetPlayerName instance;
	
	public UITextInput_zh textInput;
	
	void Awake () {
		instance = this;
	}

	void OnEnable () {
		RandomNameBtn.OnClickUIItem +=OnClick;
		ConfirmBtn.OnClickUIItem +=OnClick;
	}
	
	void OnDisable () {
		RandomNameBtn.OnClickUIItem -=OnClick;
		ConfirmBtn.OnClickUIItem -=OnClick;
	}
	
	// Use this for initialization
	void Start () {
		if (AccountInformation.Instance.isNewPlayer_ui == 1 || AccountInformation.Instance.isNewPlayer_ui == 2) {
			OpenPanel();
			textInput.inputLabel.text = string.Empty;
			string str = RandomName();
			textInput.emptyDisplayText = str;
			textInput.emptyDisplayLabel.text = str;
		}
	}
	
	public void OpenPanel() {
		// The panel root moves to the origin and GetNameObj sits 3.2 units back before
		// PanelMoveCtrl scales it in. ClosePanel passes this transform so PanelMoveCtrl can move
		// it away once the close time has passed.
		transform.localPosition = Vector3.zero;
		GetNameObj.transform.localPosition = Vector3.back * 3.2f;
		PanelMoveCtrl.instance.OpenPanel(GetNameObj,0.3f,maskBG);
	}
	
	private void ClosePanel() {
		PanelMoveCtrl.instance.ClosePanel(GetNameObj,0.3f,maskBG,transform);
	}
	
	private void OnClick(tk2dUIItem btn) {
		if (btn == RandomNameBtn) {
			// Clearing the typed text leaves the placeholder showing, so the new suggestion
			// becomes what confirm uses.
			textInput.inputLabel.text = string.Empty;
			string str = RandomName();
			textInput.emptyDisplayText = str;
			textInput.emptyDisplayLabel.text = str;
			
		} else if (btn == ConfirmBtn) {
			string playerName = string.Empty;
			
			if (textInput.inputLabel.text != string.Empty) {
				string inputStr = textInput.inputLabel.text;
			
				// The first check allows only the CJK range, underscore, ASCII letters and digits.
				// Any other character, spaces included, is rejected here.
				if (!Regex.IsMatch(inputStr, @"^[\u4e00-\u9fa5_a-zA-Z0-9]+$")) {
					UnityEngine.Debug.Log("中文，英文字母和数字及下划线");
					UIHintManager.instance.CreateHint("中文，英文字母和数字及下划线!",new Vector3(0,1.65f,-5),Space.World);
					return;
				}
				
				// The same character set is checked again with a length of 2 to 14 characters, so
				// "a" fails and a 15-character name fails.
				if (!Regex.IsMatch(inputStr, @"^[\u4e00-\u9fa5_a-zA-Z0-9]{2,14}$")) {
					UnityEngine.Debug.Log("只能在2-14个字符之间");
					UIHintManager.instance.CreateHint("只能在2-14个字符之间!",new Vector3(0,1.65f,-5),Space.World);
					return;
				}
				
				// The lookaheads reject a leading or trailing underscore, for example "_abc" or
				// "abc_".
				if (!Regex.IsMatch(inputStr, @"^(?!_)(?!.*?_$)[a-zA-Z0-9_\u4e00-\u9fa5]+$"))
				{ 
					UnityEngine.Debug.Log("不得以下划线开着或结尾");
					UIHintManager.instance.CreateHint("不得以下划线开着或结尾!",new Vector3(0,1.65f,-5),Space.World);
					return;
				}
				
				
				// The earlier checks guarantee at least two characters, so Substring is safe. Only
				// the first character is tested for a digit: "9abc" is rejected and "a9" passes.
				string start = inputStr.Substring(0,1);
				
				if (Regex.IsMatch(start, @"^[0-9]\d*$")) {
					UnityEngine.Debug.Log("不得以数字开头");
					UIHintManager.instance.CreateHint("不得以数字开头!",new Vector3(0,1.65f,-5),Space.World);
					return;
				}
				
				playerName = textInput.inputLabel.text;
			} else {
				// With nothing typed, the suggested placeholder is used without running the checks
				// above.
				playerName = textInput.emptyDisplayLabel.text;
			}
			
			UpBarManager.instance.PlayerNameText.text = playerName;
			ClosePanel();
			
			GlobalData.SetPlayerName(playerName);
			GuideUI.instance.JudgeGuide();
		}
	}
	
	
	private string RandomName() {
		// The integer Range excludes its upper bound, so index is 0 to 19 and every value has a
		// case. The method therefore never returns null.
		int index = UnityEngine.Random.Range(0, 20);
		string palyerName = null;
		switch(index) {
			case 0:
				palyerName = "乳酸君";
				break;
			case 1:
				palyerName = "一瓶矿泉水";
				break;
			case 2:
				palyerName = "风暴英雄";
				break;
			case 3:
				palyerName = "你个马铃薯";
				break;
			case 4:
				palyerName = "没有毛的猫";
				break;
			case 5:
				palyerName = "失控的疯子";
				break;
			case 6:
				palyerName = "嘿猫警长";
				break;
			case 7:
				palyerName = "多啦C梦";
				break;
			case 8:
				palyerName = "加勒比海带";
				break;
			case 9:
				palyerName = "含笑半步癫";
				break;
			case 10:
				palyerName = "我就是ID";
				break;
			case 11:
				palyerName = "嗨你的板蓝根";
				break;
			case 12:
				palyerName = "一步一卡的潇洒";
				break;
			case 13:
				palyerName = "团战发型不乱";
				break;
			case 14:
				palyerName = "我五道杠先上";
				break;
			case 15:
				palyerName = "少年先疯队";
				break;
			case 16:
				palyerName = "动力火锅";
				break;
			case 17:
				palyerName = "笑傲浆糊";
				break;
			case 18:
				palyerName = "别逼我变形";
				break;
			case 19:
				palyerName = "名字不能太长";
				break;
		}
		return palyerName;
	}
}
