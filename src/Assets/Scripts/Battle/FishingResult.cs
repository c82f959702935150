/*
 * Shows the catch result: either a prize can or chest is moved into the result UI, or the battle
 * fish body is placed, scaled and pushed at fishPoint with a wider fishing line. Awake caches
 * components from fishPoint and starts hidden, SetResult picks the prize or fish path, and
 * SetResultEnable toggles the root along with the push or the line-width reset.
 */
using UnityEngine;

public class FishingResult : SingletonMonoBehaviour<FishingResult>
{
	public Transform fishPoint;
	public GameObject root;
	public Transform startLinePos;
	public Transform finalJumpPivot;

	/// <summary>
	/// RotateAround on fishPoint; its rigid body receives the push when the result is shown.
	/// </summary>
	private RotateAround rat;
	private Rigidbody body;

	protected override void Awake()
	{
		base.Awake();

		// fishPoint must carry RotateAround, because SetResultEnable(true) uses its rigid body.
		this.body = this.fishPoint.GetComponent<Rigidbody>();
		this.rat = this.fishPoint.GetComponent<RotateAround>();

		SetResultEnable(false);
	}

	public void SetResultEnable(bool enable)
	{
		root.SetActive(enable);

		if (enable)
		{
			this.rat.rigid.AddForce(Vector3.forward * 10f);
		}
		else if (SingletonMonoBehaviour<FishLineRenderer>.Instance != null &&
			SingletonMonoBehaviour<FishLineRenderer>.Instance.vectorLine != null)
		{
			SingletonMonoBehaviour<FishLineRenderer>.Instance.SetLineWidth(0.5f);
		}
	}

	public void SetResult()
	{
		NGUITools.SetLayer(SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.fishBody, 8);
		SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.fishBody.SetActive(false);
		SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.enabled = false;

		// Prize catches show their item and root without the line width change or the push from
		// SetResultEnable; only CAN and CHEST move an item.
		if (Battle.Instance.fd.attribute.Prize)
		{
            if (Battle.Instance.fd.attribute.AType == AppearType.CAN)
            {
				SingletonMonoBehaviour<BattleMap>.Instance.can.transform.SetParent(
                    SingletonMonoBehaviour<BattleUI>.Instance.pveResult.canSpot);
				SingletonMonoBehaviour<BattleMap>.Instance.can.transform.localPosition = Vector3.zero;
				SingletonMonoBehaviour<BattleMap>.Instance.can.transform.localScale = Vector3.one;
				SingletonMonoBehaviour<BattleMap>.Instance.can.transform.localRotation = Quaternion.identity;
            }
            else if (Battle.Instance.fd.attribute.AType == AppearType.CHEST)
            {
				SingletonMonoBehaviour<BattleMap>.Instance.box.transform.SetParent(
                    SingletonMonoBehaviour<BattleUI>.Instance.pveResult.boxSpot);
				SingletonMonoBehaviour<BattleMap>.Instance.box.transform.localPosition = Vector3.zero;
				SingletonMonoBehaviour<BattleMap>.Instance.box.transform.localScale = Vector3.one;
				SingletonMonoBehaviour<BattleMap>.Instance.box.transform.localRotation = Quaternion.identity;
            }

			root.SetActive(true);
		}
		else
		{
			float yOffset = 0f;
			// Lighter fish sit lower: below 100 gives -1.5, 100 to 149 gives -1, 150 or more stays
			// 0; e.g. weight 120 gives -1.
			if (Battle.Instance.fd.attribute.Weight < 100)
			{
				yOffset = -1.5f;
			}
			else if (Battle.Instance.fd.attribute.Weight < 150)
			{
				yOffset = -1f;
			}

			SingletonMonoBehaviour<FishLineRenderer>.Instance.SetLineWidth(1f);
	
			SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.fishBody.transform.SetParent(
				fishPoint);
			SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.fishBody.transform.localRotation = 
				Quaternion.Euler(0f, 180f, 90f);
			SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.fishBody.transform.localPosition = 
				new Vector3(0f, yOffset, 0f);

			ServerFishData fishData = SingletonMonoBehaviour<GameManager>.Instance.
				GetFishDataByID(Battle.Instance.fd.attribute.fishID);

			FishScaler scaler = fishData.GetFishScale();
			// Uniform scale 1.5 times finalJumpScale, e.g. 2 gives (3, 3, 3).
			SingletonMonoBehaviour<FishLineRenderer>.Instance.fish.fishBody.transform.
				localScale = GameObjectUtil.CreateVector3(scaler.finalJumpScale * 1.5f);

			SetResultEnable(true);
		}
	}
}
