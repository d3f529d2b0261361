/// <summary>
/// Reports progress for every achievement of one type, but only when the game-services manager is
/// authenticated. Each listed achievement whose target the given value reaches is reported, unless
/// the service already shows it at 100 percent.
/// </summary>
public class PAchievementsManager : GSingletonMono<PAchievementsManager> {
	//==============================================================
	public void UpdateProgress(PAchievementsCsv.E_TYPE type, int value) {
		if (!GSingletonMono<VELROBEXGameServicesManager>.Inst.authenticated) {
			return;
		}

		var list = GSingletonMono<PCsvManager>.Inst.csvAchievements.GetData(type);
		for (int i = 0; i < list.Count; ++i) {
			var vbAchievement = GSingletonMono<VELROBEXGameServicesManager>.Inst.FindAchievement(list[i].strGlobalID);
			// An achievement the service cannot find is not skipped and still goes on to the
			// target check.
			if (null != vbAchievement
			 && UnityEngine.Mathf.Approximately((float)vbAchievement.PercentageCompleted, 100f)) {
				continue;
			}

			// Example: nTarget 10 with value 12 reports, while value 9 reports nothing.
			if (list[i].nTarget <= value) {
				GSingletonMono<VELROBEXGameServicesManager>.Inst.ReportProgressWithGlobalID ( list[i].strGlobalID, 1, null );
			}
		}
	}
}
