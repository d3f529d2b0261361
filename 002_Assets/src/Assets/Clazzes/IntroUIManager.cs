/*
 * Finds the two popup parent transforms in the intro scene by their hierarchy paths and caches
 * them on first access. It builds the language-change popup from a Resources prefab under the
 * upper parent, once. CreateObj makes each prefab copy and places it at its parent's origin.
 */
using UnityEngine;

public class IntroUIManager : GSingletonMono<IntroUIManager> {
	private Transform				m_tmPopup;			// Popup구조의 UI.
	private Transform				m_tmPopupUpper;		// Popup구조의 UI.

	//==============================================================
	public Transform tmPopup {
		get {
			// The transform is cached only once it is found; while the object is missing the
			// getter returns null and searches again on the next call.
			if (null == m_tmPopup) {
				GameObject obj = GameObject.Find("Panel (Popup)/Popup");
				if (null != obj) {
					m_tmPopup = obj.transform;
				}
			}
			return m_tmPopup;
		}
	}
	public Transform tmPopupUpper {
		get {
			if (null == m_tmPopupUpper) {
				m_tmPopupUpper = GameObject.Find("Panel (Popup upper)/Popup").transform;
			}
			return m_tmPopupUpper;
		}
	}

	private PUIPopupChangeLanguage m_uiChangeLanguage;
	public PUIPopupChangeLanguage uiChangeLanguage {
		get {
			if (null == m_uiChangeLanguage) {
				GameObject obj = CreateObj("Prefabs/Popup/Intro/ChangeLanguage", tmPopupUpper);
				m_uiChangeLanguage = obj.GetComponent<PUIPopupChangeLanguage>();
			}
			return m_uiChangeLanguage;
		}
	}

	//==============================================================
	private GameObject CreateObj(string pathPrefab, Transform tmParent) {
		GameObject obj = Instantiate( Resources.Load( pathPrefab ) ) as GameObject;
		Transform transform = obj.transform;
		// The copy is switched off before reparenting, so a new popup stays hidden until its owner
		// shows it.
		obj.SetActive(false);
		transform.parent = tmParent;
		transform.localPosition	= Vector3.zero;
		transform.localScale	= Vector3.one;
		return obj;
	}
}
