/*
 * Client-side KBEngine entity for a player account. Methods named req… forward their arguments by
 * remote-method name to the server, through baseCall or, for trigger events, cellCall. Callbacks
 * named on… relay what the server sends as out-events through Event.fireOut for UI listeners. Many
 * callbacks first unwrap a "values" list from a dictionary. Several outgoing text fields are
 * encoded with StringToUniCode.ToUnicodeString before sending. The set_ hooks read a property's
 * new value and fire it with the old one. onGetTripTime stores a round-trip time that
 * reqTriggerEvent later reads back.
 */
namespace KBEngine
{
    using UnityEngine;
    using System;
    using System.Collections.Generic;

    /*
		实体类，主要用于负责账号创建和登录，当服务端createAccount成功后客户端会被传送到代表账号的实体上
		本类同样由脚本工具生成
		
		此实体类创建有两种方式:
		1: 由服务端脚本直接创建，此类实体创建后应立即给客户端发送onAccountInfo，客户端收到onAccountInfo后将实体上传到客户端系统
		2: 当玩家在登陆界面通过createAccount等接口后服务端也会通过此类创建一个用于代表账号的实体
		   此账号实体仅用于代表账号，direction的值应该为0，区分实体代表不同的意义
		
		在线事件:
            登陆成功 - onLoginSuccessfully(string accountName)
            创建角色成功 - onCreateAvatarResult(UInt16 retcode, object avatarinfo)
            删除角色成功 - onRemoveAvatar(Int64 dbid)
	*/
    public class Account : Entity
    {
        public string PlayerName;//玩家昵称
        public UInt32 PlayerLevel;//玩家等级
        public UInt32 Coin;//玩家金币
        public UInt32 Diamond;//玩家钻石
        public ServerPlayerData playerData;//玩家服务器数据
        public bool IsReady;//旧版,匹配玩家
        public int RankID = -1;//玩家的排位赛名
        public int PlotID = -1;//玩家所在PVP场景ID

        private Dictionary<string, object> playerMotion = new Dictionary<string, object>();
        private Dictionary<string, object> mKillInfo = new Dictionary<string, object>();

        public Account()
        {
        }

        public override void __init__()
        {
        }

        /// <summary>
        /// Passes the client entity UUID, this entity's id, the server version and the Account
        /// itself, so listeners get a reference they can call req methods on.
        /// </summary>
        public void onAccountInfo(string serverVersion)
        {
            Dbg.DEBUG_MSG("Account::onAccountInfo serverVersion : " + serverVersion);
            Event.fireOut("onLoginSuccessfully", new object[] { KBEngineApp.app.entity_uuid, this.id, serverVersion, this });
        }

        /// 重命名角色
        public void reqUpdatePlayerName(string name)
        {
            // The name is sent as-is, unlike reqUpdatePlayerInfo, which Unicode-encodes it.
            baseCall("reqUpdatePlayerName", name);
        }

        /// 进入世界后出发
        public override void onEnterWorld()
        {

            // The base implementation runs first; the player-only branch adds nothing.
            base.onEnterWorld();
            if (isPlayer())
            {

            }

        }

        /// 进入游戏空间后触发
        public override void onEnterSpace()
        {
            base.onEnterSpace();
        }

        /// <summary>
        /// 领取奖励
        /// </summary>
        /// <param name="fromID">奖励的对应ID</param>
        /// <param name="orderID">已领取列表位置</param>
        public void reqUseEvent(string fromID, int orderID, string param)
        {
            // onUseEvent fires fromID, orderID and param unchanged, together with a status flag.
            baseCall("reqUseEvent", fromID, orderID, param);
        }

        public void onUseEvent(string fromID, int flag, int orderID, string param)
        {
            //flag 1 已领取， 0 未领取  4 无法领取(不满足条件)
            Event.fireOut("onUseEvent", fromID, flag, orderID, param);
        }

