/*
 * Gives one shared access point to the in-game HUD parts and popup windows, each one found or
 * created on first request and then kept in a private field. Scene anchors are located by
 * hierarchy path with GameObject.Find. Popup prefabs are loaded from Resources, created inactive,
 * parented under one of those anchors, and reset to zero local position and unit scale so they sit
 * at the anchor. Init fills hudMoves and hudMission from the scene, so call it before using them;
 * tutorial popups are not cached and come back already active.
 */
using UnityEngine;

public class PUIManager : GSingletonMono<PUIManager>
{
	// Hud
	public PHudMoves hudMoves;
	public PHudMission hudMission;
	/// <summary>
	/// Filled on first read of hudItemSlots, unlike the public hudMoves and hudMission, which Init
	/// assigns.
	/// </summary>
	private PHudItemSlots m_hudItemSlots;

	// Popup
	private Transform m_tmPopup;
	private Transform m_tmPopupUpper;
	private Transform m_tmHud;
	private Transform m_tmHudBoosterGuide;

	private GameObject m_goPopupNoMoreMatch;

	private PUIPopupLevelClear m_uiPopupLevelClear;
	private PUIPopupLevelFail m_uiPopupLevelFail;
	private PUIPopupOutOfMoves m_uiPopupOutOfMoves;
	private PUIPopupMission m_uiPopupMission;
	private PUIPopupOption m_uiPopupOption;
	private PUIPopupBoosterChoice m_uiPopupBoosterChoice;
	private PUIPopupBonus m_uiPopupBonus;
	private PUIPopupBossterPurchase m_uiPopupBossterPurchase;
	private PUIPopupNotEnoughBerryForShop m_uiPopupNotEnoughBerryForShop;
	private PUIPopupConfirmItemPurchase m_uiPopupConfirmItemPurchase;
	private PUIPopupPackagePurchase m_uiPopupPackagePurchase;
	private PUIPopupNoResponse m_uiPopupNoResponse;

