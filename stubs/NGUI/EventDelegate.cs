// Stand-in for NGUI: EventDelegate, a serializable "call this method on that script" (target + method name + parameters).
// Execute() calls it by reflection; the static helpers work on the lists widgets hold.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>
/// Looks up the method by walking the target's type and its base types for the first non-generic
/// instance method with that name, whatever its parameters, and makes the Parameter list from that
/// method's signature when it is first read. Execute passes a default value for any missing or null
/// value-type argument and rethrows the called method's own exception. Two delegates are equal when
/// they have the same target and method name.
/// </summary>
[Serializable]
public class EventDelegate
{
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
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	public bool oneShot;

	public EventDelegate() { }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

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
		get { return mTarget != null && !string.IsNullOrEmpty(mMethodName); }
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
		if (obj is EventDelegate d)
		{
			if (ReferenceEquals(d, this)) return true;
			return ReferenceEquals(mTarget, d.mTarget) && mMethodName == d.mMethodName;
		}
		return false;
	}
	public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }

	public override string ToString()
	{
		if (mTarget != null) return mTarget.GetType().Name + "/" + mMethodName;
		return "[none]";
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
	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}
}
