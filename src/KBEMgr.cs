/*
 * Central client access point to the KBEngine Account entity, kept as a Unity MonoSingleton. It
 * lazily creates the per-feature handler objects, and Setup installs their server events together
 * with its own disconnect handler. Most public methods are thin wrappers that forward a request to
 * the Account only when a player exists. Getters read defined properties and return -1, 0 or null
 * when there is no player. It also tracks a server-time offset and runs the offline flow:
 * ShowOffline clears the network flag, Update polls reachability, ReLogin retries for a few
 * seconds, and otherwise the login scene is loaded.
 */
using UnityEngine;
using System.Collections;
using System;
using KBEngine;
using System.Collections.Generic;

public class KBEMgr : MonoSingleton<KBEMgr>
{
	/// <summary>
	/// Cached Account entity; it is filled on the first Player access and cleared on disconnect, so
	/// the next access fetches it again.
	/// </summary>
	private KBEngine.Account mPlayer;
	protected KBECharacter mCharacterSystem;
	protected KBECostume mCostumeSystem;
	protected KBEFriend mFriendSystem;
	protected KBEMission mMissionSystem;
	protected KBEMount mMountSystem;
	protected KBEPlayer mPlayerSystem;
	protected KBEPVP mPVPSystem;
	protected KBERank mRankSystem;
	protected KBEMail mMailSystem;
	protected KBEActivity mActivitySystem;
	protected KBELottery mLotterySystem;
	public TomatoTools tomato;
	/// <summary>
	/// PassTime holds realtimeSinceStartup in whole seconds at the moment NetTime was last set;
	/// netTime holds the value set then.
	/// </summary>
	private int PassTime;
	private int netTime;

	//断线重连，已完成踢线重连
	public bool ReLoginFlag = false;
	/// <summary>
	/// StartLoadNextSence sets this only while ReLoginFlag is on, and it ends the ReLogin retry
	/// loop.
	/// </summary>
	public bool ReLoginState = false;
	private GameObject offlineGO;
	/// <summary>
	/// Seconds CheckNet waits, counted in tick, before giving up and loading the login scene.
	/// </summary>
	private float OfflineCountDown = 30;
	private float tick = 0;
	private float ReLoginTime = 0;
	/// <summary>
	/// ReLogin stops once ReLoginTime, advanced by 0.2 per try, reaches this value, which is after
	/// about 25 attempts.
	/// </summary>
	private float ReLoginOutTime = 5;
	private bool ReLoginOutTimeFlag = false;
	/// <summary>
	/// IsTest stops CheckNet from starting a second RequestURL chain. While NetEnable is false,
	/// Update calls CheckNet every frame.
	/// </summary>
	private bool IsTest = false;
	private bool NetEnable = true;
	public bool SecondLoginFlag = false;
	
	#region Property
	/// <summary>
	/// Returns null when KBEngine has no player or the player is not an Account; a null result is
	/// not cached, so later calls look it up again.
	/// </summary>
	public KBEngine.Account Player{
		get{
			if(mPlayer == null){
				mPlayer = KBEngine.KBEngineApp.app.player() as KBEngine.Account;
			}
			return mPlayer;
		}
	}
	
	/// <summary>
	/// Each system property creates its handler on first use and returns that same instance
	/// afterwards, so the objects registered by InstallEvents are the ones reached later.
	/// </summary>
	public KBECharacter CharacterSystem{
		get{
			if(mCharacterSystem == null){
				mCharacterSystem = new KBECharacter();
			}
			return mCharacterSystem;
		}
	}
	
	public KBECostume CostumeSystem{
		get{
			if(mCostumeSystem == null){
				mCostumeSystem = new KBECostume();
			}
			return mCostumeSystem;
		}
	}
	
	public KBEFriend FriendSystem{
		get{
			if(mFriendSystem == null){
				mFriendSystem = new KBEFriend();
			}
			return mFriendSystem;
		}
	}
	
