/*
 * Lazily builds and caches the world map's popup windows and HUD counter badges, handing each one
 * out through a read-only property. Anchor properties look up fixed scene paths with
 * GameObject.Find and cache the Transform they find. Popup and counter properties load a prefab
 * from Resources, instantiate it hidden, and parent it under one of those anchors with a zero
 * local position and unit scale. They then cache the component read from it. The caches are tested
 * with Unity's overloaded null comparison, so a destroyed object reads as null and the next access
 * builds it again. SetClickEvent wires NGUI click handlers, and GetPopupTutorial builds a fresh,
 * already active tutorial popup on every call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from GSingletonMono with itself as the type argument. The fields below hold all of its
/// state, and a popup or counter getter fills its own backing field the first time it is read.
/// </summary>
public class PWorldMapUIManager : GSingletonMono<PWorldMapUIManager>
{
	/// <summary>
	/// Cached anchor Transforms found by scene path. Each stays null until its property is read,
	/// and tmPopup stays null for as long as its lookup keeps failing.
	/// </summary>
	private Transform m_tmPopup;
	private Transform m_tmPopupUpper;
	private Transform m_tmMail;
	private Transform m_tmLab;
	private Transform m_tmBattleZone;
	private Transform m_tmQuest;
	private Transform m_tmHudBag;
	private Transform m_tmHudNotice;

	public bool isShowNotificaion = true;

	//	[203] Stop Popup
	private PUIPopupAppClose m_uiPoupAppClose;
	/// <summary>
	/// Backing fields for the popup properties below. A field is null until its getter instantiates
	/// the prefab, and it reads as null again once that object has been destroyed, which makes the
	/// getter build a new one.
	/// </summary>
	private PUIPopupAppOption m_uiPopupAppOption;
	private PUIPopupStrawberryShop m_uiPoupStrawberryShop;
	private PUIPopupConfirmItemPurchase m_uiPopupConfirmItemPurchase;
	private PUIPopupHeartShop m_uiPopupHeartShop;
	private PUIPopupLevel m_uiPopupLevel;
	private PUIPopupLevelLocked m_uiPopupLevelLocked;
	private PUIPopupLevelMaxClear m_uiPopupLevelMaxClear;
	private PUIPopupLevelReward m_uiPopupLevelReward;

	//	[209] DonPush
	private PUIPopupDonPushLogin m_uiPopupDonPushLogin;

	private PUIPopupDonPushRanking m_uiPopupDonPushRanking;

	//	[211] EventNotice
	private PHudCount m_hudMailCount;

	//	[301] Quest
	private PUIPopupQuestNotify m_uiPopupQuestNotify;

	private PUIPopupQuest m_uiPopupQuest;
	/// <summary>
	/// The HUD counter fields for mail, quest, lab, battle zone, bag and notice each hold a
	/// separate instance of the same counter prefab. They differ only in the anchor each one is
	/// parented to.
	/// </summary>
	private PHudCount m_hudQuestCount;

	//	[401] DailyGift
	private PUIPopupDailyGift m_uiPopupDailyGift;

	//	[402] Roulette
	private PUIPopupRoulette m_uiPopupRoulette;

	private PUIPopupRouletteResult m_uiPopupRouletteResult;
	private PUIPopupNotEnoughClover m_uiPopupNotEnoughClover;

	//	[403] PUIPopupNotEnoughBerry
	private PUIPopupNotEnoughBerry m_uiPopupNotEnoughBerry;
	private PUIPopupItemShop m_uiPopupItemShop;
	private PUIPopupNotification m_uiPopupNotification;

	//	[404] BoosterLab
	private PUIPopupLab m_uiPopupLab;
	private PHudCount m_hudLabCount;
	private PUIPopupLabCloverConfirm m_uiPopupLabCloverConfirm;
	private PUIPopupLabUnlockConfirm m_uiPopupLabUnlockConfirm;

	//	[405] BattleZone
	private PHudCount m_hudBattleZoneCount;

	private PUIPopupBattleZone m_uiPopupBattleZone;

	//	[406] MailBox
	private PUIPopupCheckMailBox m_uiPopupCheckMailBox;

	private PUIPopupMailBox m_uiPopupMailBox;
	private PUIPopupMailBoxConfirm m_uiPopupMailBoxConfirm;

	//	[407] CloudService
	private PUIPopupCloudService m_uiPopupCloudService;

	//	[408] Popup NoResponse
	private PUIPopupNoResponse m_uiPopupNoResponse;
	private PUIPopupConfirmGetFreeHeart m_uiPopupConfirmGetFreeHeart;

	//	[501] FBConnect
	private PUIPopupFBConnected m_uiPopupFBConnected;

	private PUIPopupFBConnetCheck m_uiPopupFBConnectCheck;
	private PUIPopupFBNeedConnection m_uiPopupFBNeedConnection;
	private PUIPopupFBShared m_uiPopupFBShared;

	private PUIPopupInputCoupon m_uiPopupInputCoupon;

	private PUIPopupWrongCouponNumber m_uiPopupWrongCouponNumber;
	private PUIPopupInputHungryCoupon m_uiPopupInputHungryCoupon;

	private PUIPopupNotEnoughTCoin m_uiPopupNotEnoughTCoin;

	//	[702] GameNotice
	private PUIPopupGameNotice m_uiPopupGameNotice;

	private PUIPopupWorldNavi m_uiPopupWorldNavi;

	private PUIPopupWorldMapNext m_uiPopupWorldMapNext;
	private PUIWorldMapLoading m_uiWorldMapLoading;

	private PUIPopupGetCrossAdsRewards m_uiCrossAdsRewards;

	private NutExchange m_uiPopupExchange;

	private UIPopupGetNutAlert m_uiPopupGetNutAlert;
	private UIPopupNotEnoughNut m_uiPopupNotenoughNut;

	//	[003] EventDetails
	private PUIPopupEventDetails m_uiPopupEventDetails;
	private PHudCount m_hudBagCount;
	private PHudCount m_noticeCount;

	//	[811] Event List
	private PUIPopupEventList m_uiPopupEventList;
	private PUIPopupEventLevel m_uiPopupEventLevel;

	//	[812] Event Level & Reward
	private PUIPopupRewardLevelClear m_uiPopupRewardLevelClear;

	private PUIPopupRewardGetFlower m_uiPopupRewardGetFlower;
	/// <summary>
	/// These five fields share one component type, but each is built from its own prefab, A through
	/// E, so they are five distinct objects.
	/// </summary>
	private PUIPopupRewardStrawberryLevelClear m_uiPopupRewardStrawberryLevel_A;
	private PUIPopupRewardStrawberryLevelClear m_uiPopupRewardStrawberryLevel_B;
	private PUIPopupRewardStrawberryLevelClear m_uiPopupRewardStrawberryLevel_C;
	private PUIPopupRewardStrawberryLevelClear m_uiPopupRewardStrawberryLevel_D;
	private PUIPopupRewardStrawberryLevelClear m_uiPopupRewardStrawberryLevel_E;

	public Transform tmPopup
	{
		get
		{
			// A failed Find leaves the field null, so every later read runs the search again and
			// returns null until the panel can be found.
			if (null == m_tmPopup)
			{
				// GameObject.Find only matches active objects, so the panel and its Popup child
				// must be active when this is looked up.
				GameObject go = GameObject.Find("Panel (Popup)/Popup");
				if (null != go)
				{
					m_tmPopup = go.transform;
				}
			}

			return m_tmPopup;
		}
	}

	/// <summary>
	/// The second popup layer. In this file the confirmation, warning and result dialogs are
	/// parented here, while screens such as Quest, Roulette, Lab and MailBox use tmPopup.
	/// </summary>
	public Transform tmPopupUpper
	{
		get
		{
			if (null == m_tmPopupUpper)
			{
				m_tmPopupUpper = GameObject.Find("Panel (Popup upper)/Popup").transform;
			}

			return m_tmPopupUpper;
		}
	}

	public Transform tmMail
	{
		get
		{
			if (null == m_tmMail)
			{
				// Anchor for the mail badge. Reading hudMailCount triggers this lookup.
				m_tmMail = GameObject.Find("Panel (HUD)/HUD/Bottom/Mail/Location (Mail Counter)").transform;
			}

			return m_tmMail;
		}
	}

	public Transform tmLab
	{
		get
		{
			if (null == m_tmLab)
			{
				// The lab and battle zone anchors sit inside the booster bag panel, so that
				// panel's path must be active when hudLabCount or hudBattleZoneCount is first
				// read.
				m_tmLab = GameObject.Find("Panel (BoosterBag)/BoosterBag/Animation/Grid/Lab/Lab/Location (Lab Counter)").transform;
			}

			return m_tmLab;
		}
	}

	public Transform tmBattleZone
	{
		get
		{
			if (null == m_tmBattleZone)
			{
				m_tmBattleZone = GameObject.Find("Panel (BoosterBag)/BoosterBag/Animation/Grid/BattleZone/BattleZone/Location (BattleZome Counter)").transform;
			}

			return m_tmBattleZone;
		}
	}

	public Transform tmQuest
	{
		get
		{
			if (null == m_tmQuest)
			{
				// Used by hudQuestCount. Like the lab anchor, it lives in the booster bag grid,
				// but one level shallower.
				m_tmQuest = GameObject.Find("Panel (BoosterBag)/BoosterBag/Animation/Grid/Quest/Location (Quest Counter)").transform;
			}

			return m_tmQuest;
		}
	}

	//[003] EventDetails
	public Transform tmHudBag
	{
		get
		{
			if (null == m_tmHudBag)
			{
				// Anchor in the top HUD that hudBagCount parents its counter to.
				m_tmHudBag = GameObject.Find("Panel (HUD)/HUD/Top/BoosterBag/Location (Hud Counter)").transform;
			}

			return m_tmHudBag;
		}
	}

	//[003] EventDetails
	public Transform tmHudNotice
	{
		get
		{
			if (null == m_tmHudNotice)
			{
				// Anchor in the bottom HUD game notice button that noticeCount parents its counter
				// to.
				m_tmHudNotice = GameObject.Find("Panel (HUD)/HUD/Bottom/GameNotice/Location (Hud Counter)").transform;
			}

			return m_tmHudNotice;
		}
	}

	//[203] Stop Popup
	public PUIPopupAppClose uiPoupAppClose
	{
		get
		{
			// Builds the exit popup with the same steps CreateObj uses, written out inline, under
			// tmPopup.
			if (null == m_uiPoupAppClose)
			{
				GameObject go = Instantiate(Resources.Load("Prefabs/Popup/Worldmap/Exit Game")) as GameObject;

				Transform tmGo = go.transform;
				// Deactivated right after instantiation so nothing shows until a caller activates
				// it; none of these getters activate the popup themselves.
				go.SetActive(false);

				// Assigning parent keeps the world position, so the local position and scale are
				// reset afterwards to centre the popup on its layer at unit scale.
				tmGo.parent = tmPopup;
				tmGo.localPosition = Vector3.zero;
				tmGo.localScale = Vector3.one;

				m_uiPoupAppClose = go.GetComponent<PUIPopupAppClose>();
			}

			return m_uiPoupAppClose;
		}
	}

	public PUIPopupStrawberryShop uiPoupStrawberryShop
	{
		get
		{
			if (null == m_uiPoupStrawberryShop)
			{
				GameObject go = Instantiate(Resources.Load("Prefabs/Popup/Shop/Strawberry Shop")) as GameObject;

				Transform tmGo = go.transform;
				go.SetActive(false);

				tmGo.parent = tmPopup;
				tmGo.localPosition = Vector3.zero;
				tmGo.localScale = Vector3.one;

				m_uiPoupStrawberryShop = go.GetComponent<PUIPopupStrawberryShop>();

				// This is the only getter that logs when the prefab lacks the expected component.
				// The null is still stored and returned, so the next read instantiates the prefab
				// again.
				if (null == m_uiPoupStrawberryShop)
				{
					Debug.LogWarning("PWorldMapUIManager:uiPopupStrawberryShop() null");
				}
			}

			return m_uiPoupStrawberryShop;
		}
	}

	public PUIPopupConfirmItemPurchase uiPopupConfirmItemPurchase
	{
		get
		{
			if (null == m_uiPopupConfirmItemPurchase)
			{
				// From here on the getters call CreateObj, and the second argument picks the
				// layer; this confirmation goes on tmPopupUpper.
				GameObject go = CreateObj("Prefabs/Popup/Shop/Confirm (ItemPurchase)", tmPopupUpper);
				m_uiPopupConfirmItemPurchase = go.GetComponent<PUIPopupConfirmItemPurchase>();
			}

			return m_uiPopupConfirmItemPurchase;
		}
	}

	public PUIPopupAppOption uiPopupAppOption
	{
		get
		{
			if (null == m_uiPopupAppOption)
			{
				// Same inlined steps as the exit popup, parented under tmPopup.
				GameObject go = Instantiate(Resources.Load("Prefabs/Popup/Worldmap/Option (Map)")) as GameObject;

				Transform tmGo = go.transform;
				go.SetActive(false);

				tmGo.parent = tmPopup;
				tmGo.localPosition = Vector3.zero;
				tmGo.localScale = Vector3.one;

				m_uiPopupAppOption = go.GetComponent<PUIPopupAppOption>();
			}

			return m_uiPopupAppOption;
		}
	}

	public PUIPopupHeartShop uiPopupHeartShop
	{
		get
		{
			if (null == m_uiPopupHeartShop)
			{
				// Heart Shop goes on the upper layer, unlike Strawberry Shop and Item Shop, which
				// are parented under tmPopup.
				GameObject go = CreateObj("Prefabs/Popup/Shop/Heart Shop", tmPopupUpper);
				m_uiPopupHeartShop = go.GetComponent<PUIPopupHeartShop>();
			}

			return m_uiPopupHeartShop;
		}
	}

	//	[211] EventNotice
	public PHudCount hudMailCount
	{
		get
		{
			if (null == m_hudMailCount)
			{
				// Reading this also forces the tmMail lookup, since the counter is parented to
				// that anchor.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Notification (Counter)", tmMail);
				m_hudMailCount = go.GetComponent<PHudCount>();
			}

			return m_hudMailCount;
		}
	}

	//	[301] Quest
	public PUIPopupQuestNotify uiPopupQuestNotify
	{
		get
		{
			if (null == m_uiPopupQuestNotify)
			{
				// The quest notification goes on the upper layer, while the quest screen itself
				// uses tmPopup.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Quest (Notification)", tmPopupUpper);
				m_uiPopupQuestNotify = go.GetComponent<PUIPopupQuestNotify>();
			}

			return m_uiPopupQuestNotify;
		}
	}

	//	[301] Quest
	public PUIPopupQuest uiPopupQuest
	{
		get
		{
			if (null == m_uiPopupQuest)
			{
				// The quest screen. Its badge in the booster bag is the separate hudQuestCount
				// object.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Quest", tmPopup);
				m_uiPopupQuest = go.GetComponent<PUIPopupQuest>();
			}

			return m_uiPopupQuest;
		}
	}

	//	[301] Quest
	public PHudCount hudQuestCount
	{
		get
		{
			if (null == m_hudQuestCount)
			{
				// Same counter prefab as the mail badge, parented to tmQuest instead.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Notification (Counter)", tmQuest);
				m_hudQuestCount = go.GetComponent<PHudCount>();
			}

			return m_hudQuestCount;
		}
	}

	public PUIPopupDailyGift uiPopupDailyGift
	{
		get
		{
			if (null == m_uiPopupDailyGift)
			{
				// Daily gift screen on the lower layer.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Daily Gift", tmPopup);
				m_uiPopupDailyGift = go.GetComponent<PUIPopupDailyGift>();
			}

			return m_uiPopupDailyGift;
		}
	}

	public PUIPopupRoulette uiPopupRoulette
	{
		get
		{
			if (null == m_uiPopupRoulette)
			{
				// The roulette is parented under tmPopup, while its result dialog below goes under
				// tmPopupUpper.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Roulette", tmPopup);
				m_uiPopupRoulette = go.GetComponent<PUIPopupRoulette>();
			}

			return m_uiPopupRoulette;
		}
	}

	public PUIPopupRouletteResult uiPopupRouletteResult
	{
		get
		{
			if (null == m_uiPopupRouletteResult)
			{
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Roulette (Result)", tmPopupUpper);
				m_uiPopupRouletteResult = go.GetComponent<PUIPopupRouletteResult>();
			}

			return m_uiPopupRouletteResult;
		}
	}

	public PUIPopupNotEnoughClover uiPopupNotEnoughClover
	{
		get
		{
			if (null == m_uiPopupNotEnoughClover)
			{
				// Clover shortage warning on the upper layer, alongside the berry, TCoin and nut
				// warnings.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/NotEnough (Clover)", tmPopupUpper);
				m_uiPopupNotEnoughClover = go.GetComponent<PUIPopupNotEnoughClover>();
			}

			return m_uiPopupNotEnoughClover;
		}
	}

	//	[403] Item Shop
	public PUIPopupNotEnoughBerry uiPopupNotEnoughBerry
	{
		get
		{
			if (null == m_uiPopupNotEnoughBerry)
			{
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/NotEnough (Berry)", tmPopupUpper);
				m_uiPopupNotEnoughBerry = go.GetComponent<PUIPopupNotEnoughBerry>();
			}

			return m_uiPopupNotEnoughBerry;
		}
	}

	//	[403] Item Shop
	public PUIPopupItemShop uiPopupItemShop
	{
		get
		{
			if (null == m_uiPopupItemShop)
			{
				// Item shop on the lower layer; its berry shortage warning above goes on the upper
				// layer.
				GameObject go = CreateObj("Prefabs/Popup/Shop/Item Shop", tmPopup);
				m_uiPopupItemShop = go.GetComponent<PUIPopupItemShop>();
			}

			return m_uiPopupItemShop;
		}
	}

	public PUIPopupNotification uiPopupNotification
	{
		get
		{
			if (null == m_uiPopupNotification)
			{
				// Built from the HUD Activity notification prefab and parented to the upper layer.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/HUD Activity (Notification)", tmPopupUpper);
				m_uiPopupNotification = go.GetComponent<PUIPopupNotification>();
			}

			return m_uiPopupNotification;
		}
	}

	//	[404] BoosterLab
	public PUIPopupLab uiPopupLab
	{
		get
		{
			if (null == m_uiPopupLab)
			{
				// Lab screen on the lower layer. Its two confirmation dialogs below use the upper
				// layer.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Lab", tmPopup);
				m_uiPopupLab = go.GetComponent<PUIPopupLab>();
			}

			return m_uiPopupLab;
		}
	}

	public PHudCount hudLabCount
	{
		get
		{
			if (null == m_hudLabCount)
			{
				// Same counter prefab again, parented to tmLab inside the booster bag.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Notification (Counter)", tmLab);
				m_hudLabCount = go.GetComponent<PHudCount>();
			}

			return m_hudLabCount;
		}
	}

	public PUIPopupLabCloverConfirm uiPopupLabCloverConfirm
	{
		get
		{
			if (null == m_uiPopupLabCloverConfirm)
			{
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Confirm (Lab)", tmPopupUpper);
				m_uiPopupLabCloverConfirm = go.GetComponent<PUIPopupLabCloverConfirm>();
			}

			return m_uiPopupLabCloverConfirm;
		}
	}

	public PUIPopupLabUnlockConfirm uiPopupLabUnlockConfirm
	{
		get
		{
			if (null == m_uiPopupLabUnlockConfirm)
			{
				// A separate prefab from Confirm (Lab) above, with its own component type, also on
				// the upper layer.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Confirm (Lab) Slot Release", tmPopupUpper);
				m_uiPopupLabUnlockConfirm = go.GetComponent<PUIPopupLabUnlockConfirm>();
			}

			return m_uiPopupLabUnlockConfirm;
		}
	}

	//	[405] BattleZone
	public PHudCount hudBattleZoneCount
	{
		get
		{
			if (null == m_hudBattleZoneCount)
			{
				// Same counter prefab, parented to tmBattleZone.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Notification (Counter)", tmBattleZone);
				m_hudBattleZoneCount = go.GetComponent<PHudCount>();
			}

			return m_hudBattleZoneCount;
		}
	}

	//	[405] BattleZone
	public PUIPopupBattleZone uiPopupBattleZone
	{
		get
		{
			if (null == m_uiPopupBattleZone)
			{
				// Battle zone screen on the lower layer.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/BattleZone", tmPopup);
				m_uiPopupBattleZone = go.GetComponent<PUIPopupBattleZone>();
			}

			return m_uiPopupBattleZone;
		}
	}

	public PUIPopupCheckMailBox uiPopupCheckMailBox
	{
		get
		{
			if (null == m_uiPopupCheckMailBox)
			{
				// Mailbox check dialog on the upper layer; the mailbox screen itself is
				// uiPopupMailBox below.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Check MailBox", tmPopupUpper);
				m_uiPopupCheckMailBox = go.GetComponent<PUIPopupCheckMailBox>();
			}

			return m_uiPopupCheckMailBox;
		}
	}

	public PUIPopupLevel uiPopupLevel
	{
		get
		{
			if (null == m_uiPopupLevel)
			{
				// The three level popups for normal, locked and max-clear levels are on the lower
				// layer; only the level rewards popup uses the upper layer.
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/Level", tmPopup);
				m_uiPopupLevel = go.GetComponent<PUIPopupLevel>();
			}

			return m_uiPopupLevel;
		}
	}

	public PUIPopupLevelLocked uiPopupLevelLocked
	{
		get
		{
			if (null == m_uiPopupLevelLocked)
			{
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/Level (Locked)", tmPopup);
				m_uiPopupLevelLocked = go.GetComponent<PUIPopupLevelLocked>();
			}

			return m_uiPopupLevelLocked;
		}
	}

	public PUIPopupLevelMaxClear uiPopupLevelMaxClear
	{
		get
		{
			if (null == m_uiPopupLevelMaxClear)
			{
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/Level (MaxLevelClear)", tmPopup);
				m_uiPopupLevelMaxClear = go.GetComponent<PUIPopupLevelMaxClear>();
			}

			return m_uiPopupLevelMaxClear;
		}
	}

	public PUIPopupLevelReward uiPopupLevelReward
	{
		get
		{
			if (null == m_uiPopupLevelReward)
			{
				// Level rewards go on the upper layer, unlike the other level popups.
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/Level (Rewards)", tmPopupUpper);
				m_uiPopupLevelReward = go.GetComponent<PUIPopupLevelReward>();
			}

			return m_uiPopupLevelReward;
		}
	}

	public PUIPopupMailBox uiPopupMailBox
	{
		get
		{
			if (null == m_uiPopupMailBox)
			{
				// The mailbox screen sits on the lower layer, and its confirmation below goes on
				// the upper one.
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/MailBox", tmPopup);
				m_uiPopupMailBox = go.GetComponent<PUIPopupMailBox>();
			}

			return m_uiPopupMailBox;
		}
	}

	public PUIPopupMailBoxConfirm uiPopupMailBoxConfirm
	{
		get
		{
			if (null == m_uiPopupMailBoxConfirm)
			{
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/Confirm (MailBox)", tmPopupUpper);
				m_uiPopupMailBoxConfirm = go.GetComponent<PUIPopupMailBoxConfirm>();
			}

			return m_uiPopupMailBoxConfirm;
		}
	}

	public PUIPopupCloudService uiPopupCloudService
	{
		get
		{
			if (null == m_uiPopupCloudService)
			{
				// Cloud save and load popup, loaded from a nested Cloud Service folder, on the
				// upper layer.
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/Cloud Service/Cloud Save_Load", tmPopupUpper);
				m_uiPopupCloudService = go.GetComponent<PUIPopupCloudService>();
			}

			return m_uiPopupCloudService;
		}
	}

	public PUIPopupNoResponse uiPopupNoResponse
	{
		get
		{
			if (null == m_uiPopupNoResponse)
			{
				// No-response popup on the upper layer.
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/NoResponse", tmPopupUpper);
				m_uiPopupNoResponse = go.GetComponent<PUIPopupNoResponse>();
			}

			return m_uiPopupNoResponse;
		}
	}

	public PUIPopupConfirmGetFreeHeart uiPopupConfirmGetFreeHeart
	{
		get
		{
			if (null == m_uiPopupConfirmGetFreeHeart)
			{
				// Free heart confirmation from the Shop folder, on the upper layer.
				GameObject go = CreateObj("Prefabs/Popup/Shop/Confirm (GetFreeHeart)", tmPopupUpper);
				m_uiPopupConfirmGetFreeHeart = go.GetComponent<PUIPopupConfirmGetFreeHeart>();
			}

			return m_uiPopupConfirmGetFreeHeart;
		}
	}

	public PUIPopupFBConnected uiPopupFBConnected
	{
		get
		{
			if (null == m_uiPopupFBConnected)
			{
				// The Facebook popups load from the Intro prefab folder. Connected and
				// ConnectCheck go under tmPopup.
				GameObject go = CreateObj("Prefabs/Popup/Intro/FB Connected", tmPopup);
				m_uiPopupFBConnected = go.GetComponent<PUIPopupFBConnected>();
			}

			return m_uiPopupFBConnected;
		}
	}

	public PUIPopupFBConnetCheck uiPopupFBConnectCheck
	{
		get
		{
			if (null == m_uiPopupFBConnectCheck)
			{
				GameObject go = CreateObj("Prefabs/Popup/Intro/FB ConnectCheck", tmPopup);
				m_uiPopupFBConnectCheck = go.GetComponent<PUIPopupFBConnetCheck>();
			}

			return m_uiPopupFBConnectCheck;
		}
	}

	//	[501] FBConnect
	public PUIPopupFBNeedConnection uiPopupFBNeedConnection
	{
		get
		{
			if (null == m_uiPopupFBNeedConnection)
			{
				// Created with no parent, then placed on every read below, so it follows whichever
				// layer is found at that moment.
				GameObject go = CreateObj("Prefabs/Popup/Intro/FB Need Connection", null);
				m_uiPopupFBNeedConnection = go.GetComponent<PUIPopupFBNeedConnection>();
			}

			Transform tmGo = m_uiPopupFBNeedConnection.transform;
			// Prefers the upper layer and falls back to tmPopup when tmPopupUpper is null. The
			// local position and scale are reset on every read, so any offset a caller gave the
			// popup is lost on the next access.
			tmGo.parent = tmPopupUpper == null ? tmPopup : tmPopupUpper;
			tmGo.localPosition = Vector3.zero;
			tmGo.localScale = Vector3.one;
			return m_uiPopupFBNeedConnection;
		}
	}

	//	[501] FBConnect
	public PUIPopupFBShared uiPopupFBShared
	{
		get
		{
			if (null == m_uiPopupFBShared)
			{
				// FB Shared goes straight onto the upper layer and, unlike FB Need Connection, is
				// not re-placed on later reads.
				GameObject go = CreateObj("Prefabs/Popup/Intro/FB Shared", tmPopupUpper);
				m_uiPopupFBShared = go.GetComponent<PUIPopupFBShared>();
			}

			return m_uiPopupFBShared;
		}
	}

	public PUIPopupInputHungryCoupon uiPopupInputHungryCoupon
	{
		get
		{
			if (null == m_uiPopupInputHungryCoupon)
			{
				// The coupon input screen is on the lower layer, and the wrong-number dialog below
				// is on the upper one.
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/Coupon/Input Coupon_HungryApp", tmPopup);
				m_uiPopupInputHungryCoupon = go.GetComponent<PUIPopupInputHungryCoupon>();
			}

			return m_uiPopupInputHungryCoupon;
		}
	}

	public PUIPopupWrongCouponNumber uiPopupWrongCouponNumber
	{
		get
		{
			if (null == m_uiPopupWrongCouponNumber)
			{
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/Coupon/Wrong CouponNumber", tmPopupUpper);
				m_uiPopupWrongCouponNumber = go.GetComponent<PUIPopupWrongCouponNumber>();
			}

			return m_uiPopupWrongCouponNumber;
		}
	}

	//	[701] Popup Not Enought TCoin
	public PUIPopupNotEnoughTCoin uiPopupNotEnoughTCoin
	{
		get
		{
			if (null == m_uiPopupNotEnoughTCoin)
			{
				// TCoin shortage warning from the Shop folder, on the upper layer.
				GameObject go = CreateObj("Prefabs/Popup/Shop/NotEnough (TCoin)", tmPopupUpper);
				m_uiPopupNotEnoughTCoin = go.GetComponent<PUIPopupNotEnoughTCoin>();
			}

			return m_uiPopupNotEnoughTCoin;
		}
	}

	//	[702] GameNotice
	public PUIPopupGameNotice uiPopupGameNotice
	{
		get
		{
			if (null == m_uiPopupGameNotice)
			{
				// Game notice screen; its HUD badge is noticeCount.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Game Notice/GameNotice", tmPopup);
				m_uiPopupGameNotice = go.GetComponent<PUIPopupGameNotice>();
			}

			return m_uiPopupGameNotice;
		}
	}

	//	[703] World navigation
	public PUIPopupWorldNavi uiPopupWorldNavi
	{
		get
		{
			if (null == m_uiPopupWorldNavi)
			{
				// The navigation screen is on the lower layer, and the End of world and World
				// Loading popups below go on the upper layer.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/World Navi/Worldmap Navi", tmPopup);
				m_uiPopupWorldNavi = go.GetComponent<PUIPopupWorldNavi>();
			}

			return m_uiPopupWorldNavi;
		}
	}

	//	[703] World navigation destination popups
	public PUIPopupWorldMapNext uiPopupWorldMapNext
	{
		get
		{
			if (null == m_uiPopupWorldMapNext)
			{
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/World Navi/End of world", tmPopupUpper);
				m_uiPopupWorldMapNext = go.GetComponent<PUIPopupWorldMapNext>();
			}

			return m_uiPopupWorldMapNext;
		}
	}

	//	[703]  Loading that appears when world navigation is moved
	public PUIWorldMapLoading uiWorldMapLoading
	{
		get
		{
			if (null == m_uiWorldMapLoading)
			{
				// The loading popup shown while world navigation moves, on the upper layer.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/World Navi/World Loading", tmPopupUpper);
				m_uiWorldMapLoading = go.GetComponent<PUIWorldMapLoading>();
			}

			return m_uiWorldMapLoading;
		}
	}

	//	[805] Show when cross promotion icon is clicked
	public PUIPopupGetCrossAdsRewards uiCrossAdsRewards
	{
		get
		{
			if (null == m_uiCrossAdsRewards)
			{
				// Reward confirmation shown from the cross promotion icon, on the upper layer.
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/Confirm (GetCrossAdsHeart)", tmPopupUpper);
				m_uiCrossAdsRewards = go.GetComponent<PUIPopupGetCrossAdsRewards>();
			}

			return m_uiCrossAdsRewards;
		}
	}

	//	[805] Nut exchange
	public NutExchange uiPopupExchange
	{
		get
		{
			if (null == m_uiPopupExchange)
			{
				// The exchange screen is on the lower layer. Its mailbox alert and nut shortage
				// warning below use the upper layer.
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/Exchange/Exchange", tmPopup);
				m_uiPopupExchange = go.GetComponent<NutExchange>();
			}

			return m_uiPopupExchange;
		}
	}

	//	[805] Check mailbox after exchange
	public UIPopupGetNutAlert uiPopupGetNutAlert
	{
		get
		{
			if (null == m_uiPopupGetNutAlert)
			{
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/Exchange/Check MailBox for Exchange", tmPopupUpper);
				m_uiPopupGetNutAlert = go.GetComponent<UIPopupGetNutAlert>();
			}

			return m_uiPopupGetNutAlert;
		}
	}

	//	[805] Warn if no nuts are available
	public UIPopupNotEnoughNut uiPopupNotenoughNut
	{
		get
		{
			if (null == m_uiPopupNotenoughNut)
			{
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/Exchange/NotEnough (Nut)", tmPopupUpper);
				m_uiPopupNotenoughNut = go.GetComponent<UIPopupNotEnoughNut>();
			}

			return m_uiPopupNotenoughNut;
		}
	}

	//[003] EventDetails
	public PHudCount hudBagCount
	{
		get
		{
			if (null == m_hudBagCount)
			{
				// Counter parented to the top HUD bag anchor.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Notification (Counter)", tmHudBag);
				m_hudBagCount = go.GetComponent<PHudCount>();
			}

			return m_hudBagCount;
		}
	}

	//[003] EventDetails
	public PHudCount noticeCount
	{
		get
		{
			if (null == m_noticeCount)
			{
				// Counter parented to the bottom HUD notice anchor.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Notification (Counter)", tmHudNotice);
				m_noticeCount = go.GetComponent<PHudCount>();
			}

			return m_noticeCount;
		}
	}

	public PUIPopupEventDetails uiPopupEventDetails
	{
		get
		{
			if (null == m_uiPopupEventDetails)
			{
				// The event details popup goes on the upper layer, over the event list, which is
				// on the lower one.
				GameObject go = CreateObj("Prefabs/Popup/Worldmap/Events/Events (Detail)", tmPopupUpper);
				m_uiPopupEventDetails = go.GetComponent<PUIPopupEventDetails>();
			}

			return m_uiPopupEventDetails;
		}
	}

	//	[811] Event List
	public PUIPopupEventList uiPopupEventList
	{
		get
		{
			if (null == m_uiPopupEventList)
			{
				// Event list screen on the lower layer.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Events/Events", tmPopup);
				m_uiPopupEventList = go.GetComponent<PUIPopupEventList>();
			}

			return m_uiPopupEventList;
		}
	}

	//	[811] Event List
	public PUIPopupEventLevel uiPopupEventLevel
	{
		get
		{
			if (null == m_uiPopupEventLevel)
			{
				// Loaded from the Event Levels folder, on the lower layer.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Event Levels/Strawberry Level", tmPopup);
				m_uiPopupEventLevel = go.GetComponent<PUIPopupEventLevel>();
			}

			return m_uiPopupEventLevel;
		}
	}

	//	[812] Event Level & Reward

	public PUIPopupRewardLevelClear uiPopupRewardLevelClear
	{
		get
		{
			if (null == m_uiPopupRewardLevelClear)
			{
				// The level clear and flower reward popups both load from the Events folder and
				// both go on the lower layer.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Events/Event (Reward) Level Clear", tmPopup);
				m_uiPopupRewardLevelClear = go.GetComponent<PUIPopupRewardLevelClear>();
			}

			return m_uiPopupRewardLevelClear;
		}
	}

	public PUIPopupRewardGetFlower uiPopupRewardGetFlower
	{
		get
		{
			if (null == m_uiPopupRewardGetFlower)
			{
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Events/Event (Reward) Get Flower", tmPopup);
				m_uiPopupRewardGetFlower = go.GetComponent<PUIPopupRewardGetFlower>();
			}

			return m_uiPopupRewardGetFlower;
		}
	}

	//	[903] Event Level-A
	public PUIPopupRewardStrawberryLevelClear uiPopupRewardStrawberryLevel_A
	{
		get
		{
			if (null == m_uiPopupRewardStrawberryLevel_A)
			{
				// The A to E reward getters are identical except for the prefab suffix and the
				// field each one fills.
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Event Levels/Strawberry Level-A (Reward)", tmPopup);
				m_uiPopupRewardStrawberryLevel_A = go.GetComponent<PUIPopupRewardStrawberryLevelClear>();
			}

			return m_uiPopupRewardStrawberryLevel_A;
		}
	}

	public PUIPopupRewardStrawberryLevelClear uiPopupRewardStrawberryLevel_B
	{
		get
		{
			if (null == m_uiPopupRewardStrawberryLevel_B)
			{
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Event Levels/Strawberry Level-B (Reward)", tmPopup);
				m_uiPopupRewardStrawberryLevel_B = go.GetComponent<PUIPopupRewardStrawberryLevelClear>();
			}

			return m_uiPopupRewardStrawberryLevel_B;
		}
	}

	public PUIPopupRewardStrawberryLevelClear uiPopupRewardStrawberryLevel_C
	{
		get
		{
			if (null == m_uiPopupRewardStrawberryLevel_C)
			{
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Event Levels/Strawberry Level-C (Reward)", tmPopup);
				m_uiPopupRewardStrawberryLevel_C = go.GetComponent<PUIPopupRewardStrawberryLevelClear>();
			}

			return m_uiPopupRewardStrawberryLevel_C;
		}
	}

	public PUIPopupRewardStrawberryLevelClear uiPopupRewardStrawberryLevel_D
	{
		get
		{
			if (null == m_uiPopupRewardStrawberryLevel_D)
			{
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Event Levels/Strawberry Level-D (Reward)", tmPopup);
				m_uiPopupRewardStrawberryLevel_D = go.GetComponent<PUIPopupRewardStrawberryLevelClear>();
			}

			return m_uiPopupRewardStrawberryLevel_D;
		}
	}

	public PUIPopupRewardStrawberryLevelClear uiPopupRewardStrawberryLevel_E
	{
		get
		{
			if (null == m_uiPopupRewardStrawberryLevel_E)
			{
				GameObject go = CreateObj("Prefabs/Popup/WorldMap/Event Levels/Strawberry Level-E (Reward)", tmPopup);
				m_uiPopupRewardStrawberryLevel_E = go.GetComponent<PUIPopupRewardStrawberryLevelClear>();
			}

			return m_uiPopupRewardStrawberryLevel_E;
		}
	}

	/// <summary>
	/// Shared builder for the lazy getters. It instantiates the prefab at pathPrefab from
	/// Resources, hides it, parents it under tmParent and zeroes its local offset at unit scale. A
	/// null tmParent leaves the object at the scene root. It returns the GameObject so each caller
	/// picks its own component, and since it caches nothing, every call makes a new instance.
	/// </summary>
	private GameObject CreateObj(string pathPrefab, Transform tmParent)
	{
		// The as-cast gives null when the loaded asset is not a GameObject.
		GameObject go = Instantiate(Resources.Load(pathPrefab)) as GameObject;

		Transform tmGo = go.transform;
		go.SetActive(false);

		// Parenting comes before the resets because assigning parent keeps world values; the two
		// resets then place the object at the parent's origin.
		tmGo.parent = tmParent;
		tmGo.localPosition = Vector3.zero;
		tmGo.localScale = Vector3.one;

		return go;
	}

	/// <summary>
	/// Fills up to two of dele's parameters, then makes dele the only onClick handler on the
	/// trigger, because NGUI's EventDelegate.Set clears the list before adding. A null value leaves
	/// that parameter unchanged, so null cannot be passed through here. A non-null value needs dele
	/// to have at least that many parameters. For example, SetClickEvent(t, d, 5) sets
	/// d.parameters[0] to 5, leaves parameters[1] alone, and replaces t.onClick with d.
	/// </summary>
	public void SetClickEvent(UIEventTrigger trigger, EventDelegate dele, object value = null, object value2 = null)
	{
		if (value != null)
		{
			// Written into dele itself, so any other trigger holding the same delegate object sees
			// the new value as well.
			dele.parameters[0].value = value;
		}

		if (value2 != null)
		{
			dele.parameters[1].value = value2;
		}

		// Replaces, rather than adds to, any handlers already on the trigger.
		EventDelegate.Set(trigger.onClick, dele);
	}

	/// <summary>
	/// Only logs. No anchors or popups are built here; each one waits for the first read of its
	/// property.
	/// </summary>
	public void Init()
	{
		Debug.Log("PWorldMapUIManager:Init()");
	}
	
	/// <summary>
	/// Builds the resource path from the stage ID and type. For example, nStageID 12 and type "A"
	/// give "Prefabs/Tutorial/Tutorial-12-A". Unlike the cached getters, every call makes a new
	/// instance that nothing here keeps a reference to.
	/// </summary>
	public PUIPopupTutorial GetPopupTutorial(int nStageID, string type)
	{
		UnityEngine.Object go = Resources.Load("Prefabs/Tutorial/Tutorial-" + nStageID + "-" + type);
		// Checked before instantiating, so a stage with no tutorial of that type yields null and
		// nothing is created.
		if (null == go)
		{
			return null;
		}
		GameObject goTutorial = Instantiate(go) as GameObject;
		Transform tmGo = goTutorial.transform;
		// Kept inactive while it is parented to the upper layer and reset, then activated below,
		// so it is enabled only after it has been placed.
		goTutorial.SetActive(false);
		tmGo.parent = tmPopupUpper;
		tmGo.localPosition = Vector3.zero;
		tmGo.localScale = Vector3.one;
		goTutorial.SetActive(true);
		// GetComponent returns null if the prefab lacks PUIPopupTutorial, even though the object
		// has already been created and shown.
		return goTutorial.GetComponent<PUIPopupTutorial>();
	}
}
