/*
 * Holds one persistent instance that writes the chosen chapter into DataManager's static fields
 * and then loads and starts that chapter's scene. SelectChapter must run before SetStartChapter.
 * It picks the main or branch chapter manager and copies the chapter's zombie level, night flag
 * and target type. SetStartChapter then resets the wait, win and over flags and the kill counters.
 * Its LoadGameScene coroutine clears the shared transform arrays, waits for the day or night scene
 * to load, and shows the game UI and the matching chapter manager. The mission helpers read the
 * current chapter's missions for display text and saved pass state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class CoinChanceClass
{
	public float Chance;
	public int Num;
}

public class AllChapterManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so a later Awake replaces it; DontDestroyOnLoad keeps this object alive across
	/// scene loads.
	/// </summary>
	public static AllChapterManager Self;

	public ChapterManager MainChapterManagerScript;
	public ChapterManager BranchChapterManagerScript;

	public CoinChanceClass[] ZombieCoinChances;
	public CoinChanceClass[] ZombieSuperCoinChances;

	/// <summary>
	/// Kept so LoadGameScene can yield on the scene load until it finishes.
	/// </summary>
	Coroutine LoadCoroutine;

	public GameObject BombPropObj;
	public GameObject BulletPropObj;
	public GameObject GearPropObj;
	public GameObject GunBoxPropObj;
	public GameObject ShieldPropObj;
	public GameObject HPPropObg;

	void Awake ()
	{
		Self = this;
		DontDestroyOnLoad (gameObject);
	}

	public void SelectChapter (ChapterTypeEnum chapterType, int chapterLevel)
	{
		DataManager.CurChapterType = chapterType;
		DataManager.CurChapterLevel = chapterLevel;

		switch (DataManager.CurChapterType)
		{
			case ChapterTypeEnum.Main:
				DataManager.CurChapterManagerScript = MainChapterManagerScript;
				break;
			case ChapterTypeEnum.Branch:
				DataManager.CurChapterManagerScript = BranchChapterManagerScript;
				break;
		}

		// chapterLevel indexes ChapterScripts directly, so it must be within that array's range.
		// If chapterType matches neither case, the previous chapter manager is kept.
		DataManager.CurChapterScript = DataManager.CurChapterManagerScript.ChapterScripts [DataManager.CurChapterLevel];
		DataManager.CurZombieLevel = DataManager.CurChapterScript.ZombiesLevel;
		DataManager.CurIsNight = DataManager.CurChapterScript.IsNight;
		DataManager.CurChapterTargetType = DataManager.CurChapterScript.ChapterTargetType;
	}

	public void SetStartChapter ()
	{
		print ("选择了关卡种类" + DataManager.CurChapterType + "关卡" + DataManager.CurChapterLevel);

		DataManager.Self.IsWaitGame = false;
		DataManager.Self.IsGameWin = false;
		DataManager.Self.IsGameOver = false;

		DataManager.AllZombieNumber = 0;
		DataManager.CurKillNumber = 0;

		StartCoroutine (LoadGameScene ());

	}

	IEnumerator LoadGameScene ()
	{
		UIManager.Self.LoadPanelScript.gameObject.SetActive (true);

		DataManager.Self.ClearArray (DataManager.CameraWithinZombieTFs);
		DataManager.Self.ClearArray (DataManager.DangerRangeWithinZombieTFs);
		DataManager.Self.ClearArray (DataManager.CameraWithinBreakableTFs);
		DataManager.Self.ClearArray (DataManager.AllZombieTFs);

		DataManager.AllZombieNumber = 0;
		DataManager.CameraZombie = 0;

		if (DataManager.CurChapterScript.IsNight)
		{
			// The scene name is built from SceneI and the night flag; for example, SceneI 3 at
			// night gives "Scene3Night".
			LoadCoroutine = StartCoroutine (UIManager.Self.LoadPanelScript.LoadScene ("Scene" + DataManager.CurChapterScript.SceneI + "Night"));
		} else
		{
			LoadCoroutine = StartCoroutine (UIManager.Self.LoadPanelScript.LoadScene ("Scene" + DataManager.CurChapterScript.SceneI + "Day"));
		}
        // Waiting here means the game UI and chapter manager are enabled only once the new scene
        // has loaded.
        yield return LoadCoroutine;

		UIManager.Self.GamePanelObj.SetActive (true);
		UIManager.Self.JoystickObj.SetActive (true);

		switch (DataManager.CurChapterType)
		{
			case ChapterTypeEnum.Main:
				MainChapterManagerScript.gameObject.SetActive (true);
			break;
			case ChapterTypeEnum.Branch:
				BranchChapterManagerScript.gameObject.SetActive (true);
			break;
		}

	}

	/// <summary>
	/// missionI indexes the current chapter's Missions. Mission types not listed return an empty
	/// string.
	/// </summary>
	public string GetMissionString (int missionI)
	{
		switch (DataManager.CurChapterScript.Missions [missionI].MissionType)
		{
			case MissionTypeEnum.HighestComboKillMore:
				return "Max kill is above " + DataManager.CurChapterScript.Missions [missionI].Number;
			case MissionTypeEnum.PlayerHpPercentMore:
				return "Player's life is above " + DataManager.CurChapterScript.Missions [missionI].Number + "%";
			case MissionTypeEnum.KillMore:
				return "Killed number is above " + DataManager.CurChapterScript.Missions [missionI].Number;
			case MissionTypeEnum.TimeLess:
				return "Complete the task in " + DataManager.CurChapterScript.Missions [missionI].Number + " secs";
			case MissionTypeEnum.PlayerHurtLess:
				return "The attack player suffered is less than " + DataManager.CurChapterScript.Missions [missionI].Number;
				
			default:
				return string.Empty;
		}
	}

	public bool CheckIsMissionPass (int missionI)
	{
		switch (DataManager.CurChapterType)
		{
			case ChapterTypeEnum.Main:
				if (DataManager.Self.SaveIsMainChapterMissionPasss [DataManager.CurChapterLevel, missionI])
				{
					return true;
				} else
				{
					return false;
				}
			case ChapterTypeEnum.Branch:
				// Branch pass flags are indexed by mission only, while main ones are indexed by
				// level and mission.
				if (DataManager.Self.IsBranchChapterMissionPasss [missionI])
				{
					return true;
				} else
				{
					return false;
				}
			default:
				print ("没有找到任务信息");
				return false;
		}
	}
}
