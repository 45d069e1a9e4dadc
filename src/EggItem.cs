/*
 * One egg in the nest. It keeps its index into the save list, its state number and its quality,
 * and the quality setter also swaps the sprite. A click hands the egg to EggInfoManager.
 * SetStateNum writes the status text for the waiting and finished states and leaves it alone while
 * hatching.
 */
using UnityEngine;

/// <summary>
/// 蛋窝里的一个蛋（EggManager 用对象池生成）。eggNum 是它在 LoadingSaveData.eggData 里的编号；
/// 状态 1 未孵化，2 孵化中，3 孵化完成。同一物体上的 EggHatchTimer 负责孵化倒计时。
/// 点击蛋在 EggInfoManager 里显示它的信息。
/// </summary>
[RequireComponent(typeof(EggHatchTimer))]
public class EggItem : MonoBehaviour {

	public int eggNum;				//编号
	public tk2dSprite eggSprite;	//蛋的图

	private int state;
	private EggQuality quality;
	private tk2dUIItem button;
	private EggHatchTimer hatchTimer;

	/// <summary>
	/// OnEnable subscribes through button, so a tk2dUIItem must sit on the same object; only
	/// EggHatchTimer is enforced by the attribute.
	/// </summary>
	void Awake () {
		hatchTimer = GetComponent<EggHatchTimer>();
		button = GetComponent<tk2dUIItem>();
	}

	void OnEnable () {
		button.OnClick += EggItemClick;
	}

	void OnDisable () {
		button.OnClick -= EggItemClick;
	}

	private void EggItemClick () {
		UISoundMgr.instance.PlayerBtnSound();
		EggInfoManager.instance.SetCurEgg(this);
	}

	public int GetState () {
		return state;
	}

	/// <summary>
	/// 设置状态：不在孵化中时，倒计时文字显示状态
	/// </summary>
	public void SetStateNum (int num) {
		state = num;
		if(state == MountSystemManager.EggStateWait){
			hatchTimer.HatchRestTimeText.text = "未孵化";
		}
		else if(state == MountSystemManager.EggStateFinish){
			hatchTimer.HatchRestTimeText.text = "孵化完成";
		}
	}

	/// <summary>
	/// 蛋的品质，决定蛋的图
	/// </summary>
	public EggQuality Quality {
		get{ return quality; }
		set{
			quality = value;
			eggSprite.SetSprite("egg_" + (int)quality + "_1");
		}
	}

	public EggHatchTimer HatchTimer {
		get{ return hatchTimer; }
	}
}
