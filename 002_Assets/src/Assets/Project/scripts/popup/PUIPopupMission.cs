/*
 * Plays the mission intro. Create counts the map's missions, places a pooled prefab and a count
 * label in each slot of the matching layout, then shows the popup. When the child animation ends,
 * OnEndAnimation returns the prefabs to the pool and hides it.
 */
using UnityEngine;

public class PUIPopupMission : PUIBase
{
	private GameObject[] sprMissions;
	private PAnimationEvent aniEvent;

	public override void Awake()
	{
		base.Awake();
		aniEvent = GetComponentInChildren<PAnimationEvent>();
		// Needs a PAnimationEvent child, whose end callback drives the cleanup.
		aniEvent.cbEnd = OnEndAnimation;
	}

	public void OnEndAnimation()
	{
		for (int i = 0; i < sprMissions.Length; i++)
		{
			if (null != sprMissions[i])
				GSingletonMono<GPoolManager>.Inst.Delete(sprMissions[i]);
		}
		gameObject.SetActive(false);
	}

	public void Create()
	{
		// 미션타입 생성
		EMission[] missionType = GSingletonMono<PBlockManager>.Inst.map.missionType;
		int[] missionCnt = GSingletonMono<PBlockManager>.Inst.map.missionCnt;

		int count = 0;
		// Missions end at the first E_NONE; for example, {A, B, E_NONE, C} gives a count of 2, and
		// C is ignored.
		for (int i = 0; i < missionType.Length; i++)
		{
			if (missionType[i] == EMission.E_NONE)
				break;
			++count;
		}

		// The layout depends on count; with two missions, the icon holders are found at paths
		// ending in Mission-2/MissionIcon-2-0 and MissionIcon-2-1.
		string proKeyIcon = string.Format("Animation/Mission Location/Mission-{0}/MissionIcon-{0}-", count);
		string proKeyName = string.Format("Animation/Mission Location/Mission-{0}/Label (Mission)-{0}-", count);
		sprMissions = new GameObject[count];
		gameObject.SetActive(true);
		for (int i = 0; i < count; i++)
		{
			string key = string.Format("{0}{1}", proKeyIcon, i);
			Transform holder = GameObject.Find(key).transform;
			
			// The label is set only when a prefab was placed; otherwise the slot stays null and
			// OnEndAnimation skips it.
			if (this.Make(i, holder, missionType[i]))
			{
				string proKeyCnt = string.Format("{0}{1}", proKeyName, i);
				GameObject goCnt = GameObject.Find(proKeyCnt);
				UILabel lbCnt = goCnt.GetComponent<UILabel>();
				lbCnt.text = missionCnt[i].ToString();
			}
		}
	}

	private bool Make(int pos, Transform holder, EMission mission)
	{
		string name = PHudMission.GetMissionPrefabName(mission);
		if (string.IsNullOrEmpty(name))
			return false;
		GameObject go = GSingletonMono<GPoolManager>.Inst.Add(name, holder);
		if (null == go)
		{
			Debug.LogError(string.Format("PUIPopupMission:Make() pos={0},type={1} not found prefab", pos, mission));
			return false;
		}
		Transform tm = go.transform;
		tm.parent = holder;
		tm.localPosition = Vector3.zero;
		tm.localScale = Vector3.one;
		go.SetActive(true);
		sprMissions[pos] = go;

		return true;
	}
}
