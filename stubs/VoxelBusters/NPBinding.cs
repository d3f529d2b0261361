// Stand-in for VoxelBusters Native Plugins: the binding object (NPBinding) that carries the device services
// (game services, notifications, billing, cloud key/value store, store link), its settings (NPSettings) and
// the singleton base it is built on (VoxelBusters.DesignPatterns). Nothing reaches a device, a store or a network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace VoxelBusters.DesignPatterns
{
	// one live instance of T, made on demand on its own object and kept across scenes
	public class SingletonPattern<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T s_instance;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
					s_instance = FindObjectOfType<T>();
				if (s_instance == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(go);
					s_instance = go.AddComponent<T>();
				}
				return s_instance;
			}
		}
	}
}

namespace VoxelBusters.NativePlugins
{
	using VoxelBusters.DesignPatterns;

	// the services hang on the binding object as components; one that was destroyed is added again when asked for
	public class NPBinding : SingletonPattern<NPBinding>
	{
		static readonly Utility s_utility = new Utility();

		public static GameServices GameServices { get { return Service<GameServices>(); } }
		public static NotificationService NotificationService { get { return Service<NotificationService>(); } }
		public static Billing Billing { get { return Service<Billing>(); } }
		public static CloudServices CloudServices { get { return Service<CloudServices>(); } }
		public static Utility Utility { get { return s_utility; } }

		static T Service<T>() where T : Component
		{
			NPBinding binding = Instance;
			T service = binding.GetComponent<T>();
			if (service == null)
				service = binding.gameObject.AddComponent<T>();
			return service;
		}
	}

	public class Utility
	{
		// no store app here: the link is only recorded (Application.OpenURL of the engine stand-in)
		public void OpenStoreLink(string _applicationID)
		{
			UnityEngine.Application.OpenURL("https://play.google.com/store/apps/details?id=" + _applicationID);
		}
	}

	public class IDContainer
	{
		public string GlobalID { get; private set; }

		public IDContainer(string _globalID)
		{
			GlobalID = _globalID;
		}
	}

	// what the plugin's settings asset would hold for this game
	public static class NPSettings
	{
		public static GameServicesSettings GameServicesSettings { get; } = new GameServicesSettings();
		public static ApplicationSettings Application { get; } = new ApplicationSettings();
		public static BillingSettings Billing { get; } = new BillingSettings();
	}

	public class GameServicesSettings
	{
		// the leaderboard the level-clear popup reports to; achievements are those the game reports (any global ID)
		public IDContainer[] LeaderboardIDCollection { get; } = new IDContainer[] { new IDContainer("Leardboard") };
		public IDContainer[] AchievementIDCollection { get; } = new IDContainer[0];
	}

	public class ApplicationSettings
	{
		public string StoreIdentifier { get { return UnityEngine.Application.identifier; } }
	}

	public class BillingSettings
	{
		// the products the game sells (identifiers as the shops name them); prices come from the store's answer
		public BillingProduct[] Products
		{
			get { return Billing.CatalogueProducts(false); }
		}
	}
}

namespace VoxelBusters.NativePlugins.Internal
{
	// the stand-ins' files: one key/value file each, beside PlayerPrefs' and in its format
	internal static class StandInFile
	{
		public static string PathOf(string fileName)
		{
			return Path.Combine(UnityEngine.Application.persistentDataPath, fileName);
		}

		public static Dictionary<string, string> Read(string path)
		{
			return UnityEngine.PlayerPrefs.ReadFile(path);
		}

		public static void Write(string path, IEnumerable<KeyValuePair<string, string>> values)
		{
			UnityEngine.PlayerPrefs.WriteFile(path, values);
		}
	}
}
