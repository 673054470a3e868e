// The chapter map side of the boot scene's UI: the loading screen, the chapter map with its menu,
// preface and clouds, the briefing, the about and gift panels, and the tutorial overlay.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the chapter map, the chapter briefing, the gift, about and loading panels and the
/// tutorial overlay under the boot canvas, and stores each one on the UIManager passed in. Build
/// makes the map and the briefing first and moves them to the back of the canvas, then the smaller
/// panels, and the tutorial last. The tutorial's stages point at controls of the map and the
/// briefing, and at the game panel, joystick, bag and weapon-upgrade objects, which ui must already
/// hold. Every panel starts inactive except the loading panel, and Panel&lt;T&gt; makes each small
/// panel an image that carries its script.
/// </summary>
public static class MapPanels
{
    /// <summary>
    /// Handed to the loading panel as its TipStrings array. The array is shared, not copied.
    /// </summary>
    static readonly string[] TipStrings = {
        "Drag the joystick to move. You shoot on your own.",
        "Shoot barrels to blow up the zombies near them.",
        "Upgrade your guns in the bag.",
        "Combo kills fill the rage bar.",
    };

    /// <summary>
    /// The order matters. The tutorial is built last because BuildTeachPanel reads controls made by
    /// the earlier calls, and it also reads ui.GamePanelObj, ui.JoystickObj, ui.BagPanelScript and
    /// ui.WeaponUpPanelScript, so these must be set before Build is called.
    /// </summary>
    public static void Build(UIManager ui, Transform canvasTF)
    {
        SelectCapterPanel selectCapter = BuildSelectCapterPanel(ui, canvasTF);
        CapterPanel capter = BuildCapterPanel(canvasTF);
        // The map lies under every other panel, the briefing right above it.
        selectCapter.transform.SetAsFirstSibling();
        // This must follow SetAsFirstSibling: index 1 counts the map at index 0, so the briefing
        // lands right above it.
        capter.transform.SetSiblingIndex(1);
        ui.SelectCapterPanelScript = selectCapter;
        ui.CapterPanelObj = capter.gameObject;

        // Panel gives an inactive image object, so the gift panel stays hidden until something
        // activates it.
        GiftPanel gift = Panel<GiftPanel>("GiftPanel", canvasTF);
        Ui.Text("TitleText", gift.transform, "Gift");
        gift.RedeemCodeBtn = Ui.Button("RedeemCodeBtn", gift.transform, "Enter code");
        gift.RedeemGiftBtn = Ui.Button("RedeemGiftBtn", gift.transform, "Free refill");
        gift.ReturnBtn = Ui.Button("ReturnBtn", gift.transform, "Return");
        ui.GiftPlaneObj = gift.gameObject;

        AboutPanel about = Panel<AboutPanel>("AboutPanel", canvasTF);
        about.AboutText = Ui.Text("AboutText", about.transform, "About");
        about.ReturnBtn = Ui.Button("ReturnBtn", about.transform, "Return");
        ui.AboutPlaneObj = about.gameObject;

        // The loading panel is the only one active at boot: its Start loads the first scene.
        LoadPanel load = Panel<LoadPanel>("LoadPanel", canvasTF);
        // Panel<T> created this object inactive, so it has to be switched on here.
        load.gameObject.SetActive(true);
        // Object.FindObjectOfType gives null when no DataManager is in the scene, so one must
        // exist before Build runs.
        load.DataManagerScript = Object.FindObjectOfType<DataManager>();
        // Only the image's RectTransform is kept; the 600 by 20 size below is set on that same
        // rect.
        load.ProgressRTF = Ui.Image("Progress", load.transform, "Progress").rectTransform;
        load.ProgressRTF.sizeDelta = new Vector2(600, 20);
        load.TipText = Ui.Text("TipText", load.transform);
        load.TipStrings = TipStrings;
        ui.LoadPanelScript = load;

        // This comes last: the stages capture transforms of the map and briefing built above, as
        // well as the game and bag controls already on ui.
        ui.TeachPanelScropt = BuildTeachPanel(ui, canvasTF, selectCapter, capter);
    }

