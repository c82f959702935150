using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

/// <summary>
/// Aquarium fish loop: idle for 2 to 4 seconds, turn toward a random tank point, swim for 1 to 3
/// seconds, then idle again.
/// </summary>
public class FishInAquarium : CachedMonoBehaviour
{

    public Animator fishAnimator { get; set; }
    public float turnMinSpeed;
    public float turnMaxSpeed;
    public float maxSpeed;
    public float minSpeed;

    //임시 속도. 최소에서 맥스까지 보간 되어 움직임
    float speed;

    //Look Rotation 보간되는 시간
    float turnDTime = 0f;

    //회전시 필요한 값
    Vector3 destination;
    float turnSpeed;
    bool changeDir = false;

    void Awake()
    {
        fishAnimator = GetComponentInChildren<Animator>(true);
        // These values always overwrite whatever the inspector set.
        maxSpeed = 0.03f;
        minSpeed = 0.01f;

        turnMaxSpeed = 0.03f;
        turnMinSpeed = 0.01f;
    }

    void OnEnable()
    {
        SetIdle();
    }

    void OnDisable()
    {
        fishAnimator.SetBool("IsDisable", true);
        // Stopping the pending ChangeState coroutine and SetIdle invoke means re-enabling always
        // restarts the cycle from OnEnable.
        StopAllCoroutines();
        CancelInvoke();
    }

    IEnumerator ChangeState()
    {
        // Integer Range excludes 5, so the wait is 2, 3 or 4 seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(2,5));
        fishAnimator.SetBool("IsChangeDir", true);
    }

    [ContextMenu("Cdir")]
    public void ChangeDirection()
    {
        turnDTime = 0.0f;
        changeDir = true;

        destination = SingletonMonoBehaviour<FishTank>.Instance.GetRandomPoint();

        speed = maxSpeed;
        turnSpeed = UnityEngine.Random.Range(turnMinSpeed, turnMaxSpeed);
    }

    void SetIdle()
    {
        changeDir = false;
        speed = minSpeed;
        if (gameObject.activeSelf)
            StartCoroutine(ChangeState());

        fishAnimator.SetBool("IsMove", false);
    }

    void Update()
    {
        if (changeDir)
        {
            
            //보간을 통해 꺾어지는건 표현되었다만, 각 모션하나가 한번의 전환을 이루고 있지 않다.
            //예를 들어, 원을 그리며 방향전환 되어야 한다면 지금은 변환 모션을 on-off 하지 않고 딱한번 플레이 해서 
            //모션이 갑자기 바뀌는 것 처럼 보일 수 있다는 것을 의미함.
          var fw =  Vector3.RotateTowards(cachedTransform.forward, destination - cachedTransform.position, turnDTime, 0f);
            // turnDTime is the largest angle in radians that RotateTowards may turn per frame, and
            // it grows at turnSpeed per second.
            turnDTime += Time.deltaTime * turnSpeed;
            cachedTransform.rotation = Quaternion.LookRotation(fw);
          
            // The turn ends once turnDTime passes 1 or the fish is within 1 unit of the
            // destination.
            if (turnDTime > 1.0f || (destination - cachedTransform.position).sqrMagnitude < 1f)
            {
                changeDir = false;
                fishAnimator.SetBool("IsMove", true);
                speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
                Invoke("SetIdle", Random.Range(1.0f, 3.0f));
            }
        }

        // speed is a distance per frame and is not scaled by deltaTime.
        cachedTransform.Translate(Vector3.forward * speed);
    }


}
