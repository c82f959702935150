/*
 * Runs the lobby's area carousel: a centered child picks one of five area pages, and its dot index
 * drives the spot tween, the area logo and the collect-reward badge. UICenterOnChild reports each
 * centering to OnCenter, and the first report after OnEnable instead jumps the scroll view to the
 * static openPage. The static Instance lets popups reach the live screen, for example to unlock a
 * sub-area after a map open popup closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapSelectUI : StackableUI {
	
	public SubAreaListItem [] subArea;
	public GameObject areaScrollView;
	public UICenterOnChild centerOnChild;
	public UISprite[] dots;
	public Transform [] areaLogos;
	public UIPlayTween logoEnterTween;
	public Transform logoSpot;
	public Transform dotEffect;
	public ParticleSystem[] logoParticle;
	/// <summary>
	/// Page to jump to on the first centering after the screen is enabled; other code sets it to
	/// land on a page other than the first.
	/// </summary>
	public static int openPage = 0;		//열어줘야할 엑 페이지가 있을경우에 대한 변수. 주력 서해 있을 때 어류도감에서 주력서해 물고기를 터치 했지만 현재 윗캄이나 기타 어류 페이지를 보고 있을 경우 해결책 없었음.

	public int initArea;
	
	public GameObject collectNotify;
	
	
	/// <summary>
	/// Last page already applied, used to skip repeated centerings on the same page.
	/// </summary>
	int currentIndex = 0;
	int dotIndex = 0;		//인디케이터가 움직이는 양상이 다소 다르므로 변수를 별도로 둔다
	uint areaCount;
	GameObject currentLogo;
	
	UIPlayTween mSpotTween = null;
	
	bool bInit = false;
	
	static MapSelectUI instance;
	public static MapSelectUI Instance {
		get { return instance; }
	}
	
	/// <summary>
	/// Logo for page 0 is set up at wake, before any centering has happened.
	/// </summary>
	void Awake () {
		instance = this;
		
		centerOnChild.onCenter = OnCenter;
		
		SetLogo();
		
	}
	
	/// <summary>
	/// Marks the next OnCenter call as the first one after enabling, which triggers the openPage
	/// jump.
	/// </summary>
	void OnEnable() {
		bInit = true;
	}

	protected override void OnDestroy () {
		base.OnDestroy();
		instance = null;
		
	}
	
	public override void OnTop () {
		base.OnTop();

		checkCollectNotify();
	}
	
	public void Init() {
		Singleton<StageManager>.Instance.inGuildMapSelect = false;
		
		currentIndex = 0;
        dotIndex = 0;
		
		Open();
	}
	
	/// <summary>
	/// Child names "100" to "500" map to dot indices 0 to 4; any other name leaves dotIndex as it
	/// was.
	/// </summary>
	void OnCenter(GameObject go) {	
		
		if(bInit) {
			if(dotIndex != openPage) {		//기본값은 1번째 페이지이지만 주력서해 이어서 모험시 열려진 어류도감을 보고 있을 경우 주력서해로 이동해줘야 한다
				// Pages are 962 units apart, so openPage 2 moves the spring target to x = -1924.
				areaScrollView.GetComponent<SpringPanel>().target = new Vector3(-962*openPage, 0.0f);
				dotIndex = openPage;
			}
			bInit = false;
		} else if(go.name.Equals("100")) {
            dotIndex = 0;
        } else if(go.name.Equals("200")) {
            dotIndex = 1;
        } else if(go.name.Equals("300")) {
            dotIndex = 2;
        } else if(go.name.Equals("400")) {
            dotIndex = 3;
        } else if(go.name.Equals("500")) {
            dotIndex = 4;
        }
		
		if(currentIndex == dotIndex) {
			return;
		}
		
		currentIndex = dotIndex;
		
		// The previous spot's tween plays in reverse before the newly centered child's tween plays
		// forward.
		if(mSpotTween != null) {
			mSpotTween.Play (false);
		}
		mSpotTween = go.GetComponent<UIPlayTween>();
		mSpotTween.Play (true);

		SetLogo();
		
		checkCollectNotify();
	}
	
	void checkCollectNotify() {
		// Area id comes from the page: dot index 2 asks for quests of area 300. The badge shows if
		// at least one quest there can still be rewarded.
		List<CollectQuestData> colllectDatas = GameManager.Instance.GetCollectQuestDataOnArea((uint)(dotIndex+1)*100);
		
		bool isRemainReward = false;
		for(int i = 0; i < colllectDatas.Count; i++) {
			if(Singleton<Collect>.Instance.collectlist.CanReward(colllectDatas[i].questID)) {
				isRemainReward = true;
				break;
			}
		}
		collectNotify.SetActive(isRemainReward);
	}
	
	void SetLogo() {
		// The outgoing logo is stopped, reset and moved back beside the entrance tween with its
		// rotation and scale restored, and then replayed.
		if(currentLogo != null) {
			currentLogo.GetComponent<UIPlayTween>().Stop();
			currentLogo.GetComponent<UIPlayTween>().ResetToBeginning();
			currentLogo.transform.parent = logoEnterTween.transform.parent;
			currentLogo.transform.localRotation = Quaternion.identity;
			currentLogo.transform.localScale = Vector3.one;
			currentLogo.GetComponent<UIPlayTween>().Play(true);
		}
		
		// logoSpot is emptied before the logo for the current dot index is moved onto it, which
		// needs areaLogos to hold an entry for every page and logoParticle at least two entries.
		GameObjectUtil.ClearChild(logoSpot);
		
		currentLogo = areaLogos[dotIndex].gameObject;
		currentLogo.GetComponent<UIPlayTween>().Stop();
		currentLogo.GetComponent<UIPlayTween>().ResetToBeginning();
		areaLogos[dotIndex].parent = logoSpot;
		areaLogos[dotIndex].localPosition = Vector3.zero;
		areaLogos[dotIndex].localRotation = Quaternion.identity;
		areaLogos[dotIndex].localScale = Vector3.one;
		areaLogos[dotIndex].gameObject.SetActive(true);
		logoParticle[0].Play ();
		logoParticle[1].Play ();

		logoEnterTween.Stop();
		logoEnterTween.ResetToBeginning();
		logoEnterTween.Play(true);
	}
	
	public void onOpenCollectQuest() {
		// Uses currentIndex + 1 as the area number, so page 0 opens area 1.
		CollectQuestPopup.CreateWithDepthTargetPanel(GetComponent<UIPanel>(), 2, (byte)(currentIndex+1));
	}
	
	/// <summary>
	/// Unlocks only the first list item whose id matches; an unknown id does nothing.
	/// </summary>
	public void UnlockSubArea(uint subarea_id) {
		for(int i=0; i<subArea.Length; i++) {
			if(subArea[i].subAreaID == subarea_id) {
				subArea[i].OnUnlockBtn();
				break;
			}
		}
	}

}