        public void onGetTripTime(float time)
        {
            // Converts seconds to a millisecond string, e.g. 0.085 becomes "85". reqTriggerEvent
            // parses this back with Single.Parse, so it throws until TripTime holds a number.
            HUDFPS.TripTime = (time * 1000).ToString();
        }

        public void reqCurrentTime()
        {
            baseCall("reqCurrentTime");
        }

        public void onCurrentTime(UInt32 time)
        {
            // Convert.ToInt32 throws OverflowException for a UInt32 above Int32.MaxValue.
            Event.fireOut("onCurrentTime", Convert.ToInt32(time));
        }

        public void onShowMessage(string message)
        {

        }

        /// <summary>
        /// 申请更新链接
        /// </summary>
        /// <param name="systype">手机系统类型， 0：未知，1：android，2：ios</param>
        /// <param name="vertype">链接版本类型， 0：dlc， 1：新包</param>
        public void reqAppDownLoadLink(int systype, int vertype)
        {
            baseCall("reqAppDownLoadLink", systype, vertype);
        }

        public void onAppDownLoadLink(string downloadlink)
        {
            Event.fireOut("onAppDownLoadLink", downloadlink);
        }

        public void reqClearData()
        {
            baseCall("reqClearData");
        }

        /// <summary>
        /// 提示ID，风格
        /// </summary>
        /// <param name="style">1--右上角提示，2--中央提示， 3--弹框,4--ologo动画，5--语言动画</param>
        /// <param name="id">enum Message</param>
        public void onShowTextID(int style, int id)
        {
            Event.fireOut("onShowTextID", style, id);
        }

        public void reqLogout()
        {
            Dbg.DEBUG_MSG("Account.reqLogout");
            // Takes no arguments; any logout response is handled outside this class.
            baseCall("reqLogout");
        }

        public void onUpdateVersion()
        {
            Dbg.DEBUG_MSG("onUpdateVersion");
            Event.fireOut("onUpdateVersion");
        }
        #region mail
        public void reqSendMailAll(string title, string name, string text, string fromname, string attachment)
        {
            // Calls the remote method "sendMailAll", not a name matching this method. The four
            // text fields are Unicode-encoded and the attachment is sent raw.
            baseCall("sendMailAll", StringToUniCode.ToUnicodeString(title), StringToUniCode.ToUnicodeString(name), StringToUniCode.ToUnicodeString(text), StringToUniCode.ToUnicodeString(fromname), attachment);
        }

        public void reqMailRead(Int64 mailid)
        {
            baseCall("reqMailRead", mailid);
        }

        public void onMailReadReq(Dictionary<string, object> mail, UInt16 errorcode)
        {
            // The error code is only logged, and the mail and code go to listeners unchanged, so
            // listeners must check the code themselves.
            Debuger.Log("errorcode : " + Convert.ToInt32(errorcode));
            Event.fireOut("onMailReadReq", mail, errorcode);
        }

        public void onReveiveMailResp(Dictionary<string, object> mail)
        {
            // The whole mail is serialized to JSON only for the log line.
            Debuger.Log("mail : " + MiniJSON.Json.Serialize(mail));
            Event.fireOut("onReveiveMailResp", mail);
        }

        public void onMailInfoReq(Dictionary<string, object> mails)
        {
            // A missing "values" key throws KeyNotFoundException, and a value that is not a
            // List<object> becomes null through the as-cast, which is then fired.
            List<object> values = mails["values"] as List<object>;
            Event.fireOut("onMailInfoReq", values);
        }
        #endregion
        #region activity
        public void addActivity(int atype, string name, string title, string text, int time, int timeout, string data, string userdata)
        {
            // Calls the remote method "addActivitys". atype is narrowed to Int16 and time and
            // timeout to UInt32; Convert throws OverflowException for negative times or an atype
            // outside Int16 range.
            baseCall("addActivitys", Convert.ToInt16(atype), StringToUniCode.ToUnicodeString(name), StringToUniCode.ToUnicodeString(title), StringToUniCode.ToUnicodeString(text), Convert.ToUInt32(time), Convert.ToUInt32(timeout), data, userdata);
        }

