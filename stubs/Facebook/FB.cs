// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): initialising, log-in, the Graph API calls the
// game makes (its own profile, its friends), link sharing and app invites. Nobody is logged in until LogIn...; the log-in
// answers as the player's own setting says: GAME_FACEBOOK_LOGIN=ok (logged in), cancel (the default) or error.
// While logged in, the profile is a local one with no friends, and shares and invites answer as done. Nothing reaches a network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET
	}

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	public interface IAppInviteResult : IResult
	{
	}

	public class AccessToken
	{
		public string UserId { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }

		internal AccessToken(string userId, IEnumerable<string> permissions)
		{
			UserId = userId;
			Permissions = permissions;
		}
	}

	internal class Result : ILoginResult, IGraphResult, IShareResult, IAppInviteResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; }
		public AccessToken AccessToken { get; set; }
		public string PostId { get; set; }
	}

	public static class FB
	{
		const string USER_ID = "local-fb-user";
		const string NOT_LOGGED_IN = "Not logged in to Facebook.";

		static bool s_IsInitialized = false;
		static AccessToken s_accessToken = null;
		static int s_nPost = 0;

		public static bool IsInitialized
		{
			get { return s_IsInitialized; }
		}

		public static bool IsLoggedIn
		{
			get { return null != s_accessToken; }
		}

		public static void Init(InitDelegate onInitComplete)
		{
			s_IsInitialized = true;
			if (null != onInitComplete)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(permissions, callback);
		}

		// "/me..." gives the local profile, "/me/friends..." an empty friend list
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			var result = new Result();
			if (!IsLoggedIn)
				result.Error = NOT_LOGGED_IN;
			else if (query.StartsWith("/me/friends", StringComparison.Ordinal) || query.StartsWith("me/friends", StringComparison.Ordinal))
				result.ResultDictionary = new Dictionary<string, object> { { "data", new List<object>() } };
			else if (query.StartsWith("/me", StringComparison.Ordinal) || query.StartsWith("me", StringComparison.Ordinal))
				result.ResultDictionary = new Dictionary<string, object> { { "id", USER_ID }, { "name", "Local Player" } };
			else
				result.Error = "Unsupported request: " + query;

			if (null != callback)
				callback(result);
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			var result = new Result();
			if (!IsLoggedIn)
				result.Error = NOT_LOGGED_IN;
			else
			{
				result.PostId = USER_ID + "_" + (++s_nPost);
				Debug.Log("Facebook: shared " + contentURL + " \"" + contentTitle + "\" (nothing is posted here)");
			}

			if (null != callback)
				callback(result);
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				var result = new Result();
				if (!IsLoggedIn)
					result.Error = NOT_LOGGED_IN;
				else
					Debug.Log("Facebook: app invite " + appLinkUrl + " (nothing is sent here)");

				if (null != callback)
					callback(result);
			}
		}

		// the player's own setting: GAME_FACEBOOK_LOGIN=ok|cancel|error, cancel when unset
		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			var result = new Result();
			string setting = (Environment.GetEnvironmentVariable("GAME_FACEBOOK_LOGIN") ?? "cancel").Trim().ToLowerInvariant();

			if (!s_IsInitialized)
				result.Error = "Facebook is not initialised.";
			else if (setting == "ok")
			{
				s_accessToken = new AccessToken(USER_ID, new List<string>(permissions ?? new string[0]));
				result.AccessToken = s_accessToken;
			}
			else if (setting == "error")
				result.Error = "Facebook log-in failed (GAME_FACEBOOK_LOGIN=error).";
			else
				result.Cancelled = true;

			if (null != callback)
				callback(result);
		}
	}
}
