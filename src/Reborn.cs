/*
 * Plays a respawn effect in two phases when enabled. First, circle 1, the light and the particle
 * run at the first pose for RebornTime minus 0.2 seconds. After a 0.2 second gap, the object
 * detaches from its parent and shows circles 2 and 3 with the particle at the second pose. The
 * object is destroyed RebornTime plus 1.3 seconds after enabling.
 */
using UnityEngine;
using System.Collections;

public class Reborn : MonoBehaviour
{
    public tk2dSprite Circle_1;
    public tk2dSprite Circle_2;
    public tk2dSprite Circle_3;
    public tk2dSprite Light;
    public float RebornTime;

    public ParticleSystem RebornParticle;
    static Vector3 initPos = new Vector3(-0.3f, 0f, -0.1f);
    static Vector3 tmpPos = new Vector3(0f, 0.5f, -0.1f);

    static Vector3 initAngles = new Vector3(0, -90, 0);
    static Vector3 tmpAngles = new Vector3(-90, 0, 0);

    void OnEnable()
    {
        Circle_1.renderer.enabled = true;
        Light.renderer.enabled = true;
        RebornParticle.Play();
        RebornParticle.gameObject.transform.localPosition = initPos;
        RebornParticle.gameObject.transform.eulerAngles = initAngles;
        StartCoroutine(BeReborn());
    }

    IEnumerator BeReborn()
    {
        yield return new WaitForSeconds(RebornTime - 0.2f);
        RebornParticle.Stop();
        Circle_1.renderer.enabled = false;
        Light.renderer.enabled = false;

        //便于粒子很好的启动
        yield return new WaitForSeconds(0.2f);
        // Detaching keeps the second phase at its current world position, independent of any later
        // parent motion.
        transform.parent = null;
        Circle_2.renderer.enabled = true;
        Circle_3.renderer.enabled = true;
        Light.renderer.enabled = true;
        RebornParticle.gameObject.transform.localPosition = tmpPos;
        RebornParticle.gameObject.transform.eulerAngles = tmpAngles;
        RebornParticle.Play();

        yield return new WaitForSeconds(0.5f);
        RebornParticle.Stop();
        yield return new WaitForSeconds(0.5f);
        Util_zh.AlphaTo(Circle_2.gameObject, 1f, 0f, 0.5f);
        Util_zh.AlphaTo(Circle_3.gameObject, 1f, 0f, 0.5f);
        Util_zh.AlphaTo(Light.gameObject, 1f, 0f, 0.5f);
        // The object is destroyed after 0.3 seconds, before the 0.5 second fades finish.
        yield return new WaitForSeconds(0.3f);
        Destroy(gameObject);
    }
}
