/*
 * Runs one level from its Chapter settings. It spawns zombie waves, drops weighted pickups at
 * random intervals and checks the level target. On a win, it updates save data and shows the win
 * panel. OnEnable reads DataManager.CurChapterLevel, collects spawn, pickup and win points from
 * scene children, spawns the player (and the protege in Protect levels) and resets the timers that
 * Update then counts down. Each frame, Update runs the wave countdown, then CheckGameWin, then the
 * pickup countdown. On a win, the component deactivates its own object, which stops these updates.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChapterManager : MonoBehaviour {

    public Chapter[] ChapterScripts;
    private Transform WavePointsTF;//出生点父
    private Transform WinPointsTF;//胜利点父
    private Transform PropPointsTF;//掉落数父

    /// <summary>
    /// Index into ChapterScripts, taken from DataManager.CurChapterLevel on enable.
    /// </summary>
    private int Level;
    /// <summary>
    /// Seconds until the next wave. It starts at FirstWaitTime and is then reset to each wave's
    /// NextTime.
    /// </summary>
    private float WaitTime;
	[System.NonSerialized]
    public int ZombieWaveI;
    /// <summary>
    /// False until the first countdown reaches zero. After that, the wave logic runs every frame.
    /// </summary>
    private bool IsFirstWaitOver = false;
	
    [System.NonSerialized]
    public float CurTime;
    private bool IsSetWinPoint = false;

    /// <summary>
    /// Time.time when the level was enabled, used by the TimeLess mission.
    /// </summary>
    private float StartTime;

    //出僵尸用到
    private List<Transform> WavePointTFs = new List<Transform>();//生成点
    /// <summary>
    /// Rebuilt before each wave by FindNearWavePoint.
    /// </summary>
    private List<Transform> NearWavePointTFs = new List<Transform>();//近处生成点
    private Zombie TempZombie;
    private GameObject ZombieBossObj;
    private Transform CurWavePointTF;

    private List<Transform> WinPointTFs = new List<Transform>();//胜利点
    //掉宝箱用到
    private List<Transform> PropPointTFs = new List<Transform>();
    private float TempPropTime;
	[System.NonSerialized]
    public int AllPropWeight;
	
	
	private void OnEnable () {
        if (DataManager.CurIsNight)
        {
            DataManager.Self.SetPlayBgAC(DataManager.Self.NightBgAudioClip);
        }
        else
        {
            DataManager.Self.SetPlayBgAC(DataManager.Self.DayBgAudioClip);
        }
        this.StartTime = Time.time;
        this.Level = DataManager.CurChapterLevel;
        this.WaitTime = this.ChapterScripts[this.Level].FirstWaitTime;
        this.ZombieWaveI = 0;
        this.WavePointsTF = GameObject.Find("WavePoints").transform;
        this.WavePointTFs.Clear();
        for (int i = 0; i < this.WavePointsTF.childCount; i++)
        {
            this.WavePointTFs.Add(this.WavePointsTF.GetChild(i));
        }

        this.PropPointsTF = GameObject.Find("PropPoints").transform;
        this.PropPointTFs.Clear();
        for (int i = 0; i < this.PropPointsTF.childCount; i++)
        {
            this.PropPointTFs.Add(this.PropPointsTF.GetChild(i));
        }

        this.IsFirstWaitOver = false;
        this.CurTime = 0;
        this.IsSetWinPoint = false;

        Instantiate(DataManager.Self.PlayerTF);
        Player.ThisTF.position = GameObject.Find("PlayerStartPoint").transform.position;
        
        // Only Protect levels look up WinPoints and spawn a protege, so in other levels
        // WinPointTFs stays empty.
        if (this.ChapterScripts[this.Level].ChapterTargetType == ChapterTargetTypeEnum.Protect)
        {
            this.WinPointsTF = GameObject.Find("WinPoints").transform;
            this.WinPointTFs.Clear();
            for (int i = 0; i < this.WinPointsTF.childCount; i++)
            {
                this.WinPointTFs.Add(this.WinPointsTF.GetChild(i));
            }
            Instantiate(DataManager.Self.ProtegeTF);
            Protege.ThisTF.position = GameObject.Find("ProtegeStartPoint").transform.position;
        }
        // The first pickup delay is drawn between PropMinTime and PropMaxTime, like every later
        // delay.
        this.TempPropTime = Random.Range(this.ChapterScripts[this.Level].PropMinTime, this.ChapterScripts[this.Level].PropMaxTime);
        // Sum of all pickup weights; SetProp draws in [0, sum), so a zero sum spawns no pickup.
        this.AllPropWeight = this.ChapterScripts[this.Level].PropWeight.Bomb
                    + this.ChapterScripts[this.Level].PropWeight.Bullet
                    + this.ChapterScripts[this.Level].PropWeight.Gear
                    + this.ChapterScripts[this.Level].PropWeight.GunBox
                    + this.ChapterScripts[this.Level].PropWeight.HP
                    + this.ChapterScripts[this.Level].PropWeight.Shield;
	}
	
	void Start () {
	    
	}
	
	void Update () {
        // WaitTime keeps falling below zero while the zombie cap holds a wave back, so the wave
        // spawns on the first frame the count drops under 20.
        this.WaitTime -= DataManager.DeltaTime;
        if (!this.IsFirstWaitOver && this.WaitTime <= 0)
        {
            this.IsFirstWaitOver = true;
        }

        if (this.IsFirstWaitOver)
        {
            // A wave spawns only when the countdown has run out and fewer than 20 zombies are
            // counted.
            if (WaitTime <= 0 && DataManager.AllZombieNumber < 20)
            {
                this.FindNearWavePoint();//找到在镜头里的出生点
                // In KillBoss levels, the wave at index LoopPoint - 1 is not spawned as listed.
                // SetZombieBoss spawns its first type as the boss instead.
                if (this.ZombieWaveI != this.ChapterScripts[this.Level].LoopPoint - 1 || this.ChapterScripts[this.Level].ChapterTargetType != ChapterTargetTypeEnum.KillBoss)//没在循环关卡出boss，CurWave不等于循环的开始
                {
                    for (int i = 0; i < this.ChapterScripts[this.Level].ZombieWaves[this.ZombieWaveI].ZombieTypes.Length; i++)
                    {
                        for (int j = 0; j < this.ChapterScripts[this.Level].ZombieWaves[this.ZombieWaveI].ZombieTypes[i].number; j++)
                        {
                            this.CurWavePointTF = this.FindWavePoint();

                            // Each zombie gets a random offset of 0 to WavePointRange (2.5) on x
                            // and z from the chosen point, at y = 0. For example, a point at (10,
                            // 0, 4) gives x in [10, 12.5] and z in [4, 6.5].
                            ObjectBuffer.InstantiateObject(this.ChapterScripts[this.Level].ZombieWaves[this.ZombieWaveI].ZombieTypes[i].Obj, new Vector3(this.CurWavePointTF.position.x + Random.Range(0f, this.ChapterScripts[this.Level].WavePointRange), 0, this.CurWavePointTF.position.z + Random.Range(0f, this.ChapterScripts[this.Level].WavePointRange)), Quaternion.identity);
                            DataManager.AllZombieNumber++;
                        }
                    }
                }
                else
                {
                    StartCoroutine(this.SetZombieBoss());
                }

                // The next countdown comes from the wave just handled, so it is read before the
                // index moves on.
                this.WaitTime = this.ChapterScripts[this.Level].ZombieWaves[this.ZombieWaveI].NextTime;
                this.ZombieWaveI++;
                // After the last wave the index goes back to LoopPoint, so the waves from there to
                // the end repeat. For example, with 6 waves and LoopPoint 3 the order is 0, 1, 2,
                // 3, 4, 5, 3, 4, 5 and so on.
                if (this.ZombieWaveI >= this.ChapterScripts[this.Level].ZombieWaves.Length)
                {
                    this.ZombieWaveI = this.ChapterScripts[this.Level].LoopPoint;//循环波开始
                }

                // If a wave brings the count to 20 or more, every tracked zombie is sent at the
                // player, but only once SaveMainCapterI is 8 or more.
                if (DataManager.AllZombieNumber >= 20 && DataManager.Self.SaveMainCapterI >= 8)
                {
                    this.SetZombieTide();
                }
            }
            else if (DataManager.AllZombieNumber <= 1)
            {
                // When at most one zombie is left between waves, the countdown is cut to zero, so
                // the next wave comes on the following frame.
                this.WaitTime = 0;
            }
        }
        this.CheckGameWin();

        // The pickup timer runs on its own, including during the first wait.
        this.TempPropTime -= DataManager.DeltaTime;
        if (this.TempPropTime <= 0)
        {
            this.SetProp();
            this.TempPropTime = Random.Range(this.ChapterScripts[this.Level].PropMinTime, this.ChapterScripts[this.Level].PropMaxTime);
        }
	}

    /// <summary>
    /// The boss is counted toward AllZombieNumber as soon as the 3-second warning starts, before it
    /// appears.
    /// </summary>
    private IEnumerator SetZombieBoss()
    {
        DataManager.AllZombieNumber++;
        GamePanel.Self.SetBossHint();
        DataManager.Self.SetPlayEffectAC(DataManager.Self.WarnAudioClip);
        DataManager.Self.SetStopBgAC();
        yield return new WaitForSeconds(3);
        this.CurWavePointTF = this.FindWavePoint();

        // The boss uses the first type of wave LoopPoint - 1. It is placed at x in [3, 5.5] and z
        // in [-7, -4.5], a fixed base plus the WavePointRange offset.
        this.ZombieBossObj = ObjectBuffer.InstantiateObject(this.ChapterScripts[this.Level].ZombieWaves[this.ChapterScripts[this.Level].LoopPoint - 1].ZombieTypes[0].Obj, new Vector3(3 + Random.Range(0f, this.ChapterScripts[this.Level].WavePointRange), 0, -7 + Random.Range(0f, this.ChapterScripts[this.Level].WavePointRange)), Quaternion.identity);
        this.ZombieBossObj.GetComponent<Zombie>().IsBoss = true;
        // Gives the boss the game panel's hint-position script.
        this.ZombieBossObj.GetComponent<Zombie>().HintPositionScript = UIManager.Self.GamePanelObj.GetComponent<GamePanel>().BossHintPositionScript;
        GamePanel.Self.ShowBossHp();
        DataManager.Self.SetPlayBgAC(DataManager.Self.BossBgAudioClip);
    }

    private void SetProp()
    {
        // Weighted pick: draw in [0, AllPropWeight), then subtract weights in the order Bomb,
        // Bullet, Gear, GunBox, HP, Shield, and the first to push the value below zero is spawned
        // at a random pickup point. For example, with Bomb 2, Bullet 3 and the rest 0, draws 0 to
        // 1 give a bomb and 2 to 4 give bullets.
        int tempIndex = Random.Range(0, this.AllPropWeight);
        tempIndex -= this.ChapterScripts[this.Level].PropWeight.Bomb;
        if (tempIndex < 0)
        {
            ObjectBuffer.InstantiateObject(AllChapterManager.Self.BombPropObj, this.PropPointTFs[Random.Range(0, this.PropPointTFs.Count)].position, Quaternion.identity);
        }
        else
        {
            tempIndex -= this.ChapterScripts[this.Level].PropWeight.Bullet;
            if (tempIndex < 0)
            {
                ObjectBuffer.InstantiateObject(AllChapterManager.Self.BulletPropObj, this.PropPointTFs[Random.Range(0, this.PropPointTFs.Count)].position, Quaternion.identity);
            }
            else
            {
                tempIndex -= this.ChapterScripts[this.Level].PropWeight.Gear;
                if (tempIndex < 0)
                {
                    ObjectBuffer.InstantiateObject(AllChapterManager.Self.GearPropObj, this.PropPointTFs[Random.Range(0, this.PropPointTFs.Count)].position, Quaternion.identity);
                }

                else
                {
                    tempIndex -= this.ChapterScripts[this.Level].PropWeight.GunBox;
                    if (tempIndex < 0)
                    {
                        ObjectBuffer.InstantiateObject(AllChapterManager.Self.GunBoxPropObj, this.PropPointTFs[Random.Range(0, this.PropPointTFs.Count)].position, Quaternion.identity);
                    }
                    else
                    {
                        tempIndex -= this.ChapterScripts[this.Level].PropWeight.HP;
                        if (tempIndex < 0)
                        {
                            ObjectBuffer.InstantiateObject(AllChapterManager.Self.HPPropObg, this.PropPointTFs[Random.Range(0, this.PropPointTFs.Count)].position, Quaternion.identity);
                        }
                        else
                        {
                            tempIndex -= this.ChapterScripts[this.Level].PropWeight.Shield;
                            if (tempIndex < 0)
                            {
                                ObjectBuffer.InstantiateObject(AllChapterManager.Self.ShieldPropObj, this.PropPointTFs[Random.Range(0, this.PropPointTFs.Count)].position, Quaternion.identity);
                            }
                        }
                    }
                }
            }
        }
    }

    public void PlayerGetRandomGun()
    {
        // The same weighted pick runs over GunWeights, and the chosen index goes to
        // ChangeGunInGame. If all weights are zero, Random.Range(0, 0) returns 0, no index goes
        // below zero, and no gun changes.
        int tempAllWeight = 0;
        for (int i = 0; i < this.ChapterScripts[this.Level].GunWeights.Length; i++)
        {
            tempAllWeight += this.ChapterScripts[this.Level].GunWeights[i];
        }
        int tempIndex = Random.Range(0, tempAllWeight);
        for (int i = 0; i < this.ChapterScripts[this.Level].GunWeights.Length; i++)
        {
            tempIndex -= this.ChapterScripts[this.Level].GunWeights[i];
            if (tempIndex < 0)
            {
                Player.Self.ChangeGunInGame(i, true);
                Player.Self.SetCelebrate();
                break;
            }
        }
    }

    public void CheckGameWin()
    {
        // Survival wins after Nmber seconds, and KillNuber wins when kills reach Nmber. Protect
        // only activates one random win point after WinPointTime and never sets the win flag here.
        switch (this.ChapterScripts[this.Level].ChapterTargetType)
        {
            case ChapterTargetTypeEnum.Survival:
                this.CurTime += DataManager.DeltaTime;
                if (this.CurTime >= this.ChapterScripts[this.Level].Nmber)
                {
                    DataManager.Self.IsGameWin = true;
                }
                break;
            case ChapterTargetTypeEnum.KillNuber:
                if (DataManager.CurKillNumber >= this.ChapterScripts[this.Level].Nmber)
                {
                    DataManager.Self.IsGameWin = true;
                }
                break;
            case ChapterTargetTypeEnum.Protect:
                if (!this.IsSetWinPoint)
                {
                    this.CurTime += DataManager.DeltaTime;
                    if (this.CurTime >= this.ChapterScripts[this.Level].WinPointTime)
                    {
                        this.WinPointTFs[Random.Range(0, this.WinPointTFs.Count)].gameObject.SetActive(true);
                        this.IsSetWinPoint = true;
                    }
                }
                break;
        }
        // A win flag seen while the player is dead does nothing here and stays set.
        if (DataManager.Self.IsGameWin && Player.Self.PlayerStateType != Player.PlayerStateTypeEnum.Dead)//游戏胜利的前一帧死亡了 
        {
            UIManager.Self.GamePanelObj.SetActive(false);
            this.SetGameWinPanel();

            // Deactivating this object stops Update, so the win panel is set up only once.
            this.gameObject.SetActive(false);
        }
    }

    public void SetGameWinPanel()
    {
        if (DataManager.CurChapterType == ChapterTypeEnum.Main)
        {
            // Progress advances only when the level just won is the current furthest one.
            // Replaying an earlier level leaves it unchanged.
            if (DataManager.Self.SaveMainCapterI == DataManager.CurChapterLevel)
            {
                DataManager.Self.SaveMainCapterI++;

                // The coin bonus is given when progress first moves from 0 to 1.
                if (DataManager.Self.SaveMainCapterI == 1)//初始时候的金币
                {
                    DataManager.Self.SaveCoin+=1000;
                }

                // Sets the flag for each entry whose required progress has now been reached and
                // that is not flagged yet.
                for (int i = 0; i < DataManager.Self.BeatArmGainWithSaveMainCapter.Length; i++)
                {
                    if (DataManager.Self.BeatArmGainWithSaveMainCapter[i] <= DataManager.Self.SaveMainCapterI
                        && DataManager.Self.SaveIsGainBeatArms[i] == false)
                    {
                        DataManager.Self.SaveIsGainBeatArms[i] = true;
                    }
                }
            }
        }
        else if (DataManager.CurChapterType == ChapterTypeEnum.Branch)
        {
            // A branch win sets this branch save entry back to -1, -1.
            DataManager.Self.SaveBranchCapters[DataManager.CurSaveBranchCapterI].PointI = -1;
            DataManager.Self.SaveBranchCapters[DataManager.CurSaveBranchCapterI].LevelI = -1;
        }
        // The new-pass flags are cleared first, so only missions passed in this run end up
        // flagged.
        for (int i = 0; i < DataManager.Self.IsNewPassMissions.Length; i++)
        {
            DataManager.Self.IsNewPassMissions[i] = false;
        }
        for (int i = 0; i < this.ChapterScripts[this.Level].Missions.Length; i++)
        {
            switch (this.ChapterScripts[this.Level].Missions[i].MissionType)
            {
                case MissionTypeEnum.HighestComboKillMore:
                    if (Player.Self.HighestComboKill >= this.ChapterScripts[this.Level].Missions[i].Number)
                    {
                        this.SetMissionPassData(i);
                    }
                    break;
                case MissionTypeEnum.PlayerHpPercentMore:
                    // Integer maths: e.g. 149 of 300 gives 49, checked against the mission percent.
                    if (Player.Self.CurHP * 100 / Player.Self.MaxHP >= this.ChapterScripts[this.Level].Missions[i].Number)
                    {
                        this.SetMissionPassData(i);
                    }
                    break;
                case MissionTypeEnum.KillMore:
                    if (DataManager.CurKillNumber >= this.ChapterScripts[this.Level].Missions[i].Number)
                    {
                        this.SetMissionPassData(i);
                    }
                    break;
                case MissionTypeEnum.TimeLess:
                    // Seconds since OnEnable, measured with Time.time and compared against the
                    // mission number.
                    if (Time.time - this.StartTime <= this.ChapterScripts[this.Level].Missions[i].Number)
                    {
                        this.SetMissionPassData(i);
                    }
                    break;
                case MissionTypeEnum.PlayerHurtLess:
                    if (Player.Self.HurtNum <= this.ChapterScripts[this.Level].Missions[i].Number)
                    {
                        this.SetMissionPassData(i);
                    }
                    break;
            }
        }

        UIManager.Self.GameWinPanelObj.SetActive(true);
    }

    public void SetZombieTide()
    {
        GamePanel.Self.SetZombieViolentHint();
        // Null entries are skipped. Every other zombie is retargeted on the player and made
        // violent.
        for (int i = 0; i < DataManager.AllZombieTFs.Length; i++)
        {
            if (DataManager.AllZombieTFs[i] != null)
            {
                TempZombie = DataManager.AllZombieTFs[i].GetComponent<Zombie>();
                TempZombie.TargetTF = Player.ThisTF;
                TempZombie.SetViolent();
            }
        }
    }

    public void FindNearWavePoint()
    {
        this.NearWavePointTFs.Clear();
        for (int i = 0; i < this.WavePointTFs.Count; i++)
        {
            // A point counts as near when it is under 20 units from the player in 3D distance.
            if (Vector3.Distance(this.WavePointTFs[i].position, Player.ThisTF.position) < 20)
            {
                this.NearWavePointTFs.Add(this.WavePointTFs[i]);
            }
        }
    }
    /// <summary>
    /// Below 15 zombies on camera new spawns use points within 20 of the player; with none that
    /// close, any wave point is used.
    /// </summary>
    public Transform FindWavePoint()
    {
        if (DataManager.CameraZombie < 15 && this.NearWavePointTFs.Count > 0)
        {
            return this.NearWavePointTFs[Random.Range(0, this.NearWavePointTFs.Count)];
        }
        else
        {
            return this.WavePointTFs[Random.Range(0, this.WavePointTFs.Count)];
        }
    }
    private void SetMissionPassData(int missionI)
    {
        switch (DataManager.CurChapterType)
        {
            case ChapterTypeEnum.Main:
                // In Main chapters a mission is flagged as new only the first time it is passed.
                // In Branch chapters it is flagged on every pass.
                if (DataManager.Self.SaveIsMainChapterMissionPasss[this.Level, missionI] == false)
                {
                    DataManager.Self.SaveIsMainChapterMissionPasss[this.Level, missionI] = true;
                    DataManager.Self.IsNewPassMissions[missionI] = true;
                }
                break;
            case ChapterTypeEnum.Branch:
                DataManager.Self.IsBranchChapterMissionPasss[missionI] = true;
                DataManager.Self.IsNewPassMissions[missionI] = true;
                break;
        }
    }
}
