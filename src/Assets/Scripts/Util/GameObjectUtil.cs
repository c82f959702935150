/*
 * Static helpers used across the game: number formatting, profile-picture URLs built on one reused
 * StringBuilder, 2D angle math, camera viewports fitted to fixed aspect ratios, child enabling and
 * clearing, a lazily loaded bad-word filter behind the nick check, stepped random values and
 * byte-based colours.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameObjectUtil
{
    #region String Format

    /// <summary>
    /// E.g. 12345 becomes "12,345", with the current culture's group separator.
    /// </summary>
    private const string NUMERIC_STR = "{0:n0}";
    /// <summary>
    /// One decimal, rounded: 3.14159 becomes "3.1".
    /// </summary>
    private const string FLOAT_STR_POINT_ONE = "{0:f1}";
    private const string DECIMAL_STR_THREE = "{0:d3}"; // 1자리수일 경우 앞에 0으로 채움
    private const string DECIMAL_STR_TWO = "{0:d2}";   // 1자리수일 경우 앞에 0으로 채움

    #endregion

    #region Texture

    private const string FACEBOOK_GRAPH_URL = "https://graph.facebook.com/";
    private const string FACEBOOK_PICTURE_URL = "/picture";

    #endregion

    private static Dictionary<char, List<string>> badWordDic;
    /// <summary>
    /// One builder for the whole class; MakeString empties and returns it, so a caller must take
    /// ToString before anything else calls MakeString.
    /// </summary>
    private static System.Text.StringBuilder sb = new System.Text.StringBuilder();

	#region Create Vector3 for scale
	public static Vector3 CreateVector3(float v)
	{
		return new Vector3(v, v, v);
	}
	#endregion

    #region OpenGL 버전 체크

    public static bool IsOpenGL30()
    {
        string support = SystemInfo.graphicsDeviceVersion;
        // True for any OpenGL ES 3.x device version string.
        return support.Contains("OpenGL ES 3");
    }

    #endregion

    #region String Format

    public static string GetNumericString(int value)
    {
        return string.Format(NUMERIC_STR, value);
    }

    public static string GetFloatStringPointOne(float value)
    {
        return string.Format(FLOAT_STR_POINT_ONE, value);
    }

    /// <summary>
    /// Takes object, but the "d" format only accepts integer types; 7 becomes "007".
    /// </summary>
    public static string GetDecimalStringThree(object value)
    {
        return string.Format(DECIMAL_STR_THREE, value);
    }

    public static string GetDecimalStringTwo(int value)
    {
        return string.Format(DECIMAL_STR_TWO, value);
    }

    #endregion

    #region Texture URL

    /// <summary>
    /// Builds a Google people request for the image field, keyed with GameManager's API key.
    /// </summary>
    public static string GetGooglePictureURL(string id)
    {
        System.Text.StringBuilder sb = MakeString();

        sb.Append("https://www.googleapis.com/plus/v1/people/");
        sb.Append(id);
        sb.Append("?fields=image&key=");
        sb.Append(GameManager.Instance.GoogleAPIKey);
        return sb.ToString();
    }

    public static string GetFacebookPictureURL(object userid)
    {
        System.Text.StringBuilder sb = MakeString();
        
        sb.Append(FACEBOOK_GRAPH_URL);
        sb.Append(userid);
        sb.Append(FACEBOOK_PICTURE_URL);
        return sb.ToString();
    }

    #endregion

    public static float Angle(Vector2 a, Vector2 b)
    {
        return Angle(a.x, a.y, b.x, b.y);
    }

    /// <summary>
    /// Angle between the vector a→b and the +x axis; Acos keeps it within 0..180 and drops the sign
    /// of y: (0,0)→(0,1) and (0,0)→(0,-1) both give 90, (0,0)→(-1,0) gives 180.
    /// </summary>
    public static float Angle(float ax, float ay, float bx, float by)
    {
        float distX = bx - ax;
        float distY = by - ay;
            
        float v1 = distX;
            
        float div = Mathf.Sqrt(v1 * v1 + distY * distY);
            
        return Mathf.Acos(v1 / div) * Mathf.Rad2Deg;
    }
	
    /// <summary>
    /// Negative angles are moved into range by adding 360, e.g. -90 becomes 270.
    /// </summary>
    public static float DegreeTo360(float degree)
    {
        if (degree > 0)
            return degree;

        return 360f + degree;
    }
		
    public static System.Text.StringBuilder MakeString()
    {
        sb.Length = 0;
        return sb;
    }

    /// <summary>
    /// Letterboxes landscape screens narrower than 5:3: a 4:3 screen gives h = 1.333 / 1.667 = 0.8,
    /// so the camera uses the middle 80% of the height from y 0.1; 16:9 returns unchanged.
    /// </summary>
    public static void FixedRatioLandscape(Camera cam)
    {       
        if (cam != null && Screen.height > 0)
        {
            float fRatioStandard = 5f / 3f;

            float fDiv = ((float)Screen.width / (float)Screen.height);
            float height = (fRatioStandard / fDiv);

            if (height <= 1f)
            {
                return;
            }
            else if (height > 1f)
            {
                float w = (float)Screen.width / (float)Screen.height;
                float h = w / fRatioStandard;
                
                if (h < 1f)
                {
                    Rect rect = cam.rect;
                    rect.width = 1f;
                    rect.height = h;
                    rect.x = 0;
                    rect.y = (1f - h) / 2f;
                    cam.rect = rect;
                }
            }
        }
    }

    private static int SortMemSize<T>(T a, T b) where T : UnityEngine.Object
    {
        long sizeA = UnityEngine.Profiling.Profiler.GetRuntimeMemorySizeLong(a);
        long sizeB = UnityEngine.Profiling.Profiler.GetRuntimeMemorySizeLong(b);
        return (int)(sizeA - sizeB);
    }
    
    /// <summary>
    /// Pillarboxes portrait screens wider than 9:16: 768x1024 gives h 1.333 and w 0.75, so the
    /// camera uses the middle 75% of the width from x 0.125; 1080x1920 gives w 1 and stays
    /// full-screen.
    /// </summary>
    public static void FixedRatioPortrait(Camera cam)
    {
        if (cam != null)
        {
            float fRatioStandard = 16f / 9f;

            float fDiv = ((float)Screen.width / (float)Screen.height);
            float height = (fRatioStandard / fDiv);

            if (height <= 1f)
            {
                return;
            }
            else if (height > 1f)
            {
                float h = (float)Screen.height / (float)Screen.width;
                float w = h / fRatioStandard;

                if (w < 1)
                {
                    Rect rect = cam.rect;
                    rect.width = w;
                    rect.height = 1f;
                    rect.x = (1f - w) / 2f;
                    rect.y = 0f;
                    cam.rect = rect;
                }
            }
        }
    }

    /// <summary>
    /// Projects both corners through uiCamera into normalized screen space and fits destCam's
    /// viewport between them, so leftBottom must lie below and left of rightTop.
    /// </summary>
    public static void SetCameraViewRect(Camera uiCamera, Camera destCam, Transform leftBottom, Transform rightTop)
    {
        Vector3 screenPosition = uiCamera.WorldToScreenPoint(leftBottom.position);
        screenPosition.x = screenPosition.x / Screen.width;
        screenPosition.y = screenPosition.y / Screen.height;

        Vector3 screenPosition2 = uiCamera.WorldToScreenPoint(rightTop.position);
        screenPosition2.x = screenPosition2.x / Screen.width;
        screenPosition2.y = screenPosition2.y / Screen.height;

        destCam.rect = new Rect(screenPosition.x, screenPosition.y, screenPosition2.x - screenPosition.x, screenPosition2.y - screenPosition.y);
    }

    public static void ResetCameraViewRect(Camera destcam)
    {
        destcam.rect = new Rect(0f, 0f, 1f, 1f);
    }

    public static void SetEnableChild(Transform trans, bool value)
    {
        for (int i = 0; i < trans.childCount; ++i)
        {
            trans.GetChild(i).gameObject.SetActive(value);
        }
    }

    public static void ClearChild(Transform trans)
    {
        // Index 0 is removed each pass, so the loop relies on NGUITools.Destroy detaching the
        // child at once.
        while (trans.childCount > 0)
        {
            NGUITools.Destroy(trans.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Carries a point seen by destcam to the same viewport spot in uicam's world, flattened onto z
    /// 0.
    /// </summary>
    public static Vector3 To3Dimention(Camera uicam, Camera destcam, Vector3 origin)
    {
        Vector3 v = destcam.WorldToViewportPoint(origin);
        v = uicam.ViewportToWorldPoint(v);
        v.z = 0;

        return v;
    }

    /// <summary>
    /// Returns the whole input if it contains a listed word, else an empty string; only words filed
    /// under a character present in the input are tried, so with "ab" listed, "xabx" matches at
    /// 'a'.
    /// </summary>
    public static string IsBadWord(string value)
    {
        if (badWordDic == null)
            MakeBadword();

        for (int i = 0; i < value.Length; ++i)
        {
            char c = value[i];

            if (badWordDic.ContainsKey(c))
            {
                List<string> words = badWordDic[c];

                for (int j = 0; j < words.Count; ++j)
                {
                    if (value.Contains(words[j]))
                        return value;
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Splits the badword text on commas, trims newlines and spaces, skips empties and files each
    /// word under its first character, then collects and unloads unused assets to drop the text.
    /// </summary>
    private static void MakeBadword()
    {
        TextAsset text = AssetManager.LoadResource<TextAsset>("badword");

        string[] words = text.text.Split(',');

        badWordDic = new Dictionary<char, List<string>>();

        char[] trimChar = new char[] { '\n', '\r', ' ' };

        for (int i = 0; i < words.Length; ++i)
        {
            words[i] = words[i].Trim(trimChar);

            if (string.IsNullOrEmpty(words[i]))
                continue;

            char c = words[i][0];

            if (badWordDic.ContainsKey(c))
            {
                badWordDic[c].Add(words[i]);
            }
            else
            {
                badWordDic.Add(c, new List<string>());
                badWordDic[c].Add(words[i]);
            }
        }

        text = null;

        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Empty means the nick passes; otherwise returns the whole nick for a bad word, or the first
    /// control character alone.
    /// </summary>
    public static string CheckNick(string nick)
    {
        string test = string.Empty;

        if (!string.IsNullOrEmpty(test = IsBadWord(nick)))
        {
            return test;
        }

        for (int i = 0; i < nick.Length; ++i)
        {
            char c = nick[i];

            if (char.IsControl(c))
            {
                return nick.Substring(i, 1);
            }
        }

        return string.Empty;
    }

    public static void SetActive(GameObject go, bool value)
    {
        if (go == null)
            return;

        go.SetActive(value);
    }

    public static bool isEqualF(float a, float b)
    {
        // Mathf.Epsilon is the smallest positive float, so only near-identical values count as
        // equal.
        return Mathf.Abs(a - b) <= Mathf.Epsilon;
    }

    public static bool isEqualVector3(Vector3 a, Vector3 b)
    {
        return Vector3.Distance(a, b) <= 0.00001f;
    }

    /// <summary>
    /// Both bounds move up by one, the count is drawn from min up to (max - min) / step exclusive,
    /// and each entry lies in 0..step-1; e.g. 0, 10, 2 gives 1 to 4 entries of 0 or 1.
    /// </summary>
    public static int[] RandomPointOnStep(int min, int max, int step)
    {
        min += 1;
        max += 1;
        int count = UnityEngine.Random.Range(min, (max - min) / step);
        int[] values = new int[count];
        for (int i = 0; i < count; ++i)
        {
            values[i] = UnityEngine.Random.Range(0, step);
        }

        return values;
    }

    /// <summary>
    /// Picks a multiple of step from min to max inclusive: 10, 30, 5 gives scaleBase 5 and results
    /// 10, 15, 20, 25 or 30.
    /// </summary>
    public static int RandomByStep(int min, int max, int step)
    {
        int scaleBase = (max - min + step) / step;
        int offset = UnityEngine.Random.Range(0, scaleBase);
        return min + offset * step;
    }

	/// <summary>
	/// Works in integers scaled by div: 0.5, 1.5, 0.25 with div 100 become 50, 150, 25, giving 0.5
	/// to 1.5 in quarter steps; casts truncate, so div must keep the scaled step at least 1.
	/// </summary>
	public static float RandomByStep(float min, float max, float step, int div)
	{
		int mi = (int)(min * div);
		int ma = (int)(max * div);
		int st = (int)(step * div);

		int i = RandomByStep(mi, ma, st);
		return i / (float)div;
	}

   #region Color

    /// <summary>
    /// Bytes map to 0..1, e.g. 128 gives about 0.502; alpha defaults to opaque.
    /// </summary>
    public static Color CreateColor(byte r, byte g, byte b, byte a = 255)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    #endregion
}