	public KBEMission MissionSystem{
		get{
			if(mMissionSystem == null){
				mMissionSystem = new KBEMission();
			}
			return mMissionSystem;
		}
	}
	
	public KBEMount MountSystem{
		get{
			if(mMountSystem == null){
				mMountSystem = new KBEMount();
			}
			return mMountSystem;
		}
	}
	
	public KBEPlayer PlayerSystem{
		get{
			if(mPlayerSystem == null){
				mPlayerSystem = new KBEPlayer();
			}
			return mPlayerSystem;
		}
	}
	
	public KBEPVP PVPSystem {
		get {
			if (mPVPSystem == null) {
				mPVPSystem = new KBEPVP();
			}
			return mPVPSystem;
		}
	}
	
	public KBERank RankSystem {
		get {
			if (mRankSystem == null) {
				mRankSystem = new KBERank();
			}
			return mRankSystem;
		}
	}
	
	public KBEMail MailSystem {
		get {
			if (mMailSystem == null) {
				mMailSystem = new KBEMail();
			}
			return mMailSystem;
		}
	}
	
	public KBEActivity ActivitySystem {
		get {
			if (mActivitySystem == null) {
				mActivitySystem = new KBEActivity();
			}
			return mActivitySystem;
		}
	}
	
	public KBELottery LotterySystem {
		get {
			if (mLotterySystem == null) {
				mLotterySystem = new KBELottery();
			}
			return mLotterySystem;
		}
	}
	
	/// <summary>
	/// Estimated server time: the stored value plus whole seconds elapsed since it was set.
	/// Example: set to 1000 at realtime 50.7 (PassTime 50), then read at 60.2, gives 1000 + 60 - 50
	/// = 1010.
	/// </summary>
	public int NetTime{
		get{
			return netTime + (int)Time.realtimeSinceStartup - PassTime;
		}
		set{
			 this.netTime = value;
			 this.PassTime = (int)Time.realtimeSinceStartup;
		}
	}

	#endregion
	
	/// <summary>
	/// Must run before server events arrive; tomato is created here rather than lazily.
	/// </summary>
	public void Setup(){
		tomato = new TomatoTools();
		InstallEvents();
	}
	
	/// <summary>
	/// Installs every feature system first, each one created by its property if needed, and then
	/// this object's onDisableConnect.
	/// </summary>
	public void InstallEvents(){
		CharacterSystem.InstallEvents();
		CostumeSystem.InstallEvents();
		FriendSystem.InstallEvents();
		MissionSystem.InstallEvents();
		MountSystem.InstallEvents();
		PlayerSystem.InstallEvents();
		PVPSystem.InstallEvents();
		RankSystem.InstallEvents();
		MailSystem.InstallEvents();
		ActivitySystem.InstallEvents();
		LotterySystem.InstallEvents();

		KBEngine.Event.registerOut("onDisableConnect", this, "onDisableConnect");
	}
	
	/// <summary>
	/// deregisterOut(this) removes only this manager's own registrations, including this handler,
	/// while the feature systems stay registered. Clearing mPlayer makes Player look the entity up
	/// again.
	/// </summary>
	public void onDisableConnect(){
		Debuger.LogError("disable, disconnect.");
		
		KBEngine.Event.deregisterOut(this);
		mPlayer = null;
		GlobalData.UIDataInit();
	}

	void OnDestroy() {
		KBEngine.Event.deregisterOut(this);
	}
	
	/// <summary>
	/// This and every req wrapper below does nothing when Player is null, and the caller gets no
	/// result or error.
	/// </summary>
	public void reqFriendAdd(Int64 dbid) {
		if(Player != null)
			Player.reqFriendAdd(dbid);
	}

	public void reqFriendAccept(Int64 dbid) {
		if(Player != null)
			Player.reqFriendAccept(dbid);
	}

	public void reqFriendReject(Int64 dbid) {
		if(Player != null)
			Player.reqFriendReject(dbid);
	}

