// Stand-in for VoxelBusters Native Plugins' game services (Game Center / Google Play Games): one local player who is
// not signed in unless the player's own setting says so (GAME_SIGNED_IN=1) or a test calls LocalUser.SetSignedIn(true).
// While signed in, reported achievement progress and leaderboard scores are kept in gameservices.txt beside the
// PlayerPrefs file; GameServices.Describe() prints them. Nothing reaches a network.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using VoxelBusters.NativePlugins.Internal;

namespace VoxelBusters.NativePlugins
{
	public enum eLeaderboardTimeScope
	{
		TODAY,
		WEEK,
		ALL_TIME
	}

	public enum eLeaderboardPageDirection
	{
		PREVIOUS,
		NEXT
	}

	public class User
	{
		public delegate void LoadUsersCompletion(User[] _users, string _error);

		public virtual string Identifier { get; protected set; }
		public virtual string Name { get; protected set; }

		public override string ToString()
		{
			return string.Format("[User: Name={0}, Identifier={1}]", Name, Identifier);
		}
	}

	public class LocalUser : User
	{
		public delegate void AuthenticationCompletion(bool _success, string _error);
		public delegate void SignOutCompletion(bool _success, string _error);
		public delegate void LoadFriendsCompletion(User[] _friends, string _error);

		internal const string NOT_SIGNED_IN = "The local player is not signed in to game services.";

		static bool? s_signedIn;

		internal LocalUser()
		{
			Identifier = "local-player";
			Name = "Local Player";
		}

		// the player's own setting: GAME_SIGNED_IN=1 (or true/yes) signs the player in
		static bool SettingSignedIn
		{
			get
			{
				string v = Environment.GetEnvironmentVariable("GAME_SIGNED_IN");
				return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(v, "yes", StringComparison.OrdinalIgnoreCase);
			}
		}

		// for tests (and the player): signs the local player in or out from now on
		public static void SetSignedIn(bool _signedIn)
		{
			s_signedIn = _signedIn;
		}

		public bool IsAuthenticated
		{
			get { return s_signedIn ?? SettingSignedIn; }
		}

		public void Authenticate(AuthenticationCompletion _onCompletion)
		{
			if (!IsAuthenticated && SettingSignedIn)
				s_signedIn = true;

			if (null != _onCompletion)
			{
				if (IsAuthenticated)
					_onCompletion(true, null);
				else
					_onCompletion(false, "Sign-in was cancelled (set GAME_SIGNED_IN=1 to sign in).");
			}
		}

		public void SignOut(SignOutCompletion _onCompletion)
		{
			s_signedIn = false;
			if (null != _onCompletion)
				_onCompletion(true, null);
		}

		public void LoadFriends(LoadFriendsCompletion _onCompletion)
		{
			if (null == _onCompletion)
				return;

			if (IsAuthenticated)
				_onCompletion(new User[0], null);
			else
				_onCompletion(null, NOT_SIGNED_IN);
		}
	}

	public class Score
	{
		public delegate void ReportScoreCompletion(bool _success, string _error);

		public string LeaderboardGlobalID { get; internal set; }
		public User User { get; internal set; }
		public long Value { get; internal set; }
		public int Rank { get; internal set; }

		public override string ToString()
		{
			return string.Format("[Score: Leaderboard={0}, User={1}, Value={2}, Rank={3}]", LeaderboardGlobalID, null == User ? "-" : User.Name, Value, Rank);
		}
	}

	public class Leaderboard
	{
		public delegate void LoadScoreCompletion(Score[] _scores, Score _localUserScore, string _error);

		public string GlobalIdentifier { get; private set; }
		public int MaxResults { get; set; }

		internal Leaderboard(string _globalID)
		{
			GlobalIdentifier = _globalID;
			MaxResults = 20;
		}

		// only the local player is on a local leaderboard
		public void LoadTopScores(LoadScoreCompletion _onCompletion)
		{
			LoadScores(_onCompletion);
		}

		public void LoadPlayerCenteredScores(LoadScoreCompletion _onCompletion)
		{
			LoadScores(_onCompletion);
		}

		public void LoadMoreScores(eLeaderboardPageDirection _pageDirection, LoadScoreCompletion _onCompletion)
		{
			if (null == _onCompletion)
				return;

			if (!GameServices.LocalUserSignedIn)
				_onCompletion(null, null, LocalUser.NOT_SIGNED_IN);
			else
				_onCompletion(new Score[0], GameServices.LocalScore(GlobalIdentifier), null);
		}

