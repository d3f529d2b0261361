/*
 * A stage button on the world map. Awake finds optional child parts by name and routes clicks to
 * OnClickStage. If the lock child is present, the stage is a boss stage, which changes the clear
 * marker SetClear builds and the parts it toggles. OnClickStage checks hearts, map navigation and
 * lock state before opening a popup.
 */
using UnityEngine;

public class PUIStage : PUIBase
{
	public Transform tmCache
	{
		get
		{
			// The transform is cached on first access so later Find calls reuse it.
			if (null == m_tmCache)
				m_tmCache = transform;
			return m_tmCache;
		}
	}

	#region IPUIObject functions
	private Transform m_tmCache;
	private Transform m_tmRoadUnclear;
	private Transform m_tmRoadClear;
	private Transform m_tmLocked;
	private UILabel m_uiLablNum;
	private int m_nStageID;

	public string id { get; set; }
	public Vector3 pos { get; set; }
	public int stageIndex { get; set; }
	public bool lockStage { get; set; }
	public bool reward { get; set; }

	private UISprite[] m_uiSpriteChild;
	private UILabel[] m_uiLabelChild;
	private UISprite m_uiStageButton;
	private GameObject m_goClear;
	private Animator m_animatorClear;
	private bool m_IsClear = false;
	/// <summary>
	/// This property is set-only. It enables or disables the child renderers cached in Awake
	/// without deactivating the objects, and it does nothing before Awake.
	/// </summary>
	public bool visible
	{
		set
		{
			if( m_uiSpriteChild != null )
			{
				for( int i = 0; i < m_uiSpriteChild.Length; ++i )
				{
					m_uiSpriteChild[i].enabled = value;
				}
			}
			if( m_uiLabelChild != null )
			{
				for( int i = 0; i < m_uiLabelChild.Length; ++i )
				{
					m_uiLabelChild[i].enabled = value;
				}
			}
		}
	}

	public int stageID
	{
		get
		{
			return m_nStageID;
		}
		set
		{
			m_nStageID = value;

			// Only normal stages get their number written here; boss stages, which have the lock
			// child, keep their label unchanged.
			if( null != m_uiLablNum && null == m_tmLocked )
			{
				m_uiLablNum.text = m_nStageID.ToString();
			}
		}
	}	

	public override void Awake()
	{
		base.Awake();

		m_tmRoadUnclear = tmCache.Find("Sprite (Road) D");
		m_tmRoadClear = tmCache.Find("Sprite (Road)");
		m_tmLocked = tmCache.Find("Stage Lock (Deco)");

		if( null != tmCache.Find( "Reward Level" ) )
		{
			reward = true;
		}
		else
		{
			reward = false;
		}

		Transform tmNum = tmCache.Find("Label (Level)");
		if (null != tmNum)
		{
			m_uiLablNum = tmNum.gameObject.GetComponent<UILabel>();
		}

		m_uiSpriteChild = GetComponentsInChildren<UISprite>();
		m_uiLabelChild = GetComponentsInChildren<UILabel>();

		// The first sprite with exactly this name becomes the button sprite that SetClear
		// restyles.
		for( int i = 0; i < m_uiSpriteChild.Length; ++i )
		{
			if( m_uiSpriteChild[i].name.Equals("Sprite (StageBtn)") )
			{
				m_uiStageButton = m_uiSpriteChild[i];
				break;
			}
		}

		// Clicking sends OnClickStage to this object by method name, so renaming that method stops
		// clicks from working.
		UIButtonMessage message = gameObject.AddComponent<UIButtonMessage>();
		message.target = this.gameObject;
		message.functionName = "OnClickStage";
	}

	public void SetClear( int nClear, bool IsAnimation )
	{
		// nClear is a rating: any positive value counts as cleared and picks the prefab suffix,
		// e.g. 3 loads "Level Rating on Map-3".
		m_IsClear = nClear > 0 ? true : false;

		if( m_IsClear )
		{
			if( null != m_goClear )
			{
				Destroy(m_goClear);
			}

			string strPath = string.Empty;
			string strAnimationTrigger = string.Empty;

			// Boss Stage - not more rating
			if( null != m_tmLocked )
			{
				strPath = "Prefabs/Worldmap/Level Release on Map";
				strAnimationTrigger = "MapObj Stay";
			}
			else
			{
				strPath = "Prefabs/Worldmap/Level Rating on Map-" + nClear.ToString();
				strAnimationTrigger = "Level Rating on Map (Stay)";
			}

			m_goClear = Instantiate(Resources.Load(strPath)) as GameObject;
			if( null != m_goClear )
			{
				Transform tm = m_goClear.transform;
				tm.parent = tmCache;
				tm.localPosition = Vector3.zero;
				tm.localRotation = Quaternion.identity;
				tm.localScale = Vector3.one;

				m_animatorClear = m_goClear.GetComponentInChildren<Animator>();
				// The stay trigger is set only when IsAnimation is false; otherwise the animator
				// is left in its starting state.
				if( null != m_animatorClear && false == IsAnimation )
				{
					m_animatorClear.SetTrigger(strAnimationTrigger);
				}
			}

			m_uiStageButton.spriteName = "StageButton";
		}

		// Boss Stage
		if( null != m_tmLocked )
		{
			m_tmLocked.gameObject.SetActive( false == m_IsClear );
		}
		// Normal Stage
		else
		{
			if( null != m_tmRoadUnclear )
			{
				m_tmRoadUnclear.gameObject.SetActive( false == m_IsClear );
			}
			if( null != m_tmRoadClear )
			{
				m_tmRoadClear.gameObject.SetActive( m_IsClear );
			}
		}
	}
	#endregion

	#region UI Event Listener
	public void OnClickStage()
	{
		// With no hearts and no active heart event, the heart shop opens instead of the level.
		if (0 >= GSingletonMono<PUserManager>.Inst.Heart && !GSingletonMono<PGameEventManager>.Inst.HeratEvent.OnHeart)
		{
			GSingletonMono<PWorldMapUIManager>.Inst.uiPopupHeartShop.gameObject.SetActive(true);
			return;
		}

		if (GSingletonMono<PWorldMapManager>.Inst.naviMoving)
		{
			return;
		}

		// A locked stage shows its popup only when it is the current stage. An unlocked stage
		// opens for the current stage or any earlier one, e.g. with current stage 5, indices 0 to
		// 5 open.
		if (lockStage)
		{
			if (GSingletonMono<PWorldMapManager>.Inst.nowStageIndex == stageIndex)
			{
				GSingletonMono<PWorldMapUIManager>.Inst.uiPopupLevelLocked.Init(m_nStageID);
			}
		}
		else if (GSingletonMono<PWorldMapManager>.Inst.nowStageIndex >= stageIndex)
		{
			GSingletonMono<PWorldMapUIManager>.Inst.uiPopupLevel.Init(stageID, stageIndex, reward);
		}
	}
	#endregion
}
