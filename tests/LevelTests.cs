using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameHost;
using PlayerState = Player.PlayerStateTypeEnum;

/// <summary>
/// Playing a level from the map: the HUD, walking, waves, shooting, pickups, and the win of each
/// chapter goal, played through the start.
/// </summary>
public class LevelTests
{
    /// <summary>Starts the game on the chapter's day, tutorials seen, and starts it from its briefing.</summary>
    static GameHost Level(int chapter, params string[] save)
    {
        GameHost host = new GameHost(save.Concat(new[] { "SaveMainCapterI=" + chapter, "SaveIsTeachSelectCapter=1", "SaveIsTeachBag=1", "SaveIsTeachBag1=1", "SaveIsTeachViolent=1" }).ToArray());
        host.Do("wait 5", "click BigBtn" + chapter, "click StartGameBtn");
        Assert.True(Until(() => UIManager.Self.JoystickObj.activeInHierarchy, 10));
        host.Do("wait 0.1");
        return host;
    }

    // Until, giving the value as it was on the frame before.
    static T UntilAfter<T>(Func<bool> done, Func<T> value, float seconds)
    {
        T last = value();
        Assert.True(Until(() => { if (done()) return true; last = value(); return false; }, seconds));
        return last;
    }

    // The HUD shows a change on the frame after it.
    static string Screen(GameHost host) { return host.Do("wait 0.05", "show"); }

    static void WalkTo(GameHost host, Vector3 point)
    {
        Vector3 way = point - Player.ThisTF.position;
        float seconds = Math.Max(way.magnitude / Player.Self.CurMoveSpeed - 2 * Engine.FrameTime, 0);
        way.Normalize();
        host.Do(FormattableString.Invariant($"drag Joystick {way.x * 100:0.00} {way.z * 100:0.00} {seconds:0.00}"));
    }

