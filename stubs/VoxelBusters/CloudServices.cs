// Stand-in for VoxelBusters Native Plugins' cloud key/value store (iCloud / Google cloud save): the cloud is a local
// file, cloud.txt beside the PlayerPrefs file. Values set are held until Synchronise, which (on the next frame)
// writes them to the file, reads the file back and answers through KeyValueStoreDidSynchroniseEvent.
// Nothing reaches a network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using VoxelBusters.NativePlugins.Internal;

namespace VoxelBusters.NativePlugins
{
	public enum eCloudDataStoreValueChangeReason
	{
		SERVER,
		INITIAL_SYNC,
		QUOTA_VIOLATION,
		STORE_ACCOUNT_CHANGE
	}

	public class CloudServices : MonoBehaviour
	{
		public delegate void KeyValueStoreDidInitialise(bool _success);
		public delegate void KeyValueStoreDidSynchronise(bool _success);
		public delegate void KeyValueStoreDidChangeExternally(eCloudDataStoreValueChangeReason _reason, string[] _changedKeys);

		public static event KeyValueStoreDidInitialise KeyValueStoreDidInitialiseEvent;
		public static event KeyValueStoreDidSynchronise KeyValueStoreDidSynchroniseEvent;
		public static event KeyValueStoreDidChangeExternally KeyValueStoreDidChangeExternallyEvent;

		const string FILE_NAME = "cloud.txt";

		static Dictionary<string, string> s_values;
		static string s_path;

		// reads the cloud file (once, or again when the PlayerPrefs folder changed); keys found there are an initial sync
		public void Initialise()
		{
			string path = StandInFile.PathOf(FILE_NAME);
			bool load = null == s_values || path != s_path;
			if (load)
			{
				s_path = path;
				s_values = StandInFile.Read(path);
			}

			if (null != KeyValueStoreDidInitialiseEvent)
				KeyValueStoreDidInitialiseEvent(true);

			if (load && 0 < s_values.Count && null != KeyValueStoreDidChangeExternallyEvent)
				KeyValueStoreDidChangeExternallyEvent(eCloudDataStoreValueChangeReason.INITIAL_SYNC, new List<string>(s_values.Keys).ToArray());
		}

		public string GetString(string _key)
		{
			string value;
			return Values.TryGetValue(_key, out value) ? value : null;
		}

		public void SetString(string _key, string _value)
		{
			if (null == _value)
				Values.Remove(_key);
			else
				Values[_key] = _value;
		}

		public void RemoveKey(string _key)
		{
			Values.Remove(_key);
		}

		public void Synchronise()
		{
			StartCoroutine(AnswerSynchronise());
		}

		IEnumerator AnswerSynchronise()
		{
			yield return null;	// the round trip

			bool success = true;
			try
			{
				string path = StandInFile.PathOf(FILE_NAME);
				StandInFile.Write(path, Values);
				s_path = path;
				s_values = StandInFile.Read(path);
			}
			catch (Exception e)
			{
				Debug.LogWarning("CloudServices: synchronise failed: " + e.Message);
				success = false;
			}

			if (null != KeyValueStoreDidSynchroniseEvent)
				KeyValueStoreDidSynchroniseEvent(success);
		}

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
	}
}
