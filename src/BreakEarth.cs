/*
 * When a collider tagged character enters this trigger, an up-type trigger makes that character do
 * a short jump, and either type destroys this object's parent.
 */
using UnityEngine;

/// <summary>
/// 挖地道外的钥匙上的碰撞触发器 20151217
/// </summary>
public class BreakEarth : MonoBehaviour
{
    public enum TriggerType
    {
        up,  //上面的钥匙使角色弹起
        donw //下面的钥匙什么也不做

    }

    public TriggerType type;

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character"))
        {
            if (type == TriggerType.up)
            {
                collider.GetComponent<Character>().ShortJump();
            }
            Destroy(transform.parent.gameObject);
        }
    }
}
