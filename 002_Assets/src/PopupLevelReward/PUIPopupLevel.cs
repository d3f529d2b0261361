using UnityEngine;
using UnityEngine.SceneManagement;

// [203] 월드맵 레벨 팝업: 레벨 번호, 클리어 등급, 보상 레벨 표시 / 플레이 버튼으로 레벨 시작
public class PUIPopupLevel : PUIBase {
	public UILabel uiLabelLevel;		//set by inspector
	public GameObject goReward;			//set by inspector (보상 레벨 표시)
	public GameObject[] goFlowers;		//set by inspector (클리어 등급 1~3)

	private int m_nStageID;
	private int m_nStageIndex;
	private bool m_IsReward;
	//--------------------------------------------------------
	public int stageID {
		get {
			return m_nStageID;
		}
	}
	public int stageIndex {
		get {
			return m_nStageIndex;
		}
	}
	//--------------------------------------------------------
	public override void OnEnable() {
		base.OnEnable();
		// OnClose is registered with the escape manager while the popup is shown, and OnDisable
		// removes it, so each push has a matching pop.
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	//--------------------------------------------------------
	void OnDisable() {
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}
	//--------------------------------------------------------
	public void Init(int nStageID, int nStageIndex, bool IsReward) {
		m_nStageID = nStageID;
		m_nStageIndex = nStageIndex;
		m_IsReward = IsReward;

		// The label shows the stage ID. The stage index is kept for the reward lookup and for the
		// Level scene.
		uiLabelLevel.text = string.Format(Localization.Get("PopLevel_lv", true), m_nStageID);

		// 보상을 아직 받지 않은 보상 레벨
		goReward.SetActive(m_IsReward && GSingletonMono<PWorldMapManager>.Inst.GetRewardStage(m_nStageIndex));

		int nGrade = GSingletonMono<PWorldMapManager>.Inst.GetStageClearGrade(m_nStageID);
		// Shows the first nGrade flowers: grade 0 shows none, and a grade above the array length
		// shows all of them.
		for (int i = 0; i < goFlowers.Length; ++i) {
			goFlowers[i].SetActive(i < nGrade);
		}

		gameObject.SetActive(true);
	}
	//--------------------------------------------------------
	// event handlers
	public void OnPlay() {
		// 하트가 없으면 하트 상점 (무한 하트 이벤트 날은 하트 없이 플레이)
		PGameEventManager eventMgr = GSingletonMono<PGameEventManager>.Inst;
		if (0 >= GSingletonMono<PUserManager>.Inst.Heart && (null == eventMgr.HeratEvent || !eventMgr.HeratEvent.OnHeart)) {
			GSingletonMono<PWorldMapUIManager>.Inst.uiPopupHeartShop.gameObject.SetActive(true);
			// ChangeLevelScene is handed to the shop instead of being called here.
			GSingletonMono<PWorldMapUIManager>.Inst.uiPopupHeartShop.Init(ChangeLevelScene);
			return;
		}

		ChangeLevelScene();
	}
	//--------------------------------------------------------
	public void OnClose() {
		gameObject.SetActive(false);
	}
	//--------------------------------------------------------
	void ChangeLevelScene() {
		// 무한 하트 이벤트 날에는 하트를 쓰지 않는다
		PGameEventManager eventMgr = GSingletonMono<PGameEventManager>.Inst;
		if (null == eventMgr.HeratEvent || !eventMgr.HeratEvent.OnHeart) {
			GSingletonMono<PUserManager>.Inst.Heart--;
		}

		// 일반 레벨: 딸기 레벨 표시를 끄고, 돌아오면 네비 위치로 스크롤
		eventMgr.CheckStrawBerryLevel = false;
		// These are set before LoadScene so the Level scene can read which stage to play.
		GSingletonMono<PWorldMapManager>.Inst.updateScrollPos = false;
		GSingletonMono<PWorldMapManager>.Inst.playStageIndex = m_nStageIndex;

		SceneManager.LoadScene("Level");
	}
	//--------------------------------------------------------
}
