/*
 * Shows one mail attachment as an icon and opens the matching detail popup when the icon is
 * tapped. SetItem keeps the item and sets the received mark. It then switches on the item's sort
 * ID to choose an atlas and a sprite. For some kinds it also fills a license badge and a grade
 * sprite from server data that GameManager looks up by item ID. OnDetailBtn reads the stored item,
 * so SetItem must run first. Empty swaps the placeholder for the occupied container, and SetItem
 * only switches on the parts each kind needs.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using KeepAspectRatio = UIWidget.AspectRatioSource;
using GearsDB = MailUI.ItemData;

public class ItemIconInMail : MonoBehaviour
{
    public GameObject licenseinfo;
    public UISprite license;
    public UILabel licenseLb;
    public UISprite icon;
    public UISprite grade;
    public GameObject empty;
    public GameObject occur;
    public GameObject receiveMark;

    /// <summary>
    /// Last item passed to SetItem; OnDetailBtn reads its sort ID to choose a popup.
    /// </summary>
    private GearsDB _item;
    /// <summary>
    /// Every recipe uses this one sprite, whatever its item ID.
    /// </summary>
    public static readonly string RecipeIcon = "ico_recipebook";

    /// <summary>
    /// Write-only; both objects are set on each assignment, so exactly one of the placeholder and
    /// the occupied container is active.
    /// </summary>
    public bool Empty
    {
        set
        {
            empty.SetActive(value);
            occur.SetActive(!value);
        }
    }

    /// <summary>
    /// Write-only; only toggles the received mark and leaves the rest of the slot unchanged.
    /// </summary>
    public bool Received
    {
        set
        {
            receiveMark.SetActive(value);
        }
    }

    public void SetItem(GearsDB item)
    {
        _item = item;
        // The received field is an int flag; only the value 1 counts as received, and any other
        // value hides the mark.
        Received = item.received == 1;

        // Most cases set icon.color themselves because the option ticket cases tint the sprite,
        // and a reused slot would otherwise keep that tint.
        switch ((SortID)item.sortID)
        {
            case SortID.ROD:
                licenseinfo.SetActive(true);
                grade.gameObject.SetActive(true);
                icon.gameObject.SetActive(true);

                icon.color = Color.white;
                icon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
                icon.spriteName = ServerRodData.Icon(item.itemID);
                // Free aspect is set before MakePixelPerfect so the sprite snaps to its native
                // width and height.
                icon.keepAspectRatio = KeepAspectRatio.Free;
                icon.MakePixelPerfect();

                ServerRodData rd = GameManager.Instance.GetRodDataByID(item.itemID);
                licenseLb.text = rd.licenseID.ToString();
                // licenseID is 1-based against the colour arrays: licenseID 3 reads index 2 of
                // both the top and bottom gradient arrays.
                license.gradientTop = UIManager.Instance.licenseTopColors[rd.licenseID - 1];
                license.gradientBottom = UIManager.Instance.licenseBtColors[rd.licenseID - 1];
                // The grade enum is cast to int and used directly as an index into the shared
                // grade sprite table.
                grade.spriteName = ListItem.gradeSprites[(int)rd.grade];
                break;
            case SortID.LINE:
                licenseinfo.SetActive(true);
                grade.gameObject.SetActive(true);
                icon.gameObject.SetActive(true);

                icon.color = Color.white;
                icon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
                icon.spriteName = ServerLineData.Icon(item.itemID);

                ServerLineData ld = GameManager.Instance.GetLineDataByID(item.itemID);
                licenseLb.text = ld.licenseID.ToString();
                license.gradientTop = UIManager.Instance.licenseTopColors[ld.licenseID - 1];
                license.gradientBottom = UIManager.Instance.licenseBtColors[ld.licenseID - 1];
                grade.spriteName = ListItem.gradeSprites[(int)ld.grade];
                icon.keepAspectRatio = KeepAspectRatio.Free;
                icon.MakePixelPerfect();
                break;
            // Lures get only the icon; the license badge and grade sprite are not touched.
            case SortID.LURE:
                icon.gameObject.SetActive(true);

                icon.color = Color.white;
                icon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
                icon.spriteName = ServerLureData.Icon(item.itemID);
                icon.keepAspectRatio = KeepAspectRatio.Free;
                icon.MakePixelPerfect();
                break;
            case SortID.BAIT:
                // A bait is drawn by BaitIcon inside the occupied container instead of through the
                // icon sprite.
                ServerBaitData d = GameManager.Instance.GetBaitDataByID(item.itemID);
                if (d != null)
                {
                    BaitIcon.Create(occur, d.iconID, d.baitID, 20, 5);
                }
                else
                {
                    // With no bait data, the occupied container is hidden and the slot looks
                    // empty, even though it holds an item.
                    Empty = true;
                }
                break;
            case SortID.FIBER:
                icon.gameObject.SetActive(true);

                icon.color = Color.white;
                icon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
                icon.spriteName = ServerFiberData.Icon(item.itemID);
                icon.keepAspectRatio = KeepAspectRatio.Free;
                icon.MakePixelPerfect();

                grade.gameObject.SetActive(true);
                ServerFiberData fd = GameManager.Instance.GetFiberDataByID(item.itemID);
                grade.spriteName = ListItem.gradeSprites[(int)fd.grade];
                break;
            // All option tickets share ticket sprites. MakePixelPerfect first gives the native
            // size. Then, with BasedOnWidth, setting width to 60 rescales the height to keep the
            // sprite's ratio.
            case SortID.OPTIONCHG:
                icon.gameObject.SetActive(true);
                icon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
                icon.spriteName = "tickets1";
                icon.color = Color.white;
                icon.MakePixelPerfect();
                icon.keepAspectRatio = KeepAspectRatio.BasedOnWidth;
                icon.width = 60;
                break;
            case SortID.OPTIONCNT:
                icon.gameObject.SetActive(true);
                icon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
                icon.spriteName = "tickets1";
                // Same sprite as OPTIONCHG; only the tint from UIManager tells the two tickets
                // apart.
                icon.color = UIManager.Instance.optionCountColor;
                icon.MakePixelPerfect();
                icon.keepAspectRatio = KeepAspectRatio.BasedOnWidth;
                icon.width = 60;
                break;
            case SortID.OPTIONUNDO:
                icon.gameObject.SetActive(true);
                icon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
                icon.spriteName = "tickets2";
                icon.color = UIManager.Instance.optionundoColor;
                icon.MakePixelPerfect();
                icon.keepAspectRatio = KeepAspectRatio.BasedOnWidth;
                icon.width = 60;
                break;
            case SortID.FISHMEAL:
                icon.gameObject.SetActive(true);

                icon.color = Color.white;
                icon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
                icon.spriteName = ServerFishmealData.Icon(item.itemID);
                icon.keepAspectRatio = KeepAspectRatio.Free;
                icon.MakePixelPerfect();

                ServerFishmealData md = GameManager.Instance.GetFishmealData(item.itemID);
                licenseinfo.SetActive(true);
                // Unsigned integer division turns the area ID into the badge number: areaID 305
                // gives 3, and the colours are read from index 2.
                licenseLb.text = (md.areaID / 100u).ToString();
                license.gradientTop = UIManager.Instance.licenseTopColors[md.areaID / 100u - 1u];
                license.gradientBottom = UIManager.Instance.licenseBtColors[md.areaID / 100u - 1u];
                break;
            case SortID.FLOUR:
                icon.gameObject.SetActive(true);

                icon.color = Color.white;
                icon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
                icon.spriteName = ServerFlourData.Icon(item.itemID);
                icon.keepAspectRatio = KeepAspectRatio.Free;
                icon.MakePixelPerfect();

                ServerFlourData fl = GameManager.Instance.GetFlourData(item.itemID);
                licenseinfo.SetActive(true);
                licenseLb.text = fl.licenseID.ToString();
                license.gradientTop = UIManager.Instance.licenseTopColors[fl.licenseID - 1];
                license.gradientBottom = UIManager.Instance.licenseBtColors[fl.licenseID - 1];
                break;
            case SortID.RECIPE:   // 레시피 아이콘
                icon.gameObject.SetActive(true);

                icon.color = Color.white;
                icon.atlas = AssetManager.LoadPrefab("uiatlas", "Ico_gearsAtlas", "Assets/Contents/Atlas/Ico_gearsAtlas.prefab").GetComponent<UIAtlas>();
                icon.spriteName = RecipeIcon;
                icon.keepAspectRatio = KeepAspectRatio.Free;
                icon.MakePixelPerfect();

                // The recipe's item ID is looked up as bait data, and the badge number comes from
                // that bait's useAreaID divided by 100.
                ServerBaitData bd = GameManager.Instance.GetBaitDataByID(item.itemID);
                licenseinfo.SetActive(true);
                licenseLb.text = (bd.useAreaID / 100u).ToString();
                license.gradientTop = UIManager.Instance.licenseTopColors[bd.useAreaID / 100u - 1u];
                license.gradientBottom = UIManager.Instance.licenseBtColors[bd.useAreaID / 100u - 1u];
                break;
            // Any other sort ID is treated as a currency: the sprite comes from the general
            // UIAtlas, and its name comes from PopupComponent.CurrencyIcon.
            default:
                icon.gameObject.SetActive(true);

                icon.color = Color.white;
                icon.atlas = AssetManager.LoadPrefab("uiatlas", "UIAtlas", "Assets/Contents/Atlas/UIAtlas.prefab").GetComponent<UIAtlas>();
                icon.spriteName = PopupComponent.CurrencyIcon((SortID)item.sortID);
                icon.keepAspectRatio = KeepAspectRatio.Free;
                icon.MakePixelPerfect();
                break;
        }
    }

    /// <summary>
    /// Routes by the stored item's sort ID. Rod, line and lure share one popup. Flour, fishmeal and
    /// recipe share another. Every other sort opens the currency popup with the same item.
    /// </summary>
    public void OnDetailBtn()
    {
        switch ((SortID)_item.sortID)
        {
            case SortID.ROD:
            case SortID.LINE:
            case SortID.LURE:
                RodLineDetailPopup.Create(_item);
                break;
            case SortID.BAIT:
                BaitDetailPopup.Create(_item);
                break;
            case SortID.FIBER:
                FiberDetailPopup.Create(_item);
                break;
            case SortID.FLOUR:
            case SortID.FISHMEAL:
            case SortID.RECIPE:
                BaitMatDetailPopup.Create(_item);
                break;
            default:
                CurrencyDetailPopup.Create(_item);
                break;
        }
    }
}