        public void onActivityInfoReq(Dictionary<string, object> activitys)
        {
            List<object> values = activitys["values"] as List<object>;
            // The count is read before firing, so a missing or non-list "values" entry fails here
            // and no event fires.
            Debuger.Log("activity count " + values.Count);
            Event.fireOut("onActivityInfoReq", values);
        }

        public void reqUpdateActivityData(Int64 aid, int state, string userdata)
        {
            baseCall("reqUpdateActivityData", aid, state, userdata);
        }

        public void onUpdateActivityData(Int64 activityID, int errorcode)
        {
            Debuger.Log("activityID " + activityID + ", errorcode : " + errorcode);
            // activityID is already Int64, so the conversion leaves it unchanged.
            Event.fireOut("onUpdateActivityData", Convert.ToInt64(activityID), errorcode);
        }

        public void onActivitysInfo(Int64 activityID, int state, string userdata)
        {
            Debug.Log("onActivitysInfo : " + activityID + ", state : " + state + ", userdata : " + userdata);
            Event.fireOut("onActivitysInfo", activityID, state, userdata);
        }
        #endregion


        /********************
         * 
         * 角色数据编辑接口
         * 
         */





        #region 角色互动

        /// <summary>
        /// 更新角色数据
        /// </summary>
        /// <param name="id">角色对应id</param>
        /// <param name="info">对应数据</param>
        public void reqUpdateCharacterInfo(int id, string info)
        {
            // info is forwarded as raw text with no Unicode encoding.
            baseCall("reqUpdateCharacterInfo", id, info);
        }

        /// <summary>
        /// 返回角色列表
        /// </summary>
        /// <param name="characters">角色对应的数据列表  json:{"id", "info"}</param>
        /// <returns>void</returns>
        public void onCharacterList(Dictionary<string, object> characters)
        {
            // Unwraps "values" the same way as onMailInfoReq.
            List<object> values = characters["values"] as List<object>;
            Event.fireOut("onCharacterList", values);
        }
        #endregion

        #region 宠物相关
        /// <summary>
        /// 更新宠物数据
        /// </summary>
        /// <param name="id">宠物小精灵对应id</param>
        /// <param name="info">对应数据</param>
        public void reqUpdateMountInfo(int id, string info)
        {
            // Mirrors reqUpdateCharacterInfo, but for mounts.
            baseCall("reqUpdateMountInfo", id, info);
        }

        /// <summary>
        /// 返回宠物小精灵列表
        /// </summary>
        /// <param name="mounts">宠物小精灵对应的数据列表  json:{"id", "info"}</param>
        /// <returns>void</returns>
        public void onMountList(Dictionary<string, object> mounts)
        {
            // Unwraps "values" the same way as onMailInfoReq.
            List<object> values = mounts["values"] as List<object>;

            Event.fireOut("onMountList", values);           


        }

        /// <summary>
        /// 更新蛋数据
        /// </summary>
        /// <param name="info">蛋数据</param>
        public void reqUpdateMountEggs(string info)
        {
            baseCall("reqUpdateMountEggs", info);
        }


        /// <summary>
        /// 返回宠物小精灵蛋列表
        /// </summary>
        /// <param name="info">宠物小精灵对应的数据列表</param>
        /// <returns>void</returns>
        public void onMountEggsList(string info)
        {
            // The egg list arrives as a single string and is relayed without parsing.
            Event.fireOut("onMountEggsList", info);
        }

        #endregion

