/*
 * Wraps the Voxel Busters native game-services binding (NPBinding.GameServices) in one scene-wide
 * component that the game calls for login, friends, users, leaderboards and achievements. Each
 * public request first checks that the service is available; if it is not, the caller's callback
 * runs at once with a failure value and an "error" message, and the request is never forwarded.
 * Login keeps a single pending callback and can start a timeout timer; whichever arrives first,
 * the timer or the plugin's reply, delivers the result. Leaderboard score loads work on the
 * leaderboard last made by CreateLeaderboardWithGlobalID, and achievement loads fill local
 * dictionaries that FindAchievement reads. The static On*CB methods are ready-made callbacks that
 * only log the results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.DesignPatterns;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

/// <summary>
/// Single shared instance through GSingletonMono, so the pending callbacks and caches below are
/// shared by every caller.
/// </summary>
public class VELROBEXGameServicesManager : GSingletonMono<VELROBEXGameServicesManager>
{
    /// <summary>
    /// Completion signal for the achievement loads; the argument is true when an error occurred,
    /// not when the load succeeded.
    /// </summary>
    public delegate void func(bool error);

    public bool initState = true;
    /// <summary>
    /// Filled once in Awake with the GlobalID of each configured leaderboard and achievement, in
    /// the order the settings list them.
    /// </summary>
    List<string> m_listLeaderboard = new List<string>();
    List<string> m_listAchievement = new List<string>();

    /// <summary>
    /// Target of the three score-loading methods; until CreateLeaderboardWithGlobalID sets it,
    /// those methods return without running their callback.
    /// </summary>
    Leaderboard m_curLeaderboard = null;
    /// <summary>
    /// Caches keyed by the plugin's identifier fields; later loads overwrite entries with the same
    /// key but never remove older ones.
    /// </summary>
    Dictionary<string, Achievement> m_hashAchievement = new Dictionary<string, Achievement>();
    Dictionary<string, AchievementDescription> m_hashAchievementDesc = new Dictionary<string, AchievementDescription>();

    /// <summary>
    /// Only one pending callback is kept for each load type, so a second request made before the
    /// first finishes replaces the earlier caller's callback.
    /// </summary>
    func m_onAchievement = null;
    func m_onAchievementDesc = null;
    /// <summary>
    /// Holds the caller's login callback until the first completion, either the plugin reply or the
    /// timeout, then gets cleared so a later arrival finds nothing to invoke.
    /// </summary>
    LocalUser.AuthenticationCompletion m_onLoginCallback = null;
    /// <summary>
    /// Timeout in seconds for Login; zero or a negative value starts no timer.
    /// </summary>
    float m_fTimeOut = 0;


    public List<string> listLeaderboard
    {
        get { return m_listLeaderboard; }
    }

    public List<string> listAchievement
    {
        get { return m_listAchievement; }
    }

    public bool available { get { return NPBinding.GameServices.IsAvailable(); } }
    public bool authenticated { get { return NPBinding.GameServices.LocalUser.IsAuthenticated; } }

    public override void Awake()
    {
        base.Awake();

        // Reads the IDs from the plugin settings asset after the singleton base setup has run.
        IDContainer[] leaderboards = NPSettings.GameServicesSettings.LeaderboardIDCollection;
        IDContainer[] achievements = NPSettings.GameServicesSettings.AchievementIDCollection;

        for (int i = 0; i < leaderboards.Length; i++)
        {
            m_listLeaderboard.Add(leaderboards[i].GlobalID);
        }

        for (int i = 0; i < achievements.Length; i++)
        {
            m_listAchievement.Add(achievements[i].GlobalID);
        }
    }

    void OnEnable()
    {
        if (0 == m_listLeaderboard.Count)
        {
        }

        if (0 == m_listAchievement.Count)
        {
        }
    }

    /// <summary>
    /// Destroys the GameServices component on the NPBinding object if one is present; this leaves
    /// the requests below with no GameServices component on that object.
    /// </summary>
    public void Reset()
    {
        GameServices gameSvc = NPBinding.Instance.GetComponent<GameServices>();

        if (null != gameSvc)
        {
            Debug.Log("VELROBEXGameServicesManager::Reset GameServices=" + gameSvc);
            GameObject.Destroy(gameSvc);
        }
    }

    /// <summary>
    /// Unlike the other requests, the timeout is recorded even when the service turns out to be
    /// unavailable, and the callback then runs at once with false.
    /// </summary>
    public void Login(LocalUser.AuthenticationCompletion onCallback, float fTimeOut = 0.0f)
    {
        m_fTimeOut = fTimeOut;

        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke(false, "error"); }
            return;
        }

        m_onLoginCallback = onCallback;
        // Stops a timer left over from an earlier Login so it cannot fire against the callback
        // stored just above.
        CancelInvoke("OnLoginTimeOut");

        // For example, fTimeOut 5 makes OnLoginTimeOut report failure after five seconds unless
        // the plugin answers first.
        if (0.0f < m_fTimeOut)
        {
            Invoke("OnLoginTimeOut", m_fTimeOut);
        }

        NPBinding.GameServices.LocalUser.Authenticate(OnGameServiceLoginCB);
    }

    public void Logout(LocalUser.SignOutCompletion onCallback)
    {
        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke(false, "error"); }
            return;
        }

        NPBinding.GameServices.LocalUser.SignOut(onCallback);
    }

    public void LoadFriend(LocalUser.LoadFriendsCompletion onCallback)
    {
        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke(null, "error"); }
            return;
        }

        NPBinding.GameServices.LocalUser.LoadFriends(onCallback);
    }

    public void LoadLocalUser(User.LoadUsersCompletion onCallback)
    {
        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke(null, "error"); }
            return;
        }

        // Wraps the local user's identifier in a one-element array and reuses LoadUsers, which
        // checks availability again.
        string[] users = new string[] { NPBinding.GameServices.LocalUser.Identifier };
        LoadUsers(users, onCallback);
    }

    public void LoadUsers(string[] strUserIDList, User.LoadUsersCompletion onCallback)
    {
        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke(null, "error"); }
            return;
        }

        NPBinding.GameServices.LoadUsers(strUserIDList, onCallback);
    }

    /// <summary>
    /// Replaces the current leaderboard each time it is called; MaxResults defaults to 20 entries
    /// per score request.
    /// </summary>
    public Leaderboard CreateLeaderboardWithGlobalID(string strGID, int nMaxScoreResult = 20)
    {
        m_curLeaderboard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(strGID);
        m_curLeaderboard.MaxResults = nMaxScoreResult;
        return m_curLeaderboard;
    }

    public void LoadPlayerCenteredScores(Leaderboard.LoadScoreCompletion onCallback)
    {
        // Returns before the availability check, so when no leaderboard exists the callback is
        // never invoked, even with an error.
        if (null == m_curLeaderboard)
        {
            return;
        }

        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke(null, null, "error"); }
            return;
        }
        m_curLeaderboard.LoadPlayerCenteredScores(onCallback);
    }

    public void LoadTopScores(Leaderboard.LoadScoreCompletion onCallback)
    {
        if (null == m_curLeaderboard)
        {
            return;
        }

        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke(null, null, "error"); }
            return;
        }
        m_curLeaderboard.LoadTopScores(onCallback);
    }

    public void LoadMoreScores(eLeaderboardPageDirection eDirection, Leaderboard.LoadScoreCompletion onCallback)
    {
        if (null == m_curLeaderboard)
        {
            return;
        }

        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke(null, null, "error"); }
            return;
        }
        m_curLeaderboard.LoadMoreScores(eDirection, onCallback);
    }

    public void ReportScoreWithGlobalID(string strGID, long nScore, Score.ReportScoreCompletion onCallback)
    {
        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke(false, "error"); }
            return;
        }

        NPBinding.GameServices.ReportScoreWithGlobalID(strGID, nScore, onCallback);
    }

    public Achievement CreateAchievementWithGlobalID(string strGID)
    {
        return NPBinding.GameServices.CreateAchievementWithGlobalID(strGID);
    }

    /// <summary>
    /// When the service is unavailable the callback gets true, which under this delegate means an
    /// error.
    /// </summary>
    public void LoadAchievementDescriptions(func onCallback)
    {
        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke(true); }
            return;
        }

        m_onAchievementDesc = onCallback;
        NPBinding.GameServices.LoadAchievementDescriptions(OnLoadAchievementDescriptionsCB);
    }

    public void LoadAchievements(func onCallback)
    {
        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke(true); }
            return;
        }

        m_onAchievement = onCallback;
        NPBinding.GameServices.LoadAchievements(OnLoadAchievementsCB);
    }

    public void ReportProgressWithGlobalID(string strGID, int nPoint, Achievement.ReportProgressCompletion onCallback)
    {
        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke(false, "error"); }
            return;
        }

        // Converts points into a percentage of the achievement's step count, e.g. nPoint 3 with
        // nSteps 10 gives 3 / 10.0 * 100 = 30.0.
        int nSteps = NPBinding.GameServices.GetNoOfStepsForCompletingAchievement(strGID);
        // The result is passed on unclamped, so points above the step count produce a value over
        // 100.
        double percentComplete = nPoint / (double)nSteps * 100.0f;
        NPBinding.GameServices.ReportProgressWithGlobalID(strGID, percentComplete, onCallback);
    }

    /// <summary>
    /// Returns an entry only after a successful LoadAchievements has cached it; unknown IDs give
    /// null.
    /// </summary>
    public Achievement FindAchievement(string strGID)
    {
        Achievement tmp = null;

        if (m_hashAchievement.TryGetValue(strGID, out tmp))
        {
            return tmp;
        }
        return null;
    }

    public void ShowAchievementsUI(GameServices.GameServiceViewClosed onCallback)
    {
        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke("error"); }
            return;
        }

        NPBinding.GameServices.ShowAchievementsUI(onCallback);
    }

    public void ShowLeaderboardUIWithGlobalID(string strGID, eLeaderboardTimeScope eTimeScope, GameServices.GameServiceViewClosed onCallback)
    {
        if (false == available)
        {
            if (null != onCallback) { onCallback.Invoke("error"); }
            return;
        }

        NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(strGID, eTimeScope, onCallback);
    }

    /// <summary>
    /// Runs through Unity's Invoke, which calls methods by name, so renaming it breaks the
    /// string-based Invoke and CancelInvoke calls.
    /// </summary>
    void OnLoginTimeOut()
    {
        OnGameServiceLoginCB(false, "Game service login time out");
    }

    /// <summary>
    /// Shared completion path for both the plugin reply and the timeout; cancelling the timer first
    /// stops a reply followed by a late timeout from producing a second report.
    /// </summary>
    void OnGameServiceLoginCB(bool success, string error)
    {
        CancelInvoke("OnLoginTimeOut");

        // The field is cleared before invoking, so a callback that calls Login again keeps its
        // newly stored callback.
        LocalUser.AuthenticationCompletion onLoginCallback = m_onLoginCallback;
        m_onLoginCallback = null;
        if (null != onLoginCallback)
        {
            onLoginCallback.Invoke(success, error);
        }
    }

    void OnLoadAchievementDescriptionsCB(AchievementDescription[] _descriptions, string _error)
    {
        // The cache is updated only on success with a non-null array; on error the existing
        // entries are left untouched.
        if (string.IsNullOrEmpty(_error) && null != _descriptions)
        {
            for (int i = 0; i < _descriptions.Length; ++i)
            {
                m_hashAchievementDesc[_descriptions[i].Identifier] = _descriptions[i];
            }
        }

        if (null != m_onAchievementDesc)
        {
            // The stored callback is always invoked, and the error is logged afterwards, so the
            // caller sees the outcome before the log entry.
            m_onAchievementDesc.Invoke(false == string.IsNullOrEmpty(_error));
        }

        if (false == string.IsNullOrEmpty(_error))
        {
            Debug.LogError(_error);
        }
    }

    void OnLoadAchievementsCB(Achievement[] _achievements, string _error)
    {
        if (string.IsNullOrEmpty(_error) && null != _achievements)
        {
            for (int i = 0; i < _achievements.Length; ++i)
            {
                // Keyed by GlobalIdentifier, the same ID that FindAchievement is queried with.
                m_hashAchievement[_achievements[i].GlobalIdentifier] = _achievements[i];
            }
        }

        if (null != m_onAchievement)
        {
            m_onAchievement.Invoke(false == string.IsNullOrEmpty(_error));
        }

        if (false == string.IsNullOrEmpty(_error))
        {
            Debug.LogError(_error);
        }
    }

    /// <summary>
    /// Static logging callbacks that match the plugin delegate signatures; each logs a non-empty
    /// error and returns without inspecting the other arguments.
    /// </summary>
    public static void OnLoginCB(bool _success, string _error)
    {
        if (!string.IsNullOrEmpty(_error))
        {
            Debug.LogError(_error);
            return;
        }

        if (_success)
        {
            Debug.Log(string.Format("Local user details= {0}.", NPBinding.GameServices.LocalUser));
        }
    }

    public static void OnLogoutCB(bool _success, string _error)
    {
        if (!string.IsNullOrEmpty(_error))
        {
            Debug.LogError(_error);
            return;
        }

        if (_success)
        {
            Debug.Log("Local user is signed out successfully!");
        }
    }

    public static void OnLoadFriendCB(User[] _friends, string _error)
    {
        if (!string.IsNullOrEmpty(_error))
        {
            Debug.LogError(_error);
            return;
        }

        if (_friends != null)
        {
            foreach (User _friend in _friends)
            {
                Debug.Log(_friend.Name);
            }
        }
    }

    public static void OnLoadUserCB(User[] _users, string _error)
    {
        if (!string.IsNullOrEmpty(_error))
        {
            Debug.LogError(_error);
            return;
        }

        if (_users != null)
        {
            foreach (User _user in _users)
            {
                Debug.Log(_user.Name);
            }
        }
    }

    public static void OnLoadScoresCB(Score[] _scores, Score _localUserScore, string _error)
    {
        if (!string.IsNullOrEmpty(_error))
        {
            Debug.LogError(_error);
            return;
        }

        if (_scores != null)
        {
            int _count = _scores.Length;

            Debug.Log(string.Format("Totally {0} score entries were loaded.", _count));

            // Logs "NULL" when the plugin returned no score for the local user, avoiding a
            // ToString call on null.
            Debug.Log(string.Format("Local user score= {0}.", _localUserScore == null ? "NULL" : _localUserScore.ToString()));

            for (int _iter = 0; _iter < _count; _iter++)
            {
                Debug.Log(string.Format("[Index {0}]: {1}.", _iter, _scores[_iter]));
            }
        }
    }

    public static void OnReportScoresCB(bool _success, string _error)
    {
        if (!string.IsNullOrEmpty(_error))
        {
            Debug.LogError(_error);
            return;
        }

        if (_success)
        {
            Debug.Log("Request to report score to leaderboard finished successfully");
        }
    }

    public static void OnReportProgressWithGlobalIDCB(bool _status, string _error)
    {
        if (!string.IsNullOrEmpty(_error))
        {
            Debug.LogError(_error);
            return;
        }

        if (_status)
        {
            Debug.Log("Request to report progress of achievement with finished successfully.");
        }
    }
}
