/*
 * Pools fever-plus effects built from prefab index 0 under elementRoot. ShowElement takes one from
 * the pool and starts it, ClearAll empties the pool, and the pool is destroyed with this
 * component.
 */
using UnityEngine;

public class FeverPlusPool : SingletonMonoBehaviour<FeverPlusPool>
{
    public Transform elementRoot;
    
    public Pool elements;

    public AssetLoadInfoList elementPrefs;

    protected override void Awake()
    {
        base.Awake();

        elements.Init(elementRoot.gameObject, elementPrefs.LoadPrefab(0));
    }

    public void ShowElement()
    {
        elements.GetGameObject().GetComponent<FeverPlus>().Init();
    }

    public void ClearAll()
    {
        elements.AllClear();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        elements.Destroy();
    }
}
