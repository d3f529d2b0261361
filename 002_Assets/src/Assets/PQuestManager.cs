/*
 * Tracks progress for each quest in a dictionary keyed by quest sequence number and creates
 * entries the first time a quest is looked up. It saves that progress, with a flag for whether the
 * popup was shown, either to cloud storage or to local encrypted prefs. Quest definitions come
 * from the quest CSV list and are filtered by the current world-map level. Progress updates mark
 * quests complete and pass the new completed count to the achievements manager. Every change sets
 * `changed`, so a local Save writes only when something changed, while a cloud Save always writes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary> 퀘스트 </summary>
public class PQuestManager : GSingletonMono<PQuestManager>
{
    /// <summary>
    /// Keyed by csvSeq; Get adds missing entries, so the dictionary grows as quests are looked up.
    /// </summary>
    private Dictionary<int, PQuestStatus> m_dic = new Dictionary<int, PQuestStatus>();

    #region 변경된 사항이 있습니까?
    /// <summary>
    /// A cloud Load sets this to true, so the next local Save copies the cloud data into local
    /// prefs.
    /// </summary>
    public bool changed { get; set; }
    #endregion

    #region 팝업 보여준 상태
    private GCryptValue<bool> m_cvOpenPopup;
    public bool isOpenPopup
    {
        // The encrypted holder is created lazily here because the field has no initializer.
        get { if (m_cvOpenPopup == null) m_cvOpenPopup = new GCryptValue<bool>(); return m_cvOpenPopup.value; }
        // Only a real change of value marks the manager dirty, so setting the same value again
        // does not force a local save.
        set { if (m_cvOpenPopup == null) m_cvOpenPopup = new GCryptValue<bool>(); if (m_cvOpenPopup.value != value) { m_cvOpenPopup.value = value; changed = true; } }
    }
    #endregion

    #region 완료 갯수 자동으로 구합니다.
    /// <summary>
    /// A value of -1 means stale; the next read of completeCount recounts the completed entries and
    /// caches the result.
    /// </summary>
    private int m_nCompleteCache = -1;
    public int completeCount
    {
        get 
        {
            if (m_nCompleteCache == -1)
            {
                m_nCompleteCache = 0;
                foreach (KeyValuePair<int, PQuestStatus> kvp in m_dic)
                    if (kvp.Value.isComplete) m_nCompleteCache++;
            }
            return m_nCompleteCache;
        }
    }
    #endregion

    #region 로드, 세이브	
    /// <summary> 로드 </summary>
    /// <param name="cloud">true=클라우드, false=로컬</param>
    public void Load(bool cloud)
    {
        if (cloud)
        {
            isOpenPopup = GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetBool("pvz_quest_isOpenPopup", false); // 팝업 보여준 상태
            PQuestStatus.String2Value(m_dic, GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetDictionary("pvz_quest_dic")); // 퀘스트 갯수
            changed = true;
        }
        else
        {
            isOpenPopup = GCryptPlayerPrefs.GetBool("pvz_quest_isOpenPopup", false); // 팝업 보여준 상태
            PQuestStatus.String2Value(m_dic, GCryptPlayerPrefs.GetDictionary("pvz_quest_dic")); // 퀘스트 갯수
            changed = false;
        }
    }

    /// <summary> 세이브 </summary>
    /// <param name="cloud">true=클라우드, false=로컬</param>
    public bool Save(bool cloud)
    {
        if (cloud)
        {
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetBool("pvz_quest_isOpenPopup", isOpenPopup); // 팝업 보여준 상태
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetDictionary("pvz_quest_dic", PQuestStatus.Value2String(m_dic)); // 퀘스트 갯수
        }
        else
        {
            // A local save with nothing changed writes nothing and returns false to tell the
            // caller.
            if (!changed) return false;

            GCryptPlayerPrefs.SetBool("pvz_quest_isOpenPopup", isOpenPopup); // 팝업 보여준 상태
            GCryptPlayerPrefs.SetDictionary("pvz_quest_dic", PQuestStatus.Value2String(m_dic)); // 퀘스트 갯수
            changed = false;
        }
        // True means a write was issued; cloud saves always reach this point.
        return true;
    }
    #endregion

    #region 배지 갯수 구합니다.
    /// <summary>
    /// Counts quests that are complete but not yet rewarded; for example, 3 complete quests with 1
    /// rewarded give a count of 2.
    /// </summary>
    public int GetBadgeCount()
    {
        int nResult = 0;
        List<int> listKey = new List<int>(m_dic.Keys);
        for (int i = 0; i < listKey.Count; ++i)
        {
            PQuestStatus status = m_dic[listKey[i]];
            if (!status.isComplete) continue;
            if (status.isRewared) continue;
            nResult++;
        }
        return nResult;
    }
    #endregion

    #region 퀘스트 얻어옵니다.
    /// <summary>
    /// Any lookup of an unknown seq creates a status with isNew set and marks the manager changed.
    /// </summary>
    public PQuestStatus Get(int seq)
    {
        // seq가 없으면 생성합니다.
        if (!m_dic.ContainsKey(seq))
        {
            PQuestStatus status = new PQuestStatus();
            status.csvSeq = seq;

            status.isNew = true;
            m_dic.Add(status.csvSeq, status);
            changed = true;
        }
        return m_dic[seq];
    }
    #endregion

    #region 자동으로 추가 시켜줍니다.
    /// <summary>
    /// Uses an exact level match, unlike CompleteAll and AddCount, which accept all levels up to
    /// the current one. Because it calls Get, it also creates entries for quests at this level that
    /// were never seen before.
    /// </summary>
    public int CheckNewQuest()
    {
        int count = 0;
        List<PQuest> listQuest = PCsvManager.Inst.csvQuest.list;
        for (int i = 0; i < listQuest.Count; ++i)
        {
            PQuest quest = listQuest[i];
            if (PWorldMapManager.Inst.Lv != quest.lv) continue;

            PQuestStatus status = Get(quest.seq);
            if (status.isComplete) continue;
            if (status.isNew) count++;
        }
        return count;
    }

    /// <summary>
    /// Clears the new mark on every stored entry, and sets changed even when the dictionary is
    /// empty.
    /// </summary>
    public void ClearNewMark()
    {
        List<int> listKey = new List<int>(m_dic.Keys);
        for (int i = 0; i < listKey.Count; ++i)
        {
            PQuestStatus status = m_dic[listKey[i]];
            status.isNew = false;
        }
        changed = true;
    }
    #endregion

    #region 기능구현

    /// <summary> 모두 완료시킨다 </summary>
    public void CompleteAll()
    {
        List<PQuest> listQuest = PCsvManager.Inst.csvQuest.list;
        for (int i = 0; i < listQuest.Count; ++i)
        {
            PQuest quest = listQuest[i];
            // Quests at or below the current world-map level are completed; quests at higher
            // levels are skipped.
            if (PWorldMapManager.Inst.Lv < quest.lv) continue;

            PQuestStatus status = Get(quest.seq);
            status.count = quest.count;
            status.isComplete = true;
            // The cache is reset before completeCount is read, so the achievement receives a fresh
            // count after each quest is completed.
            m_nCompleteCache = -1;
            // 업적 갯수 설정
            PAchievementsManager.Inst.UpdateProgress(PAchievementsCsv.E_TYPE.Quest, completeCount);
        }
        changed = true;
    }

    /// <summary> 퀘스트 항목 올리기 </summary>
    public void AddCount(string type, string subType, int addCount = 1)
    {
        List<PQuest> listQuest = PCsvManager.Inst.csvQuest.list;
        for (int i = 0; i < listQuest.Count; ++i)
        {
            PQuest quest = listQuest[i];
            if (PWorldMapManager.Inst.Lv < quest.lv) continue;
            if (!quest.IsEqual(type, subType)) continue;

            PQuestStatus status = Get(quest.seq);
            if (status.isComplete) continue;
            if (status.isRewared) continue;

            // The count is capped at the target; for example, a target of 5 with a count of 4 and
            // addCount 3 gives min(5, 7) = 5, which completes the quest.
            status.count = Mathf.Min(quest.count, status.count + addCount);
            if (quest.count <= status.count)
            {
                status.isComplete = true;
                m_nCompleteCache = -1;
                // 업적 갯수 설정
                PAchievementsManager.Inst.UpdateProgress(PAchievementsCsv.E_TYPE.Quest, completeCount);
            }
            changed = true;
            // Only the first eligible matching quest in CSV order advances; later matching quests
            // are left untouched by this call.
            return;
        }
    }

    #endregion
}
