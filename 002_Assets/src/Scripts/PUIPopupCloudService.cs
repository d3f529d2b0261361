/*
 * Cloud load/save result popup. Type sets the message, and state shows one of the proceed, fail or
 * success views. OK closes it and reloads the world map after a successful load. Retry closes it
 * and repeats the same operation through the app option popup.
 */
using UnityEngine;
public class PUIPopupCloudService : PUIBase {
	//internal classes
	public enum E_TYPE {
		Load,
		Save,

		Total
	}

	public enum E_STATE {
		Proceed,
		Fail,
		Success,

		Total
	}

	public UILabel uiLabelMsg; //set by inspector
	public GameObject goProceed; //set by inspector
	public GameObject goCloudFail; //set by inspector
	public GameObject goCloudSuccess; //set by inspector

	/// <summary>
	/// Total means unset, so the first assignment of Load or Save passes the change check and
	/// writes the label.
	/// </summary>
	E_TYPE m_eType = E_TYPE.Total;
	E_STATE m_eState = E_STATE.Total;
	
	//properties
	public E_TYPE type {
		get {
			return m_eType;
		}
		set {
			if(m_eType != value) {
				m_eType = value;
				switch(m_eType) {
					case E_TYPE.Load:
						uiLabelMsg.text = Localization.Get("Cloud_load");
						break;

					case E_TYPE.Save:
						uiLabelMsg.text = Localization.Get("Cloud_save");
						break;
				}				
			}
		}
	}
	/// <summary>
	/// Write-only; a value equal to the current one changes nothing, otherwise Proceed, Fail and
	/// Success each leave exactly one of the three objects active.
	/// </summary>
	public E_STATE state {
		set {
			if(m_eState != value) {
				m_eState = value;
				switch(m_eState) {
					case E_STATE.Proceed:
						goProceed.SetActive(true);
						goCloudFail.SetActive(false);
						goCloudSuccess.SetActive(false);
						break;
						
					case E_STATE.Fail:
						goProceed.SetActive(false);
						goCloudFail.SetActive(true);
						goCloudSuccess.SetActive(false);
						break;

					case E_STATE.Success:
						goProceed.SetActive(false);
						goCloudFail.SetActive(false);
						goCloudSuccess.SetActive(true);
						break;
				}
			}
		}
	}

	//---
	public override void OnEnable() {
		base.OnEnable();
		GSingletonMono<PEscapeManager>.Inst.Push(gameObject, "OnClickOK");	
	}
	void OnDisable() {
		GSingletonMono<PEscapeManager>.Inst.Pop(gameObject);
	}

	//event handler
	public void OnClickOK() {
		gameObject.SetActive(false);
		// Only a successful load rebuilds the world map, Reset before Init; failures and saves
		// just close.
		if(m_eState == E_STATE.Success && m_eType == E_TYPE.Load) {
			GSingletonMono<PWorldMapManager>.Inst.Reset();
			GSingletonMono<PWorldMapManager>.Inst.Init();
		}
	}

	public void OnClickRetry() {
		gameObject.SetActive(false);
		// Total, the unset type, retries nothing and only closes.
		switch(m_eType) {
			case E_TYPE.Load: GSingletonMono<PWorldMapUIManager>.Inst.uiPopupAppOption.LoadCloud(); break;
			case E_TYPE.Save: GSingletonMono<PWorldMapUIManager>.Inst.uiPopupAppOption.SaveCloud(); break;
		}
	}
}
