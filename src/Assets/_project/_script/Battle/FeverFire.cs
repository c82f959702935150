/*
 * Init converts two world positions to local tween endpoints and leaves the object at the start.
 * When the tween ends, it plays a sound and adds spot damage.
 */
using UnityEngine;

public class FeverFire : MonoBehaviour
{
    public UIPlayTween player;
    public TweenPosition posTween;

    public void Init(Vector3 from, Vector3 to)
    {
        transform.position = to;
        posTween.to = transform.localPosition;
        transform.position = from;
        posTween.from = transform.localPosition;

        player.Play(true);
    }

    public void OnEnd()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(BattleUI.Instance.spotDmgClip);
        Battle.Instance.fd.AddSpotDamage();
    }
}