        #region 服装
        /// <summary>
        /// 更新服装数据  [角色id/宠物id], 服装对应序号, value
        /// </summary>
        /// <param name="type">1--角色，2--宠物</param>
        /// <param name="id">服装类型对应的id, 角色还是宠物</param>
        /// <param name="info">服装系统对应的序号[脸1，脸2,  头1，头2...]</param>
        /// <returns>void</returns>
        public void reqUpdateCostumeInfo(int type, int id, int info)
        {
            // All three arguments are integers; the type codes are described in the summary above.
            baseCall("reqUpdateCostumeInfo", type, id, info);
        }

        public void onCostumeList(Dictionary<string, object> costumes)
        {
            // Unwraps "values" the same way as onMailInfoReq.
            List<object> values = costumes["values"] as List<object>;
            Event.fireOut("onCostumeList", values);           

        }

        #endregion

        #region 任务(临时)
        /// <summary>
        /// 更新任务数据
        /// </summary>
        /// <param name="id">任务id</param>
        /// <param name="info">对应值</param>
        /// <returns>void</returns>
        public void reqUpdateMissionInfo(int id, string info)
        {

        }

        public void onFinishedMissions(Dictionary<string, object> missions)
        {

            List<object> values = missions["values"] as List<object>;
        }

        #endregion

        #region C2S start here
        /// <summary>
        /// name, headImg and signature changes fire no event because these hooks are empty; the
        /// hooks below read the current value through getDefinedPropterty and fire it together with
        /// the previous value.
        /// </summary>
        public virtual new void set_name(object old) { }
        public virtual new void set_headImg(object old) { }
        public virtual new void set_signature(object old) { }
        public virtual new void set_level(object old)
        {
            object v = getDefinedPropterty("level");
            // Listeners receive (new, old) in that order; every set_ hook below follows the same
            // order.
            Event.fireOut("setLevel", v, old);
        }
        public virtual new void set_exp(object old)
        {
            object v = getDefinedPropterty("exp");
            Event.fireOut("setExp", v, old);
        }
        public virtual new void set_energy(object old)
        {
            object v = getDefinedPropterty("energy");
            Event.fireOut("setEnergy", v, old);
        }
        public virtual new void set_energyCd(object old)
        {
            object v = getDefinedPropterty("energyCd");
            Event.fireOut("setEnergyCd", v, old);
        }
        public virtual new void set_gold(object old)
        {
            object v = getDefinedPropterty("gold");
            Event.fireOut("setGold", v, old);
        }
        public virtual new void set_diamond(object old)
        {
            object v = getDefinedPropterty("diamond");
            Event.fireOut("setDiamond", v, old);
        }
        public virtual new void set_pvpCredit(object old)
        {
            object v = getDefinedPropterty("pvpCredit");
            Event.fireOut("setPvpCredit", v, old);
        }
        public virtual new void set_cupNum(object old)
        {
            object v = getDefinedPropterty("cupNum");
            Event.fireOut("setCupNum", v, old);
        }


        //client method
        public void onFirstLogin(int flag)
        {
            // The flag is relayed as-is.
            Event.fireOut("onFirstLogin", flag);
        }

        /// <summary>
        /// 更新玩家个人信息
        /// </summary>
        /// <param name="name">昵称</param>
        /// <param name="gender">性别</param>
        /// <param name="city">地址</param>
        /// <param name="headImg">头像</param>
        /// <param name="signature">签名</param>
        public void reqUpdatePlayerInfo(string name, int gender, string city, string headImg, string signature)
        {
            // name, city and signature are Unicode-encoded; headImg and gender are sent unchanged.
            baseCall("reqUpdatePlayerInfo", StringToUniCode.ToUnicodeString(name), gender, StringToUniCode.ToUnicodeString(city), headImg, StringToUniCode.ToUnicodeString(signature));
        }

        /// <summary>
        /// 金币消耗
        /// </summary>
        /// <param name="value">消耗的值</param>
        /// <param name="final">消耗后的值，（断线重连用）</param>
        public void reqUseGold(int value, int final)
        {
            // Both the change and the resulting total are sent, so the total travels with every
            // spend request.
            baseCall("reqUseGold", value, final);
        }

