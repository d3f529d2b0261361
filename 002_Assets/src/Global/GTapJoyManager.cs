/*
 * Wraps the Tapjoy SDK for the game. It connects, keeps named content placements loaded and shows
 * them, and mirrors the virtual currency balance held by Tapjoy. OnEnable hooks handlers to the
 * SDK's static events, and every result comes back through those handlers. They update the entries
 * in m_hashPlacement, the cached balance and the m_IsReqCurrency flag, and they pass outcomes on
 * to the single stored connect callback and the single stored video callback. AddPlacement only
 * works after a connection, and ShowPlacement either shows ready content or asks for it again and
 * waits frame by frame. Video completion, placement dismissal and app resume each trigger a new
 * balance request.
 */
using UnityEngine;
using TapjoyUnity;
using VoxelBusters.NativePlugins;
using System.Collections;
using System.Collections.Generic;

public class GTapJoyManager : GSingletonMono<GTapJoyManager> {
	/// <summary>
	/// A true argument means the connect failed; OnConnectSuccess passes false and OnConnectFailure
	/// passes true.
	/// </summary>
	public delegate void funcConnect(bool error);
	/// <summary>
	/// Gets true on a video error, or when a placement waiting to be shown has no content, and
	/// false when a video completes.
	/// </summary>
	public delegate void funcVideo(bool error);	

	/// <summary>
	/// Seconds to wait before asking for the balance after a dismiss or a finished video;
	/// CancelInvoke runs first, so several such events in a row lead to one request.
	/// </summary>
	const float DELAY_REQ_CURRENCY = 3.5f;

	/// <summary>
	/// Only one connect callback is kept, so a second InitSDK call replaces the first.
	/// </summary>
	funcConnect m_onConnectCB = null;
	/// <summary>
	/// One video callback is shared by all placements, and ShowPlacement overwrites it on every
	/// call, even with null, so a later show takes over the results of an earlier one.
	/// </summary>
	funcVideo m_onVideoCB = null;

	/// <summary>
	/// Stays 0 until the first balance, spend or award response arrives.
	/// </summary>
	int m_nCurrencyBalance = 0;
	/// <summary>
	/// Set by SpendCurrency, AwardCurrency and OnReqGetCurrencyBalance, and cleared by every
	/// currency response and failure handler.
	/// </summary>
	bool m_IsReqCurrency = false;

	/// <summary>
	/// Keyed by the name given to CreatePlacement; the event handlers look entries up by
	/// placement.GetName(), so the two names must match.
	/// </summary>
	Dictionary<string, S_Placement> m_hashPlacement = new Dictionary<string, S_Placement>();

	// ==========================================================
	public int currencyBalance {
		get {
			return m_nCurrencyBalance;
		}
		set {
			m_nCurrencyBalance = value;
		}
	}

	public bool connected {
		get {
			return Tapjoy.IsConnected;
		}
	}

	/// <summary>
	/// Gives false while disconnected, even when a request is still marked as pending.
	/// </summary>
	public bool reqCurrency {
		get {
			if (connected && m_IsReqCurrency) {
				return true;
			}
			return false;
		}
	}

	// ==========================================================
	void OnEnable() {
		// OnDisable removes exactly the handlers added here, so a disabled object gets no SDK
		// events and re-enabling does not add handlers twice.
		Tapjoy.OnConnectSuccess += OnConnectSuccess;
		Tapjoy.OnConnectFailure += OnConnectFailure;
		TJPlacement.OnRequestSuccess += OnPlacementRequestSuccess;
		TJPlacement.OnRequestFailure += OnPlacementRequestFailure;
		TJPlacement.OnContentReady += OnPlacementContentReady;
		TJPlacement.OnContentShow += OnPlacementContentShow;
		TJPlacement.OnContentDismiss += OnPlacementContentDismiss;
		TJPlacement.OnPurchaseRequest += OnPurchaseRequest;
		TJPlacement.OnRewardRequest += OnRewardRequest;
		Tapjoy.OnVideoStart += OnVideoStart;
		Tapjoy.OnVideoError += OnVideoError;
		Tapjoy.OnVideoComplete += OnVideoComplete;
		Tapjoy.OnGetCurrencyBalanceResponse += OnGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure += OnGetCurrencyBalanceResponseFailure;
		Tapjoy.OnEarnedCurrency += OnEarnedCurrency;
		Tapjoy.OnSpendCurrencyResponse += OnSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure += OnSpendCurrencyResponseFailure;
		Tapjoy.OnAwardCurrencyResponse += OnAwardCurrencyResponse;
		Tapjoy.OnAwardCurrencyResponseFailure += OnAwardCurrencyResponseFailure;
	}

