/*
 * Drives the battle gauge. It moves a UI transform down while the player pulls and back up
 * otherwise, holding it between -60 and 0 on local y, and plays the matching reeling tween group.
 * It shakes the gauge when the spot generator's spot is on and entered.
 */
using UnityEngine;

public class BattleGauges : MonoBehaviour 
{
	[Range(0, 100)]
	private float moveY;

	public UIPlayTween gaugeShaker;
    public Transform moveUI;
    public UIPlayTween reelingTween;

    // 게이지를 흔든다.
    public void ShakeBattleGauge(int group)
    {
        // Does nothing while the shaker component is disabled.
        if (!gaugeShaker.enabled)
            return;
        gaugeShaker.tweenGroup = group;
        gaugeShaker.Play(true);
    }

    public void ResetBattleGage()
    {
        moveUI.localPosition = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// isPull가 true면 내려가고 false면 올라간다.
    /// </summary>
    public void MoveBattleGage(bool isPull)
    {
        if (isPull)
        {
            Vector3 tempVec = moveUI.localPosition;

            // Each call moves it by deltaTime times 0.05; once it reaches -60 it snaps to exactly
            // (0, -60, 0), which also zeroes x and z.
            if (tempVec.y > -60)
            {
                moveUI.Translate(0, -1 * Time.deltaTime * 0.05f, 0);
            }
            else
                moveUI.localPosition = new Vector3(0, -60, 0);

            if(SingletonMonoBehaviour<BattleUI>.Instance.spotGenerator.SpotOn &&
                SingletonMonoBehaviour<BattleUI>.Instance.spotGenerator.SpotAreaEnter)
                ShakeBattleGauge(1);
            // Pulling plays tween group 0, and releasing plays group 1.
            reelingTween.tweenGroup = 0;
            reelingTween.Play(true);
            
        }
        else
        {
            if (moveUI.localPosition.y < 0)
            {
                moveUI.Translate(0, 1 * Time.deltaTime * 0.05f, 0);
            }
            else
                moveUI.localPosition = new Vector3(0, 0, 0);

            reelingTween.tweenGroup = 1;
            reelingTween.Play(true);
        }
    }
}
