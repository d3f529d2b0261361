/*
 * Remembers a flag for each tutorial so that each tutorial popup is shown at most once. The keys
 * are either the stage ID alone or the stage ID plus "_" plus a type. An unknown key starts
 * enabled, and the flag is cleared only when a popup is actually returned. All flags are saved as
 * a single string, either to the cloud or to local encrypted prefs, with the same `changed` rule
 * as the other managers.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary> 튜토리얼 </summary>
public class PTutorialManager : GSingletonMono<PTutorialManager>
{
    /// <summary>
    /// For example, stage 3 uses the key "3", and stage 3 with type "x" uses the key "3_x".
    /// </summary>
    private Dictionary<string, GCryptValue<bool>> m_hashEnable = new Dictionary<string, GCryptValue<bool>>();

    #region 변경된 사항이 있습니까?
    public bool changed { get; set; }
    #endregion

    #region 로드, 세이브	
    /// <summary> 로드 </summary>
    /// <param name="cloud">true=클라우드, false=로컬</param>
    public void Load(bool cloud)
    {
        if (cloud)
        {
            PCommon.String2Dic(m_hashEnable, GSingletonMono<VELROBEXCloudServiceManager>.Inst.GetString("pvz_tutorial", string.Empty));
            changed = true;
        }
        else
        {
            PCommon.String2Dic(m_hashEnable, GCryptPlayerPrefs.GetString("pvz_tutorial", string.Empty));
            changed = false;
        }
    }

    /// <summary> 세이브 </summary>
    /// <param name="cloud">true=클라우드, false=로컬</param>
    public bool Save(bool cloud)
    {
        if (cloud)
        {
            GSingletonMono<VELROBEXCloudServiceManager>.Inst.SetString("pvz_tutorial", PCommon.Dic2String(m_hashEnable));
        }
        else
        {
            if (!changed) return false;
            GCryptPlayerPrefs.SetString("pvz_tutorial", PCommon.Dic2String(m_hashEnable));
            changed = false;
        }
        return true;
    }
    #endregion

    #region 스테이지 튜토리얼 팝업 생성
    public PUIPopupTutorial Show(int stageID)
    {
        string key = stageID.ToString();

        GCryptValue<bool> enable = null;
        if (!m_hashEnable.TryGetValue(key, out enable))
        {
            enable = new GCryptValue<bool>(true);
            // Adding a new enabled key does not set changed; only clearing a flag does.
            m_hashEnable.Add(key, enable);
        }

        if (enable.value)
        {
            PUIPopupTutorial popup = PUIManager.Inst.GetPopupTutorial(stageID);
            if (null != popup)
            {
                // The flag is cleared only when a popup exists, so a stage without a popup keeps
                // the flag and is checked again next time.
                enable.value = false;
                changed = true;
                return popup;
            }
        }
        return null;
    }
    #endregion

    #region 튜토리얼 팝업 생성
    public PUIPopupTutorial Show(int stageID, string type)
    {
        string key = stageID.ToString() + "_" + type;

        GCryptValue<bool> enable = null;
        if (!m_hashEnable.TryGetValue(key, out enable))
        {
            enable = new GCryptValue<bool>(true);
            m_hashEnable.Add(key, enable);
        }

        if (enable.value)
        {
            int nowID = PWorldMapManager.Inst.GetStageID(PWorldMapManager.Inst.nowStageIndex);
            // A stage beyond the current one returns null without clearing the flag; for example,
            // stageID 12 while at stage 10 leaves the tutorial pending.
            if (stageID > nowID) return null;
            PUIPopupTutorial popup = PWorldMapUIManager.Inst.GetPopupTutorial(stageID, type);
            if (null != popup)
            {
                enable.value = false;
                changed = true;
                return popup;
            }
        }
        return null;
    }
    #endregion

    #region Log
    /// <summary>
    /// Writes the label, then one "key=value" line for each stored flag.
    /// </summary>
    private void Log(string name)
    {
        Debug.Log(name);
        foreach (KeyValuePair<string, GCryptValue<bool>> kvp in m_hashEnable)
            Debug.Log(string.Format("{0}={1}", kvp.Key, kvp.Value.value));
    }
    #endregion
}
