/*
 * Runs the same three-level light as the acceleration belt, but backwards. The lit index starts at
 * zero, jumps to the last sprite and then counts down. Its 0.8 and 0.5 alpha trail sits on the two
 * higher indices and wraps past the end to the start.
 */
using UnityEngine;

public class DecelerationBelt : MonoBehaviour {
    public tk2dSprite[] decelerationSign;
    private int length;
    private int n;
    private int count = 0;
    private static Color color1 = new Color(1f, 1f, 1f, 1f);
    private static Color color2 = new Color(1f, 1f, 1f, 0.8f);
    private static Color color3 = new Color(1f, 1f, 1f, 0.5f);

	void Start () 
    {
        length = decelerationSign.Length;
        n = 0;
	}
	
	void Update () 
    {
        count += 1;
        if (count % 2 == 0)
        {
            SignTransparency(n);
            // Counting down from 0 wraps to length - 1, so with five sprites the lit order is 0,
            // 4, 3, 2, 1, 0.
            if (n > 0)
            {
                n--;
            }
            else
            {
                n = length - 1;
            }
        }
	}

    /// <summary>
    /// 标志透明度改变
    /// </summary>
    /// <param name="num"></param>
    void SignTransparency(int num)
    {
        // The top two indices wrap their trail to the start. With five sprites, num 4 dims sprites
        // 0 and 1, and num 3 dims sprites 4 and 0.
        if (num == length - 1)
        {
            decelerationSign[length - 1].color = color1;
            decelerationSign[0].color = color2;
            decelerationSign[1].color = color3;
        }
        else if (num == length - 2)
        {
            decelerationSign[num].color = color1;
            decelerationSign[length - 1].color = color2;
            decelerationSign[0].color = color3;
        }
        else
        {
            decelerationSign[num].color = color1;
            decelerationSign[num + 1].color = color2;
            decelerationSign[num + 2].color = color3;
        }
    }
}
