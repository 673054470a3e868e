using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Win screen sequence: plays the win music, waits for the celebrate animation, then pops one star
/// per newly passed mission, and finally asks for an ad once all three slots are handled.
/// </summary>
public class GameWinPanel : MonoBehaviour
{
    //播放关卡结束音效的总倒计时 //The total countdown of playing the end of the level sound effects
    private float WaitTime;
    //通关新关卡数量 //Checkpoint the number of new level
    private int NewPassMissionNum;
    //显示星星的数量（无秒）//Display the number of stars (without seconds)
    private int StarUnScaleI;
    //显示星星的状态 //Display the state of the star
    private int StarStage;
    //是否显示广告用来减少调用次数//Whether to display the advertising used to reduce the number of calls
    private bool IsShowAD;
    //返回主菜单按钮 //Return to the main menu button
    public Button ReturnBtn;
    //关卡任务文本 //The level of the task text
    public Text[] MissionTexts;
    //关卡任务星星 //Level Mission Star
    public GameObject[] MissionStarObjs;
    //关卡任务星星金光特效 //Stage Mission Star gold light effect
    public GameObject[] StarEffectObj;
    //通关关卡音效 //Level of the sound level
    public AudioClip WinAC;
    //关卡任务星星音效 //Level Mission Star Sound
    public AudioClip StarAC;
    //关卡金币奖励文本 //Level of gold coins reward text
    public Text CoinText;
    //人物经验奖励文本 //Character experience reward text
    public Text ExpText;
    //关卡赢了界面 //Level to win the interface
    public GameObject WinObj;
    //除了赢了的界面之外的东西 //Out of the win of the interface of the thing
    public GameObject OtherParentObj;
    //分享按钮 //Share button
    public Button ShareBtn;
    //评分按钮 //Rating button
    public Button RateBtn;
    //更多游戏按钮 //More games button
    public Button MoreBtn;
    //主线奖励 //Storyline reward
    public RewardClass[] MainChapterRewards;
    //支线奖励 //Sideline reward
    public RewardClass[] BranchChapterRewards;

    private void Awake()
    {
        //返回主菜单
        ReturnBtn.onClick.AddListener(SetReturn);
        //分享游戏按钮
        ShareBtn.onClick.AddListener(SetShare);
        //评价按钮
        RateBtn.onClick.AddListener(SetRate);
        //更多按钮
        MoreBtn.onClick.AddListener(SetMore);
    }
    
    private void OnEnable()
    {
        // These counters must be reset here because the panel is reused for every level win; stale
        // values would skip the star animation.
        NewPassMissionNum = 0;
        StarStage = 0;
        StarUnScaleI = 0;
        //总倒计时
        WaitTime = 2f;
        // Hidden until the player's celebrate animation ends (stage 1 in Update).
        OtherParentObj.SetActive(false);
        // Rewards are paid inside SetMissionUI, so each enable grants coins and experience once,
        // and the save below then stores them.
        SetMissionUI();
        WinObj.GetComponent<TweenPosition>().ResetToBeginning();
        WinObj.GetComponent<TweenPosition>().enabled = true;
        WinObj.GetComponent<TweenScale>().ResetToBeginning();
        WinObj.GetComponent<TweenScale>().enabled = true;
        //保存游戏 //Save game
        DataManager.Self.SetSaveData();
    }