	public void reqFriendDel(Int64 dbid) {
		if(Player != null)
			Player.reqFriendDel(dbid);
	}

	public void reqFriendSendNote(Int64 dbid, string text) {
		if(Player != null)
			Player.reqFriendSendNote(dbid, text);
	}

	public void reqFriendReadNote(Int64 dbid) {
		if(Player != null)
			Player.reqFriendReadNote(dbid);
	}

	public void reqFriendBless(Int64 dbid) {
		if(Player != null)
			Player.reqFriendBless(dbid);
	}

	/// <summary>
	/// The name comes first here but second in the Account call; dbid defaults to 0.
	/// </summary>
	public void reqFriendResearch(string name, Int64 dbid = 0) {
		Debuger.Log("reqFriendResearch dbid " + dbid + ", name : " + name);
		if(Player != null)
			Player.reqFriendResearch(dbid, name);
	}

	#region chartbase
	// 副本事件触发
	public void reqTriggerRoomEvent( int eventID, int botID, int flag, string param, int onlyID){
		if(Player != null)
			Player.reqTriggerRoomEvent(eventID, botID, flag, param, onlyID);
	}

	// 地图事件触发
	//flag			int	 标致 如果能量满的时候 不上传 为 0 当上传时为 1
	public void reqTriggerEvent(int eventID, int botID,int flag , string param){
		if(Player != null)
			Player.reqTriggerEvent(eventID, botID, flag, param);
	}

	//type  根据副本进入 公会副本进入 boss进入 对应
	public void reqEnterScene(int scene, int type){
		if(Player != null)
			Player.reqEnterScene(scene,type);
	}

	public void reqAddFriendToTeam(Int64 dbid) {
		if(Player != null)
			Player.reqAddFriendToTeam(dbid);
	}

	public void reqSubFriendToTeam(Int64 dbid) {
		if(Player != null)
			Player.reqSubFriendToTeam(dbid);
	}

	public void reqResFriendInvite(Int32 msgID, Int64 dbid) {
		if(Player != null)
			Player.reqResFriendInvite(msgID,dbid);
	}

	public void reqLeaveTeam(Int64 dbid) {
		if(Player != null)
			Player.reqLeaveTeam(dbid);
	}

	public void reqChangeTeamState(Int32 state) {
		if(Player != null)
			Player.reqChangeTeamState(state);
	}

	public void reqMatch(Int64 dbid, Int32 status) {
		if(Player != null)
			Player.reqMatch(dbid, status);
	}

	public void reqLeavePvpTeam() {
		if(Player != null)
			Player.reqLeavePvpTeam();
	}
	
	#endregion

	#region playdata
	/// <summary>
	/// Returns null without a player; otherwise the stored name is passed through
	/// StringToUniCode.FromUnicodeString.
	/// </summary>
	public string GetName(){
		string name = null;
		if(Player != null){
			name = Player.getDefinedPropterty("name").ToString();
			name = StringToUniCode.FromUnicodeString(name);
		}			
		return name;
	}

	/// <summary>
	/// Numeric getters return -1 without a player, which callers must tell apart from real values;
	/// Convert throws if the stored value cannot be converted or is out of range.
	/// </summary>
	public Int64 GetDBID(){
		Int64 dbid = -1;
		if(Player != null){
			dbid = Convert.ToInt64( Player.getDefinedPropterty("dbid") );
		}			
		return dbid;		
	}

	/// <summary>
	/// Unlike name and signature, headImg is returned without unicode decoding.
	/// </summary>
	public string GetHeadImg(){
		string headImg = null;
		if(Player != null){
			headImg = Player.getDefinedPropterty("headImg").ToString();
		}			
		return 	headImg;		
	}

	public string GetSignature(){
		string signature = null;
		if(Player != null){
			signature = Player.getDefinedPropterty("signature").ToString();
			signature = StringToUniCode.FromUnicodeString(signature);
		}			
		return signature;		
	}
	
