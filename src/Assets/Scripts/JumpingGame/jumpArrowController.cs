/*
 * Forwards arrow enter, exit and finish events to the jump indicator on BattleUI, and does nothing
 * when no BattleUI instance exists.
 */
using UnityEngine;

public class jumpArrowController : CachedMonoBehaviour
{
    public void OnEnterArrow()
    {
        if (SingletonMonoBehaviour<BattleUI>.Instance != null)
            SingletonMonoBehaviour<BattleUI>.Instance.jumpIndicator.OnEnterArrow();
    }

    public void OnExitArrow()
    {
        if (SingletonMonoBehaviour<BattleUI>.Instance != null)
            SingletonMonoBehaviour<BattleUI>.Instance.jumpIndicator.OnExitArrow();
    }

    public void OnFinishArrow()
    {
        if (SingletonMonoBehaviour<BattleUI>.Instance != null)
            SingletonMonoBehaviour<BattleUI>.Instance.jumpIndicator.OnFinishArrow();
    }
}
