/*
 * Shows a "!" badge on the booster bag button while any of its battle zone, quest or lab entries
 * needs attention, and opens the bag popup on click. Start asks the three managers for their
 * counts once and logs them. After that, each FixedUpdate reads the isNotiCountShow flags of the
 * three child HUD components. The shared badge is hudBagCount on PWorldMapUIManager.
 */
using UnityEngine;

public class PHudBoosterBag : MonoBehaviour
{
    public GameObject boosterBagPopup;
    #region cb

    int battlezoneNoti;
    int questNoti;
    int labNoti;
    /// <summary>
    /// Markup for the badge text: the label shows a bold "!" instead of a number.
    /// </summary>
    string notiText = "[b]![/b]";
    #endregion

    private void Start()
    {
        // The first decision comes from the managers' own counts, because the child HUD flags may
        // not be set yet during Start.
        if (PBattleZoneManager.Inst.GetNewCount() > 0 || PQuestManager.Inst.GetBadgeCount() > 0 || PLabManager.Inst.GetBadgeCount() >0)
        {
            ShowCount(notiText);
        }

        Debug.Log(string.Format("Battlezone Count = {0}, QuestCounter = {1},  LabCounter = {2}", PBattleZoneManager.Inst.GetNewCount(), PQuestManager.Inst.GetBadgeCount(), PLabManager.Inst.GetBadgeCount()));

    }
    private void FixedUpdate()
    {
        // The children are looked up by full hierarchy path on every fixed step. Renaming or
        // moving any of these objects makes Find return null and breaks this method.
        PHudBattlezone battlezoneCount = GameObject.Find("Panel (BoosterBag)/BoosterBag/Animation/Grid/BattleZone").GetComponent<PHudBattlezone>();
        PHudQuest questCount = GameObject.Find("Panel (BoosterBag)/BoosterBag/Animation/Grid/Quest").GetComponent<PHudQuest>();
        PHudLab labCount = GameObject.Find("Panel (BoosterBag)/BoosterBag/Animation/Grid/Lab").GetComponent<PHudLab>();

        // The badge stays on if at least one child shows its own badge, and is hidden only when
        // all three are clear.
        if (battlezoneCount.isNotiCountShow ||  questCount.isNotiCountShow || labCount.isNotiCountShow)
            ShowCount(notiText);
        else
            PWorldMapUIManager.Inst.hudBagCount.gameObject.SetActive(false);
    }

    #region private

    /// <summary>
    /// The badge is activated before its text is set, so whatever was hidden becomes visible with
    /// the "!" text.
    /// </summary>
    private void ShowCount(string text)
    {
        PWorldMapUIManager.Inst.hudBagCount.gameObject.SetActive(true);
        PWorldMapUIManager.Inst.hudBagCount.SetCount(text);
    }

    #endregion

    #region cb

    public void OnClick()
    {
        boosterBagPopup.GetComponent<PUIPopupBoosterBag>().OnShow();
    }

    #endregion
}
