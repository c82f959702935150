/*
 * Fills a test aquarium on Awake. For each id in fishids it creates a parent object under one
 * shared container, instantiates that fish's prefab from the area 1 bundle as a child and readies
 * its materials. It then adds a FishInAquarium placed at a random tank point with a random yaw.
 */
using UnityEngine;

public class AquaTest : MonoBehaviour
{
    public uint[] fishids;

    public FishTank fishTank;

    void Awake()
    {
        GameObject fishes = new GameObject("FishInAquarium");

        for (int i = 0; i < fishids.Length; i++)
        {
            GameObject obj = new GameObject("fish" + fishids[i]);
            obj.transform.SetParent(fishes.transform);

            string prefixname = "fishprefab_a1";
            string sizeprefix = "fish_" + fishids[i].GetDecimalStringThree();
            GameObject prefab = AssetManager.LoadPrefab(prefixname, sizeprefix, "Assets/Contents/Prefab/Fish/Area1/" + sizeprefix + ".prefab");

            GameObject child = NGUITools.AddChild(obj, prefab);
            child.transform.localRotation = Quaternion.Euler(0, -90.0f, 0);

            FishMaterialInfo fishinfo = child.GetComponent<FishMaterialInfo>();
            fishinfo.SetReady(fishids[i], 1);
            fishinfo.SetLitMaterial(true, 1, false);

            FishInAquarium fish = obj.AddComponent<FishInAquarium>();
            fish.cachedTransform.localPosition = fishTank.GetRandomPoint();
            fish.cachedTransform.localRotation = Quaternion.Euler(0, Random.Range(-90.0f, 90.0f), 0);

            // NGUITools.SetLayer applies layer 11 to the parent and all its children.
            NGUITools.SetLayer(obj, 11);
        }
    }
}
