/*
 * Holds guild attendance data parsed from JSON; field names must match the JSON keys.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public struct GuildAttendInfo
{
    public string my_att_day;
    public byte my_att_get_count;

    public List<GuildAttend> guild_att_list;
    
    [Serializable]
    public struct GuildAttend
    {
        public string attendDay;
        public byte atCount;
        public byte allCount;

        public float Ratio
        {
            get
            {
                // Percent present: 10 of 40 gives 25. An allCount of 0 yields infinity, or NaN if
                // atCount is also 0.
                return atCount / (float)allCount * 100;
            }
        }

        public float ManRatio
        {
            get
            {
                return atCount / 50f;
            }
        }
    }
}
