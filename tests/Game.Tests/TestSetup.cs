// The engine stand-in is one process-wide world: tests run one at a time, each from a fresh one.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// A fresh start for a test: no objects, the saved keys in a new folder, the repository's resources, the log kept.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// A new GUID-named folder per test, so no saved key carries over from another test.
	/// </summary>
	protected readonly string m_dir;
	protected readonly StringWriter m_log = new StringWriter();

	protected GameTest()
	{
		m_dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_dir);
		// The variable is set before Reload so PlayerPrefs reads from the new, empty folder.
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", m_dir);
		PlayerPrefs.Reload();
		Resources.Root = ResourcesDir();
		EngineLoop.Reset();
		Debug.output = m_log;		// the engine logs what a handler or an animation event throws
	}

	public virtual void Dispose()
	{
		// Resets the engine again and puts the writers back, so a later test or runner output does
		// not land in this test's log.
		EngineLoop.Reset();
		EngineLoop.sceneBuilder = null;
		Debug.output = Console.Error;
		Player.output = Console.Out;
		// A folder still in use is left behind rather than failing the test.
		try { Directory.Delete(m_dir, true); } catch (IOException) { }
	}

	// nothing the engine ran (a handler, an animation event, a coroutine) threw
	protected void AssertNothingThrown()
	{
		// The colon matches a logged exception's type line, not text that merely mentions the
		// word.
		Assert.DoesNotContain("Exception:", m_log.ToString());
	}

	static string ResourcesDir([CallerFilePath] string src = "")
	{
		// The compiler fills in this file's path, two folders up from tests/Game.Tests, so moving
		// the file breaks the resource root.
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(src), "..", "..", "002_Assets", "Resources"));
	}
}

// A test through the scenes as the player builds them (player/scenes/*.scene), from the intro, tapping as the player's `click`.
public abstract class SceneTest : GameTest
{
	protected const string START = "UI Root (2D)/Panel (Intro)/Buttons/Start";
	protected const string LEVEL1 = "UI Root (2D)/Map-1(Clone)/Panel_LevelNode/Location/Theme1/Level-1";

	protected SceneTest()
	{
		// The player's own printing is dropped for scene tests.
		Player.output = TextWriter.Null;
		NewProcess();
	}

	// as a new run of the game: the intro loads the tables and the saved data again
	protected static void NewProcess()
	{
		// The private static flag is reset by reflection; if the field is renamed, GetField
		// returns null and SetValue throws.
		typeof(PSceneIntro).GetField("g_IsLoaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
	}

	protected static GameObject Active(string path) { return GameObject.Find(path); }

	protected static string Shown(string path) { return Active(path).GetComponent<UILabel>().text; }

	// runs frames until the object shows (or the frames run out)
	protected static GameObject RunUntilShown(string path, int maxFrames = 600)
	{
		// Returns null when the frames run out, so callers assert on the result.
		for (int i = 0; i < maxFrames && null == Active(path); i++)
			EngineLoop.Frame();
		return Active(path);
	}

	// the player's `click`: a tap on the active object (its path, or a root's name and the path under it), then a frame
	protected static void Click(string path)
	{
		// Tap returns false for an inactive object, so a missing button fails here with its path.
		Assert.True(UICamera.Tap(Player.Find(path)), "not active: " + path);
		EngineLoop.Frame();
	}

	// Intro → (Start) → Map; the user's values as given before the map opens
	protected void IntroToMap(Action beforeStart = null)
	{
		Player.Start("Intro");
		GameObject start = RunUntilShown(START);
		Assert.NotNull(start);		// the intro's loading is done: its buttons show
		Assert.Equal(1f, Active("UI Root (2D)/Panel (Intro)/Loading/Bar").GetComponent<UIProgressBar>().value);
		if (null != beforeStart) beforeStart();

		Assert.True(UICamera.Tap(start));
		// The map must show level 1's node within 10 frames of the tap.
		Assert.NotNull(RunUntilShown(LEVEL1, 10));
		Assert.Equal("Map", SceneManager.GetActiveScene().name);
		EngineLoop.Frames(5);
	}
}