	public Int32 GetGold(){
		Int32 gold = -1;
		if(Player != null){
			gold = Convert.ToInt32( Player.getDefinedPropterty("gold") );
		}			
		return gold;		
	}
	
	public Int32 GetDiamond(){
		Int32 diamond = -1;
		if(Player != null){
			diamond = Convert.ToInt32( Player.getDefinedPropterty("diamond") );
		}			
		return diamond;		
	}
	
	public Int32 GetEnergy(){
		Int32 energy = -1;
		if(Player != null){
			energy = Convert.ToInt32( Player.getDefinedPropterty("energy") );
		}			
		return energy;		
	}

	public Int32 GetEnergyCd(){
		Int32 energyCd = -1;
		if(Player != null){
			energyCd = Convert.ToInt32( Player.getDefinedPropterty("energyCd") );
		}			
		return energyCd;		
	}

	public Int32 GetLevel(){
		Int32 level = -1;
		if(Player != null){
			level = Convert.ToInt32( Player.getDefinedPropterty("level") );
		}			
		return level;		
	}
	
	public Int32 GetExp(){
		Int32 exp = -1;
		if(Player != null){
			exp = Convert.ToInt32( Player.getDefinedPropterty("exp") );
		}			
		return exp;		
	}
	
	public Int32 GetPvpCredit() {
		Int32 pvpCredit = -1;
		if (Player != null) {
			pvpCredit = Convert.ToInt32( Player.getDefinedPropterty("pvpCredit") );
		}	
		return pvpCredit;		
	}
	
	public Int32 GetCupNum() {
		Int32 cup = -1;
		if (Player != null) {
			cup = Convert.ToInt32( Player.getDefinedPropterty("cupNum") );
		}	
		return cup;		
	}

	public Int32 GetPermission() {
		Int32 per = -1;
		if (Player != null) {
			per = Convert.ToInt32( Player.getDefinedPropterty("permission") );
		}	
		return per;		
	}

	/// <summary>
	/// The parameter order differs from the Account call, where gender comes second; gender
	/// defaults to -1.
	/// </summary>
	public void reqUpdatePlayerInfo( string name, string city, string headImg, string signature, int gender = -1) {
		if(Player != null)
			Player.reqUpdatePlayerInfo(name, gender, city, headImg, signature);
	}
	
	//final 区分是否结算
	public void reqUseGold(int value, int final) {
		Debug.Log ("reqUseGold,value:" + value + ",final:" + final);
		if(Player != null)
			Player.reqUseGold(value, final);
	}
	
	public void reqUseDiamond(int value, int final) {
		if(Player != null)
			Player.reqUseDiamond(value, final);
	}
	
	//保留参数 方便查找能量从那些地方消耗
	public void reqUseEnergy(int value, int final,int fromID) {
		if(Player != null)
			Player.reqUseEnergy(value, final,fromID);
	}
	
	public void reqAddExp(int value, int final) {
		if(Player != null)
			Player.reqAddExp(value, final);
	}
	
	public void reqAddPvpCredit(int value, int final) {
		if(Player != null)
			Player.reqAddPvpCredit(value, final);
	}

	public void reqAddCupNum (int value, int final) {
		if(Player != null)
			Player.reqAddCupNum(value, final);
	}

	public void reqUpdateSelectedItem(int type, int id) {
		if(Player != null)
			Player.reqUpdateSelectedItem(type, id);
	}

	// 炸弹 特殊数据同步  
	public void reqSpecialData(string info){

		if(Player != null){
			Player.reqSpecialData(info);
		}
		
	}
	
	public void reqCurrentTime(){
		if(Player != null){
			Player.reqCurrentTime();
		}		
	}
	
	#endregion
	
	#region chat
	public void reqSendMessage(int channel, Int64 dbid, string message){			
		if(Player != null){
			Player.reqSendMessage(channel, dbid, message);
		}
	}
	#endregion
	
