/*
 * Holds two Inspector values: a scene number to return to and a back-button flag.
 */
using UnityEngine;

public class PreviousSceneRecord : MonoBehaviour
{
    public int PreviousSceneNum;//返回上级界面
    public bool HasBackButton;//判断是否为暂停界面的返回按钮
}
