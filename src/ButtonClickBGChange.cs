/*
 * Darkens a button's background while it is held down and restores it on release. It subtracts a
 * small fixed color step on press and adds it back on release, on whichever of a tk2d sprite, a
 * tk2d sliced sprite or a TextMesh the background carries. Awake picks the renderer kind once, and
 * OnEnable and OnDisable attach and detach the press handlers on this object's tk2dUIItem.
 */
using UnityEngine;

public class ButtonClickBGChange : MonoBehaviour
{
    public GameObject btnBG;
    tk2dUIItem btn;
    private enum BGType { sprite, slicedSprite, textMesh };
    BGType bgType;
    Color changeColor;
    void Awake()
    {
        // Alpha is zero, so only RGB moves: a white (1,1,1,1) background becomes
        // (0.95,0.95,0.95,1) on press and returns to white on release.
        changeColor = new Color(0.05f, 0.05f, 0.05f, 0);
        btn = GetComponent<tk2dUIItem>();
        if (btnBG.GetComponent<tk2dSprite>())
        {
            bgType = BGType.sprite;
        }
        else if (btnBG.GetComponent<tk2dSlicedSprite>())
        {
            bgType = BGType.slicedSprite;
        }
        else if (btnBG.GetComponent<TextMesh>())
        {
            bgType = BGType.textMesh;
        }
        else
        {
            // When none of the three components is found, the sprite kind is the fallback, so a
            // press still looks up a tk2dSprite.
            bgType = BGType.sprite;
        }
    }
    /// <summary>
    /// Unity runs Awake before OnEnable, so btn is already set when the handlers are subscribed.
    /// </summary>
    void OnEnable()
    {
        btn.OnDown += BtnClickDown;
        btn.OnUp += BtnClickUp;
    }

    void OnDisable()
    {
        btn.OnDown -= BtnClickDown;
        btn.OnUp -= BtnClickUp;
    }

    void BtnClickDown()
    {
        if (bgType == BGType.sprite)
        {
            btnBG.GetComponent<tk2dSprite>().color -= changeColor;
        }
        else if (bgType == BGType.slicedSprite)
        {
            btnBG.GetComponent<tk2dSlicedSprite>().color -= changeColor;
        }
        else if (bgType == BGType.textMesh)
        {
            btnBG.GetComponent<TextMesh>().color -= changeColor;
        }
    }

    void BtnClickUp()
    {
        if (bgType == BGType.sprite)
        {
            btnBG.GetComponent<tk2dSprite>().color += changeColor;
        }
        else if (bgType == BGType.slicedSprite)
        {
            btnBG.GetComponent<tk2dSlicedSprite>().color += changeColor;
        }
        else if (bgType == BGType.textMesh)
        {
            btnBG.GetComponent<TextMesh>().color += changeColor;
        }
    }
}
