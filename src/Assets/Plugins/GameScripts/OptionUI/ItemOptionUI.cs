/*
 * Fills an option panel for one line, rod or lure, or for all three equipped items at once. There
 * are three option rows, each with an empty placeholder, plus two special rows: area damage with a
 * license badge, and rare damage. The single-item setters map option slot i to row i and show a
 * placeholder for each missing slot. Line options show as negative percentages and rod and lure
 * options as positive. A rod's option IDs 0 and 1 go to the special rows. SetAllOption packs the
 * options of the equipped rod, line and lure into consecutive rows, and it returns true when
 * nothing is shown.
 */
using UnityEngine;

public class ItemOptionUI : MonoBehaviour
{
    /// <summary>
    /// options, values, optionGos and emptys are parallel arrays indexed by row; SetAllOption
    /// writes one row for each regular option across all three items, so they need that many
    /// entries.
    /// </summary>
    public UILabel[] options;
    public FixedUILabel[] values;
    public GameObject[] optionGos;
    public UIGrid grid;
    public GameObject[] emptys;

    public GameObject areaAddDmg;
    public UISprite area;
    public UILabel areaLb;
    public FixedUILabel areavalue;

    public GameObject rareAddDmg;
    public FixedUILabel rarevalue;

    public void SetLine(EncInvenLine line)
    {
        // Options and OptionIds are read as parallel arrays; only the first three entries are
        // used.
        float[] optionValues = line.Options;
        int[] optionIds = line.OptionIds;

        areaAddDmg.SetActive(false);
        rareAddDmg.SetActive(false);

        for (int i = 0; i < 3; i++)
        {
            if (i < optionValues.Length)
            {
                optionGos[i].SetActive(true);
                // The localization key is "option" plus the raw ID, for example ID 7 gives
                // "option7".
                options[i].text = Localization.Get("option" + optionIds[i]);
                // With this format a value of 1.5 shows as "-1.50%".
                values[i].textFormat = "-{0:n2}%";
                values[i].text = optionValues[i];
                optionGos[i].name = i.ToString();
                emptys[i].SetActive(false);
            }
            else
            {
                optionGos[i].SetActive(false);
                emptys[i].SetActive(true);
                emptys[i].name = i.ToString();
            }
        }
        // Asks the grid to lay out its children again on its next update, after the changes to
        // which rows are active.
        grid.repositionNow = true;
    }

    public void SetRod(EncInvenRod rod)
    {
        float[] optionValues = rod.Options;
        int[] optionIds = rod.OptionIdx;

        areaAddDmg.SetActive(false);
        rareAddDmg.SetActive(false);

        for (int i = 0; i < 3; i++)
        {
            if (i < optionValues.Length)
            {
                // ID 0 hides the normal row and fills the area damage row; License 2 takes its
                // badge colours from index 1.
                if (optionIds[i] == 0)
                {
                    optionGos[i].SetActive(false);
                    areaAddDmg.SetActive(true);
                    area.gradientTop = UIManager.Instance.licenseTopColors[rod.License - 1];
                    area.gradientBottom = UIManager.Instance.licenseBtColors[rod.License - 1];
                    areaLb.text = rod.License.ToString();
                    areavalue.text = optionValues[i];
                    areaAddDmg.name = i.ToString();
                }
                else if (optionIds[i] == 1)
                {
                    optionGos[i].SetActive(false);
                    rareAddDmg.SetActive(true);
                    rarevalue.text = optionValues[i];
                    rareAddDmg.name = i.ToString();
                }
                else
                {
                    optionGos[i].SetActive(true);
                    // IDs above 2 map to key ID+9 and ID 2 to key ID+1: ID 3 gives "option12" and
                    // ID 2 gives "option3".
                    if (optionIds[i] > 2)
                    {
                        options[i].text = Localization.Get("option" + (optionIds[i] + 9));
                    }
                    else
                    {
                        options[i].text = Localization.Get("option" + (optionIds[i] + 1));
                    }
                    values[i].textFormat = "+{0:n2}%";
                    values[i].text = optionValues[i];
                    optionGos[i].name = i.ToString();
                }
                // The placeholder is hidden for every filled slot, including one moved to a
                // special row whose normal row is also hidden.
                emptys[i].SetActive(false);
            }
            else
            {
                optionGos[i].SetActive(false);
                emptys[i].SetActive(true);
                emptys[i].name = i.ToString();
            }
        }
        grid.repositionNow = true;
    }

