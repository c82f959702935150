/*
 * Stages the final catch jump. Init hides the fishing line, parents the prize can, the prize chest
 * or the caught fish body under fishSpot, scales fishSpot and plays a jump clip. OnEndCeremony
 * shows the line again, ends the camera's final jump, sets timeScale back to 1 and hides the body.
 */
using UnityEngine;

public class BattleCeremony : SingletonMonoBehaviour<BattleCeremony>
{
    /// <summary>
    /// Indexed by the numeric value of FinalJumpCase, so the eight entries must follow that enum's
    /// order; index 1, for example, scales fishSpot by 2.8.
    /// </summary>
    public static readonly float[] finalJumpScale = new float[]{ 2.2f, 2.8f, 3.5f, 5f, 2f, 3.2f, 4.3f, 5.5f };
    public Transform fishSpot; 
    public GameObject body;
    public Animation finalJumpAnim;

    #region 낚시 피니시
    public void Init()
    {
        FishLineRenderer.Instance.vectorLine.vectorObject.SetActive(false);

        // A prize that is neither CAN nor CHEST attaches nothing, but still gets the 2.8 scale and
        // the Catch_a clip.
        if (Battle.Instance.fd.attribute.Prize)
        {
            if (Battle.Instance.fd.attribute.AType == AppearType.CAN)
            {
                BattleMap.Instance.can.SetActive(true);
                Transform trans = BattleMap.Instance.can.transform;
                trans.parent = fishSpot;
                trans.localPosition = Vector3.zero;
                trans.localRotation = Quaternion.Euler(0, 90, 0);
                trans.localScale = GameObjectUtil.CreateVector3(0.1f);
            }
            else if (Battle.Instance.fd.attribute.AType == AppearType.CHEST)
            {
                BattleMap.Instance.box.SetActive(true);
                Transform trans = BattleMap.Instance.box.transform;
                trans.parent = fishSpot;
                trans.localPosition = Vector3.zero;
                trans.localRotation = Quaternion.Euler(0, 0, -90);
                trans.localScale = new Vector3(0.72f, 0.51f, 0.51f);
            }
            fishSpot.localScale = GameObjectUtil.CreateVector3(2.8f);
            finalJumpAnim.Play("Catch_a");
        }
        else
        {
            // The fish body is reset to zero position, no rotation and unit scale, so fishSpot's
            // scale alone decides its size in the jump.
            Transform trans = FishLineRenderer.Instance.fish.fishBody.transform;
            trans.parent = fishSpot;
            trans.localPosition = Vector3.zero;
            trans.localRotation = Quaternion.identity;
            trans.localScale = Vector3.one;

            ServerFishData data =  GameManager.Instance.GetFishDataByID(Battle.Instance.fd.attribute.fishID);
            FishScaler fish = data.GetFishScale();
            int index = (int)fish.finalJumpCase;
            fishSpot.localScale = GameObjectUtil.CreateVector3(finalJumpScale[index]);
            switch (fish.finalJumpCase)
            {
                case FinalJumpCase.f1:
                case FinalJumpCase.f2:
                case FinalJumpCase.f3:
                case FinalJumpCase.f4:
                    finalJumpAnim.Play("Catch_a"); break;
                case FinalJumpCase.a1:
                case FinalJumpCase.a2:
                    finalJumpAnim.Play("Catch_A_80"); break;
                case FinalJumpCase.b1:
                case FinalJumpCase.b2:
                    finalJumpAnim.Play("Catch_B"); break;
            }
        }
        BattleUI.Instance.finalJumpFlare.Play(true);
        body.SetActive(true);
    }

    public void OnEndCeremony()
    {
        FishLineRenderer.Instance.vectorLine.vectorObject.SetActive(true);
        CameraMovement.Instance.FinalJumpEnd();
        // Restores normal game speed, whatever time scale was in effect during the jump.
        Time.timeScale = 1;
        body.SetActive(false);
    }
    #endregion
}