	#region login
	/// <summary>
	/// Clears SecondLoginFlag and sends the logout if a player exists. One second later, Invoke
	/// calls QudaoLogout by name, so that method's name must not change.
	/// </summary>
	public void reqLogout(){	
		Debuger.Log("reqLogout");	
		SecondLoginFlag = false;
		if(Player != null){
			Player.reqLogout();
		}
		Invoke("QudaoLogout",1);
	}
	
	/// <summary>
	/// Logs out of the YiJie SDK only when GlobalData.loadMode is LoginMode.Qudao.
	/// </summary>
	public void QudaoLogout(){
		if(GlobalData.loadMode == LoginMode.Qudao)
		{
			LORVOTEC.Instance.YiJieSDK.Logout();
		}
	}
	
	public void reqGetAccountInfoByIDorName(int msgID, Int64 dbid, string name){
		Debuger.Log("reqGetAccountInfoByIDorName");
		if(Player != null){
			Player.reqGetAccountInfoByIDorName(msgID,dbid,name);
		}
	}
	#endregion
	
	#region mission
	public void reqUpdateTaskInfo(int cid, string info){
		if(Player != null){
			Player.reqUpdateTaskInfo(cid,info);
		}
	}
	
	public void reqUpdateHasPropInfo(int cid, string info){
		if(Player != null){
			Player.reqUpdateHasPropInfo(cid,info);
		}	
	}
	#endregion
	
	#region character
	/// <summary>
	/// The server update needs a player, but the Collector report is sent whenever attribute is
	/// given, even when there is no player.
	/// </summary>
	public void reqUpdateCharacterInfo(int id, string info, RoleAttribute attribute = null){
		if(Player != null){
			Player.reqUpdateCharacterInfo(id,info);
		}
		if( attribute != null ) {
			LORVOTEC.Instance.Collector.OnCharacterInfo( attribute.baseCharacterID.ToString(), attribute.level.ToString(), MiniJSON.Json.Serialize(attribute.level_skill) );
		}		
	}
	#endregion	

	#region Mount
	/// <summary>
	/// As with characters, the Collector report depends only on mountData being non-null, not on
	/// Player.
	/// </summary>
	public void reqUpdateMountInfo(int id, string info, MountData mountData = null){
		if(Player != null){
			Player.reqUpdateMountInfo(id,info);
		}
		if (mountData != null) {
			LORVOTEC.Instance.Collector.OnMountInfo( mountData.mountId.ToString(), mountData.level.ToString(), mountData.skillLevel.ToString() );
		}		
	}
	
	public void reqUpdateMountEggs(string info){
		if(Player != null){
			Player.reqUpdateMountEggs(info);
		}
	}
	#endregion
	
	#region costume
	public void reqUpdateCostumeInfo(int type, int value, int info){
		if(Player != null){
			Player.reqUpdateCostumeInfo(type,value,info);
		}
	}
	#endregion
	
	#region mission
	public void reqUpdateMissionInfo(int id, string info){
		if(Player != null){
			Player.reqUpdateMissionInfo(id,info);
		}
	}
	#endregion
	
	#region Rank
	
	public void reqUpdateRank(int rankType, int score) {
		if (Player != null) {
			Player.reqUpdateRank(rankType, score);
		}
	}
	
	public void reqGetRankData(int rankType, int userType, int timeType) {
		if(Player != null)
			Player.reqGetRankData(rankType,userType,timeType);
	}
	#endregion
	
	#region Mail
	public void reqMailRead (Int64 mailid) {
		if (Player != null) {
			Player.reqMailRead(mailid);
		}
	}

	#endregion
	
	#region acivity
	public void reqUpdateActivityData( Int64 aid, Int32 state, string userdata) {
		if(Player != null){
			Player.reqUpdateActivityData(aid,state,userdata);
		}
	}
	#endregion
	
