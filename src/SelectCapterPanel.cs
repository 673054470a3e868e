/*
 * Drives the chapter-select map. Awake wires the main and branch chapter buttons once, and every
 * OnEnable rereads the save data to choose which buttons show, their sprites, and where the map is
 * scrolled. Branch chapters get random free map points and levels written into DataManager by
 * SetBranchCapter before ShowBranchCapterUI reads them, so that order matters. Dragging moves the
 * map by half the pointer delta, and when no drag is active Update eases it back inside fixed
 * bounds. Day, level and experience displays are cached in fields and redrawn only when the saved
 * value changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class SelectCapterPanel : MonoBehaviour {
    public UIManager UIManagerScript;
    public RectTransform MapRTF;
    public RectTransform MainCapterParentRTF;
    public Sprite MainCapterBossSprite;
    public Sprite MainCapterNormalSprite;
    public RectTransform BranchCapterParentRTF;
    public Sprite BranchCapterBossSprite;
    public Sprite BranchCapterNormalSprite;
    public Button MenuBtn;
    public GameObject MenuObj;
    /// <summary>
    /// Built in Awake with one entry per child of MainCapterParentRTF, in child order. The array
    /// index is the main chapter number.
    /// </summary>
    private MainCapterClass[] MainCapters;
    /// <summary>
    /// One button per child of BranchCapterParentRTF. The array index is the map point that a saved
    /// branch chapter stores in PointI.
    /// </summary>
    private Button[] BranchBtns;
    /// <summary>
    /// True between SetBeginDrag and SetEndDrag. While it is set, Update skips the spring-back so
    /// the map follows the pointer.
    /// </summary>
    private bool IsDrag;
    public Image[] PlayerLevelNumImages;
    public NumSpriteTypeEnum PlayerLevelNumSpriteType;
    private int PlayerLevel;
    public Image ExpImage;
    private int EXP;
    public Text CoinText;
    private int CoinNumber;
    public Image[] DayNumImages;
    public NumSpriteTypeEnum DayNumSpriteType;
    private int DayNum;
    public Button CoinAddBtn1;
    public Button BagBtn;
    public GameObject PrefaceObj;
    public Button GiftBtn;
    /// <summary>
    /// Highest main chapter index the preface has been shown for. Starting at -1 lets the first
    /// enable show it even for chapter 0.
    /// </summary>
    private int PrefaceDay = -1;

    /// <summary>
    /// Pointer position at the previous drag event, so each SetDrag call can turn the pointer
    /// movement into a delta.
    /// </summary>
    private float LastMousePositionX;
    private float LastMousePositionY;
    /// <summary>
    /// Local-position limits for MapRTF. The map can be dragged past them but drifts back once
    /// released.
    /// </summary>
    private float TouchMaxX = 420;
    private float TouchMinX = -420;
    private float TouchMaxY = 180;
    private float TouchMinY = -180;

    [System.Serializable]
    public class MainCapterClass {
        public Button CapterBigBtn;
        public Button CapterSmallBtn;
    }

    /// <summary>
    /// Each child of MainCapterParentRTF must hold the big button as child 0 and the small one as
    /// child 1. MainChapterManagerScript.ChapterScripts needs at least as many entries as there are
    /// children.
    /// </summary>
    private void Awake() {
        MainCapters = new MainCapterClass[MainCapterParentRTF.childCount];
        for (int i = 0; i < MainCapters.Length; i++) {
            MainCapters[i] = new MainCapterClass();
            Transform theTF = MainCapterParentRTF.GetChild(i);
            // Copying i gives each listener its own value. A C# for-loop variable is shared, so
            // capturing i directly would give every button the final count.
            int DelegateI = i;
            //点击最大的按钮
            MainCapters[i].CapterBigBtn = theTF.GetChild(0).GetComponent<Button>();
            MainCapters[i].CapterBigBtn.onClick.AddListener(delegate() { SelectMainCapter(DelegateI); });
            //点击最小的按钮
            MainCapters[i].CapterSmallBtn = theTF.GetChild(1).GetComponent<Button>();
            MainCapters[i].CapterSmallBtn.onClick.AddListener(delegate() { SelectMainCapter(DelegateI); });
            // Only the big button's sprite marks boss chapters. The small button's sprite is not
            // changed here.
            if(AllChapterManager.Self.MainChapterManagerScript.ChapterScripts[i].ChapterTargetType == ChapterTargetTypeEnum.KillBoss) {
                MainCapters[i].CapterBigBtn.GetComponent<Image>().sprite = MainCapterBossSprite;
            } else {
                MainCapters[i].CapterBigBtn.GetComponent<Image>().sprite = MainCapterNormalSprite;
            }
        }
        BranchBtns = new Button[BranchCapterParentRTF.childCount];
        for (int z = 0; z < BranchCapterParentRTF.childCount; z++) {
            BranchBtns[z] = BranchCapterParentRTF.GetChild(z).GetComponent<Button>();
            int DelegateI = z;
            // Passes the child index, which SelectBranchCapter matches against the saved PointI
            // values.
            BranchBtns[z].onClick.AddListener(delegate() { SelectBranchCapter(DelegateI); });
        }
        CoinAddBtn1.onClick.AddListener(SetBagPanelShop);
        BagBtn.onClick.AddListener(SetBagPanel);
        MenuBtn.onClick.AddListener(SetMenu);
        GiftBtn.onClick.AddListener(SetShowGiftPanel);
    }

    private void OnEnable()
    {
        Payment.Self.SetShowBannerAD();

        // The preface plays only when the saved chapter index has risen since it last played. For
        // example, it plays once on entering chapter 0 and again when the index becomes 1.
        if (PrefaceDay < DataManager.Self.SaveMainCapterI)
        {
            PrefaceDay = DataManager.Self.SaveMainCapterI;
            PrefaceObj.SetActive(true);
        }
        DataManager.Self.SetPlayBgAC(DataManager.Self.NormalBgAudioClip);
        DataManager.Self.IsWaitGame = true;

        // DayNum, EXP and PlayerLevel hold the last drawn values. Each display is redrawn only
        // when its saved value differs from that copy.
        if (DayNum != DataManager.Self.SaveMainCapterI)
        {
            DayNum = DataManager.Self.SaveMainCapterI;
            UIManagerScript.SetImageNumber(DayNum, DayNumImages, DayNumSpriteType,true,false);
        }

        if (EXP != DataManager.Self.SavePlayerExp)
        {
            EXP = DataManager.Self.SavePlayerExp;
            Player thePlayerScript = DataManager.Self.PlayerTF.GetComponent<Player>();
            // Fill is current experience divided by the amount needed at this level, which is base
            // EXP times EXPMultipleUpWithLevel raised to the level. For example, 50 / (100 *
            // 1.5^1) = 0.33. Mathf.Pow returns a float, so the division keeps its fraction.
            ExpImage.fillAmount = DataManager.Self.SavePlayerExp / (thePlayerScript.EXP * Mathf.Pow(thePlayerScript.EXPMultipleUpWithLevel, DataManager.Self.SavePlayerLevel));
        }
        if (PlayerLevel != DataManager.Self.SavePlayerLevel)
        {
            PlayerLevel = DataManager.Self.SavePlayerLevel;
            UIManagerScript.SetImageNumber(PlayerLevel, PlayerLevelNumImages, PlayerLevelNumSpriteType,true,false);
        }

        ShowMainCapterUI();
        // Branch slots are filled before ShowBranchCapterUI, so newly assigned points appear on
        // this same enable. Below main chapter 1, no new slots are assigned.
        if (DataManager.Self.SaveMainCapterI >= 1)
        {
            SetBranchCapter();
        }        
        ShowBranchCapterUI();

        if (DataManager.Self.SaveMainCapterI >= 1)
        {
            BagBtn.gameObject.SetActive(true);
        }
        else
        {
            BagBtn.gameObject.SetActive(false);
        }

        SetCheckShowCoinAdd();
        
        // The guard skips centering once SaveMainCapterI reaches MainCapters.Length, because no
        // button exists for that index.
        if (DataManager.Self.SaveMainCapterI < MainCapters.Length)
        {
            // Shifts the map by the offset between the panel and the current chapter's big button.
            // The button moves with the map, so it ends on the panel's position.
            MapRTF.position = transform.position + MapRTF.position - MainCapters[DataManager.Self.SaveMainCapterI].CapterBigBtn.transform.position;
        }

        // Every branch mission pass flag is cleared each time the map opens.
        for (int i = 0; i < DataManager.Self.IsBranchChapterMissionPasss.Length; i++)
        {
            DataManager.Self.IsBranchChapterMissionPasss[i] = false;
        }
    }

    public void SetCheckShowCoinAdd()
    {
        // The coin add button is shown only once the Bag1 tutorial flag has been saved.
        if (DataManager.Self.SaveIsTeachBag1)
        {
            CoinAddBtn1.gameObject.SetActive(true);
        }
        else
        {
            CoinAddBtn1.gameObject.SetActive(false);
        }
    }

    private void Start() {

    }

    private void Update() {
        // Escape, which Unity also reports for the Android back button, hands exiting to Payment.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Payment.Self.SetExitGame();
        }

        //金币
        if (CoinNumber != DataManager.Self.SaveCoin)
        {
            // Coins are polled every frame, unlike the displays refreshed only in OnEnable. The
            // text is rebuilt only when the value changes.
            CoinNumber = DataManager.Self.SaveCoin;
            CoinText.text = CoinNumber.ToString();
        }

        if (!IsDrag)
        {
            // 拖拽回弹
            if (MapRTF.localPosition.x > TouchMaxX)
            {
                Vector3 theVec = MapRTF.localPosition;
                // Each frame closes 10% of the overshoot. At x = 500 with a limit of 420, x
                // becomes 492, then about 484.8, approaching the limit without passing it.
                theVec.x += (TouchMaxX- MapRTF.localPosition.x) * 0.1f;
                MapRTF.localPosition = theVec;
            }
            else if (MapRTF.localPosition.x < TouchMinX)
            {
                Vector3 theVec = MapRTF.localPosition;
                theVec.x += (TouchMinX- MapRTF.localPosition.x) * 0.1f;
                MapRTF.localPosition = theVec;
            }
            // The y check is separate from the x check, so both axes can spring back in the same
            // frame.
            if (MapRTF.localPosition.y > TouchMaxY)
            {
                Vector3 theVec = MapRTF.localPosition;
                theVec.y += (TouchMaxY - MapRTF.localPosition.y) * 0.1f;
                MapRTF.localPosition = theVec;
            }
            else if (MapRTF.localPosition.y < TouchMinY)
            {
                Vector3 theVec = MapRTF.localPosition;
                theVec.y += (TouchMinY - MapRTF.localPosition.y) * 0.1f;
                MapRTF.localPosition = theVec;
            }
        }
    }

    /// <summary>
    /// With SaveMainCapterI = 2, chapters 0 and 1 show only their small button and chapter 2 shows
    /// its big button. Chapters 3 and up show nothing.
    /// </summary>
    private void ShowMainCapterUI() {
        for (int i = 0; i < MainCapters.Length; i++) {
            if (i < DataManager.Self.SaveMainCapterI) {
                MainCapters[i].CapterBigBtn.gameObject.SetActive(false);
                MainCapters[i].CapterSmallBtn.gameObject.SetActive(true);
            } else if (i > DataManager.Self.SaveMainCapterI) {
                MainCapters[i].CapterBigBtn.gameObject.SetActive(false);
                MainCapters[i].CapterSmallBtn.gameObject.SetActive(false);
            } else {
                MainCapters[i].CapterBigBtn.gameObject.SetActive(true);
                MainCapters[i].CapterSmallBtn.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// For each saved branch chapter with no map point yet (PointI &lt; 0), picks a point index and
    /// a level index that no saved entry holds when it is assigned. Entries that already have a
    /// point keep both values. Results are written straight into
    /// DataManager.Self.SaveBranchCapters.
    /// </summary>
    public void SetBranchCapter() {
        // Available map points grow by one every two main chapters, using integer division:
        // SaveMainCapterI = 3 gives 5 + 1 = 6 points.
        int PointNum = 5 + DataManager.Self.SaveMainCapterI / 2;
        // Available levels scale with the current main chapter's ZombiesLevel. For example, 20
        // branch chapters with ZombiesLevel 1 give 20 / 5 * 2 = 8.
        int LevelNum = AllChapterManager.Self.BranchChapterManagerScript.ChapterScripts.Length / 5 * (AllChapterManager.Self.MainChapterManagerScript.ChapterScripts[DataManager.Self.SaveMainCapterI].ZombiesLevel + 1);
        if (DataManager.Self.SaveMainCapterI > 0)
        {
            for (int i = 0; i < DataManager.Self.SaveBranchCapters.Length; i++)
            {
                if (DataManager.Self.SaveBranchCapters[i].PointI < 0)
                {
                    // Starts at a random index and walks PointNum candidates, wrapping from
                    // PointNum back to 0. It skips any index a saved entry already uses.
                    int theRandomI = Random.Range(0, PointNum);
                    for (int z = 0; z < PointNum; z++)
                    {
                        bool IsUsed = false;
                        for (int z2 = 0; z2 < DataManager.Self.SaveBranchCapters.Length; z2++)
                        {
                            if (theRandomI == DataManager.Self.SaveBranchCapters[z2].PointI)
                            {
                                IsUsed = true;
                                break;
                            }
                        }
                        if (IsUsed)
                        {
                            theRandomI++;
                            if (theRandomI == PointNum)
                            {
                                theRandomI = 0;
                            }
                        }
                        else
                        {
                            DataManager.Self.SaveBranchCapters[i].PointI = theRandomI;
                        }
                    }

                    // The same wrapping probe, now over level indices bounded by LevelNum.
                    theRandomI = Random.Range(0, LevelNum);
                    for (int z = 0; z < LevelNum; z++)
                    {
                        bool IsUsed = false;
                        for (int z2 = 0; z2 < DataManager.Self.SaveBranchCapters.Length; z2++)
                        {
                            if (theRandomI == DataManager.Self.SaveBranchCapters[z2].LevelI)
                            {
                                IsUsed = true;
                                break;
                            }
                        }
                        if (IsUsed)
                        {
                            theRandomI++;
                            if (theRandomI == LevelNum)
                            {
                                theRandomI = 0;
                            }
                        }
                        else
                        {
                            DataManager.Self.SaveBranchCapters[i].LevelI = theRandomI;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows button i only when some saved branch chapter sits at point i, choosing its sprite from
    /// that chapter's level. Entries still at PointI -1 match no button, and every unmatched button
    /// is hidden.
    /// </summary>
    private void ShowBranchCapterUI() {
        for (int i = 0; i < BranchBtns.Length; i++)
        {
            bool IsShow = false;
            for (int z = 0; z < DataManager.Self.SaveBranchCapters.Length; z++)
            {
                if(i == DataManager.Self.SaveBranchCapters[z].PointI)
                {
                    if (AllChapterManager.Self.BranchChapterManagerScript.ChapterScripts[DataManager.Self.SaveBranchCapters[z].LevelI].ChapterTargetType == ChapterTargetTypeEnum.KillBoss)
                    {
                        BranchBtns[i].GetComponent<Image>().sprite = BranchCapterBossSprite;
                    }
                    else
                    {
                        BranchBtns[i].GetComponent<Image>().sprite = BranchCapterNormalSprite;
                    }
                    BranchBtns[i].gameObject.SetActive(true);
                    IsShow = true;
                }
            }
            if(!IsShow)
            {
                BranchBtns[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opens the chapter panel and asks TeachPanel for its next SelectCapter step. TeachPanel
    /// ignores that request when CheckRepeat blocks it.
    /// </summary>
    private void SelectMainCapter(int level) {
        AllChapterManager.Self.SelectChapter(ChapterTypeEnum.Main, level);
        UIManager.Self.CapterPanelObj.SetActive(true);
        UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.SelectCapter);
    }

    /// <summary>
    /// Maps a clicked map point back to its saved branch chapter, selects that chapter's level and
    /// stores the save entry index in DataManager.CurSaveBranchCapterI. The chapter panel opens
    /// even if no entry matched.
    /// </summary>
    private void SelectBranchCapter(int PointI)
    {
        for (int i = 0; i < DataManager.Self.SaveBranchCapters.Length; i++)
        {
            if (PointI == DataManager.Self.SaveBranchCapters[i].PointI)
            {
                AllChapterManager.Self.SelectChapter(ChapterTypeEnum.Branch, DataManager.Self.SaveBranchCapters[i].LevelI);
                DataManager.CurSaveBranchCapterI = i;
                break;
            }
        }
        UIManager.Self.CapterPanelObj.SetActive(true);
    }

    /// <summary>
    /// The drag handlers read Input.mousePosition and ignore the event data passed in.
    /// </summary>
    public void SetBeginDrag(BaseEventData baseEventData) {
        IsDrag = true;
        LastMousePositionX = Input.mousePosition.x;
        LastMousePositionY = Input.mousePosition.y;
    }

    public void SetDrag(BaseEventData baseEventData) {
        Vector3 theVec = MapRTF.localPosition;
		// The map moves by half the pointer delta, so a 40-pixel drag moves it 20 units in local
		// space.
		theVec.x += (Input.mousePosition.x - LastMousePositionX) * 0.5f;
		theVec.y += (Input.mousePosition.y - LastMousePositionY) * 0.5f;
        MapRTF.localPosition = theVec;
        LastMousePositionX = Input.mousePosition.x;
        LastMousePositionY = Input.mousePosition.y;
    }

    public void SetEndDrag(BaseEventData baseEventData) {
        IsDrag = false;
    }

    private void SetBagPanelShop() {
        UIManager.Self.BagPanelScript.gameObject.SetActive(true);
        // Same as SetBagPanel, but it also calls SetUiTitleItem(2) on the bag panel.
        UIManager.Self.BagPanelScript.SetUiTitleItem(2);
    }

    private void SetBagPanel() {
        UIManager.Self.BagPanelScript.gameObject.SetActive(true);
    }

    private void SetMenu() {
        if(MenuObj.activeSelf)
        {
            MenuObj.SetActive(false);
        }else
        {
            MenuObj.SetActive(true);
        }
    }

    private void SetShowGiftPanel()
    {
        UIManager.Self.GiftPlaneObj.SetActive(true);
    }
}
