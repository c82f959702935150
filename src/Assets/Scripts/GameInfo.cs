/*
 * Holds game-wide configuration values as a ScriptableObject asset.
 */
using UnityEngine;

public class GameInfo : ScriptableObject
{
    public int gameVersion;
    public int gameID;
    public string baseip;
    public string googleapikey;

}
