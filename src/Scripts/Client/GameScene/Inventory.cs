/*
 * Holds the player's inventory as a singleton: rods, lines, lures, baits, fibers, flours,
 * fishmeals, bait-making entries and unlocked recipe IDs, plus slot sizes and option-change
 * counts. Server JSON is parsed with Unity's JsonUtility into a private serializable mirror, whose
 * plain structs are converted into the Enc* types the rest of the game reads. InvenSync requests a
 * refresh. On success, OnInvenSync replaces all lists through InitInven and then re-applies the
 * user's equipped rod, line and lure. Between syncs, Add, Set, Delete and AddEquip edit the lists
 * in place, and the lookups search them by entry index or by item ID.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public class Inventory : Singleton<Inventory>
{
    /// <summary>
    /// Mirror of the inventory JSON. JsonUtility fills public and [SerializeField] private fields
    /// by name, so every field name here must match its JSON key. A renamed field is left at its
    /// default with no error.
    /// </summary>
    [Serializable]
    private struct InvenForSerialize
    {
        /// <summary>
        /// Field-for-field copy of one rod entry as it appears in the JSON.
        /// </summary>
        [Serializable]
        public struct InvenRod
        {
            public long rodIDX;
            public uint rodID;
            public uint rodEDR;
            public byte rodBuildUpLV;
            public float areaAddDMG;
            public float rareFishAddDMG;
            public float feverAddDMG;
            public float pvpAddDMG;
            public float bossFishAddDMG;
            public byte checkNew;

            /// <summary>
            /// Builds a new EncInvenRod on each access from the fields in declaration order, so the
            /// argument order must match that constructor's parameters.
            /// </summary>
            public EncInvenRod Encrypted
            {
                get
                {
                    return new EncInvenRod(rodIDX, rodID, rodEDR, rodBuildUpLV, 
                        areaAddDMG, rareFishAddDMG, feverAddDMG, pvpAddDMG, bossFishAddDMG, checkNew);
                }
            }
        }

        /// <summary>
        /// Field-for-field copy of one line entry; its Encrypted property converts it in the same
        /// way as the rod.
        /// </summary>
        [Serializable]
        public struct InvenLine
        {
            public long lineIDX;
            public uint lineID;
            public uint lineEDR;
            public byte lineBuildUpLV;
            public float crazyTEN;
            public float crazyHPRecover;
            public float rageTEN;
            public byte checkNew;

            public EncInvenLine Encrypted
            {
                get
                {
                    return new EncInvenLine(lineIDX, lineID, lineEDR, lineBuildUpLV, crazyTEN, crazyHPRecover, rageTEN, checkNew);
                }
            }
        }

        /// <summary>
        /// Lure entry. Unlike rods and lines it carries a stack amount.
        /// </summary>
        [Serializable]
        public struct InvenLure
        {
            public long lureIDX;
            public uint lureID;
            public float criticalRate;
            public float criticalDMG;
            public float hookSetDMG;
            public uint amount;
            public byte checkNew;

            public EncInvenLure Encrypted
            {
                get
                {
                    return new EncInvenLure(lureIDX, lureID, criticalRate, criticalDMG, hookSetDMG, amount, checkNew);
                }
            }
        }

        /// <summary>
        /// Bait entry. It converts to the shared EncInvenItem type, the same type used for fibers,
        /// flours and fishmeals.
        /// </summary>
        [Serializable]
        public struct InvenBait
        {
            public long baitIDX;
            public uint baitID;
            public uint amount;
            public byte checkNew;

            public EncInvenItem Encrypted
            {
                get
                {
                    return new EncInvenItem(baitIDX, baitID, amount, checkNew);
                }
            }
        }

        /// <summary>
        /// Generic stackable entry, reused for the fiber, flour and fishmeal lists below.
        /// </summary>
        [Serializable]
        public struct InvenItem
        {
            public long othersIDX;
            public uint itemID;
            public uint amount;
            public byte checkNew;
            public EncInvenItem Encrypted
            {
                get
                {
                    return new EncInvenItem(othersIDX, itemID, amount, checkNew);
                }
            }
        }

        /// <summary>
        /// In-progress bait-making entry: which bait, when it ends and in which area.
        /// </summary>
        [Serializable]
        public struct MakingBait
        {
            public uint baitID;
            public long makingEndTime;
            public uint areaID;

            public MakingBaitInfo Encrypted
            {
                get
                {
                    return new MakingBaitInfo(baitID, makingEndTime, areaID);
                }
            }
        }

        /// <summary>
        /// Slot capacities and option counters; InitInven copies them straight into the same-named
        /// Inventory properties.
        /// </summary>
        public uint rodInvenSize;
        public uint lineInvenSize;
        public uint lureInvenSize;
        public uint optionKindChange;
        public uint optionCountChange;
        public uint optionBackChange;
        /// <summary>
        /// InitInven copies this array into openRecipeList; the List constructor throws
        /// ArgumentNullException if it is null.
        /// </summary>
        public uint[] recipeList;

        [SerializeField]
        private List<MakingBait> makingBaitData;
        [SerializeField]
        private List<InvenRod> rodData;
        [SerializeField]
        private List<InvenLine> lineData;
        [SerializeField]
        private List<InvenLure> lureData;
        [SerializeField]
        private List<InvenBait> baitData;
        /// <summary>
        /// Fiber, flour and fishmeal all use the InvenItem shape, so each list converts to
        /// EncInvenItem.
        /// </summary>
        [SerializeField]
        private List<InvenItem> fiberData;
        [SerializeField]
        private List<InvenItem> flourData;
        [SerializeField]
        private List<InvenItem> fishmealData;

        /// <summary>
        /// Converts each entry in order into a new list, so the caller owns the result and later
        /// calls do not alias it.
        /// </summary>
        public List<MakingBaitInfo> GetMakingBaitInfo()
        {
            List<MakingBaitInfo> resultMakingBaits = new List<MakingBaitInfo>();
            for (int i = 0; i < makingBaitData.Count; i++)
            {
                resultMakingBaits.Add(makingBaitData[i].Encrypted);
            }
            return resultMakingBaits;
        }

        /// <summary>
        /// Same pattern as GetMakingBaitInfo: one converted element per stored rod, in the JSON's
        /// order.
        /// </summary>
        public List<EncInvenRod> GetEncRods()
        {
            List<EncInvenRod> resultRods = new List<EncInvenRod>();
            for(int i = 0; i < rodData.Count; i ++)
            {
                resultRods.Add(rodData[i].Encrypted);
            }
            return resultRods;
        }

        public List<EncInvenLine> GetEncLines()
        {
            List<EncInvenLine> resultLines = new List<EncInvenLine>();
            for (int i = 0; i < lineData.Count; i++)
            {
                resultLines.Add(lineData[i].Encrypted);
            }
            return resultLines;
        }

        public List<EncInvenLure> GetEncLures()
        {
            List<EncInvenLure> resultLures = new List<EncInvenLure>();
            for (int i = 0; i < lureData.Count; i++)
            {
                resultLures.Add(lureData[i].Encrypted);
            }
            return resultLures;
        }

        public List<EncInvenItem> GetEncBaits()
        {
            List<EncInvenItem> resultBaits = new List<EncInvenItem>();
            for (int i = 0; i < baitData.Count; i++)
            {
                resultBaits.Add(baitData[i].Encrypted);
            }
            return resultBaits;
        }

        public List<EncInvenItem> GetEncFibers()
        {
            List<EncInvenItem> resultFibers = new List<EncInvenItem>();
            for (int i = 0; i < fiberData.Count; i++)
            {
                resultFibers.Add(fiberData[i].Encrypted);
            }
            return resultFibers;
        }

        public List<EncInvenItem> GetEncFlour()
        {
            List<EncInvenItem> resultFlours = new List<EncInvenItem>();
            for (int i = 0; i < flourData.Count; i++)
            {
                resultFlours.Add(flourData[i].Encrypted);
            }
            return resultFlours;
        }

        public List<EncInvenItem> GetEncFishmeal()
        {
            List<EncInvenItem> resultFishmeals = new List<EncInvenItem>();
            for (int i = 0; i < fishmealData.Count; i++)
            {
                resultFishmeals.Add(fishmealData[i].Encrypted);
            }
            return resultFishmeals;
        }
    }

    /// <summary>
    /// Equipment of a PvP participant, parsed from a JSON reply containing rod_info, line_info and
    /// lure_info objects.
    /// </summary>
    public class PvPUserEquipInfo
    {
        public EncInvenRod rod_info;
        public EncInvenLine line_info;
        public EncInvenLure lure_info;

        /// <summary>
        /// Parses into the private struct of plain serializable types, then converts each piece
        /// through its Encrypted property. Nothing here touches the Inventory singleton's lists.
        /// </summary>
        public static PvPUserEquipInfo GetWithJson(string json)
        {
            PvPUserEquipInfoTemp temp = JsonUtility.FromJson<PvPUserEquipInfoTemp>(json);
            PvPUserEquipInfo info = new PvPUserEquipInfo();

            info.rod_info = temp.rod_info.Encrypted;
            info.line_info = temp.line_info.Encrypted;
            info.lure_info = temp.lure_info.Encrypted;
            return info;
        }

        [Serializable]
        private struct PvPUserEquipInfoTemp
        {
            public InvenForSerialize.InvenRod rod_info;
            public InvenForSerialize.InvenLine line_info;
            public InvenForSerialize.InvenLure lure_info;
        }
    }

    /// <summary>
    /// Slot capacities. The *InvenFull properties compare them to item counts, and the
    /// *InvenFullSize properties compare them to maxInventorySize.
    /// </summary>
    public uint rodInvenSize { get; set; }
    public uint lineInvenSize { get; set; }
    public uint lureInvenSize { get; set; }
    /// <summary>
    /// 기존 종류 교환 수
    /// </summary>
    public uint optionKindChange { get; set; }
    /// <summary>
    /// 기존 능력치 교환 수
    /// </summary>
    public uint optionCountChange { get; set; }
    /// <summary>
    /// 되돌리기 Back 수
    /// </summary>
    public uint optionBackChange { get; set; }
    /// <summary>
    /// Unlocked recipe IDs. Only InitInven assigns it; ExistRecipe and Add with SortID.RECIPE read
    /// and extend it.
    /// </summary>
    private List<uint> openRecipeList;

    /// <summary>
    /// Backing lists. InitInven replaces them with new lists, so a list reference taken before a
    /// sync no longer reflects the inventory afterwards. Most methods below read these fields
    /// directly and expect InitInven, or the matching property, to have run first.
    /// </summary>
    private List<MakingBaitInfo> makingBaits;
    private List<EncInvenRod> rods;
    private List<EncInvenLine> lines;
    private List<EncInvenLure> lures;
    private List<EncInvenItem> baits;
    private List<EncInvenItem> fibers;
    private List<EncInvenItem> flours;
    private List<EncInvenItem> fishmeals;

    /// <summary>
    /// Creates an empty list on first access, so callers of the property never receive null even
    /// before the first sync.
    /// </summary>
    public List<MakingBaitInfo> MakingBaits
    {
        get
        {
            if (makingBaits == null)
            {
                makingBaits = new List<MakingBaitInfo>();
            }
            return makingBaits;
        }
    }
    public List<EncInvenRod> Rods
    {
        get
        {
            if (rods == null)
            {
                rods = new List<EncInvenRod>();
            }
            return rods;
        }
    }
    public List<EncInvenLine> Lines
    {
        get
        {
            if(lines == null)
            {
                lines = new List<EncInvenLine>();
            }
            return lines;
        }
    }
    public List<EncInvenLure> Lures
    {
        get
        {
            if(lures == null)
            {
                lures = new List<EncInvenLure>();
            }
            return lures;
        }
    }
    public List<EncInvenItem> Baits
    {
        get
        {
            if(baits == null)
            {
                baits = new List<EncInvenItem>();
            }
            return baits;
        }
    }
    public List<EncInvenItem> Fibers
    {
        get
        {
            if(fibers == null)
            {
                fibers = new List<EncInvenItem>();
            }
            return fibers;
        }
    }
    public List<EncInvenItem> Flours
    {
        get
        {
            if(flours == null)
            {
                flours = new List<EncInvenItem>();
            }
            return flours;
        }
    }
    public List<EncInvenItem> Fishmeals
    {
        get
        {
            if(fishmeals == null)
            {
                fishmeals = new List<EncInvenItem>();
            }
            return fishmeals;
        }
    }

    /// <summary>
    /// Uses equality, not a threshold. For example, a size of 30 with 30 rods gives true, and 29
    /// rods gives false. It reads the rods field, not the Rods property.
    /// </summary>
    public bool RodInvenFull
    {
        get
        {
            return rodInvenSize == rods.Count;
        }
    }

    /// <summary>
    /// Tells whether the rod slot capacity itself has reached maxInventorySize, as opposed to
    /// whether the slots are occupied.
    /// </summary>
    public bool RodInvenFullSize
    {
        get
        {
            return rodInvenSize == maxInventorySize;
        }
    }

    public bool LineInvenFull
    {
        get
        {
            return lineInvenSize == lines.Count;
        }
    }

    public bool LineInvenFullSize
    {
        get
        {
            return lineInvenSize == maxInventorySize;
        }
    }

    public bool LureInvenFull
    {
        get
        {
            return lureInvenSize == lures.Count;
        }
    }

    public bool LureInvenFullSize
    {
        get
        {
            return lureInvenSize == maxInventorySize;
        }
    }

    /// <summary>
    /// Shared cap against which all three slot capacities are compared.
    /// </summary>
    public uint maxInventorySize { get; set; }

    /// <summary>
    /// True if any rod, line, lure or bait has its new flag set. Fibers, flours, fishmeals and
    /// bait-making entries are not checked. Going through the properties means this works before
    /// the first sync and returns false then.
    /// </summary>
    public bool isNew
    {
        get
        {
            if (Rods.Find((t) => { return t.isNew; }) != null) return true;
            if (Lines.Find((t) => { return t.isNew; }) != null) return true;
            if (Lures.Find((t) => { return t.isNew; }) != null) return true;
            if (Baits.Find((t) => { return t.isNew; }) != null) return true;
            return false;
        }
    }

    /// <summary>
    /// Holds only one pending callback, so calling InvenSync again before the reply arrives
    /// replaces the earlier callback.
    /// </summary>
    Action onInvenSync;

    public void InvenSync(Action onResult = null)
	{
        onInvenSync = onResult;
        // Sends a header-only request and registers OnInvenSync as the reply handler. The callback
        // runs only after a successful reply.
        SingletonMonoBehaviour<NetworkManager>.Instance.SendOnlyHeader(GameManager.GameIP, 11003, 1300, OnInvenSync, true, true, PopupType.OK);
	}

    /// <summary>
    /// Handles the sync reply. On any code other than ERROR_NONE, nothing is changed and the stored
    /// callback is not invoked.
    /// </summary>
    public void OnInvenSync(string json, int ret)
    {
        if(ret == (int)ErrorCode.ERROR_NONE)
        {
            InitInven(json);
            // Runs after InitInven so that the stored equipped indexes are re-applied against the
            // freshly loaded lists, not the replaced ones.
            Singleton<UserData>.Instance.EquipRod(Singleton<UserData>.Instance.equipRodIdx);
            Singleton<UserData>.Instance.EquipFishLine(Singleton<UserData>.Instance.equipLineIdx);
            Singleton<UserData>.Instance.EquipLure(Singleton<UserData>.Instance.equipLureIdx);

            if(onInvenSync != null)
            {
                onInvenSync();
            }
        }
    }

    /// <summary>
    /// Replaces every inventory field from one JSON payload in a single pass. Items added locally
    /// through Add or AddEquip since the last sync are discarded unless the payload contains them.
    /// </summary>
    public void InitInven(string json)
    {
        InvenForSerialize invenData = JsonUtility.FromJson<InvenForSerialize>(json);
        rodInvenSize = invenData.rodInvenSize;
        lineInvenSize = invenData.lineInvenSize;
        lureInvenSize = invenData.lureInvenSize;
        optionKindChange = invenData.optionKindChange;
        optionCountChange = invenData.optionCountChange;
        optionBackChange = invenData.optionBackChange;
        openRecipeList = new List<uint>(invenData.recipeList);
        makingBaits = invenData.GetMakingBaitInfo();
        rods = invenData.GetEncRods();
        lines = invenData.GetEncLines();
        lures = invenData.GetEncLures();
        baits = invenData.GetEncBaits();
        fibers = invenData.GetEncFibers();
        flours = invenData.GetEncFlour();
        fishmeals = invenData.GetEncFishmeal();
    }

    /// <summary>
    /// Linear search of the unlocked IDs. It requires openRecipeList to have been set by InitInven.
    /// </summary>
    public bool ExistRecipe(uint id)
    {
        return openRecipeList.Contains(id);
    }

    /// <summary>
    /// Partial refresh: only the fiber list is replaced, and the other fields parsed from the same
    /// JSON are ignored.
    /// </summary>
    public void InitFiber(string json)
    {
        InvenForSerialize invenData = JsonUtility.FromJson<InvenForSerialize>(json);
        fibers = invenData.GetEncFibers();
    }

    /// <summary>
    /// Partial refresh of the two bait materials, flour and fishmeal, leaving every other list
    /// untouched.
    /// </summary>
    public void InitBaitMats(string json)
    {
        InvenForSerialize invenData = JsonUtility.FromJson<InvenForSerialize>(json);
        flours = invenData.GetEncFlour();
        fishmeals = invenData.GetEncFishmeal();
    }

    /// <summary>
    /// Appends a new equipment entry without checking whether the index already exists, so
    /// repeating a call creates duplicates. The amount argument is used only for lures. Sort IDs
    /// other than ROD, LINE and LURE are ignored.
    /// </summary>
    public void AddEquip(SortID sortid, long idx, uint id, 
        byte option1id, float option1value, byte option2id, float option2value, byte option3id, float option3value, uint amount, byte isNew = 1)
    {
        switch (sortid)
        {
            case SortID.ROD:
                rods.Add(new EncInvenRod(idx, id, option1id, option1value, option2id, option2value, option3id, option3value, isNew));
                break;
            case SortID.LINE:
                lines.Add(new EncInvenLine(idx, id, option1id, option1value, option2id, option2value, option3id, option3value, isNew));
                break;
            case SortID.LURE:
                lures.Add(new EncInvenLure(idx, id, option1id, option1value, option2id, option2value, option3id, option3value, amount, isNew));
                break;
        }
    }

    /// <summary>
    /// Overwrites a stack's amount rather than adding to it. For example, an existing flour of
    /// amount 10 set with amount 4 ends at 4. Flour, bait and fiber stacks are matched by item ID,
    /// while fishmeal is matched by entry index. A new entry is created with its new flag set to 1.
    /// </summary>
    public void Set(SortID sortid, long idx, uint id, uint amount)
    {
        switch (sortid)
        {
            case SortID.FLOUR:
                {
                    EncInvenItem s = GetFlourByID(id);
                    if (s == null)
                    {
                        flours.Add(new EncInvenItem(idx, id, amount, 1));
                    }
                    else
                    {
                        s.Amount = amount;
                    }
                }
                break;
            case SortID.FISHMEAL:
                {
                    EncInvenItem s = GetFishmeal(idx);
                    if (s == null)
                    {
                        fishmeals.Add(new EncInvenItem(idx, id, amount, 1));
                    }
                    else
                    {
                        s.Amount = amount;
                    }
                }
                break;
            // The nested switch covers bait and fiber. Any other sort ID, such as ROD or RECIPE,
            // falls through with no effect.
            default:
                switch (sortid)
                {
                    case SortID.BAIT:
                        {
                            EncInvenItem s = GetBaitByID(id);
                            if (s == null)
                            {
                                baits.Add(new EncInvenItem(idx, id, amount, 1));
                            }
                            else
                            {
                                s.Amount = amount;
                            }
                        }
                        break;
                    case SortID.FIBER:
                        {
                            EncInvenItem s = GetFiberByID(id);
                            if (s == null)
                            {
                                fibers.Add(new EncInvenItem(idx, id, amount, 1));
                            }
                            else
                            {
                                s.Amount = amount;
                            }
                        }
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// Increases an existing stack, or creates one if none matches. For example, flour ID 5 at 3
    /// plus an amount of 4 becomes 7. Matching follows the same rules as Set: by item ID, except
    /// fishmeal by index. The default amount of 0 on a missing stack creates an empty entry.
    /// </summary>
    public void Add(SortID sortid, long idx, uint id, uint amount = 0)
    {
        switch (sortid)
        {
            case SortID.FLOUR:
                {
                    EncInvenItem s = GetFlourByID(id);
                    if (s == null)
                    {
                        flours.Add(new EncInvenItem(idx, id, amount, 1));
                    }
                    else
                    {
                        s.Amount += amount;
                    }
                }
                break;
            case SortID.FISHMEAL:
                {
                    EncInvenItem s = GetFishmeal(idx);
                    if (s == null)
                    {
                        fishmeals.Add(new EncInvenItem(idx, id, amount, 1));
                    }
                    else
                    {
                        s.Amount += amount;
                    }
                }
                break;
            default:
                switch (sortid)
                {
                    case SortID.BAIT:
                        {
                            EncInvenItem s = GetBaitByID(id);
                            if (s == null)
                            {
                                baits.Add(new EncInvenItem(idx, id, amount, 1));
                            }
                            else
                            {
                                s.Amount += amount;
                            }
                        }
                        break;
                    case SortID.FIBER:
                        {
                            EncInvenItem s = GetFiberByID(id);
                            if (s == null)
                            {
                                fibers.Add(new EncInvenItem(idx, id, amount, 1));
                            }
                            else
                            {
                                s.Amount += amount;
                            }
                        }
                        break;
                    // Unlocking a recipe is idempotent: an ID already present returns early, so
                    // the list never holds duplicates.
                    case SortID.RECIPE:
                        if (ExistRecipe(id)) return;
                        openRecipeList.Add(id);
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// Removes every entry carrying the index. Flour, fiber and fishmeal are not handled here, so
    /// such a call does nothing.
    /// </summary>
    public void Delete(SortID sortid, long idx)
    {
        switch (sortid)
        {
            case SortID.ROD:
                rods.RemoveAll((t) => { return t.Index == idx; });
                break;
            case SortID.LINE:
                lines.RemoveAll((t) => { return t.Index == idx; });
                break;
            case SortID.LURE:
                lures.RemoveAll((t) => { return t.Index == idx; });
                // Clears the equipped lure when it is the one removed. The value -1 is what
                // GetLure treats as no lure.
                if (Singleton<UserData>.Instance.equipLureIdx == idx) Singleton<UserData>.Instance.equipLureIdx = -1;
                break;
            case SortID.BAIT:
                baits.RemoveAll((t) => { return t.Index == idx; });
                break;
        }
    }
    /// <summary>
    /// Appends without checking for an existing entry with the same bait or area.
    /// </summary>
    public void AddMakingBaitInfo(uint bait_id, long end_time, uint area_id)
    {
        makingBaits.Add(new MakingBaitInfo(bait_id, end_time, area_id));
    }
    /// <summary>
    /// Removes all entries with this bait ID, whichever area they belong to.
    /// </summary>
    public void DeleteMakingBaitInfo(uint bait_id)
    {
        makingBaits.RemoveAll((t) => { return t.BaitID == bait_id; });
    }

    /// <summary>
    /// True when at least one bait-making entry exists for the area. FindAll returns an empty list,
    /// not null, when nothing matches.
    /// </summary>
    public bool ExistMakingBaitInfoByAreaID(uint area_id)
    {
        List<MakingBaitInfo> baits = makingBaits.FindAll((t) => { return t.AreaID == area_id; });
        if (baits == null || baits.Count == 0)
            return false;
        return true;
    }

    /// <summary>
    /// The MakingBaits property creates the list on demand, so the first check never returns early.
    /// The result is the first entry for the area, or null.
    /// </summary>
    public MakingBaitInfo GetMakingBaitInfoByAreaID(uint area_id)
    {
        if (MakingBaits == null) return null;
        return makingBaits.Find((t) => { return t.AreaID == area_id; });
    }

    /// <summary>
    /// Returns null both before the first sync and when no rod has this index.
    /// </summary>
    public EncInvenRod GetRod(long idx)
    {
        if (rods == null) return null;
        return rods.Find((t) => { return t.Index == idx; });
    }
    public EncInvenLine GetLine(long idx)
    {
        if (lines == null) return null;
        return lines.Find((t) => { return t.Index == idx; });
    }
    public EncInvenLure GetLure(long idx)
    {
        // A negative index returns null at once, which is how the -1 set by Delete reads as no
        // equipped lure.
        if (lures == null || idx < 0) return null;
        return lures.Find((t) => { return t.Index == idx; });
    }
    /// <summary>
    /// Matches by item ID and returns the first bait stack found.
    /// </summary>
    public EncInvenItem GetBaitByID(uint id)
    {
        return baits.Find((t) => { return t.ID == id; });
    }
    public EncInvenItem GetBait(long idx)
    {
        return baits.Find((t) => { return t.Index == idx; });
    }
    public EncInvenItem GetFiber(long idx)
    {
        return fibers.Find((t) => { return t.Index == idx; });
    }
    /// <summary>
    /// Reads only the first stack with this ID, returning 0 when none exists. By contrast,
    /// GetFlourCount sums all stacks with the ID.
    /// </summary>
    public uint GetFiberCount(uint id)
    {
        EncInvenItem item = GetFiberByID(id);

        return item != null ? item.Amount : 0;
    }

    public EncInvenItem GetFiberByID(uint fid)
    {
        return fibers.Find((t) => { return t.ID == fid; });
    }
    /// <summary>
    /// Resolves the grade to a fiber ID through GameManager's fiber data, then finds the owned
    /// stack with that ID, or null.
    /// </summary>
    public EncInvenItem GetFiberByGrade(byte grade)
    {
        ServerFiberData fd = SingletonMonoBehaviour<GameManager>.Instance.GetFiberDataByGrade(grade);
        return fibers.Find((t) => { return t.ID == fd.fiberID; });
    }

    public EncInvenItem GetFlourByID(uint fid)
    {
        return flours.Find((t) => { return t.ID == fid; });
    }

    public EncInvenItem GetFlour(long idx)
    {
        return flours.Find((t) => { return t.Index == idx; });
    }

    /// <summary>
    /// Sums every flour stack with the ID. For example, two stacks of 3 and 5 return 8, and no
    /// stacks return 0.
    /// </summary>
    public uint GetFlourCount(uint fid)
    {
        List<EncInvenItem> list = flours.FindAll((t) => { return t.ID == fid; });
        if (list == null || list.Count == 0) return 0;
        uint amount = 0;
        for (int i = 0; i < list.Count; i++)
        {
            amount += list[i].Amount;
        }
        return amount;
    }

    /// <summary>
    /// Compares each flour ID with area_id / 100 using integer division. For example, area 305 and
    /// area 399 both select flour ID 3.
    /// </summary>
    public uint GetFlourCountByAreaID(uint area_id)
    {
        List<EncInvenItem> list = flours.FindAll((t) => { return t.ID == area_id / 100 ; });
        if (list == null || list.Count == 0) return 0;
        uint amount = 0;
        for (int i = 0; i < list.Count; i++)
        {
            amount += list[i].Amount;
        }
        return amount;
    }

    /// <summary>
    /// First fishmeal stack with this item ID, or null. Set and Add look up fishmeal by index
    /// instead.
    /// </summary>
    public EncInvenItem GetFishmealByID(uint fid)
    {
        return fishmeals.Find((t) => { return t.ID == fid; });
    }
    public EncInvenItem GetFishmeal(long idx)
    {
        return fishmeals.Find((t) => { return t.Index == idx; });
    }
    /// <summary>
    /// Reads through the Fishmeals property, so unlike the flour version it returns 0 rather than
    /// failing before the first sync.
    /// </summary>
    public uint GetFishmealCount(uint fid)
    {
        List<EncInvenItem> list = Fishmeals.FindAll((t) => { return t.ID == fid; });
        if (list == null || list.Count == 0) return 0;
        uint amount = 0;
        for (int i = 0; i < list.Count; i++)
        {
            amount += list[i].Amount;
        }
        return amount;
    }

    /// <summary>
    /// Same area rule as GetFlourCountByAreaID: an area of 512 sums the fishmeal stacks whose ID is
    /// 5.
    /// </summary>
    public uint GetFishmealCountByAreaID(uint area_id)
    {
        List<EncInvenItem> list = Fishmeals.FindAll((t) => { return t.ID == area_id / 100; });
        if (list == null || list.Count == 0) return 0;
        uint amount = 0;
        for (int i = 0; i < list.Count; i++)
        {
            amount += list[i].Amount;
        }
        return amount;
    }

}
