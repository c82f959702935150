/*
 * Draws ten indicator lights for guild casting progress, working out how many casts are done from
 * the remaining count in StageManager. Awake anchors the widget to BattleUI's root object once.
 * OnEnable recolours every light each time the object is shown and moves the focus marker onto the
 * next light to be filled.
 */
using UnityEngine;

public class GuildCastInfo : MonoBehaviour
{
	public Color catchedColor;
	public Color readyColor;
	public Color noCatchColor;
	public Color catchedTopColor;
	public Color catchedBtColor;
	public Color readyTopColor;
	public Color readyBtColor;
	public Color noCatchTopColor;
	public Color noCatchBtColor;
	public Transform focus;
	public int leftAnchor;
	public int rightAnchor;
	public int bottomAnchor;
	public int topAnchor;
	public float left;
	public float right;
	public float top;
	public float bottom;
	public UISprite[] lights;
	public UISprite[] lightsBack;

	private void Awake()
	{
		UIWidget component = base.GetComponent<UIWidget>();
		component.SetAnchor(SingletonMonoBehaviour<BattleUI>.Instance.cachedGameObject, this.left, this.leftAnchor, this.bottom, this.bottomAnchor, this.right, this.rightAnchor, this.top, this.topAnchor);
	}

	private void OnEnable()
	{
		// Example: a remaining count of 7 gives castsDone 3, so lights 0 to 2 get the caught
		// colours, light 3 the ready colours, and lights 4 to 9 the no-catch colours. The lights
		// and lightsBack arrays each need at least ten entries.
		int castsDone = 10 - Singleton<StageManager>.Instance.guildCastingCount;
		for (int i = 0; i < castsDone; i++)
		{
			this.lights[i].color = this.catchedColor;
			this.lightsBack[i].gradientTop = this.catchedTopColor;
			this.lightsBack[i].gradientBottom = this.catchedBtColor;
		}
		for (int j = castsDone; j < 10; j++)
		{
			// Only the first light that is not done, at index castsDone, gets the ready colours.
			this.lights[j].color = ((j != castsDone) ? this.noCatchColor : this.readyColor);
			this.lightsBack[j].gradientTop = ((j != castsDone) ? this.noCatchTopColor : this.readyTopColor);
			this.lightsBack[j].gradientBottom = ((j != castsDone) ? this.noCatchBtColor : this.readyBtColor);
		}
		// When all ten casts are done there is no next light, so the focus is hidden rather than
		// indexing lights[10].
		if (castsDone == 10)
		{
			this.focus.gameObject.SetActive(false);
		}
		else
		{
			this.focus.parent = this.lights[castsDone].cachedTransform;
			this.focus.localPosition = Vector3.zero;
			// Tells NGUI that the reparented focus widgets have a new parent, so they pick up the
			// new hierarchy.
			NGUITools.MarkParentAsChanged(this.lights[castsDone].cachedGameObject);
		}
	}
}
