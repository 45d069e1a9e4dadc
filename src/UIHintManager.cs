/*
 * Spawns pooled UIHint texts under this object, by default at world (0, 0, -5). SetHintColor and
 * HintStrHandle act on the latest hint, so they need a prior CreateHint. Color must be set after
 * it, because SetPos restarts Move, which resets the color.
 */
using UnityEngine;
using JSONClass;
using ProtocClass;

public class UIHintManager : MonoBehaviour {

	public UIHint hintPrefab;

	UIHint tempHint;

	public static UIHintManager instance;
	private void Awake()
	{
		instance = this;
		hintPrefab.CreatePool();
	}


	public void CreateHint(string hintStr)
	{
		CreateHint(hintStr, Vector3.back * 5, Space.World);
	}
	public void CreateHint(string hintStr , Vector3 pos , Space space = Space.World)
	{
		tempHint = hintPrefab.Spawn();
		tempHint.transform.SetParent(this.transform);

		tempHint.hintStr = hintStr;
		tempHint.SetPos(pos, space);
	}

	public void SetHintColor(Color color)
	{
		tempHint.GetComponent<TextMesh>().color = color;
	}

	public void HintStrHandle(int lineWidth)
	{
		tempHint.StrHanle(lineWidth);
	}
}
