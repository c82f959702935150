/*
 * Persistent object that runs coroutines for code with no MonoBehaviour of its own, such as static
 * methods.
 */
using UnityEngine;

public class CoroutineManager : SingletonMonoBehaviour<CoroutineManager>
{
    protected override void Awake()
    {
        base.Awake();

        DontDestroyOnLoad(gameObject);
    }

    public void SetCoroutine(System.Collections.IEnumerator en)
    {
        StartCoroutine(en);
    }
}
