// Stand-in for the Unity engine: the animator (sends the animation events a view names; reports how far the last
// state has run), audio, cameras, colliders and particles (they hold their values; nothing is drawn or played).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public float normalizedTime;
		public float length;
	}

	public class Animator : Behaviour
	{
		// "trigger -> Message" pairs from the view; serialized so copies keep them.
		[SerializeField] List<string> m_events = new List<string>();
		int m_stateFrame;

		public const int EventDelayFrames = 3;

		internal void AddEvent(string trigger, string message) { m_events.Add(trigger + "->" + message); }

		// the last trigger, integer or state played (the player's tree shows it)
		internal string state { get; private set; }

		void Fire(string trigger)
		{
			state = trigger;
			m_stateFrame = Time.frameCount;
			foreach (string e in m_events)
			{
				int a = e.IndexOf("->");
				if (e.Substring(0, a) != trigger) continue;
				string message = e.Substring(a + 2);
				Schedule(message, EventDelayFrames);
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

		public void SetTrigger(string name) { Fire(name); }
		public void SetInteger(string name, int value) { Fire(name + "=" + value); }
		public void Play(string stateName) { Fire(stateName); }
		/// <summary>
		/// Always false here, whereas Unity reports a running transition.
		/// </summary>
		public bool IsInTransition(int layer) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			float t = (Time.frameCount - m_stateFrame) / (float)EventDelayFrames;
			return new AnimatorStateInfo { normalizedTime = t, length = EventDelayFrames * EngineLoop.FrameStep };
		}
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Stays true until Stop, even for a clip that does not loop, whereas Unity stops when the
		/// clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Returns the point unchanged, whereas Unity maps it into 0..1 viewport space.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 p) { return p; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}
	public class BoxCollider : Collider { }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	// Analytics is a service: the stand-in keeps the reported transactions.
	public static class Analytics
	{
		public static readonly System.Collections.Generic.List<string> transactions = new System.Collections.Generic.List<string>();
		public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
		{
			transactions.Add(productId + " " + amount + " " + currency);
			return AnalyticsResult.Ok;
		}
	}
}

// The game imports these namespaces but uses none of their types: only the namespaces are needed here.
namespace UnityEngine.SocialPlatforms { }
namespace UnityEngine.UI { }
