/*
 * Like a scene singleton, but reading Instance when none exists creates a new game object with T
 * attached and keeps it across scene loads. Its Awake registers the first copy and destroys the
 * game object of any later one.
 */
using UnityEngine;

public class SpawnMonoBehaviour<T> : CachedMonoBehaviour where T : MonoBehaviour
{
    static T instance;
    public static T Instance {
        get{
            if (instance == null) {
                var singletonGo = new GameObject( typeof( T ).ToString(), typeof( T ) );
                DontDestroyOnLoad( singletonGo );

                return singletonGo.GetComponent <T> ();  
            } else {
                return instance;
            }
        }
    }

    protected virtual void Awake ()
    {    
        if (instance != null) {
            Destroy( gameObject );
            return;
        }

        instance = cachedGameObject.GetComponent <T> ();
    }

    protected override void OnDestroy ()
    {
        base.OnDestroy();

        if ((Object)instance == this) {
            instance = null;
        }
    }
}
