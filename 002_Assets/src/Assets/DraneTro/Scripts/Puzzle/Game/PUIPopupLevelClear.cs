/*
 * Shows the level-clear result and records the clear. Init displays the score, level and grade,
 * updates the world map's stored clear count and best grade, pays clovers for the first three
 * clears, and reports to the leaderboard when signed in. When nut time is on, a coroutine fills
 * the chestnut bar by the points earned, granting a chestnut each time the bar is full. The
 * buttons lead to the next level, a restart that costs a heart, package purchases, or a social
 * share. While the popup is enabled, the escape manager sends the back key to OnClose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class PUIPopupLevelClear : PUIBase
{
	public UILabel lbScore, lbLevel, lbClover;
	public GameObject goClearReward, goRewardNotice;
	public Animator ani;
	
	public UIProgressBar chestnutProgress;
	public float getPoint;
	Coroutine m_coroutine;

	public Animator aniGetNut;

	public GameObject clearWindow;
	public GameObject getNutWindow;

	const int MAX_GRADE = 3;

	#region MonoBehaviour
	public override void OnEnable()
	{
		base.OnEnable();
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable()
	{
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}
	#endregion

	public void Init(int level, int score, int grade)
	{		
		gameObject.SetActive(true);

		lbScore.text = string.Format(Localization.Get("PopLevel_clearscore", true), score.ToString("N0"));
		lbLevel.text = string.Format(Localization.Get("PopLevel_lv", true), level);

		ShowGrade(grade);

		// This must be read before AddStageClearCount below, otherwise a first clear would already
		// count as 1.
		bool firstClear = (0 >= GSingletonMono<PWorldMapManager>.Inst.GetStageClearCount (level));
		if (firstClear)
			GSingletonMono<PGameEventManager>.Inst.LevelClear++;

		// A flower is counted only when the stored best grade was below 3 and this run reaches 3,
		// so this has to run before UpdateStageClearGrade overwrites that best grade.
		if (GSingletonMono<PWorldMapManager>.Inst.GetStageClearGrade(level) != MAX_GRADE && grade == MAX_GRADE)
        {
			GSingletonMono<PQuestManager>.Inst.AddCount("Level", "Flower", 1);
			GSingletonMono<PGameEventManager>.Inst.GetFlower++;
        }

		// World map progress moves on only when the level just played is the newest unlocked
		// stage, not when an earlier one is replayed.
		if (GSingletonMono<PWorldMapManager>.Inst.playStageIndex == GSingletonMono<PWorldMapManager>.Inst.nowStageIndex)
			GSingletonMono<PWorldMapManager>.Inst.nowStageIndex++;

        GSingletonMono<PWorldMapManager>.Inst.UpdateStageClearGrade(level, grade);
		GSingletonMono<PWorldMapManager>.Inst.AddStageClearCount(level);

        // The count now includes this clear, so clears 1 to 3 pay grade - 1 clovers (grade 3 gives
        // 2) and later clears show the notice instead.
        bool getReward = (3 >= GSingletonMono<PWorldMapManager>.Inst.GetStageClearCount(level));
        if (getReward) {
            GSingletonMono<PUserManager>.Inst.Clover += grade - 1;
        }
		goClearReward.SetActive(getReward);
		goRewardNotice.SetActive(!getReward);

        if (GSingletonMono<PUserManager>.Inst.nutTime) {
            GetChestnut(grade);
            getNutWindow.SetActive(true);
            clearWindow.transform.localPosition = new Vector3(0, -50, 0);
        } else {
            getNutWindow.SetActive(false);
            clearWindow.transform.localPosition = new Vector3(0, -83, 0);
        }

		if (GSingletonMono<VELROBEXGameServicesManager>.Inst.authenticated)
		{
			// The leaderboard score adds 1000 per grade, so 12000 points at grade 3 reports 15000.
			int totalScore = score + (grade * 1000);
			GSingletonMono<VELROBEXGameServicesManager>.Inst.ReportScoreWithGlobalID ("Leardboard", totalScore, VELROBEXGameServicesManager.OnReportScoresCB);
		}
	}

	void ShowGrade(int grade)
	{
		// A grade of 0 or less fires no rating animation and leaves the clover label as it was.
		if (0 >= grade)
			return;

		ani.SetTrigger(string.Format("ScoreRating-{0}", grade));
		lbClover.text = string.Format("x{0}", grade-1);
	}

    void GetChestnut(int grade) {
        float maxChestnutPercent = 50f;
        // Rounding 3 to 5 gives 3, 4 or 5. With grade 3 and 4, getPoint = round(12 / 50 * 100) /
        // 100 = 0.24 of a full bar.
        float chestnutPercent = Mathf.Round(Random.Range(3f, 5f));
        getPoint = Mathf.Round((grade * chestnutPercent) / maxChestnutPercent * 100) / 100;
        chestnutProgress.value = GSingletonMono<PUserManager>.Inst.NutPoint;
        StartCoroutine(OnPlay());
    }

    /// <summary>
    /// Each frame moves 0.01 from getPoint into the bar, so 0.24 takes about 24 frames. When the
    /// bar reaches 1 it resets to 0, one chestnut is granted and the animation gets 0.8 seconds
    /// before filling goes on. The remaining fill is then stored, rounded to two decimals.
    /// </summary>
    IEnumerator OnPlay() {
        while (getPoint > 0) {
            if (chestnutProgress.value >= 1) {
                chestnutProgress.value = 0f;
                GSingletonMono<PUserManager>.Inst.Chestnut += 1;
                aniGetNut.SetTrigger("GetChestnut");
                yield return new WaitForSeconds(0.8f);
            }
            chestnutProgress.value += 0.01f;
            getPoint -= 0.01f;
            yield return null;
        }
        GSingletonMono<PUserManager>.Inst.NutPoint = Mathf.Round(chestnutProgress.value * 100) / 100;
    }

	#region Input
	// 다음 레벨
	public void OnNextLevel()
	{
		// The flag is set before loading the scene so the world map can read it after the load.
		GSingletonMono<PWorldMapManager>.Inst.nextPopup = true;
        GSingletonMono<PUserManager>.Inst.StageFailed = false;
		SceneManager.LoadScene("Admob");
	}
	#endregion

	// 프로모션
	#region Package/Promotion
	public void OnPackageGood1()
	{
		// The purchase popup opens only when 30 berries are held. Otherwise the shortfall popup
		// gets the balance and the balance minus the price, e.g. 20 and -10.
		if (GSingletonMono<PUserManager>.Inst.Berry < 30) {
            GSingletonMono<PUIManager>.Inst.uiPopupNotEnoughBerryForShop.gameObject.SetActive(true);
            GSingletonMono<PUIManager>.Inst.uiPopupNotEnoughBerryForShop.Init( GSingletonMono<PUserManager>.Inst.Berry, GSingletonMono<PUserManager>.Inst.Berry - 30);
        } else {
            GSingletonMono<PUIManager>.Inst.uiPopupPackagePurchase.gameObject.SetActive(true);
            GSingletonMono<PUIManager>.Inst.uiPopupPackagePurchase.Init(1, 30);
		}
	}

	public void OnPackageGood2()
	{
        // Same check as package 1 with a price of 54.
        if (GSingletonMono<PUserManager>.Inst.Berry < 54) {
            GSingletonMono<PUIManager>.Inst.uiPopupNotEnoughBerryForShop.gameObject.SetActive(true);
            GSingletonMono<PUIManager>.Inst.uiPopupNotEnoughBerryForShop.Init(GSingletonMono<PUserManager>.Inst.Berry, GSingletonMono<PUserManager>.Inst.Berry - 54);
        } else {
            GSingletonMono<PUIManager>.Inst.uiPopupPackagePurchase.gameObject.SetActive(true);
            GSingletonMono<PUIManager>.Inst.uiPopupPackagePurchase.Init(2, 54);
        }
	}
	#endregion

	#region FaceBook Share
	public void OnShare()
	{
        // When connected, the share text is picked by the current localization language, and any
        // unlisted language uses English. When not connected, a popup asks the player to connect
        // first.
        if (GSingletonMono<GFaceBookManager>.Inst.connected)
        {
            switch (Localization.language) {
            case "Korean":
                GSingletonMono<GFaceBookManager>.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID",
                                                                "펫vs.좀비2 : 좀비 바이러스",
                                                                "게임하는데 스트레스 받을 필요 있나요?!",
                                                                "https://share.example/game", OnFaceBookShareCB);
                break;
            case "Japanese":
                GSingletonMono<GFaceBookManager>.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID",
                                                                "ペット対ゾンビ2 : ゾンビウイルス",
                                                                "あなたはゲームをするためにストレスを感じる必要がありますか?",
                                                                "https://share.example/game", OnFaceBookShareCB);
                break;
            case "Chinese":
                GSingletonMono<GFaceBookManager>.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID",
                                                                "宠物与僵尸2 : 僵尸病毒",
                                                                "你需要强调玩游戏吗?",
                                                                "https://share.example/game", OnFaceBookShareCB);
                break;
            case "Portuguese":
                GSingletonMono<GFaceBookManager>.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID",
                                                                "Pet vs. Zombie 2 : Virus do zombi",
                                                                "Você precisa ser estressado para jogar?",
                                                                "https://share.example/game", OnFaceBookShareCB);
                break;
            default:
                GSingletonMono<GFaceBookManager>.Inst.ShareLink("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID",
                                                                "Pet vs. Zombie 2 : Zombie Virus",
                                                                "Do you need to be stressed to play game?",
                                                                "https://share.example/game", OnFaceBookShareCB);                
                break;
            }
        }
        else
        {
            GSingletonMono<PWorldMapUIManager>.Inst.uiPopupFBNeedConnection.gameObject.SetActive(true); 
        }
        
	}
	#endregion

	public void OnClose() {
        // Same as OnNextLevel except nextPopup is not set.
        GSingletonMono<PUserManager>.Inst.StageFailed = false;
        SceneManager.LoadScene("Admob");
    }

    #region Restart
    // 다시하기
    public void OnRestart()
	{
        // With no hearts and no heart event running, the heart shop opens with Restart as its
        // callback, so the restart waits for a purchase. Otherwise it happens right away.
        if (0 >= GSingletonMono<PUserManager>.Inst.Heart && !GSingletonMono<PGameEventManager>.Inst.HeratEvent.OnHeart)
        {
            GSingletonMono<PWorldMapUIManager>.Inst.uiPopupHeartShop.inGameContinue = true;
            GSingletonMono<PWorldMapUIManager>.Inst.uiPopupHeartShop.gameObject.SetActive(true);
            GSingletonMono<PWorldMapUIManager>.Inst.uiPopupHeartShop.Init(Restart);
        }
        else
        {
            Restart();
        }
	}

    private void Restart()
    {
        // While the heart event is on, restarting costs no heart.
        if (!GSingletonMono<PGameEventManager>.Inst.HeratEvent.OnHeart)
        {
            GSingletonMono<PUserManager>.Inst.Heart--;
        }
        GSingletonMono<PPlayManager>.Inst.Reset();
        gameObject.SetActive(false);
    }
    #endregion

    #region Callback

    void OnFaceBookShareCB(string postID, string error, bool IsCancelled)
	{
		// The shared popup appears only for a share that was neither cancelled nor failed.
		if (IsCancelled || !string.IsNullOrEmpty (error))
			return;
        GSingletonMono<PWorldMapUIManager>.Inst.uiPopupFBShared.gameObject.SetActive(true);
	}
	#endregion
}
