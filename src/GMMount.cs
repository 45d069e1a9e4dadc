/*
 * Shows one mount. The spawn button loads the prefab for mountID from Resources, spawns it from a
 * pool at x = -20, parents it here, gives it the save data for its level, and moves it to the
 * origin half a second later. The animation button calls Initial on that mount.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GMMount : MonoBehaviour
{
	public Button spawButton;
	public Button animButton;

    MountTools mountCurrent;

	/// <summary>
	/// 坐骑ID
	/// </summary>
	MOUNTID mountID = MOUNTID.Bear;

	/// <summary>
	/// 坐骑等级
	/// </summary>
	int mountLevel = 1;

	// Use this for initialization

	void Start ()
	{
		EventTriggerListener.Get(spawButton.gameObject).onClick = OnButtonClick;
		EventTriggerListener.Get(animButton.gameObject).onClick = OnButtonClick;

	}

	// Update is called once per frame
	void Update ()
	{

	}

	private void OnButtonClick(GameObject go)
	{
		if (go==spawButton.gameObject) 
		{
			Debug.Log ("spawButton");
			// The string must match the coroutine's method name.
			StartCoroutine("ShowMount");
		}
		else if (go==animButton.gameObject) 
		{
			Debug.Log ("animButton");

            // mountCurrent is only set by ShowMount, so a spawn press has to come first.
            mountCurrent.Initial();
		}
	}

	private IEnumerator ShowMount()
	{
		GameObject obj = Resources.Load ("Mount/" + mountID.ToString()) as GameObject;
		MountTools mount = obj.GetComponent<MountTools> ();

        mount.CreatePool<MountTools>();
        mountCurrent = mount.Spawn(new Vector3(-20, 0, 0));
		mountCurrent.transform.parent = transform;
		
		// A mountLevel of 1 reads entry 0 of the saved level list.
		mountCurrent.mountData = new MountBean (Singleton<LoadingResources>.Instance.mountSaveData[mountID].mountLevel[mountLevel - 1]);

		yield return new WaitForSeconds (0.5f);
		mountCurrent.transform.position = Vector3.zero;
    }
}
