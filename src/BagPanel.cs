/*
 * Runs the inventory screen, which has three tabs: guns, a second weapon list called BeatArm, and
 * a shop for coins and shields. Awake builds one row record per child of each list parent and
 * wires that row's buttons to closures that capture the row's index. OnEnable rebuilds the row
 * buttons and stars from DataManager's saved data and opens tab 0. Choosing a tab sets
 * CurBagPanelTitleEnum, which SetShowWeapon reads to decide which list gets the highlighted
 * background. Purchases go through Payment.Self.SetBuy with a callback that grants the item only
 * when it reports IsPay. Opening the panel pauses the game through UIManager, and closing it
 * resumes the game.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
public class BagPanel : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to whichever instance ran Awake last.
    /// </summary>
    public static BagPanel Self;
    public PlayerModel PlayerModelScript;
    public Button BagPanelReturnBtn;
    /// <summary>
    /// One entry per tab. The index must match the cases in SetUiTitleItem: 0 is guns, 1 is BeatArm
    /// and 2 is the shop.
    /// </summary>
    public TitleItemClass[] TitleItems;
    [System.Serializable]
    public class TitleItemClass
    {
        public GameObject ListObj;
        /// <summary>
        /// Slot 0 is the clickable tab button shown while the tab is unselected, and Start hooks
        /// its Button. Slot 1 is shown while the tab is selected.
        /// </summary>
        public GameObject[] SwitchObjs = new GameObject[2];
    }

    public Transform GunListParentTF;//枪的ListParent
    /// <summary>
    /// Indexed in parallel with GunItems, DataManager.Self.SaveIsGainGuns and SaveGunLevels. Its
    /// length is the child count of GunListParentTF.
    /// </summary>
    GunListClass[] GunLists;//枪的Lists
    int ShowGunI;//给模型显示的枪
    void Awake()
    {
        Self = this;
        // The length comes from the child count, but children are looked up by name, so they must
        // be named "0" to "n-1". A missing name makes Find return null, and the next member access
        // on it throws.
        GunLists = new GunListClass[GunListParentTF.childCount];
        for(int i= 0; i < GunLists.Length; i++)//数组初始化
        {
            GunLists[i] = new GunListClass();
            Transform tempParentTF = GunListParentTF.Find(i.ToString());
            // The C# for-loop variable is shared by all iterations, so a lambda capturing i would
            // see its final value. This per-iteration copy gives each handler its own row index.
            int tempI = i;
            //枪选择按钮
            tempParentTF.GetComponent<Button>().onClick.AddListener(()=>
            {
                // Clicking the row body only previews the model and moves the highlight. Equipping
                // is done by the EquipOff button.
                SetShowWeapon(tempI);
            });
            //枪当前选择中对象
            GunLists[i].EquipOnObj = tempParentTF.Find("EquipOn").gameObject;
            //枪的装备中按钮
            GunLists[i].EquipOffBtn = tempParentTF.Find("EquipOff").GetComponent<Button>();
            GunLists[i].EquipOffBtn.onClick.AddListener(() =>
            {
                SetEquipGun(tempI);
            });
            //属性按钮
            GunLists[i].AttributeBtn = tempParentTF.Find("AttributeButton").GetComponent<Button>();
            GunLists[i].AttributeBtn.onClick.AddListener(() =>
            {
                SetWeaponAttribute(tempI);
            });
            // 购买按钮
            GunLists[i].BuyBtn = tempParentTF.Find("BuyButton").GetComponent<Button>();
            //选中状态背景
            GunLists[i].BgOnObj = tempParentTF.Find("BG_ON").gameObject;
            //默认状态背景
            GunLists[i].BgOffObj = tempParentTF.Find("BG").gameObject;
            //Star星星
            Transform tempStarParent = tempParentTF.Find("Star").Find("StarY");
            // StarY should have exactly five children so that every slot of the fixed five-slot
            // StarObjs is filled. SetUiStar walks all five slots.
            for (int k = 0; k < tempStarParent.childCount; k++)
            {
                GunLists[i].StarObjs[k] = tempStarParent.GetChild(k).gameObject;
            }
            //枪的购买枪
            GunLists[i].BuyBtn.onClick.AddListener(() =>
            {
                SetBuyGun(tempI);
            });
        }



        // BeatArm rows are built the same way as gun rows. They have unlock text in place of a buy
        // button, because ownership comes from progress stored in DataManager.
        BeatArmLists = new BeatArmListClass[BeatArmListParentTF.childCount];
        for (int i = 0; i < BeatArmLists.Length; i++)//数组初始化
        {
            BeatArmLists[i] = new BeatArmListClass();
            Transform tempParentTF = BeatArmListParentTF.Find(i.ToString());
            int tempI = i;
            //BeatArm选择按钮
            tempParentTF.GetComponent<Button>().onClick.AddListener(() =>
            {
                // This is the same handler the gun rows use. Which list receives the highlight
                // depends on CurBagPanelTitleEnum, so it follows the open tab, not the list that
                // was clicked.
                SetShowWeapon(tempI);
            });
            //BeatArm当前选择中对象
            BeatArmLists[i].EquipOnObj = tempParentTF.Find("EquipOn").gameObject;
            //BeatArm的装备中按钮
            BeatArmLists[i].EquipOffBtn = tempParentTF.Find("EquipOff").GetComponent<Button>();
            BeatArmLists[i].EquipOffBtn.onClick.AddListener(() =>
            {
                SetEquipBeatArm(tempI);
            });
            //属性按钮
            BeatArmLists[i].AttributeBtn = tempParentTF.Find("AttributeButton").GetComponent<Button>();
            BeatArmLists[i].AttributeBtn.onClick.AddListener(() =>
            {
                SetWeaponAttribute(tempI);
            });
            //BeatArm的解锁文字
            BeatArmLists[i].GainText = tempParentTF.Find("Text").GetComponent<Text>();
            //选中状态背景
            BeatArmLists[i].BgOnObj = tempParentTF.Find("BG_ON").gameObject;
            //默认状态背景
            BeatArmLists[i].BgOffObj = tempParentTF.Find("BG").gameObject;
            //Star星星
            Transform tempStarParent = tempParentTF.Find("Star").Find("StarY");
            for (int k = 0; k < tempStarParent.childCount; k++)
            {
                BeatArmLists[i].StarObjs[k] = tempStarParent.GetChild(k).gameObject;
            }
        }

        //商店处理
        for (int i = 0; i < ShopListParentTF.childCount; i++)
        {
            Transform tempShopTF = ShopListParentTF.Find(i.ToString());
            switch (ShopItems[i].ShopItemType)
            {
                case ShopItemEnum.Coin:
                    // For example, a GainNum of 500 produces "500coins", with no space.
                    tempShopTF.Find("BuyText").GetComponent<Text>().text = ShopItems[i].GainNum + "coins";
                    tempShopTF.Find("PriceText").GetComponent<Text>().text = ShopItems[i].PriceNum.ToString();
                    break;
                case ShopItemEnum.Shiled:
                    tempShopTF.Find("BuyText").GetComponent<Text>().text = ShopItems[i].GainNum+"shields";
                    tempShopTF.Find("PriceText").GetComponent<Text>().text = ShopItems[i].PriceNum.ToString();
                    break;
            }
            int tempShopItemI = i;
            tempShopTF.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() =>
            {
                SetBuyShopItem(tempShopItemI);
            });
        }

    }

    /// <summary>
    /// Holds the UI references for one gun row. StarObjs holds up to five level stars.
    /// </summary>
    public class GunListClass
    {
        public GameObject EquipOnObj;
        public Button EquipOffBtn;
        public Button AttributeBtn;
        public Button BuyBtn;
        public GameObject BgOnObj;
        public GameObject BgOffObj;
        public GameObject[] StarObjs = new GameObject[5];
    }

    public Transform BeatArmListParentTF;//BeatArm的ListParent
    BeatArmListClass[] BeatArmLists;//BeatArm的Lists
    int ShowBeatArmI;//给模型显示的BeatArm
    /// <summary>
    /// Same layout as a gun row, but GainText shows the unlock condition while the item is not yet
    /// owned.
    /// </summary>
    public class BeatArmListClass
    {
        public GameObject EquipOnObj;
        public Button EquipOffBtn;
        public Button AttributeBtn;
        public Text GainText;
        public GameObject BgOnObj;
        public GameObject BgOffObj;
        public GameObject[] StarObjs = new GameObject[5];
    }

    public Transform ShopListParentTF;//商店的ListsParent
    public Button GiftBtn;//礼包按钮

    /// <summary>
    /// Kept out of serialization so no value carries over from the inspector. SetUiTitleItem sets
    /// it each time a tab opens.
    /// </summary>
    [System.NonSerialized]
    public BagPanelTitleEnum CurBagPanelTitleEnum;
    /// <summary>
    /// Unity runs Awake before the first OnEnable, so GunLists and BeatArmLists already exist when
    /// they are refreshed here. The panel always reopens on the gun tab, previewing the equipped
    /// gun.
    /// </summary>
    void OnEnable()
    {


        // Hides the banner and pauses the game. OnDisable undoes both.
        Payment.Self.SetCloseBannerAD();
        UIManager.Self.SetGamePause(true);
        SetUiButton();
        SetUiStar();        
        SetUiTitleItem(0);
       
    }

    /// <summary>
    /// Start runs once, after the first OnEnable, so these listeners are added only once however
    /// often the panel is reopened.
    /// </summary>
    void Start()
    {

        BagPanelReturnBtn.onClick.AddListener(SetBagPanelReturn);


        GiftBtn.onClick.AddListener(SetShowGiftPanel);
        for (int i = 0; i < TitleItems.Length; i++)
        {
            int tempI = i;
            // Only the unselected-state object gets a listener, because it is the one the player
            // can see and click.
            TitleItems[i].SwitchObjs[0].GetComponent<Button>().onClick.AddListener(() =>
            {
                SetUiTitleItem(tempI);
            });

        }

        UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Bag);

        SetStartTeachBag1();
    }

    /// <summary>
    /// Price data per gun index. When IsRmb is true the gun is sold through Payment and PriceNum is
    /// only displayed. Otherwise PriceNum coins are spent.
    /// </summary>
    [System.Serializable]
    public class GunItemClass
    {
        public int PriceNum;//价格
        public bool IsRmb;//是否是用Rmb
    }
    public GunItemClass[] GunItems;

    public enum ShopItemEnum
    {
        Coin,
        Shiled
    };
    //商店Item选项
    [System.Serializable]
    public class ShopItemClass
    {
        public ShopItemEnum ShopItemType;
        public int PriceNum;
        public int GainNum;
       
       
    };
    public ShopItemClass[] ShopItems;


    /// <summary>
    /// The banner returns only while DataManager.Self.IsWaitGame is set. The upgrade panel opened
    /// by SetWeaponAttribute is closed together with this panel.
    /// </summary>
    void OnDisable()
    {
        if (DataManager.Self.IsWaitGame)
        {
            Payment.Self.SetShowBannerAD();
        }
        UIManager.Self.WeaponUpPanelScript.gameObject.SetActive(false);
        UIManager.Self.SetGamePause(false);



    }

    /// <summary>
    /// Set by SetStartTeachBag1. Update then counts TempTeachDragListTime down from four seconds
    /// and starts the Bag1 teaching step once it reaches zero.
    /// </summary>
    bool IsTeachDragList;//指示教学DragList
    float TempTeachDragListTime = 4;
    void Update()
    {
        if (IsTeachDragList)//指示教学DragList
        {
            TempTeachDragListTime -= DataManager.UnscaledDeltaTime;
            if (TempTeachDragListTime <= 0)
            {
                IsTeachDragList = false;
                UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Bag1);
            }
        }

    }
    /// <summary>
    /// For coin guns, the method spends coins if possible. Otherwise it first requests a shop
    /// purchase for the shortfall and then tries to spend again. Real-money guns are handled only
    /// for indexes 6, 7 and 8, and for those the gun is granted later in PayBuyGunUseRmb. The save
    /// runs after every attempt.
    /// </summary>
    void SetBuyGun(int itemI)//购买枪
    {
        if (!GunItems[itemI].IsRmb)
        {
            if (DataManager.Self.SetUseCoin(GunItems[itemI].PriceNum))
            {
                GainGun(itemI);
            }
            else
            {
                // GetLackCoinNum gives the shortfall, and SetAiPayBuyCoin picks a shop pack from
                // it.
                SetAiPayBuyCoin(DataManager.Self.GetLackCoinNum(GunItems[itemI].PriceNum));
                
                // The gun is granted on this path only if this second spend succeeds.
                if (DataManager.Self.SetUseCoin(GunItems[itemI].PriceNum))
                {
                    GainGun(itemI);
                }


            }
        }
        else if (itemI == 6)
        {
            // The third argument comes back as payFunctionParameter.Index in PayBuyGunUseRmb, so
            // it must equal the gun index.
            Payment.Self.SetBuy(2, PayBuyGunUseRmb, 6);
                                                         
        }
        else if (itemI == 7)
        {
            Payment.Self.SetBuy(3, PayBuyGunUseRmb, 7);//使用Rmb购买                                        
                                                   
        }
        else if (itemI == 8)
        {
            Payment.Self.SetBuy(4, PayBuyGunUseRmb, 8);            
        }
        UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Bag);
        DataManager.Self.SetSaveData();
    }

    //自动购买所缺金币
    public void SetAiPayBuyCoin(int lackCoinNum)
    {
        int BuyI=0;//需要购买的哪一个
        if(lackCoinNum<= ShopItems[1].GainNum)
        {
            BuyI = 1;
        }
        else if (lackCoinNum <= ShopItems[2].GainNum)
        {
            BuyI = 2;
        }
        else if (lackCoinNum <= ShopItems[3].GainNum)
        {
            BuyI = 3;
        }
        else if (lackCoinNum <= ShopItems[4].GainNum)
        {
            BuyI = 4;
        }
        SetBuyShopItem(BuyI);
    }
    //获得枪
    public void GainGun(int itemI)
    {
        DataManager.Self.SaveIsGainGuns[itemI] = true;
        GunLists[itemI].BuyBtn.gameObject.SetActive(false);
        GunLists[itemI].AttributeBtn.gameObject.SetActive(true);
        GunLists[itemI].EquipOnObj.SetActive(false);
        GunLists[itemI].EquipOffBtn.gameObject.SetActive(true);

        DataManager.Self.SetSaveData();

    }

    //使用Rmb购买后获得一把枪
    void PayBuyGunUseRmb(PayFunctionParameterClass payFunctionParameter)
    {
        if (payFunctionParameter.IsPay)
        {
            GainGun(payFunctionParameter.Index);
        }
    }
    /// <summary>
    /// Deactivating runs OnDisable, which unpauses and restores the banner, before the teaching
    /// step and coin check below.
    /// </summary>
    void SetBagPanelReturn()//返回按钮
    {
        gameObject.SetActive(false);
        UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Bag1);

        UIManager.Self.SelectCapterPanelScript.SetCheckShowCoinAdd();
    }
    //设置UIPanel
    public void SetUiTitleItem(int itemI)
    {
        switch (itemI)
        {
            case 0:
                CurBagPanelTitleEnum = BagPanelTitleEnum.Gun;
                SetShowWeapon(DataManager.Self.SaveEquipGunI);
                break;
            case 1:
                CurBagPanelTitleEnum = BagPanelTitleEnum.BeatArm;
                SetShowWeapon(DataManager.Self.SaveEquipBeatArmI);
                UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Bag1);

                break;
            case 2:
                CurBagPanelTitleEnum = BagPanelTitleEnum.Shop;
                PlayerModelScript.ChangeWeaponModel(-1);
                break;
        }
        for (int i = 0; i < TitleItems.Length; i++)
        {
            if (i == itemI)
            {
                TitleItems[i].SwitchObjs[0].SetActive(false);
                TitleItems[i].SwitchObjs[1].SetActive(true);
                TitleItems[i].ListObj.SetActive(true);
            }
            else
            {
                TitleItems[i].SwitchObjs[0].SetActive(true);
                TitleItems[i].SwitchObjs[1].SetActive(false);
                TitleItems[i].ListObj.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Updates the preview model first, then shows BG_ON on row itemI and BG on every other row of
    /// the current tab's list. For example, on the gun tab with itemI 2, only GunLists[2] is
    /// highlighted. On the shop tab no list changes.
    /// </summary>
    private void SetShowWeapon(int itemI)
    {
        PlayerModelScript.ChangeWeaponModel(itemI);

        switch (CurBagPanelTitleEnum)
        {
            case BagPanelTitleEnum.Gun:
                //改变Lists的背景
                for (int i = 0; i < GunLists.Length; i++)
                {
                    if (i == itemI)
                    {
                        GunLists[i].BgOnObj.SetActive(true);
                        GunLists[i].BgOffObj.SetActive(false);
                    }
                    else
                    {
                        GunLists[i].BgOnObj.SetActive(false);
                        GunLists[i].BgOffObj.SetActive(true);
                    }

                }
                break;
            case BagPanelTitleEnum.BeatArm:

                //改变Lists的背景
                for (int i = 0; i < BeatArmLists.Length; i++)
                {
                    if (i == itemI)
                    {
                        BeatArmLists[i].BgOnObj.SetActive(true);
                        BeatArmLists[i].BgOffObj.SetActive(false);
                    }
                    else
                    {
                        BeatArmLists[i].BgOnObj.SetActive(false);
                        BeatArmLists[i].BgOffObj.SetActive(true);
                    }

                }
                break;
        }

    }




    /// <summary>
    /// The previously equipped row is reset using the saved index before that index is overwritten.
    /// Because of this order, re-equipping the current item still leaves it shown as equipped. The
    /// preview changes only while the BeatArm tab is open.
    /// </summary>
    void SetEquipBeatArm(int itemI)//装备BeatArm
    {
        BeatArmLists[DataManager.Self.SaveEquipBeatArmI].EquipOnObj.SetActive(false);
        BeatArmLists[DataManager.Self.SaveEquipBeatArmI].EquipOffBtn.gameObject.SetActive(true);

        DataManager.Self.SaveEquipBeatArmI = itemI;
        BeatArmLists[DataManager.Self.SaveEquipBeatArmI].EquipOnObj.SetActive(true);
        BeatArmLists[DataManager.Self.SaveEquipBeatArmI].EquipOffBtn.gameObject.SetActive(false);

        if (CurBagPanelTitleEnum == BagPanelTitleEnum.BeatArm)
        {
            SetShowWeapon(itemI);
        }
        UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Bag1);
    }
    /// <summary>
    /// Same swap order as SetEquipBeatArm. If a level is running (Player.Self is non-null), the
    /// player's gun is also changed immediately.
    /// </summary>
    public void SetEquipGun(int itemI)//装备枪
    {
        GunLists[DataManager.Self.SaveEquipGunI].EquipOnObj.SetActive(false);
        GunLists[DataManager.Self.SaveEquipGunI].EquipOffBtn.gameObject.SetActive(true);
        DataManager.Self.SaveEquipGunI = itemI;
        GunLists[DataManager.Self.SaveEquipGunI].EquipOnObj.SetActive(true);
        GunLists[DataManager.Self.SaveEquipGunI].EquipOffBtn.gameObject.SetActive(false);


        if (Player.Self)
        {
            Player.Self.ChangeGunInGame(itemI, false);

        }
        if (CurBagPanelTitleEnum == BagPanelTitleEnum.Gun)
        {
            SetShowWeapon(itemI);
        }

        UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Bag);
    }

    /// <summary>
    /// The same ShowI field receives both gun and BeatArm indexes. It is set before activation, so
    /// anything the upgrade panel does when it is enabled already sees the chosen index.
    /// </summary>
    void SetWeaponAttribute(int itemI)//武器属性
    {
        SetShowWeapon(itemI);
        UIManager.Self.WeaponUpPanelScript.ShowI = itemI;

        UIManager.Self.WeaponUpPanelScript.gameObject.SetActive(true);
        UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Bag);
    }
    //购买商店某个道具
    public void SetBuyShopItem(int itemI)
    {
        switch (itemI)
        {
            case 0:
                Payment.Self.SetBuy(9, PayBuyShop, 0);
                break;
            case 1:
                Payment.Self.SetBuy(10, PayBuyShop, 1);
                break;
            case 2:
                Payment.Self.SetBuy(11, PayBuyShop, 2);
                break;
            case 3:
                Payment.Self.SetBuy(12, PayBuyShop, 3);
                break;
            case 4:
                Payment.Self.SetBuy(13, PayBuyShop, 4);
                break;
        }
    }
    //购买商店某个道具
    void PayBuyShop(PayFunctionParameterClass payFunctionParameter)
    {
        if (payFunctionParameter.IsPay)
        {
            if (ShopItems[payFunctionParameter.Index].ShopItemType == ShopItemEnum.Shiled)
            {
                DataManager.Self.SaveShieldNum += ShopItems[payFunctionParameter.Index].GainNum;
            }
            else if (ShopItems[payFunctionParameter.Index].ShopItemType == ShopItemEnum.Coin)
            {
                DataManager.Self.SaveCoin += ShopItems[payFunctionParameter.Index].GainNum;
            }

        }
        // Player.Self is null outside a level, so nothing is resumed there.
        if (!DataManager.IsGamePause && Player.Self && !Player.Self.IsCelebrate)
        {
            Time.timeScale = 1;
        }
    }



    //开始教学商店2
    public void SetStartTeachBag1()
    {
        if (!DataManager.Self.SaveIsTeachBag1 && !UIManager.Self.TeachPanelScropt.CheckRepeat(TeachTypeEnum.Bag1))
        {
            UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Bag1);
            IsTeachDragList = true;
        }
    }

    //设置UI按钮显示
    public void SetUiButton()
    {
        //枪
        for (int i = 0; i < GunLists.Length; i++)
        {
            if (DataManager.Self.SaveIsGainGuns[i])
            {
                GunLists[i].BuyBtn.gameObject.SetActive(false);
                GunLists[i].AttributeBtn.gameObject.SetActive(true);
                if (DataManager.Self.SaveEquipGunI == i)
                {
                    GunLists[i].EquipOnObj.SetActive(true);
                    GunLists[i].EquipOffBtn.gameObject.SetActive(false);
                }
                else
                {
                    GunLists[i].EquipOnObj.SetActive(false);
                    GunLists[i].EquipOffBtn.gameObject.SetActive(true);
                }
            }
            else
            {
                if (GunItems[i].IsRmb)
                {
                    GunLists[i].BuyBtn.transform.Find("BuyGunText").GetComponent<Text>().text = GunItems[i].PriceNum.ToString();
                }
                else
                {

                    GunLists[i].BuyBtn.transform.Find("BuyGunText").GetComponent<Text>().text =GunItems[i].PriceNum+ "coins";
                }


                GunLists[i].BuyBtn.gameObject.SetActive(true);
                GunLists[i].AttributeBtn.gameObject.SetActive(false);
                GunLists[i].EquipOnObj.SetActive(false);
                GunLists[i].EquipOffBtn.gameObject.SetActive(false);

            }
        }

        //BeatArm

        for (int i = 0; i < BeatArmLists.Length; i++)
        {
            if (DataManager.Self.SaveIsGainBeatArms[i])
            {
                BeatArmLists[i].GainText.gameObject.SetActive(false);
                BeatArmLists[i].AttributeBtn.gameObject.SetActive(true);
                if (DataManager.Self.SaveEquipBeatArmI == i)
                {
                    BeatArmLists[i].EquipOnObj.SetActive(true);
                    BeatArmLists[i].EquipOffBtn.gameObject.SetActive(false);
                }
                else
                {
                    BeatArmLists[i].EquipOnObj.SetActive(false);
                    BeatArmLists[i].EquipOffBtn.gameObject.SetActive(true);
                }
            }
            else
            {
                BeatArmLists[i].GainText.text = "Unlock at day " + DataManager.Self.BeatArmGainWithSaveMainCapter[i];


                BeatArmLists[i].AttributeBtn.gameObject.SetActive(false);
                BeatArmLists[i].EquipOnObj.SetActive(false);
                BeatArmLists[i].EquipOffBtn.gameObject.SetActive(false);

            }
        }
    }

    //设置UI星星显示
    public void SetUiStar()
    {
        //枪
        for (int i = 0; i < GunLists.Length; i++)
        {
            for (int k = 0; k < GunLists[i].StarObjs.Length; k++)
            {
                if (DataManager.Self.SaveGunLevels[i] > k)
                {
                    GunLists[i].StarObjs[k].SetActive(true);
                }
                else
                {
                    GunLists[i].StarObjs[k].SetActive(false);
                }
            }


        }
        //BeatArm
        for (int i = 0; i < BeatArmLists.Length; i++)
        {
            for (int k = 0; k < BeatArmLists[i].StarObjs.Length; k++)
            {
                if (DataManager.Self.SaveBeatArmLevels[i] > k)
                {
                    BeatArmLists[i].StarObjs[k].SetActive(true);
                }
                else
                {
                    BeatArmLists[i].StarObjs[k].SetActive(false);
                }
            }


        }

    }

    /// <summary>
    /// The gift panel opens over this panel, which stays active.
    /// </summary>
    void SetShowGiftPanel()
    {
        UIManager.Self.GiftPlaneObj.SetActive(true);
        
    }
}
