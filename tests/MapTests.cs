/*
 * Each test boots a GameHost from a list of "Key=value" save entries, drives it with scripted
 * commands such as wait, click, drag, key and show, and then checks three things: the text
 * rendering of the screen, the state of the DataManager and UIManager singletons, and the log
 * returned by Do. A "wait 16" carries a host past the loading screen and the preface to the live
 * map. Tests that check persistence read the host's PlayerPrefs file, or call Restart to reload
 * from it. Each host is disposed by its using block before the next one starts.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The chapter map's jobs: boot, briefing, branch chapters, map drag, menu, about,
/// gift, exit and saved progress, preface and the select-chapter tutorial.
/// </summary>
public class MapTests
{
    // A save past the map's tutorials, so no overlay stands over the map once the preface is over.
    const string ChapterTaught = "SaveIsTeachSelectCapter=1";
    /// <summary>
    /// Marks the bag tutorial as seen; without it, a save on day 1 or later starts the bag tutorial
    /// once the preface ends, as SavedProgressComesBackAfterRestart shows.
    /// </summary>
    const string BagTaught = "SaveIsTeachBag=1";

    /// <summary>
    /// Reads the prefs file the host writes under its DataPath; the assertions match its lines as
    /// key, a tab, the value and a newline.
    /// </summary>
    static string SavedPrefs(GameHost host) { return File.ReadAllText(Path.Combine(host.DataPath, "PlayerPrefs.txt")); }

    [Fact]
    public void BootShowsLoadingThenTheMapWithPrefaceCloudsAndTheChapterTutorial()
    {
        // With no save keys the host starts as a new save, so both the preface and the chapter
        // tutorial run.
        using (GameHost host = new GameHost())
        {
            string screen = host.Show();
            Assert.Contains("TipText \"Tips: ", screen);
            // The loading bar is read by width: after 2 seconds it is wider than 100 and still
            // short of 599, so loading is under way but not done.
            RectTransform bar = UIManager.Self.LoadPanelScript.ProgressRTF;
            host.Do("wait 2");
            Assert.InRange(bar.sizeDelta.x, 100, 599);

            // At 4.5 seconds loading is over; a new save shows 0 coins, an empty EXP bar and only
            // the first chapter, with no branch, bag or coin-add buttons.
            host.Do("wait 2.5");
            screen = host.Show();
            Assert.DoesNotContain("LoadPanel", screen);
            Assert.Contains("CoinText \"0\"", screen);
            Assert.Contains("ExpBar <ExpBar> fill 0.00", screen);
            Assert.Contains("BigBtn0 [button] <CapterNormal>", screen);
            Assert.DoesNotContain("BigBtn1", screen);
            Assert.DoesNotContain("Branch", screen);
            Assert.DoesNotContain("BagBtn", screen);
            Assert.DoesNotContain("CoinAddBtn", screen);
            Assert.Contains("TitleText \"The city fell in one night.\"", screen);
            // The first cloud's x is kept so the next step can check that the clouds drift more
            // than 100 units right over 4.5 seconds.
            Transform cloudTF = UIManager.Self.SelectCapterPanelScript.transform.Find("Clouds").GetChild(0);
            float cloudX = cloudTF.localPosition.x;

            host.Do("wait 4.5");
            // The "alpha 0." prefix matches any alpha between 0 and 1, so the second title is
            // mid-fade.
            Assert.Contains("TitleText \"Stay alive and save who you can.\" alpha 0.", host.Show());
            Assert.True(cloudTF.localPosition.x > cloudX + 100);

            // By 15 seconds the preface is gone; the tutorial's copy of BigBtn0 is looked up by
            // its path under TeachPanel.
            host.Do("wait 6");
            screen = host.Show();
            Assert.DoesNotContain("Preface", screen);
            Assert.Contains("ExplainText \"Tap the first chapter.\"", screen);
            Assert.NotNull(Engine.FindButton("TeachPanel/BigBtn0"));
        }
    }

    [Fact]
    public void ChapterTutorialMovesOnAsTheChapterIsChosen()
    {
        using (GameHost host = new GameHost())
        {
            // The tap goes to the tutorial panel's button, not to the map's button.
            host.Do("wait 16", "click TeachPanel/BigBtn0");
            Assert.Contains("ExplainText \"Tap Start to fight.\"", host.Show());
            // The map's own Capter0/BigBtn0 still exists beside the tutorial's StartGameBtn, and
            // the select-chapter tutorial is already saved as seen at this step.
            Assert.NotNull(Engine.FindButton("Capter0/BigBtn0"));
            Assert.NotNull(Engine.FindButton("TeachPanel/StartGameBtn"));
            Assert.True(DataManager.Self.SaveIsTeachSelectCapter);

            string log = host.Do("click TeachPanel/StartGameBtn");
            // The log names the first main chapter as it loads.
            Assert.Contains("Main关卡0", log);
            // Once the level starts, the tutorial panel is hidden and the briefing's StartGameBtn
            // sits directly under the CapterPanel's transform.
            Assert.False(UIManager.Self.TeachPanelScropt.gameObject.activeSelf);
            CapterPanel capter = UIManager.Self.CapterPanelObj.GetComponent<CapterPanel>();
            Assert.Same(capter.transform, capter.StartGameBtn.transform.parent);
        }
    }

    [Fact]
    public void BigAndSmallButtonsOpenTheBriefing()
    {
        // Chapters 4 to 7 cover the four targets; missions 0 and 2 of chapter 5 are passed.
        using (GameHost host = new GameHost("SaveMainCapterI=7", ChapterTaught, BagTaught,
            "SaveIsMainChapterMissionPasssI5J0=1", "SaveIsMainChapterMissionPasssI5J2=1"))
        {
            // SaveMainCapterI=7 makes chapter 7 the current day, shown as a big boss button, while
            // earlier chapters show as small buttons.
            host.Do("wait 16");
            string screen = host.Show();
            Assert.Contains("BigBtn7 [button] <CapterBoss>", screen);
            Assert.Contains("SmallBtn6 [button] <CapterSmall>", screen);

            // The three arrays run in parallel by index i: the button to click, its expected
            // target icon and text, and its scene image.
            string[] buttons = { "SmallBtn4", "SmallBtn5", "SmallBtn6", "BigBtn7" };
            string[] targets = { "<TargetSurvival>\n    WinConditionText \"Survival 50 secs\"", "<TargetKill>\n    WinConditionText \"Kill 20 zombies\"",
                "<TargetProtect>\n    WinConditionText \"Protect survivor to victory point\"", "<TargetBoss>\n    WinConditionText \"Kill Boss\"" };
            string[] scenes = { "<Scene1Day>", "<Scene2Day>", "<Scene1Night>", "<Scene2Night>" };
            for (int i = 0; i < buttons.Length; i++)
            {
                screen = host.Do("click " + buttons[i], "show");
                // Chapters 4 to 7 are at zombie level 3: four skulls.
                Assert.Contains("Difficulty3 <Skull>", screen);
                // The absence of Difficulty4 shows the skull row stops at index 3.
                Assert.DoesNotContain("Difficulty4", screen);
                Assert.Contains(targets[i], screen);
                Assert.Contains("SceneImage " + scenes[i], screen);
                // The briefing is closed before the next click, so each screen shows one chapter's
                // briefing alone.
                host.Do("click CapterPanel/ReturnBtn");
                Assert.DoesNotContain("CapterPanel", host.Show());
            }

            // Chapter 5's saved missions 0 and 2 each get a Star line after them; Mission1 has
            // none.
            screen = host.Do("click SmallBtn5", "show");
            Assert.Contains("Mission0 \"Player's life is above 50%\"\n      Star <Star>\n"
                + "    Mission1 \"Complete the task in 180 secs\"\n    Mission2 \"Killed number is above 10\"\n      Star <Star>\n", screen);
        }
    }

    [Fact]
    public void BranchChaptersAppearPastTheFirstChapterUpToTheLastDayAndOpenTheirBriefing()
    {
        using (GameHost host = new GameHost("SaveMainCapterI=1", ChapterTaught, BagTaught))
        {
            host.Do("wait 16");
            // These are the branch slots DataManager drew for this visit; the loop below checks
            // that a Branch button shows for each point in use among 0 to 7, and for no other.
            SaveBranchCapterClass[] slots = DataManager.Self.SaveBranchCapters;
            string screen = host.Show();
            for (int point = 0; point < 8; point++)
            {
                bool used = System.Array.Exists(slots, s => s.PointI == point);
                Assert.Equal(used, screen.Contains("Branch" + point + " [button]"));
            }
            for (int i = 0; i < slots.Length; i++)
            {
                // Day 1 offers five points and the first three branch chapters, each to one slot.
                Assert.InRange(slots[i].PointI, 0, 4);
                // No two slots may share a point or a branch chapter.
                Assert.InRange(slots[i].LevelI, 0, 2);
                for (int j = 0; j < i; j++)
                {
                    Assert.NotEqual(slots[j].PointI, slots[i].PointI);
                    Assert.NotEqual(slots[j].LevelI, slots[i].LevelI);
                }

                // Clicking a slot's button opens the briefing as a Branch chapter, with the
                // chapter script chosen by the slot's LevelI and the current slot index set to i.
                host.Do("click Branch" + slots[i].PointI);
                Assert.True(UIManager.Self.CapterPanelObj.activeSelf);
                Assert.Equal(ChapterTypeEnum.Branch, DataManager.CurChapterType);
                Assert.Same(AllChapterManager.Self.BranchChapterManagerScript.ChapterScripts[slots[i].LevelI], DataManager.CurChapterScript);
                Assert.Equal(i, DataManager.CurSaveBranchCapterI);
                host.Do("click CapterPanel/ReturnBtn");
            }
        }

        // The last day draws from fifteen points; slots saved at the far ones keep their buttons.
        using (GameHost host = new GameHost("SaveMainCapterI=20", ChapterTaught, BagTaught, "SaveBranchCapterIPointI0=9", "SaveBranchCapterILevelI0=0",
            "SaveBranchCapterIPointI1=10", "SaveBranchCapterILevelI1=1", "SaveBranchCapterIPointI2=14", "SaveBranchCapterILevelI2=2"))
        {
            // Points 9, 10 and 14 lie beyond day 1's range of 0 to 4, yet their saved slots still
            // get buttons; Branch14 opens LevelI 2.
            string screen = host.Do("wait 16", "show");
            foreach (int point in new[] { 9, 10, 14 }) Assert.Contains("Branch" + point + " [button]", screen);
            host.Do("click Branch14");
            Assert.True(UIManager.Self.CapterPanelObj.activeSelf);
            Assert.Same(AllChapterManager.Self.BranchChapterManagerScript.ChapterScripts[2], DataManager.CurChapterScript);
        }
    }

    [Fact]
    public void DraggingTheMapMovesItAndItSpringsBackPastAnEdge()
    {
        using (GameHost host = new GameHost(ChapterTaught))
        {
            host.Do("wait 16");
            RectTransform mapRTF = UIManager.Self.SelectCapterPanelScript.MapRTF;
            Vector3 start = mapRTF.localPosition;
            // The map moves half the pointer's way.
            host.Do("drag Map -200 -100 0", "wait 1");
            // The map moves half the pointer's way, within one unit: a drag of -200 by -100 moves
            // it -100 by -50.
            Assert.InRange(mapRTF.localPosition.x, start.x - 101, start.x - 99);
            Assert.InRange(mapRTF.localPosition.y, start.y - 51, start.y - 49);

            // A fast 2000-unit drag pulls the map past -600; after 3 seconds it has sprung back to
            // within one unit of -420.
            host.Do("drag Map -2000 0 0.5");
            Assert.True(mapRTF.localPosition.x < -600);
            host.Do("wait 3");
            Assert.InRange(mapRTF.localPosition.x, -421, -419);
        }
    }

    [Fact]
    public void MenuOpensAboutAndTogglesMusicAndSound()
    {
        using (GameHost host = new GameHost(ChapterTaught))
        {
            // The music volume is kept so the test can check that the second toggle restores this
            // value, while the effect source goes back to 1.
            float musicVolume = DataManager.Self.BgAudioSource.volume;
            host.Do("wait 16", "click MenuBtn");
            string screen = host.Show();
            Assert.Contains("MusicBtn [button] <MusicBtn>\n        Text \"Music\"\n        ToOff <MusicToOff>", screen);
            Assert.Contains("SoundBtn [button] <SoundBtn>\n        Text \"Sound\"\n        ToOff <SoundToOff>", screen);
            // Sdk.PaymentJoy.MoreGame is not set here, and the menu has no MoreGameBtn.
            Assert.DoesNotContain("MoreGameBtn", screen);

            Assert.Contains("AboutText \"Zombie shooter\\nVersion 1.0", host.Do("click AboutBtn", "show"));
            Assert.DoesNotContain("AboutPanel", host.Do("click AboutPanel/ReturnBtn", "show"));

            // One click on each toggle swaps ToOff for ToOn and mutes both audio sources to 0.
            screen = host.Do("click MusicBtn", "click SoundBtn", "show");
            Assert.Contains("ToOn <MusicToOn>", screen);
            Assert.Contains("ToOn <SoundToOn>", screen);
            Assert.DoesNotContain("ToOff", screen);
            Assert.Equal(0, DataManager.Self.BgAudioSource.volume);
            Assert.Equal(0, DataManager.Self.EffectAudioSource.volume);
            screen = host.Do("click MusicBtn", "click SoundBtn", "show");
            Assert.DoesNotContain("ToOn", screen);
            Assert.Equal(musicVolume, DataManager.Self.BgAudioSource.volume);
            Assert.Equal(1, DataManager.Self.EffectAudioSource.volume);

            // A second click on MenuBtn closes the menu.
            Assert.DoesNotContain("AboutBtn", host.Do("click MenuBtn", "show"));
        }
    }

    [Fact]
    public void MoreGamesShowOnlyWhenTheSdkHasSome()
    {
        using (GameHost host = new GameHost(ChapterTaught))
        {
            // MoreGame is set before the boot wait, so the menu includes MoreGameBtn; clicking it
            // logs the ad link request.
            Sdk.PaymentJoy.MoreGame = true;
            host.Do("wait 16", "click MenuBtn");
            Assert.Contains("Ad: link to moregame", host.Do("click MoreGameBtn"));
        }
    }

    [Fact]
    public void ExitAndEscapeSaveAndQuit()
    {
        using (GameHost host = new GameHost("SaveMainCapterI=1", ChapterTaught, BagTaught))
        {
            host.Do("wait 16", "click MenuBtn", "click ExitBtn");
            Assert.True(Engine.QuitRequested);
            // The branch slots drawn on this visit are saved with the rest.
            Assert.Contains("SaveBranchCapterIPointI2\t" + DataManager.Self.SaveBranchCapters[2].PointI + "\n", SavedPrefs(host));
        }
        using (GameHost host = new GameHost())
        {
            // Escape during loading also quits; a new save writes its 3 shields with the rest of
            // the prefs.
            host.Do("wait 5", "key Escape");
            Assert.True(Engine.QuitRequested);
            Assert.Contains("SaveShieldNum\t3\n", SavedPrefs(host));
        }
    }

    [Fact]
    public void GiftPanelRedeemsThroughTheSdkOnlyWhenPaidAndReturnCloses()
    {
        using (GameHost host = new GameHost(ChapterTaught, "SaveCoin=100"))
        {
            host.Do("wait 16", "click GiftBtn");
            // RedeemCodeBtn starts the SDK's free-key request, seen only in the log.
            Assert.Contains("PaymentSDK: startGetFreeKey", host.Do("click RedeemCodeBtn", "wait 1"));
            // Unpaid, the exchange gives nothing and the panel stays.
            Assert.Contains("PaymentSDK: exchange 14 answered 2,14,failed", host.Do("click RedeemGiftBtn", "wait 1"));
            Assert.Equal(100, (int)DataManager.Self.SaveCoin);
            Assert.Equal(3, (int)DataManager.Self.SaveShieldNum);
            Assert.Contains("RedeemGiftBtn [button]", host.Show());
            Assert.DoesNotContain("GiftPanel", host.Do("click GiftPanel/ReturnBtn", "show"));

            // From here on the SDK answers exchanges as paid, so the redeem succeeds and closes
            // the panel.
            Sdk.PaymentJoy.AnswerPaid(true);
            host.Do("click GiftBtn", "click RedeemGiftBtn", "wait 1");
            Assert.DoesNotContain("GiftPanel", host.Show());
            // Restart reloads from the save: 100 + 3000 = 3100 coins and 3 + 2 = 5 shields, so the
            // reward reached the saved prefs.
            host.Restart();
            Assert.Equal(3100, (int)DataManager.Self.SaveCoin);
            Assert.Equal(5, (int)DataManager.Self.SaveShieldNum);
        }
    }

    [Fact]
    public void BagButtonFromDayOneAndCoinAddAfterTheSecondBagTutorial()
    {
        using (GameHost host = new GameHost("SaveMainCapterI=1", ChapterTaught, BagTaught))
        {
            // On day 1 the bag button is present, but the coin-add button waits for the second bag
            // tutorial.
            string screen = host.Do("wait 16", "show");
            Assert.Contains("BagBtn [button]", screen);
            Assert.DoesNotContain("CoinAddBtn", screen);
            // The second bag tutorial: its list stage moves on by itself, then melee, then return.
            host.Do("click BagBtn", "wait 5", "click TeachPanel/BeatArmTab", "click TeachPanel/BagReturnBtn");
            screen = host.Show();
            Assert.Contains("CoinAddBtn [button]", screen);
            Assert.DoesNotContain("TeachBg", screen);
            // The coin-add button opens the bag on its shop tab.
            Assert.Contains("ShopTabOn", host.Do("click CoinAddBtn", "show"));
        }
    }

    [Fact]
    public void SavedProgressComesBackAfterRestart()
    {
        // BagTaught is left out so the bag tutorial runs; mission 2 of chapter 0 is saved as
        // passed.
        using (GameHost host = new GameHost("SaveMainCapterI=1", "SaveCoin=900", ChapterTaught, "SaveIsMainChapterMissionPasssI0J2=1"))
        {
            // After the preface the bag tutorial starts; it counts as seen from then on.
            host.Do("wait 16");
            Assert.Contains("ExplainText \"Open the bag.\"", host.Show());
            // The drawn slots are kept so the test can check that the same points and levels come
            // back after the restart.
            int[] points = System.Array.ConvertAll(DataManager.Self.SaveBranchCapters, s => s.PointI);
            int[] levels = System.Array.ConvertAll(DataManager.Self.SaveBranchCapters, s => s.LevelI);
            // Escape saves the prefs and quits, and Restart boots again from them.
            host.Do("key Escape");
            host.Restart();

            string screen = host.Do("wait 16", "show");
            // No TeachBg after the restart shows the bag tutorial was saved as seen.
            Assert.DoesNotContain("TeachBg", screen);
            Assert.Contains("CoinText \"900\"", screen);
            Assert.Contains("BigBtn1 [button]", screen);
            // The yellow digit 1 is the day counter on the map.
            Assert.Contains("Num1 <YellowNum1>", screen);
            Assert.Equal(points, System.Array.ConvertAll(DataManager.Self.SaveBranchCapters, s => s.PointI));
            Assert.Equal(levels, System.Array.ConvertAll(DataManager.Self.SaveBranchCapters, s => s.LevelI));
            Assert.Contains("Branch" + points[0] + " [button]", screen);
            Assert.Contains("Mission2 \"Killed number is above 10\"\n      Star <Star>", host.Do("click SmallBtn0", "show"));
        }
    }

    [Fact]
    public void PrefacePlaysOncePerNewDay()
    {
        using (GameHost host = new GameHost(ChapterTaught, BagTaught, "SaveIsTeachViolent=1"))
        {
            // At 5 seconds the new day's preface is on its first title.
            Assert.Contains("\"The city fell in one night.\"", host.Do("wait 5", "show"));
            // Win the first chapter, going through its game tutorial, and come back to the map.
            host.Do("wait 9", "click BigBtn0", "click StartGameBtn", "wait 4", "drag Joystick 0 50 0.5",
                "wait 3", "click BeatBtn", "wait 5", "click ShieldBtn", "wait 5", "click RandomPropBtn", "wait 22");
            // After the win, returning to the map plays the preface for day 1.
            string screen = host.Do("click WinReturnBtn", "wait 5", "show");
            Assert.Contains("TitleText \"Day 1 in the dead city.\"", screen);

            // Back from a level on the same day, the preface does not play again.
            host.Do("wait 10", "click BigBtn1", "click StartGameBtn", "wait 4", "click GameMenuBtn", "click MenuGiveUpBtn", "wait 4");
            screen = host.Show();
            Assert.Contains("BigBtn1 [button]", screen);
            Assert.DoesNotContain("Preface", screen);
        }
    }
}
