/*
 * Keeps a stack of open popups so that releasing Escape closes the newest one. Popups join with
 * Push as they open and leave with Pop as they close. Update acts only on the top entry, and opens
 * the current scene's close or option popup only when the stack is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class PEscapeManager : GSingletonMono<PEscapeManager> {
	List<PEscape> stack = new List<PEscape>();

	public void Push(GameObject go, string func = null) {
		PEscape tmp = new PEscape();
		tmp.go = go;
		tmp.func = func;
		Debug.LogWarning(string.Format("Esc:Push() go={0},func={1} remain before={2}",go.name, func, stack.Count));
		stack.Add(tmp);
	}

	public void Clear() {
		stack.Clear();
	}

	/// <summary>
	/// Only the top entry can be removed, and it is matched by GameObject name rather than by
	/// reference; a mismatch logs an error and leaves the stack unchanged.
	/// </summary>
	public void Pop(GameObject go) {
		if(0 >= stack.Count)
			return;

		PEscape pop = stack[stack.Count-1];
		if(pop.go.name != go.name) {
			Debug.LogError(string.Format("Esc:Pop() ERR go={0},func={1} remain={2}",pop.go.name, pop.func, stack.Count));
			return;
		}

		stack.RemoveAt(stack.Count-1);
		Debug.LogWarning(string.Format("Esc:Pop() go={0},func={1} remain={2}",pop.go.name, pop.func, stack.Count));
	}

	/// <summary>
	/// Hides the top popup or sends it the stored message, but leaves its entry on the stack until
	/// Pop is called for that object; returns false only when the stack is empty.
	/// </summary>
	bool PopByEsc() {
		if(0 >= stack.Count)
			return false;

		PEscape pop = stack[stack.Count-1];
		Debug.LogWarning(string.Format("Esc:Pop() go={0},func={1} remain={2}",pop.go.name, pop.func, stack.Count));
		if(string.IsNullOrEmpty(pop.func)) {
			pop.go.SetActive(false);
		} else {
			pop.go.SendMessage(pop.func);
		}

		return true;
	}

	void Update() {
		if(!Input.GetKeyUp(KeyCode.Escape))
			return;

		if(PopByEsc())
			return;

		Debug.LogWarning("Esc:Pop() app exit!");
		switch(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name) {
			case "Intro":  { 
				if(!GSingletonMono<PWorldMapUIManager>.Inst.uiPoupAppClose.gameObject.activeSelf) 
					GSingletonMono<PWorldMapUIManager>.Inst.uiPoupAppClose.gameObject.SetActive(true); 
			} break;
			case "Map": { 
				if(!GSingletonMono<PWorldMapUIManager>.Inst.uiPopupAppOption.gameObject.activeSelf) 
					GSingletonMono<PWorldMapUIManager>.Inst.uiPopupAppOption.gameObject.SetActive(true); 
			} break;
			case "Level": { 
				if(!GSingletonMono<PUIManager>.Inst.uiPopupOption.gameObject.activeSelf) 
					GSingletonMono<PUIManager>.Inst.uiPopupOption.gameObject.SetActive(true); 
			} break;
		}
	}
}
