/*
 * Registers the first awakened T as Instance and destroys the game object of any later copy.
 * Instance stays null until one wakes and is cleared when that one is destroyed.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : CachedMonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance {
        get {
            return instance;
        }
    }

    protected virtual void Awake ()
    {    
        if (instance != null) {
			Destroy( gameObject );
            return;
        }

		instance = gameObject.GetComponent<T> ();
    }

    protected override void OnDestroy ()
    {
        base.OnDestroy();

        if (instance == this) {
            instance = null;
        }
    }
}
