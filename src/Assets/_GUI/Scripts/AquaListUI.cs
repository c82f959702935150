/*
 * Lobby list of aquarium tanks. Each AquaListItem is filled from Aquarium.serverAqua with its tank
 * level, fish count and whether a grown fish exists. When no tank record matches its area, the
 * item gets default values instead. OnEnable fills the items, resets their tweens and plays a
 * staggered entrance two frames later. OnTop repeats only the data refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AquaListUI : CachedMonoBehaviour
{
    public List<AquaListItem> tanks;
    public UIScrollView sv;
    public UIGrid grid;

    private TweenPosition gridTween;
    private int delayFrame;

    void Awake()
    {
        gridTween = grid.GetComponent<TweenPosition>();

        for (int i = 0; i < tanks.Count; ++i)
        {
            tanks[i].TweenReset();
        }

        sv.ResetPosition();
    }

    public void Open()
    {
        cachedGameObject.SetActive(true);
    }

    public void OnTop()
    {
        for (int i = 0; i < tanks.Count; ++i)
        {
            FishTankData tank = Aquarium.serverAqua.GetTankData(tanks[i].areaNum);

            if (tank == null)
            {
                // With no tank record for this area, the item shows level 1 and zero fish, with
                // both flags false.
                tanks[i].Init(1, 0, false, false);
            }
            else
            {
                tanks[i].Init(tank.fishtankLV, Aquarium.serverAqua.GetTankCapacity(tanks[i].areaNum), Aquarium.serverAqua.MaxFishExist(tanks[i].areaNum), true);
            }
        }
    }

    void OnEnable()
    {
        for (int i = 0; i < tanks.Count; ++i)
        {
            FishTankData tank = Aquarium.serverAqua.GetTankData(tanks[i].areaNum);

            if (tank == null)
            {
                tanks[i].Init(1, 0, false, false);
            }
            else
            {
                tanks[i].Init(tank.fishtankLV, Aquarium.serverAqua.GetTankCapacity(tanks[i].areaNum), Aquarium.serverAqua.MaxFishExist(tanks[i].areaNum), true);
            }

            tanks[i].TweenReset();
        }

        grid.repositionNow = true;

        // The grid repositions before the tweens run after two frames. Tanks then start 0.1 apart,
        // so the third tank (i = 2) waits 0.2.
        delayFrame = Time.frameCount + 2;
        StartCoroutine(Playtween());
    }

    IEnumerator Playtween()
    {
        while (Time.frameCount != delayFrame)
        {
            yield return null;
        }

        for (int i = 0; i < tanks.Count; ++i)
        {
            tanks[i].PlayTween(i * 0.1f);
        }

        gridTween.ResetToBeginning();
        gridTween.PlayForward();
    }

    void OnDisable()
    {
    }

    public void OnPvPAquaBtn()
    {
        PvPAquariumPopup.Create(2, 12, false);
    }


}
