// Stand-in for the Unity engine, additions the service wrappers need: AndroidJavaClass (the Java bridge
// GPermissionManager calls on Android only). There is no Java here: calls return their type's default.
using System;

namespace UnityEngine
{
	public class AndroidJavaClass : IDisposable
	{
		readonly string m_className;

		public AndroidJavaClass(string className)
		{
			m_className = className;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaClass: no Java here, " + m_className + "." + methodName + " not called");
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Debug.Log("AndroidJavaClass: no Java here, " + m_className + "." + methodName + " not called");
			return default(T);
		}

		public void Dispose()
		{
		}
	}
}
