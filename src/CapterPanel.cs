/*
 * Shows the briefing for the chapter currently selected in DataManager. Each time it is enabled it
 * fills in the difficulty icons, the win-condition icon and text, the mission texts with their
 * pass stars, and a day or night scene picture, all from DataManager's current-chapter fields. The
 * start button hides the chapter-select panel and this panel, then starts the chapter through
 * AllChapterManager.
 */
using UnityEngine;
using UnityEngine.UI;
public class CapterPanel : MonoBehaviour
{
    public RectTransform DifficultyParentRTF;//难度父物体
    GameObject[] DifficultyObjs;
    public Image ChapterTargetImage;//关卡目标图片
    public Sprite SurvivalSprite;
    public Sprite KillNuberSprite;
    public Sprite ProtectSprite;
    public Sprite KillBossSprite;
    public Text WinConditionText;//胜利文字
    public Text[] MissionTexts;//3个任务的文字
    public GameObject[] MissionStarObjs;//返回的3个星级
    public Texture[] SceneDayTextures;
    public Texture[] SceneNightTextures;
    public RawImage SceneRawImage;
    public Button StartGameBtn;
    public Button SkipCapterBtn;
    public Button ReturnBrn;
    void Awake()
    {
        // Icons are collected in hierarchy order, and OnEnable uses that order as the difficulty
        // index.
        DifficultyObjs = new GameObject[DifficultyParentRTF.childCount];
        for (int i = 0; i < DifficultyObjs.Length; i++)
        {
            DifficultyObjs[i] = DifficultyParentRTF.GetChild(i).gameObject;
        }
    }
    void OnEnable()
    {
        for (int i = 0; i < DifficultyObjs.Length; i++)
        {
            // Icon i is shown when i <= CurZombieLevel. For example, level 1 shows icons 0 and 1.
            if (i <= DataManager.CurZombieLevel)
            {
                DifficultyObjs[i].SetActive(true);
            }
            else
            {
                DifficultyObjs[i].SetActive(false);
            }

        }
        switch (DataManager.CurChapterTargetType)
        {
            case ChapterTargetTypeEnum.Survival:
                ChapterTargetImage.sprite = SurvivalSprite;
                WinConditionText.text = "Survival "+DataManager.CurChapterScript.Nmber+" secs";
                break;
            case ChapterTargetTypeEnum.KillNuber:
                ChapterTargetImage.sprite = KillNuberSprite;
                WinConditionText.text = "Kill " + DataManager.CurChapterScript.Nmber + " zombies";
                break;
            case ChapterTargetTypeEnum.Protect:
                ChapterTargetImage.sprite = ProtectSprite;
                WinConditionText.text = "Protect survivor to victory point";
                break;
            case ChapterTargetTypeEnum.KillBoss:
                ChapterTargetImage.sprite = KillBossSprite;
                WinConditionText.text = "Kill Boss";
                break;
        }
        // The loop runs over the chapter's missions, so MissionTexts and MissionStarObjs need at
        // least that many entries. Extra UI entries keep their previous content.
        for(int i = 0; i < DataManager.CurChapterScript.Missions.Length; i++)
        {
            MissionTexts[i].text = AllChapterManager.Self.GetMissionString(i);

            if (AllChapterManager.Self.CheckIsMissionPass(i))
            {
                MissionStarObjs[i].SetActive(true);
            }
            else
            {
                MissionStarObjs[i].SetActive(false);
            }
           
        }
        if (DataManager.CurIsNight)
        {//采用黑夜图片
            // SceneI indexes both texture arrays, so the day and night arrays must list scenes in
            // the same order.
            SceneRawImage.texture = SceneNightTextures[DataManager.CurChapterScript.SceneI];
        }
        else
        {//采用白天图片
            SceneRawImage.texture = SceneDayTextures[DataManager.CurChapterScript.SceneI];
        }
    }

    void Start()
    {

        StartGameBtn.onClick.AddListener(SetStartGame);
        ReturnBrn.onClick.AddListener(SetReturn);

       
    }

    void Update()
    {

    }
    /// <summary>
    /// Both panels are hidden before SetStartChapter starts the chapter.
    /// </summary>
    void SetStartGame()//开始游戏
    {
        UIManager.Self.SelectCapterPanelScript.gameObject.SetActive(false);
        gameObject.SetActive(false);
        AllChapterManager.Self.SetStartChapter();

        UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.SelectCapter);
    }
    void SetReturn()
    {
        gameObject.SetActive(false);
    }
}