	void OnDisable () {
		Tapjoy.OnConnectSuccess -= OnConnectSuccess;
		Tapjoy.OnConnectFailure -= OnConnectFailure;
		TJPlacement.OnRequestSuccess -= OnPlacementRequestSuccess;
		TJPlacement.OnRequestFailure -= OnPlacementRequestFailure;
		TJPlacement.OnContentReady -= OnPlacementContentReady;
		TJPlacement.OnContentShow -= OnPlacementContentShow;
		TJPlacement.OnContentDismiss -= OnPlacementContentDismiss;
		TJPlacement.OnPurchaseRequest -= OnPurchaseRequest;
		TJPlacement.OnRewardRequest -= OnRewardRequest;
		Tapjoy.OnVideoStart -= OnVideoStart;
		Tapjoy.OnVideoError -= OnVideoError;
		Tapjoy.OnVideoComplete -= OnVideoComplete;
		Tapjoy.OnGetCurrencyBalanceResponse -= OnGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure -= OnGetCurrencyBalanceResponseFailure;
		Tapjoy.OnEarnedCurrency -= OnEarnedCurrency;
		Tapjoy.OnSpendCurrencyResponse -= OnSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure -= OnSpendCurrencyResponseFailure;
		Tapjoy.OnAwardCurrencyResponse -= OnAwardCurrencyResponse;
		Tapjoy.OnAwardCurrencyResponseFailure -= OnAwardCurrencyResponseFailure;
	}

	// ==========================================================
	public override void Awake () {
		base.Awake();
	}
	
	// ==========================================================
	void OnApplicationPause(bool pause) {
		// Only on resume (pause == false) is the balance asked for again, which picks up currency
		// earned while the app was in the background.
		if (pause == false) {
			OnReqGetCurrencyBalance();
		}
	}

	// ==========================================================
	public void InitSDK(string sdkKey, funcConnect onConnect) {
		// The callback is stored before Connect so the success or failure event can reach it; when
		// already connected, Connect is skipped and this call makes no callback fire.
		m_onConnectCB = onConnect;

		if (Tapjoy.IsConnected == false) {
			Tapjoy.Connect(sdkKey);
		}
	}

	public void SetUserID(string uid) {
		Tapjoy.SetUserID(uid);
	}

	public void AddPlacement(string strName) {
		// Does nothing before a connection, so it has to be called after OnConnectSuccess.
		if (Tapjoy.IsConnected == false) {
			return;
		}

		S_Placement stPlacement = null;
		// A placement object is created once per name; later calls reuse it and only request
		// content again.
		if (m_hashPlacement.TryGetValue(strName, out stPlacement) == false) {
			stPlacement = new S_Placement();
			stPlacement.placement = TJPlacement.CreatePlacement(strName);
			m_hashPlacement.Add(strName, stPlacement);
		}

		stPlacement.placement.RequestContent();
	}

	public void ShowPlacement(string strName, funcVideo onVideoCB = null) {
		S_Placement stPlacement = null;
		// Stored before the lookup, so an unknown name still replaces the callback while nothing
		// is shown and the callback is never called.
		m_onVideoCB = onVideoCB;
		if (m_hashPlacement.TryGetValue(strName, out stPlacement)) {
			if (stPlacement.IsReady) {
				stPlacement.placement.ShowContent();
			}
			else if (stPlacement.IsWaiting == false) {
				stPlacement.IsWaiting = true;
				stPlacement.placement.RequestContent();
				StartCoroutine(OnWaitPlacement(stPlacement));
			}
		}
	}

