/*
 * Binds this object's tk2dCameraAnchor to the tk2dCamera on the MainCamera-tagged object.
 */
using UnityEngine;

public class AnchorController : MonoBehaviour
{

    void Awake()
    {
        tk2dCamera tk2dcam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>();
        GetComponent<tk2dCameraAnchor>().SetCamera(tk2dcam);
    }
   
}
