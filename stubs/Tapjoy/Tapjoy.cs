// Stand-in for the Tapjoy SDK (namespace TapjoyUnity): connecting, the virtual currency and placements
// (offerwall / video content), answering at once through the SDK's events. Connecting succeeds locally;
// the currency balance is kept here (award and spend change it); placements are always ready and "show"
// nothing (shown, then dismissed). Nothing reaches a network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public delegate void OnConnectSuccessHandler();
		public delegate void OnConnectFailureHandler();
		public delegate void OnVideoStartHandler();
		public delegate void OnVideoErrorHandler(string status);
		public delegate void OnVideoCompleteHandler();
		public delegate void OnGetCurrencyBalanceResponseHandler(string currencyName, int balance);
		public delegate void OnGetCurrencyBalanceResponseFailureHandler(string error);
		public delegate void OnSpendCurrencyResponseHandler(string currencyName, int balance);
		public delegate void OnSpendCurrencyResponseFailureHandler(string error);
		public delegate void OnAwardCurrencyResponseHandler(string currencyName, int balance);
		public delegate void OnAwardCurrencyResponseFailureHandler(string error);
		public delegate void OnEarnedCurrencyHandler(string currencyName, int amount);

		public static event OnConnectSuccessHandler OnConnectSuccess;
		public static event OnConnectFailureHandler OnConnectFailure;
		public static event OnVideoStartHandler OnVideoStart;
		public static event OnVideoErrorHandler OnVideoError;
		public static event OnVideoCompleteHandler OnVideoComplete;
		public static event OnGetCurrencyBalanceResponseHandler OnGetCurrencyBalanceResponse;
		public static event OnGetCurrencyBalanceResponseFailureHandler OnGetCurrencyBalanceResponseFailure;
		public static event OnEarnedCurrencyHandler OnEarnedCurrency;
		public static event OnSpendCurrencyResponseHandler OnSpendCurrencyResponse;
		public static event OnSpendCurrencyResponseFailureHandler OnSpendCurrencyResponseFailure;
		public static event OnAwardCurrencyResponseHandler OnAwardCurrencyResponse;
		public static event OnAwardCurrencyResponseFailureHandler OnAwardCurrencyResponseFailure;

		const string CURRENCY_NAME = "T-Coin";
		const string NOT_CONNECTED = "Tapjoy is not connected.";

		static bool s_IsConnected = false;
		static int s_nBalance = 0;
		static string s_strUserID = null;

		public static bool IsConnected
		{
			get { return s_IsConnected; }
		}

		public static void Connect(string sdkKey)
		{
			if (string.IsNullOrEmpty(sdkKey))
			{
				if (null != OnConnectFailure) OnConnectFailure();
				return;
			}

			// Any non-empty key succeeds at once here, whereas the real SDK checks the key with
			// its servers and answers later.
			s_IsConnected = true;
			if (null != OnConnectSuccess) OnConnectSuccess();
		}

		public static void SetUserID(string userID)
		{
			// The ID is only stored here, whereas the real SDK sends it on as the publisher user
			// ID.
			s_strUserID = userID;
		}

		public static void GetCurrencyBalance()
		{
			if (!s_IsConnected)
			{
				if (null != OnGetCurrencyBalanceResponseFailure) OnGetCurrencyBalanceResponseFailure(NOT_CONNECTED);
				return;
			}

			if (null != OnGetCurrencyBalanceResponse) OnGetCurrencyBalanceResponse(CURRENCY_NAME, s_nBalance);
		}

		public static void AwardCurrency(int amount)
		{
			string error = !s_IsConnected ? NOT_CONNECTED : amount <= 0 ? "The amount must be positive." : null;
			if (null != error)
			{
				if (null != OnAwardCurrencyResponseFailure) OnAwardCurrencyResponseFailure(error);
				return;
			}

			s_nBalance += amount;
			if (null != OnAwardCurrencyResponse) OnAwardCurrencyResponse(CURRENCY_NAME, s_nBalance);
		}

		public static void SpendCurrency(int amount)
		{
			string error = !s_IsConnected ? NOT_CONNECTED : amount <= 0 ? "The amount must be positive." : amount > s_nBalance ? "Balance too low." : null;
			if (null != error)
			{
				if (null != OnSpendCurrencyResponseFailure) OnSpendCurrencyResponseFailure(error);
				return;
			}

			s_nBalance -= amount;
			if (null != OnSpendCurrencyResponse) OnSpendCurrencyResponse(CURRENCY_NAME, s_nBalance);
		}

		// purchase tracking goes to the log only
		public static void TrackPurchaseInGooglePlayStore(string skuDetails, string purchaseData, string dataSignature, string campaignId = null)
		{
			Debug.Log("Tapjoy: purchase tracked " + skuDetails);
		}
	}

	public class TJPlacement
	{
		public delegate void OnRequestSuccessHandler(TJPlacement placement);
		public delegate void OnRequestFailureHandler(TJPlacement placement, string error);
		public delegate void OnContentReadyHandler(TJPlacement placement);
		public delegate void OnContentShowHandler(TJPlacement placement);
		public delegate void OnContentDismissHandler(TJPlacement placement);
		public delegate void OnPurchaseRequestHandler(TJPlacement placement, TJActionRequest request, string productId);
		public delegate void OnRewardRequestHandler(TJPlacement placement, TJActionRequest request, string itemId, int quantity);

		public static event OnRequestSuccessHandler OnRequestSuccess;
		public static event OnRequestFailureHandler OnRequestFailure;
		public static event OnContentReadyHandler OnContentReady;
		public static event OnContentShowHandler OnContentShow;
		public static event OnContentDismissHandler OnContentDismiss;
		public static event OnPurchaseRequestHandler OnPurchaseRequest;
		public static event OnRewardRequestHandler OnRewardRequest;

		readonly string m_strName;
		bool m_IsContentReady = false;

		TJPlacement(string name)
		{
			m_strName = name;
		}

		public static TJPlacement CreatePlacement(string name)
		{
			return new TJPlacement(name);
		}

		public string GetName()
		{
			return m_strName;
		}

		public bool IsContentAvailable()
		{
			return m_IsContentReady;
		}

		public void RequestContent()
		{
			if (!Tapjoy.IsConnected)
			{
				if (null != OnRequestFailure) OnRequestFailure(this, "Tapjoy is not connected.");
				return;
			}

			if (null != OnRequestSuccess) OnRequestSuccess(this);
			m_IsContentReady = true;
			if (null != OnContentReady) OnContentReady(this);
		}

		// nothing is displayed: the content is shown and dismissed at once
		public void ShowContent()
		{
			if (!m_IsContentReady)
				return;

			m_IsContentReady = false;
			Debug.Log("Tapjoy: placement '" + m_strName + "' shown (nothing is displayed here)");
			if (null != OnContentShow) OnContentShow(this);
			if (null != OnContentDismiss) OnContentDismiss(this);
		}
	}

	public class TJActionRequest
	{
		/// <summary>
		/// This is an empty body, whereas the real SDK reports the finished action back to Tapjoy.
		/// </summary>
		public void Completed()
		{
		}
	}
}
