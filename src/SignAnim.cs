/*
 * Bobs the object in a loop that is counted in frames and restarts every 39 frames.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
public class SignAnim : MonoBehaviour
{

    private int count;

    private Vector3 pos;
    void Awake()
    {
        pos = transform.localPosition;
    }

    void OnEnable()
    {
        count = 1;

        transform.localScale = new Vector3(1, 1, 1);

        transform.localPosition = pos;

    }
void Update () {
        if (count >= 1 && count <= 15)
        {
            transform.position += new Vector3(0, 0.2f / 30, 0);
        }
        else if (count > 15 && count <= 40)
        {
            transform.position -= new Vector3(0, 0.12f / 30, 0);
        }

        count++;

        // Moves up about 0.1 over 15 frames and down 0.096 over 24, then snaps back to the stored
        // position.
        if (count == 40)
        {
            count = 1;

            transform.localPosition = pos;

            transform.localScale = new Vector3(1, 1, 1);
        }
    }
}
