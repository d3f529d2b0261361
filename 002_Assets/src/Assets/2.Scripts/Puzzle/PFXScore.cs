/*
 * Floats a pooled score label upward for SHOW_TIME seconds and then returns it to the pool. Create
 * resets the position and timer and writes the score with thousands separators.
 */
using UnityEngine;

//------------------------------------------------------------------------
// 점수 표시 : 보드 위에 얻은 점수를 띄우고 잠시 뒤 사라진다.
//------------------------------------------------------------------------
public class PFXScore : MonoBehaviour
{
	public const string PATH = "Prefabs/Fx/Score/Fx Score";
	public const float SHOW_TIME = 1.0f;
	public const float MOVING_SPEED = 40.0f;

	public UILabel uiLabelScore;

	float m_fTime;

	void OnEnable()
	{
		m_fTime = 0.0f;
	}

	void Update()
	{
		m_fTime += Time.deltaTime;
		// The label rises MOVING_SPEED local units per second, so it travels 40 units during the
		// 1-second show.
		transform.localPosition += new Vector3(0.0f, MOVING_SPEED * Time.deltaTime, 0.0f);

		if (SHOW_TIME <= m_fTime)
		{
			GSingletonMono<GPoolManager>.Inst.Delete(gameObject);
		}
	}

	//! 생성
	public static PFXScore Create(Transform tmParent, int nScore)
	{
		GameObject go = GSingletonMono<GPoolManager>.Inst.Add(PATH, tmParent);
		// There is no AddComponent fallback here, so the prefab must already carry PFXScore with
		// uiLabelScore assigned.
		PFXScore fx = go.GetComponent<PFXScore>();

		// The timer is reset here as well as in OnEnable, so it starts at zero whether or not the
		// pool re-enables the object.
		fx.m_fTime = 0.0f;
		fx.transform.localPosition = Vector3.zero;
		fx.uiLabelScore.text = nScore.ToString("N0");
		return fx;
	}
};//class PFXScore : MonoBehaviour
