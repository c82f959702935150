/*
 * Plays its tween; when the tween ends, it refreshes the fever gauge and plays the spot-damage
 * sound.
 */
using UnityEngine;

public class FeverPlus : MonoBehaviour
{
    public UIPlayTween player;
    public TweenPosition posTween;

    
    public void Init()
    {
        player.Play(true);
    }

    public void OnEnd()
    {
        BattleUI.Instance.feverGauge.UpdateFeverGauge();
        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(BattleUI.Instance.spotDmgClip);
    }
}
