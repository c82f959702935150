/*
 * Keeps two pools of damage popups: normal ones built from prefab index 0 and criticals from index
 * 1. Each show call takes an object from its pool and configures it. ClearAll clears both pools,
 * and both are destroyed with this component.
 */
using UnityEngine;

public class DamagePool : SingletonMonoBehaviour<DamagePool>
{
    public Transform elementRoot;
    public Transform criticalRoot;

    public Pool damages;
    public Pool criticals;

    public AssetLoadInfoList damagePrefs;

    protected override void Awake()
    {
        base.Awake();

        damages.Init(elementRoot.gameObject, damagePrefs.LoadPrefab(0));

        criticals.Init(criticalRoot.gameObject, damagePrefs.LoadPrefab(1));
    }

    public void ShowDamage(Vector3 pos, string value)
    {
        damages.GetGameObject().GetComponent<DamagePref>().SetTweenPosition(pos, value);
    }

    public void ShowCritical(string value)
    {
        criticals.GetGameObject().GetComponent<CriticalPref>().Init(value);
    }

    public void ClearAll()
    {
        damages.AllClear();
        criticals.AllClear();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        damages.Destroy();
        criticals.Destroy();
    }
}
