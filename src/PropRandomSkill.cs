/*
 * A spinning box that cycles its icon through the current character's six skill sprites. The two
 * box sprites turn 5 degrees a frame in opposite directions, and the icon changes every fourth
 * frame.
 */
using UnityEngine;

public class PropRandomSkill : MonoBehaviour
{
    public tk2dSprite BoxSprite;
    public tk2dSprite BoxSprite2;
    public tk2dSprite PropSprite;
    public int CharacterId;

    Transform BoxSpriteTrans;
    Transform BoxSprite2Trans;

    Vector3 offsetR = Vector3.forward * 5;

    int count;
    int index;
    string boxSpriteName;

    void Awake()
    {
        // The guide always uses character 1's skills.
        CharacterId = GlobalData.CharacterTypeNum;

        if (GlobalData.gameModeType == GameModeType.Guide)
        {
           CharacterId = 1;
        }

        BoxSpriteTrans = BoxSprite.transform;
        BoxSprite2Trans = BoxSprite2.transform;
    }

    void Start()
    {
        // A random start between 0 and 4 staggers when each box changes its icon.
        count = Random.Range(0, 5);
        // Each character owns six consecutive slots; character 2 uses indices 6 to 11, which name
        // SkillName values 7 to 12.
        index = (CharacterId - 1) * 6;
    }

    void RandomSkillSprite()
    {
        //sprite 的名字必须严格遵照有规律的顺序排
        boxSpriteName = ((SkillName)(index + 1)).ToString() + "Icon";
        PropSprite.SetSprite(boxSpriteName);
        index++;
        if (index == CharacterId * 6)
        {
            index = (CharacterId - 1) * 6;
        }
    }

    void Update()
    {
        BoxSpriteTrans.localEulerAngles -= offsetR;
        BoxSprite2Trans.localEulerAngles += offsetR;
        if(count == 4)
        {
            count = 0;
            RandomSkillSprite();
        }
        count++;
    }
}
