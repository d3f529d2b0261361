/*
 * Tutorial popup that shows one step object at a time. Start selects step 0. Next advances through
 * the steps and shows the confirm object at the last one. Skip, confirm and escape all just hide
 * the popup.
 */
using UnityEngine;

public class PUIPopupTutorial : PUIBase
{
	public GameObject[] goStep;
	public GameObject goConfirm;

	private int m_nStep = -1;
	public int step
	{
		get
		{
			return m_nStep;
		}
		set
		{
			if (m_nStep != value)
			{
				// m_nStep starts at -1, so the first assignment hides nothing. Values outside
				// goStep are stored but show no object.
				if (0 <= m_nStep && goStep.Length > m_nStep)
				{
					goStep[m_nStep].SetActive(false);
				}
				m_nStep = value;
				if (0 <= m_nStep && goStep.Length > m_nStep)
				{
					goStep[m_nStep].SetActive(true);
				}				
			}
		}
	}
	void Start()
	{
		step = 0;
	}

	public override void OnEnable()
	{
		base.OnEnable();
		PEscapeManager.Inst.Push(gameObject, "OnClickSkip");
	}
	void OnDisable()
	{
		PEscapeManager.Inst.Pop(gameObject);
	}

	public void OnClickNext()
	{
		// With 3 steps, Next moves from step 0 to 1 to 2. At step 2 it shows goConfirm instead.
		if (goStep.Length - 1 > m_nStep)
		{
			++step;
		}
		else
		{
			goConfirm.SetActive(true);
		}
	}

	public void OnClickSkip()
	{
		gameObject.SetActive(false);
	}

	public void OnClickConfirm()
	{
		gameObject.SetActive(false);
	}
}
