/*
 * Holds scene references for one task bar: its index, award button, award icons, counts, attribute
 * and completion sprite.
 */
using UnityEngine;
using SafeObject;

public class PrmTaskBarMod : MonoBehaviour
{
    public int barIndex;
    public tk2dUIItem getAwardBtn;
    public tk2dSprite[] awardSprites;
    public TextMesh[] awardNumTexts;
    public PrmTaskAttribute attribute;
    public tk2dSprite completeStateSprite;
}