	public bool IsReadyPlacement(string strName) {
		S_Placement stPlacement = null;
		if (m_hashPlacement.TryGetValue(strName, out stPlacement)) {
			return stPlacement.IsReady;
		}
		// Names never passed to AddPlacement count as not ready.
		return false;
	}

	public void SpendCurrency(int nAmount) {
		// The new balance arrives in OnSpendCurrencyResponse, which clears the flag.
		m_IsReqCurrency = true;
		Tapjoy.SpendCurrency(nAmount);
	}

	public void AwardCurrency(int nAmount) {
		m_IsReqCurrency = true;
		Tapjoy.AwardCurrency(nAmount);
	}

	public void TrackPurchase(string skuDetails, string purchaseData, string dataSignature, string campaignId = null) {
		Tapjoy.TrackPurchaseInGooglePlayStore(skuDetails, purchaseData, dataSignature, campaignId);
	}

	// ==========================================================
	public void OnConnectSuccess() {
		if (m_onConnectCB != null) {
			m_onConnectCB(false);
		}

		// Once connected, the balance is fetched straight away, so currencyBalance is filled
		// without a separate call.
		OnReqGetCurrencyBalance();
	}

	public void OnConnectFailure () {
		if (m_onConnectCB != null) {
			m_onConnectCB(true);
		}
	}

	public void OnPlacementRequestSuccess(TJPlacement placement) {
	}

	public void OnPlacementRequestFailure(TJPlacement placement, string error) {
		OnPlacementNoContent(placement);
	}

	public void OnPlacementContentReady(TJPlacement placement) {
		// The entry is marked ready only when content is really available; otherwise it is handled
		// like a failed request.
		if (placement.IsContentAvailable()) {
			S_Placement stPlacement= null;
			if (m_hashPlacement.TryGetValue(placement.GetName(), out stPlacement)) {
				stPlacement.IsReady = true;
			}
		}else{
			Debug.Log("C#: no content");
			OnPlacementNoContent(placement);
		}
	}

	// a placement waiting to be shown has no content: the wait ends, as an error
	void OnPlacementNoContent(TJPlacement placement) {
		S_Placement stPlacement = null;
		// Placements only preloaded through AddPlacement are not waiting, so their failures reach
		// no callback.
		if (m_hashPlacement.TryGetValue(placement.GetName(), out stPlacement) && stPlacement.IsWaiting) {
			stPlacement.IsWaiting = false;
			if (m_onVideoCB != null) {
				m_onVideoCB(true);
			}
		}
	}

	public void OnPlacementContentShow(TJPlacement placement) {
	}

	public void OnPlacementContentDismiss(TJPlacement placement) {
		S_Placement stPlacement= null;
		if (m_hashPlacement.TryGetValue(placement.GetName(), out stPlacement)) {
			// Readiness is cleared and content is requested again right away, so the next
			// ShowPlacement can show at once.
			stPlacement.IsReady = false;
			stPlacement.placement.RequestContent();
		}

		CancelInvoke();
		Invoke("OnReqGetCurrencyBalance", DELAY_REQ_CURRENCY);
	}
	
