// Stand-in for the Unity engine: Time, Input, Debug, Application, Screen, Random, attributes and small value types.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}
	}

	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Mouse0 = 323, Menu = 319 }

	public static class Input
	{
		static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_nextUp = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode k) { return s_down.Contains(k); }
		/// <summary>
		/// Here GetKey gives the same answer as GetKeyDown, since a key is only down for one frame.
		/// In Unity, GetKey stays true while the key is held, and GetKeyDown is true only on the
		/// frame it went down.
		/// </summary>
		public static bool GetKey(KeyCode k) { return s_down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return s_up.Contains(k); }
		// The player presses a key: down for the next frame, up the frame after.
		public static void PressKey(KeyCode k) { s_down.Add(k); s_nextUp.Add(k); }
		internal static void EndFrame()
		{
			s_up.Clear();
			s_up.UnionWith(s_nextUp);
			foreach (KeyCode k in s_nextUp) s_down.Remove(k);
			s_nextUp.Clear();
		}
	}

	public static class Debug
	{
		public static TextWriter output = Console.Error;
		public static void Log(object message) { output.WriteLine(message); }
		public static void LogWarning(object message) { output.WriteLine("Warning: " + message); }
		public static void LogError(object message) { output.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { output.WriteLine("Exception: " + e); }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string version { get; set; } = "1.0.0";
		public static string identifier { get; set; } = "com.petzombie.game";
		public static int targetFrameRate { get; set; } = -1;
		public static string persistentDataPath { get { return PlayerPrefs.Folder; } }
		// Opening an address is the device's part: the stand-in records the last one.
		public static string lastOpenedURL { get; private set; }
		public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("OpenURL " + url); }
		public static void Quit() { EngineLoop.QuitApplication(); }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}

	public static class Random
	{
		static System.Random s_rand = new System.Random();
		public static void InitState(int seed) { s_rand = new System.Random(seed); }
		public static int Range(int min, int max) { return max <= min ? min : s_rand.Next(min, max); }
		/// <summary>
		/// The result never reaches max here, because NextDouble stays below 1; Unity's float Range
		/// can return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)s_rand.NextDouble() * (max - min); }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class PropertyAttribute : Attribute { }
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
}
