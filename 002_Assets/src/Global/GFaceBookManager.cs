/*
 * Singleton wrapper over the Facebook Unity SDK: it starts SDK initialization when enabled, logs
 * in with read or publish permissions, and stores the player's id and name and the friend ids in
 * fields. The four calls after Login first check connected. When it is false, they skip the SDK
 * and pass "not connected" with cancelled false to the callback. Otherwise they forward the SDK
 * result's Error and Cancelled.
 */
using UnityEngine;
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;

public class GFaceBookManager : GSingletonMono<GFaceBookManager> {
	/// <summary>
	/// Error is empty or null when the SDK reported none; the "not connected" message comes from
	/// this class, not the SDK.
	/// </summary>
	public delegate void func(string error, bool IsCancelled);
	public delegate void funcShare(string postID, string error, bool IsCancelled);

	static readonly string[] READ_PERMISSIONS = new string[] { "public_profile", "email", "user_friends" };
	static readonly string[] PUBLISH_PERMISSIONS = new string[] { "publish_actions" };

	string m_strMyID = null;
	string m_strMyName = null;
	/// <summary>
	/// Rebuilt only from a response without error, so a failed request keeps the previous ids; an
	/// id that is not a string is stored as null.
	/// </summary>
	List<string> m_listFriendID = new List<string>();

	// ==========================================================
	public bool connected {
		get {
			return FB.IsInitialized && FB.IsLoggedIn;
		}
	}

	// ==========================================================
	public override void Awake () {
		base.Awake();
	}

	void OnEnable() {
		if (FB.IsInitialized == false) {
			// FB.Init finishes asynchronously; OnInitCB only logs the login state.
			FB.Init(OnInitCB);
		}
	}

	// ==========================================================
	public void Login(func onCallback, bool IsPublish) {
		if (FB.IsInitialized == false) {
			FB.Init(OnInitCB);
		}

		FacebookDelegate<ILoginResult> onLogin = delegate(ILoginResult result) {
			if (onCallback != null) {
				onCallback(result.Error, result.Cancelled);
			}
		};

		if (IsPublish) {
			// Publish permissions are asked only when IsPublish is true; otherwise the read set is
			// used.
			FB.LogInWithPublishPermissions(PUBLISH_PERMISSIONS, onLogin);
		}
		else {
			FB.LogInWithReadPermissions(READ_PERMISSIONS, onLogin);
		}
	}

	public void GetMyInfo(func onCallback) {
		if (connected == false) {
			if (onCallback != null) { onCallback("not connected", false); }
			return;
		}

		FB.API("/me?fields=id,name", HttpMethod.GET, delegate(IGraphResult result) {
			if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null) {
				object value = null;
				// Keys missing from the response keep the earlier values, and the callback runs
				// whether or not the request failed.
				if (result.ResultDictionary.TryGetValue("id", out value)) {
					m_strMyID = value as string;
				}
				if (result.ResultDictionary.TryGetValue("name", out value)) {
					m_strMyName = value as string;
				}
			}

			if (onCallback != null) {
				onCallback(result.Error, result.Cancelled);
			}
		});
	}

	public void LoadFriend(func onCallback) {
		if (connected == false) {
			if (onCallback != null) { onCallback("not connected", false); }
			return;
		}

		FB.API("/me/friends?fields=id,name", HttpMethod.GET, delegate(IGraphResult result) {
			if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null) {
				object data = null;
				m_listFriendID.Clear();
				// Only a "data" entry that is a list is read, and only elements that are
				// dictionaries with an "id" add an entry.
				if (result.ResultDictionary.TryGetValue("data", out data) && data is IList) {
					foreach (object friend in (IList)data) {
						IDictionary<string, object> hashFriend = friend as IDictionary<string, object>;
						object id = null;
						if (hashFriend != null && hashFriend.TryGetValue("id", out id)) {
							m_listFriendID.Add(id as string);
						}
					}
				}
			}

			if (onCallback != null) {
				onCallback(result.Error, result.Cancelled);
			}
		});
	}

	public void ShareLink(string strLink, string strTitle, string strDesc, string strPicture, funcShare onCallback) {
		if (connected == false) {
			if (onCallback != null) { onCallback(null, "not connected", false); }
			return;
		}

		FB.ShareLink(ToUri(strLink), strTitle, strDesc, ToUri(strPicture), delegate(IShareResult result) {
			if (onCallback != null) {
				onCallback(result.PostId, result.Error, result.Cancelled);
			}
		});
	}

	public void AppInvite(string strAppLinkURL, func onCallback, string strPreviewImageURL = null) {
		if (connected == false) {
			if (onCallback != null) { onCallback("not connected", false); }
			return;
		}

		FB.Mobile.AppInvite(ToUri(strAppLinkURL), ToUri(strPreviewImageURL), delegate(IAppInviteResult result) {
			if (onCallback != null) {
				onCallback(result.Error, result.Cancelled);
			}
		});
	}

	// ==========================================================
	void OnInitCB() {
		Debug.Log("GFaceBookManager::OnInitCB IsLoggedIn=" + FB.IsLoggedIn);
	}

	/// <summary>
	/// Null or empty gives null so optional links can be left out; a malformed string makes new Uri
	/// throw UriFormatException.
	/// </summary>
	static Uri ToUri(string str) {
		if (string.IsNullOrEmpty(str)) {
			return null;
		}
		return new Uri(str);
	}
}
