// Stand-in for spine-unity's (3.5 and before, global namespace) SkeletonAnimation: it only keeps the name of the animation it plays.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
    [SerializeField]
    string animationName;

    public string AnimationName
    {
        get { return animationName; }
        set { animationName = value; }
    }
}
