/*
 * Poses and moves the fishing rod. While the battle's game is started, LateUpdate copies the
 * camera's rotation to the rod parent and shakes the rod while the reel is held. While the gyro is
 * on, it tilts the rod by the device rotation rate, clamped to about 17 degrees each way.
 * StartBattle eases the rod into a fixed battle pose, and EndBattle resets it and turns the gyro
 * back on. SetRodParent must run before PlayReelReleaseEffect, because only it sets rodTimeSetter.
 */
using UnityEngine;
using System.Collections;

public class RodController : CachedMonoBehaviour
{
    public Transform rodParent;
    public Transform endOfRod;
    public Animator reelAnimator;
    private TweenPosition rodShaker;
    private Battle battle;
    private bool _onGyro;
    /// <summary>
    /// Also switches the device gyro on or off. Turning it off puts the rod back at the identity
    /// rotation.
    /// </summary>
    public bool OnGyro{ set
        {
            _onGyro = value;
            Input.gyro.enabled = value;
            if(!_onGyro)
                cachedTransform.localRotation = Quaternion.identity;
        }}
    public bool Shake{ set
        {
            // Turning shake off resets the tween and disables it, so the rod rests at the tween's
            // start position. LateUpdate sets this every frame while the game runs.
            if(value)
                rodShaker.PlayForward();
            else
            {
                rodShaker.ResetToBeginning();
                rodShaker.enabled = false;
            }
        }}

    private TimeSetter rodTimeSetter;
    
    void Awake(){
        rodShaker = gameObject.GetComponent<TweenPosition> ();
    }

    void Start()
    {
        // Cached in Start. LateUpdate reads it every frame.
        battle = SingletonMonoBehaviour<Battle>.Instance;
    }

    void OnEnable()
    {
        Shake = false;
    }

    public void SetRodParent(Transform parent)
    {
        rodParent = parent;
        rodTimeSetter = rodParent.GetComponent<TimeSetter>();
    }

    public void Casting()
    {
        battle.OnFire();
    }

    public void PlayRodCastingEffect()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect( SingletonMonoBehaviour<BattleUI>.Instance.throwClip);
    }

    public void PlayReelReleaseEffect()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlayEffect(SingletonMonoBehaviour<BattleUI>.Instance.reelController.reelReleaseClip);
        rodTimeSetter.ResetToBeginning();
        rodTimeSetter.PlayForward();
    }

    public void StartBattle()
    {
        StartCoroutine(SetBattleRotation());
    }

    public void EndBattle()
    {
        cachedTransform.localRotation = Quaternion.identity;
        OnGyro = true;
    }

    /// <summary>
    /// dtime grows by three times the frame time, so the blend to -30 pitch and 33 roll takes about
    /// a third of a second. At 60 fps it grows 0.05 per frame, which takes about 21 frames.
    /// </summary>
    IEnumerator SetBattleRotation()
    {
        float dtime = 0.0f;
        Quaternion rot = cachedTransform.localRotation;
        Vector3 euler = rot.eulerAngles;
        float cz = euler.z;
        float pz = cachedTransform.localRotation.eulerAngles.x;

        while (true)
        {
            float az = Mathf.Lerp(cz, 33.0f, dtime);
            float ax = Mathf.Lerp(pz, -30.0f, dtime);
            
            cachedTransform.localRotation = Quaternion.Euler(ax, 0.0f, az);
            
            // The check comes after the rotation is applied, so the last frame sets the final
            // pose, with Lerp clamping t to 1, before the loop ends.
            if(dtime > 1.0f)
            {
                break;
            }

            dtime += Time.deltaTime * 3.0f;
            
            yield return null;
        }
    }

    void LateUpdate()
    {
        if (battle.startGame)
        {
            rodParent.localRotation = Quaternion.Euler(SingletonMonoBehaviour<CameraMovement>.Instance.cachedTransform.localRotation.eulerAngles);

            Shake = SingletonMonoBehaviour<BattleUI>.Instance.reelController.OnPressReel;
        }
        
        if (_onGyro)
        {
            // eulerAngles gives 0 to 360 degrees, so values above 180 stand for negative tilts.
            // For example, x=300 is clamped to 343 (that is, -17 degrees) and x=40 is clamped to
            // 17.
            Vector3 eu = cachedTransform.localRotation.eulerAngles;
            
            {
                Vector3 r = Input.gyro.rotationRate;
                
                // The gyro's x rate changes pitch and its y rate changes roll, once per frame.
                eu.x -= r.x;
                eu.z -= r.y;
                
                if (180.0f < eu.x)
                {
                    if (eu.x < 343.0f)
                    {
                        eu.x = 343.0f;
                    }
                    
                }
                else if (17.0f < eu.x)
                {
                    eu.x = 17.0f;
                }
                
                if (180.0f < eu.z)
                {
                    if (eu.z < 343.0f)
                    {
                        eu.z = 343.0f;
                    }
                    
                }
                else if (17.0f < eu.z)
                {
                    eu.z = 17.0f;
                }
                
                cachedTransform.localRotation = Quaternion.Euler(eu);
            }
        }
    }   

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Going through the setter also turns the device gyro off.
        OnGyro = false;
    }
    
}
