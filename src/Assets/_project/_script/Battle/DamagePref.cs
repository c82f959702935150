/*
 * Places a damage number at a local position, sets its tween to rise by moveGap from there, and
 * shows it; OnDamageEnd hides it again.
 */
using UnityEngine;

public class DamagePref : MonoBehaviour
{
    public UILabel damageLabel;
    public TweenPosition tp;

    public float moveGap;

    public void SetTweenPosition(Vector3 pos, string value)
    {
        transform.localPosition = pos;
        pos = transform.localPosition;
        tp.from = pos;
        pos.y += moveGap;
        tp.to = pos;

        damageLabel.text = value;

        gameObject.SetActive(true);
    }

    public void OnDamageEnd()
    {
        gameObject.SetActive(false);
    }
}
