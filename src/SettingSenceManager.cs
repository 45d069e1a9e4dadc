/*
 * Settings screen. Awake reads the saved options from PlayerPrefs and assigns them through
 * properties whose setters update toggles, sliders and sprites. OnEnable and OnDisable attach and
 * detach the click handlers, and OnDestroy writes the options back under the same keys. Music
 * volume acts on the AudioSource on the root object, while sound volume is only stored and shown.
 * The remaining buttons log out, open web pages, toggle the about panel, start the tutorial or
 * delete saved data.
 */
using UnityEngine;

public class SettingSenceManager : SenceModuleMove {
	public tk2dUIItem MusicCheckBtn;
	public tk2dUIItem SoundCheckBtn;
	public tk2dUIScrollbar MusicSlider;
	public tk2dUIScrollbar SoundSlider;

	public tk2dUIItem QualityLeftBtn;
	public tk2dUIItem QualityRightBtn;
	public tk2dSprite qualitySprite;

	public tk2dUIItem PushMsgBtn;

	public tk2dUIItem LogOutBtn;

	public tk2dUIItem PrivacyPolicyBtn;
	public tk2dUIItem ServiceAgreementBtn;
	public tk2dUIItem AboutUsBtn;

	public tk2dUIItem CallBackBtn;
	public tk2dUIItem HelpBtn;
	public tk2dUIItem TutorialBtn;

	public tk2dUIItem DeleteDataBtn;


	public tk2dUIItem AboutUsPanelBtn;
	public GameObject AboutUsPanel;

	private bool _isMusicOn;
	public bool isMusicOn {
		get {
			return _isMusicOn;
		}
		
		set {
			_isMusicOn = value;
			
			// The check mark and the slider's bar and thumb items follow the toggle.
			MusicCheckBtn.transform.FindChild("Check").renderer.enabled = _isMusicOn;
			MusicSlider.barUIItem.enabled = _isMusicOn;
			MusicSlider.thumbBtn.enabled = _isMusicOn;
			
			// When switched on, the slider shows musicVolume and the audio fades to it over 0.5 s
			// after a 0.2 s delay. When switched off, the slider and volume drop to 0, but
			// musicVolume keeps its level for the next switch-on.
			if(_isMusicOn) {
				MusicSlider.Value = musicVolume;
				iTween.AudioTo(audio.gameObject, iTween.Hash("volume", musicVolume, "time", .5f, "delay", .2f));
			} else {
				MusicSlider.Value = 0;
				audio.volume = 0;
			}
		}
	}
	private float _musicVolume;
	public float musicVolume {
		get {
			return _musicVolume;
		}
		
		set {
			_musicVolume = value;
			// Moves the slider only while music is on, so a volume set while muted is stored
			// without showing.
			if(isMusicOn) {
				MusicSlider.Value = _musicVolume;
			}
		}
	}
	
	private bool _isSoundOn;
	public bool isSoundOn {
		get {
			return _isSoundOn;
		}
		
		set {
			_isSoundOn = value;
			
			SoundCheckBtn.transform.FindChild("Check").renderer.enabled = _isSoundOn;
			SoundSlider.barUIItem.enabled = _isSoundOn;
			SoundSlider.thumbBtn.enabled = _isSoundOn;
			
			if(_isSoundOn) {
				SoundSlider.Value = soundVolume;
			} else {
				SoundSlider.Value = 0;
			}
		}
	}
	private float _soundVolume;
	public float soundVolume {
		get {
			return _soundVolume;
		}
		
		set {
			_soundVolume = value;
			if(isSoundOn) {
				SoundSlider.Value = _soundVolume;
			}
		}
	}

	private int _imgQuality;
	private int imgQuality {
		get {
			return _imgQuality;
		}
		set {
			// The value is clamped to 1 to 3. For example, pressing left at 1 gives 0, which is
			// stored as 1. The button at a limit is disabled and its arrow shows arrow_0.
			if(value < 1) {
				value = 1;
			}
			if(value > 3) {
				value = 3;
			}
			_imgQuality = value;
			QualityLeftBtn.enabled = !(_imgQuality == 1);
			QualityRightBtn.enabled = !(_imgQuality == 3);

			qualitySprite.SetSprite("Level_" + _imgQuality);
			
			if(_imgQuality == 1) {
				QualityLeftBtn.transform.FindChild("Arrow").GetComponent<tk2dSprite>().SetSprite("arrow_0");
			} else {
				QualityLeftBtn.transform.FindChild("Arrow").GetComponent<tk2dSprite>().SetSprite("arrow_1");
			}
			if(_imgQuality == 3) {
				QualityRightBtn.transform.FindChild("Arrow").GetComponent<tk2dSprite>().SetSprite("arrow_0");
			} else {
				QualityRightBtn.transform.FindChild("Arrow").GetComponent<tk2dSprite>().SetSprite("arrow_1");
			}
			// Effects are on for quality 2 and 3 and off for 1. The value reaches
			// GlobalData.isOpenTX through isEffectOn.
			isEffectOn = imgQuality > 1;
		}
	}