        /// <summary>
        /// 钻石消耗
        /// </summary>
        /// <param name="value">消耗的值</param>
        /// <param name="final">消耗后的值，（断线重连用）</param>
        public void reqUseDiamond(int value, int final)
        {
            baseCall("reqUseDiamond", value, final);
        }

        /// <summary>
        /// 能量消耗
        /// </summary>
        /// <param name="value">消耗的值</param>
        /// <param name="final">消耗后的值，（断线重连用）</param>
        /// <param name="fromID">消耗来源ID</param>
        public void reqUseEnergy(int value, int final, int fromID)
        {
            // Same as reqUseGold, plus fromID identifying the source of the cost.
            baseCall("reqUseEnergy", value, final, fromID);
        }

        /// <summary>
        /// 经验更新
        /// </summary>
        /// <param name="value">更新的值</param>
        /// <param name="final">更新后的值（断线重连用）</param>
        public void reqAddExp(int value, int final)
        {
            baseCall("reqAddExp", value, final);
        }

        /// <summary>
        /// 排位赛分数更新
        /// </summary>
        /// <param name="value">更新的值</param>
        /// <param name="final">更新后的值（断线重连用）</param>
        public void reqAddPvpCredit(int value, int final)
        {
            baseCall("reqAddPvpCredit", value, final);
        }

        /// <summary>
        /// 比赛获取的杯子数
        /// </summary>
        /// <param name="value">数量</param>
        /// <param name="final">增加后的数量（断线重连用）</param>
        public void reqAddCupNum(int value, int final)
        {
            baseCall("reqAddCupNum", value, final);
        }

		/// <summary>
		/// 更新当前选择资源
		/// </summary>
		/// <param name="type">1--角色，2--宠物</param>
		/// <param name="id">id</param>
		public void reqUpdateSelectedItem(int type, int id)
        {
            // Only the type and id travel; the type codes are described in the summary above.
            baseCall("reqUpdateSelectedItem", type, id);
        }

		/// <summary>
		/// 请求消耗荣誉vip道具
		/// </summary>
		/// <param name="id">id</param>
		public void onUseItem(int flag, int id)
        {
            // Relays the flag and item id unchanged.
            Event.fireOut("onUseItem", flag, id);
        }

		/// <summary>
		/// 修改任务信息
		/// </summary>
		/// <param name="cid">任务组id</param>
		/// <param name="info">更新数据</param>
		public void reqUpdateTaskInfo(int cid, string info)
        {
            baseCall("reqUpdateTaskInfo", cid, info);
        }


		/// <summary>
		/// 获取任务完成信息回调
		/// </summary>
		public void onTaskInfo(string dailyTask, string growTask)
        {
            // Both task groups arrive as strings and are relayed without parsing.
            Event.fireOut("onTaskInfo", dailyTask, growTask);
        }

        #endregion

        #region 道具
        public void reqUpdateHasPropInfo(int id, string info)
        {
            baseCall("reqUpdateHasPropInfo", id, info);
        }

        public void onHasPropInfo(Dictionary<string, object> props)
        {
            // Unwraps "values" the same way as onMailInfoReq.
            List<object> values = props["values"] as List<object>;
            Event.fireOut("onHasPropInfo", values);
        }
        #endregion

        #region 特殊数据

        public void reqSpecialData(string info)
        {
            // Sent as one opaque string in both directions; onSpecialData relays the reply
            // unchanged.
            baseCall("reqSpecialData", info);
        }

        public void onSpecialData(string info)
        {
            Event.fireOut("onSpecialData", info);
        }
        #endregion

        #region 初始资源选择回调
        public void onSelectItem(int characterIndex, int mountIndex)
        {
            // Relays the two selected indices unchanged.
            Event.fireOut("onSelectItem", characterIndex, mountIndex);
        }


