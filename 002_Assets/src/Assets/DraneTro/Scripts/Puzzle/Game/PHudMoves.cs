/*
 * Drives the in-game score HUD: the move count label, a score slider filled as a fraction of the
 * map's target score, three grade markers, and a rating prefab for the current grade. Init reads
 * the target score and the three percent thresholds from PBlockManager's map and places the
 * markers. SetScore then refreshes the labels and slider and swaps the rating prefab only when the
 * grade changes. Setting moveInc starts a coroutine that raises PPlayManager's move limit one step
 * at a time.
 */
using UnityEngine;
using System.Collections;

public class PHudMoves : PUIBase
{
	public UISprite[] sprGrade;
	public UILabel lbMoves;
	public UILabel lbScore;
	public UISprite sprScoreRating;
	public UISlider sldScore;
	public GameObject holderGrade;
	public int moveInc
	{
		set { StartCoroutine(OnMoveInc(value)); }
	}

	private const float GRADE_POS_BEGIN = -48f;
	private const float GRADE_POS_WIDTH = 96f;

	private string[] gradeName = { string.Empty, "ScoreRate1", "ScoreRate2", "ScoreRate3" };

	public void Init()
	{
		// Clearing prevGrade makes the next SetScore that reaches a grade above zero build a new
		// rating prefab.
		prevGrade = 0;
		if (null != goGrade)
			Destroy(goGrade);
		mapScore = GSingletonMono<PBlockManager>.Inst.map.score;

		step = GSingletonMono<PBlockManager>.Inst.map.step;
		for (int i = 0; i < 3; ++i)
		{
			Vector2 vPos = sprGrade[i].transform.localPosition;
			// Each threshold is a percent placed across a 96-unit bar that starts at -48, so 50
			// gives -48 + 0.5 * 96 = 0.
			vPos.x = GRADE_POS_BEGIN + ((step[i] / 100f) * GRADE_POS_WIDTH);
			sprGrade[i].transform.localPosition = vPos;
		}
	}

	public void SetMoves(int moves)
	{
		lbMoves.text = moves.ToString();
	}

	public void SetScore(int score)
	{
		lbScore.text = score.ToString("N0");

		mapScore = GSingletonMono<PBlockManager>.Inst.map.score;
		sldScore.value = (float)score / mapScore;

		int grade = GetGrade();
		// The rating object is rebuilt only on a grade change, not on every score update.
		if (prevGrade == grade)
			return;

		prevGrade = grade;
		if (0 == grade)
		{			
			sprScoreRating.enabled = false;
			return;
		}

		// 업데이트
		if (null != goGrade)
			Destroy(goGrade);
		goGrade = CreateScoreRating(grade);
	}

	GameObject CreateScoreRating(int grade)
	{
		string resource = string.Format("Prefabs/Score Rating-{0}", grade);
		GameObject go = Instantiate (Resources.Load (resource)) as GameObject;
		Transform tm = go.transform;
		tm.parent = holderGrade.transform;
		tm.localPosition = Vector3.zero;
		tm.localRotation = Quaternion.identity;
		tm.localScale = Vector3.one;

		return go;
	}

	GameObject goGrade;
	int prevGrade;
	int mapScore;

	int[] step;
	int GetGrade()
	{
		// The percent is truncated, so 0.999 gives 99. Scanning from the highest threshold down
		// returns the best grade reached: with thresholds {30, 60, 90}, 65 fails 90 and passes 60,
		// giving grade 2.
		int per = (int)(sldScore.value * 100);
		for (int i = 2; i >= 0; --i)
		{
			if (per >= step[i])
				return (i+1);
		}
		return 0;
	}

	IEnumerator OnMoveInc(int nValue)
	{		
		// One move is added per delay step, so an increase of 3 lands over three delays instead of
		// all at once.
		for(int i = 0; i < nValue; i++)
		{
			GSingletonMono<PPlayManager>.Inst.moveLimit ++;
			yield return new WaitForSeconds (PConfig.BOOSTER_MOVE_INC_DELAY);
		}
	}
}
