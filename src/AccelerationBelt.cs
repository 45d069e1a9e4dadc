/*
 * Animates a row of sprites as a light running forward. Every second frame one sprite is set fully
 * opaque, and the two sprites before it (wrapping around the array) are set to 0.8 and 0.5 alpha.
 * The lit index then advances and wraps back to zero.
 */
using UnityEngine;

public class AccelerationBelt : MonoBehaviour {
    public tk2dSprite[] accelerationSgin;
    private int length;
    private int n;
    private int count = 0;
    private static Color color1 = new Color(1f, 1f, 1f, 1f);
    private static Color color2 = new Color(1f, 1f, 1f, 0.8f);
    private static Color color3 = new Color(1f, 1f, 1f, 0.5f);

	void Start () 
    {
        length = accelerationSgin.Length;
        n=0;
	}
	
	void Update () 
    {
        count += 1;
        // The light steps only on even frame counts, so it moves once every two frames.
        if (count % 2 == 0)
        {
            SignTransparency(n);
            if (n < length - 1)
            {
                n++;
            }
            else
            {
                n = 0;
            }
        }
	}

    /// <summary>
    /// 标志透明度改变
    /// </summary>
    /// <param name="num"></param>
    void SignTransparency(int num)
    {
        // Indices 0 and 1 wrap their trail to the end of the array. With five sprites, num 0
        // lights sprite 0 and dims sprites 4 and 3, and num 1 lights sprite 1 and dims sprites 0
        // and 4. A sprite that leaves the trail keeps 0.5 alpha.
        if (num == 0)
        {
            accelerationSgin[num].color = color1;
            accelerationSgin[length - 1].color = color2;
            accelerationSgin[length - 2].color = color3;
        }
        else if (num == 1)
        {
            accelerationSgin[num].color = color1;
            accelerationSgin[0].color = color2;
            accelerationSgin[length - 1].color = color3;
        }
        else
        {
            accelerationSgin[num].color = color1;
            accelerationSgin[num - 1].color = color2;
            accelerationSgin[num - 2].color = color3;
        }
    }
}
