// The in-level side of the boot scene's UI: the bag with its model preview, the weapon upgrade
// panel, the HUD, the pause menu, the death and win screens and the joystick.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Assembles the in-level panels in code, each under the canvas, and stores every one on UIManager;
/// Build is the only public entry, and the private builders below only create and wire objects.
/// </summary>
public static class GamePanels
{
    /// <summary>
    /// Runs from the boot scene after the DataManager and the UI camera exist and UIManager's
    /// number sprites are set: the player comes from DataManager.PlayerTF, the bag's model viewport
    /// reads ui.UICamera, and the HUD's level digits are drawn through UIManager during this call.
    /// </summary>
    public static void Build(UIManager ui, Transform canvasTF)
    {
        // The Player on DataManager.PlayerTF, the player object built by Gameplay, is what the
        // weapon upgrade panel is given.
        Player playerPrefab = Object.FindObjectOfType<DataManager>().PlayerTF.GetComponent<Player>();
        ui.GamePanelObj = BuildGamePanel(ui, canvasTF).gameObject;
        ui.JoystickObj = BuildJoystick(canvasTF);
        ui.BagPanelScript = BuildBagPanel(ui, canvasTF);
        ui.WeaponUpPanelScript = BuildWeaponUpPanel(canvasTF, playerPrefab);
        // Most panels are stored as their GameObjects; the bag and upgrade panels are stored as
        // their scripts.
        ui.GameMenuPanelObj = BuildGameMenuPanel(canvasTF).gameObject;
        ui.DeadPanelObj = BuildDeadPanel(canvasTF).gameObject;
        ui.GameWinPanelObj = BuildGameWinPanel(canvasTF).gameObject;
    }

