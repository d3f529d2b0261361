// Stand-in for the Unity engine's player loop: runs Awake/OnEnable/Start/Update/coroutines/Invoke/LateUpdate by reflection,
// a fixed time step per frame, deferred Destroy and scene loads. The player (player/) and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float FrameStep = 1f / 30f;

		static readonly List<GameObject> s_roots = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static readonly List<Action> s_endOfFrame = new List<Action>();

		// Set by the player: builds the named scene's objects after SceneManager.LoadScene.
		public static Action<string> sceneBuilder;

		internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }
		public static IList<GameObject> Roots { get { return s_roots; } }

		internal static IEnumerable<GameObject> AllObjects()
		{
			foreach (GameObject root in s_roots.ToArray())
				foreach (Transform t in root.transform.SelfAndDescendants(true))
					yield return t.gameObject;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (s_methods.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod) { m = mi; if (mi.GetParameters().Length == 0) break; }
			s_methods[key] = m;
			return m;
		}

		internal static object Call(Component c, string name, object arg = null)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null) return null;
			try
			{
				object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
				// An IEnumerator returned by Awake or OnEnable is also run as a coroutine in this
				// stub, while Unity runs only Start that way.
				if (r is IEnumerator e && c is MonoBehaviour mb && (name == "Start" || name == "OnEnable" || name == "Awake")) mb.StartCoroutine(e);
				return r;
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); return null; }
		}

		static IEnumerable<Component> Subtree(GameObject go)
		{
			foreach (Transform t in go.transform.SelfAndDescendants(false))
				foreach (Component c in t.gameObject.m_components.ToArray())
					if (!c.m_destroyed) yield return c;
		}

		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Transform t in go.transform.SelfAndDescendants(false))
				foreach (Component c in t.gameObject.m_components.ToArray())
					if (!c.m_destroyed && t.gameObject.activeInHierarchy) AwakeAndEnable(c);
		}
		internal static void AwakeAndEnable(Component c)
		{
			if (c is MonoBehaviour mb && !mb.m_awoken) { mb.m_awoken = true; Call(c, "Awake"); }
			if (c is Behaviour b && b.m_enabled && !c.m_destroyed && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
		}
		internal static void Enable(Behaviour b)
		{
			if (b is MonoBehaviour mb && !mb.m_awoken) { mb.m_awoken = true; Call(b, "Awake"); }
			Call(b, "OnEnable");
		}
		// OnDisable for the components of the object and of the children that were active in the hierarchy with it
		// (an inactive child had its OnDisable when it was turned off).
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					foreach (Coroutine co in mb.m_coroutines) co.done = true;
					mb.m_coroutines.Clear();
				}
				if (c is Behaviour b && b.m_enabled && (c is MonoBehaviour m2 ? m2.m_awoken : true)) Call(c, "OnDisable");
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				if (child.gameObject.m_activeSelf) Deactivate(child.gameObject);
		}

		internal static void SendMessage(GameObject go, string method, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (Component c in go.m_components.ToArray())
			{
				if (c.m_destroyed || !(c is MonoBehaviour)) continue;
				MethodInfo m = FindMethod(c.GetType(), method);
				if (m == null) continue;
				found = true;
				object r = Call(c, method, value);
				if (r is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + go.name);
		}

		internal static void ScheduleDestroy(Object obj, float delay) { s_destroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) Deactivate(go);
				foreach (Transform t in go.transform.SelfAndDescendants(true))
					foreach (Component c in t.gameObject.m_components.ToArray())
					{
						if (c is MonoBehaviour mb && mb.m_awoken) Call(c, "OnDestroy");
						c.m_destroyed = true;
					}
				foreach (Transform t in go.transform.SelfAndDescendants(true)) t.gameObject.m_destroyed = true;
				if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
				else s_roots.Remove(go);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform destroys its whole GameObject in this stub, unlike Unity,
				// which refuses to destroy a Transform component and logs an error.
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is Behaviour b && b.m_enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
				if (c is MonoBehaviour mb && mb.m_awoken) Call(c, "OnDestroy");
				c.m_destroyed = true;
				c.gameObject.m_components.Remove(c);
			}
			else obj.m_destroyed = true;
		}

		// Runs after this frame's updates (deferred scene loads, animation events).
		internal static void AtEndOfFrame(Action a) { s_endOfFrame.Add(a); }

		static List<MonoBehaviour> ActiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject root in s_roots.ToArray())
				foreach (Component c in Subtree(root))
					if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		static void ForEnabled(List<MonoBehaviour> list, string method)
		{
			foreach (MonoBehaviour mb in list)
				if (!mb.m_destroyed && mb.m_enabled && mb.gameObject.activeInHierarchy && mb.m_started) Call(mb, method);
		}

		// One frame of the player loop.
		public static void Frame()
		{
			// Time moves on by exactly FrameStep each frame, a fixed 30 frames per second, whereas
			// Unity measures how long each frame really took.
			Time.Advance(FrameStep);
			List<MonoBehaviour> list = ActiveBehaviours();
			foreach (MonoBehaviour mb in list)
				if (!mb.m_started && !mb.m_destroyed && mb.m_enabled && mb.gameObject.activeInHierarchy) { mb.m_started = true; Call(mb, "Start"); }
			// FixedUpdate runs exactly once per frame in this stub; Unity runs it zero or more
			// times per frame, once for each fixed step that fits into the time that has passed.
			ForEnabled(list, "FixedUpdate");
			ForEnabled(list, "Update");
			Input.EndFrame();
			foreach (MonoBehaviour mb in list)
			{
				if (mb.m_destroyed) continue;
				foreach (Coroutine co in mb.m_coroutines.ToArray())
					if (!co.done && co.frame != Time.frameCount) co.Step();
				mb.m_coroutines.RemoveAll(co => co.done);
				RunInvokes(mb);
			}
			ForEnabled(list, "LateUpdate");
			foreach (var d in s_destroy.ToArray())
				if (d.Value <= Time.time) { s_destroy.Remove(d); DestroyNow(d.Key); }
			Action[] end = s_endOfFrame.ToArray();
			s_endOfFrame.Clear();
			foreach (Action a in end) a();
		}

		static void RunInvokes(MonoBehaviour mb)
		{
			if (mb.m_invokes.Count == 0 || !mb.gameObject.activeInHierarchy) return;
			foreach (var inv in mb.m_invokes.ToArray())
			{
				if (inv.Value > Time.time) continue;
				mb.m_invokes.Remove(inv);
				Call(mb, inv.Key);
			}
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void Wait(float seconds) { float end = Time.time + seconds; while (Time.time < end - 1e-4f) Frame(); }

		// Destroys every object, kept ones too (a fresh start for a test).
		public static void Reset()
		{
			// what teardown itself creates (a singleton asked for in OnDisable) goes too
			for (int i = 0; i < 4 && s_roots.Count > 0; i++)
				foreach (GameObject go in s_roots.ToArray()) DestroyNow(go);
			s_roots.Clear();
			s_destroy.Clear();
			s_endOfFrame.Clear();
		}

		internal static void UnloadScene()
		{
			foreach (GameObject go in s_roots.ToArray())
				if (!go.m_keep) DestroyNow(go);
		}

		internal static void QuitApplication()
		{
			foreach (MonoBehaviour mb in ActiveBehaviours()) Call(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	// A running coroutine: a stack of nested enumerators stepped once a frame.
	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		float m_waitUntil = -1f;
		Coroutine m_waitFor;
		internal bool done;
		internal int frame = Time.frameCount;

		internal Coroutine(IEnumerator routine)
		{
			m_stack.Push(routine);
		}

		internal void Step()
		{
			if (m_waitUntil >= 0 && Time.time < m_waitUntil - 1e-4f) return;
			m_waitUntil = -1f;
			if (m_waitFor != null && !m_waitFor.done) return;
			m_waitFor = null;
			while (!done && m_stack.Count > 0)
			{
				IEnumerator top = m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); done = true; return; }
				if (done) return;
				if (!more) { m_stack.Pop(); continue; }
				object y = top.Current;
				if (y is WaitForSeconds w) { m_waitUntil = Time.time + w.m_seconds; if (w.m_seconds > 0) return; continue; }
				if (y is Coroutine c) { if (!c.done) { m_waitFor = c; return; } continue; }
				if (y is IEnumerator e) { m_stack.Push(e); continue; }
				return;
			}
			done = true;
		}
	}
}