    public void SetOption(byte oid1, float o1v, byte oid2, float o2v, byte oid3, float o3v)
    {
    }

    /// <summary>
    /// Same layout as SetLine, except that lure values are shown with a plus sign.
    /// </summary>
    public void SetLure(EncInvenLure lure)
    {
        float[] optionValues = lure.Options;
        int[] optionIds = lure.OptionsIds;

        areaAddDmg.SetActive(false);
        rareAddDmg.SetActive(false);

        for (int i = 0; i < 3; i++)
        {
            if (i < optionValues.Length)
            {
                optionGos[i].SetActive(true);
                options[i].text = Localization.Get("option" + optionIds[i]);
                values[i].textFormat = "+{0:n2}%";
                values[i].text = optionValues[i];
                optionGos[i].name = i.ToString();
                emptys[i].SetActive(false);
            }
            else
            {
                optionGos[i].SetActive(false);
                emptys[i].SetActive(true);
                emptys[i].name = i.ToString();
            }
        }
        grid.repositionNow = true;
    }

    /// <summary>
    /// Passes the bait's ID to the uint overload.
    /// </summary>
    public void SetBait(EncInvenItem bait)
    {
        SetBait(bait.ID);
    }

    public void SetBait(uint bid)
    {
    }

    /// <summary>
    /// index is the next free row; the rod's area and rare options use the special rows and do not
    /// use a row index. Example: rod IDs [0, 5], line IDs [2], no lure options. The area row is
    /// shown, "option14" goes in row 0 and "option2" in row 1, index ends at 2, and the method
    /// returns false.
    /// </summary>
    public bool SetAllOption()
    {
        int index = 0;

        {   // 장대
            EncInvenRod curEquip = Singleton<UserData>.Instance.EquippedRod;
            float[] optionValues = curEquip.Options;
            int[] optionIds = curEquip.OptionIdx;

            // The special rows are reset only here, before the rod is read; the line and lure
            // blocks never touch them.
            areaAddDmg.SetActive(false);
            rareAddDmg.SetActive(false);

            for (int i = 0; i < 3; i++)
            {
                if (i < optionValues.Length)
                {
                    if (optionIds[i] == 0)
                    {
                        areaAddDmg.SetActive(true);
                        area.gradientTop = UIManager.Instance.licenseTopColors[curEquip.License - 1];
                        area.gradientBottom = UIManager.Instance.licenseBtColors[curEquip.License - 1];
                        areaLb.text = curEquip.License.ToString();
                        areavalue.text = optionValues[i];
                    }
                    else if (optionIds[i] == 1)
                    {
                        rareAddDmg.SetActive(true);
                        rarevalue.text = optionValues[i];
                    }
                    else
                    {
                        optionGos[index].SetActive(true);
                        if (optionIds[i] > 2)
                        {
                            options[index].text = Localization.Get("option" + (optionIds[i] + 9));
                        }
                        else
                        {
                            options[index].text = Localization.Get("option" + (optionIds[i] + 1));
                        }
                        values[index].textFormat = "+{0:n2}%";
                        values[index].text = optionValues[i];
                        index++;
                    }
                }
            }
        }

        {   // 원줄
            EncInvenLine curEquip = Singleton<UserData>.Instance.EquippedLine;
            float[] optionValues = curEquip.Options;
            int[] optionIds = curEquip.OptionIds;

            for (int i = 0; i < 3; i++)
            {
                if (i < optionValues.Length)
                {
                    optionGos[index].SetActive(true);
                    options[index].text = Localization.Get("option" + optionIds[i]);
                    // Line values keep their minus sign here, as in SetLine.
                    values[index].textFormat = "-{0:n2}%";
                    values[index].text = optionValues[i];
                    index++;
                }
            }
        }

        {   // 미끼
            EncInvenLure curEquip = Singleton<UserData>.Instance.EquippedLure;
            float[] optionValues = curEquip.Options;
            int[] optionIds = curEquip.OptionsIds;

            for (int i = 0; i < 3; i++)
            {
                if (i < optionValues.Length)
                {
                    optionGos[index].SetActive(true);
                    options[index].text = Localization.Get("option" + optionIds[i]);
                    values[index].textFormat = "+{0:n2}%";
                    values[index].text = optionValues[i];
                    index++;
                }
            }
        }

        grid.repositionNow = true;

        // True only when no regular row was filled and neither special row was switched on.
        return index == 0 && areaAddDmg.activeSelf == false && rareAddDmg.activeSelf == false;
    }
}
