using UnityEngine;

/// <summary>
/// 装扮格子的预制（ClothesManager.ClothesPrefab）：img 是装扮图标，它的图集里有所有装扮图标
/// （Clothes_、Hat_、HeadWear_、Effect_），奖励界面借用这个图集显示装扮奖励。
/// </summary>
public class ClothesItem : MonoBehaviour {

	public tk2dSprite img;		//装扮图标
}
