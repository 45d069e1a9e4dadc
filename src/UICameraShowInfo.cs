/*
 * Shows a kill notice for each kill reported by CharacterAttributeOfMainPlayer.KillEvent. In PVP
 * modes it waits for GameManager's HandOpen; otherwise it starts at Start. One frame later it
 * copies the character list into parallel arrays of transforms, role IDs, names, streak counts and
 * last killers, and finds the main player's index. Each kill is mapped to killer and victim
 * indices, which update the streak and revenge records. It then raises AllCharacterKillEvent so
 * that older notices shift, and spawns a UICharacterKillInfo set up by whether the main player
 * killed, died, or neither.
 */
using UnityEngine;
using System.Collections;

public class UICameraShowInfo : MonoBehaviour {
	public UICharacterKillInfo CharacterKillInfoPre;
	private UICharacterKillInfo CharacterKillInfo;

	private Transform[] Characters;
	private Transform[] CharacterKillers;
	private string[] RoleIDs;
	private string[] RoleNames;
	private int[] CharacterKillNum;

	private int MainCharacterNum;
	private int AllKillNum;
	private int CharacterNum;
	private CharacterAttribute characterAttribute;

	public static UICameraShowInfo instance;

	public delegate void KillEvent();
	public static KillEvent AllCharacterKillEvent;

	public static void TriggerCharacterKillEvent(){
		if(AllCharacterKillEvent != null){
			AllCharacterKillEvent();
		}
	}
	void Awake(){
		instance = this;
		CharacterKillInfoPre.CreatePool();
		AllKillNum = 0;
	}

	void Start () {
		if(GlobalData.gameModeType == GameModeType.PVPNormal || GlobalData.gameModeType == GameModeType.PVPLadder){
			GameManager.intance.HandOpen += HandOpen;
		}else{
			StartCoroutine(GetMainCharacter());
		}
		CharacterKillInfo = CharacterKillInfoPre.Spawn();
		CharacterKillInfo.Recycle();
	}

	/// <summary>
	/// Runs once: it unsubscribes itself after starting the snapshot.
	/// </summary>
	private void HandOpen(){
		StartCoroutine(GetMainCharacter());
		GameManager.intance.HandOpen -= HandOpen;
	}

	IEnumerator GetMainCharacter(){
		// Waits one frame before reading CharacterMessage, so the list is read after the current
		// frame's updates.
		yield return 1;
		CharacterNum = CharacterMessage.intance.character.Count;
		Characters = new Transform[CharacterNum];
		CharacterKillNum = new int[CharacterNum];
		CharacterKillers = new Transform[CharacterNum];
		RoleIDs = new string[CharacterNum];
		RoleNames = new string[CharacterNum];
		for(int i = 0; i < Characters.Length; i++){
			Characters[i] = CharacterMessage.intance.character[i];
			characterAttribute = Characters[i].GetComponent<CharacterAttribute>();
			// Uses roleID when set, else the npc value; UICharacterKillInfo builds portrait sprite
			// names from this string, such as killerID + "_1".
			if(characterAttribute.roleID != BaseCharacterID.none){
				RoleIDs[i] = characterAttribute.roleID.ToString();
			}else{
				RoleIDs[i] = characterAttribute.npc.ToString();
			}
			RoleNames[i] = GetChineseName(characterAttribute);
		}
		// If the main player is not in the list, MainCharacterNum keeps its earlier value, 0 at
		// first.
		for(int i = 0; i < Characters.Length; i++){
			if(Characters[i] == CharacterAttributeOfMainPlayer.instance.mainPlayer){
				MainCharacterNum = i;
				break;
			}
		}
	}

	void OnEnable(){
		CharacterAttributeOfMainPlayer.KillEvent += CharacterKillEvent;
	}

	void OnDisable(){
		CharacterAttributeOfMainPlayer.KillEvent -= CharacterKillEvent;
	}

	private void CharacterKillEvent(Transform killer, Transform deather){
		if(!deather.GetComponent<Character>().isEndRace){
			int killerIndex = 0;
			int deatherIndex = 0;
			// A transform that matches no entry leaves the index at 0, so an unknown killer or
			// victim is counted as character 0.
			for(int i = 0; i < Characters.Length; i++){
				if(killer == Characters[i]){
					killerIndex = i;
				}
			}
			for(int i = 0; i < Characters.Length; i++){
				if(deather == Characters[i]){
					deatherIndex = i;
				}
			}
			ShowCharacterKillInfo(killerIndex, deatherIndex);
		}
	}