    private void Start()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Payment.Self.GetIsMoreGame())
                MoreBtn.gameObject.SetActive(true);
            else
                MoreBtn.gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        UIManager.Self.SetGamePause(false);
        IsShowAD = false;
    }

    private void Update()
    {
        // Unscaled time is used so the sequence still runs while the game is paused.
        WaitTime -= DataManager.UnscaledDeltaTime;
        //每一段的等待时间到了
        if (WaitTime <= 0 && StarUnScaleI < 3)
        {
            switch (StarStage)
            {
                //显示游戏胜利界面
                case 0:
                    // Win music must not loop; SetReturn turns looping back on.
                    DataManager.Self.BgAudioSource.loop = false;
                    DataManager.Self.SetPlayBgAC(WinAC);
                    Player.Self.SetCelebrate();
                    UIManager.Self.JoystickObj.SetActive(false);
                    StarStage++;
                    break;
                //人物跑到庆祝动作的时候
                case 1:
                    // Waits here each frame until the player reports the celebration has finished.
                    if (Player.Self.IsCelebrate == false)
                    {
                        OtherParentObj.SetActive(true);
                        StarStage++;
                    }
                    break;
                //播放任务动画 //Play task animation
                case 2:
                    //这个任务是最新完成
                    if (DataManager.Self.IsNewPassMissions[StarUnScaleI])
                    {
                        // Tweens are reset before enabling so the star flies in from its start
                        // pose every time.
                        MissionStarObjs[StarUnScaleI].GetComponent<TweenPosition>().ResetToBeginning();
                        MissionStarObjs[StarUnScaleI].GetComponent<TweenPosition>().enabled = true;
                        MissionStarObjs[StarUnScaleI].GetComponent<TweenScale>().ResetToBeginning();
                        MissionStarObjs[StarUnScaleI].GetComponent<TweenScale>().enabled = true;
                        MissionStarObjs[StarUnScaleI].SetActive(true);
                        // Stage 3 then lights the gold effect for this same slot after 0.3
                        // seconds, and only there is the slot index advanced.
                        WaitTime = 0.3f;
                        StarStage = 3;
                    }
                    //这个任务以前已经完成
                    else
                    {
                        // Already-passed missions keep their static star from SetMissionUI and are
                        // skipped without any delay.
                        StarUnScaleI++;
                    }
                    break;
                //显示星星金光闪烁特效 //Show star gold flickering special effects
                case 3:
                    StarEffectObj[StarUnScaleI].SetActive(true);
                    DataManager.Self.SetPlayEffectAC(StarAC);
                    WaitTime = 0.3f;
                    StarStage = 2;
                    StarUnScaleI++;
                    break;
            }
        }
        //显示广告
        if (!IsShowAD && StarUnScaleI >= 3)
        {
            IsShowAD = true;
            Payment.Self.SetGiftAD();
        }
    }

    /// <summary>
    /// 设置任务UI
    /// </summary>
    private void SetMissionUI()
    {
        //显示掌握任务和新掌握任务
        for (int i = 0; i < DataManager.CurChapterScript.Missions.Length; i++)
        {
            // Assumes MissionTexts, MissionStarObjs and IsNewPassMissions have at least as many
            // entries as the chapter has missions.
            MissionTexts[i].text = AllChapterManager.Self.GetMissionString(i);
            if (AllChapterManager.Self.CheckIsMissionPass(i))
            {
                if (DataManager.Self.IsNewPassMissions[i])
                {
                    NewPassMissionNum++;
                    // New stars start hidden so Update can animate them in; older passed stars
                    // show at once.
                    MissionStarObjs[i].SetActive(false);
                }
                else
                {
                    MissionStarObjs[i].SetActive(true);
                }
            }
            else
            {
                MissionStarObjs[i].SetActive(false);
            }
            MissionStarObjs[i].GetComponent<TweenPosition>().enabled = false;
            MissionStarObjs[i].GetComponent<TweenScale>().enabled = false;
        }

        //显示奖励金币和经验
        int TempCoin = 0;
        int TempExp = 0;
        // Reward is base plus a bonus per newly passed mission, e.g. CoinNum 100,
        // CoinUpWithStarNum 50 and two new stars give 200 coins. Any other chapter type gives
        // zero.
        if (DataManager.CurChapterType == ChapterTypeEnum.Main)
        {
            TempCoin = MainChapterRewards[DataManager.CurZombieLevel].CoinNum +
                MainChapterRewards[DataManager.CurZombieLevel].CoinUpWithStarNum * NewPassMissionNum;
            TempExp = MainChapterRewards[DataManager.CurZombieLevel].ExpNum +
                MainChapterRewards[DataManager.CurZombieLevel].ExpUpWithStarNum * NewPassMissionNum;
        }
        else if (DataManager.CurChapterType == ChapterTypeEnum.Branch)
        {
            TempCoin = BranchChapterRewards[DataManager.CurZombieLevel].CoinNum +
                BranchChapterRewards[DataManager.CurZombieLevel].CoinUpWithStarNum * NewPassMissionNum;
            TempExp = BranchChapterRewards[DataManager.CurZombieLevel].ExpNum +
                BranchChapterRewards[DataManager.CurZombieLevel].ExpUpWithStarNum * NewPassMissionNum;
        }
        DataManager.Self.SaveCoin += TempCoin;
        CoinText.text = TempCoin.ToString();
        Player.Self.UpEXP(TempExp);
        ExpText.text = TempExp.ToString();
    }

    /// <summary>
    /// 回到主菜单
    /// </summary>
    private void SetReturn()
    {
        DataManager.Self.BgAudioSource.loop = true;
        ObjectBuffer.Self.SetInitialise();

        // Setting StarUnScaleI to 3 and IsShowAD to true stops both the star sequence and the ad
        // request while loading.
        UIManager.Self.LoadPanelScript.gameObject.SetActive(true);
        StarUnScaleI = 3;
        IsShowAD = true;
        for (int i = 0; i < StarEffectObj.Length; i++)
        {
            StarEffectObj[i].SetActive(false);
        }
        StartCoroutine(LoadSelectCapterScene());
    }

    private IEnumerator LoadSelectCapterScene()
    {
        yield return StartCoroutine(UIManager.Self.LoadPanelScript.LoadScene("SelectCapter"));
        // The panel is hidden only after the scene load finishes, so it stays visible under the
        // load screen until then.
        this.gameObject.SetActive(false);
        UIManager.Self.SelectCapterPanelScript.gameObject.SetActive(true);
    }

    /// <summary>
    /// 分享
    /// </summary>
    private void SetShare()
    {
        Payment.Self.SetShare();
    }
    
    /// <summary>
    /// 评分
    /// </summary>
    private void SetRate()
    {
        Payment.Self.SetScore();
    }

    /// <summary>
    /// 游戏中的更多游戏
    /// </summary>
    private void SetMore()
    {
        Payment.Self.SetMoreGame();
    }

    //金币经验类
    [System.Serializable]
    public class RewardClass
    {
        public int CoinNum;
        public int ExpNum;
        public int CoinUpWithStarNum;
        public int ExpUpWithStarNum;
    }
}
