// Stand-in for NGUI: EventDelegate, a serializable "call this method on that script" (target + method name + parameters),
// or a callback made in code. Execute() calls it by reflection; the static helpers work on the lists widgets hold.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	// One argument of the method: a value set in code, or a field/property of an object (or the object itself).
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		[NonSerialized] object mValue;
		[NonSerialized] bool mHasValue;
		[NonSerialized] Type mExpectedType;

		public Parameter() { }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
		public Parameter(object val) { value = val; }

		public Type expectedType { get { return mExpectedType ?? typeof(object); } set { mExpectedType = value; } }

		public object value
		{
			get
			{
				if (mHasValue) return mValue;
				if (obj == null) return null;
				if (string.IsNullOrEmpty(this.field)) return obj;
				for (Type t = obj.GetType(); t != null; t = t.BaseType)
				{
					const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
					FieldInfo f = t.GetField(this.field, flags);
					if (f != null) return f.GetValue(obj);
					PropertyInfo p = t.GetProperty(this.field, flags);
					if (p != null) return p.GetValue(obj);
				}
				return null;
			}
			set { mValue = value; mHasValue = true; }
		}

		public Type type { get { object v = value; return v != null ? v.GetType() : expectedType; } }
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	public bool oneShot;

	[NonSerialized] Callback mCachedCallback;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCachedCallback = null; mParameters = null; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; mCachedCallback = null; mParameters = null; } }

	// The method's arguments, one per parameter of the target method (made when first asked).
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo m = FindMethod();
				if (m == null) mParameters = new Parameter[0];
				else
				{
					ParameterInfo[] pi = m.GetParameters();
					mParameters = new Parameter[pi.Length];
					for (int i = 0; i < pi.Length; i++) mParameters[i] = new Parameter { expectedType = pi[i].ParameterType };
				}
			}
			return mParameters;
		}
	}

	public bool isValid
	{
		get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
	}

	void Set(Callback call)
	{
		Clear();
		if (call == null) return;
		mCachedCallback = call;
		// A script's own named method is also kept as target + name, so a copied object keeps the call.
		if (call.Target is MonoBehaviour mb && !call.Method.Name.Contains("<"))
		{
			mTarget = mb;
			mMethodName = call.Method.Name;
		}
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		mTarget = target;
		mMethodName = methodName;
		mParameters = null;
		if (target != null && FindMethod() == null)
			Debug.LogWarning("EventDelegate: no method " + methodName + " in " + target.GetType().Name);
	}

	public void Clear()
	{
		mTarget = null;
		mMethodName = null;
		mParameters = null;
		mCachedCallback = null;
	}

	MethodInfo FindMethod()
	{
		if ((object)mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == mMethodName && !m.IsGenericMethodDefinition) return m;
		return null;
	}

	public bool Execute()
	{
		if (mCachedCallback != null && (mCachedCallback.Target == null || !(mCachedCallback.Target is UnityEngine.Object) || (UnityEngine.Object)mCachedCallback.Target))
		{
			mCachedCallback();
			return true;
		}
		if (!mTarget || string.IsNullOrEmpty(mMethodName)) return false;
		MethodInfo m = FindMethod();
		if (m == null)
		{
			Debug.LogError("EventDelegate: no method " + mMethodName + " in " + mTarget.GetType().Name);
			return false;
		}
		ParameterInfo[] pi = m.GetParameters();
		Parameter[] ps = parameters;
		object[] args = new object[pi.Length];
		for (int i = 0; i < pi.Length; i++)
		{
			object v = i < ps.Length && ps[i] != null ? ps[i].value : null;
			Type pt = pi[i].ParameterType;
			if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
			args[i] = v;
		}
		try { m.Invoke(mTarget, args); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null) return false;
		if (obj is Callback cb) return cb.Equals(mCachedCallback) || (cb.Target == (object)mTarget && cb.Method.Name == mMethodName);
		if (obj is EventDelegate d)
		{
			if (ReferenceEquals(d, this)) return true;
			if (mCachedCallback != null && d.mCachedCallback != null) return mCachedCallback.Equals(d.mCachedCallback);
			return ReferenceEquals(mTarget, d.mTarget) && mMethodName == d.mMethodName && mCachedCallback == null && d.mCachedCallback == null;
		}
		return false;
	}
	public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }

	public override string ToString()
	{
		if (mTarget != null) return mTarget.GetType().Name + "/" + mMethodName;
		return mCachedCallback != null ? "[delegate]" : "[none]";
	}

	// Calls every delegate of the list; one-shot delegates are removed after their call.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null) continue;
			del.Execute();
			if (del.oneShot) list.Remove(del);
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null)
			foreach (EventDelegate del in list) if (del != null && del.isValid) return true;
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		var del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}
	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
		var del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}
	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }
	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}
}
