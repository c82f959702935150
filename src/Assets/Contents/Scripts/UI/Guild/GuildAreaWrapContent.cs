/*
 * Turns an NGUI wrap content into a looping carousel of areas, with one dot and one logo per area.
 * When the base class recycles a row it calls OnInitializeAreaItem. That method gives the row its
 * 1-based area ID and, after the first layout, steps the lit dot one place and swaps the logo.
 * UICenterOnChild calls OnCentered when a row settles in the middle, which plays its tween and
 * shows or hides the lock effect.
 */
using UnityEngine;

public class GuildAreaWrapContent : UIWrapContent
{
    public UISprite[] dots;
    public UICenterOnChild centerOnChild;

    public Transform[] areaLogos;

    public UIPlayTween logoEnterTween;

    public Transform logoSpot;
    public Transform dotEffect;

    public ParticleSystem[] logoEnterPar;

    public Color dotEnable;
    public Color dotDisable;

    public UIPlayTween areaLockTween;

    /// <summary>
    /// Zero-based index of the area placed at row 0 and of the dot lit first.
    /// </summary>
    public int initArea;

    /// <summary>
    /// Area index of the last initialized row; comparing it with the next one gives the scroll
    /// direction.
    /// </summary>
    int currentIndex = 0;

    int dotIndex = 0;

    uint areaCount;

    GameObject currentLogo;

    UIPlayTween mSpotTween;

    void Awake()
    {
        currentIndex = 0;
        dotIndex = 0;
        centerOnChild.onCenter = OnCentered;
        onInitializeItem = OnInitializeAreaItem;
        // dots and areaLogos need at least this many entries, since dotIndex walks that range.
        areaCount = SingletonMonoBehaviour<GameManager>.Instance.MaxAreaCount;
    }

    void OnCentered(GameObject go)
    {
        if (mSpotTween != null)
        {
            mSpotTween.Play(true);
        }
        mSpotTween = go.GetComponent<UIPlayTween>();
        mSpotTween.Play(true);

        // A locked area replays the lock tween from the start each time it is centered.
        if (Singleton<Guild>.Instance.UsableArea(go.GetComponent<AreaListItem>().areaID))
        {
            areaLockTween.gameObject.SetActive(false);
        }
        else
        {
            areaLockTween.ResetToBeginning();
            areaLockTween.Play(true);
        }
    }

    /// <summary>
    /// The previous logo moves out beside the enter tween and plays its own tween; the new one
    /// moves into logoSpot with a reset transform. logoEnterPar needs at least two particle
    /// systems.
    /// </summary>
    void SetLogo()
    {
        if (currentLogo != null)
        {
            currentLogo.transform.parent = logoEnterTween.transform.parent;
            currentLogo.transform.localRotation = Quaternion.identity;
            currentLogo.transform.localScale = Vector3.one;
            currentLogo.GetComponent<UIPlayTween>().Play(true);
        }

        GameObjectUtil.ClearChild(logoSpot);

        currentLogo = areaLogos[dotIndex].gameObject;
        currentLogo.GetComponent<UIPlayTween>().ResetToBeginning();
        areaLogos[dotIndex].parent = logoSpot;
        areaLogos[dotIndex].localPosition = Vector3.zero;
        areaLogos[dotIndex].localRotation = Quaternion.identity;
        areaLogos[dotIndex].localScale = Vector3.one;
        areaLogos[dotIndex].gameObject.SetActive(true);

        logoEnterPar[0].Play();
        logoEnterPar[1].Play();

        logoEnterTween.Stop();
        logoEnterTween.Play(true);
    }

    void OnInitializeAreaItem(GameObject go, int wrapIndex, int realIndex)
    {
        // realIndex is the row's unbounded position, so areaId can fall outside 0 to areaCount -
        // 1.
        int areaId = initArea + realIndex;

        if (mFirstTime)
        {
            // The first layout corrects by one cycle only: with 5 areas and initArea 0, realIndex
            // -1 gives 4, and the item gets areaID 5.
            if (areaId < 0)
            {
                areaId = (int)areaCount + areaId;
            }

            if (areaId >= areaCount)
            {
                areaId -= (int)areaCount;
            }

            go.GetComponent<AreaListItem>().areaID = (uint)areaId + 1;

            if (realIndex == 0)
            {
                dotIndex = initArea;
                dots[dotIndex].color = dotEnable;
                dotEffect.parent = dots[dotIndex].transform;
                dotEffect.localPosition = Vector3.zero;
                dotEffect.localScale = Vector3.one;
                SetLogo();

                currentIndex = areaId;
            }
        }
        else
        {
            dots[dotIndex].color = dotDisable;

            // Each recycle moves the dot one step, left when the new index is lower than the last
            // and right when it is higher; an equal index leaves it in place.
            if (currentIndex > areaId)
            {
                dotIndex--;
                if (dotIndex < 0)
                {
                    dotIndex = (int)areaCount - 1;
                }
            }
            else if (currentIndex < areaId)
            {
                dotIndex++;
                dotIndex %= (int)areaCount;
            }
            currentIndex = areaId;

            // C# % keeps the sign, so -1 % 5 is -1, and the next step turns it into 4.
            areaId %= (int)areaCount;

            if (areaId < 0)
            {
                areaId = (int)(areaCount + areaId);
            }

            go.GetComponent<AreaListItem>().areaID = (uint)areaId + 1;

            SetLogo();

            dots[dotIndex].color = dotEnable;
            dotEffect.parent = dots[dotIndex].transform;
            dotEffect.localPosition = Vector3.zero;
            dotEffect.localScale = Vector3.one;
        }
    }
}
