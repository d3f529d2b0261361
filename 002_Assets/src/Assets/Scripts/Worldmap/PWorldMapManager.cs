/*
 * Keeps world-map progress (current and played stage index, map ID, clear grade, reward flag and
 * clear count per stage) and drives the world-map UI from it. Init loads the map UI, and _Init
 * walks its Theme nodes to build the index-to-ID and index-to-UI tables, mark clears, grow the
 * ground sprite and place the navi marker. Each frame Update culls stage visibility. When
 * nowStageIndex has moved past the shown index after a cleared play, Update either opens the level
 * reward popup or starts OnStageClear, which animates the ground, walks the navi to the next node
 * and scrolls the panels. Every progress setter raises changed, which local Save uses to skip
 * writes when nothing changed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PWorldMapManager : GSingletonMono<PWorldMapManager>
{
	/// <summary>
	/// Stage UI by stage index, rebuilt on every _Init.
	/// </summary>
	private Dictionary<int, PUIStage> m_hashStageUI = new Dictionary<int, PUIStage>();
	/// <summary>
	/// Locked nodes store the ID of the last unlocked node before them, so GetStageID on a locked
	/// index returns its predecessor's ID.
	/// </summary>
	private Dictionary<int, int> m_hashStageID = new Dictionary<int, int>();

	/// <summary>
	/// Clear grade and clear count are keyed by stage ID, while m_hashReward is keyed by stage
	/// index.
	/// </summary>
	private Dictionary<int, GCryptValue<int>> m_hashClearGrade = new Dictionary<int, GCryptValue<int>>();
	private Dictionary<int, GCryptValue<bool>> m_hashReward = new Dictionary<int, GCryptValue<bool>>();
	private Dictionary<int, GCryptValue<int>> m_hashClearCount = new Dictionary<int, GCryptValue<int>>();
	private Dictionary<string, string> m_hashEventStageID = new Dictionary<string, string>();

	/// <summary>
	/// Index the navi is shown at or moving to; -1 means not placed yet, so the next _Init adopts
	/// nowStageIndex.
	/// </summary>
	private int m_nNowStageIndex = -1;
	/// <summary>
	/// Lowest (negative) vertical scroll position, recomputed in _Init from the background bounds.
	/// </summary>
	private float m_fMaxScrollView = 29458f;
	private Vector3 m_vScrollOffset = Vector2.zero;

	private PUINavi m_uiNavi;
	private UIScrollView[] m_uiScrollView;
	private Coroutine m_coroutineMove;
	private Collider m_colliderDrag;
	private PUIWorldMapObjPanel m_uiObjectPanel;
	private GameObject m_goHelp;
	/// <summary>
	/// When true, the argument-less _UpdateScrollPos springs back to the saved m_vScrollOffset
	/// instead of following the navi.
	/// </summary>
	private bool m_IsScrollOffset = false;
	/// <summary>
	/// True only until the first SetNaviPos, so the next-map popup there can show only on the
	/// initial placement.
	/// </summary>
	private bool m_IsInit = true;

	public bool nextPopup { get; set; }

	public bool changed { get; set; }

	public PWorldMapData worldMapData { get; set; }

	public PUINavi uiNavi
	{
		get
		{
			if (null == m_uiNavi)
			{
				m_uiNavi = PUINavi.Create();
			}
			return m_uiNavi;
		}
	}

	/// <summary>
	/// Found by scene path on first use; if that object is absent, GetComponent on the null result
	/// throws.
	/// </summary>
	public Collider colliderDrag
	{
		get
		{
			if (null == m_colliderDrag)
			{
                GameObject goDragRoot = GameObject.Find("UI Root (2D)/Drag region (Map)");
                m_colliderDrag = goDragRoot.GetComponent<Collider>();
            }
			return m_colliderDrag;
		}
	}

    /// <summary>
    /// True while OnStageClear runs; the coroutine clears the handle when it ends.
    /// </summary>
    public bool naviMoving
	{
		get
		{
			return (null != m_coroutineMove);
		}
	}

	private GCryptValue<int> m_cvNowStagetIndex = null;
	/// <summary>
	/// The holder is created lazily on first get or set; the setter raises changed only when the
	/// value differs. playStageIndex, eventStageIndex and worldMapID follow the same pattern.
	/// </summary>
	public int nowStageIndex
	{
		get
		{
			if (null == m_cvNowStagetIndex)
			{
				m_cvNowStagetIndex = new GCryptValue<int>();
			}
			return m_cvNowStagetIndex.value;
		}
		set
		{
			if (null == m_cvNowStagetIndex)
			{
				m_cvNowStagetIndex = new GCryptValue<int>();
			}
			if (m_cvNowStagetIndex.value != value)
			{
				m_cvNowStagetIndex.value = value;

				changed = true;
			}
		}
	}

	private GCryptValue<int> m_cvPlayStagetIndex = null;
	public int playStageIndex
	{
		get
		{
			if (null == m_cvPlayStagetIndex)
			{
				m_cvPlayStagetIndex = new GCryptValue<int>();
			}
			return m_cvPlayStagetIndex.value;
		}
		set
		{
			if (null == m_cvPlayStagetIndex)
			{
				m_cvPlayStagetIndex = new GCryptValue<int>();
			}
			if (m_cvPlayStagetIndex.value != value)
			{
				m_cvPlayStagetIndex.value = value;

				changed = true;
			}
		}
	}

	private GCryptValue<string> m_cvEventStageIndex = null;
	public string eventStageIndex
	{
		get
		{
			if (null == m_cvEventStageIndex)
			{
				m_cvEventStageIndex = new GCryptValue<string>();
			}
			return m_cvEventStageIndex.value;
		}
		set
		{
			if (null == m_cvEventStageIndex)
			{
				m_cvEventStageIndex = new GCryptValue<string>();
			}
			if (m_cvEventStageIndex.value != value)
			{
				m_cvEventStageIndex.value = value;

				changed = true;
			}
		}
	}

	private GCryptValue<int> m_cvWorldMapID = null;
	public int worldMapID
	{
		get
		{
			if (null == m_cvWorldMapID)
			{
				m_cvWorldMapID = new GCryptValue<int>();
			}
			return m_cvWorldMapID.value;
		}
		set
		{
			if (null == m_cvWorldMapID)
			{
				m_cvWorldMapID = new GCryptValue<int>();
			}
			if (m_cvWorldMapID.value != value)
			{
				m_cvWorldMapID.value = value;

				changed = true;
			}
		}
	}

	/// <summary>
	/// Stage ID of the current index, or 1 when that index is not in the table.
	/// </summary>
	public int Lv
	{
		get
		{
			return GSingletonMono<PWorldMapManager>.Inst.GetStageID(nowStageIndex);
		}
	}

	private int m_nFlowerCache = -1;
	/// <summary>
	/// Number of stages with grade exactly 3, cached until UpdateStageClearGrade or Load resets it
	/// to -1. Example: grades {1:3, 2:2, 5:3} give 2.
	/// </summary>
	public int Flower
	{
		get
		{
			if (-1 == m_nFlowerCache)
			{
				m_nFlowerCache = 0;
				foreach (KeyValuePair<int, GCryptValue<int>> pair in m_hashClearGrade)
				{
					if (3 == pair.Value.value)
					{
						m_nFlowerCache += 1;
					}
				}
			}
			return m_nFlowerCache;
		}
	}

	private int m_nGroundHeight = 0;
	private PUIWorldmap m_uiWorldmap;

	private void Update()
	{
		Camera camUI = UICamera.first.cachedCamera;
		if (null != camUI)
		{				
			foreach (KeyValuePair<int, PUIStage> pair in m_hashStageUI)
			{
				pair.Value.visible = PUIWorldMapObjPanel.IsViewIn(camUI, pair.Value.tmCache.position, 0.15f);
			}
		}

		// Proceeds only if the navi is placed, saved progress is ahead of it, the played stage is
		// cleared (grade above 0) and no move is running. Example: shown index 4, nowStageIndex 5,
		// played stage grade 2 proceeds.
		if ((-1 != m_nNowStageIndex) && (m_nNowStageIndex < nowStageIndex)
			&& (0 < GetStageClearGrade(GetStageID(playStageIndex))) && (null == m_coroutineMove))
		{
			PUIStage uiStage = _GetStageUI(m_nNowStageIndex);
			// GetRewardStage is true for indexes never set, so each reward node pops once; the
			// flag is cleared before the popup opens.
			if ((null != uiStage) && (uiStage.reward) && (GetRewardStage(m_nNowStageIndex)))
			{
				SetRewardStage(m_nNowStageIndex, false);

				GSingletonMono<PWorldMapUIManager>.Inst.uiPopupLevelReward.lv = uiStage.stageID;
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupLevelReward.gameObject.SetActive(true);
			}
            // While the popup is open the move waits; later frames pass the same check, skip the
            // popup because the flag is now false, and start the move once it is closed.
            if (GSingletonMono<PWorldMapUIManager>.Inst.uiPopupLevelReward.gameObject.activeSelf == false)
            {
                m_nNowStageIndex = nowStageIndex;
                MoveNaviPos(m_nNowStageIndex);
            }
		}
	}

	public override void Awake()
	{
		base.Awake();

		worldMapData = Resources.Load<PWorldMapData>("Prefabs/Worldmap/WorldmapData");
	}

	/// <summary>
	/// Makes the next _Init place the navi at nowStageIndex rather than the last shown index.
	/// </summary>
	public void Reset()
	{
		m_nNowStageIndex = -1;
	}

	public void Init()
	{
		m_uiWorldmap = GSingletonMono<PWorldMapUIManager>.Inst.uiWorldMapLoading.Load(worldMapID);

		_Init();
	}

	private void _Init()
	{
		Transform tmLoadTheme = null;
		int nTheme = 1;

		int nStageIndex = 0;

		Vector3 prePos = Vector3.zero;

		m_uiScrollView = m_uiWorldmap.uiScrollViews;
		m_uiObjectPanel = m_uiWorldmap.uiWorldMapObjPanel;

		// Tables and the ground sprite return to their initial state; m_nGroundHeight collects
		// growth that OnStageClear animates later.
		m_hashStageID.Clear();
		m_hashStageUI.Clear();

        m_nGroundHeight = 0;
		m_uiWorldmap.uiSpriteGround.height = m_uiWorldmap.groundHeightInit;

		int nStageID = 0;
		nStageIndex = worldMapData.GetStartIdex(worldMapID);
		nTheme = m_uiWorldmap.themeIndex;
		// Visits Theme{n} from the map's themeIndex upward until one is missing; stage indexes
		// keep counting across themes in child order.
		while (null != (tmLoadTheme = m_uiWorldmap.transform.Find(string.Format("Panel_LevelNode/Location/Theme{0}", nTheme))))
		{		
			for (int i = 0; i < tmLoadTheme.childCount; ++i)
			{
				Transform tmLoadLevelNode = tmLoadTheme.GetChild(i);

				// A two-part name is a playable node with a numeric ID in part two; any other
				// count is a locked node whose stage ID comes from part three.
				string[] strLoadLevelNodeID = tmLoadLevelNode.name.Split('-');


				PUIStage uiStage = tmLoadLevelNode.gameObject.GetComponent<PUIStage>();
				if (null == uiStage)
				{
					uiStage = tmLoadLevelNode.gameObject.AddComponent<PUIStage>();
				}
				uiStage.pos = tmLoadTheme.localPosition + tmLoadLevelNode.localPosition;
				uiStage.id = strLoadLevelNodeID[1];

				if (2 == strLoadLevelNodeID.Length)
				{
					int nLoadStageID = int.Parse(strLoadLevelNodeID[1]);
					uiStage.stageID = nLoadStageID;
					uiStage.stageIndex = nStageIndex;

					uiStage.lockStage = false;

					nStageID = nLoadStageID;

					m_hashStageID.Add(nStageIndex, nLoadStageID);

					int nGrade = GetStageClearGrade(nLoadStageID);
					bool bCurrent = (playStageIndex == nStageIndex);

					uiStage.SetClear(nGrade, bCurrent);
					m_uiObjectPanel.SetClear(strLoadLevelNodeID[1], (0 < nGrade) ? true : false, bCurrent);

					// The help marker goes on the node just after nowStageIndex; any earlier one
					// is destroyed first, so only one exists.
					if (nowStageIndex + 1 == nStageIndex)
					{
						if (null != m_goHelp)
						{
							Destroy(m_goHelp);
						}
                        if (null != (m_goHelp = Instantiate(Resources.Load("Prefabs/Worldmap/Help")) as GameObject))
						{
							Transform tmHelp = m_goHelp.transform;
							tmHelp.parent = uiStage.tmCache;
							tmHelp.localPosition = Vector3.zero;
							tmHelp.localRotation = Quaternion.identity;
							tmHelp.localScale = Vector3.one;
						}
					}
				}
				else
				{
					uiStage.stageID = GValueParse.IntParse(strLoadLevelNodeID[2]);

					uiStage.lockStage = true;
					uiStage.stageIndex = nStageIndex;
					// A locked node counts as cleared once nowStageIndex is past it.
					uiStage.SetClear((nowStageIndex > nStageIndex) ? 1 : 0, (nowStageIndex == nStageIndex));

					if (playStageIndex != nStageIndex)
                    {
						m_uiObjectPanel.SetClear(strLoadLevelNodeID[1] + strLoadLevelNodeID[2], (nowStageIndex > nStageIndex) ? true : false, false);
					}

					// 이전 스테이지 임시처리
					m_hashStageID.Add(nStageIndex, nStageID);
				}

				// Every node after the first adds its vertical gap from the previous node. Reached
				// nodes the navi already stands at or past grow the sprite now; reached nodes
				// ahead of the navi go to m_nGroundHeight. Example: nodes at y 0, 120, 250,
				// nowStageIndex at the third and navi at the second give +120 now and 130 pending.
				if (worldMapData.GetStartIdex(worldMapID) < nStageIndex)
				{
					int nHeight = (int)(uiStage.pos.y - prePos.y);
					if ((nowStageIndex >= nStageIndex) && ((-1 == m_nNowStageIndex) || (m_nNowStageIndex >= nStageIndex)))
					{
						m_uiWorldmap.uiSpriteGround.height += nHeight;
					}
					else if (nowStageIndex >= nStageIndex)
					{
						m_nGroundHeight += nHeight;
					}
				}

				m_hashStageUI.Add(nStageIndex, uiStage);

				++nStageIndex;

				prePos = uiStage.pos;
			}
			++nTheme;
		}

		if (worldMapData.IsCompleteMap(worldMapID, nowStageIndex))
        {
			m_uiWorldmap.uiSpriteGround.height += 100;
		}

		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(m_uiWorldmap.tmBG);
		// Content height minus clip height, negated. Example: background 3000 and clip 1280 give
		// -1720.
		m_fMaxScrollView = -(b.size.y - m_uiScrollView[0].panel.finalClipRegion.w);

		if (-1 == m_nNowStageIndex)
		{
			m_nNowStageIndex = nowStageIndex;
		}
		SetNaviPos(m_nNowStageIndex);

		_UpdateScrollPos();
	}

	/// <summary>
	/// Attaches the navi to the stage node at zero offset. With no node for the index it hides the
	/// navi and, on the first call only, opens the next-map popup if the index belongs to the next
	/// map.
	/// </summary>
	public void SetNaviPos(int nStageIndex)
	{
		PUIStage uiStage = _GetStageUI(nStageIndex);
		if (null != uiStage)
		{
			uiNavi.nowStageIndex = nStageIndex;

			uiNavi.tmCache.parent = uiStage.tmCache;
			uiNavi.tmCache.localPosition = Vector3.zero;
			uiNavi.tmCache.localRotation = Quaternion.identity;
			uiNavi.tmCache.localScale = Vector3.one;
            uiNavi.gameObject.SetActive(true);
        }
		else
		{
            if (m_IsInit && worldMapData.IsNextMap(worldMapID, nStageIndex))
            {
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupWorldMapNext.gameObject.SetActive(true);
            }
            uiNavi.gameObject.SetActive(false);
		}

		m_IsInit = false;
	}

	/// <summary>
	/// Ignored while a move runs; the target is stored first so Update stops starting new moves.
	/// </summary>
	public void MoveNaviPos(int nStageIndex)
	{
		if (null == m_coroutineMove)
		{
			m_nNowStageIndex = nStageIndex;

            // Moves from where SetNaviPos last put the navi to the requested index.
            m_coroutineMove = StartCoroutine(OnStageClear(uiNavi.nowStageIndex, nStageIndex));
		}
	}

	private PUIStage _GetStageUI(int nStagetIndex)
	{
		PUIStage uiStage = null;
		if (m_hashStageUI.TryGetValue(nStagetIndex, out uiStage))
		{
			return uiStage;
		}
		return null;
	}

	/// <summary>
	/// With no UI node for the start index nothing animates and only the handle is cleared.
	/// </summary>
	private IEnumerator OnStageClear(int nStagetIndexNow, int nStageIndexNext)
	{
		PUIStage uiStageNow = _GetStageUI(nStagetIndexNow);
		PUIStage uiStageNext = _GetStageUI(nStageIndexNext);

		if (null != uiStageNow)
		{
			// Pending ground height grows in steps of at most WORLDMAP_GROUND_INC, one step per
			// delay. Example: 250 pending with a step of 100 gives 100, 100, 50.
			while (0 < m_nGroundHeight)
			{
				int nValue = Mathf.Min(m_nGroundHeight, PConfig.WORLDMAP_GROUND_INC);

				m_uiWorldmap.uiSpriteGround.height += nValue;
				m_nGroundHeight -= nValue;

                yield return new WaitForSeconds(PConfig.WORLDMAP_GROUND_DELAY);
			}

			yield return StartCoroutine(m_uiObjectPanel.OnClear(uiStageNow.id, true, true));

			if (null != uiStageNext)
			{
				Vector3 vSrc = uiStageNow.pos;
				Vector3 vDst = uiStageNext.pos;

				Vector3 vDistance = vDst - vSrc;
				Vector3 vDir = vDistance.normalized;
				float fDistance = vDistance.magnitude;

				if (vSrc.x < vDst.x)
				{
					uiNavi.motion = PUINavi.E_MOTION.MoveRight;
				}
				else
                {
					uiNavi.motion = PUINavi.E_MOTION.MoveLeft;
				}

				GSound sound = GSingletonMono<GSoundManager>.Inst.Add("Sounds/Navi-Move", true, null, 0f);

				colliderDrag.enabled = false;
				// Moves in a straight line at NAVI_MOVING_SPEED per second; the last step is
				// clamped to the remaining distance. The drag collider is off meanwhile so
				// dragging cannot fight the scroll spring.
				while (0f < fDistance)
				{
					float fMovement = Time.deltaTime * PConfig.NAVI_MOVING_SPEED;
					if (fDistance < fMovement)
					{
						fMovement = fDistance;
					}		
					uiNavi.tmCache.localPosition += (vDir * fMovement);
					fDistance -= fMovement;

					_UpdateScrollPos(uiNavi.tmCache.position, 6f);

					yield return null;
				}
				colliderDrag.enabled = true;
				if (null != sound)
				{
					GSingletonMono<GSoundManager>.Inst.Remove(sound);
				}

                uiNavi.motion = PUINavi.E_MOTION.Arrived;

                // Reparents the navi to the target node, snapping it exactly onto it.
                SetNaviPos(nStageIndexNext);

				if (nextPopup)
				{
					nextPopup = false;
				}
                switch(GSingletonMono<PWorldMapManager>.Inst.GetStageID(nStageIndexNext))
				{
					case 271:
						GSingletonMono<PWorldMapUIManager>.Inst.uiPopupLevelMaxClear.gameObject.SetActive(true);
						break;
                }
			}
			else if (worldMapData.HasMap(worldMapID + 1))
			{
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupWorldMapNext.gameObject.SetActive(true);
            }
            else
            {
                GSingletonMono<PWorldMapUIManager>.Inst.uiPopupLevelMaxClear.gameObject.SetActive(true);
            }
		}

		// Lets naviMoving report false and Update start the next move.
		m_coroutineMove = null;
	}

	/// <summary>
	/// Overwrites the grade, lower ones included, drops the flower cache, then reports the current
	/// stage ID and flower count to achievements.
	/// </summary>
	public void UpdateStageClearGrade(int nStageID, int nGrade)
	{
		GCryptValue<int> cvLoad = null;
		if (!m_hashClearGrade.TryGetValue(nStageID, out cvLoad))
		{
			cvLoad = new GCryptValue<int>();
			m_hashClearGrade.Add(nStageID, cvLoad);
		}

		cvLoad.value = nGrade;

		m_nFlowerCache = -1;

		changed = true;

        GSingletonMono<PAchievementsManager>.Inst.UpdateProgress(PAchievementsCsv.E_TYPE.StageClear, GetStageID(nowStageIndex));
        GSingletonMono<PAchievementsManager>.Inst.UpdateProgress(PAchievementsCsv.E_TYPE.Flower, Flower);
    }

	public int GetStageClearGrade(int nStageID)
	{
		GCryptValue<int> cvLoad = null;
		if (m_hashClearGrade.TryGetValue(nStageID, out cvLoad))
		{
			return cvLoad.value;
		}
		return 0;
	}

	public void SetRewardStage(int nStageIndex, bool IsEnable)
	{
		GCryptValue<bool> cvLoad = null;
		if (!m_hashReward.TryGetValue(nStageIndex, out cvLoad))
		{
			cvLoad = new GCryptValue<bool>();
			m_hashReward.Add(nStageIndex, cvLoad);
		}

		cvLoad.value = IsEnable;

		changed = true;
	}

	/// <summary>
	/// Defaults to true for indexes never set, marking a reward as pending until
	/// SetRewardStage(false).
	/// </summary>
	public bool GetRewardStage(int nStageIndex)
	{
		GCryptValue<bool> cvLoad = null;
		if (m_hashReward.TryGetValue(nStageIndex, out cvLoad))
		{
			return cvLoad.value;
		}
		return true;
	}

	public void AddStageClearCount(int nStageID)
	{
		GCryptValue<int> cvLoad = null;
		if (!m_hashClearCount.TryGetValue(nStageID, out cvLoad))
		{
			cvLoad = new GCryptValue<int>();
			m_hashClearCount.Add(nStageID, cvLoad);
		}

		cvLoad.value += 1;

		changed = true;
	}

	public int GetStageClearCount(int nStageID)
	{
		GCryptValue<int> cvLoad = null;
		if (m_hashClearCount.TryGetValue(nStageID, out cvLoad))
		{
			return cvLoad.value;
		}
		return 0;
	}

	/// <summary>
	/// The cloud path always writes and raises changed so the next local save also writes. The
	/// local path returns false without writing when nothing changed, otherwise it writes and
	/// clears changed.
	/// </summary>
	public bool Save(bool cloud)
	{
		if (cloud)
		{
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetString("pvz_usr_m_hashClearGrade", PCommon.Dic2String<int, int>(m_hashClearGrade));
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetString("pvz_usr_m_hashReward", PCommon.Dic2String<int, bool>(m_hashReward));
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetString("pvz_usr_m_hashClearCount", PCommon.Dic2String<int, int>(m_hashClearCount));

			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetInt("pvz_usr_m_nNowStagetIndex", nowStageIndex);
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetInt("pvz_usr_m_nPlayStagetIndex", playStageIndex);

			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetInt("pvz_usr_m_nWorldmapID", worldMapID);

			changed = true;
		}
		else
		{
			if (false == changed)
			{
				return false;
			}

			GCryptPlayerPrefs.SetString("pvz_usr_m_hashClearGrade", PCommon.Dic2String<int, int>(m_hashClearGrade));
			GCryptPlayerPrefs.SetString("pvz_usr_m_hashReward", PCommon.Dic2String<int, bool>(m_hashReward));
			GCryptPlayerPrefs.SetString("pvz_usr_m_hashClearCount", PCommon.Dic2String<int, int>(m_hashClearCount));

			GCryptPlayerPrefs.SetInt("pvz_usr_m_nNowStagetIndex", nowStageIndex);
			GCryptPlayerPrefs.SetInt("pvz_usr_m_nPlayStagetIndex", playStageIndex);

			GCryptPlayerPrefs.SetInt("pvz_usr_m_nWorldmapID", worldMapID);

			changed = false;
		}
		return true;
	}

	/// <summary>
	/// The cloud path resets and rebuilds the map and leaves changed raised so a later local save
	/// persists it. The local path does not rebuild and clears changed. A missing stage index reads
	/// as 0, a missing map ID as 1.
	/// </summary>
	public void Load(bool cloud)
	{
		m_nFlowerCache = -1;
		if (cloud)
		{
			PCommon.String2Dic(m_hashClearGrade, GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetString("pvz_usr_m_hashClearGrade", string.Empty));
			PCommon.String2Dic(m_hashReward, GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetString("pvz_usr_m_hashReward", string.Empty));
			PCommon.String2Dic(m_hashClearCount, GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetString("pvz_usr_m_hashClearCount", string.Empty));

			nowStageIndex = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetInt("pvz_usr_m_nNowStagetIndex", 0);

			worldMapID = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetInt("pvz_usr_m_nWorldmapID", 1);

			Reset();
			_Init();

			changed = true;
		}
		else
		{
			PCommon.String2Dic(m_hashClearGrade, GCryptPlayerPrefs.GetString("pvz_usr_m_hashClearGrade", string.Empty));
			PCommon.String2Dic(m_hashReward, GCryptPlayerPrefs.GetString("pvz_usr_m_hashReward", string.Empty));
			PCommon.String2Dic(m_hashClearCount, GCryptPlayerPrefs.GetString("pvz_usr_m_hashClearCount", string.Empty));

			nowStageIndex = GCryptPlayerPrefs.GetInt("pvz_usr_m_nNowStagetIndex", 0);

			worldMapID = GCryptPlayerPrefs.GetInt("pvz_usr_m_nWorldmapID", 1);

			changed = false;
		}
	}

	public int GetStageID(int nStageIndex)
	{
		int nLoadStageID = 0;
		if (m_hashStageID.TryGetValue(nStageIndex, out nLoadStageID))
		{
			return nLoadStageID;
		}
		return 1;
	}

    public string GetStageID(string nEventStageIndex)
    {
        Debug.Log("nEventStageID 1 : " + nEventStageIndex);
        string nLoadStageID = "0";
        if (m_hashEventStageID.TryGetValue(nEventStageIndex, out nLoadStageID))
        {
            return nLoadStageID;
        }
        Debug.Log("nEventStageID 2 : " + nLoadStageID);
        return "1";
    }

    /// <summary>
    /// Negating the point's local position in the first panel moves that point to the panel origin;
    /// fixed axes keep their position. y is clamped to [m_fMaxScrollView, 0] (e.g. -2000 becomes
    /// -1720), and every panel springs to the same position.
    /// </summary>
    private void _UpdateScrollPos(Vector3 vPos, float strength)
	{
		Vector3 vPosition = -m_uiScrollView[0].panel.cachedTransform.InverseTransformPoint(vPos);

		if (!m_uiScrollView[0].canMoveHorizontally)
		{
			vPosition.x = m_uiScrollView[0].panel.cachedTransform.localPosition.x;
		}

		if (!m_uiScrollView[0].canMoveVertically)
		{
			vPosition.y = m_uiScrollView[0].panel.cachedTransform.localPosition.y;
		}

		vPosition.y = Mathf.Min(vPosition.y, 0f);
        vPosition.y = Mathf.Max(vPosition.y, m_fMaxScrollView);

		for (int i = 0; i < m_uiScrollView.Length; ++i)
		{
			SpringPanel.Begin(m_uiScrollView[i].panel.cachedGameObject, vPosition, strength);
		}
	}

	/// <summary>
	/// Targets the saved offset if set. Otherwise it follows the navi, or, when the navi is hidden
	/// on a completed map, the map's last node (next map's start index minus 1).
	/// </summary>
	private void _UpdateScrollPos()
	{
		if (m_IsScrollOffset)
		{
			for (int i = 0; i < m_uiScrollView.Length; ++i)
			{
				SpringPanel.Begin(m_uiScrollView[i].panel.cachedGameObject, m_vScrollOffset, 1000f);
			}
		}
		else
        {
			Vector3 vPos = uiNavi.tmCache.position;
			if ((false == uiNavi.gameObject.activeSelf) && (worldMapData.IsCompleteMap(worldMapID, nowStageIndex)))
			{
				PUIStage uiStage = _GetStageUI(worldMapData.GetStartIdex(worldMapID + 1) - 1);
				vPos = uiStage.tmCache.position;
			}
			_UpdateScrollPos(vPos, 1000f);
		}
	}

	/// <summary>
	/// Setting true records the first panel's current position for later restoring.
	/// </summary>
	public bool updateScrollPos
	{
		set
		{
			m_IsScrollOffset = value;
			if (m_IsScrollOffset)
			{
				m_vScrollOffset = m_uiScrollView[0].panel.cachedTransform.localPosition;
			}
		}
	}
}