    /// <summary>
    /// A panel object with a background image of its own name, inactive until opened.
    /// </summary>
    static T Panel<T>(string name, Transform parent) where T : MonoBehaviour
    {
        // The object takes the panel's name, and its sprite takes the name plus "Bg". For example,
        // "GiftPanel" gets the sprite "GiftPanelBg".
        Image bgImage = Ui.Image(name, parent, name + "Bg");
        bgImage.gameObject.SetActive(false);
        // The script sits on the background image's own object, so GetComponent<Image> on the
        // panel finds that background, as the preface relies on below.
        return bgImage.gameObject.AddComponent<T>();
    }

    static SelectCapterPanel BuildSelectCapterPanel(UIManager ui, Transform canvasTF)
    {
        // The map panel is a plain node, not a Panel image, and it is created inactive.
        SelectCapterPanel panel = Ui.Node("SelectCapterPanel", canvasTF, false).gameObject.AddComponent<SelectCapterPanel>();
        Transform panelTF = panel.transform;
        panel.UIManagerScript = ui;

        panel.MapRTF = Ui.Image("Map", panelTF, "Map").rectTransform;
        panel.MapRTF.sizeDelta = new Vector2(2000, 1200);
        // The drag handlers go on the 2000 by 1200 map image itself, so dragging the map calls the
        // panel's SetBeginDrag, SetDrag and SetEndDrag.
        Ui.Drag(panel.MapRTF.gameObject, panel.SetBeginDrag, panel.SetDrag, panel.SetEndDrag);

        // The main chapters zigzag left to right across the map, the branch points between them.
        panel.MainCapterParentRTF = Ui.Node("MainCapters", panel.MapRTF);
        panel.MainCapterNormalSprite = Ui.Sprite("CapterNormal");
        panel.MainCapterBossSprite = Ui.Sprite("CapterBoss");
        // The x position steps by 40 from -380, and the y position flips between -80 and 80.
        // Chapter 0 sits at (-380, -80), chapter 1 at (-340, 80), and chapter 19 at (380, 80).
        for (int i = 0; i < 20; i++)
        {
            RectTransform capterRTF = Ui.Node("Capter" + i, panel.MainCapterParentRTF);
            capterRTF.localPosition = new Vector3(-380 + i * 40, i % 2 == 0 ? -80 : 80);
            // BigBtn must be the first child of each chapter node: the tutorial's first stage
            // picks it with GetChild(0).GetChild(0).
            Ui.Button("BigBtn" + i, capterRTF);
            // The small button has no label and uses the sprite "CapterSmall" instead of its own
            // name.
            Ui.Button("SmallBtn" + i, capterRTF, null, "CapterSmall");
        }
        panel.BranchCapterParentRTF = Ui.Node("BranchCapters", panel.MapRTF);
        panel.BranchCapterNormalSprite = Ui.Sprite("BranchNormal");
        panel.BranchCapterBossSprite = Ui.Sprite("BranchBoss");
        // SetBranchCapter draws from 5 + SaveMainCapterI / 2 points, 15 once the last chapter is won.
        for (int i = 0; i < 5 + 20 / 2; i++)
        {
            // Fifteen buttons: x runs from -350 to 350 in steps of 50, and y alternates between
            // 200 and -200.
            Ui.Button("Branch" + i, panel.BranchCapterParentRTF).transform.localPosition = new Vector3(-350 + i * 50, i % 2 == 0 ? 200 : -200);
        }

        RectTransform cloudsRTF = Ui.Node("Clouds", panelTF);
        CloudCreate cloudCreate = cloudsRTF.gameObject.AddComponent<CloudCreate>();
        cloudCreate.CloudParentRTF = cloudsRTF;
        cloudCreate.CreateCD = 6;
        cloudCreate.CloudsRTF = new RectTransform[3];
        for (int i = 0; i < cloudCreate.CloudsRTF.Length; i++)
        {
            // The lambda captures this per-iteration local, not the shared loop variable i.
            string cloudName = "Cloud" + i;
            cloudCreate.CloudsRTF[i] = Engine.BuildAsset(() =>
            {
                // The cloud is created with no parent. Whatever Engine.BuildAsset returns for it
                // is kept by its RectTransform as one of CloudCreate's three clouds.
                Image cloudImage = Ui.Image(cloudName, null, cloudName);
                cloudImage.gameObject.AddComponent<CloudMove>();
                return cloudImage.gameObject;
            }).GetComponent<RectTransform>();
        }

        Ui.Text("LevelLabel", panelTF, "Lv");
        // Two digit images, each inside a cell frame of its own (see Ui.Digits).
        panel.PlayerLevelNumImages = Ui.Digits("LevelNum", panelTF, 2, true);
        panel.PlayerLevelNumSpriteType = NumSpriteTypeEnum.White;
        panel.ExpImage = Ui.Image("ExpBar", panelTF, "ExpBar");
        Ui.Text("DayLabel", panelTF, "Day");
        panel.DayNumImages = Ui.Digits("DayNum", panelTF, 2, true);
        panel.DayNumSpriteType = NumSpriteTypeEnum.Yellow;
        // The panel redraws a counter only when it differs from the value last drawn, which starts
        // at 0, so each starts drawn as 0.
        ui.SetImageNumber(0, panel.PlayerLevelNumImages, panel.PlayerLevelNumSpriteType, true, false);
        ui.SetImageNumber(0, panel.DayNumImages, panel.DayNumSpriteType, true, false);
        // The experience bar starts empty, to match the level and day counters that are drawn as
        // 0.
        panel.ExpImage.fillAmount = 0;
        panel.CoinText = Ui.Text("CoinText", panelTF, "0");
        panel.CoinAddBtn1 = Ui.Button("CoinAddBtn", panelTF, "+");
        panel.BagBtn = Ui.Button("BagBtn", panelTF, "Bag");
        panel.GiftBtn = Ui.Button("GiftBtn", panelTF, "Gift");
        panel.MenuBtn = Ui.Button("MenuBtn", panelTF, "Menu");

        // The menu is a child of the map panel and is hidden until opened, so it is only reachable
        // while the map panel is active.
        SelectCapterMenu menu = Panel<SelectCapterMenu>("Menu", panelTF);
        panel.MenuObj = menu.gameObject;
        menu.AboutBtn = Ui.Button("AboutBtn", menu.transform, "About");
        menu.MoreGameBtn = Ui.Button("MoreGameBtn", menu.transform, "More games");
        // Each toggle shows the icon of what a tap would do: sound is on at first, so "to off".
        Button AudioBtn(string name, out GameObject toOnObj, out GameObject toOffObj)
        {
            Button audioBtn = Ui.Button(name + "Btn", menu.transform, name);
            // ToOn starts hidden and ToOff starts shown, matching sound being on at first.
            toOnObj = Ui.Image("ToOn", audioBtn.transform, name + "ToOn").gameObject;
            toOnObj.SetActive(false);
            toOffObj = Ui.Image("ToOff", audioBtn.transform, name + "ToOff").gameObject;
            return audioBtn;
        }
        // The out arguments write straight into the menu's fields, so each toggle's two icons are
        // stored as they are built.
        menu.BgAudioBtn = AudioBtn("Music", out menu.BgAudioToOnObj, out menu.BgAudioToOffObj);
        menu.EffectAudioBtn = AudioBtn("Sound", out menu.EffectAudioToOnObj, out menu.EffectAudioToOffObj);
        menu.ExitBtn = Ui.Button("ExitBtn", menu.transform, "Exit");

        // One preface more than the map has chapters: it plays again once all are passed.
        SelectCapterPreface preface = Panel<SelectCapterPreface>("Preface", panelTF);
        panel.PrefaceObj = preface.gameObject;
        preface.BgImage = preface.GetComponent<Image>();
        preface.TitleText = Ui.Text("TitleText", preface.transform);
        // The star light is parented to the map's gift button, not to the preface, but the preface
        // holds the reference.
        preface.GiftStarLightObj = Ui.Image("StarLight", panel.GiftBtn.transform, "StarLight").gameObject;
        // Twenty-one titles for the map's twenty chapters.
        preface.Titles = new SelectCapterPreface.TitleClass[21];
        for (int i = 0; i < preface.Titles.Length; i++)
        {
            preface.Titles[i] = new SelectCapterPreface.TitleClass();
            preface.Titles[i].TitleStrings = new string[] {
                i == 0 ? "The city fell in one night." : "Day " + i + " in the dead city.",
                "Stay alive and save who you can.",
            };
        }
        return panel;
    }

