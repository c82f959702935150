/*
 * Serializable containers that JsonUtility fills from server JSON. One holds a list of boss
 * battles; the other holds per-user results with fishHPMax and findUserName. Count returns 0 for a
 * null list, but the indexers do not check for null.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public struct BossBattleInfoList
{
    public List<BossBattleInfo> boss_list;

    public int Count
    {
        get
        {
            if (boss_list == null)
                return 0;

            return boss_list.Count;
        }
    }

    public BossBattleInfo this[int idx]
    {
        get
        {
            return boss_list[idx];
        }
    }

    /// <summary>
    /// Deletes every entry whose bossIDX matches, not only the first. The struct may be a copy, but
    /// it shares the same List, so the removal is visible through every copy; boss_list must not be
    /// null.
    /// </summary>
    public void Remove(long idx)
    {
        boss_list.RemoveAll(t => t.bossIDX == idx);
    }
}

[System.Serializable]
public struct BossResultList
{
    public string findUserName;
    public uint fishHPMax;
    public List<BossResultInfo> list;

    public int Count
    {
        get
        {
            if (list == null)
                return 0;

            return list.Count;
        }
    }

    public BossResultInfo this[int idx]
    {
        get
        {
            return list[idx];
        }
    }
}
