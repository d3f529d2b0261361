// The engine stand-in is one process-wide world: tests run one at a time, each from a fresh one.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// A fresh start for a test: no objects, the saved keys in a new folder, the repository's resources, the log kept.
public abstract class GameTest : IDisposable
{
	protected readonly string m_dir;
	protected readonly StringWriter m_log = new StringWriter();

	protected GameTest()
	{
		m_dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_dir);
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", m_dir);
		PlayerPrefs.Reload();
		Resources.Root = ResourcesDir();
		EngineLoop.Reset();
		Debug.output = m_log;		// the engine logs what a handler or an animation event throws
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		EngineLoop.sceneBuilder = null;
		Debug.output = Console.Error;
		Player.output = Console.Out;
		try { Directory.Delete(m_dir, true); } catch (IOException) { }
	}

	static string ResourcesDir([CallerFilePath] string src = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(src), "..", "..", "002_Assets", "Resources"));
	}
}