	#region Lottery
	public void reqGetLotteryInfo(int state, int type){
		if(Player != null){
			Player.reqGetLotteryInfo(state,type);
		}
	}

	/// <summary>
	/// Returns 0 without a player; int.Parse throws if the stored property's text is not an
	/// integer.
	/// </summary>
	public int GetLotteryTime() {
		int time = 0;
		if (Player != null) {
			time = int.Parse(Player.getDefinedPropterty("lotteryTime").ToString());
		}
		return time;
	}

	public int GetAdvancedLotteryTime() {
		int time = 0;
		if (Player != null) {
			time = int.Parse(Player.getDefinedPropterty("advancedLotteryTime").ToString());
		}
		
		return time;
	}
	#endregion
	
	#region event
	//eventID		string事件的ui名称
	//orderID		int		指令Id
	//param			string	参数
	public void reqUseEvent(string eventID, int orderID,string param){
		Debug.Log ("reqUseEvent:" + eventID + ",orderID:" + orderID + ",param:" + param);
		if(Player != null){
			Player.reqUseEvent(eventID,orderID,param);
		}
	}
	#endregion
	
	#region 新文件内容  都没迁移旧代码 直接作用于 Player对象 以上有的方法
	/// 当  切换角色的时候 重启场景的时候  断线重连的关闭目的  当分包的大小很大的时候  为提高体验度
	//server 通知开始下一个场景切换
	public void StartLoadNextSence()
	{
		// While a relogin is pending, this marks it done, which ends the ReLogin loop; the server
		// time is then requested, and loading starts after a one-second coroutine delay.
		if( ReLoginFlag ){ 
			ReLoginState = true;
		}
		// 切换场景的时候取服务器时间
		reqCurrentTime();
		StartCoroutine("OnLoadingNextSence");
	}
	
	/// <summary>
	/// Waits one second, then picks the guide flow or the normal UI flow. Auto-test mode clears
	/// both new-player markers first, so it always takes the normal branch.
	/// </summary>
	IEnumerator OnLoadingNextSence()
	{
		yield return new WaitForSeconds(1f);
		if(GlobalData.isAutoTest){
			AccountInformation.Instance.isNewPlayer_practise = 0;
			AccountInformation.Instance.isNewPlayer_ui = 0;
		}
		
		// Value 1 stores the guide mode, map theme and GameScene target in GlobalData before
		// loading the PVE loading scene.
		if(AccountInformation.Instance.isNewPlayer_practise == 1){
			GlobalData.gameModeType = GameModeType.Guide;
			GlobalData.mapTheme = MapTheme.Forest;
			GlobalData.TargetLoadLevelName = "GameScene";
			Application.LoadLevelAsync("PVELoadingScene");
		}else{			
			GlobalData.LoadLevel("PVELoadingScene", "UIScene");
			GlobalData.mainPlayerName = KBEMgr.Instance.GetName();
		}
	}
	#endregion
	
	/// <summary>
	/// Fires reLoginBaseapp into KBEngine and marks a relogin as pending, so the next
	/// StartLoadNextSence ends the ReLogin loop.
	/// </summary>
	public void ReLoginBaseapp(){
		KBEngine.Event.fireIn("reLoginBaseapp");
		ReLoginFlag = true;
	}
	
	/// <summary>
	/// Instantiates the offline prefab and plays the Animation found in its children, which must
	/// exist. It then sets NetEnable false, so Update starts calling CheckNet.
	/// </summary>
	public void ShowOffline(){
		Debuger.Log("ShowOffline");
		offlineGO = Resources.Load("NetworkOffline/Offline") as GameObject;
		offlineGO = GameObject.Instantiate(offlineGO) as GameObject;
		offlineGO.GetComponentInChildren<Animation>().Play();
		NetEnable = false;
	}
	
	public void Update () {
		if(!NetEnable){
			CheckNet();
		}
	}
	
