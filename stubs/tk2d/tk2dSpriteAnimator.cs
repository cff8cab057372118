// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays a named clip. Nothing animates; the clip
// name is kept in currentClip.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    public string currentClip;

    public void Play(string clipName)
    {
        currentClip = clipName;
    }
}