    static T[] Active<T>() where T : Component
    {
        return Engine.SceneObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null).ToArray();
    }

    static Zombie[] Zombies() { return Active<Zombie>(); }

    static GameObject Effect(string name) { return Engine.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.name == name + "(Clone)"); }

    static bool Win() { return UIManager.Self.GameWinPanelObj.activeSelf; }

    // The HUD's white digits, as the screen shows them.
    static string Count(string digits) { return string.Join("\n        ", digits.Select((d, i) => "Num" + i + " <WhiteNum" + d + ">")); }

    [Fact]
    public void SurvivalChapterFromItsBriefingLoadsTheLevelWithTheHud()
    {
        using GameHost host = Level(4, "SavePlayerLevel=2", "SavePlayerExp=100", "SaveCoin=250", "SaveIsBuyGunI1=1", "SaveEquipGunI=1");
        string screen = host.Show();
        Assert.Contains("Num1 <YellowNum2>\n    HPBar <HPBar>\n    EXPBar <EXPBar> fill 0.30\n    CoinText \"250\"", screen);
        Assert.Contains("GunImage <Gun1>\n    BulletNumberText \"30\"", screen);
        // 50 seconds to survive, counting down.
        Assert.Contains("\"Survival time countdown\"\n        " + Count("050"), screen);
        Assert.Contains(Count("049"), host.Do("wait 1", "show"));
        Assert.Equal(GameObject.Find("PlayerStartPoint").transform.position, Player.ThisTF.position);
        Assert.Equal(new Vector3(0, 10, -9), Camera.main.transform.position);
    }

    [Fact]
    public void DraggingTheJoystickWalksThePlayer()
    {
        using GameHost host = Level(4);
        // Right on the screen is along x, up along z; the player turns the way it walks.
        host.Do("drag Joystick 100 0 1");
        Vector3 position = Player.ThisTF.position;
        Assert.InRange(position.x, 3.9f, 4.5f);
        Assert.Equal(0, position.z, 3);
        Assert.InRange(Player.ThisTF.eulerAngles.y, 80, 100);
        host.Do("wait 0.5");
        Assert.Equal(position, Player.ThisTF.position);
        host.Do("drag Joystick 0 60 0.5");
        Assert.InRange(Player.ThisTF.position.z, 1.9f, 2.5f);
        Assert.Equal(Player.ThisTF.position + new Vector3(0, 10, -9), Camera.main.transform.position);
    }

    [Fact]
    public void WalkingStopsAtABuildingsFaceAndAtTheLevelsEdge()
    {
        using GameHost host = Level(4);
        // Building0 stands just south of the start point.
        BoxCollider building = GameObject.Find("Building0").GetComponent<BoxCollider>();
        float face = building.transform.position.z + building.size.z / 2;
        host.Do("drag Joystick 0 -100 3");
        Assert.InRange(Player.ThisTF.position.z, face, face + 0.6f);

        // Walking on, the player stops at the level's edge, where zombies still come and the
        // countdown goes on.
        string log = host.Do("drag Joystick 0 100 12", "wait 10");
        Assert.InRange(Player.ThisTF.position.z, 25, 27);
        Assert.DoesNotContain("Exception", log);
        Assert.Contains(Count("025"), Screen(host));
    }

    [Fact]
    public void WavesSpawnNearThePlayerChaseItAndHitIt()
    {
        using GameHost host = Level(4);
        // After the first wait a wave climbs out at wave points near the player.
        host.Do("wait 1.7");
        Assert.Empty(Zombies());
        Assert.True(Until(() => Zombies().Length == 3, 0.5f));
        Zombie[] zombies = Zombies();
        float[] distances = zombies.Select(z => Vector3.Distance(z.transform.position, Player.ThisTF.position)).ToArray();
        Assert.All(zombies, z => Assert.True(z.ZombieStateType == ZombieStateEnum.Climb && Vector3.Distance(z.transform.position, Player.ThisTF.position) < 24));

        // Out of the ground they come for the player.
        host.Do("wait 2.5");
        for (int i = 0; i < 3; i++)
            Assert.True(zombies[i].TargetTF == Player.ThisTF && Vector3.Distance(zombies[i].transform.position, Player.ThisTF.position) < distances[i] - 0.5f);

        // In reach they hit: the HP bar falls and the screen flashes.
        Assert.True(Until(() => Player.Self.CurHP < Player.Self.MaxHP, 15));
        Assert.Contains(Zombies(), z => z.ZombieStateType == ZombieStateEnum.Attack && Vector3.Distance(z.transform.position, Player.ThisTF.position) < 2.5f);
        Assert.Contains("HurtBg <HurtBg>", Screen(host));
        Assert.Contains("HPBar <HPBar> fill 0.9", Screen(host));

        // With no wave point within 20 of the player, waves still come, at any wave point.
        Player.ThisTF.position = new Vector3(0, 0, 60);
        int number = DataManager.AllZombieNumber;
        Assert.True(Until(() => DataManager.AllZombieNumber > number, 20));
    }

    [Fact]
    public void KilledZombiesGoBackToThePoolClearedAndATideLeavesThemKillable()
    {
        using GameHost host = Level(4);
        Assert.True(Until(() => Zombies().Length == 3, 2.5f));
        // Killed at one blow with nothing to chase, they go back to the pool with no target and no
        // flinch for their next life.
        Zombie[] zombies = Zombies();
        foreach (Zombie zombie in zombies)
        {
            zombie.TargetTF = null;
            zombie.ReceiveAttack(1000);
        }
        host.Do("wait 1.5");
        Assert.All(zombies, z => Assert.True(!z.gameObject.activeSelf && z.TargetTF == null && !z.IsHurt));

        // A tide halves HP but leaves at least 1: the next hit kills.
        Assert.True(Until(() => Zombies().Any(z => z.tag == "Zombie"), 20));
        Zombie last = Zombies().First(z => z.tag == "Zombie");
        last.ReceiveAttack(HP(last) - 1);
        last.SetViolent();
        Assert.Equal(1, HP(last));
        int kills = DataManager.CurKillNumber;
        last.ReceiveAttack(1);
        Assert.Equal(kills + 1, DataManager.CurKillNumber);
    }

    [Fact]
    public void ThePlayerShootsReloadsAndKillsZombiesForExpComboAndCoins()
    {
        using GameHost host = Level(4);
        // Turned to a zombie in sight, the player shoots: the bullets count down.
        PlayerFire gun = Player.Self.PlayerFireScripts[0];
        Assert.True(Until(() => gun.CurBulletNumber < 11, 10));
        Assert.Contains(Zombies(), z => Vector3.Angle(z.transform.position - Player.ThisTF.position, Player.ThisTF.forward) < 10);
        string screen = Screen(host);
        Assert.Contains("BulletNumberText \"" + gun.CurBulletNumber + "\"", screen);
        Assert.Contains("Hp <ZombieHp> fill", screen);

        // Empty, the gun reloads a full magazine.
        Assert.True(Until(() => Player.Self.PlayerStateType == PlayerState.Reload, 10));
        Assert.Contains("BulletNumberText \"0\"", Screen(host));
        Assert.True(Until(() => gun.CurBulletNumber == 12, 1.5f));

        // Kills in a row give EXP, the combo count and coins on the ground.
        Assert.True(Until(() => Player.Self.ComboKill >= 2, 10));
        screen = Screen(host);
        Assert.Contains("ComboImage <Combo>\n        Num2 <RedNum2>", screen);
        Assert.DoesNotContain("EXPBar <EXPBar> fill 0.00", screen);
        Assert.NotEmpty(Active<Coin>());

        // The reload button reloads a magazine not yet empty.
        Assert.True(Until(() => gun.CurBulletNumber > 0 && gun.CurBulletNumber < 10, 10));
        host.Do("click ReloadBtn", "wait 0.1");
        Assert.Equal(PlayerState.Reload, Player.Self.PlayerStateType);
        Assert.True(Until(() => gun.CurBulletNumber == 12, 1.5f));
    }

    [Fact]
    public void PropsAppearAtPropPointsAndWalkingOverPickupsCollectsThem()
    {
        using GameHost host = Level(4);
        Assert.True(Until(() => Active<Prop>().Length > 0, 13));
        Prop prop = Active<Prop>()[0];
        Assert.Contains(GameObject.Find("PropPoints").transform.Cast<Transform>(), point => point.position == prop.transform.position);
        WalkTo(host, prop.transform.position);
        Assert.False(prop.gameObject.activeSelf);

        Assert.True(Until(() => Active<Coin>().Length > 0, 10));
        Coin coin = Active<Coin>()[0];
        WalkTo(host, coin.transform.position);
        Assert.False(coin.gameObject.activeSelf);
        Assert.InRange((int)DataManager.Self.SaveCoin, 1, 3);
        Assert.Contains("CoinText \"" + (int)DataManager.Self.SaveCoin + "\"", Screen(host));
    }

    [Fact]
    public void CountdownEndShowsTheWinScreenSavesAndReturnsToTheMapOnTheNextDay()
    {
        // A new save (the rage tutorial aside): the first chapter, through its game tutorial.
        using GameHost host = new GameHost("SaveIsTeachViolent=1");
        host.Do("wait 16", "click BigBtn0", "click StartGameBtn", "wait 4", "drag Joystick 0 50 0.5",
            "wait 3", "click BeatBtn", "wait 5", "click ShieldBtn", "wait 5", "click RandomPropBtn");
        int coins = UntilAfter(Win, () => (int)DataManager.Self.SaveCoin, 20);
        Assert.InRange(AllChapterManager.Self.MainChapterManagerScript.CurTime, 30, 30.1f);

        // After the celebration each mission passed shows with a new star.
        string screen = host.Do("wait 6", "show");
        Assert.Contains("Mission0 \"Player's life is above 50%\"\n        Star <StarY>", screen);
        Assert.Contains("Mission1 \"Complete the task in 180 secs\"\n        Star <StarY>", screen);
        Assert.Contains("Mission2 \"Killed number is above 10\"\n        Star <StarY>", screen);
        Assert.Contains("WinCoinText \"500\"\n      ExpLabel \"EXP\"\n      WinExpText \"250\"", screen);
        // Saved: the next day, the first clear's 1000 coins and the reward.
        Assert.Equal(1, PlayerPrefs.GetInt("SaveMainCapterI"));
        Assert.Equal(coins + 1500, PlayerPrefs.GetInt("SaveCoin"));

        screen = host.Do("click WinReturnBtn", "wait 5", "show");
        Assert.Contains("BigBtn1 [button]", screen);
        Assert.Contains("DayLabel \"Day\"\n      Cell1 <NumCell>\n        Num1 <YellowNum1>", screen);
    }

    [Fact]
    public void KillCountChapterShowsTheKillsAndWinsAtTheTarget()
    {
        // Chapter 1: kill 12 zombies.
        using GameHost host = Level(1);
        Assert.True(Until(() => DataManager.CurKillNumber == 5, 30));
        Assert.Contains("\"Kill zombies number\"\n        " + Count("005") + "\n      Slash \"/\"\n        " + Count("012"), Screen(host));
        Assert.InRange(UntilAfter(Win, () => DataManager.CurKillNumber, 40), 11, 12);
        Assert.InRange(DataManager.CurKillNumber, 12, 13);
    }

    [Fact]
    public void ProtectChapterWinsWhenTheSurvivorFollowsThePlayerToTheWinPoint()
    {
        // Chapter 2: the win point shows after 22 seconds.
        using GameHost host = Level(2);
        string screen = host.Show();
        Assert.Equal(GameObject.Find("ProtegeStartPoint").transform.position, Protege.ThisTF.position);
        Assert.Contains("\"victory points countdown\"\n        " + Count("021") + "\n      HpBg <HpBg>\n      Hp <Hp>\n", screen);
        Assert.DoesNotContain("ProtegeArrow", screen);

        // Out of reach the survivor follows, slower; off the screen an arrow points to it.
        float z = Protege.ThisTF.position.z;
        host.Do("drag Joystick 0 100 3.5");
        Assert.Equal(Protege.ProtegeStateEnum.Move, Protege.Self.ProtegeStateType);
        Assert.InRange(Protege.ThisTF.position.z, z + 4, Player.ThisTF.position.z - 6);
        Assert.Contains("Arrow <ProtegeArrow>", host.Show());

        // Zombies that see the survivor go for it and hurt it.
        Assert.True(Until(() => Protege.Self.CurHP < Protege.Self.MaxHP, 20));
        Assert.Contains(Zombies(), zombie => zombie.TargetTF == Protege.ThisTF);
        Assert.Contains("Hp <Hp> fill 0.9", Screen(host));

        Assert.True(Until(() => DataManager.CurChapterManagerScript.CurTime >= 22, 20));
        Vector3 point = Active<WinPoint>().Single().transform.position;
        Assert.Contains("Arrow <WinPointArrow>", Screen(host));
        // Past the win point, the survivor following wins on reaching it.
        WalkTo(host, point + (point - Player.ThisTF.position).normalized * 3);
        Assert.True(Until(Win, 5));
        Assert.True(Vector3.Distance(Protege.ThisTF.position, point) < 3);
    }

    [Fact]
    public void SurvivorsDeathOpensTheDeathScreen()
    {
        // Chapter 18's zombies are strong; the player's strong gun keeps it alive the longer.
        using (GameHost host = Level(18, "SaveIsBuyGunI8=1", "SaveEquipGunI=8"))
        {
            Assert.True(Until(() => UIManager.Self.DeadPanelObj.activeSelf, 40));
            Assert.Equal(Protege.ProtegeStateEnum.Dead, Protege.Self.ProtegeStateType);
            Assert.True(Player.Self.CurHP > 0);
            string screen = host.Show();
            Assert.Contains("Hp <Hp> fill 0.00", screen);
            Assert.Contains("TitleText \"You died\"\n    ReviveBtn [button]", screen);
            Assert.Equal(0, Time.timeScale);
        }
        // Killed while following the player from afar, the survivor stays where it fell.
        using (GameHost host = Level(2))
        {
            host.Do("drag Joystick 0 100 3.5");
            Assert.False(Protege.Self.IsArrive);
            Protege.Self.ReceiveAttack(Protege.Self.CurHP);
            Vector3 fell = Protege.ThisTF.position;
            host.Do("wait 0.5");
            Assert.Equal(fell, Protege.ThisTF.position);
        }
    }

    [Fact]
    public void AZombieOnTheSurvivorTurnsOnThePlayerStillInReachWhenTheSurvivorLeaves()
    {
        using GameHost host = Level(2);
        Zombie zombie = null;
        Assert.True(Until(() => (zombie = Zombies().FirstOrDefault(z => z.IsAttact && z.TargetTF == Protege.ThisTF)) != null, 30));
        // The player steps in beside it: the survivor stays its target.
        Player.ThisTF.position = zombie.transform.position + zombie.transform.forward * 0.5f;
        host.Do("wait 0.1");
        Assert.True(zombie.TargetTF == Protege.ThisTF);
        // The survivor is out of reach at once; the player in reach is attacked.
        Protege.ThisTF.position = zombie.transform.position + new Vector3(zombie.transform.position.x > 0 ? -15 : 15, 0, 0);
        host.Do("wait 0.2");
        Assert.True(zombie.IsAttact && zombie.TargetTF == Player.ThisTF);
    }

    [Fact]
    public void KillBossChapterCountsTheWavesWarnsAndWinsOnTheBossDeath()
    {
        // Chapter 3: two waves, then the boss.
        using GameHost host = Level(3);
        Assert.Contains("\"Wave number from the boss\"\n        " + Count("003"), host.Show());
        Assert.True(Until(() => DataManager.CurChapterManagerScript.ZombieWaveI == 1, 3));
        Assert.Contains(Count("002"), Screen(host));

        // At the boss wave the warning shows and the music stops; the boss rises after it.
        Assert.True(Until(() => GamePanel.Self.BossHintObj.activeSelf, 15));
        string screen = Screen(host);
        Assert.Contains("BossHint \"The boss is coming!\"", screen);
        Assert.DoesNotContain("Wave number", screen);
        Assert.False(DataManager.Self.BgAudioSource.isPlaying);
        host.Do("wait 3");
        Zombie boss = Zombies().Single(z => z.IsBoss);
        Assert.Equal(ZombieStateEnum.Climb, boss.ZombieStateType);
        Assert.Equal("BossBg", DataManager.Self.BgAudioSource.clip.name);
        screen = host.Show();
        Assert.Contains("BossHpBg <BossHpBg>", screen);
        Assert.DoesNotContain("BossArrow", screen);
        // Off the screen an arrow points to it.
        host.Do("drag Joystick 0 100 2");
        Assert.Contains("Arrow <BossArrow>", host.Show());
        // For a point behind the camera, right behind the player, the arrow is at the bottom edge
        // below it, pointing down.
        HintPosition arrow = GamePanel.Self.BossHintPositionScript;
        arrow.SetHintPosition(Player.ThisTF.position - new Vector3(0, 0, 30));
        Assert.Equal(0, arrow.transform.localPosition.x, 1);
        Assert.Equal(-130, arrow.transform.localPosition.y, 1);
        Assert.Equal(180, arrow.HintRotation.eulerAngles.z, 1);

        // Shot, its bar shrinks; its death wins.
        Assert.True(Until(() => GamePanel.Self.BossHpRedRTF.sizeDelta.x < 300, 20));
        Assert.True(Until(() => boss.ZombieStateType == ZombieStateEnum.Dead, 20));
        Assert.False(GamePanel.Self.BossHpObj.activeSelf);
        Assert.True(Until(Win, 3));
    }

    [Fact]
    public void ZombieTideFromDayEightTurnsEveryZombieOnThePlayer()
    {
        // Day 16's waves are big; a strong player lets 20 zombies come up.
        using GameHost host = Level(16, "SavePlayerLevel=20");
        // It comes with the wave that brings 20 up.
        Assert.True(UntilAfter(() => GamePanel.Self.ZombieViolentHintObj.activeSelf, () => DataManager.AllZombieNumber, 45) < 20);
        Assert.True(DataManager.AllZombieNumber >= 20);
        Assert.Contains("ZombieTideHint \"Zombie tide!\"", host.Show());
        Assert.All(Zombies().Where(z => z.ZombieStateType != ZombieStateEnum.Dead), z => Assert.True(z.TargetTF == Player.ThisTF && z.ViolentEffect.activeSelf));
    }

    [Fact]
    public void ZombiesSpitPoisonSlowBlastAndBlowThemselvesUp()
    {
        // Chapter 1's spit bursts into poison by the player: a tick a second, with its timer.
        using (GameHost host = Level(1))
        {
            int hp = UntilAfter(() => Effect("PoisonEffect") != null, () => (int)Player.Self.CurHP, 30);
            Assert.True(Vector3.Distance(Effect("PoisonEffect").transform.position, Player.ThisTF.position) < 2);
            Assert.True(Player.Self.CurHP < hp && Player.Self.IsDeBuffPoison);
            hp = Player.Self.CurHP;
            Assert.Contains("DeBuffPoison <DeBuffPoison>\n        Mask <Mask> fill 0.", host.Do("wait 1.1", "show"));
            Assert.True(Player.Self.CurHP <= hp - 3);
        }
        // Chapter 3's casters slow the player for a while, with its timer.
        using (GameHost host = Level(3))
        {
            Assert.True(Until(() => Player.Self.IsDeBuffSpeed, 30));
            Assert.Equal(2.8f, Player.Self.CurMoveSpeed, 3);
            Assert.Contains("DeBuffSpeed <DeBuffSpeed>\n        Mask <Mask> fill 0.", host.Do("wait 1", "show"));
            Assert.True(Until(() => !Player.Self.IsDeBuffSpeed, 10));
            Assert.Equal(4, Player.Self.CurMoveSpeed, 3);
            Assert.DoesNotContain("DeBuffSpeed", Screen(host));
        }
        // Chapter 2's blasts hurt the survivor they go for.
        using (GameHost host = Level(2))
        {
            int hp = UntilAfter(() => Effect("BlastBullent") != null, () => Protege.Self.CurHP, 30);
            Assert.True(Vector3.Distance(Effect("BlastBullent").transform.position, Protege.ThisTF.position) < 4);
            Assert.Equal(hp - 8, Protege.Self.CurHP);
        }
        // Chapter 4's bombers blow themselves up by the player.
        using (GameHost host = Level(4))
        {
            int hp = UntilAfter(() => Effect("BomberEffect") != null, () => (int)Player.Self.CurHP, 30);
            Assert.True(Vector3.Distance(Effect("BomberEffect").transform.position, Player.ThisTF.position) < 3);
            Assert.True(Player.Self.CurHP <= hp - 25);
        }
    }

    [Fact]
    public void EachPropGivesWhatTheRandomPropButtonGivesForIt()
    {
        using GameHost host = Level(4);
        // A prop as the chapter puts one down, here where the player stands.
        void PickUp(GameObject prefab)
        {
            GameObject prop = ObjectBuffer.InstantiateObject(prefab, Player.ThisTF.position, Quaternion.identity);
            host.Do("wait 0.1");
            Assert.False(prop.activeSelf);
        }
        AllChapterManager chapters = AllChapterManager.Self;
        Assert.True(Until(() => Player.Self.CurHP < Player.Self.MaxHP - 5, 20));
        int hp = Player.Self.CurHP;
        PickUp(chapters.HPPropObg);
        Assert.Equal(Math.Min(Player.Self.MaxHP, hp + Player.Self.MaxHP / 2), (int)Player.Self.CurHP);
        PickUp(chapters.ShieldPropObj);
        Assert.True(Player.Self.IsBuffShield);
        PickUp(chapters.BulletPropObj);
        Assert.True(Player.Self.GetIsCritical(0));
        PickUp(chapters.GearPropObj);
        Assert.Equal(6, Player.Self.CurMoveSpeed, 3);
        PickUp(chapters.BombPropObj);
        Assert.True(Effect("BombPropEffect").GetComponent<ParticleSystem>().loop);
        Assert.Contains("BuffSpeed <BuffSpeed>\n        Mask <Mask> fill 0.01\n      BuffCritical <BuffCritical>", host.Show());
        // The gun box: a trial gun, with a celebration.
        PickUp(chapters.GunBoxPropObj);
        Assert.True(Player.Self.IsTrial && Player.Self.IsCelebrate && Player.Self.CurGunI != 0);
        Assert.Contains("GunImage <Gun" + Player.Self.CurGunI + ">", Screen(host));
    }


    /// <summary>Runs frames until a shot hurts a zombie with more HP than a critical takes: the HP it lost.</summary>
    static int UntilHit(PlayerFire gun)
    {
        for (int i = 0; i < 600; i++)
        {
            Dictionary<Zombie, int> hps = Zombies().Where(z => HP(z) > 32).ToDictionary(z => z, HP);
            int bullets = gun.CurBulletNumber;
            Engine.Frame(Engine.FrameTime);
            Zombie hit = hps.Keys.FirstOrDefault(z => HP(z) < hps[z]);
            if (gun.CurBulletNumber < bullets && hit != null) return hps[hit] - HP(hit);
        }
        throw new Exception("no hit");
    }

    [Fact]
    public void GunLevelCriticalsAndAReloadCutShortByAMeleeStrike()
    {
        // The first gun at level 3: attack 10 + 3 x 2, magazine 12 + 3 x 2.
        using GameHost host = Level(4, "SaveGunLevelI0=3");
        Assert.Contains("BulletNumberText \"18\"", host.Show());
        PlayerFire gun = Player.Self.PlayerFireScripts[0];
        Assert.Contains(UntilHit(gun), new[] { 16, 32 });

        // An empty gun whose reload a melee strike cut short reloads after it.
        Assert.True(Until(() => Player.Self.PlayerStateType == PlayerState.Reload, 15));
        host.Do("wait 0.3", "click BeatBtn");
        Assert.True(Until(() => Player.Self.PlayerStateType == PlayerState.Beat, 0.1f));
        Assert.True(Until(() => Player.Self.PlayerStateType == PlayerState.Reload, 1.5f));
        Assert.True(Until(() => gun.CurBulletNumber == 18, 1.5f));

        // With the bullet prop every hit is critical: double, with its text.
        ObjectBuffer.InstantiateObject(AllChapterManager.Self.BulletPropObj, Player.ThisTF.position, Quaternion.identity);
        Assert.Equal(32, UntilHit(gun));
        Assert.NotNull(Effect("CriticalText"));
    }
}
