/*
 * Holds pending reward mails keyed by sequence number and stores them either in a cloud service or
 * in encrypted player prefs. Add, Del and a cloud Load set the changed flag, and a local Save
 * writes only when that flag is set, then clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PMailBoxManager : GSingletonMono<PMailBoxManager>
{
	public enum E_TYPE
	{
		E_REWARD_LV = 1,
		E_DAILY_GIFT,
		E_QUEST,
		E_ROULETTE,
		E_LAB,
		E_BATTLEZONE,
		E_COUPON,
		E_HUNGRY_COUPON,
		E_UNKNOWN,
		E_LEVELCLEAR,
		E_GETFLOWER,
		E_STRAWBERRYLEVEL,
		E_EXCHANGE,
		E_CROSSADSREWARD
	}

	public Dictionary<int, PMail> dic = new Dictionary<int, PMail>();

	/// <summary>
	/// Last sequence number given out; it is saved with the mails so keys stay unique after a
	/// reload.
	/// </summary>
	private int m_nSeq;

	public bool changed { get; set; }

	public void Load(bool cloud)
	{
		if (cloud)
		{
			this.m_nSeq = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetInt("pvz_mail_seq", 0);
			PMail.String2Value(this.dic, GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetDictionary("pvz_mail_dic"));
			// Setting the flag makes the next local Save copy the cloud data into player prefs.
			this.changed = true;
		}
		else
		{
			this.m_nSeq = GCryptPlayerPrefs.GetInt("pvz_mail_seq", 0);
			PMail.String2Value(this.dic, GCryptPlayerPrefs.GetDictionary("pvz_mail_dic"));
			this.changed = false;
		}
	}

	public bool Save(bool cloud)
	{
		if (cloud)
		{
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetInt("pvz_mail_seq", this.m_nSeq);
			GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetDictionary("pvz_mail_dic", PMail.Value2String(this.dic));
		}
		else
		{
			// Returns false without writing when nothing changed since the last load or save.
			if (!this.changed)
			{
				return false;
			}
			GCryptPlayerPrefs.SetInt("pvz_mail_seq", this.m_nSeq);
			GCryptPlayerPrefs.SetDictionary("pvz_mail_dic", PMail.Value2String(this.dic));
			this.changed = false;
		}
		return true;
	}

	public void Add(PMailBoxManager.E_TYPE rewardType, PItemManager.E_TYPE itemType, int count, int lv = 0)
	{
		// Incremented before use, so with a stored value of 0 the first mail gets seq 1.
		this.m_nSeq++;
		PMail pMail = new PMail();
		pMail.lv = lv;
		pMail.seq = this.m_nSeq;
		pMail.rewardType = rewardType;
		pMail.itemType = itemType;
		pMail.count = count;
		this.dic.Add(pMail.seq, pMail);
		this.changed = true;
	}

	public void Del(int seq)
	{
		// A missing seq removes nothing, yet the flag is still set.
		this.dic.Remove(seq);
		this.changed = true;
	}

	public int AlertCount()
	{
		return this.dic.Count;
	}
}
