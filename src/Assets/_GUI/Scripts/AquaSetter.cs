/*
 * Switches background music while this object is active: its own clip on enable, and back to the
 * main menu clip on disable, but only when the UI manager reports the lobby.
 */
using UnityEngine;

public class AquaSetter : MonoBehaviour
{
    public AudioClip bgm;

    void OnEnable()
    {
        if (SingletonMonoBehaviour<SoundManager>.Instance != null)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBg(bgm);
        }
    }

    void OnDisable()
    {
        if (SingletonMonoBehaviour<SoundManager>.Instance != null && SingletonMonoBehaviour<UIManager>.Instance.onLobby)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlayBg(MainMenuUI.Instance.bgm);
        }
    }
}
