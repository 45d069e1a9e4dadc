/*
 * One incoming request row. The applyerName setter writes the coloured prompt into nameText, and
 * the two buttons send dbID to FriendApplyManager with 1 to accept or 0 to refuse.
 */
using UnityEngine;

/// <summary>
/// 好友申请列表里的一条申请：显示申请人，同意或拒绝后交给 FriendApplyManager 回复服务器，
/// 这条申请也由 FriendApplyManager 移除。
/// </summary>
public class FriendApplyBar : MonoBehaviour
{
	public long dbID;				//申请人dbid

	public TextMesh nameText;		//申请内容
	public tk2dUIItem acceptBtn;	//同意按钮
	public tk2dUIItem refuseBtn;	//拒绝按钮

	string _applyerName;
	public string applyerName
	{
		get
		{
			return _applyerName;
		}
		set
		{
			_applyerName = value;
			nameText.text = "<color=#FF6347>" + _applyerName + "</color> 请求添加好友";
		}
	}

	/// <summary>
	/// Handlers are paired with OnDisable, so re-enabling a row never answers a click twice.
	/// </summary>
	void OnEnable()
	{
		acceptBtn.OnClick += AcceptBtnClick;
		refuseBtn.OnClick += RefuseBtnClick;
	}

	void OnDisable()
	{
		acceptBtn.OnClick -= AcceptBtnClick;
		refuseBtn.OnClick -= RefuseBtnClick;
	}

	void AcceptBtnClick()
	{
		UISoundMgr.instance.PlayerBtnSound();
		FriendApplyManager.instance.ResponseAddFriendReq(dbID, 1);//状态 1 同意
	}

	void RefuseBtnClick()
	{
		UISoundMgr.instance.PlayerBtnSound();
		FriendApplyManager.instance.ResponseAddFriendReq(dbID, 0);//状态 0 拒绝
	}
}