		void LoadScores(LoadScoreCompletion _onCompletion)
		{
			if (null == _onCompletion)
				return;

			if (!GameServices.LocalUserSignedIn)
			{
				_onCompletion(null, null, LocalUser.NOT_SIGNED_IN);
				return;
			}

			Score local = GameServices.LocalScore(GlobalIdentifier);
			_onCompletion(null == local || MaxResults <= 0 ? new Score[0] : new Score[] { local }, local, null);
		}
	}

	public class Achievement
	{
		public delegate void ReportProgressCompletion(bool _success, string _error);
		public delegate void LoadAchievementsCompletion(Achievement[] _achievements, string _error);

		public string GlobalIdentifier { get; private set; }
		public double PercentageCompleted { get; internal set; }

		internal Achievement(string _globalID, double _percentage)
		{
			GlobalIdentifier = _globalID;
			PercentageCompleted = _percentage;
		}

		public override string ToString()
		{
			return string.Format("[Achievement: {0} {1}%]", GlobalIdentifier, PercentageCompleted.ToString("0.##", CultureInfo.InvariantCulture));
		}
	}

	public class AchievementDescription
	{
		public delegate void LoadAchievementDescriptionsCompletion(AchievementDescription[] _descriptions, string _error);

		public string Identifier { get; private set; }
		public int NoOfSteps { get; private set; }

		internal AchievementDescription(string _globalID, int _noOfSteps)
		{
			Identifier = _globalID;
			NoOfSteps = _noOfSteps;
		}
	}

	public class GameServices : MonoBehaviour
	{
		public delegate void GameServiceViewClosed(string _error);

		// every achievement is one step: the game reports a single point when the target is reached
		const int ACHIEVEMENT_STEPS = 1;
		const string FILE_NAME = "gameservices.txt";
		const string KEY_ACHIEVEMENT = "achievement:";
		const string KEY_SCORE = "score:";

		static readonly LocalUser s_localUser = new LocalUser();
		static Dictionary<string, string> s_values;
		static string s_path;

		public LocalUser LocalUser { get { return s_localUser; } }

		internal static bool LocalUserSignedIn { get { return s_localUser.IsAuthenticated; } }

		public bool IsAvailable()
		{
			return true;
		}

		public void LoadUsers(string[] _userIDs, User.LoadUsersCompletion _onCompletion)
		{
			if (null == _onCompletion)
				return;

			if (!LocalUserSignedIn)
			{
				_onCompletion(null, LocalUser.NOT_SIGNED_IN);
				return;
			}

			var users = new List<User>();
			if (null != _userIDs)
				foreach (string id in _userIDs)
					if (id == s_localUser.Identifier)
						users.Add(s_localUser);
			_onCompletion(users.ToArray(), null);
		}

		public Leaderboard CreateLeaderboardWithGlobalID(string _leaderboardGID)
		{
			return new Leaderboard(_leaderboardGID);
		}

		// a leaderboard keeps the player's best score
		public void ReportScoreWithGlobalID(string _leaderboardGID, long _score, Score.ReportScoreCompletion _onCompletion)
		{
			if (!LocalUserSignedIn)
			{
				if (null != _onCompletion) _onCompletion(false, LocalUser.NOT_SIGNED_IN);
				return;
			}

			Score old = LocalScore(_leaderboardGID);
			if (null == old || old.Value < _score)
			{
				Values[KEY_SCORE + _leaderboardGID] = _score.ToString(CultureInfo.InvariantCulture);
				SaveValues();
			}
			Debug.Log(string.Format("GameServices: score {0} reported to '{1}'", _score, _leaderboardGID));

			if (null != _onCompletion) _onCompletion(true, null);
		}

		public Achievement CreateAchievementWithGlobalID(string _achievementGID)
		{
			return new Achievement(_achievementGID, Percentage(_achievementGID));
		}

		public int GetNoOfStepsForCompletingAchievement(string _achievementGID)
		{
			return ACHIEVEMENT_STEPS;
		}

		// progress only goes up, to 100 at most
		public void ReportProgressWithGlobalID(string _achievementGID, double _percentageCompleted, Achievement.ReportProgressCompletion _onCompletion)
		{
			if (!LocalUserSignedIn)
			{
				if (null != _onCompletion) _onCompletion(false, LocalUser.NOT_SIGNED_IN);
				return;
			}

			double percentage = Math.Min(100.0, Math.Max(Percentage(_achievementGID), _percentageCompleted));
			Values[KEY_ACHIEVEMENT + _achievementGID] = percentage.ToString("R", CultureInfo.InvariantCulture);
			SaveValues();
			Debug.Log(string.Format("GameServices: achievement '{0}' at {1}%", _achievementGID, percentage.ToString("0.##", CultureInfo.InvariantCulture)));

			if (null != _onCompletion) _onCompletion(true, null);
		}