        #endregion

        #region IM

        public void reqSendMessage(int channel, Int64 dbid, string message)
        {
            // The message is sent raw, unlike friend notes, which are Unicode-encoded.
            baseCall("reqSendMessage", channel, dbid, message);
        }

        public void onShowText(int channel, string sender, string message)
        {
            Event.fireOut("onShowText", channel, sender, message);
        }
        #endregion

        #region 充值

        public void onUpdatePayState(int state)
        {
            Event.fireOut("onUpdatePayState", state);
        }

        public void reqGetAccountInfoByIDorName(int msgID, Int64 dbid, string name)
        {
            // dbid is converted to a string before sending, while the other dbid-taking requests
            // send Int64.
            baseCall("reqGetAccountInfoByIDorName", msgID, dbid.ToString(), name);
        }

        public void onAccountMoreInfo(Dictionary<string, object> accountInfo) {
            //value1 = 1/2 【好友/非好友】
            Event.fireOut("onAccountMoreInfo", accountInfo);

        }
        #endregion


        #region 好友
        public void reqFriendAdd(Int64 dbid)
        {
            baseCall("reqFriendAdd", dbid);
        }

        public void onFriendRecvBeAddResp(Dictionary<string, object> resp) {
            // Unwraps "values" the same way as onMailInfoReq.
            List<object> values = resp["values"] as List<object>;
            Event.fireOut("onFriendRecvBeAddResp", values);
        }

        public void reqFriendAccept(Int64 dbid)
        {
            baseCall("reqFriendAccept", dbid);
        }

        public void onFriendAcceptResp(Int64 dbid, int error)
        {
            Event.fireOut("onFriendAcceptResp", dbid, error);
        }

        public void reqFriendReject(Int64 dbid)
        {
            baseCall("reqFriendReject", dbid);
        }

        public void onFriendListResp(Dictionary<string, object> friends, int error)
        {
            // The error code is fired alongside the unwrapped list rather than checked here.
            List<object> values = friends["values"] as List<object>;
            Event.fireOut("onFriendListResp", values, error);
        }

        public void onFriendListRemoveResp(Int64 dbid)
        {
            Event.fireOut("onFriendListRemoveResp", dbid);
        }

        public void onFriendListAddResp(Dictionary<string, object> friends, int error)
        {
            // Same shape as onFriendListResp, but under a separate event name.
            List<object> values = friends["values"] as List<object>;
            Event.fireOut("onFriendListAddResp", values, error);
        }

        public void reqFriendDel(Int64 dbid)
        {
            baseCall("reqFriendDel", dbid);
        }

        public void onFriendDelResp(Int64 dbid, int error)
        {
            Event.fireOut("onFriendDelResp", dbid, error);
        }

        public void onFriendStatus(Int64 dbid, int state)
        {
            Event.fireOut("onFriendStatus", dbid, state);
        }

        public void reqFriendSendNote(Int64 dbid, string text)
        {
            // The note text is Unicode-encoded before sending.
            baseCall("reqFriendSendNote", dbid, StringToUniCode.ToUnicodeString(text));
        }

        public void onFriendSendNoteResp(int error)
        {
            Event.fireOut("onFriendSendNoteResp", error);
        }

        public void reqFriendReadNote(Int64 dbid)
        {
            baseCall("reqFriendReadNote", dbid);
        }

        public void onFriendRecvNoteResp(Dictionary<string, object> note)
        {
            // The note dictionary is fired whole, without unwrapping.
            Event.fireOut("onFriendRecvNoteResp", note);
        }

        public void reqFriendResearch(Int64 dbid, string name)
        {
            // The name is Unicode-encoded; dbid is sent alongside it unchanged.
            baseCall("reqFriendResearch", dbid, StringToUniCode.ToUnicodeString(name));
        }

