/*
 * A pickup that reacts only when the main player's collider enters it. It then plays the item
 * sound, spawns a magnet effect from the pool as a child of the player at its origin, and returns
 * itself to the pool.
 */
using UnityEngine;

public class PropMagneticCube : MonoBehaviour
{
    public PropMagnetic propMagneticPre;
    PropMagnetic propMagneticObj;

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.CompareTag("character") && collider.transform == CharacterAttributeOfMainPlayer.instance.mainPlayer)
        {
            SoundManager.intance.Play2DAudioClip(ResourceLoading.GetInstance().audioClip["get_item"], 0.8f, false); 

            propMagneticObj = propMagneticPre.Spawn();
            propMagneticObj.transform.SetParent(collider.transform);
            propMagneticObj.transform.localPosition = Vector3.zero;
            this.Recycle();
        }
    }
}
