/*
 * On Awake, gives each sub-area entry the ID and name of the matching sub-area of this map area,
 * taken from game data in list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaListItem : MonoBehaviour
{
    public enum AreaState
    {
        LOCK,
        PLAY,
        OPEN,
        UNLOCKING,
    }

    public static Color completeFrmColor = new Color(0.8901961f, 0.7882353f, 0.37254903f, 0f);
    public static Color completeFrmColorNoAlpha = new Color(0.8901961f, 0.7882353f, 0.37254903f, 1f);

    public static Color normalFrmColor = new Color(0.30980393f, 0.8392157f, 0.87058824f, 0f);
    public static Color normalFrmColorNoAlpha = new Color(0.30980393f, 0.8392157f, 0.87058824f, 1f);

    public static Color mapLockColor = new Color(0.56078434f, 0.56078434f, 0.56078434f, 1f);
    public static Color mapOpenColor = Color.white;

    public static Color completeBtnColor = new Color(0.18431373f, 0.31764707f, 0.30588236f, 1f);

    public uint mainAreaID;
    public SubAreaListItem[] subArea;
    
    uint _areaID;
    public uint areaID
    {
        get
        {
            return _areaID;
        }
        set
        {
            _areaID = value;
        }
    }

    void Awake()
    {
        // The area ID is the hundreds part of mainAreaID, e.g. 1200 / 100 gives 12.
        areaID = mainAreaID / 100;
        List<ServerFisheryData> list = GameManager.Instance.GetSubAreaDataByAreaID(_areaID);
        for (int i = 0; i < subArea.Length; ++i)
        {
            // Entries are matched by index, so the data list needs at least as many sub-areas as
            // subArea has entries.
            subArea[i].subAreaID = list[i].areaID;
            subArea[i].subAreaName = list[i].areaName;
        }
    }
}
