/*
 * Fills the player info panel with a name and a state from a server reply, and opens or toggles
 * the panel through PlayerInfoPanelMove.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class PlayerInfoManager : MonoBehaviour {

    string infoType;

	public TextMesh nameText;

	public TextMesh stateText;

	long playerDBID;

	string _playerName;

	string _playerState;

	string playerName
	{
		get{
			return _playerName;
		}
		set{
			_playerName = value;
			nameText.text = _playerName;
		}
	}

	string playerState
	{
		get{
			return _playerState;
		}
		set{
			_playerState = value;
			stateText.text = "(" + _playerState + ")";
		}
	}

	public static PlayerInfoManager instance;

	void Awake()
	{
		instance = this;
	}

	public void showPlayerInfo(Dictionary<string, object> playerInfo)
	{
		// The value arrives as an object, hence the conversion. A hidden panel is opened, and a
		// panel already shown for the same dbID gets the toggle call again. For a different player
		// only the texts are replaced. Missing keys throw.
		long tempPlayerDBID = Convert.ToInt64 (playerInfo["dbID"]);
		if(!GetComponent<PlayerInfoPanelMove>().isShowPanel)
		{
			GetComponent<PlayerInfoPanelMove>().ShowPanelBtnClickUp();
		}
		else if(playerDBID == tempPlayerDBID)
	    {
			GetComponent<PlayerInfoPanelMove>().ShowPanelBtnClickUp();
		}

	    playerDBID = tempPlayerDBID;
		playerName = playerInfo["playerName"].ToString();
		playerState = playerInfo["playerState"].ToString();
	}
}
