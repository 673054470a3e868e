/*
 * xUnit tests for the level screen, each booting a fresh GameHost, driving it with "wait", "click"
 * and "drag" commands and checking two things: the text that Show prints, and live state read from
 * singletons such as Player.Self, GamePanel.Self and DataManager. Level opens a chapter from a
 * prepared save, Dead plays a strong chapter until the player falls, and Until and Ever advance
 * frames. Every test disposes its host through using, which restores Debug.Out and deletes the
 * temporary save folder. GameHost seeds Random with 1 and resets the game's statics on each start,
 * so tests depend on running one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameHost;

/// <summary>
/// The level's HUD actions, the pause menu, death and revival, and the first chapter's tutorial.
/// </summary>
public class HudTests
{
    /// <summary>Starts on the save (map tutorials seen) and opens the chapter behind the map button.</summary>
    static GameHost Level(string chapterButton, params string[] save)
    {
        // The three teaching flags are appended after the caller's lines, so the map tutorials
        // count as seen and do not stand in the way of the clicks below; the caller picks the
        // chapter with its own lines such as SaveMainCapterI.
        GameHost host = new GameHost(save.Concat(new[] { "SaveIsTeachSelectCapter=1", "SaveIsTeachBag=1", "SaveIsTeachBag1=1" }).ToArray());
        host.Do("wait 5", "click " + chapterButton, "click StartGameBtn");
        // The result is not checked here, so if the joystick never shows within 10 seconds, Level
        // still returns and the test's own asserts go on.
        Until(() => UIManager.Self.JoystickObj.activeInHierarchy, 10);
        // A tenth of a second of frames after the joystick appears, before the test acts.
        host.Do("wait 0.1");
        return host;
    }

    /// <summary>Runs frames for the time; true if the condition held at any of them.</summary>
    static bool Ever(GameHost host, Func<bool> seen, float seconds)
    {
        bool ever = false;
        // The condition always returns false, so Until runs for the whole time and never stops
        // early. ever ORs in seen() at every check, including the final done() call Until makes
        // after its loop.
        Until(() => { ever |= seen(); return false; }, seconds);
        return ever;
    }

    static IEnumerable<Zombie> Zombies(Transform[] zombieTFs)
    {
        // Null slots in the array are skipped; each remaining transform yields its Zombie
        // component.
        return zombieTFs.Where(t => t != null).Select(t => t.GetComponent<Zombie>());
    }

    /// <summary>
    /// True once the random-prop mask has drained to zero and time runs at normal speed; the prop
    /// tests wait on it before each RandomPropBtn click.
    /// </summary>
    static bool Ready() { return GamePanel.Self.RandomPropMaskImage.fillAmount <= 0 && Time.timeScale == 1; }

    [Fact]
    public void MeleeStrikesWhatIsInFrontAndShowsItsCooldown()
    {
        // Chapter 1 plays in the mirrored scene, with a barrel at (4, 0, -1).
        using (GameHost host = Level("BigBtn1", "SaveMainCapterI=1"))
        {
            Breakable barrel = GameObject.Find("Barrel1").GetComponent<Breakable>();
            // The drag turns the player toward the barrel before the melee button is pressed.
            host.Do("drag Joystick 100 -25 0.3", "click BeatBtn");
            // During a strike the melee arm model is shown and the first gun object is hidden.
            Assert.True(Player.Self.BeatArms[0].ModelObj.activeSelf && !Player.Self.PlayerFireScripts[0].gameObject.activeSelf);
            host.Do("wait 0.8");
            Assert.Equal(10, barrel.CurHP);
            // 0.8 seconds after the strike the cooldown mask is still mostly full.
            Assert.Contains("BeatMask <BeatMask> fill 0.87", host.Show());

            // While the mask drains the button does nothing; then a zombie close ahead is struck back.
            host.Do("click BeatBtn");
            Assert.False(Player.Self.IsBeat);
            // A candidate must lie within 45 degrees of the player's facing and be one for which
            // CheckAttackMask is false.
            Func<Zombie> inFront = () => Zombies(DataManager.DangerRangeWithinZombieTFs).FirstOrDefault(z =>
                Vector3.Angle(z.transform.position - Player.ThisTF.position, Player.ThisTF.forward) < 45 && !Player.Self.CheckAttackMask(z.transform));
            Assert.True(Until(() => GamePanel.Self.BeatMaskImage.fillAmount == 0 && inFront() != null, 30));
            Zombie zombie = inFront();
            int hp = HP(zombie);
            float distance = Vector3.Distance(zombie.transform.position, Player.ThisTF.position);
            host.Do("click BeatBtn", "wait 0.4");
            // Math.Max keeps the expectation at zero for a weak zombie: 35 HP becomes 15, while 12
            // HP becomes 0.
            Assert.Equal(Math.Max(hp - 20, 0), HP(zombie));
            // The strike must also push the zombie more than 0.3 farther away than it stood
            // before.
            Assert.True(Vector3.Distance(zombie.transform.position, Player.ThisTF.position) > distance + 0.3f);
        }
    }

    [Fact]
    public void ComboKillsFillRageAndTheRageButtonStartsRageMode()
    {
        using (GameHost host = Level("BigBtn4", "SaveMainCapterI=4", "SaveEquipGunI=8", "SaveIsBuyGunI8=1", "SaveGunLevelI8=3"))
        {
            // The first full bar brings the button with its tutorial.
            Assert.True(Until(() => GamePanel.Self.ViolentBtn.gameObject.activeInHierarchy, 60));
            // Per this assert, at least eight combo kills have been counted by the time the rage
            // button appears.
            Assert.True(Player.Self.ComboKill >= 8);
            string screen = host.Show();
            // The newline right after the sprite name rules out a " fill" part on that line,
            // unlike the 0.50 check below.
            Assert.Contains("RageBar <RageBar>\n", screen);
            Assert.Contains("ExplainText \"Rage is full. Tap it!\"", screen);
            host.Do("click TeachPanel/RageBtn");
            Assert.True(Player.Self.IsViolent);
            screen = host.Show();
            Assert.Contains("RageHint \"Rage mode!\"", screen);
            // Once tapped, both the tutorial's button and its text are gone from the screen.
            Assert.DoesNotMatch("RageBtn|ExplainText", screen);
            host.Do("wait 4");
            // The asserts expect half the bar after 4 seconds and rage to be over by 8.1 seconds.
            Assert.Contains("RageBar <RageBar> fill 0.50", host.Show());
            host.Do("wait 4.1");
            Assert.False(Player.Self.IsViolent);
        }
    }

    [Fact]
    public void ShieldUsesASavedShieldAndAsksForThePackWhenNoneIsLeft()
    {
        // Chapter 2 has a survivor to protect; the zombies reach it first, then the player.
        using (GameHost host = Level("BigBtn2", "SaveMainCapterI=2", "SaveShieldNum=1"))
        {
            Assert.Contains("ShieldText \"1\"", host.Show());
            // The test waits until the survivor has taken damage, so the zombies are known to be
            // in reach.
            Assert.True(Until(() => Protege.Self.CurHP < Protege.Self.MaxHP, 30));
            int hp = Player.Self.CurHP, survivorHP = Protege.Self.CurHP;
            host.Do("click ShieldBtn");
            // The shield goes onto the survivor here (Protege.Self), and the saved count drops
            // from 1 to 0.
            Assert.True(Protege.Self.IsBuffShield);
            string screen = host.Show();
            Assert.Contains("ShieldText \"0\"", screen);
            Assert.Contains("BuffShield <BuffShield>", screen);

            // While it lasts the zombies' blows do nothing.
            Assert.True(Ever(host, () => Zombies(DataManager.DangerRangeWithinZombieTFs).Any(z => z.ZombieStateType == ZombieStateEnum.Attack), 7.5f));
            Assert.Equal(hp, (int)Player.Self.CurHP);
            Assert.Equal(survivorHP, Protege.Self.CurHP);
            host.Do("wait 0.6");
            // 7.5 plus 0.6 seconds after the click, the buff icon is gone.
            Assert.DoesNotContain("BuffShield", host.Show());

            // With none left the shield pack is asked for; unpaid, nothing changes and play goes on.
            Assert.Contains("PaymentSDK: charge 9 answered 2,9,failed", host.Do("click ShieldBtn", "wait 0.5"));
            Assert.False(Player.Self.IsBuffShield);
            Assert.Equal(1, Time.timeScale);
        }
    }

    [Fact]
    public void RandomPropIsFreeFirstThenCostsCoinsAndAsksForCoinsWhenShort()
    {
        using (GameHost host = Level("BigBtn1", "SaveMainCapterI=1", "SaveCoin=250"))
        {
            // The second click lands while the mask is still draining. The coins stay at 250,
            // which shows the first prop was free and the second click charged nothing.
            host.Do("click RandomPropBtn", "click RandomPropBtn");
            string screen = host.Show();
            Assert.Contains("CoinText \"250\"", screen);
            Assert.Matches("PropHint <Prop(Bomb|Bullet|Gear|GunBox|HP|Shield)>", screen);
            // After the free use, the price shown is 200.
            Assert.Contains("RandomPropCoinText \"200\"", screen);
            Assert.True(Until(Ready, 5));
            Assert.DoesNotContain("PropHint", host.Show());
            host.Do("click RandomPropBtn");
            // 250 - 200 = 50.
            Assert.Contains("CoinText \"50\"", host.Show());

            // Short of coins, a coin pack is asked for; unpaid, nothing is given and play goes on.
            Assert.True(Until(Ready, 5));
            // With 50 coins against a price of 200, the click goes to the payment SDK instead of
            // giving a prop.
            Assert.Contains("PaymentSDK: charge 10 answered 2,10,failed", host.Do("click RandomPropBtn", "wait 0.5"));
            screen = host.Show();
            Assert.Contains("CoinText \"50\"", screen);
            Assert.DoesNotContain("PropHint", screen);
            Assert.Equal(1, Time.timeScale);
        }
    }

    [Fact]
    public void EachPropEffectWorksAndShowsItsTimer()
    {
        // Chapter 9's zombies take several shots, so some come near the player.
        using (GameHost host = Level("BigBtn9", "SaveMainCapterI=9", "SaveCoin=9000"))
        {
            Player player = Player.Self;
            BombEffect bomb = null;
            int near = 0, close = 0;
            // While the bomb lasts, zombies coming near the player die before they get close.
            Func<bool> watch = () =>
            {
                // Without a live bomb an empty array is walked, so near and close count only
                // frames within the bomb's lifetime.
                foreach (Zombie zombie in bomb != null && !bomb.IsOver ? Zombies(DataManager.AllZombieTFs) : new Zombie[0])
                {
                    float distance = Vector3.Distance(zombie.transform.position, Player.ThisTF.position);
                    near += distance < 4.5f ? 1 : 0;
                    // near counts frames where a zombie came within 4.5; close counts those within
                    // 3.5.
                    close += distance < 3.5f ? 1 : 0;
                }
                return false;
            };
            HashSet<string> seen = new HashSet<string>();
            // The six names match the PropHint pattern in the coin test. Props are random, so up
            // to 30 clicks are allowed to see all six.
            for (int i = 0; i < 30 && seen.Count < 6; i++)
            {
                // watch always returns false, so only Ready ends the wait; watch still runs on
                // every checked frame.
                Assert.True(Until(() => watch() || Ready(), 5));
                // HP is taken before the click for the PropHP check: with MaxHP 100, 70 HP expects
                // min(100, 120) = 100, and 30 HP expects 80.
                int hp = player.CurHP;
                host.Do("click RandomPropBtn");
                string prop = GamePanel.Self.PropHintImage.sprite.name, screen = host.Show();
                seen.Add(prop);
                if (prop == "PropBomb") bomb = GameObject.Find("BombPropEffect(Clone)").GetComponent<BombEffect>();
                if (prop == "PropBullet") Assert.Contains("BuffCritical <BuffCritical>", screen);
                if (prop == "PropGear") Assert.Contains("BuffSpeed <BuffSpeed>", screen);
                // The gear prop must raise the current speed to 1.5 times the base, compared to
                // three decimals.
                if (prop == "PropGear") Assert.Equal(1.5f, player.CurMoveSpeed / player.MoveSpeed, 3);
                if (prop == "PropGunBox") Assert.Contains("TrialGun <TrialGun>", screen);
                if (prop == "PropHP") Assert.Equal(Math.Min(player.MaxHP, hp + player.MaxHP / 2), (int)player.CurHP);
                if (prop == "PropShield") Assert.Contains("BuffShield <BuffShield>", screen);
            }
            Assert.Equal(6, seen.Count);
            // The result is ignored; the call runs 10.5 seconds of frames so every effect expires
            // while watch keeps counting.
            Ever(host, watch, 10.5f);
            // Zombies must have come within 4.5 of the player during the bomb, yet none within
            // 3.5.
            Assert.True(near > 0 && close == 0);

            // Every effect ends after its time; the trial gun gives way to the saved one.
            string last = host.Show();
            Assert.DoesNotMatch(@" (BuffSpeed|BuffCritical|BuffShield|TrialGun) <", last);
            // This save has no SaveEquipGunI, and the gun image asserted once the trial ends is
            // Gun0.
            Assert.Contains("GunImage <Gun0>", last);
            Assert.Equal(player.MoveSpeed, player.CurMoveSpeed, 3);
            Assert.True(bomb.IsOver);
        }
    }

    [Fact]
    public void BarrelsTakeShotsAndExplodeHurtingZombiesAround()
    {
        using (GameHost host = Level("BigBtn1", "SaveMainCapterI=1"))
        {
            // A step to the right puts barrels between the player and the zombies coming.
            host.Do("drag Joystick 100 0 0.3");
            // Barrels 0 to 2 are looked up by name.
            Breakable[] barrels = Enumerable.Range(0, 3).Select(i => GameObject.Find("Barrel" + i).GetComponent<Breakable>()).ToArray();
            Zombie[][] around = new Zombie[barrels.Length][];
            HashSet<int> barrelHPs = new HashSet<int>();
            int hurt = 0;
            // The zombies near each barrel are taken before every frame; when it goes off, they die.
            Until(() =>
            {
                for (int i = 0; i < barrels.Length; i++)
                {
                    // around[i] holds the zombies seen near the barrel on the previous check,
                    // while it still stood. Setting it to null afterward counts each explosion
                    // only once.
                    if (barrels[i].CurHP <= 0 && around[i] != null)
                    {
                        Assert.All(around[i], zombie => Assert.Equal(ZombieStateEnum.Dead, zombie.ZombieStateType));
                        Assert.True(barrels[i].DamageObj.activeSelf && !barrels[i].OriginalObj.activeSelf);
                        hurt += around[i].Length;
                        around[i] = null;
                    }
                    else if (barrels[i].CurHP > 0)
                    {
                        // Every HP value a standing barrel shows is recorded for the check that 20
                        // appeared.
                        barrelHPs.Add(barrels[i].CurHP);
                        around[i] = Zombies(DataManager.AllZombieTFs).Where(z => Vector3.Distance(z.transform.position, barrels[i].transform.position) < 3.5f).ToArray();
                    }
                }
                // hurt rises only when an exploded barrel had zombies near it on the check before,
                // which ends the 40-second wait.
                return hurt > 0;
            }, 40);
            Assert.True(hurt > 0);
            Assert.Contains(20, barrelHPs);
            // The explosion leaves a BarrelBoom clone in the scene.
            Assert.True(GameObject.Find("BarrelBoom(Clone)") != null);
        }
    }

    [Fact]
    public void TheBuildingBetweenCameraAndPlayerIsSeeThrough()
    {
        // A building stands between the camera and the start point.
        using (GameHost host = Level("BigBtn1", "SaveMainCapterI=1"))
        {
            Renderer building = GameObject.Find("Building0").GetComponent<Renderer>();
            // At the start point the building uses its see-through material; a second of moving
            // right swaps in the normal one, and moving back restores it.
            Assert.Equal("BuildingAlpha", building.material.name);
            host.Do("drag Joystick 100 0 1");
            Assert.Equal("Building", building.material.name);
            host.Do("drag Joystick -100 0 1");
            Assert.Equal("BuildingAlpha", building.material.name);
        }
    }

    [Fact]
    public void PauseMenuPausesResumesRestartsGivesUpAndTogglesSound()
    {
        using (GameHost host = Level("BigBtn1", "SaveMainCapterI=1"))
        {
            // Waiting for a kill shows the level is in progress before it is paused.
            Assert.True(Until(() => DataManager.CurKillNumber > 0, 20));
            host.Do("click GameMenuBtn");
            Assert.Contains("TitleText \"Paused\"", host.Show());
            float time = Time.time;
            host.Do("wait 1");
            // Exact equality shows Time.time did not advance at all while paused.
            Assert.Equal(time, Time.time);

            // Each toggle shows what the next tap will do.
            host.Do("click MenuMusicBtn", "click MenuSoundBtn");
            // Once both are turned off, each label names the next action (ToOn), and the volumes
            // add to 0.
            Assert.Matches("(?s)ToOn <MusicToOn>.*ToOn <SoundToOn>", host.Show());
            Assert.Equal(0, DataManager.Self.BgAudioSource.volume + DataManager.Self.EffectAudioSource.volume);
            host.Do("click MenuMusicBtn", "click MenuSoundBtn");
            Assert.Matches("(?s)ToOff <MusicToOff>.*ToOff <SoundToOff>", host.Show());
            // Turned back on, the two volumes add to 1.6 again.
            Assert.Equal(1.6f, DataManager.Self.BgAudioSource.volume + DataManager.Self.EffectAudioSource.volume, 3);

            host.Do("click MenuReturnBtn", "wait 1");
            Assert.DoesNotContain("Paused", host.Show());
            // After resuming, a one-second wait must advance time by more than 0.9.
            Assert.True(Time.time > time + 0.9f);

            // Restart plays the chapter again from its start.
            host.Do("click GameMenuBtn", "click MenuRestartBtn");
            Assert.True(Until(() => UIManager.Self.JoystickObj.activeInHierarchy, 10));
            // After restart the kill count starts over at zero.
            Assert.Equal(0, DataManager.CurKillNumber);

            host.Do("click GameMenuBtn", "click MenuGiveUpBtn", "wait 4");
            string screen = host.Show();
            // Giving up returns to the map, where the chapter button is shown again.
            Assert.Contains("BigBtn1 [button]", screen);
            Assert.DoesNotContain("GameMenuBtn", screen);
            Assert.Equal(1, Time.timeScale);
        }
    }

    /// <summary>Plays chapter 17, whose zombies are too strong for the first gun, until the player dies.</summary>
    static GameHost Dead()
    {
        GameHost host = Level("BigBtn17", "SaveMainCapterI=17");
        // Up to 60 seconds are allowed for the player's state to reach Dead.
        Assert.True(Until(() => Player.Self.PlayerStateType == Player.PlayerStateTypeEnum.Dead, 60));
        return host;
    }

    [Fact]
    public void DeathOpensTheDeathScreenWhereUnpaidReviveBagAndGiveUpWork()
    {
        using (GameHost host = Dead())
        {
            // The death animation plays first.
            Assert.DoesNotContain("You died", host.Show());
            // The death panel must appear within 3 seconds, while the animator is still in the
            // Dead state.
            Assert.True(Until(() => UIManager.Self.DeadPanelObj.activeSelf, 3));
            Assert.True(Player.Self.CurAnimatorStateInfo.IsName("Dead"));
            host.Do("wait 0.5");
            Assert.Contains("TitleText \"You died\"", host.Show());
            // The death screen stops time.
            Assert.Equal(0, Time.timeScale);

            // An unpaid revive leaves the death screen up and the player dead.
            Assert.Contains("PaymentSDK: charge 1 answered 2,1,failed", host.Do("click ReviveBtn", "wait 0.5"));
            Assert.Contains("You died", host.Show());
            Assert.Equal(Player.PlayerStateTypeEnum.Dead, Player.Self.PlayerStateType);

            host.Do("click DeadBagBtn");
            Assert.Contains("GunTabOn", host.Show());
            host.Do("click BagReturnBtn", "wait 0.5");
            // The death screen keeps the game paused.
            Assert.Contains("You died", host.Show());
            Assert.DoesNotContain("GunTabOn", host.Show());
            // Returning from the bag keeps the game paused behind the death screen.
            Assert.Equal(0, Time.timeScale);

            host.Do("click DeadGiveUpBtn", "wait 4");
            string screen = host.Show();
            Assert.Contains("BigBtn17 [button]", screen);
            Assert.DoesNotMatch("You died|GameMenuBtn", screen);
            // Giving up from death restores normal time on the map.
            Assert.Equal(1, Time.timeScale);
        }
    }

    [Fact]
    public void PaidReviveReturnsThePlayerWithFullHPAndAShield()
    {
        using (GameHost host = Dead())
        {
            host.Do("wait 2");
            // Unlike the failed answers in the other tests, AnswerPaid(true) is set before the
            // revive click.
            Sdk.PaymentJoy.AnswerPaid(true);
            host.Do("click ReviveBtn", "wait 0.5");
            string screen = host.Show();
            Assert.DoesNotContain("You died", screen);
            Assert.Contains("BuffShield <BuffShield>", screen);
            // A revived player comes back at full HP and with the shield buff.
            Assert.Equal(Player.Self.MaxHP, (int)Player.Self.CurHP);
            Assert.NotEqual(Player.PlayerStateTypeEnum.Dead, Player.Self.PlayerStateType);
            Assert.Equal(1, Time.timeScale);
        }
    }

    [Fact]
    public void FirstChapterRunsTheGameTutorial()
    {
        // No save lines are given, so none of the tutorial flags that Level sets are present here.
        using (GameHost host = new GameHost())
        {
            host.Do("wait 16", "click BigBtn0", "click StartGameBtn");
            Assert.True(Until(() => UIManager.Self.GamePanelObj.activeSelf && UIManager.Self.TeachPanelScropt.gameObject.activeSelf, 10));
            string screen = host.Show();
            Assert.Contains("ExplainText \"Drag here to move. You shoot on your own.\"", screen);
            Assert.DoesNotMatch("BeatBtn|ShieldBtn|RandomPropBtn|GameBagBtn|AddCoinBtn", screen);
            // The first tutorial step stops time, and the action buttons are not yet shown.
            Assert.Equal(0, Time.timeScale);
            // The drag goes to the joystick inside the teach panel, and it closes the explanation.
            host.Do("drag TeachPanel/Joystick 50 0 0.5");
            Assert.DoesNotContain("ExplainText", host.Show());

            // The action buttons come one at a time, each explained and waiting for its tap.
            string[] buttons = { "BeatBtn", "ShieldBtn", "RandomPropBtn" };
            string[] explains = { "Tap to knock the zombies back.", "Tap for a shield.", "Tap for a random prop." };
            for (int i = 0; i < buttons.Length; i++)
            {
                Assert.True(Until(() => UIManager.Self.TeachPanelScropt.gameObject.activeSelf, 6));
                screen = host.Show();
                // Each button must appear on the line right after TeachBg, indented four spaces,
                // and buttons still to come must be absent.
                Assert.Contains("TeachBg <TeachBg>\n    " + buttons[i] + " [button]", screen);
                Assert.Contains("ExplainText \"" + explains[i] + "\"", screen);
                Assert.All(buttons.Skip(i + 1), later => Assert.DoesNotContain(later, screen));
                host.Do("click TeachPanel/" + buttons[i]);
                Assert.DoesNotContain("ExplainText", host.Show());
            }
            // After the tutorial, all three action buttons stay on the screen in this order.
            Assert.Matches("(?s)GameMenuBtn.*BeatBtn.*ShieldBtn.*RandomPropBtn", host.Show());

            // Every blow takes one point here.
            Assert.True(Until(() => Player.Self.HurtNum > 0, 30));
            // This assert expects each blow to cost exactly one HP: MaxHP minus HurtNum.
            Assert.Equal(Player.Self.MaxHP - Player.Self.HurtNum, (int)Player.Self.CurHP);
        }
    }
}
