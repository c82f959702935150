/*
 * Displays a help page that, for the play scene type, blocks touches on the top user bar while
 * shown, and records in PlayerPrefs that the page was seen, e.g. key "helppage_0" for PLAY_SCENE.
 */
using UnityEngine;


public enum HelpPageIDs
{
    PLAY_SCENE, INVETORY_DETAIL,
}

public class HelpPage : MonoBehaviour {

    public  HelpPageIDs pagetype;
    private bool _backEnable;
    void OnEnable()
    {
        if (pagetype == HelpPageIDs.PLAY_SCENE)
        {
            if (SingletonMonoBehaviour<TopUserInfo>.Instance != null)
                SingletonMonoBehaviour<TopUserInfo>.Instance.TouchBlock = true;
        }
        else if (pagetype == HelpPageIDs.INVETORY_DETAIL)
        {
        }
        PlayerPrefs.SetInt("helppage_" + (int)pagetype, 1);
    }

    void OnDisable()
    {
        // Clears the block for every page type, not only the one that set it.
        if (SingletonMonoBehaviour<TopUserInfo>.Instance != null)
            SingletonMonoBehaviour<TopUserInfo>.Instance.TouchBlock = false;
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Back is ignored until OnBackEnable is called, so each Init starts the page locked.
    /// </summary>
    public void Init()
    {
        _backEnable = false;
        gameObject.SetActive(true);
    }
    
    public void OnBackEnable()
    {
        _backEnable = true;
    }
    
    public void OnBackBtn()
    {
        if (!_backEnable)
        {
            return;
        }
        
        if (pagetype == HelpPageIDs.PLAY_SCENE && SingletonMonoBehaviour<TopUserInfo>.Instance != null)
            SingletonMonoBehaviour<TopUserInfo>.Instance.TouchBlock = false;
        gameObject.SetActive(false);
    }
    
 
}
