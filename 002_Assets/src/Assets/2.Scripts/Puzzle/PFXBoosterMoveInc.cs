using System.Collections;
using UnityEngine;

//------------------------------------------------------------------------
// 부스터 : 이동 물약 - 이동 수 표시 위에서 터지며 이동 수를 늘리고, 끝나면 꺼진다.
//------------------------------------------------------------------------
public class PFXBoosterMoveInc : MonoBehaviour
{
	public const string PATH = "Prefabs/Fx/Booster/Fx-Booster-2 (MoveInc)";
	public const float SHOW_DELAY = 0.5f;

	IEnumerator OnPlay()
	{
		// 물약 연출
		yield return new WaitForSeconds(SHOW_DELAY);

		// 이동 수 증가 (하나씩)
		GSingletonMono<PUIManager>.Inst.hudMoves.moveInc = PConfig.BOOSTER_MOVE_INC;
		yield return new WaitForSeconds(PConfig.BOOSTER_MOVE_INC * PConfig.BOOSTER_MOVE_INC_DELAY);

		GSingletonMono<GPoolManager>.Inst.Delete(gameObject);
	}

	//! 생성
	public static PFXBoosterMoveInc Create()
	{
		GameObject go = GSingletonMono<GPoolManager>.Inst.Add(PATH, GSingletonMono<PUIManager>.Inst.hudMoves.transform);
		PFXBoosterMoveInc fx = go.GetComponent<PFXBoosterMoveInc>();
		if (null == fx)
		{
			fx = go.AddComponent<PFXBoosterMoveInc>();
		}

		fx.StartCoroutine(fx.OnPlay());
		return fx;
	}
};//class PFXBoosterMoveInc : MonoBehaviour
