/*
 * Test touch response: a touch pushes the rigidbody forward and plays a flop sound. It then starts
 * a coroutine that orbits this object around target on the world up axis.
 */
using UnityEngine;
using System.Collections;

public class TestTouchFish : MonoBehaviour
{
    public Transform target;

    public Rigidbody rigid;

    public float power;

    Collider col;

    bool onTouch;

    bool isRotate;

    void Awake()
    {
        col = GetComponent<Collider>();
    }

    void OnEnable()
    {
        onTouch = false;
    }

    public void OnTouch()
    {
        // Touches are ignored while an orbit is running.
        if (isRotate) return;

        StopRot();

        rigid.AddForce(Vector3.forward * power);

        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleUI>.Instance.flopClip);

        StartRot();
    }

    [ContextMenu("Stop Rot")]
    public void StopRot()
    {
        StopAllCoroutines();
    }

    [ContextMenu("ROt")]
    public void StartRot()
    {
        StartCoroutine(Rot());
    }

    IEnumerator Rot()
    {
        // The integer overload gives 20 to 44 degrees per second. The rate drops by one per second
        // of game time, so a start of 30 orbits for about 30 seconds while slowing.
        float angle = Random.Range(20, 45);

        isRotate = true;

        while (true)
        {
            transform.RotateAround(target.position, Vector3.up, angle * Time.deltaTime);

            angle -= Time.deltaTime;

            if (angle < 0) break;
            yield return null;
        }

        isRotate = false;
    }
}
