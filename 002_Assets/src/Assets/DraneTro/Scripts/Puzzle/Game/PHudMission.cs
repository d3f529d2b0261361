using UnityEngine;
using System;
public class PHudMission : PUIBase {
	public GameObject[] holder;
	public UILabel[] lbCount;
	GameObject[] sprMissions = new GameObject[3];
	GameObject[] sprCheck = new GameObject[3];
	bool[] missionComplete = new bool[3];
	int tmpCnt = 3;

	public void Init()
	{
		Destory();
		for (int pos = 0; pos < 3; pos++)
		{
			if (GSingletonMono<PBlockManager>.Inst.map.missionType[pos] == EMission.NONE)
			{
				lbCount[pos].enabled = false;
				missionComplete[pos] = true;
				sprMissions[pos] = null;
				sprCheck[pos] = null;
			}
			else if (Make(pos, GSingletonMono<PBlockManager>.Inst.map.missionType[pos]))
			{
				lbCount[pos].enabled = true;
				lbCount[pos].text = GSingletonMono<PBlockManager>.Inst.map.missionCnt[pos].ToString();
				missionComplete[pos] = false;
			}
		}	
	}

	public bool isClearAll()
	{
		for (int i = 0; i < 3; i++)
		{
			if (missionComplete[i] == false)
				return false;
		}
		return true;
	}

	public void Destory()
	{
		for (int i = 0; i < 3; i++) {
			if (null != sprMissions [i])
				GSingletonMono<GPoolManager>.Inst.Delete (sprMissions [i]);
			sprMissions [i] = null;

			if (null != sprCheck [i])
				GSingletonMono<GPoolManager>.Inst.Delete (sprCheck [i]);
			sprCheck [i] = null;

			missionComplete [i] = false;
		}
	}

	/// <summary>
	/// 변경해진것 있으면 이곳에 적용이랑 프리팹폴더에 파일이름 수정.("[Assets/Resources/Prefabs/Mission Icon]")
	/// </summary>
	/// <returns>The mission prefab name.</returns>
	/// <param name="mission">Mission.</param>
	public static string GetMissionPrefabName(EMission mission)
	{
		string retValue = string.Empty;

		switch (mission)
		{
		case EMission.PET1:
		case EMission.PET2:
		case EMission.PET3:
		case EMission.PET4:
		case EMission.PET5:
		case EMission.PET6:
			retValue = string.Format("Prefabs/Mission Icon/Mission-{0}", (int)mission - (int)EMission.PET1 + 1);
			break;
		case EMission.ICE:
			retValue = "Prefabs/Mission Icon/Mission-Object (Ice)";
			break;
		case EMission.SHIELD:
			retValue = "Prefabs/Mission Icon/Mission-S_Pet (Shield)";
			break;
		case EMission.ARROW:
			retValue = "Prefabs/Mission Icon/Mission-S_Pet (Arrow)";
			break;
		case EMission.ROCKET_PET_H1:
		case EMission.ROCKET_PET_H2:
		case EMission.ROCKET_PET_H3:
		case EMission.ROCKET_PET_H4:
		case EMission.ROCKET_PET_H5:
		case EMission.ROCKET_PET_H6:
			retValue = string.Format("Prefabs/Mission Icon/Mission-{0}-Hor", (int)mission - (int)EMission.ROCKET_PET_H1 + 1);
			break;
		case EMission.ROCKET_PET_V1:
		case EMission.ROCKET_PET_V2:
		case EMission.ROCKET_PET_V3:
		case EMission.ROCKET_PET_V4:
		case EMission.ROCKET_PET_V5:
		case EMission.ROCKET_PET_V6:
			retValue = string.Format("Prefabs/Mission Icon/Mission-{0}-Ver", (int)mission - (int)EMission.ROCKET_PET_V1 + 1);
			break;
		case EMission.BOMB_PET1:
		case EMission.BOMB_PET2:
		case EMission.BOMB_PET3:
		case EMission.BOMB_PET4:
		case EMission.BOMB_PET5:
		case EMission.BOMB_PET6:
			retValue = string.Format("Prefabs/Mission Icon/Mission-{0}-Bomb", (int)mission - (int)EMission.BOMB_PET1 + 1);
			break;
		case EMission.ZOMBIE:
			retValue = "Prefabs/Mission Icon/Mission-Object (Zombie)";
			break;
		case EMission.ZOMBIE1:
		case EMission.ZOMBIE2:
		case EMission.ZOMBIE3:
			retValue = string.Format("Prefabs/Mission Icon/Mission-Object (Zombie)-{0}", (int)mission - (int)EMission.ZOMBIE1 + 1);
			break;
		case EMission.BOARD:
			retValue = "Prefabs/Mission Icon/Mission-Object (Board)";
			break;
		case EMission.BOX:
			retValue = "Prefabs/Mission Icon/Mission-Object (Box)";
			break;
		case EMission.BOX2:
			retValue = "Prefabs/Mission Icon/Mission-Object (Box) 2Step";
			break;
		case EMission.GRILL:
			retValue = "Prefabs/Mission Icon/Mission-Object (Grill)";
			break;
		case EMission.BUBBLE:
			retValue = "Prefabs/Mission Icon/Mission-Object (Bubble)";
			break;
		case EMission.VACCINE:
			retValue = "Prefabs/Mission Icon/Mission-Object (Vaccine)";
			break;
		case EMission.SEED:
			retValue = "Prefabs/Mission Icon/Mission-Object (Seed)";
			break;
		case EMission.VIRUS:
			retValue = "Prefabs/Mission Icon/Mission-Object (Virus)";
			break;
		}

		return retValue;
	}

	bool Make(int pos, EMission mission)
	{
		var prefab = GetMissionPrefabName(mission);
		if (string.IsNullOrEmpty(prefab))
		{
			return false;
		}

		GameObject go = GSingletonMono<GPoolManager>.Inst.Add(prefab, holder[pos].transform);
		if (null == go)
		{
			Debug.LogError(string.Format("PHudMission:Make() pos={0},type={1} not found prefab", pos, mission));
			return false;
		}

		Transform tm = go.transform;
		tm.parent = holder[pos].transform;
		tm.localPosition = Vector3.zero;
		tm.localScale = Vector3.one;
		go.SetActive(true);
		sprMissions [pos] = go;
		return true;
	}

	public void Complete(int pos, int missionRemainCnt)
	{
		lbCount [pos].text = missionRemainCnt.ToString();

		if (missionRemainCnt > 0)
			return;

		if (missionComplete [pos])
			return;

		Check (pos);
	}

	void Check(int pos)
	{
		GameObject go = GSingletonMono<GPoolManager>.Inst.Add("Prefabs/Mission Icon/Sprite (MissioinCheck)", holder[pos].transform);
		go.SetActive (true);
		sprCheck [pos] = go;

		lbCount [pos].enabled = false;
		missionComplete [pos] = true;

		GSingletonMono<GSoundManager>.Inst.Add("Sounds/Mission (CompleteCheck)", false);
	}

	void Update()
	{
#if UNITY_EDITOR
		if (Input.GetKeyDown (KeyCode.Alpha6)) {
			Complete (0, --tmpCnt);
		}
#endif
	}


}
