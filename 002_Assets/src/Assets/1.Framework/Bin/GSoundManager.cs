using UnityEngine;
using System.Collections.Generic;

// one sound played by GSoundManager (an AudioSource on the manager's object); give it back with GSoundManager.Remove
public class GSound
{
	public string path;
	public AudioSource source;
	public bool loop;
	public float delay;				// seconds left before it starts
	public float remain;			// seconds left to play once started (not for loops)
	public bool started;
	public System.Action onFinish;
}

// background music and effect sounds from Resources (Sounds/...); a missing clip plays silently for no time
public class GSoundManager : GSingletonMono<GSoundManager>
{
	private AudioSource m_bgm = null;
	private string m_strBgmPath = null;
	private List<GSound> m_listSound = new List<GSound>();
	private List<AudioSource> m_listFree = new List<AudioSource>();
	private Dictionary<string, AudioClip> m_dicClip = new Dictionary<string, AudioClip>(System.StringComparer.OrdinalIgnoreCase);
	private bool m_bBgmMute = false;
	private bool m_bSfxMute = false;

	public bool bgmMute
	{
		get { return m_bBgmMute; }
		set
		{
			m_bBgmMute = value;
			if (null != m_bgm)
				m_bgm.mute = value;
		}
	}

	public bool sfxMute
	{
		get { return m_bSfxMute; }
		set
		{
			m_bSfxMute = value;
			for (int i = 0; i < m_listSound.Count; ++i)
			{
				if (null != m_listSound[i].source)
					m_listSound[i].source.mute = value;
			}
		}
	}

	// plays the clip at path after delay seconds; a loop plays until Remove
	public GSound Add(string path, bool loop = false, System.Action onFinish = null, float delay = 0f)
	{
		AudioClip clip = _GetClip(path);

		GSound sound = new GSound();
		sound.path = path;
		sound.loop = loop;
		sound.delay = Mathf.Max(0f, delay);
		sound.remain = null != clip ? clip.length : 0f;
		sound.started = false;
		sound.onFinish = onFinish;
		sound.source = _GetSource();
		sound.source.clip = clip;
		sound.source.loop = loop;
		sound.source.mute = m_bSfxMute;
		m_listSound.Add(sound);

		if (0f >= sound.delay)
			_Start(sound);

		return sound;
	}

	// plays path as the background music (looped), in place of the one playing
	public void AddBGM(string path)
	{
		if (null == m_bgm)
			m_bgm = gameObject.AddComponent<AudioSource>();

		if (null != m_strBgmPath && string.Equals(m_strBgmPath, path, System.StringComparison.OrdinalIgnoreCase))
			return;

		m_strBgmPath = path;
		m_bgm.Stop();
		m_bgm.clip = _GetClip(path);
		m_bgm.loop = true;
		m_bgm.mute = m_bBgmMute;
		m_bgm.Play();
	}

	// stops the sound and gives its source back
	public void Remove(GSound sound)
	{
		if (null == sound || !m_listSound.Remove(sound))
			return;

		_Release(sound);
	}

	// =========================
	void Update()
	{
		if (0 == m_listSound.Count)
			return;

		float dt = Time.unscaledDeltaTime;	// sounds go on while the game is paused
		for (int i = m_listSound.Count - 1; i >= 0; --i)
		{
			if (i >= m_listSound.Count)
				continue;

			GSound sound = m_listSound[i];
			if (!sound.started)
			{
				sound.delay -= dt;
				if (0f < sound.delay)
					continue;
				_Start(sound);
				continue;
			}

			if (sound.loop)
				continue;

			sound.remain -= dt;
			if (0f < sound.remain)
				continue;

			m_listSound.RemoveAt(i);
			_Release(sound);
			if (null != sound.onFinish)
				sound.onFinish();
		}
	}

	private void _Start(GSound sound)
	{
		sound.started = true;
		sound.delay = 0f;
		if (null != sound.source && null != sound.source.clip)
			sound.source.Play();
	}

	private AudioClip _GetClip(string path)
	{
		if (string.IsNullOrEmpty(path))
			return null;

		AudioClip clip;
		if (!m_dicClip.TryGetValue(path, out clip))
		{
			clip = Resources.Load<AudioClip>(path);
			m_dicClip[path] = clip;
		}
		return clip;
	}

	private AudioSource _GetSource()
	{
		while (0 < m_listFree.Count)
		{
			AudioSource source = m_listFree[m_listFree.Count - 1];
			m_listFree.RemoveAt(m_listFree.Count - 1);
			if (null != source)
				return source;
		}
		return gameObject.AddComponent<AudioSource>();
	}

	private void _Release(GSound sound)
	{
		if (null == sound.source)
			return;

		sound.source.Stop();
		sound.source.clip = null;
		m_listFree.Add(sound.source);
		sound.source = null;
	}
}
