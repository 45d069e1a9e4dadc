/*
 * Shows a hint whose background and text fade out after 1.5 seconds, then destroys it one second
 * later; while it exists, Escape quits the application.
 */
using UnityEngine;
using System.Collections;

public class ExitHint : MonoBehaviour
{

    public tk2dSlicedSprite bgSprite;
    public TextMesh text;
    // Use this for initialization
    void Start()
    {
        StartCoroutine("WaitForDestroy");
    }

    IEnumerator WaitForDestroy()
    {
        yield return new WaitForSeconds(1.5f);
        Util_zh.AlphaTo(bgSprite.gameObject, bgSprite.color.a, 0f, 0.5f);
        Util_zh.AlphaTo(text.gameObject, text.color.a, 0f, 0.5f);
        // One second covers the 0.5-second fades before destruction.
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("Quit");
            Application.Quit();
        }
    }
}