	public Transform tmPopup
	{
		get
		{
			if(null == m_tmPopup)
			{
				// GameObject.Find only sees active objects, so this panel must exist and be
				// active, or the .transform access throws.
				m_tmPopup = GameObject.Find("Panel (Popup)/Popup").transform;
			}
			return m_tmPopup;
		}
	}
	public Transform tmPopupUpper
	{
		get
		{
			if(null == m_tmPopupUpper)
			{
				// A second popup layer: the shop, confirmation and no-response popups below are
				// parented here instead of under tmPopup.
				m_tmPopupUpper = GameObject.Find("Panel (Popup upper)/Popup").transform;
			}
			return m_tmPopupUpper;
		}
	}
	public Transform tmHud
	{
		get
		{
			if(null == m_tmHud)
			{
				m_tmHud = GameObject.Find("Panel (HUD)").transform;
			}
			return m_tmHud;
		}
	}
	public Transform tmHudBoosterGuide
	{
		get
		{
			if(null == m_tmHudBoosterGuide)
			{
				// Anchor that the booster choice popup is parented under, inside the HUD's bottom
				// anchor.
				m_tmHudBoosterGuide = GameObject.Find("Panel (HUD)/Anchor (Bottom)/Location (Booster Guide)").transform;
			}
			return m_tmHudBoosterGuide;
		}
	}
	public GameObject popupNoMoreMatch
	{
		get
		{
			if(null == m_goPopupNoMoreMatch)
			{
				// Kept as a plain GameObject with no component lookup, unlike the other popups.
				m_goPopupNoMoreMatch = Instantiate(Resources.Load("Prefabs/Popup/InGame/No More Match")) as GameObject;
				// Hidden before it is placed, so it does not appear until a caller activates it.
				m_goPopupNoMoreMatch.SetActive(false);
				Transform tm = m_goPopupNoMoreMatch.transform;
				// Setting Transform.parent keeps the world position, so the local position and
				// scale are reset right after to center it on the anchor.
				tm.parent = this.tmPopup;
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
			}
			return m_goPopupNoMoreMatch;
		}
	}
	public PUIPopupLevelClear uiPopupLevelClear
	{
		get
		{
			// Every cached popup getter below repeats this pattern and differs only in prefab
			// path, parent anchor and component type.
			if(null == m_uiPopupLevelClear)
			{
				GameObject goPopup = Instantiate(Resources.Load("Prefabs/Popup/InGame/Level Clear")) as GameObject;
				Transform tm = goPopup.transform;
				goPopup.SetActive(false);
				tm.parent = this.tmPopup;
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
				// Returns null if the prefab lacks this component; the null check above would then
				// create a new copy on every read.
				m_uiPopupLevelClear = goPopup.GetComponent<PUIPopupLevelClear>();
			}
			return m_uiPopupLevelClear;
		}
	}
	public PUIPopupLevelFail uiPopupLevelFail
	{
		get
		{
			if(null == m_uiPopupLevelFail)
			{
				GameObject goPopup = Instantiate(Resources.Load("Prefabs/Popup/InGame/Level Fail")) as GameObject;
				Transform tm = goPopup.transform;
				goPopup.SetActive(false);
				tm.parent = this.tmPopup;
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
				m_uiPopupLevelFail = goPopup.GetComponent<PUIPopupLevelFail>();
			}
			return m_uiPopupLevelFail;
		}
	}
	public PUIPopupOutOfMoves uiPopupOutOfMoves
	{
		get
		{
			if(null == m_uiPopupOutOfMoves)
			{
				GameObject goPopup = Instantiate(Resources.Load("Prefabs/Popup/InGame/Out Of Moves")) as GameObject;
				Transform tm = goPopup.transform;
				goPopup.SetActive(false);
				tm.parent = this.tmPopup;
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
				m_uiPopupOutOfMoves = goPopup.GetComponent<PUIPopupOutOfMoves>();
			}
			return m_uiPopupOutOfMoves;
		}
	}
	public PUIPopupMission uiPopupMission
	{
		get
		{
			if(null == m_uiPopupMission)
			{
				GameObject goPopup = Instantiate(Resources.Load("Prefabs/Popup/InGame/Show Mission")) as GameObject;
				Transform tm = goPopup.transform;
				goPopup.SetActive(false);
				// Parented under the HUD panel rather than the popup panel, so it appears with the
				// HUD.
				tm.parent = this.tmHud;
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
				m_uiPopupMission = goPopup.GetComponent<PUIPopupMission>();
			}
			return m_uiPopupMission;
		}
	}
	public PHudItemSlots hudItemSlots
	{
		get
		{
			if(null == m_hudItemSlots)
			{
				// Found by the full path from the UI root, unlike the other anchors, which start
				// at the panel name.
				m_hudItemSlots = GameObject.Find("UI Root (2D)/Panel (HUD)/Anchor (Bottom)/Item").GetComponent<PHudItemSlots>();
			}
			return m_hudItemSlots;
		}
	}
	public PUIPopupOption uiPopupOption
	{
		get
		{
			if(null == m_uiPopupOption)
			{
				GameObject goPopup = Instantiate(Resources.Load("Prefabs/Popup/InGame/Option")) as GameObject;
				Transform tm = goPopup.transform;
				goPopup.SetActive(false);
				tm.parent = this.tmPopup;
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
				m_uiPopupOption = goPopup.GetComponent<PUIPopupOption>();
			}
			return m_uiPopupOption;
		}
	}
	public PUIPopupBoosterChoice uiPopupBoosterChoice
	{
		get
		{
			if(null == m_uiPopupBoosterChoice)
			{
				GameObject goPopup = Instantiate(Resources.Load("Prefabs/Popup/InGame/Booster Choice")) as GameObject;
				Transform tm = goPopup.transform;
				goPopup.SetActive(false);
				// Placed at the booster guide location instead of a panel's center.
				tm.parent = this.tmHudBoosterGuide;
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
				m_uiPopupBoosterChoice = goPopup.GetComponent<PUIPopupBoosterChoice>();
			}
			return m_uiPopupBoosterChoice;
		}
	}
	public PUIPopupBonus uiPopupBonus
	{
		get
		{
			if(null == m_uiPopupBonus)
			{
				// Loaded from the effects folder, not the popup folder, and parented under the
				// HUD.
				GameObject goPopup = Instantiate(Resources.Load("Prefabs/Fx/Bonus/Bonus (Popout)")) as GameObject;
				Transform tm = goPopup.transform;
				goPopup.SetActive(false);
				tm.parent = this.tmHud;
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
				m_uiPopupBonus = goPopup.GetComponent<PUIPopupBonus>();
			}
			return m_uiPopupBonus;
		}
	}
	public PUIPopupBossterPurchase uiPopupBossterPurchase
	{
		get
		{
			if(null == m_uiPopupBossterPurchase)
			{
				// Uses the lower popup layer, while the other shop popups use tmPopupUpper.
				GameObject goPopup = Instantiate(Resources.Load("Prefabs/Popup/Shop/Bosster Purchase (InGame)")) as GameObject;
				Transform tm = goPopup.transform;
				goPopup.SetActive(false);
				tm.parent = tmPopup;
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
				m_uiPopupBossterPurchase = goPopup.GetComponent<PUIPopupBossterPurchase>();
			}
			return m_uiPopupBossterPurchase;
		}
	}
	public PUIPopupNotEnoughBerryForShop uiPopupNotEnoughBerryForShop
	{
		get
		{
			if(null == m_uiPopupNotEnoughBerryForShop)
			{
				GameObject goPopup = Instantiate(Resources.Load("Prefabs/Popup/Shop/NotEnough (BerryForShop)")) as GameObject;
				Transform tm = goPopup.transform;
				goPopup.SetActive(false);
				// On the upper layer, so it can sit alongside a shop popup under tmPopup.
				tm.parent = tmPopupUpper;
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
				m_uiPopupNotEnoughBerryForShop = goPopup.GetComponent<PUIPopupNotEnoughBerryForShop>();
			}
			return m_uiPopupNotEnoughBerryForShop;
		}
	}
	public PUIPopupConfirmItemPurchase uiPopupConfirmItemPurchase
	{
		get
		{
			if(null == m_uiPopupConfirmItemPurchase)
			{
				GameObject goPopup = Instantiate(Resources.Load("Prefabs/Popup/Shop/Confirm (ItemPurchase)")) as GameObject;
				Transform tm = goPopup.transform;
				goPopup.SetActive(false);
				tm.parent = tmPopupUpper;
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
				m_uiPopupConfirmItemPurchase = goPopup.GetComponent<PUIPopupConfirmItemPurchase>();
			}
			return m_uiPopupConfirmItemPurchase;
		}
	}
	public PUIPopupPackagePurchase uiPopupPackagePurchase
	{
		get
		{
			if(null == m_uiPopupPackagePurchase)
			{
				GameObject goPopup = Instantiate(Resources.Load("Prefabs/Popup/Shop/Package Purchase (InGame)")) as GameObject;
				Transform tm = goPopup.transform;
				goPopup.SetActive(false);
				tm.parent = tmPopupUpper;
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
				m_uiPopupPackagePurchase = goPopup.GetComponent<PUIPopupPackagePurchase>();
			}
			return m_uiPopupPackagePurchase;
		}
	}
	public PUIPopupNoResponse uiPopupNoResponse
	{
		get
		{
			if(null == m_uiPopupNoResponse)
			{
				// Loaded from the world map folder but parented under this scene's upper popup
				// layer.
				GameObject goPopup = Instantiate(Resources.Load("Prefabs/Popup/Worldmap/NoResponse")) as GameObject;
				Transform tm = goPopup.transform;
				goPopup.SetActive(false);
				tm.parent = tmPopupUpper;
				tm.localPosition = Vector3.zero;
				tm.localScale = Vector3.one;
				m_uiPopupNoResponse = goPopup.GetComponent<PUIPopupNoResponse>();
			}
			return m_uiPopupNoResponse;
		}
	}