	private bool _isPushMsg;
	public bool isPushMsg {
		get {
			return _isPushMsg;
		}
		set {
			_isPushMsg = value;

			if(isPushMsg) {
				PushMsgBtn.GetComponent<tk2dSprite>().SetSprite("msgBG_1");
				// The dot and the text swap sides (dot at x +0.45 or -0.45, text at -0.1 or +0.1)
				// to draw the switch as on or off.
				PushMsgBtn.transform.FindChild("DotSprite").localPosition = new Vector3(.45f, .03f, -0.01f);
				PushMsgBtn.transform.FindChild("DotSprite").GetComponent<tk2dSprite>().SetSprite("msgDot_1");
				PushMsgBtn.transform.FindChild("Text").localPosition = new Vector3(-.1f, 0, -0.01f);
				PushMsgBtn.transform.FindChild("Text").GetComponent<tk2dSprite>().SetSprite("msgText_1");
			} else {
				PushMsgBtn.GetComponent<tk2dSprite>().SetSprite("msgBG_0");
				PushMsgBtn.transform.FindChild("DotSprite").localPosition = new Vector3(-.45f, .03f, -0.01f);
				PushMsgBtn.transform.FindChild("DotSprite").GetComponent<tk2dSprite>().SetSprite("msgDot_0");
				PushMsgBtn.transform.FindChild("Text").localPosition = new Vector3(.1f, 0, -0.01f);
				PushMsgBtn.transform.FindChild("Text").GetComponent<tk2dSprite>().SetSprite("msgText_0");
			}
		}
	}

	private bool _isEffectOn = true;

	public bool isEffectOn {
		get {
			return _isEffectOn;
		}
		set {
			_isEffectOn = value;
			GlobalData.isOpenTX = _isEffectOn;
		}
	}

	public static SettingSenceManager instance;
	
	private AudioSource audio;
	
	void Awake() {
		instance = this;

		// The isMusicOn setter uses this source, so it must be fetched before the flags are
		// loaded.
		audio = transform.root.GetComponent<AudioSource>();

		// Volumes are set before the on/off flags. Their setters skip the slider at this point,
		// and the flag setters that follow apply the loaded volume. Flags are saved as
		// bool.ToString text and default to "True". Quality defaults to 3.
		musicVolume = PlayerPrefs.GetFloat("MusicVolume", .5f);
		soundVolume = PlayerPrefs.GetFloat("SoundVolume", .5f);
		isMusicOn = bool.Parse(PlayerPrefs.GetString("MusicSetting", "True"));
		isSoundOn = bool.Parse(PlayerPrefs.GetString("SoundSetting", "True"));
		imgQuality = PlayerPrefs.GetInt("ImgQuality", 3);
		isPushMsg = bool.Parse(PlayerPrefs.GetString("PushMsgSetting", "True"));
	}

	/// <summary>
	/// Handlers are added on each enable and removed in OnDisable, so re-enabling the screen does
	/// not attach them twice.
	/// </summary>
	void OnEnable() {
		MusicCheckBtn.OnClick += SwitchMusic;
		SoundCheckBtn.OnClick += SwitchSound;
		QualityLeftBtn.OnClickUIItem += SwitchQuality;
		QualityRightBtn.OnClickUIItem += SwitchQuality;
		PushMsgBtn.OnClick += SwitchPushMsg;

		LogOutBtn.OnClick += LogOutClick;

		PrivacyPolicyBtn.OnClick += PrivacyPolicyClick;
		ServiceAgreementBtn.OnClick += ServiceAgreementClick;
		AboutUsBtn.OnClickUIItem += AboutUsBtnClick;

		CallBackBtn.OnClick += CallBackBtnClick;
		HelpBtn.OnClick += HelpBtnClick;
		TutorialBtn.OnClick += TutorialBtnClick;

		DeleteDataBtn.OnClick += DeleteData;

		AboutUsPanelBtn.OnClickUIItem += AboutUsBtnClick;
	}

