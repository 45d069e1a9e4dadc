/*
 * Handles the game-room events raised by the KBEngine client and routes each one to the scene
 * objects for the matching account. Start keeps the screen awake and registers every handler by
 * name; OnDestroy removes them all at once. Players who join before the local player is ready are
 * queued in JoinAccounts with their plot. They are spawned later by onPlayerJoinRoom, and the
 * queue is cleared when onRunGame starts the match. Per-player events (jump, skill, pet, death,
 * rebirth, finish, act) go to the PlayerEntity on the account's renderObj, and only when that
 * object exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using KBEngine;

public class GameSystem : MonoBehaviour
{
	/// <summary>
	/// 保存游戏中尚不存在的 加入房间的玩家信息
	/// </summary>
	public List<Account> JoinAccounts = new List<Account>();

	void Start()
	{
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
		installEvents();
	}

	void OnDestroy()
	{
		// Removes every registration made with this object, so the by-name handlers cannot be
		// called after the component is gone.
		Event.deregisterOut(this);
	}

	/// <summary>
	/// Seeds the generator with a fixed value, so the first ten logged values repeat for the same
	/// seed. It then reseeds from frame counts and time, so the second ten differ from run to run.
	/// </summary>
	void Test(int iSeed)
	{
		UnityEngine.Random.seed = iSeed;
		for(int i = 0; i < 10; i++)
		{
			Debuger.Log("First : " + UnityEngine.Random.Range(0, 100));
		}

		UnityEngine.Random.seed = Time.frameCount + (int)Time.time + Time.renderedFrameCount;
		for(int i = 0; i < 10; i++)
		{
			Debuger.Log("Second : " + UnityEngine.Random.Range(0, 100));
		}
	}

	/// <summary>
	/// 安装需要的事件监听。
	/// </summary>
	public void installEvents()
	{
		// Each handler is looked up by the method name given as a string, so renaming a method
		// here also needs the string changed.
		Event.registerOut("onKicked", this, "onKicked");
		Event.registerOut("onDisableConnect", this, "onDisableConnect");
		Event.registerOut("onConnectStatus", this, "onConnectStatus");
		Event.registerOut("onJoinGame", this, "onJoinGame");
		Event.registerOut("onPlayerJoinRoom", this, "onPlayerJoinRoom");
		Event.registerOut("onRunGame", this, "onRunGame");
		Event.registerOut("onJump", this, "onJump");
		Event.registerOut("onJumpFinish", this, "onJumpFinish");
        Event.registerOut("onSkill", this, "onSkill");
        Event.registerOut("onPet", this, "onPet");
        Event.registerOut("onReBorn", this, "onReBorn");
        Event.registerOut("onDeath", this, "onDeath");
        Event.registerOut("onFinishGame", this, "onFinishGame");
        Event.registerOut("onActEvent", this, "onActEvent");
		Event.registerOut("onLeaveRoom", this, "onLeaveRoom");
	}

	/// <summary>
	/// 被服务器踢出了
	/// </summary>
	/// <param name="failedcode"></param>
	public void onKicked(UInt16 failedcode)
	{
		// Turns the numeric code into the server's error text for the log, then returns to the
		// login scene.
		Debuger.LogError("kick, disconnect!, reason=" + KBEngineApp.app.serverErr(failedcode));
		Application.LoadLevel("LoginScene");
	}

	/// <summary>
	/// 链接服务端失败时回调
	/// </summary>
	public void onDisableConnect()
	{
		Debuger.LogError("disable, disconnect.");
		GameControl.OnTriggerOnDisableConnect();
	}

	/// <summary>
	/// 与服务器连接建立后会回调此接口。
	/// </summary>
	public void onConnectStatus(bool success)
	{
		if(!success)
		{
		   Debuger.LogError("connect(" + KBEngineApp.app.getInitArgs().ip + ":" + KBEngineApp.app.getInitArgs().port + ") is error! (连接错误)");
		}
		else
		{
			Debuger.Log("connect successfully, please wait...(连接成功，请等候...)");
		}
	}

	public void onLeaveRoom(UInt32 plot)
	{

	}
	/// <summary>
	/// 某角色加入房间后服务器返回此接口
	/// </summary>
	/// <param name="account">角色</param>
	/// <param name="plot">位置</param>
	public void onJoinGame(Account account, UInt32 plot)
	{
		Debuger.Log("GameSystem::onJoinGame ");
		if (!account.isPlayer())
		{
            // Assumes the client's player entity is an Account; readiness decides between spawning
            // now and queueing.
            bool playerIsReady = ((Account)KBEngineApp.app.player()).IsReady;

            if (playerIsReady)
			{
				// Convert.ToInt32 throws OverflowException for a plot above int.MaxValue.
				GameEnterInitialize.instance.OnJoinGame(account, Convert.ToInt32(plot));
			}
			else
			{
				// The plot is stored on the account so that onPlayerJoinRoom can spawn it later
				// without the original argument.
				account.PlotID = Convert.ToInt32(plot);
				JoinAccounts.Add(account);
			}
		}
	}

	public void onPlayerJoinRoom()
	{
        if (((Account)KBEngineApp.app.player()).IsReady)
		{
			// Spawns every queued account at its stored PlotID; the list is emptied only in
			// onRunGame.
			for (int i = 0; i < JoinAccounts.Count; i++)
			{
				GameEnterInitialize.instance.OnJoinGame(JoinAccounts[i], JoinAccounts[i].PlotID);
			}
		}
	}

	/// <summary>
	/// Cell准备完成了，主人公也进入游戏场景，玩家可以操作了
	/// </summary>
	public void onRunGame()
	{
		Debuger.Log("GameSystem::onRunGame");

		// The match has started, so pending joins are dropped before GameManager takes over.
		JoinAccounts.Clear();

		GameManager.intance.OnReadyRun();
	}

	public void onJump(Account account, Vector3 pos, float time, int count)
	{
		Dbg.DEBUG_MSG("GameSystem::onJump");
		// The PlayerEntity lookup result is used without a null check, so any rendered account
		// object must carry that component.
		if ((GameObject)account.renderObj != null)
		{
			((GameObject)account.renderObj).GetComponent<PlayerEntity>().Jump(pos, time, count);
		}
	}

	public void onJumpFinish(Account account, Vector3 pos, float time)
	{
		Dbg.DEBUG_MSG("GameSystem::onJumpFinish");
		if ((GameObject)account.renderObj != null)
		{
			((GameObject)account.renderObj).GetComponent<PlayerEntity>().JumpFinish(pos, time);
		}
	}

	public void onSkill(Account account, int skillID)
	{
		Dbg.DEBUG_MSG("GameSystem::onSkill, account id : " + account.id + ", skill id : " + skillID);
		if ((GameObject)account.renderObj != null)
		{
			((GameObject)account.renderObj).GetComponent<PlayerEntity>().ReleaseSkill(skillID);
		}
	}

	public void onPet(Account account)
	{
		Dbg.DEBUG_MSG("GameSystem::onPet");
		if ((GameObject)account.renderObj != null)
		{
			((GameObject)account.renderObj).GetComponent<PlayerEntity>().ReleasePet();
		}
	}

	public void onReBorn(Account account)
	{
        GameObject go = (GameObject)account.renderObj;
        if (go != null)
        {
            PlayerEntity player = go.GetComponent<PlayerEntity>();
            if (player != null)
            {
                player.OnReBorn();
            }
        }
	}

	public void onDeath(Account account, Vector3 pos, int deathStyle, Vector3 rebornPos, int objectID, int sID, int attackID)
	{
        GameObject go = (GameObject)account.renderObj;
        if (go != null)
        {
            PlayerEntity player = go.GetComponent<PlayerEntity>();
            // The local player's own death is not forwarded; only other accounts get OnDeath here.
            if (player != null && !account.isPlayer())
            {
                player.OnDeath(pos, deathStyle, rebornPos, objectID, sID, attackID);
            }
        }
	}

	public void onFinishGame(Account account, UInt32 rank, Vector3 pos, Vector3 vec)
	{
		Debuger.Log("GameSystem.onFinishGame");
        GameObject go = (GameObject)account.renderObj;
        if (go != null)
        {
            PlayerEntity player = go.GetComponent<PlayerEntity>();
            if (player != null)
            {
                // The unsigned rank is converted to int and throws for values above int.MaxValue.
                player.OnFinishGame(Convert.ToInt32(rank), pos, vec);
            }
        }
	}

	public void onActEvent(Account account, Vector3 pos, int hs, float num, float num_Copy, int onlyID, Int64 id)
	{
        GameObject go = (GameObject)account.renderObj;
        if (go != null)
        {
            PlayerEntity player = go.GetComponent<PlayerEntity>();
            if (player != null)
            {
                player.OnActEvent(pos, hs, num, num_Copy, onlyID, id);
            }
        }
	}

	/// <summary>
	/// 预先获得position
	/// </summary>
	/// <param name="account">Account.</param>
	public void update_position(Account account)
	{
		GameObject obj = ((GameObject)account.renderObj);
		if (obj != null)
		{
            // Stores the server-reported position as the target for PlayerEntity; the log shows it
            // next to the current transform position for comparison.
            obj.GetComponent<PlayerEntity>().netPos = account.position;
            Debuger.Log("GameSystem::update_pos account id :" + account.id + ", pos : " + account.position + "currentPos : " + obj.transform.position);
		}
	}
}
