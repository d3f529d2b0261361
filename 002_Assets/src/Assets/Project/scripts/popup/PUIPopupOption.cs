/*
 * In-game options popup that pauses play. Enabling it sets the time scale to 0 and registers
 * OnContinue for escape, and disabling it sets the scale back to 1 and unregisters. Restart and
 * go-to-map use the same heart check and scene change as the level-fail popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PUIPopupOption : PUIBase
{
	public override void OnEnable()
	{
		base.OnEnable();
		// Every path that hides the popup, including Restart and the shop branch, resumes time
		// through OnDisable.
		Time.timeScale = 0;
		PEscapeManager.Inst.Push(gameObject, "OnContinue");
	}
	void OnDisable()
	{
		Time.timeScale = 1;
		PEscapeManager.Inst.Pop(gameObject);
	}

	public void OnContinue()
	{
		gameObject.SetActive(false);
	}

	public void OnRestart()
	{
		if (0 >= GSingletonMono<PUserManager>.Inst.Heart && !GSingletonMono<PGameEventManager>.Inst.HeratEvent.OnHeart)
		{
			// Hiding the popup first runs OnDisable, so time resumes and the escape entry is
			// popped before the heart shop opens.
			gameObject.SetActive(false);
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
		if (!GSingletonMono<PGameEventManager>.Inst.HeratEvent.OnHeart)
		{
			GSingletonMono<PUserManager>.Inst.Heart--;
		}
		GSingletonMono<PPlayManager>.Inst.Reset();
		gameObject.SetActive(false);
	}

	public void OnGotoMap()
	{
		GSingletonMono<PUserManager>.Inst.StageFailed = true;
		SceneManager.LoadScene("Admob");
	}
}
