/*
 * Registers each game data table with a shared CSV manager under its resource path when the
 * singleton wakes, and hands the tables out through getters. Every getter calls Load on the
 * manager for its table before returning it, so callers reach the tables only through these
 * properties. The quest table's path depends on the current localization language.
 */
using UnityEngine;

// csv tools
public class PCsvManager : GSingletonMono<PCsvManager> {
	/// <summary>
	/// Holds the registrations made in Awake; the typed fields below are the table objects it loads
	/// into.
	/// </summary>
	GCSVManager m_csvMgr = new GCSVManager();

	PRouletteCsv m_csvRoulette = new PRouletteCsv();
	PLabCsv m_csvLab = new PLabCsv();
	PDailyGiftCsv m_csvDailyGift = new PDailyGiftCsv();
	PQuestCsv m_csvQuest = new PQuestCsv();
	PBattleZoneMessageCsv m_csvBattlezoneMsg = new PBattleZoneMessageCsv();
	PBattleZoneCsv m_csvBattlezone = new PBattleZoneCsv();
	PBoosterCsv m_csvBooster = new PBoosterCsv();
	PRewardLevelCsv m_csvRewardLevel = new PRewardLevelCsv();
	PAchievementsCsv m_csvAchievements = new PAchievementsCsv();

	public GCSVManager csv { get { return m_csvMgr; } }
	/// <summary>
	/// PLabManager.Awake reads csvLab, so the registration in this Awake has to happen before that
	/// call.
	/// </summary>
	public PRouletteCsv csvRoulette { get { m_csvMgr.Load(m_csvRoulette); return m_csvRoulette; } }
	public PLabCsv csvLab { get { m_csvMgr.Load(m_csvLab); return m_csvLab; } }
	public PDailyGiftCsv csvDailyGift { get { m_csvMgr.Load(m_csvDailyGift); return m_csvDailyGift; } }
	public PQuestCsv csvQuest { get { m_csvMgr.Load(m_csvQuest); return m_csvQuest; } }
	public PBattleZoneMessageCsv csvBattlezoneMsg { get { m_csvMgr.Load(m_csvBattlezoneMsg); return m_csvBattlezoneMsg; } }
	public PBattleZoneCsv csvBattlezone { get { m_csvMgr.Load(m_csvBattlezone); return m_csvBattlezone; } }
	public PBoosterCsv csvBooster { get { m_csvMgr.Load(m_csvBooster); return m_csvBooster; } }
	public PRewardLevelCsv csvRewardLevel { get { m_csvMgr.Load(m_csvRewardLevel); return m_csvRewardLevel; } }
	public PAchievementsCsv csvAchievements { get { m_csvMgr.Load(m_csvAchievements); return m_csvAchievements; } }

	public override void Awake() {
		base.Awake();
		m_csvMgr.Add(m_csvRoulette, "Csv/Roulette");
		m_csvMgr.Add(m_csvLab, "Csv/Lab");
		m_csvMgr.Add(m_csvDailyGift, "Csv/DailyGift");
		// Picks the quest file by language name, e.g. "Japanese" gives "Csv/Quest_JP", while any
		// unlisted language such as "French" falls to "Csv/Quest_EN".
		switch(Localization.language) {
			case "Korean":	{ m_csvMgr.Add(m_csvQuest, "Csv/Quest"); } break;
			case "Japanese": { m_csvMgr.Add(m_csvQuest, "Csv/Quest_JP"); } break; 
			case "Chinese": { m_csvMgr.Add(m_csvQuest, "Csv/Quest_CN"); } break; 
			case "Portuguese": { m_csvMgr.Add(m_csvQuest, "Csv/Quest_BR"); } break; 
			case "Thai": { m_csvMgr.Add(m_csvQuest, "Csv/Quest_THAI"); } break; 
			default : { m_csvMgr.Add(m_csvQuest, "Csv/Quest_EN"); } break;
		}				
		m_csvMgr.Add(m_csvBattlezoneMsg, "Csv/BattlezoneMessage");
		m_csvMgr.Add(m_csvBattlezone, "Csv/Battlezone");
		m_csvMgr.Add(m_csvBooster, "Csv/Booster");
		m_csvMgr.Add(m_csvRewardLevel, "Csv/RewardLevel");
		m_csvMgr.Add(csvAchievements, "Csv/Achievements");
	}
}