    static CapterPanel BuildCapterPanel(Transform canvasTF)
    {
        // Inactive until opened, like every Panel.
        CapterPanel capter = Panel<CapterPanel>("CapterPanel", canvasTF);
        Transform capterTF = capter.transform;
        capter.DifficultyParentRTF = Ui.Node("Difficulty", capterTF);
        // Five skull images are made, but only their parent is stored, so the briefing reaches
        // them through DifficultyParentRTF's children.
        for (int i = 0; i < 5; i++)
        {
            Ui.Image("Difficulty" + i, capter.DifficultyParentRTF, "Skull");
        }
        // With no sprite given, the image uses the sprite "TargetImage". The four target sprites
        // below are kept for the briefing to swap in.
        capter.ChapterTargetImage = Ui.Image("TargetImage", capterTF);
        capter.SurvivalSprite = Ui.Sprite("TargetSurvival");
        capter.KillNuberSprite = Ui.Sprite("TargetKill");
        capter.ProtectSprite = Ui.Sprite("TargetProtect");
        capter.KillBossSprite = Ui.Sprite("TargetBoss");
        capter.WinConditionText = Ui.Text("WinConditionText", capterTF);
        capter.MissionTexts = new Text[3];
        capter.MissionStarObjs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            capter.MissionTexts[i] = Ui.Text("Mission" + i, capterTF);
            // Each mission's star is a child of that mission's text, so MissionStarObjs[i] belongs
            // to MissionTexts[i].
            capter.MissionStarObjs[i] = Ui.Image("Star", capter.MissionTexts[i].transform, "Star").gameObject;
        }
        // A plain node with a RawImage, so it shows a Texture rather than a Sprite.
        capter.SceneRawImage = Ui.Node("SceneImage", capterTF).gameObject.AddComponent<RawImage>();
        capter.SceneDayTextures = new Texture[3];
        capter.SceneNightTextures = new Texture[3];
        for (int i = 0; i < 3; i++)
        {
            // Blank 256 by 128 textures named after each scene: three for day and three for night,
            // at matching indices.
            capter.SceneDayTextures[i] = new Texture2D(256, 128) { name = "Scene" + i + "Day" };
            capter.SceneNightTextures[i] = new Texture2D(256, 128) { name = "Scene" + i + "Night" };
        }
        capter.StartGameBtn = Ui.Button("StartGameBtn", capterTF, "Start");
        capter.ReturnBrn = Ui.Button("ReturnBtn", capterTF, "Return");
        return capter;
    }

    static TeachPanel BuildTeachPanel(UIManager ui, Transform canvasTF, SelectCapterPanel selectCapter, CapterPanel capter)
    {
        // The overlay is created inactive, with the backdrop as its first child and the hand and
        // the explanation above it.
        TeachPanel teach = Ui.Node("TeachPanel", canvasTF, false).gameObject.AddComponent<TeachPanel>();
        teach.BgImage = Ui.Image("TeachBg", teach.transform, "TeachBg").transform;
        teach.HandParentTF = Ui.Node("HandParent", teach.transform);
        teach.HandTF = Ui.Image("Hand", teach.HandParentTF, "Hand").transform;
        // The hand pulses between scale 1 and 1.2 and slides along x from -100 to 100. Both tweens
        // share the hand object.
        teach.HandTweenScale = teach.HandTF.gameObject.AddComponent<TweenScale>();
        teach.HandTweenScale.from = Vector3.one;
        teach.HandTweenScale.to = new Vector3(1.2f, 1.2f, 1);
        teach.HandTweenPosition = teach.HandTF.gameObject.AddComponent<TweenPosition>();
        teach.HandTweenPosition.from = new Vector3(-100, 0, 0);
        teach.HandTweenPosition.to = new Vector3(100, 0, 0);
        teach.ExplainText = Ui.Text("ExplainText", teach.transform);

        // Each moved control goes back after the sibling it followed; on the overlay it sits
        // right above the backdrop.
        TeachPanel.TeachStageClass Stage(string explain, TeachPanel.ExplainPositionEnum position, TeachPanel.HandEffectEnum handEffect, bool isHandHide, Transform teachTF)
        {
            TeachPanel.TeachMoveClass move = new TeachPanel.TeachMoveClass();
            move.TeachTF = teachTF;
            move.OriginalParentTF = teachTF.parent;
            // OriginalTopTF is the previous sibling, or null when the control is its parent's
            // first child. BigBtn0, at sibling index 0, gets null.
            int siblingI = teachTF.GetSiblingIndex();
            move.OriginalTopTF = siblingI > 0 ? teachTF.parent.GetChild(siblingI - 1) : null;
            move.TargetTopTF = teach.BgImage;
            TeachPanel.TeachStageClass stage = new TeachPanel.TeachStageClass();
            // Each stage moves exactly one control.
            stage.TeachMoves = new TeachPanel.TeachMoveClass[] { move };
            stage.ExplainString = explain;
            stage.ExplainPositionType = position;
            stage.HandEffectType = handEffect;
            stage.IsHandHideLastTeach = isHandHide;
            return stage;
        }
        // Short local names for the enum values the stage tables repeat.
        const TeachPanel.ExplainPositionEnum Top = TeachPanel.ExplainPositionEnum.Top;
        const TeachPanel.ExplainPositionEnum Bottom = TeachPanel.ExplainPositionEnum.Bottom;
        const TeachPanel.HandEffectEnum Click = TeachPanel.HandEffectEnum.Click;

        teach.SelectCapterTeachStages = new TeachPanel.TeachStageClass[] {
            Stage("Tap the first chapter.", Top, Click, false, selectCapter.MainCapterParentRTF.GetChild(0).GetChild(0)),
            Stage("Tap Start to fight.", Top, Click, false, capter.StartGameBtn.transform),
        };

        // The game tutorial's stages end when their control is used (the joystick, SetBeat and
        // SetShield hide them); TeachGame shows the next ones on its timer.
        GamePanel gamePanel = ui.GamePanelObj.GetComponent<GamePanel>();
        teach.GameTeachStages = new TeachPanel.TeachStageClass[] {
            Stage("Drag here to move. You shoot on your own.", Top, TeachPanel.HandEffectEnum.Drag, true, ui.JoystickObj.transform),
            Stage("Tap to knock the zombies back.", Top, Click, true, gamePanel.BeatBtn.transform),
            Stage("Tap for a shield.", Top, Click, true, gamePanel.ShieldBtn.transform),
            Stage("Tap for a random prop.", Top, Click, false, gamePanel.RandomPropBtn.transform),
        };
        teach.ViolentTeachStages = new TeachPanel.TeachStageClass[] {
            Stage("Rage is full. Tap it!", Top, Click, false, gamePanel.ViolentBtn.transform),
        };

        BagPanel bag = ui.BagPanelScript;
        // The gun item must be a child named "1". If Find gives null, the Find calls below throw a
        // NullReferenceException.
        Transform gunTF = bag.GunListParentTF.Find("1");
        teach.BagTeachStages = new TeachPanel.TeachStageClass[] {
            Stage("Open the bag.", Top, Click, false, selectCapter.BagBtn.transform),
            Stage("Buy a new gun.", Top, Click, false, gunTF.Find("BuyButton")),
            Stage("Equip it.", Top, Click, false, gunTF.Find("EquipOff")),
            Stage("See its attributes.", Top, Click, false, gunTF.Find("AttributeButton")),
            Stage("Upgrade it.", Bottom, Click, false, ui.WeaponUpPanelScript.UpgradeBtn.transform),
            Stage("Go back.", Bottom, Click, false, ui.WeaponUpPanelScript.ReturnBtn.transform),
        };
        // The list stage moves the whole gun list parent, and the melee stage moves the first
        // switch object of the bag's second title item.
        teach.Bag1TeachStages = new TeachPanel.TeachStageClass[] {
            Stage("Drag the list to see more guns.", Bottom, TeachPanel.HandEffectEnum.Drag, false, bag.GunListParentTF),
            Stage("Melee weapons are here.", Top, Click, false, bag.TitleItems[1].SwitchObjs[0].transform),
            Stage("Go back to the map.", Top, Click, false, bag.BagPanelReturnBtn.transform),
        };
        return teach;
    }
}
