/*
 * Plays background music through one AudioSource on this persistent singleton, and one-shot
 * effects through NGUITools. Each is gated by the user's music or effect setting. Init must run
 * before the repair and currency sounds are played, since it loads their clips from the sound
 * bundle.
 */
using UnityEngine;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    public AudioClip titlesnd;
    private AudioSource audioSource;

    private AudioClip repairClip;
    private AudioClip getCurrencyClip;
    private AudioClip useCurrencyClip;

    protected override void Awake()
    {
        base.Awake();
        // Keeps the object and its AudioSource alive across scene loads.
        DontDestroyOnLoad(cachedGameObject);
        audioSource = GetComponent<AudioSource>();
    }

    public void PlayTitleBg()
    {
        PlayBg(titlesnd);
    }

    public void Init()
    {
        repairClip = AssetManager.LoadBundle<AudioClip>("sound", "221", "Assets/Contents/Prefab/Sound/221.wav");
        getCurrencyClip = AssetManager.LoadBundle<AudioClip>("sound", "232", "Assets/Contents/Prefab/Sound/232.wav");
        useCurrencyClip = AssetManager.LoadBundle<AudioClip>("sound", "233", "Assets/Contents/Prefab/Sound/233.wav");
    }

    public void PlayBg(AudioClip clip = null)
    {
        if (!ConfigUI.BackMusic) return;

        // In battle, a null clip hands playback to the map's environment sounds. A given clip
        // stops those sounds and plays without changing the loop setting.
        if (SingletonMonoBehaviour<UIManager>.Instance.onBattle)
        {
            if (clip == null)
            {
                SingletonMonoBehaviour<BattleMap>.Instance.mapSetter.PlayEnv();
            }
            else
            {
                SingletonMonoBehaviour<BattleMap>.Instance.mapSetter.StopAllEnv();

                audioSource.clip = clip;
                audioSource.Play();
            }
        }
        else
        {
            // Outside battle, a null clip means the current clip. Playback restarts only if
            // nothing is playing or the clip differs, and it always loops.
            if (clip == null) clip = audioSource.clip;

            // 이미 플레이 중인 오디오 클립이면 중첩 재생을 안함.
            if (audioSource.isPlaying && audioSource.clip.Equals(clip))
                return;

            audioSource.clip = clip;
            audioSource.loop = true;
            audioSource.Play();
        }
    }

    public void StopBg()
    {
        audioSource.Stop();
    }

    public void PlayRepair()
    {
        if (!ConfigUI.Effect) return;

        NGUITools.PlaySound(repairClip);
    }

    public void PlayGetCurrency()
    {
        if (!ConfigUI.Effect) return;

        NGUITools.PlaySound(getCurrencyClip);
    }

    public void PlayUseCurrency()
    {
        if (!ConfigUI.Effect) return;

        NGUITools.PlaySound(useCurrencyClip);
    }
    
    public void PlayEffect(AudioClip clip)
    {
        if (!ConfigUI.Effect) return;

        NGUITools.PlaySound(clip);
    }
}