	private string GetChineseName(CharacterAttribute CA){
		if(GlobalData.gameModeType == GameModeType.Practice){
			// In Practice mode characterID 1 is the main player; other IDs index levelComputers at
			// characterID - 2, so characterID 3 reads levelComputers[1].
			if(CA.characterID != 1){
				return Singleton<LoadingResources>.Instance.checkPoint[GlobalData.levelDifficulty][GlobalData.levelIndex].levelComputers[CA.characterID - 2].roleName;
			}else{
				return GlobalData.mainPlayerName;
			}
		}else{
			return CA.playerName;
		}
	}

	private void ShowCharacterKillInfo(int killerIndex, int deatherIndex){
		// The streak count is reset only by the KillNumStat coroutine for this index, and
		// restarting it extends the window; indices above 3 have none, so their counts only grow.
		CharacterKillNum[killerIndex]++;
		CharacterKillers[deatherIndex] = Characters[killerIndex];
		AllKillNum++;
		switch(killerIndex){ 
		case 0:
			StopCoroutine("KillNumStat_0");
			StartCoroutine("KillNumStat_0"); 
			break;
		case 1:
			StopCoroutine("KillNumStat_1");
			StartCoroutine("KillNumStat_1"); 
			break;
		case 2:
			StopCoroutine("KillNumStat_2");
			StartCoroutine("KillNumStat_2"); 
			break;
		case 3:
			StopCoroutine("KillNumStat_3");
			StartCoroutine("KillNumStat_3"); 
			break;
		default:
			break;
		}
		// Raised before the new notice is spawned, so only notices already on screen receive
		// MoveUp.
		TriggerCharacterKillEvent();
		CharacterKillInfo = CharacterKillInfoPre.Spawn();
		CharacterKillInfo.transform.SetParent(transform);
		// The first two SetInfo arguments are (0,0) when the main player kills, (0,1) when the
		// main player dies and (1,0) otherwise; the first kill of the match also switches the
		// notice to first blood.
		if(killerIndex == MainCharacterNum){
			CharacterKillInfo.SetInfo(0,0,RoleIDs[killerIndex],RoleIDs[deatherIndex],RoleNames[killerIndex],RoleNames[deatherIndex],CharacterKillNum[killerIndex]);
			if(AllKillNum == 1){
				CharacterKillInfo.FirstBlood(0,0);
			}
		}else if(deatherIndex == MainCharacterNum){
			CharacterKillInfo.SetInfo(0,1,RoleIDs[killerIndex],RoleIDs[deatherIndex],RoleNames[killerIndex],RoleNames[deatherIndex],CharacterKillNum[killerIndex]);
			if(AllKillNum == 1){
				CharacterKillInfo.FirstBlood(0, 1);
			}
		}else{
			CharacterKillInfo.SetInfo(1,0,RoleIDs[killerIndex],RoleIDs[deatherIndex],RoleNames[killerIndex],RoleNames[deatherIndex],CharacterKillNum[killerIndex]);
			if(AllKillNum == 1){
				CharacterKillInfo.FirstBlood(1, 0);
			}
		}
		// Revenge means the victim was the last one to kill this killer; clearing that record
		// makes revenge fire once for each such kill.
		if(Characters[deatherIndex] == CharacterKillers[killerIndex]){
			CharacterKillers[killerIndex] = null;
			if(killerIndex == MainCharacterNum){
				CharacterKillInfo.Revenge(1);
			}else if(deatherIndex == MainCharacterNum){
				CharacterKillInfo.Revenge(0);
			}else{
				CharacterKillInfo.Revenge(0);
			}
		}
	}

	/// <summary>
	/// The streak is kept for 2 + count seconds while below 3, else 5 s. A first kill waits 3 s; a
	/// second kill within that time restarts the wait with 4 s; from the third on, 5 s.
	/// </summary>
	IEnumerator KillNumStat_0(){
		if(CharacterKillNum[0] < 3){
			yield return new WaitForSeconds(2 + CharacterKillNum[0]);
		}else{
			yield return new WaitForSeconds(5);
		}
		CharacterKillNum[0] = 0;
	}

	IEnumerator KillNumStat_1(){
		if(CharacterKillNum[1] < 3){
			yield return new WaitForSeconds(2 + CharacterKillNum[1]);
		}else{
			yield return new WaitForSeconds(5);
		}
		CharacterKillNum[1] = 0;
	}

	IEnumerator KillNumStat_2(){
		if(CharacterKillNum[2] < 3){
			yield return new WaitForSeconds(2 + CharacterKillNum[2]);
		}else{
			yield return new WaitForSeconds(5);
		}
		CharacterKillNum[2] = 0;
	}

	IEnumerator KillNumStat_3(){
		if(CharacterKillNum[3] < 3){
			yield return new WaitForSeconds(2 + CharacterKillNum[3]);
		}else{
			yield return new WaitForSeconds(5);
		}
		CharacterKillNum[3] = 0;
	}
}
