/*
 * Launches a debris piece each time it is enabled. It picks a random velocity inside the
 * configured box and a random spin, then schedules its own destruction after lifeTime seconds.
 */
using UnityEngine;

/// <summary>
/// 角色死亡时飞散的碎块：启用时按设定的力度随机弹出并旋转，落出屏幕或到时后自行销毁。
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class CharacterRagdoll : MonoBehaviour
{
    [SerializeField]
    private Vector3 minVelocity = new Vector3(-3f, 4f, 0f);    //弹出速度下限
    [SerializeField]
    private Vector3 maxVelocity = new Vector3(3f, 8f, 0f);     //弹出速度上限
    [SerializeField]
    private float spinSpeed = 360f;                             //每秒旋转角度
    [SerializeField]
    private float lifeTime = 2f;                                //存在时间

    private float spin;

    void OnEnable()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        body.useGravity = true;
        // Each axis is drawn on its own. With the default limits z is always 0, which keeps the
        // piece in the x-y plane.
        body.velocity = new Vector3(Random.Range(minVelocity.x, maxVelocity.x),
                                    Random.Range(minVelocity.y, maxVelocity.y),
                                    Random.Range(minVelocity.z, maxVelocity.z));
        spin = Random.Range(-spinSpeed, spinSpeed);
        Destroy(gameObject, lifeTime);
    }

    void Update()
    {
        // Spin is in degrees per second around z and lies between -spinSpeed and spinSpeed, so the
        // direction of rotation is random too.
        transform.Rotate(0f, 0f, spin * Time.deltaTime);
    }
}
