/*
 * Cycles an Image through Colors, one step every timer seconds, and replays an Animation after
 * random waits of 5 to 29 seconds. Two independent countdowns in Update drive both.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorChanger : MonoBehaviour
{
    public Color[] Colors;
    public int timer;
    private float colorTimer;
    public Animation animation;
    public Image image;
    private int colorIndex;
    private float animationTimer;

    private void Update()
    {
        colorTimer -= Time.deltaTime;
        if(colorTimer < 0f)
        {
            colorTimer = timer;
            // colorTimer starts at 0, so the first frame already switches, to Colors[1]. The index
            // wraps to 0 after the last color.
            if (++colorIndex >= Colors.Length)
            {
                colorIndex = 0;
            }
            image.color = Colors[colorIndex];
        }

        animationTimer -= Time.deltaTime;
        if(animationTimer < 0f)
        {
            animationTimer = UnityEngine.Random.Range(5, 30);
            animation.Play();
        }
    }
}