	/// <summary>
	/// Looks up the top HUD widgets by path and initializes each before anything reads the public
	/// fields.
	/// </summary>
	public void Init()
	{
		hudMoves = GameObject.Find("UI Root (2D)/Panel (HUD)/Anchor (Top)/Moves").GetComponent<PHudMoves>();
		hudMoves.Init();
		hudMission = GameObject.Find("UI Root (2D)/Panel (HUD)/Anchor (Top)/Mission").GetComponent<PHudMission>();
		hudMission.Init();
	}
	/// <summary>
	/// Creates a new tutorial each call with no caching; for example, nStageID 3 loads
	/// "Prefabs/Tutorial/Tutorial-3", and repeated calls stack extra copies.
	/// </summary>
	public PUIPopupTutorial GetPopupTutorial(int nStageID)
	{
		GameObject goPop = Instantiate(Resources.Load("Prefabs/Tutorial/Tutorial-" + nStageID)) as GameObject;
		// This local hides the tmPopup property, which is why the parent line below must use
		// this.tmPopup.
		Transform tmPopup = goPop.transform;
		goPop.SetActive(false);
		tmPopup.parent = this.tmPopup;
		tmPopup.localPosition = Vector3.zero;
		tmPopup.localScale = Vector3.one;
		// Shown right away, unlike the cached popups, which stay hidden until the caller activates
		// them.
		goPop.SetActive(true);

		return goPop.GetComponent<PUIPopupTutorial>();
	}
}
