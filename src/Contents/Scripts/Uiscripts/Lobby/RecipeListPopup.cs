/*
 * Popup listing the bait recipes of one area, along with the player's flour and fishmeal. Both
 * Create methods load the prefab in a coroutine, attach it under the current UI root and call the
 * matching Init overload. Init builds one list item per bait, publishes the static instance,
 * stores the area, hides the buy-flour button when needed and opens the popup. Buying flour passes
 * SetMaterial back as a callback so the material counts can refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RecipeListPopup : PopupUI {

    public UILabel AreaNumLb;
    public DetailBaitMatListItem myFlourItem;
    public DetailBaitMatListItem myFishmealItem;
    public UITable table;
    public GameObject recipeListItemPrefab;
    public TutorialProcess tutorial;
    public GameObject buyFlour;

    static RecipeListPopup instance;
    /// <summary>
    /// Full area id. Integer division by 100 gives the number shown and the id used by the material
    /// items; for example, 305 gives 3.
    /// </summary>
    uint _areaID;
    public static RecipeListPopup Instance { get { return instance; } }

    /// <summary>
    /// Holds the created list items in bait order. GetRecipe indexes into it.
    /// </summary>
    List<GameObject> lists = new List<GameObject>();

    #region Create
    public static void Create(int dp, uint area_id)
    {
        CoroutineManager.Instance.SetCoroutine(Load(dp, area_id));
    }

    public static void CreateWithTargetPanel(UIPanel target_panel, int depth_diff, uint area_id)
    {
        CoroutineManager.Instance.SetCoroutine(Load(target_panel, depth_diff, area_id));
    }

    static IEnumerator Load(int dp, uint area_id)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "RecipeListPopup");
        // Waits until the asset bundle request finishes before using ar.asset.
        yield return ar;
        GameObject prefab = ar.asset as GameObject;
        GameObject go = NGUITools.AddChild(UIManager.Instance.currentUIRoot, prefab);
        RecipeListPopup recipeListPopup = go.GetComponent<RecipeListPopup>();
        recipeListPopup.Init(dp, area_id);
    }
    static IEnumerator Load(UIPanel target_panel, int depth_diff, uint area_id)
    {
        AssetBundleRequest ar = AssetManager.LoadPrefabAsync("uiprefab", "RecipeListPopup");
        yield return ar;
        GameObject prefab = ar.asset as GameObject;
        GameObject go = NGUITools.AddChild(UIManager.Instance.currentUIRoot, prefab);
        RecipeListPopup recipeListPopup = go.GetComponent<RecipeListPopup>();
        recipeListPopup.Init(target_panel, depth_diff, area_id);
    }
    #endregion

    void Init(int depth, uint area_id)
    {
        List<ServerBaitData> areabaits = GameManager.Instance.GetBaitDataByAreaID(area_id);

        // Each bait gets one child under the table, named from its 1-based position.
        lists.Clear();
        for (int i = 0; i < areabaits.Count; i++)
        {
            GameObject go = NGUITools.AddChild(table.gameObject, recipeListItemPrefab);
            RecipeListItem listItem = go.GetComponent<RecipeListItem>();
            listItem.SetBait(areabaits[i].baitID);
            go.name = GameObjectUtil.GetDecimalStringThree(i + 1);
            lists.Add(go);
        }

        // instance and _areaID are set before UpdateBuyFlour, which looks up flour data by
        // _areaID.
        instance = this;
        this._areaID = area_id;
        UpdateBuyFlour();
        Open(depth);

        // Integer division: area 512 shows "5".
        AreaNumLb.text = (_areaID / 100).ToString();
        // Asks the table to lay out the items just added.
        table.repositionNow = true;
    }

    void Init(UIPanel target_panel, int depth_diff, uint area_id)
    {
        List<ServerBaitData> areabaits = GameManager.Instance.GetBaitDataByAreaID(area_id);

        lists.Clear();
        for (int i = 0; i < areabaits.Count; i++)
        {
            GameObject go = NGUITools.AddChild(table.gameObject, recipeListItemPrefab);
            RecipeListItem listItem = go.GetComponent<RecipeListItem>();
            listItem.SetBait(areabaits[i].baitID);
            go.name = GameObjectUtil.GetDecimalStringThree(i + 1);
            lists.Add(go);
        }

        instance = this;
        this._areaID = area_id;
        UpdateBuyFlour();
        Open(target_panel, depth_diff);

        AreaNumLb.text = (_areaID / 100).ToString();
        // Only this Init overload fills the flour and fishmeal items when the popup opens.
        SetMaterial();
        table.repositionNow = true;
    }

    void Awake()
    {
        if (TutorialProcess.state == TutorialProcess.TutoState.Chain)
        {
            tutorial.StartTutorial();
        }
    }

    private void UpdateBuyFlour()
    {
        ServerFlourData flourdata = GameManager.Instance.GetFlourDataByAreaID(_areaID);
        // Hides the button when the flour belongs to an area beyond the current stage. For
        // example, flour area 201 with stage 105 hides it. Nothing here turns it back on.
        if( flourdata.areaID > StageManager.Instance.currentStageNumber )
        {
            buyFlour.SetActive(false);
        }
    }

    public GameObject GetRecipe(int idx)
    {
        // idx is zero-based. Outside 0..Count-1, the List indexer throws
        // ArgumentOutOfRangeException.
        return lists[idx];
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        lists.Clear();
        instance = null;
    }

    public void SetMaterial()
    {
        // The item display uses the shortened area number, while the counts are looked up by the
        // full _areaID.
        uint bigareaID = _areaID / 100;
        myFlourItem.SetFlour(bigareaID, Inventory.Instance.GetFlourCountByAreaID(_areaID));
        myFishmealItem.SetFishmeal(bigareaID, Inventory.Instance.GetFishmealCountByAreaID(_areaID));
    }

    public void OnBuyFlourBtn()
    {
        ServerFlourData flourdata = GameManager.Instance.GetFlourDataByAreaID(_areaID);
        // SetMaterial is passed as the buy popup's callback.
        FlourBuyPopup.Create(flourdata.flourID, SetMaterial);
    }
}
