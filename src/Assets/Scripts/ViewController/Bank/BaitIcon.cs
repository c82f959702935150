/*
 * Spawns a bait icon prefab chosen by icon id under a parent. It then raises the depth of every
 * child widget, inactive ones included, by adddepth and shows the numeric id.
 */
using UnityEngine;

public class BaitIcon : MonoBehaviour {

	public UILabel idLb;

    /// <summary>
    /// This overload uses the parent's own layer.
    /// </summary>
    public static void Create(GameObject parent, byte iconid, uint id, int adddepth) { Create(parent, iconid, id, adddepth, parent.layer); }
    public static void Create(GameObject parent, byte iconid, uint id, int adddepth, int layer)
    {
        GameObject listPrefab = AssetManager.LoadPrefab("uiprefab",
            "baiticon" + iconid,
            "Assets/Contents/Prefab/Lobby/baiticon" + iconid +".prefab");
        GameObject go = NGUITools.AddChild(parent, listPrefab);
        // Applies the layer to the new object and its children.
        NGUITools.SetLayer(go, layer);

        go.GetComponent<BaitIcon>().Init(id, adddepth);
    }
    void Init(uint id, int adddepth)
    {
        foreach(UIWidget widget in GetComponentsInChildren<UIWidget>(true))
        {
            widget.depth+=adddepth;
        }
        idLb.text = id.ToString();
    }
}
