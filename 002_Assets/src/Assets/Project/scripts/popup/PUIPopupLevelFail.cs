/*
 * Popup shown when a level fails. Show plays the fail sound, writes the score and activates the
 * popup, which registers OnClose as the escape handler while it is enabled. Closing marks the
 * stage failed and loads the Admob scene. Restarting costs a heart unless the heart event is on,
 * and with no hearts left it opens the heart shop with Restart as the callback.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PUIPopupLevelFail : PUIBase
{
	public UILabel uiLabelScore;

	public override void OnEnable()
	{
		base.OnEnable();
		PEscapeManager.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable()
	{
		PEscapeManager.Inst.Pop(gameObject);
	}

	public void Show()
	{
		GSoundManager.Inst.Add("Sounds/Level Fail", false, null, 0);
		// N0 formats the score with group separators and no decimals in the current culture, e.g.
		// 12345 becomes 12,345.
		uiLabelScore.text = Localization.Get("PopLevel_failscore", true)+ GSingletonMono<PPlayManager>.Inst.score.ToString("N0");
		gameObject.SetActive(true);
	}

	public void OnClose()
	{
		GSingletonMono<PUserManager>.Inst.StageFailed = true;
		SceneManager.LoadScene("Admob");
	}

	public void OnRestart()
	{
		// Only zero or fewer hearts with the event off goes to the shop; in every other case the
		// restart happens at once.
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
		// During the heart event a restart is free, so a heart is taken only when the event is
		// off.
		if (!GSingletonMono<PGameEventManager>.Inst.HeratEvent.OnHeart)
		{
			GSingletonMono<PUserManager>.Inst.Heart--;
		}
		GSingletonMono<PPlayManager>.Inst.Reset();
		gameObject.SetActive(false);
	}
}