	/// <summary>
	/// Fetches a fixed web page as a reachability test. On success it marks the network as up and
	/// starts ReLogin; on failure it waits 0.1 s and restarts itself by name, until it succeeds or
	/// CheckNet stops it.
	/// </summary>
	public IEnumerator RequestURL(){
		WWW www = new WWW("http://www.baidu.com");
		yield return www;
		if (www.error == null) {
			StopCoroutine("RequestURL");
			Debuger.Log("CheckNet Ok");
			NetEnable = true;
			StartCoroutine("ReLogin");
		}else{
			yield return new WaitForSeconds(0.1f);
			StartCoroutine("RequestURL");
		}
	}
	
	/// <summary>
	/// Calls ReLoginBaseapp every 0.2 s until StartLoadNextSence sets ReLoginState or about 5
	/// seconds pass. It then removes the overlay after one second and resets the relogin and
	/// CheckNet state. On timeout it loads LoginScene unless that scene is already loaded.
	/// </summary>
	public IEnumerator ReLogin(){
		while(!ReLoginState){
			ReLoginBaseapp();
			yield return new WaitForSeconds(0.2f);
			ReLoginTime += 0.2f;
			if(ReLoginTime >= ReLoginOutTime){
				ReLoginOutTimeFlag = true;
				break;
			}
		}
		Destroy(offlineGO,1f);
		ReLoginState = false;
		ReLoginFlag = false;
		tick = 0;
		IsTest = false;
		ReLoginTime = 0;
		if(ReLoginOutTimeFlag){
			ReLoginOutTimeFlag = false;
			if(Application.loadedLevelName != "LoginScene"){
				Application.LoadLevel("LoginScene");
			}
		}
	}
	
	/// <summary>
	/// Runs every frame while NetEnable is false. tick accumulates frame time, and the first call
	/// starts RequestURL. Once tick reaches OfflineCountDown (30), it stops polling, removes the
	/// overlay, loads LoginScene and sets SecondLoginFlag.
	/// </summary>
	public void CheckNet(){
		Debuger.Log("CheckNet No");
		tick += Time.deltaTime;
		if(!IsTest){
			IsTest = true;
			StartCoroutine("RequestURL");
		}
		if(OfflineCountDown-tick <= 0){
			Debuger.Log("Go to LoginScene");
			StopCoroutine("RequestURL"); 
			Destroy(offlineGO,1f);
			NetEnable = true;
			tick = 0;
			IsTest = false;
			Application.LoadLevel("LoginScene");
			SecondLoginFlag = true;
		}
	}

	/// <summary>
	/// On pause, the current time from CommonUtil.ConvertDateTimeInt is saved in PlayerPrefs. On
	/// resume, a gap of 300 or more in those units logs out and returns to LoginScene; for example,
	/// paused at 1000 and resumed at 1300 gives 300, which logs out.
	/// </summary>
	void OnApplicationPause (bool pause) {
		if (pause == false) {
			if (PlayerPrefs.HasKey ("applicationPauseTime")) {
				int currentTime = CommonUtil.ConvertDateTimeInt (DateTime.Now);
				int applicationPauseTime = PlayerPrefs.GetInt ("applicationPauseTime", currentTime);
				if (currentTime - applicationPauseTime>=300) {
					KBEMgr.Instance.reqLogout ();
					Application.LoadLevel ("LoginScene");
				}
			}
		} else {
			Debuger.Log ("KBEMgr OnApplicationPause is true : ");
			PlayerPrefs.SetInt ("applicationPauseTime", CommonUtil.ConvertDateTimeInt (DateTime.Now));
		}
	}

	/// <summary>
	/// Deleting the key means the next launch does not compare against this session's pause time.
	/// </summary>
	void OnApplicationQuit(){
		Debuger.Log ("KBEMgr OnApplicationQuit");
		PlayerPrefs.DeleteKey ("applicationPauseTime");
	}
}
