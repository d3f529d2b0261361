// Stand-in for the Unity engine: the animator (records its state; sends the animation events a view names), audio,
// cameras, colliders, particles and renderers (they hold their values; nothing is drawn or played).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string m_name;
		public float normalizedTime;
		public float length;
		public bool IsName(string name) { return m_name == name || (m_name != null && m_name.EndsWith("." + name)); }
		public int shortNameHash { get { return Animator.StringToHash(m_name ?? ""); } }
		public int fullPathHash { get { return shortNameHash; } }
	}

	public class Animator : Behaviour
	{
		// "trigger -> Message" pairs from the view; serialized so copies keep them.
		[SerializeField] List<string> m_events = new List<string>();
		readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
		string m_state = "Idle";
		int m_stateFrame;

		public const int EventDelayFrames = 3;
		public float speed = 1f;
		public bool applyRootMotion;
		public RuntimeAnimatorController runtimeAnimatorController;

		internal void AddEvent(string trigger, string message) { m_events.Add(trigger + "->" + message); }
		public string state { get { return m_state; } }

		public static int StringToHash(string name) { return name.GetHashCode(); }

		void Fire(string trigger)
		{
			m_state = trigger;
			m_stateFrame = Time.frameCount;
			foreach (string e in m_events)
			{
				int a = e.IndexOf("->");
				if (e.Substring(0, a) != trigger) continue;
				string message = e.Substring(a + 2);
				int frames = EventDelayFrames;
				Schedule(message, frames);
			}
		}

		void Schedule(string message, int frames)
		{
			EngineLoop.AtEndOfFrame(() =>
			{
				if (m_destroyed || !gameObject.activeInHierarchy) return;
				if (frames > 1) { Schedule(message, frames - 1); return; }
				gameObject.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
			});
		}

		public void SetTrigger(string name) { m_params[name] = true; Fire(name); }
		public void SetTrigger(int id) { }
		public void ResetTrigger(string name) { m_params.Remove(name); }
		public void SetBool(string name, bool value) { m_params[name] = value; if (value) Fire(name); }
		public bool GetBool(string name) { object v; return m_params.TryGetValue(name, out v) && v is bool b && b; }
		public void SetInteger(string name, int value) { m_params[name] = value; Fire(name + "=" + value); }
		public int GetInteger(string name) { object v; return m_params.TryGetValue(name, out v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { m_params[name] = value; }
		public float GetFloat(string name) { object v; return m_params.TryGetValue(name, out v) && v is float f ? f : 0f; }
		public void Play(string stateName) { Fire(stateName); }
		public void Play(string stateName, int layer) { Fire(stateName); }
		public void Play(string stateName, int layer, float normalizedTime) { Fire(stateName); }
		public void Rebind() { m_state = "Idle"; }
		public bool IsInTransition(int layer) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			float t = (Time.frameCount - m_stateFrame) / (float)EventDelayFrames;
			return new AnimatorStateInfo { m_name = m_state, normalizedTime = t, length = EventDelayFrames * EngineLoop.FrameStep };
		}
	}

	public class RuntimeAnimatorController : Object { }

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1f;
		public float pitch = 1f;
		public bool playOnAwake;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = clip != null; }
		public void PlayDelayed(float delay) { Play(); }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float v) { }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	public class AudioListener : Behaviour { public static float volume = 1f; }

	public class Camera : Behaviour
	{
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
		public float orthographicSize = 1f;
		public bool orthographic = true;
		public float fieldOfView = 60f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor;
		public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
		public Vector3 WorldToViewportPoint(Vector3 p) { return p; }
		public Vector3 ViewportToWorldPoint(Vector3 p) { return p; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}
	public class Collider2D : Behaviour { public bool isTrigger; }
	public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; public Vector2 offset; }
	public class Rigidbody : Component { public Vector3 velocity; public bool isKinematic; public bool useGravity = true; public void AddForce(Vector3 f) { velocity += f; } }
	public class Rigidbody2D : Component { public Vector2 velocity; public float gravityScale = 1f; public bool isKinematic; public void AddForce(Vector2 f) { velocity += f; } }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public bool isStopped { get { return !isPlaying; } }
		public float duration = 1f;
		public bool loop;
		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Clear() { }
		public bool IsAlive() { return isPlaying; }
		public bool IsAlive(bool withChildren) { return isPlaying; }
	}

	public class Texture : Object { public int width; public int height; }
	public class Texture2D : Texture { public Texture2D(int w, int h) { width = w; height = h; } }
	public class Sprite : Object { public Texture2D texture; public Rect rect; }
	public class Material : Object { public Color color = Color.white; public Shader shader; public Material(Shader s) { shader = s; } }
	public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public Material sharedMaterial;
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; public bool flipX, flipY; }
	public class MeshRenderer : Renderer { }
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled }

	// Analytics is a service: the stand-in keeps the reported transactions.
	public static class Analytics
	{
		public static readonly System.Collections.Generic.List<string> transactions = new System.Collections.Generic.List<string>();
		public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
		{
			transactions.Add(productId + " " + amount + " " + currency);
			return AnalyticsResult.Ok;
		}
		public static AnalyticsResult CustomEvent(string name, System.Collections.Generic.IDictionary<string, object> data) { return AnalyticsResult.Ok; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today, Week, AllTime }
	public enum UserScope { Global, FriendsOnly }
	public interface ILocalUser { bool authenticated { get; } string userName { get; } string id { get; } }
}

namespace UnityEngine.UI
{
	// The game imports UnityEngine.UI; its widgets are NGUI's, so only the namespace is needed here.
	internal static class UnityUIStandIn { }
}