	public void OnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId) {
		// The Tapjoy request is completed before the purchase runs, and the product id goes on to
		// the billing manager's Buy.
		request.Completed();

		GSingletonMono<VELROBEXBillingManager>.Inst.Buy(productId, OnBillingBuyCB);
	}
	
	void OnBillingBuyCB(VELROBEXBillingManager.E_BILLING_RESULT eResult, BillingTransaction billing) {
		// Only these two product ids are handled; on Success they add 70 or 30 to the user's Berry
		// and open the purchase confirmation popup, and any other result or id changes nothing.
		switch(billing.ProductIdentifier) {
			case "eventberry70":
				if (eResult == VELROBEXBillingManager.E_BILLING_RESULT.Success) {
					GSingletonMono<PUserManager>.Inst.Berry = GSingletonMono<PUserManager>.Inst.Berry + 70;
					GSingletonMono<PWorldMapUIManager>.Inst.uiPopupConfirmItemPurchase.gameObject.SetActive(true);

					BillingProduct product = GSingletonMono<VELROBEXBillingManager>.Inst.GetProduct(billing.ProductIdentifier);
				}
				break;
			case "eventberry30":
				if (eResult == VELROBEXBillingManager.E_BILLING_RESULT.Success) {
					GSingletonMono<PUserManager>.Inst.Berry = GSingletonMono<PUserManager>.Inst.Berry + 30;
					GSingletonMono<PWorldMapUIManager>.Inst.uiPopupConfirmItemPurchase.gameObject.SetActive(true);

					BillingProduct product = GSingletonMono<VELROBEXBillingManager>.Inst.GetProduct(billing.ProductIdentifier);
				}
				break;
		}
	}
	
	public void OnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity) {
		// The reward quantity is granted as Tapjoy currency, so the balance is updated later
		// through OnAwardCurrencyResponse.
		request.Completed();
		
		AwardCurrency(quantity);
	}

	public void OnVideoStart () {
	}
	
	public void OnVideoError (string status) {
		if (m_onVideoCB != null) {
			m_onVideoCB(true);
		}
	}
	
	public void OnVideoComplete () {
		if (m_onVideoCB != null) {
			m_onVideoCB(false);
		}

		CancelInvoke();
		Invoke("OnReqGetCurrencyBalance", DELAY_REQ_CURRENCY);
	}

	// Get virtual currency response callbacks
	public void OnGetCurrencyBalanceResponse (string currencyName, int balance) {
		// update the balance available in your app
		currencyBalance = balance;
		m_IsReqCurrency = false;
	}
	
	public void OnGetCurrencyBalanceResponseFailure (string error) {
		m_IsReqCurrency = false;
	}

	public void OnEarnedCurrency (string currencyName, int amount) {
		// update the balance available in your app
		currencyBalance += amount;
		m_IsReqCurrency = false;
	}
	
	// Spend virtual currency response callbacks    
	public void OnSpendCurrencyResponse (string currencyName, int balance) {
		// update the balance available in your app
		m_nCurrencyBalance = balance;
		m_IsReqCurrency = false;
	}
	
	public void OnSpendCurrencyResponseFailure (string error) {
		m_IsReqCurrency = false;
	}

	// Award virtual currency response callbacks    
	public void OnAwardCurrencyResponse (string currencyName, int balance) {
		// update the balance available in your app
		currencyBalance = balance;
		m_IsReqCurrency = false;
	}
	
	public void OnAwardCurrencyResponseFailure (string error) {
		m_IsReqCurrency = false;
	}

	// ==========================================================
	IEnumerator OnWaitPlacement(S_Placement stPlacement) {
		// Checks once per frame. The loop ends without showing if OnPlacementNoContent clears
		// IsWaiting; if the content becomes ready, it clears IsWaiting and shows the content.
		while (stPlacement.IsReady == false) {
			if (stPlacement.IsWaiting == false) {
				yield break;
			}
			yield return null;
		}

		stPlacement.IsWaiting = false;
		stPlacement.placement.ShowContent();
	}

	/// <summary>
	/// Invoke calls this method by its name string, so renaming it would make those delayed calls
	/// stop finding it.
	/// </summary>
	void OnReqGetCurrencyBalance() {
		m_IsReqCurrency = true;
		Tapjoy.GetCurrencyBalance();
	}

	// ==========================================================
	class S_Placement {
		public TJPlacement placement = null;
		public bool IsReady = false;
		public bool IsWaiting = false;
	};
}