	void OnDisable() {
		MusicCheckBtn.OnClick -= SwitchMusic;
		SoundCheckBtn.OnClick -= SwitchSound;
		QualityLeftBtn.OnClickUIItem -= SwitchQuality;
		QualityRightBtn.OnClickUIItem -= SwitchQuality;
		PushMsgBtn.OnClick -= SwitchPushMsg;

		LogOutBtn.OnClick -= LogOutClick;

		PrivacyPolicyBtn.OnClick -= PrivacyPolicyClick;
		ServiceAgreementBtn.OnClick -= ServiceAgreementClick;
		AboutUsBtn.OnClickUIItem -= AboutUsBtnClick;

		CallBackBtn.OnClick -= CallBackBtnClick;
		HelpBtn.OnClick -= HelpBtnClick;
		TutorialBtn.OnClick -= TutorialBtnClick;

		DeleteDataBtn.OnClick -= DeleteData;

		AboutUsPanelBtn.OnClickUIItem -= AboutUsBtnClick;
	}
	void OnDestroy() {
		// The volume fields are saved as they are, so a muted channel keeps its last volume for
		// the next session.
		PlayerPrefs.SetString("MusicSetting", isMusicOn.ToString());
		PlayerPrefs.SetString("SoundSetting", isSoundOn.ToString());
		PlayerPrefs.SetFloat("MusicVolume", _musicVolume);
		PlayerPrefs.SetFloat("SoundVolume", _soundVolume);
		PlayerPrefs.SetInt("ImgQuality", imgQuality);
		PlayerPrefs.SetString("PushMsgSetting", isPushMsg.ToString());
	}
	
	private void SetSliderVolume(tk2dUIScrollbar slider) {
		if(slider == MusicSlider && isMusicOn) {
			_musicVolume = slider.Value;
			audio.volume = _musicVolume;
		} else if(slider == SoundSlider && isSoundOn) {
			_soundVolume = slider.Value;
		}
	}
	
	private void SwitchMusic() {
		// The running fade is stopped first, so a pending tween cannot raise the volume after
		// music is turned off.
		iTween.Stop(audio.gameObject);
		isMusicOn = !isMusicOn;
	}
	
	private void SwitchSound() {
		isSoundOn = !isSoundOn;
	}

	private void SwitchQuality(tk2dUIItem btn) {
		// Both quality arrows share this handler. The clicked item decides the direction, and the
		// setter clamps the result.
		if(btn == QualityLeftBtn) {
			imgQuality--;
		} else if(btn == QualityRightBtn) {
			imgQuality++;
		}
	}

	private void SwitchPushMsg() {
		isPushMsg = !isPushMsg;
	}

	private void LogOutClick() {
		// The logout request is sent, and the login scene loads straight after without waiting for
		// a reply.
		KBEMgr.Instance.reqLogout();
		GlobalData.LoadLevel("LoginScene");
	}

	private void PrivacyPolicyClick() {
		Application.OpenURL("http://www.gamestudio.example/game/service/policy.html");
	}

	private void ServiceAgreementClick() {
		Application.OpenURL("http://www.gamestudio.example/game/service/userAgreement.html");
	}

	/// <summary>
	/// Shared by the about button, which opens the panel, and the panel's own button, which closes
	/// it.
	/// </summary>
	private void AboutUsBtnClick(tk2dUIItem btn) {
		if(btn == AboutUsBtn) {
			AboutUsPanel.SetActive(true);
		} else if(btn == AboutUsPanelBtn) {
			AboutUsPanel.SetActive(false);
		}
	}

	private void CallBackBtnClick() {
		Debuger.Log("反馈");
		UIHintManager.instance.CreateHint("策划正在思考怎么给你们提供帮助 !");
	}
	private void HelpBtnClick() {
		UIHintManager.instance.CreateHint("策划正在思考怎么给你们提供帮助 !");
		Debuger.Log("帮助");
	}
	private void TutorialBtnClick() {
		// The tutorial runs as Guide mode on the Forest theme, set in GlobalData before the
		// loading scene starts.
		GlobalData.gameModeType = GameModeType.Guide;
		GlobalData.mapTheme = MapTheme.Forest;
		GlobalData.LoadLevel("PVELoadingScene", "GameScene");
	}

	private void DeleteData() {
		LoadingSaveData.GetInstance().Delete();
	}
}