        public void onFriendResearchReqResp(Dictionary<string, object> items)
        {
            List<object> values = items["values"] as List<object>;
            // Unwraps "values" the same way as onMailInfoReq.
            Event.fireOut("onFriendResearchReqResp", values);
        }

        public void reqFriendBless(Int64 dbid)
        {
            baseCall("reqFriendBless", dbid);
        }
    #endregion

        #region PVE副本

        /// <summary>
        /// 触发副本事件
        /// </summary>
        /// <param name="eventID">触发事件ID， 死亡1001， 复活1002， 星星1003， 吃VIP星星1004， 神选蘑菇1005, 龙珠1006, 法术1007</param>
        /// <param name="botID">对应botid</param>
        /// <param name="flag"> 0未触发/1已触发, 2移除， 3、超过自己层(服务器根据自己层判定)</param>
        /// <param name="param">json预留</param>
        public void reqTriggerEvent(int eventID, int botID, int flag, string param)
        {
            // Goes to the cell part through cellCall, unlike the base calls elsewhere. It appends
            // the millisecond trip time stored by onGetTripTime, e.g. "85" becomes 85f.
            cellCall("reqTriggerEvent", eventID, botID, flag, param, (Single.Parse(HUDFPS.TripTime)));
        }

        /// <summary>
        /// 触发事件回调
        /// </summary>
        /// <param name="eventID">eventID</param>
        /// <param name="botID">对应botID</param>
        /// <param name="param">预留</param>
        public void onTriggerEvent(int eventID, int botID, string param, float time)
        {
            // The Account comes first, followed by the server's four values.
            Event.fireOut("onTriggerEvent", this, eventID, botID, param, time);
        }

        #endregion

        #region PVP


        /// <summary>
        /// 触发副本事件
        /// </summary>
        /// <param name="eventID">触发事件ID， 死亡1001， 复活1002， 星星1003， 吃VIP星星1004， 神选蘑菇1005, 龙珠1006, 法术1007</param>
        /// <param name="botID">对应botid</param>
        /// <param name="flag"> 0未触发/1已触发, 2移除， 3、超过自己层(服务器根据自己层判定)</param>
        /// <param name="param">json预留</param>
        public void reqTriggerRoomEvent(int eventID, int botID, int flag, string param, int onlyID)
        {
            // Goes to the base through baseCall, with onlyID and no trip time.
            baseCall("reqTriggerRoomEvent", eventID, botID, flag, param, onlyID);
        }

        /// <summary>
        /// 触发事件回调
        /// </summary>
        /// <param name="eventID">eventID</param>
        /// <param name="botID">对应botID</param>
        /// <param name="param">预留</param>
        public void onTriggerRoomEvent(int eventID, int botID, string param, int onlyID)
        {
            // Fires this Account first, like onTriggerEvent, but passes onlyID instead of a time.
            Event.fireOut("onTriggerRoomEvent", this, eventID, botID, param, onlyID);
        }

        public void onRoomCallBack(int msgID, string param)
        {
            Event.fireOut("onRoomCallBack", msgID, param);
        }

        public void reqEnterScene(int scene, int type)
        {
            baseCall("reqEnterScene", scene, type);
        }

        public void onPvpAllGameParam(Dictionary<string, object> gameParam) {
            // Unwraps "values" the same way as onMailInfoReq.
            List<object> values = gameParam["values"] as List<object>;
            Event.fireOut("onPvpAllGameParam", values);

        }

        /// <summary>
        /// 开始游戏失败，支持发生在任何游戏阶段,有可能需要弹出提示说明无法开始游戏的原因
        /// </summary>
        /// <param name="nError"></param>
        public void onPvpStartFailure(int nError)
        {
            Event.fireOut("onPvpStartFailure", nError);
        }

        public void reqAddFriendToTeam(Int64 dbid) {
            baseCall("reqAddFriendToTeam", dbid);
        }

