/*
 * A single persistent component holds game-wide state. Static fields carry the current chapter,
 * kill counts, raycast layer masks and per-frame time values. Instance fields carry player
 * progress, coins and owned weapons, which are loaded from and written back to PlayerPrefs. Awake
 * builds the layer masks and the branch save objects, Start then loads the saved data into them,
 * and Update copies the frame's delta times into statics each frame. Other scripts reach the
 * instance through the static Self and also use its coin and audio helpers.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null until a DataManager has woken; a second DataManager waking would
    /// overwrite it.
    /// </summary>
    public static DataManager Self;
    public Transform PlayerTF;
    public Transform ProtegeTF;

    public GameObject CoinObj;

    public static ChapterManager CurChapterManagerScript;
    public static Chapter CurChapterScript;

    public static ChapterTypeEnum CurChapterType;
    public static int CurSaveBranchCapterI;
    public int[] BeatArmGainWithSaveMainCapter;
    public static int CurChapterLevel;

    public static int CurZombieLevel;

    public static bool CurIsNight;
    public static ChapterTargetTypeEnum CurChapterTargetType;

    [System.NonSerialized]
    public bool IsWaitGame;
    [System.NonSerialized]
    public bool IsGameWin;
    [System.NonSerialized]
    public bool IsGameOver;

    /// <summary>
    /// ObscuredInt converts implicitly to and from int, which is how these fields are passed
    /// straight to PlayerPrefs.SetInt and assigned from GetInt. NonSerialized keeps scene data from
    /// overriding them, so their values come from the initializers and GetSaveData.
    /// </summary>
    [System.NonSerialized]
    public ObscuredInt SaveMainCapterI;
    public static int PassedMisson;
    [System.NonSerialized]
    public bool[] IsBranchChapterMissionPasss = new bool[3];
    [System.NonSerialized]
    public bool[] IsNewPassMissions = new bool[3];
    public SaveBranchCapterClass[] SaveBranchCapters = new SaveBranchCapterClass[3];
    /// <summary>
    /// Twenty rows by three columns, saved cell by cell under keys built from both indices, so
    /// changing either dimension changes which keys SetSaveData and GetSaveData touch.
    /// </summary>
    public bool[,] SaveIsMainChapterMissionPasss = new bool[20, 3];

    [System.NonSerialized]
    public ObscuredInt SavePlayerLevel;
    [System.NonSerialized]
    public ObscuredInt SavePlayerExp;
    [System.NonSerialized]
    public ObscuredInt SaveCoin;
    public static int Gold;
    [System.NonSerialized]
    public ObscuredInt SaveShieldNum = 3;

    [System.NonSerialized]
    public ObscuredInt SaveEquipGunI;
    [System.NonSerialized]
    public ObscuredInt SaveEquipBeatArmI;
    /// <summary>
    /// Entry 0 is forced true by GetSaveData, so the first gun and first beat arm are always owned
    /// after loading.
    /// </summary>
    [System.NonSerialized]
    public ObscuredBool[] SaveIsGainGuns = new ObscuredBool[9];
    [System.NonSerialized]
    public ObscuredBool[] SaveIsGainBeatArms = new ObscuredBool[4];
    [System.NonSerialized]
    public ObscuredInt[] SaveGunLevels = new ObscuredInt[9];
    [System.NonSerialized]
    public ObscuredInt[] SaveBeatArmLevels = new ObscuredInt[4];

    [System.NonSerialized]
    public bool SaveIsTeachBag;
    [System.NonSerialized]
    public bool SaveIsTeachBag1;
    [System.NonSerialized]
    public bool SaveIsTeachSelectCapter;
    [System.NonSerialized]
    public bool SaveIsTeachViolent;

    //Ray Layer
    public static int PlayerBullentLayerMask;
    public static int ZombieBullentLayerMask;
    public static int ZombiePathfindLayerMask;
    public static int ZombieBossPathfindLayerMask;
    public static int ProtegePathfindLayerMask;
    public static int AttackLayerMask;


    public static float CheckAttackMaskY = 1.1f;
    public static int CurKillNumber;
    public static int AllZombieNumber;

    public static int CameraZombie;
    /// <summary>
    /// Fixed capacities of 30, 30, 15 and 30 slots; ClearArray empties them without changing their
    /// length.
    /// </summary>
    public static Transform[] CameraWithinZombieTFs = new Transform[30];
    public static Transform[] DangerRangeWithinZombieTFs = new Transform[30];
    public static Transform[] CameraWithinBreakableTFs = new Transform[15];
    public static Transform[] AllZombieTFs = new Transform[30];

    public static float DeltaTime;
    public static float UnscaledDeltaTime;
    public static bool IsDeltaTimeZero;
    public static bool IsGamePause;
    [System.NonSerialized]
    public bool IsTeachGame = true;

    public static Color ColorOriginal = new Color(0.59f, 0.59f, 0.59f);
    public static Color ColorRed = new Color(0.78f, 0f, 0f);
    public GameObject CriticalTextObj;

    public AudioClip DayBgAudioClip;
    public AudioClip NightBgAudioClip;
    public AudioClip NormalBgAudioClip;
    public AudioClip BossBgAudioClip;
    public AudioClip ZombieNormalDeadAudioClip;
    public AudioClip WarnAudioClip;
    [System.NonSerialized]
    public bool IsBgAS = true;
    [System.NonSerialized]
    public bool IsEffectAS = true;
    public AudioSource EffectAudioSource;
    public AudioSource BgAudioSource;

    /// <summary>
    /// Cached from the background source's starting volume so SetBgASVolume can treat its argument
    /// as a fraction of it.
    /// </summary>
    private float MaxBgASVolume;

    void Awake()
    {
        Self = this;
        // Keeps this object, and with it the static state and audio sources, alive across scene
        // loads.
        DontDestroyOnLoad(gameObject);
        // Must be read before any SetBgASVolume call changes the source's volume, or the scaling
        // base would be lost.
        MaxBgASVolume = BgAudioSource.volume;

        // Adding the shifted bits gives the same mask as OR-ing them only while every named layer
        // is distinct. For example, with Zombie, Scene and Breakable on layers 8, 9 and 10, the
        // mask is 256 + 512 + 1024 = 1792.
        PlayerBullentLayerMask = (1 << LayerMask.NameToLayer("Zombie")) + (1 << LayerMask.NameToLayer("Scene")) + (1 << LayerMask.NameToLayer("Breakable"));
        ZombieBullentLayerMask = (1 << LayerMask.NameToLayer("Player")) + (1 << LayerMask.NameToLayer("Protege")) + (1 << LayerMask.NameToLayer("Scene")) + (1 << LayerMask.NameToLayer("Breakable"));
        ZombiePathfindLayerMask = (1 << LayerMask.NameToLayer("Player")) + (1 << LayerMask.NameToLayer("Protege")) + (1 << LayerMask.NameToLayer("Zombie")) + (1 << LayerMask.NameToLayer("Scene")) + (1 << LayerMask.NameToLayer("Breakable"));
        ZombieBossPathfindLayerMask = (1 << LayerMask.NameToLayer("Player")) + (1 << LayerMask.NameToLayer("Protege")) + (1 << LayerMask.NameToLayer("Scene")) + (1 << LayerMask.NameToLayer("Breakable"));
        ProtegePathfindLayerMask= (1 << LayerMask.NameToLayer("Player")) + (1 << LayerMask.NameToLayer("Zombie")) + (1 << LayerMask.NameToLayer("Scene")) + (1 << LayerMask.NameToLayer("Breakable"));
        AttackLayerMask = 1 << LayerMask.NameToLayer("Scene");

        // Each entry is replaced with a fresh instance here, before Start calls GetSaveData, which
        // writes PointI and LevelI into these objects.
        for (int i = 0; i < SaveBranchCapters.Length; i++)
        {
            SaveBranchCapters[i] = new SaveBranchCapterClass();
        }
    }

    /// <summary>
    /// Loading in Start rather than Awake relies on Awake having already created the
    /// SaveBranchCapters entries.
    /// </summary>
    private void Start()
    {
        GetSaveData();
    }

    void Update()
    {
        // Cached in statics so other scripts can read one shared value per frame.
        DeltaTime = Time.deltaTime;
        UnscaledDeltaTime = Time.unscaledDeltaTime;
        // Time.deltaTime is 0 while Time.timeScale is 0, so this flag reads true during such
        // frames.
        if(DeltaTime == 0)
        {
            IsDeltaTimeZero = true;
        }
        else
        {
            IsDeltaTimeZero = false;
        }
    }

    /// <summary>
    /// Sets every slot to null and keeps the array's length, so a fixed-size array can be refilled
    /// from index 0.
    /// </summary>
    public void ClearArray(Transform[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = null;
        }
    }

    /// <summary>
    /// Writes every saved field to PlayerPrefs, with bools stored as 1 or 0. Key names must match
    /// those used in GetSaveData exactly.
    /// </summary>
    public void SetSaveData()
    {

        PlayerPrefs.SetInt("SaveMainCapterI", SaveMainCapterI);

        for (int i = 0; i < SaveBranchCapters.Length; i++)
        {
            PlayerPrefs.SetInt("SaveBranchCapterIPointI" + i, SaveBranchCapters[i].PointI);
            PlayerPrefs.SetInt("SaveBranchCapterILevelI" + i, SaveBranchCapters[i].LevelI);
        }
        // Keys join both indices; for example row 3, column 1 becomes
        // SaveIsMainChapterMissionPasssI3J1.
        for (int i = 0; i < SaveIsMainChapterMissionPasss.GetLength(0); i++)
        {
            for (int j = 0; j < SaveIsMainChapterMissionPasss.GetLength(1); j++)
            {
                if(SaveIsMainChapterMissionPasss[i,j])
                {
                    PlayerPrefs.SetInt("SaveIsMainChapterMissionPasssI" + i + "J" + j, 1);
                }
                else
                {
                    PlayerPrefs.SetInt("SaveIsMainChapterMissionPasssI" + i + "J" + j, 0);
                }
            }
        }

        PlayerPrefs.SetInt("SavePlayerLevel", SavePlayerLevel);
        PlayerPrefs.SetInt("SavePlayerExp", SavePlayerExp);
        PlayerPrefs.SetInt("SaveCoin", SaveCoin);
        PlayerPrefs.SetInt("SaveShieldNum", SaveShieldNum);

        // Gun ownership is stored under SaveIsBuyGunI plus the index, which is the key GetSaveData
        // reads back. Entry 0 is written too, even though GetSaveData does not read it.
        for (int i = 0; i < SaveIsGainGuns.Length; i++)
        {
            if(SaveIsGainGuns[i])
            {
                PlayerPrefs.SetInt("SaveIsBuyGunI" + i, 1);
            }
            else
            {
                PlayerPrefs.SetInt("SaveIsBuyGunI" + i, 0);

            }
        }

        for (int i = 0; i < SaveIsGainBeatArms.Length; i++)
        {
            if (SaveIsGainBeatArms[i])
            {
                PlayerPrefs.SetInt("SaveIsGainBeatArmI" + i, 1);
            }
            else
            {
                PlayerPrefs.SetInt("SaveIsGainBeatArmI" + i, 0);

            }
        }

        PlayerPrefs.SetInt("SaveEquipGunI", SaveEquipGunI);
        PlayerPrefs.SetInt("SaveEquipBeatArmI", SaveEquipBeatArmI);

        for (int i = 0; i < SaveGunLevels.Length; i++)
        {
            PlayerPrefs.SetInt("SaveGunLevelI" + i, SaveGunLevels[i]);
        }
        for (int i = 0; i < SaveBeatArmLevels.Length; i++)
        {
            PlayerPrefs.SetInt("SaveBeatArmLevelI" + i, SaveBeatArmLevels[i]);
        }

        // Each tutorial flag is stored as 1 or 0 under its own field name.
        if (SaveIsTeachSelectCapter == true)
        {
            PlayerPrefs.SetInt("SaveIsTeachSelectCapter", 1);
        }
        else
        {
            PlayerPrefs.SetInt("SaveIsTeachSelectCapter", 0);
        }
        if (SaveIsTeachBag == true)
        {
            PlayerPrefs.SetInt("SaveIsTeachBag", 1);
        }
        else
        {
            PlayerPrefs.SetInt("SaveIsTeachBag", 0);
        }
        if (SaveIsTeachBag1 == true)
        {
            PlayerPrefs.SetInt("SaveIsTeachBag1", 1);
        }
        else
        {
            PlayerPrefs.SetInt("SaveIsTeachBag1", 0);
        }

        if (SaveIsTeachViolent == true)
        {
            PlayerPrefs.SetInt("SaveIsTeachViolent", 1);
        }
        else
        {
            PlayerPrefs.SetInt("SaveIsTeachViolent", 0);
        }
    }

    /// <summary>
    /// Reads the saved values back into the fields. Most numeric reads pass the field's current
    /// value as the default, so a key that was never written leaves the field unchanged. Bool flags
    /// default to false instead.
    /// </summary>
    public void GetSaveData()
    {

        // On a first run no key exists, so SaveMainCapterI stays at its current value.
        SaveMainCapterI = PlayerPrefs.GetInt("SaveMainCapterI", SaveMainCapterI);

        for (int i = 0; i < SaveBranchCapters.Length; i++)
        {
            SaveBranchCapters[i].PointI = PlayerPrefs.GetInt("SaveBranchCapterIPointI" + i, SaveBranchCapters[i].PointI);
            SaveBranchCapters[i].LevelI = PlayerPrefs.GetInt("SaveBranchCapterILevelI" + i, SaveBranchCapters[i].LevelI);
        }
        for (int i = 0; i < SaveIsMainChapterMissionPasss.GetLength(0); i++)
        {
            for (int j = 0; j < SaveIsMainChapterMissionPasss.GetLength(1); j++)
            {
                // A missing key reads as 0 here, so a mission cell that was never saved loads as
                // false.
                if(PlayerPrefs.GetInt("SaveIsMainChapterMissionPasssI" + i + "J" + j, 0) == 1)
                {
                    SaveIsMainChapterMissionPasss[i, j] = true;
                }
                else
                {
                    SaveIsMainChapterMissionPasss[i, j] = false;
                }
            }
        }

        SavePlayerLevel= PlayerPrefs.GetInt("SavePlayerLevel", SavePlayerLevel);
        SavePlayerExp= PlayerPrefs.GetInt("SavePlayerExp", SavePlayerExp);
        SaveCoin= PlayerPrefs.GetInt("SaveCoin", SaveCoin);
        SaveShieldNum= PlayerPrefs.GetInt("SaveShieldNum", SaveShieldNum);

        // Entry 0 is set without reading PlayerPrefs, and the loop starts at 1, so a stored value
        // for index 0 is ignored.
        SaveIsGainGuns[0] = true;
        for (int i = 1; i < SaveIsGainGuns.Length; i++)
        {
            if(PlayerPrefs.GetInt("SaveIsBuyGunI" + i, 0) == 1)
            {
                SaveIsGainGuns[i] = true;
            }
            else
            {
                SaveIsGainGuns[i] = false;
            }
        }

        SaveIsGainBeatArms[0] = true;
        for (int i = 1; i < SaveIsGainBeatArms.Length; i++)
        {
            if (PlayerPrefs.GetInt("SaveIsGainBeatArmI" + i, 0) == 1)
            {
                SaveIsGainBeatArms[i] = true;
            }
            else
            {
                SaveIsGainBeatArms[i] = false;
            }
        }

        // The equip indices are not checked against the owned arrays; whatever integer was stored
        // is loaded.
        SaveEquipGunI=PlayerPrefs.GetInt("SaveEquipGunI", SaveEquipGunI);
        SaveEquipBeatArmI=PlayerPrefs.GetInt("SaveEquipBeatArmI", SaveEquipBeatArmI);

        for (int i = 0; i < SaveGunLevels.Length; i++)
        {
            SaveGunLevels[i] = PlayerPrefs.GetInt("SaveGunLevelI" + i, SaveGunLevels[i]);
        }

        for (int i = 0; i < SaveBeatArmLevels.Length; i++)
        {
            SaveBeatArmLevels[i] = PlayerPrefs.GetInt("SaveBeatArmLevelI" + i, SaveBeatArmLevels[i]);
        }

        if (PlayerPrefs.GetInt("SaveIsTeachSelectCapter", 0) == 1)
        {
            SaveIsTeachSelectCapter = true;
        }
        else
        {
            SaveIsTeachSelectCapter = false;
        }

        if (PlayerPrefs.GetInt("SaveIsTeachBag", 0) == 1)
        {
            SaveIsTeachBag = true;
        }
        else
        {
            SaveIsTeachBag = false;
        }

        if (PlayerPrefs.GetInt("SaveIsTeachBag1", 0) == 1)
        {
            SaveIsTeachBag1 = true;
        }
        else
        {
            SaveIsTeachBag1 = false;
        }

        if (PlayerPrefs.GetInt("SaveIsTeachViolent", 0) == 1)
        {
            SaveIsTeachViolent = true;
        }
        else
        {
            SaveIsTeachViolent = false;
        }
    }

    /// <summary>
    /// Deducts only when the balance covers the cost. With SaveCoin at 100, a cost of 30 leaves 70
    /// and returns true, while a cost of 150 returns false and leaves 100. Nothing is written to
    /// PlayerPrefs until SetSaveData runs.
    /// </summary>
    public bool SetUseCoin(int useNum)
    {
        if(SaveCoin >= useNum)
        {
            SaveCoin-= useNum;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns how many more coins are needed. With SaveCoin at 100 and a cost of 150 it returns
    /// 50; when the balance already covers the cost, the result is zero or negative.
    /// </summary>
    public int GetLackCoinNum(int useNum)
    {
        return useNum - SaveCoin;
    }

    /// <summary>
    /// PlayOneShot layers the clip over any sound already playing and does not change the source's
    /// assigned clip.
    /// </summary>
    public void SetPlayEffectAC(AudioClip theAudioClip)
    {
        EffectAudioSource.PlayOneShot(theAudioClip);
    }
    public void SetPlayEffectAC(AudioClip theAudioClip,float volume)
    {
        EffectAudioSource.PlayOneShot(theAudioClip,volume);
    }


    /// <summary>
    /// Replaces the background clip and starts it from the beginning.
    /// </summary>
    public void SetPlayBgAC(AudioClip theAudioClip)
    {
        BgAudioSource.clip = theAudioClip;
        BgAudioSource.Play();
    }

    /// <summary>
    /// Replays the clip already assigned, starting from the beginning.
    /// </summary>
    public void SetPlayBgAC()
    {
        BgAudioSource.Play();
    }
    public void SetStopBgAC()
    {
        BgAudioSource.Stop();
    }

    /// <summary>
    /// Scales the argument by the cached starting volume. For example, a start volume of 0.8 and an
    /// argument of 0.5 give a volume of 0.4.
    /// </summary>
    public void SetBgASVolume(float volume)
    {
        volume = volume * MaxBgASVolume;
        BgAudioSource.volume = volume;
    }
    /// <summary>
    /// Unlike the background setter, this applies the value directly without scaling.
    /// </summary>
    public void SetEffectASVolume(float volume)
    {
        EffectAudioSource.volume = volume;
    }
}
