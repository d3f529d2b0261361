/*
 * One friend-invite slot that finds its child controls lazily. Its add button starts a Facebook
 * app invite, or opens the connection popup when not connected. A successful invite switches the
 * slot to Invited and reports its position to the battle zone manager.
 */
using UnityEngine;

public class PUIBattleZoneFbFriend : PUIBase
{
	#region defined each UI control objects
	private Transform m_tmBtnAdd;
	private Transform m_tmInvited;
	private Transform m_tmFB;
	private int m_pos = 0;
	#endregion

	public int pos { get { return m_pos; } set { m_pos = value; } }
	/// <summary>
	/// The first access also binds the button's click to OnAdd, so the click is wired once and only
	/// after this getter runs; Awake triggers it.
	/// </summary>
	public Transform tmBtnAdd
	{
		get
		{
			if (null == m_tmBtnAdd)
			{
				m_tmBtnAdd = transform.Find("Button (FB Add)");
				UIEventTrigger triBtnFbAdd = m_tmBtnAdd.GetComponent<UIEventTrigger>();
				GSingletonMono<PWorldMapUIManager>.Inst.SetClickEvent(triBtnFbAdd, new EventDelegate(this, "OnAdd"), null, null);
			}
			return m_tmBtnAdd;
		}
	}
	public Transform tmInvited
	{
		get
		{
			if (null == m_tmInvited) {m_tmInvited = transform.Find("Invited");}
			return m_tmInvited;
		}
	}
	public Transform tmFB
	{
		get
		{
			if (null == m_tmFB) { m_tmFB = transform.Find("FB Mark"); }
			return m_tmFB;
		}
	}

	public override void Awake()
	{
		base.Awake();
		tmBtnAdd.gameObject.SetActive(true);
		tmInvited.gameObject.SetActive(false);
	}

	public void OnAdd()
	{
		if (GSingletonMono<GFaceBookManager>.Inst.connected)
		{
			GSingletonMono<GFaceBookManager>.Inst.AppInvite("https://www.facebook.com/games/?fbs=-1&app_id=YOUR_FACEBOOK_APP_ID", OnFaceBookAppInviteCB, null);
		}
		else
		{
			GSingletonMono<PWorldMapUIManager>.Inst.uiPopupFBNeedConnection.gameObject.SetActive(true);
		}
	}

	private void OnFaceBookAppInviteCB(string _error, bool IsCancelled)
	{
		// A cancelled invite or a non-empty error leaves the slot unchanged.
		if (IsCancelled || (null != _error && !string.Empty.Equals(_error)))
		{
		}
		else
		{
			tmBtnAdd.gameObject.SetActive(false);
			tmFB.gameObject.SetActive(false);
			tmInvited.gameObject.SetActive(true);
			GSingletonMono<PBattleZoneManager>.Inst.AddInvite(this.pos);
		}
	}
}