        public void reqSubFriendToTeam(Int64 dbid)
        {
            baseCall("reqSubFriendToTeam", dbid);
        }

        public void reqResFriendInvite(int msgID, Int64 dbid)
        {
            baseCall("reqResFriendInvite", msgID, dbid);
        }

        public void reqLeaveTeam(Int64 dbid)
        {
            baseCall("reqLeaveTeam", dbid);
        }
        public void reqChangeTeamState(int state) {
            // Only the integer state is sent.
            baseCall("reqChangeTeamState", state);
        }

        public void onFriendInvite(Dictionary<string, object> friend, int error)
        {
            //friend中又多了onlyID
            Event.fireOut("onFriendInvite", friend, error);
        }

        public void onUpdateRoomPlayer(int msgID, Int64 dbid, Dictionary<string, object> playerInfos) {
           
            // msgID and dbid are fired ahead of the unwrapped player list.
            List<object> values = playerInfos["values"] as List<object>;
            Event.fireOut("onUpdateRoomPlayer", msgID, dbid, values);
        }




        #endregion


        #region PVP

        public void reqMatch(Int64 dbid, int status)
        {
            // dbid and status are sent unchanged.
            baseCall("reqMatch", dbid, status);
        }

        public void reqLeavePvpTeam() {
            baseCall("reqLeavePvpTeam");
        }

		#endregion

		#region rank
		/// <summary>
		/// 更新排行数据
		/// </summary>
		/// <param name="rankType">排行榜类型</param>
		/// <param name="score">分数</param>
		public void reqUpdateRank(int rankType, int score)
        {
            baseCall("reqUpdateRank", rankType, score);
        }

		/// <summary>
		/// 获取排行榜数据
		/// </summary>
		/// <param name="rankType">排行榜类型</param>
		/// <param name="userType">用户类型， 1--玩家，2--好友</param>
		/// <param name="timeType">时间类型 0--日，1--周，2--月</param>
		public void reqGetRankData(int rankType, int userType, int timeType)
        {
            baseCall("reqGetRankData", rankType, userType, timeType);
        }

		public void onGetRankData(int rankType, int userType, int timeType, Dictionary<string, object> data)
        {
            // The three selector values are fired back with the list so listeners can tell which
            // board arrived.
            List<object> values = data["values"] as List<object>;
            Event.fireOut("onGetRankData", rankType, userType, timeType, values);

        }

		public void onRankCallBack(int rankType, int userType, int timeType, string param)
        {
            Event.fireOut("onRankCallBack", rankType, userType, timeType, param);
        }
		#endregion

		#region Lottery
		/// <summary>
		/// 获取抽奖信息
		/// </summary>
		/// <param name="state">0--一般抽奖， 1--保底抽奖</param>
		/// <param name="type">抽奖类型， 1、3--消耗星星，  2--消耗钻石</param>
		public void reqGetLotteryInfo(int state, int type)
        {
            baseCall("reqGetLotteryInfo", state, type);
        }

		/// <summary>
		/// 获取奖池内容
		/// </summary>
		public void onLotteryInfo(int state, List < object > alowawards, List<object> amidawards, List<object> ahighawards, List<object> blowawards, List<object> bmidawards, List<object> bhighawards)
        {
            // The six reward lists are fired in the order received: the three a-lists, then the
            // three b-lists.
            Event.fireOut("onLotteryInfo", state, alowawards, amidawards, ahighawards, blowawards, bmidawards, bhighawards);
        }

        /// <summary>
        /// 上次免费摇奖时间与当前时间差
        /// </summary>
        /// <param name="lowTime"></param>
        /// <param name="highTime"></param>
		public void onLotteryIntervalTime(int lowTime, int highTime)
        {
            // Both intervals are relayed as integers unchanged.
            Event.fireOut("onLotteryIntervalTime", lowTime, highTime);
        }
		#endregion
	}
}
