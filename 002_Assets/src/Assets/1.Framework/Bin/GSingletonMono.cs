using UnityEngine;

// one live instance of T: the scene's own object when there is one, else one made on demand and kept across scenes
public class GSingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_inst = null;

	public static T Inst
	{
		get
		{
			if (null == s_inst)
			{
				s_inst = Object.FindObjectOfType<T>();
			}

			if (null == s_inst)
			{
				GameObject go = new GameObject(typeof(T).Name);
				Object.DontDestroyOnLoad(go);
				T inst = go.AddComponent<T>();	// Awake registers it
				if (null == s_inst)
					s_inst = inst;
			}

			return s_inst;
		}
	}

	public static bool IsValid()
	{
		if (null != s_inst)
			return true;

		s_inst = Object.FindObjectOfType<T>();
		return null != s_inst;
	}

	public virtual void Awake()
	{
		if (null == s_inst)
		{
			s_inst = this as T;
		}
		else if (s_inst != this)
		{
			Debug.LogWarning(string.Format("GSingletonMono<{0}>: another instance on '{1}', keeping '{2}'", typeof(T).Name, gameObject.name, s_inst.gameObject.name));
		}
	}
}
