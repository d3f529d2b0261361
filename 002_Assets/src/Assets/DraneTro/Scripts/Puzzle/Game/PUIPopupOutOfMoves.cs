/*
 * Shown when moves run out. OnEnable fills the labels from PConfig and shows the free option only
 * while the play manager's isMovesAds is true. OnBuy pays ADD_MOVE_BERRY and OnFree clears that
 * flag; both then go through _AddMoves, which raises moveLimit, returns the play state to Idle and
 * closes the popup. OnClose only hides the popup.
 */
using UnityEngine;

// 이동 수 부족 : 베리로 이동 수를 사거나 (한 번은 무료), 닫으면 레벨 실패
public class PUIPopupOutOfMoves : PUIBase
{
	public UILabel uiLabelMoves;
	public UILabel uiLabelBerry;
	public UILabel uiLabelFreeMoves;
	public GameObject goFree;

	#region MonoBehaviour
	public override void OnEnable()
	{
		base.OnEnable();

		uiLabelMoves.text = string.Format("+{0}", PConfig.ADD_MOVE);
		uiLabelBerry.text = PConfig.ADD_MOVE_BERRY.ToString();
		uiLabelFreeMoves.text = string.Format("+{0}", PConfig.ADD_MOVE_FREE);
		// The free button is visible only while the one free use remains.
		goFree.SetActive(GSingletonMono<PPlayManager>.Inst.isMovesAds);

		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClose");
	}
	void OnDisable()
	{
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}
	#endregion

	#region Input
	// 베리로 이동 수 구매
	public void OnBuy()
	{
		int nBerry = GSingletonMono<PUserManager>.Inst.Berry;
		// A shortfall opens the not-enough-berry popup and leaves this popup open.
		if (nBerry < PConfig.ADD_MOVE_BERRY)
		{
			GSingletonMono<PUIManager>.Inst.uiPopupNotEnoughBerryForShop.gameObject.SetActive(true);
			GSingletonMono<PUIManager>.Inst.uiPopupNotEnoughBerryForShop.Init(nBerry, nBerry - PConfig.ADD_MOVE_BERRY);
			return;
		}

		GSingletonMono<PUserManager>.Inst.Berry -= PConfig.ADD_MOVE_BERRY;
		_AddMoves(PConfig.ADD_MOVE);
	}

	// 무료 이동 수 (레벨마다 한 번)
	public void OnFree()
	{
		if (false == GSingletonMono<PPlayManager>.Inst.isMovesAds)
			return;

		// The flag is cleared before moves are added, so a repeated click returns early.
		GSingletonMono<PPlayManager>.Inst.isMovesAds = false;
		_AddMoves(PConfig.ADD_MOVE_FREE);
	}

	// 포기 : 레벨 실패
	public void OnClose()
	{
		gameObject.SetActive(false);
	}
	#endregion

	#region Logic
	void _AddMoves(int nMoves)
	{
		GSingletonMono<GSoundManager>.Inst.Add("Sounds/RandomSkill (Add Moves)", false);
		GSingletonMono<PPlayManager>.Inst.moveLimit += nMoves;
		// The state is set back to Idle after moveLimit is raised, so play resumes with the new
		// moves.
		GSingletonMono<PPlayManager>.Inst.state = PPlayManager.E_STATE.Idle;
		gameObject.SetActive(false);
	}
	#endregion
}
