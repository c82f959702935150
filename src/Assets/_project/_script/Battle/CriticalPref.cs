/*
 * Writes the same damage text into every label and plays the tween.
 */
using UnityEngine;

public class CriticalPref : MonoBehaviour
{
    public UILabel[] dmgs;
    public UIPlayTween player;

    public void Init(string dms)
    {
        for (int i = 0; i < dmgs.Length; ++i)
            dmgs[i].text = dms;

        player.Play(true);
    }
}
