/*
 * Turns an upward swipe on this collider into a cast. Awake fixes the required flick distance as a
 * fraction of screen height. A press records the pointer position, and the release measures
 * vertical travel. A long enough upward swipe must pass the equipment, energy and endurance
 * checks; the battle then switches to casting and the collider is disabled until Init enables it
 * for the next cast.
 */
using UnityEngine;
using System;

public class BowController : SingletonMonoBehaviour<BowController>
{
    /// <summary>
    /// Fraction of screen height that an upward swipe must cover. It is read once in Awake, so
    /// later changes have no effect.
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float flickAmount;
    bool _isPress;
    bool _isFlick;
    float realFlickAmount;
    Vector2 pressPosition;
    Vector2 releasePosition;
    BoxCollider coll;

    public bool BowPressed { get { return _isPress; } }

    protected override void Awake()
    {
        base.Awake();
        // With a 1920-pixel screen and flickAmount 0.1, a swipe must rise 192 pixels.
        realFlickAmount = Screen.height * flickAmount;
        coll = GetComponent<BoxCollider>();
        Init();
    }


    public void Init()
    {
        _isPress = false;
        _isFlick = false;
        coll.enabled = true;
    }

    void OnPress(bool isPress)
    {
        if (isPress)
        {
            _isPress = true;
            pressPosition = Input.mousePosition;
        }
        else if (_isPress)
        {
            // A release without a recorded press is ignored.
            _isPress = false;
            _isFlick = false;
            releasePosition = Input.mousePosition;
            // A positive value means the pointer moved up in screen coordinates; downward or short
            // swipes fall through to Init.
            float flickCheck = releasePosition.y - pressPosition.y;
            if (flickCheck > 0)
            {
                if (flickCheck >= realFlickAmount)
                {
                    _isFlick = true;
                }
            }

            if (_isFlick)
            {

                _isFlick = false;
                        //장비 체크 (Equipment Check)
                        if(Singleton<UserData>.Instance.equipLureIdx < 0)
                        {
                            SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("lurenotequipped"));
                            return;
                        }

                        //에너지 체크 (Energy Check)
                        if (GameManager.gameMode == GameMode.VILLAGE || GameManager.gameMode == GameMode.CONTEST)
                        {
                            if (StageManager.Instance.castingEnergy > UserData.Instance.Energy)
                            {
                                Shop.ShowAskEnergyShopPopup();
                                return;
                            }

                            if (UserData.Instance.checkEquipmentEndurance == false)
                            {
                                SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("needrepair"));
                                return;
                            }
                        }
                        else if(GameManager.gameMode== GameMode.PVP || GameManager.gameMode == GameMode.GUILD || GameManager.gameMode == GameMode.BOSS)
                        {
                        	if (UserData.Instance.checkEquipmentEndurance == false)
                            {
                                SingletonMonoBehaviour<ToastManager>.Instance.SetToast(Localization.Get("needrepair"));
                                return;
                            }
                        }
                // Gyro control is turned off, the state is set to CASTING and normal time scale is
                // restored before the UI starts the cast. The collider then stays disabled until
                // Init runs.
                Battle.Instance.rodController.OnGyro = false;
                        Battle.Instance.battleState = Battle.BattleState.CASTING;
                        Time.timeScale = 1f;
                        BattleUI.Instance.OnCast();
                        coll.enabled = false;
            }
                
            else
            {
                Init();
            }
        }
    }
}