		public void LoadAchievements(Achievement.LoadAchievementsCompletion _onCompletion)
		{
			if (null == _onCompletion)
				return;

			if (!LocalUserSignedIn)
			{
				_onCompletion(null, LocalUser.NOT_SIGNED_IN);
				return;
			}

			var list = new List<Achievement>();
			foreach (string id in AchievementIDs())
				list.Add(new Achievement(id, Percentage(id)));
			_onCompletion(list.ToArray(), null);
		}

		public void LoadAchievementDescriptions(AchievementDescription.LoadAchievementDescriptionsCompletion _onCompletion)
		{
			if (null == _onCompletion)
				return;

			if (!LocalUserSignedIn)
			{
				_onCompletion(null, LocalUser.NOT_SIGNED_IN);
				return;
			}

			var ids = new List<string>();
			foreach (IDContainer id in NPSettings.GameServicesSettings.AchievementIDCollection)
				ids.Add(id.GlobalID);
			foreach (string id in AchievementIDs())
				if (!ids.Contains(id))
					ids.Add(id);

			var list = new List<AchievementDescription>();
			foreach (string id in ids)
				list.Add(new AchievementDescription(id, ACHIEVEMENT_STEPS));
			_onCompletion(list.ToArray(), null);
		}

		// no platform screen here: what it would show goes to the log
		public void ShowAchievementsUI(GameServiceViewClosed _onCompletion)
		{
			ShowUI(_onCompletion);
		}

		public void ShowLeaderboardUIWithGlobalID(string _leaderboardGID, eLeaderboardTimeScope _timeScope, GameServiceViewClosed _onCompletion)
		{
			ShowUI(_onCompletion);
		}

		void ShowUI(GameServiceViewClosed _onCompletion)
		{
			if (!LocalUserSignedIn)
			{
				if (null != _onCompletion) _onCompletion(LocalUser.NOT_SIGNED_IN);
				return;
			}

			Debug.Log(Describe());
			if (null != _onCompletion) _onCompletion(null);
		}

		// what the player can print: sign-in, achievements and best scores
		public static string Describe()
		{
			var sb = new StringBuilder();
			sb.Append("game services: ").Append(LocalUserSignedIn ? "signed in as " + s_localUser.Name + " (" + s_localUser.Identifier + ")" : "not signed in").Append('\n');

			var achievements = new List<string>(AchievementIDs());
			achievements.Sort(StringComparer.Ordinal);
			sb.Append("achievements: ").Append(achievements.Count).Append('\n');
			foreach (string id in achievements)
				sb.Append("  ").Append(id).Append(' ').Append(Percentage(id).ToString("0.##", CultureInfo.InvariantCulture)).Append("%\n");

			var scores = new List<string>();
			foreach (string key in Values.Keys)
				if (key.StartsWith(KEY_SCORE, StringComparison.Ordinal))
					scores.Add(key.Substring(KEY_SCORE.Length));
			scores.Sort(StringComparer.Ordinal);
			sb.Append("scores: ").Append(scores.Count).Append('\n');
			foreach (string id in scores)
				sb.Append("  ").Append(id).Append(' ').Append(Values[KEY_SCORE + id]).Append('\n');

			return sb.ToString().TrimEnd('\n');
		}

		// ---- kept values ----
		static Dictionary<string, string> Values
		{
			get
			{
				string path = StandInFile.PathOf(FILE_NAME);
				if (null == s_values || path != s_path)
				{
					s_path = path;
					s_values = StandInFile.Read(path);
				}
				return s_values;
			}
		}

		static void SaveValues()
		{
			StandInFile.Write(StandInFile.PathOf(FILE_NAME), Values);
		}

		static IEnumerable<string> AchievementIDs()
		{
			foreach (string key in new List<string>(Values.Keys))
				if (key.StartsWith(KEY_ACHIEVEMENT, StringComparison.Ordinal))
					yield return key.Substring(KEY_ACHIEVEMENT.Length);
		}

		static double Percentage(string _achievementGID)
		{
			string str;
			double value;
			if (Values.TryGetValue(KEY_ACHIEVEMENT + _achievementGID, out str)
			 && double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				return value;
			return 0.0;
		}

		internal static Score LocalScore(string _leaderboardGID)
		{
			string str;
			long value;
			if (!Values.TryGetValue(KEY_SCORE + _leaderboardGID, out str)
			 || !long.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				return null;

			return new Score { LeaderboardGlobalID = _leaderboardGID, User = s_localUser, Value = value, Rank = 1 };
		}
	}
}