    /// <summary>
    /// Adds the panel script T on a fresh node made by Ui.Node with its third argument false, as
    /// the combo and boss-HP nodes are; callers then fill in T's fields.
    /// </summary>
    static T Panel<T>(string name, Transform parent) where T : MonoBehaviour
    {
        return Ui.Node(name, parent, false).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Deactivates a component's object and returns it, so a built image or text can go straight
    /// into a GameObject field; on an active joystick this runs Joystick's OnDisable, which does
    /// nothing before a drag has begun.
    /// </summary>
    static GameObject Hidden(Component component)
    {
        component.gameObject.SetActive(false);
        return component.gameObject;
    }

    // Masks and bars start empty: a full mask blocks its button, a full rage bar shows the rage button.
    static Image Fill(string name, Transform parent, float fillAmount)
    {
        Image image = Ui.Image(name, parent, name);
        // Only fillAmount differs among the bars and masks: 1 for the HP bar, 0 for all the
        // others.
        image.fillAmount = fillAmount;
        return image;
    }

    /// <summary>
    /// Five StarY images named 0 to 4 under one node; each bag weapon row and the upgrade panel get
    /// such a row.
    /// </summary>
    static RectTransform Stars(string name, Transform parent)
    {
        RectTransform starsRTF = Ui.Node(name, parent);
        for (int i = 0; i < 5; i++)
        {
            Ui.Image(i.ToString(), starsRTF, "StarY");
        }
        return starsRTF;
    }

    static TweenScale AddTweenScale(GameObject obj, float from)
    {
        // Scales from (from, from, 1) to one in 0.3 seconds, leaving z at 1; a from of 3 starts at
        // three times the size.
        TweenScale tween = obj.AddComponent<TweenScale>();
        tween.from = new Vector3(from, from, 1);
        tween.to = Vector3.one;
        tween.duration = 0.3f;
        return tween;
    }

    static TweenPosition AddTweenPosition(GameObject obj, Vector3 from)
    {
        TweenPosition tween = obj.AddComponent<TweenPosition>();
        tween.from = from;
        // The end point is taken when this runs, so callers place the object first: a mission star
        // moved to (200, 0, 0) just before goes from (0, 300, 0) to there.
        tween.to = obj.transform.localPosition;
        tween.duration = 0.3f;
        return tween;
    }

    static GamePanel BuildGamePanel(UIManager ui, Transform canvasTF)
    {
        // The HUD: health, experience, coins, gun and ammo, combo, the rage, melee, shield and
        // random-prop buttons, buff timers, the win goal, boss and protege health, hint arrows and
        // banners.
        GamePanel game = Panel<GamePanel>("GamePanel", canvasTF);
        Transform gameTF = game.transform;
        game.HurtBgObj = Hidden(Ui.Image("HurtBg", gameTF, "HurtBg"));

        Ui.Text("LevelLabel", gameTF, "Lv");
        // Two digit images for the player's level, drawn with the yellow number sprites.
        game.PlayerLevelNumImages = Ui.Digits("LevelNum", gameTF, 2, true);
        game.PlayerLevelNumSpriteType = NumSpriteTypeEnum.Yellow;
        // GamePanel draws the level only once it differs from 0, so it starts drawn as 0.
        ui.SetImageNumber(0, game.PlayerLevelNumImages, game.PlayerLevelNumSpriteType, true, false);
        game.HPImage = Fill("HPBar", gameTF, 1);
        game.ExpImage = Fill("EXPBar", gameTF, 0);
        game.CoinText = Ui.Text("CoinText", gameTF, "0");
        game.AddBtn = Ui.Button("AddCoinBtn", gameTF, "+");
        game.GunImage = Ui.Image("GunImage", gameTF, "Gun0");
        // Nine gun sprites, as many as the guns the player prefab carries.
        game.GunSprites = Ui.Sprites("Gun", 9);
        game.BulletNumberText = Ui.Text("BulletNumberText", gameTF, "0");
        game.ReloadBulletBtn = Ui.Button("ReloadBtn", gameTF, "Reload");
        game.MenuBtn = Ui.Button("GameMenuBtn", gameTF, "Menu");
        game.BagBtn = Ui.Button("GameBagBtn", gameTF, "Bag");

        game.ComboKillObj = Ui.Node("ComboKill", gameTF, false).gameObject;
        Ui.Image("ComboImage", game.ComboKillObj.transform, "Combo");
        game.ComboKillNumImages = Ui.Digits("ComboNum", game.ComboKillObj.transform, 3, false);
        game.ComboKillNumSpriteType = NumSpriteTypeEnum.Red;
        // The tween sits on the node holding the combo digits, so all three scale down together
        // from twice their size.
        game.ComboKillNumTweenScale = AddTweenScale(game.ComboKillNumImages[0].transform.parent.gameObject, 2);

        game.ViolentImage = Fill("RageBar", gameTF, 0);
        game.ViolentBtn = Ui.Button("RageBtn", gameTF, "Rage");
        game.BeatBtn = Ui.Button("BeatBtn", gameTF, "Melee");
        game.BeatMaskImage = Fill("BeatMask", game.BeatBtn.transform, 0);
        game.ShieldBtn = Ui.Button("ShieldBtn", gameTF, null, "Shield");
        game.ShieldText = Ui.Text("ShieldText", game.ShieldBtn.transform, "0");
        game.ShieldMaskImage = Fill("ShieldMask", game.ShieldBtn.transform, 0);
        game.RandomPropBtn = Ui.Button("RandomPropBtn", gameTF, null, "RandomProp");
        game.RandomPropCoinText = Ui.Text("RandomPropCoinText", game.RandomPropBtn.transform, "0");
        game.RandomPropMaskImage = Fill("RandomPropMask", game.RandomPropBtn.transform, 0);
        game.PropHintImage = Ui.Image("PropHint", gameTF);
        Hidden(game.PropHintImage);
        // In the same order as Prop.PropI and Gameplay's prop prefabs, 0 Bomb to 5 Shield.
        game.PropHintSprites = new Sprite[6];
        string[] propNames = { "PropBomb", "PropBullet", "PropGear", "PropGunBox", "PropHP", "PropShield" };
        for (int i = 0; i < propNames.Length; i++)
        {
            game.PropHintSprites[i] = Ui.Sprite(propNames[i]);
        }

        // Each timer is an icon shown while its effect lasts, with a mask filling as it runs out.
        RectTransform buffsRTF = Ui.Node("Buffs", gameTF);
        // Makes a hidden icon under Buffs, passing its name twice to Ui.Image, gives its object
        // back through timerObj and returns the mask image inside it.
        Image Timer(string name, out GameObject timerObj)
        {
            Image iconImage = Ui.Image(name, buffsRTF, name);
            timerObj = Hidden(iconImage);
            return Fill("Mask", iconImage.transform, 0);
        }
        game.DeBuffPoisonMaskImage = Timer("DeBuffPoison", out game.DeBuffPoisonObj);
        game.DeBuffSpeedMaskImage = Timer("DeBuffSpeed", out game.DeBuffSpeedObj);
        game.BuffSpeedMaskImage = Timer("BuffSpeed", out game.BuffSpeedObj);
        // The fields named for attack take the BuffCritical icon, the buff that Prop index 1
        // starts through SetBuffCritical.
        game.BuffAttackMaskImage = Timer("BuffCritical", out game.BuffAttackObj);
        game.BuffShieldMaskImage = Timer("BuffShield", out game.BuffShieldObj);
        game.TrialGunMaskImage = Timer("TrialGun", out game.TrialGunObj);

        game.WinHintObj = Ui.Node("WinHint", gameTF).gameObject;
        Transform winHintTF = game.WinHintObj.transform;
        game.WinConditionText = Ui.Text("WinConditionText", winHintTF);
        // The count shows 0 until it first changes.
        Image[] curNumImages = Ui.Digits("CurWinConditionNum", winHintTF, 3, false);
        foreach (Image numImage in curNumImages)
        {
            numImage.sprite = Ui.Sprite("WhiteNum0");
        }
        // Only the digits' parents are kept for the current and target counts; the target digits
        // keep whatever sprite Ui.Digits gave them.
        game.CurWinConditionNumParentRTF = (RectTransform)curNumImages[0].transform.parent;
        game.SlashObj = Ui.Text("Slash", winHintTF, "/").gameObject;
        game.WinConditionNumParentRTF = (RectTransform)Ui.Digits("WinConditionNum", winHintTF, 3, false)[0].transform.parent;

        game.BossHpObj = Ui.Node("BossHp", gameTF, false).gameObject;
        Ui.Image("BossHpBg", game.BossHpObj.transform, "BossHpBg");
        game.BossHpRedRTF = Ui.Image("BossHpRed", game.BossHpObj.transform, "BossHpRed").rectTransform;
        // The red bar's full size, 400 by 20 canvas units.
        game.BossHpRedRTF.sizeDelta = new Vector2(400, 20);
        // Only the protege bar's parent object is kept; its background and fill images are not
        // stored in fields.
        game.ProtegeHpObj = Ui.Node("ProtegeHp", gameTF, false).gameObject;
        Ui.Image("HpBg", game.ProtegeHpObj.transform, "HpBg");
        Ui.Image("Hp", game.ProtegeHpObj.transform, "Hp");

        // Each arrow is a HintPosition node whose HintRotation is an image named like the node;
        // three are made, for the protege, the boss and the win point.
        HintPosition Arrow(string name)
        {
            HintPosition hint = Ui.Node(name, gameTF).gameObject.AddComponent<HintPosition>();
            hint.HintRotation = Ui.Image("Arrow", hint.transform, name).rectTransform;
            return hint;
        }
        game.ProtegeHintPositionScript = Arrow("ProtegeArrow");
        game.BossHintPositionScript = Arrow("BossArrow");
        game.WinPointHintPositionScript = Arrow("WinPointArrow");

        // Hidden banners: the rage text slides up from y -100, and the zombie-tide and boss texts
        // shrink from three times their size.
        game.PlayerViolentHintObj = Hidden(Ui.Text("RageHint", gameTF, "Rage mode!"));
        AddTweenPosition(game.PlayerViolentHintObj, new Vector3(0, -100, 0));
        game.ZombieViolentHintObj = Hidden(Ui.Text("ZombieTideHint", gameTF, "Zombie tide!"));
        AddTweenScale(game.ZombieViolentHintObj, 3);
        game.ZombieViolentHintAC = Ui.Clip("ZombieTide");
        game.BossHintObj = Hidden(Ui.Text("BossHint", gameTF, "The boss is coming!"));
        AddTweenScale(game.BossHintObj, 3);
        return game;
    }

    /// <summary>
    /// The joystick sits at (-450, -200) in canvas units and starts hidden; Ui.Drag routes drag
    /// begin, move and end to Joystick, which reads the pointer from Input rather than from the
    /// event data.
    /// </summary>
    static GameObject BuildJoystick(Transform canvasTF)
    {
        Image joystickImage = Ui.Image("Joystick", canvasTF, "JoystickBg");
        joystickImage.transform.localPosition = new Vector3(-450, -200, 0);
        Joystick joystick = joystickImage.gameObject.AddComponent<Joystick>();
        Ui.Drag(joystick.gameObject, joystick.SetBeginDrag, joystick.SetDrag, joystick.SetEndDrag);
        return Hidden(joystick);
    }

    static BagPanel BuildBagPanel(UIManager ui, Transform canvasTF)
    {
        // The bag: three tabs with their lists, the gun and melee rows, the shop, and a player
        // model seen through its own camera.
        BagPanel bag = Panel<BagPanel>("BagPanel", canvasTF);
        Transform bagTF = bag.transform;
        bag.BagPanelReturnBtn = Ui.Button("BagReturnBtn", bagTF, "Return");
        bag.GiftBtn = Ui.Button("BagGiftBtn", bagTF, "Gift");

        // Tab i has its button (SwitchObjs[0]), its chosen look (SwitchObjs[1]) and its list.
        string[] titles = { "Gun", "BeatArm", "Shop" };
        string[] labels = { "Guns", "Melee", "Shop" };
        bag.TitleItems = new BagPanel.TitleItemClass[titles.Length];
        for (int i = 0; i < titles.Length; i++)
        {
            bag.TitleItems[i] = new BagPanel.TitleItemClass();
            // SwitchObjs[1] shows the label in brackets, as [Guns]; node names follow titles, so
            // tab 1's button is BeatArmTab.
            bag.TitleItems[i].SwitchObjs[0] = Ui.Button(titles[i] + "Tab", bagTF, labels[i]).gameObject;
            bag.TitleItems[i].SwitchObjs[1] = Ui.Text(titles[i] + "TabOn", bagTF, "[" + labels[i] + "]").gameObject;
            bag.TitleItems[i].ListObj = Ui.Node(titles[i] + "ListObj", bagTF).gameObject;
        }

        // Gun and melee rows are named by index; a row's own button shows that weapon on the model.
        Transform WeaponRow(Transform listTF, int i, string icon)
        {
            // Rows are 160 apart along x, the ItemWidth UIDragList is given below, so gun row 8
            // sits at x 1280 under its list node.
            Transform rowTF = Ui.Button(i.ToString(), listTF, null, icon + i).transform;
            rowTF.localPosition = new Vector3(i * 160, 0, 0);
            Ui.Image("BG", rowTF, "RowBg");
            // The highlighted background starts hidden; the plain one shows.
            Hidden(Ui.Image("BG_ON", rowTF, "RowBgOn"));
            Ui.Text("EquipOn", rowTF, "Equipped");
            Ui.Button("EquipOff", rowTF, "Equip");
            Ui.Button("AttributeButton", rowTF, "Attributes");
            Stars("StarY", Ui.Node("Star", rowTF));
            return rowTF;
        }

        Transform gunListObjTF = bag.TitleItems[0].ListObj.transform;
        bag.GunListParentTF = Ui.Node("GunList", gunListObjTF);
        bag.GunListParentTF.localPosition = new Vector3(-240, 0, 0);
        bag.GunItems = new BagPanel.GunItemClass[9];
        // The bag tutorial's first step buys gun 1: the first day's smallest reward (200) pays for it.
        int[] gunPrices = { 0, 200, 1000, 2000, 3000, 5000, 6, 8, 10 };
        for (int i = 0; i < bag.GunItems.Length; i++)
        {
            // The last three guns, i >= 6, are marked IsRmb, with the much smaller price numbers
            // 6, 8 and 10; gun 0 costs 0.
            bag.GunItems[i] = new BagPanel.GunItemClass { PriceNum = gunPrices[i], IsRmb = i >= 6 };
            Ui.Text("BuyGunText", Ui.Button("BuyButton", WeaponRow(bag.GunListParentTF, i, "Gun")).transform);
        }
        // The gun list drags sideways: nine rows, four shown at a time, each 160 wide, with < and
        // > buttons beside it; its drag events go to UIDragList.
        UIDragList dragList = bag.GunListParentTF.gameObject.AddComponent<UIDragList>();
        dragList.LeftBtn = Ui.Button("GunLeftBtn", gunListObjTF, "<");
        dragList.RightBtn = Ui.Button("GunRightBtn", gunListObjTF, ">");
        dragList.AllItemNumber = bag.GunItems.Length;
        dragList.ShowItemNumber = 4;
        dragList.ItemWidth = 160;
        Ui.Drag(dragList.gameObject, dragList.SetBeginDrag, dragList.SetDrag, dragList.SetEndDrag);

        bag.BeatArmListParentTF = Ui.Node("BeatArmList", bag.TitleItems[1].ListObj.transform);
        // Four melee rows, as many as the player prefab's BeatArms and the model's BeatArm parts.
        for (int i = 0; i < 4; i++)
        {
            Ui.Text("Text", WeaponRow(bag.BeatArmListParentTF, i, "BeatArm"));
        }

        bag.ShopListParentTF = Ui.Node("ShopList", bag.TitleItems[2].ListObj.transform);
        bag.ShopItems = new BagPanel.ShopItemClass[5];
        // Item 0 is of the Shiled type and gains 5 for a price of 2; items 1 to 4 gain coins, from
        // 1000 for 2 up to 12000 for 10.
        int[] shopPrices = { 2, 2, 4, 6, 10 };
        int[] shopGains = { 5, 1000, 3000, 6000, 12000 };
        for (int i = 0; i < bag.ShopItems.Length; i++)
        {
            bag.ShopItems[i] = new BagPanel.ShopItemClass
            {
                ShopItemType = i == 0 ? BagPanel.ShopItemEnum.Shiled : BagPanel.ShopItemEnum.Coin,
                PriceNum = shopPrices[i],
                GainNum = shopGains[i],
            };
            Transform shopTF = Ui.Image(i.ToString(), bag.ShopListParentTF, "Shop" + i).transform;
            Ui.Text("BuyText", shopTF);
            Ui.Text("PriceText", shopTF);
            Ui.Button("BuyButton", shopTF, "Buy");
        }

        // The preview turns in the world below the UI; its camera draws it inside the corners.
        PlayerModel model = BuildPlayerModel(bagTF);
        bag.PlayerModelScript = model;
        GameObject cameraObj = new GameObject("PlayerModelCamera");
        cameraObj.transform.SetParent(bagTF, false);
        // The camera stands 1 above and 5 behind the model, which is 1000 below the bag node, so
        // it looks at the model from far below the UI.
        cameraObj.transform.localPosition = model.transform.localPosition + new Vector3(0, 1, -5);
        cameraObj.AddComponent<Camera>().orthographic = true;
        // UIViewport gets the UI camera and two corner nodes, (-300, 250) and (-50, -50), a box
        // 250 wide and 300 tall left of the bag's centre.
        UIViewport viewport = cameraObj.AddComponent<UIViewport>();
        viewport.sourceCamera = ui.UICamera;
        viewport.topLeft = Ui.Node("ModelTopLeft", bagTF);
        viewport.topLeft.localPosition = new Vector3(-300, 250, 0);
        viewport.bottomRight = Ui.Node("ModelBottomRight", bagTF);
        viewport.bottomRight.localPosition = new Vector3(-50, -50, 0);
        viewport.fullSize = 2;
        return bag;
    }

    static PlayerModel BuildPlayerModel(Transform parentTF)
    {
        // The preview holds one inactive part per gun (nine) and per melee weapon (four), under a
        // node 1000 below its parent.
        GameObject modelObj = new GameObject("PlayerModel");
        modelObj.transform.SetParent(parentTF, false);
        modelObj.transform.localPosition = new Vector3(0, -1000, 0);
        PlayerModel model = modelObj.AddComponent<PlayerModel>();
        GameObject Part(string name)
        {
            GameObject partObj = new GameObject(name);
            partObj.transform.SetParent(modelObj.transform, false);
            partObj.SetActive(false);
            return partObj;
        }
        model.GunModels = new PlayerModel.GunModelClass[9];
        for (int i = 0; i < model.GunModels.Length; i++)
        {
            model.GunModels[i] = new PlayerModel.GunModelClass { Objs = new[] { Part("Gun" + i) } };
        }
        model.BeatArmObjs = new GameObject[4];
        for (int i = 0; i < model.BeatArmObjs.Length; i++)
        {
            model.BeatArmObjs[i] = Part("BeatArm" + i);
        }

        // Layer 0 walks; layer 1 holds the arm actions, each played once while its flag is set.
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        controller.AddState(0, "Idle", 1, true);
        controller.AddState(0, "Walk", 1, true);
        // Walk and Idle swap on IsMove alone, and both loop.
        controller.AddTransition(0, "Idle", "Walk", a => a.GetBool("IsMove"));
        controller.AddTransition(0, "Walk", "Idle", a => !a.GetBool("IsMove"));
        controller.AddState(1, "Stand", 1, true);
        string[] actions = { "Reload0", "Reload1", "Reload2", "Beat", "Celebrate" };
        for (int i = 0; i < actions.Length; i++)
        {
            string flag = i < 3 ? "IsReload" : "Is" + actions[i];
            // Copied each pass so every transition lambda keeps its own index instead of sharing
            // the loop variable's last value.
            int gunType = i;
            controller.AddState(1, actions[i], 1.5f, false);
            // The first three actions are reloads sharing IsReload and chosen by GunType: with
            // IsReload set and GunType 1 the layer plays Reload1; Beat and Celebrate (gunType 3
            // and 4) skip that check, and a GunType above 2 starts no reload.
            controller.AddTransition(1, "Stand", actions[i], a => a.GetBool(flag) && (gunType > 2 || a.GetInteger("GunType") == gunType));
            // Each action lasts 1.5 and does not loop; the layer goes back to Stand only once its
            // flag is cleared.
            controller.AddTransition(1, actions[i], "Stand", a => !a.GetBool(flag));
        }
        model.ThisAnimator = modelObj.AddComponent<Animator>();
        model.ThisAnimator.runtimeAnimatorController = controller;
        // The bag pauses the game, and the preview plays on.
        model.ThisAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
        return model;
    }

    static WeaponUpPanel BuildWeaponUpPanel(Transform canvasTF, Player playerPrefab)
    {
        // The upgrade panel: a gun page and a melee page, each with its image, sprites and
        // attribute names, then three attribute bars, a star row and the upgrade buttons with
        // their texts.
        WeaponUpPanel weaponUp = Panel<WeaponUpPanel>("WeaponUpPanel", canvasTF);
        Transform weaponUpTF = weaponUp.transform;
        weaponUp.PlayerPrefabScript = playerPrefab;
        weaponUp.GunBgObj = Ui.Image("GunBg", weaponUpTF, "GunBg").gameObject;
        weaponUp.GunImage = Ui.Image("GunImage", weaponUp.GunBgObj.transform);
        Ui.Text("AttributeNames", weaponUp.GunBgObj.transform, "Attack / Bullets / Critical");
        weaponUp.GunSprits = Ui.Sprites("Gun", 9);
        weaponUp.BeatArmBgObj = Ui.Image("BeatArmBg", weaponUpTF, "BeatArmBg").gameObject;
        weaponUp.BeatArmImage = Ui.Image("BeatArmImage", weaponUp.BeatArmBgObj.transform);
        Ui.Text("AttributeNames", weaponUp.BeatArmBgObj.transform, "Attack / Speed / Force");
        weaponUp.BeatArmSprits = Ui.Sprites("BeatArm", 4);
        // Three bars, one per attribute, in the order the names above give.
        weaponUp.AttributeImages = new Image[3];
        for (int i = 0; i < weaponUp.AttributeImages.Length; i++)
        {
            weaponUp.AttributeImages[i] = Fill("AttributeBar" + i, weaponUpTF, 0);
        }
        weaponUp.StarParentTF = Stars("Stars", weaponUpTF);
        weaponUp.ReturnBtn = Ui.Button("WeaponUpReturnBtn", weaponUpTF, "Return");
        weaponUp.UpgradeBtn = Ui.Button("UpgradeBtn", weaponUpTF, "Upgrade");
        weaponUp.UpgradeText = Ui.Text("UpgradeText", weaponUp.UpgradeBtn.transform);
        weaponUp.MaxUpgradeBtn = Ui.Button("MaxUpgradeBtn", weaponUpTF, "Max upgrade");
        weaponUp.MaxUpgradeText = Ui.Text("MaxUpgradeText", weaponUp.MaxUpgradeBtn.transform);

        // Upgrades cost more for the later weapons; each level adds half the base price.
        weaponUp.GunUpPrices = new int[9];
        weaponUp.GunUpPriceUpWithLevels = new int[9];
        weaponUp.GunMaxUpRmbs = new int[9];
        for (int i = 0; i < 9; i++)
        {
            // Gun i costs 200 + 100i to upgrade and 100 + 50i more per level: gun 4 starts at 600
            // and adds 300.
            weaponUp.GunUpPrices[i] = 200 + 100 * i;
            weaponUp.GunUpPriceUpWithLevels[i] = 100 + 50 * i;
            // Integer division makes the max-upgrade price 2 for guns 0 to 2, 4 for guns 3 to 5
            // and 6 for guns 6 to 8.
            weaponUp.GunMaxUpRmbs[i] = 2 * (i / 3 + 1);
        }
        weaponUp.BeatArmUpPrices = new int[4];
        weaponUp.BeatArmUpPriceUpWithLevels = new int[4];
        for (int i = 0; i < 4; i++)
        {
            // Melee weapons run the same way from 300: weapon 3 starts at 900 and adds 450 a
            // level.
            weaponUp.BeatArmUpPrices[i] = 300 + 200 * i;
            weaponUp.BeatArmUpPriceUpWithLevels[i] = 150 + 100 * i;
        }
        weaponUp.BeatArmMaxUpRmb = 4;
        return weaponUp;
    }

    static GameMenuPanel BuildGameMenuPanel(Transform canvasTF)
    {
        // The pause menu: return, restart, give up, and the music and sound toggles.
        GameMenuPanel menu = Panel<GameMenuPanel>("GameMenuPanel", canvasTF);
        Transform menuTF = menu.transform;
        Ui.Text("TitleText", menuTF, "Paused");
        menu.ReturnGameBtn = Ui.Button("MenuReturnBtn", menuTF, "Return");
        menu.RestartBtn = Ui.Button("MenuRestartBtn", menuTF, "Restart");
        menu.GiveupBtn = Ui.Button("MenuGiveUpBtn", menuTF, "Give up");
        // Each toggle shows the icon of what a tap would do: sound is on at first, so "to off".
        Button AudioBtn(string name, out GameObject toOnObj, out GameObject toOffObj)
        {
            // The button is named MenuMusicBtn or MenuSoundBtn, and the same word prefixes its two
            // icon images, as MusicToOn and MusicToOff.
            Button audioBtn = Ui.Button("Menu" + name + "Btn", menuTF, name);
            toOnObj = Hidden(Ui.Image("ToOn", audioBtn.transform, name + "ToOn"));
            toOffObj = Ui.Image("ToOff", audioBtn.transform, name + "ToOff").gameObject;
            return audioBtn;
        }
        menu.BgAudioBtn = AudioBtn("Music", out menu.BgAudioToOnObj, out menu.BgAudioToOffObj);
        menu.EffectAudioBtn = AudioBtn("Sound", out menu.EffectAudioToOnObj, out menu.EffectAudioToOffObj);
        return menu;
    }

    static DeadPanel BuildDeadPanel(Transform canvasTF)
    {
        // The death screen: revive, open the bag, or give up.
        DeadPanel dead = Panel<DeadPanel>("DeadPanel", canvasTF);
        Ui.Text("TitleText", dead.transform, "You died");
        dead.ReviveBtn = Ui.Button("ReviveBtn", dead.transform, "Revive");
        dead.BagBtn = Ui.Button("DeadBagBtn", dead.transform, "Bag");
        dead.GiveUpBtn = Ui.Button("DeadGiveUpBtn", dead.transform, "Give up");
        return dead;
    }

    static GameWinPanel BuildGameWinPanel(Transform canvasTF)
    {
        GameWinPanel win = Panel<GameWinPanel>("GameWinPanel", canvasTF);
        win.WinObj = Ui.Image("WinTitle", win.transform, "Win").gameObject;
        // Placed before its tweens, the title slides in from (0, 400, 0) to (0, 200, 0) while
        // shrinking from twice its size.
        win.WinObj.transform.localPosition = new Vector3(0, 200, 0);
        AddTweenPosition(win.WinObj, new Vector3(0, 400, 0));
        AddTweenScale(win.WinObj, 2);
        win.WinAC = Ui.Clip("Win");
        win.StarAC = Ui.Clip("Star");

        // Everything but the title shows once the player's celebration ends.
        win.OtherParentObj = Ui.Node("WinInfo", win.transform).gameObject;
        Transform otherTF = win.OtherParentObj.transform;
        win.MissionTexts = new Text[3];
        win.MissionStarObjs = new GameObject[3];
        win.StarEffectObj = new GameObject[3];
        // Three mission rows, each a text with its star and a hidden star effect; index i of all
        // three arrays belongs to mission i.
        for (int i = 0; i < 3; i++)
        {
            win.MissionTexts[i] = Ui.Text("Mission" + i, otherTF);
            win.MissionStarObjs[i] = Ui.Image("Star", win.MissionTexts[i].transform, "StarY").gameObject;
            win.MissionStarObjs[i].transform.localPosition = new Vector3(200, 0, 0);
            AddTweenPosition(win.MissionStarObjs[i], new Vector3(0, 300, 0));
            AddTweenScale(win.MissionStarObjs[i], 3);
            win.StarEffectObj[i] = Hidden(Ui.Image("StarEffect", win.MissionTexts[i].transform, "StarEffect"));
        }
        // Coin and EXP results, then the return, share, rate and more-games buttons, all under
        // WinInfo.
        Ui.Text("CoinLabel", otherTF, "Coins");
        win.CoinText = Ui.Text("WinCoinText", otherTF);
        Ui.Text("ExpLabel", otherTF, "EXP");
        win.ExpText = Ui.Text("WinExpText", otherTF);
        win.ReturnBtn = Ui.Button("WinReturnBtn", otherTF, "Return");
        win.ShareBtn = Ui.Button("ShareBtn", otherTF, "Share");
        win.RateBtn = Ui.Button("RateBtn", otherTF, "Rate");
        win.MoreBtn = Ui.Button("MoreBtn", otherTF, "More games");

        // One reward a zombie level; branch chapters pay a little less.
        win.MainChapterRewards = new GameWinPanel.RewardClass[5];
        win.BranchChapterRewards = new GameWinPanel.RewardClass[5];
        for (int i = 0; i < 5; i++)
        {
            // Main reward for zombie level i: 200(i + 1) coins and 100(i + 1) EXP, plus 100 and 50
            // for each star; level 2 gives 600 and 300 before stars.
            win.MainChapterRewards[i] = new GameWinPanel.RewardClass { CoinNum = 200 * (i + 1), ExpNum = 100 * (i + 1), CoinUpWithStarNum = 100, ExpUpWithStarNum = 50 };
            // Branch chapters at level 2 give 450 coins and 240 EXP, plus 50 and 30 a star.
            win.BranchChapterRewards[i] = new GameWinPanel.RewardClass { CoinNum = 150 * (i + 1), ExpNum = 80 * (i + 1), CoinUpWithStarNum = 50, ExpUpWithStarNum = 30 };
        }
        return win;
    }
}
