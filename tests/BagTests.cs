/*
 * Tests for the bag screen that drive the game through a GameHost. Each host boots from save lines
 * of the form key=value and takes commands such as click, wait, drag and key through Do. The tests
 * check the text dump that Show returns and also read live objects such as Time.timeScale, the
 * player model and the upgrade panel's stars. Payment prompts come back in Do's output as "charge
 * N answered ..." lines. They read as failed until Sdk.PaymentJoy.AnswerPaid(true) is called,
 * after which the later charges in the same test read as success. The helpers near the top cut
 * rows, stars, bar fills and the coin count out of the dump so each test can assert on one row at
 * a time.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class BagTests
{
    // Day 2 on the map, both bag tutorials seen.
    static readonly string[] Seen = { "SaveMainCapterI=2", "SaveIsTeachSelectCapter=1", "SaveIsTeachBag=1", "SaveIsTeachBag1=1" };

    /// <summary>Boots on Seen and the save (later lines win), past the loading and the preface.</summary>
    static GameHost Map(params string[] save)
    {
        // Seen comes first, so a line a test passes for the same key comes later and wins. For
        // example, Map("SaveMainCapterI=1") overrides the day 2 set in Seen.
        GameHost host = new GameHost(Seen.Concat(save).ToArray());
        host.Do("wait 13");
        return host;
    }

    /// <summary>The screen lines nested under the first line reading header.</summary>
    static string Row(string screen, string header)
    {
        string[] lines = screen.Split('\n');
        // The header must match the whole trimmed line exactly, and only the first such line
        // counts. If no line matches, the test fails here with the header in the message.
        int at = Array.FindIndex(lines, l => l.Trim() == header);
        Assert.True(at >= 0, header + " is not on the screen");
        // Indentation is the count of leading whitespace characters. With a header indented 4, the
        // following lines indented 6 are kept, and the first line indented 4 or less ends the
        // block, so only the header's nested subtree is returned.
        int indent = lines[at].Length - lines[at].TrimStart().Length;
        return string.Join("\n", lines.Skip(at + 1).TakeWhile(l => l.Length - l.TrimStart().Length > indent));
    }

    /// <summary>
    /// The header looks like "3 [button] &lt;Gun3&gt;" for Gun(host, 3) and "3 [button]
    /// &lt;BeatArm3&gt;" for BeatArm(host, 3).
    /// </summary>
    static string Gun(GameHost host, int i, string kind = "Gun") { return Row(host.Show(), i + " [button] <" + kind + i + ">"); }

    static string BeatArm(GameHost host, int i) { return Gun(host, i, "BeatArm"); }

    static int Stars(string row) { return row.Split('\n').Count(l => l.Contains("<StarY>")); }

    /// <summary>A WeaponUpPanel bar's fill (the screen shows none when full).</summary>
    static float Bar(GameHost host, int i)
    {
        // The fill part is optional, so group 2 is missing for a full bar and Bar then returns 1.
        // Parsing with the invariant culture reads "0.5" the same under any locale.
        Match m = Regex.Match(host.Show(), "AttributeBar" + i + " <AttributeBar" + i + ">( fill ([0-9.]+))?");
        Assert.True(m.Success);
        return m.Groups[2].Success ? float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture) : 1;
    }

    /// <summary>The WeaponUpPanel's lit stars (their row has nothing on screen to anchor on).</summary>
    static int UpStars()
    {
        Transform starsTF = UIManager.Self.WeaponUpPanelScript.StarParentTF;
        // activeSelf counts a star by its own flag, so the count does not depend on whether the
        // panel above it is active.
        return Enumerable.Range(0, starsTF.childCount).Count(i => starsTF.GetChild(i).gameObject.activeSelf);
    }

    /// <summary>
    /// Gives an empty string when no CoinText is on the screen, which fails any Equal against a
    /// number.
    /// </summary>
    static string Coins(GameHost host) { return Regex.Match(host.Show(), "CoinText \"(\\d+)\"").Groups[1].Value; }

    [Fact]
    public void BagOpensFromTheMapFromDayOnePausesAndReturnCloses()
    {
        using (GameHost host = new GameHost("SaveMainCapterI=0"))
        {
            // On day 0, and without the Seen lines, the map shows no bag button.
            host.Do("wait 4");
            Assert.DoesNotContain("BagBtn", host.Show());
        }
        using (GameHost host = Map("SaveMainCapterI=1"))
        {
            host.Do("click BagBtn");
            Assert.Contains("GunTabOn \"[Guns]\"", host.Show());
            // Opening the bag pauses the game in two ways: time scale 0 and the game's own pause
            // flag. Closing it must undo both.
            Assert.Equal(0, Time.timeScale);
            Assert.True(DataManager.IsGamePause);
            // The half second lets the closing finish before the screen is read.
            host.Do("click BagReturnBtn", "wait 0.5");
            Assert.DoesNotContain("BagReturnBtn", host.Show());
            Assert.Equal(1, Time.timeScale);
            Assert.False(DataManager.IsGamePause);
        }
    }

    [Fact]
    public void TabsSwitchBetweenGunsMeleeAndShop()
    {
        using (GameHost host = Map())
        {
            host.Do("click BagBtn", "click BeatArmTab");
            // The pattern (.|\n)* lets the match run across lines, since a dot alone does not
            // match a newline.
            Assert.Matches("BeatArmTabOn(.|\n)*<BeatArm3>", host.Show());
            Assert.DoesNotContain("<Gun1>", host.Show());
            host.Do("click ShopTab");
            Assert.Matches("ShopTabOn(.|\n)*<Shop4>", host.Show());
            Assert.DoesNotContain("<BeatArm3>", host.Show());
            host.Do("click GunTab");
            Assert.Matches("GunTabOn(.|\n)*<Gun1>", host.Show());
            Assert.DoesNotContain("<Shop4>", host.Show());
            // Opened again, the bag starts on the gun tab.
            host.Do("click ShopTab", "click BagReturnBtn", "click BagBtn");
            Assert.Contains("GunTabOn", host.Show());
        }
    }

    [Fact]
    public void RowsShowTheSavedState()
    {
        using (GameHost host = Map("SaveIsBuyGunI1=1", "SaveEquipGunI=1", "SaveGunLevelI1=3", "SaveIsGainBeatArmI1=1", "SaveBeatArmLevelI1=2"))
        {
            host.Do("click BagBtn");
            // The save has gun 1 bought, equipped and at level 3. Gun 0 is the one owned but not
            // equipped, and guns 2 and 6 are not bought.
            string gun0 = Gun(host, 0), gun1 = Gun(host, 1), gun2 = Gun(host, 2), gun6 = Gun(host, 6);
            Assert.Matches("EquipOff \\[button\\](.|\n)*AttributeButton \\[button\\]", gun0);
            Assert.Equal(0, Stars(gun0));
            Assert.Matches("EquipOn \"Equipped\"(.|\n)*AttributeButton", gun1);
            Assert.DoesNotContain("EquipOff", gun1);
            Assert.Equal(3, Stars(gun1));
            // The optional space accepts both "1000coins" and "1000 coins".
            Assert.Matches("BuyGunText \"1000 ?coins\"", gun2);
            Assert.DoesNotMatch("Equip|AttributeButton", gun2);
            // Gun 6 shows a bare "6", unlike the coin price on gun 2; the later tests buy guns 6
            // and 8 through payment charges rather than coins.
            Assert.Contains("BuyGunText \"6\"", gun6);

            host.Do("click BeatArmTab");
            Assert.Contains("EquipOn \"Equipped\"", BeatArm(host, 0));
            Assert.Contains("EquipOff [button]", BeatArm(host, 1));
            Assert.Equal(2, Stars(BeatArm(host, 1)));
            string locked = BeatArm(host, 2);
            Assert.Contains("Text \"Unlock at day 6\"", locked);
            Assert.DoesNotMatch("Equip|AttributeButton", locked);
        }
    }

    [Fact]
    public void ChoosingARowShowsItsWeaponOnThePlayerModelAndTheListScrolls()
    {
        using (GameHost host = Map("SaveIsGainBeatArmI2=1"))
        {
            host.Do("click BagBtn", "click GunList/4");
            PlayerModel model = BagPanel.Self.PlayerModelScript;
            Quaternion rotation = model.transform.rotation;
            Assert.Contains("BG_ON", Gun(host, 4));
            Assert.True(model.GunModels[4].Objs[0].activeSelf);
            Assert.False(model.GunModels[0].Objs[0].activeSelf);

            // The arrows step a row; a drag past either end springs back (9 rows, 4 shown).
            Transform listTF = BagPanel.Self.GunListParentTF;
            float start = listTF.localPosition.x;
            host.Do("click GunRightBtn", "wait 0.2");
            // One arrow step moves the list 160 to the left, checked to one decimal place.
            Assert.Equal(start - 160, listTF.localPosition.x, 1);
            host.Do("drag GunList -3000 0 0.2", "wait 2");
            // With 9 rows and 4 shown, the list can scroll at most 5 rows, so 5 * 160 = 800,
            // checked to whole units.
            Assert.Equal(start - 5 * 160, listTF.localPosition.x, 0);
            Assert.Contains("GunLeftBtn", host.Show());
            Assert.DoesNotContain("GunRightBtn", host.Show());
            host.Do("drag GunList 3000 0 0.2", "wait 2");
            Assert.Equal(start, listTF.localPosition.x, 0);

            // The game is paused; the model turns, reloads at 6 s, walks at 9 s and punches at 11 s.
            host.Do("wait 1.8");
            // Layer 1 of the model's animator carries the reload and punch states, and layer 0
            // carries the walk.
            Assert.True(model.ThisAnimator.GetCurrentAnimatorStateInfo(1).IsName("Reload2"));
            host.Do("wait 3");
            Assert.True(model.ThisAnimator.GetCurrentAnimatorStateInfo(0).IsName("Walk"));
            Assert.NotEqual(rotation, model.transform.rotation);
            host.Do("click BeatArmTab", "click BeatArmList/2");
            Assert.True(model.BeatArmObjs[2].activeSelf);
            Assert.False(model.GunModels[4].Objs[0].activeSelf);
            host.Do("wait 2");
            Assert.True(model.ThisAnimator.GetCurrentAnimatorStateInfo(1).IsName("Beat"));

            // The preview camera draws inside the corners (-300, 250) and (-50, -50) from the screen centre.
            Rect rect = model.transform.parent.Find("PlayerModelCamera").GetComponent<Camera>().rect;
            // The rect is normalised to the screen. On a 1920 by 1080 screen, x = (960 - 300) /
            // 1920 = 0.34375, y = (540 - 50) / 1080 ≈ 0.4537, and the height is 300 / 1080 ≈
            // 0.2778 (from -50 up to 250). All three are checked to three decimal places.
            Assert.Equal((Screen.width / 2f - 300) / Screen.width, rect.x, 3);
            Assert.Equal((Screen.height / 2f - 50) / Screen.height, rect.y, 3);
            Assert.Equal(300f / Screen.height, rect.height, 3);
        }
    }

    [Fact]
    public void BuyingAGunWithCoinsOwnsItOrAsksForTheMatchingCoinPack()
    {
        using (GameHost host = Map("SaveCoin=1500"))
        {
            host.Do("click BagBtn", "click GunList/2/BuyButton");
            // Gun 2 costs 1000, so 1500 - 1000 leaves 500.
            Assert.Equal("500", Coins(host));
            Assert.Contains("EquipOff [button]", Gun(host, 2));
            // 1500 short: the 3000 coin pack (charge 11); 4500 short: the 6000 one (charge 12). Unpaid, nothing changes.
            Assert.Contains("charge 11 answered 2,11,failed", host.Do("click GunList/3/BuyButton", "wait 0.5"));
            Assert.Contains("charge 12 answered 2,12,failed", host.Do("click GunList/5/BuyButton", "wait 0.5"));
            Assert.Equal("500", Coins(host));
            Assert.Contains("BuyButton", Gun(host, 3));
            // Restart boots again from what the game saved, so the purchase and the 500 coins must
            // survive it.
            host.Restart();
            host.Do("wait 13", "click BagBtn");
            Assert.Equal("500", Coins(host));
            Assert.Contains("EquipOff [button]", Gun(host, 2));
        }
    }

    [Fact]
    public void MoneyGunsAreBoughtThroughThePaymentSdk()
    {
        using (GameHost host = Map("SaveCoin=500"))
        {
            host.Do("click BagBtn");
            Assert.Contains("charge 2 answered 2,2,failed", host.Do("click GunList/6/BuyButton", "wait 0.5"));
            Assert.Contains("BuyButton", Gun(host, 6));
            // From here on this test's charges are answered as paid.
            Sdk.PaymentJoy.AnswerPaid(true);
            Assert.Contains("charge 4 answered 1,4,success", host.Do("click GunList/8/BuyButton", "wait 0.5"));
            Assert.Contains("EquipOff [button]", Gun(host, 8));
            // The money gun is paid through the charge, so the coin count stays at 500.
            Assert.Equal("500", Coins(host));
        }
    }

    [Fact]
    public void BagOverThePausedLevelEquipsMovingTheMarkAndChangesTheGunAtOnce()
    {
        using (GameHost host = Map("SaveIsBuyGunI3=1", "SaveIsGainBeatArmI1=1"))
        {
            // BigBtn2 and StartGameBtn enter a level, and GameBagBtn opens the same bag from the
            // level's screen.
            host.Do("click BigBtn2", "click StartGameBtn", "wait 5", "click GameBagBtn");
            Assert.Contains("GunTabOn", host.Show());
            Assert.Equal(0, Time.timeScale);
            host.Do("click GunList/3/EquipOff");
            // The equipped gun changes at once, while the game is still paused, and only that
            // gun's fire object is active.
            Assert.Equal(3, Player.Self.CurGunI);
            Assert.True(Player.Self.PlayerFireScripts[3].gameObject.activeSelf && !Player.Self.PlayerFireScripts[0].gameObject.activeSelf);
            Assert.Contains("EquipOn", Gun(host, 3));
            Assert.Contains("EquipOff [button]", Gun(host, 0));
            host.Do("click BeatArmTab", "click BeatArmList/1/EquipOff");
            Assert.Contains("EquipOn", BeatArm(host, 1));
            Assert.Contains("EquipOff [button]", BeatArm(host, 0));
            host.Do("click BagReturnBtn", "wait 0.5");
            // After the bag closes, the level's gun image shows the newly equipped gun 3.
            Assert.Contains("GunImage <Gun3>", host.Show());
            Assert.Equal(1, Time.timeScale);
        }
    }

    [Fact]
    public void UpgradingSpendsCoinsAndAddsAStarUpToFive()
    {
        using (GameHost host = Map("SaveCoin=1400", "SaveGunLevelI0=3"))
        {
            host.Do("click BagBtn", "click GunList/0/AttributeButton");
            // At level 3 the gun upgrade costs 500, and the next one costs 600. The coins go 1400
            // - 500 = 900, then 900 - 600 = 300, and at five stars the upgrade button is gone.
            Assert.Matches("GunImage <Gun0>(.|\n)*UpgradeText \"500\"", host.Show());
            Assert.Equal(3, UpStars());
            float attack = Bar(host, 0);
            Assert.InRange(attack, 0.01f, 0.99f);
            host.Do("click UpgradeBtn");
            Assert.Equal("900", Coins(host));
            Assert.Equal(4, Stars(Gun(host, 0)));
            Assert.Contains("UpgradeText \"600\"", host.Show());
            // The first attribute bar, read as attack, must grow with the level.
            Assert.True(Bar(host, 0) > attack);
            host.Do("click UpgradeBtn");
            Assert.Equal("300", Coins(host));
            Assert.Equal(5, UpStars());
            Assert.DoesNotContain("UpgradeBtn", host.Show());

            // Melee weapons have their own prices; 450 with 0 coins asks for the 1000 coin pack.
            host.Do("click WeaponUpReturnBtn", "click BeatArmTab", "click BeatArmList/0/AttributeButton");
            // The melee upgrade at level 0 costs 300, which uses up all 300 remaining coins. The
            // next costs 450, and with 0 coins it ends in the unpaid charge 10, so the stars stay
            // at 1.
            Assert.Matches("BeatArmImage <BeatArm0>(.|\n)*UpgradeText \"300\"", host.Show());
            host.Do("click UpgradeBtn");
            Assert.Equal("0", Coins(host));
            Assert.Equal(1, Stars(BeatArm(host, 0)));
            Assert.Contains("charge 10 answered 2,10,failed", host.Do("click UpgradeBtn", "wait 0.5"));
            Assert.Equal(1, UpStars());
            host.Do("click WeaponUpReturnBtn");
            Assert.DoesNotContain("WeaponUpReturnBtn", host.Show());
        }
    }

    [Fact]
    public void MaxUpgradeGoesThroughThePaymentSdk()
    {
        using (GameHost host = Map("SaveIsBuyGunI7=1"))
        {
            host.Do("click BagBtn", "click GunList/0/AttributeButton");
            Assert.Contains("MaxUpgradeText \"2\"", host.Show());
            Assert.Contains("charge 5 answered 2,5,failed", host.Do("click MaxUpgradeBtn", "wait 0.5"));
            Assert.Equal(0, UpStars());

            Sdk.PaymentJoy.AnswerPaid(true);
            host.Do("click WeaponUpReturnBtn", "click GunList/7/AttributeButton");
            Assert.Contains("charge 7 answered 1,7,success", host.Do("click MaxUpgradeBtn", "wait 0.5"));
            Assert.Equal(5, Stars(Gun(host, 7)));
            // The panel now shows gun 7, and Bar reads a bar with no fill as 1.
            Assert.Equal(1, Bar(host, 0)); // gun 7 at level 5 is the strongest
            Assert.DoesNotContain("MaxUpgradeBtn", host.Show());

            host.Do("click WeaponUpReturnBtn", "click BeatArmTab", "click BeatArmList/0/AttributeButton");
            Assert.Contains("charge 8 answered 1,8,success", host.Do("click MaxUpgradeBtn", "wait 0.5"));
            Assert.Equal(5, Stars(BeatArm(host, 0)));
        }
    }

    [Fact]
    public void ShopRowsBuyThroughThePaymentSdkAndGiftOpensTheGiftPanel()
    {
        using (GameHost host = Map("SaveCoin=500", "SaveShieldNum=3"))
        {
            host.Do("click BagBtn", "click ShopTab");
            Assert.DoesNotContain("GiftPanel", host.Show());
            // Shop rows have headers without the [button] tag, such as "0 <Shop0>", so they are
            // read with Row directly.
            string shield = Row(host.Show(), "0 <Shop0>"), coins = Row(host.Show(), "4 <Shop4>");
            Assert.Matches("BuyText \"5 ?shields\"", shield);
            Assert.Contains("PriceText \"2\"", shield);
            Assert.Matches("BuyText \"12000 ?coins\"", coins);
            Assert.Contains("PriceText \"10\"", coins);

            Assert.Contains("charge 10 answered 2,10,failed", host.Do("click ShopList/1/BuyButton", "wait 0.5"));
            Assert.Equal("500", Coins(host));
            Sdk.PaymentJoy.AnswerPaid(true);
            Assert.Contains("charge 13 answered 1,13,success", host.Do("click ShopList/4/BuyButton", "wait 0.5"));
            // The coin pack adds 12000 to the 500 already held.
            Assert.Equal("12500", Coins(host));
            Assert.Contains("charge 9 answered 1,9,success", host.Do("click ShopList/0/BuyButton", "wait 0.5"));
            // The shield pack adds 5 to the 3 saved shields.
            Assert.Equal(8, (int)DataManager.Self.SaveShieldNum);
            host.Do("click BagGiftBtn");
            Assert.Contains("GiftPanel", host.Show());
        }
    }

    [Fact]
    public void FirstBagVisitRunsBothBagTutorialsAndSavesThemAsSeen()
    {
        // 200 coins, the first day's smallest reward: gun 1 is bought; its upgrade asks for a coin pack.
        using (GameHost host = new GameHost("SaveMainCapterI=1", "SaveIsTeachSelectCapter=1", "SaveCoin=200"))
        {
            host.Do("wait 13");
            Assert.Contains("ExplainText \"Open the bag.\"", host.Show());
            string[] steps = { "BagBtn", "BuyButton", "EquipOff", "AttributeButton", "UpgradeBtn", "WeaponUpReturnBtn" };
            string[] explains = { "Buy a new gun.", "Equip it.", "See its attributes.", "Upgrade it.", "Go back.", "Drag the list to see more guns." };
            // Each click on the named button under TeachPanel must bring up the next explanation.
            // Clicking steps[i] leads to explains[i], so "BagBtn" gives "Buy a new gun.".
            for (int i = 0; i < steps.Length; i++)
            {
                host.Do("click TeachPanel/" + steps[i]);
                Assert.Contains("ExplainText \"" + explains[i] + "\"", host.Show());
            }
            // Buying gun 1 spent all 200 coins, so the tutorial's upgrade step has no coins left
            // to spend.
            Assert.Equal("0", Coins(host));
            Assert.Contains("EquipOn", Gun(host, 1));
            // The melee part of the tutorial only shows after a further wait.
            host.Do("wait 4");
            Assert.Contains("ExplainText \"Melee weapons are here.\"", host.Show());
            host.Do("click TeachPanel/BeatArmTab");
            Assert.Contains("ExplainText \"Go back to the map.\"", host.Show());
            host.Do("click TeachPanel/BagReturnBtn");
            // Neither the tutorial's backdrop nor the bag remains on the screen.
            Assert.DoesNotMatch("TeachBg|BagReturnBtn", host.Show());

            // The map's Escape leaves the game, saving; started again, the bag opens without a tutorial.
            host.Do("key Escape");
            // No new save lines are passed, so only what the game saved on Escape decides whether
            // the tutorials run again.
            host.Restart();
            host.Do("wait 13", "click BagBtn");
            Assert.Contains("GunTabOn", host.Show());
            Assert.DoesNotContain("TeachBg", host.Show());
        }
    }
}
