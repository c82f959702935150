using UnityEngine;

/// <summary>
/// Keeps a pool of SpotPlus markers. Awake fills it from the first prefab in its asset list,
/// ShowElement takes a marker and starts its flight, and ClearAll or destruction releases them.
/// </summary>
public class SpotPlusPool : SingletonMonoBehaviour<SpotPlusPool>
{
    public Transform elementRoot;
    public Pool elements;
    public AssetLoadInfoList elementPrefs;

    protected override void Awake()
    {
        base.Awake();

        elements.Init(elementRoot.gameObject, elementPrefs.LoadPrefab(0));
    }

    public void ShowElement(Vector3 from, Vector3 to)
    {
        GameObject go = elements.GetGameObject();

        SpotPlus element = go.GetComponent<SpotPlus>();

        element.Init(from, to);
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
