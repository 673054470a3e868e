// What the project's prefabs and level scenes hold for playing a chapter: the player, the zombies,
// the survivor, the pooled effects and pickups, the chapters, and the level scenes with the objects
// the scripts look up by name.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Gameplay
{
    static GameObject ZombieHpObj, PlayerObj, ProtegeObj, CoinObj, CriticalTextObj, BarrelBoomObj;
    // Normal, Spit, Blast, Caster (skill and slow), Bomber, Boss
    static GameObject[] ZombieObjs;
    // Bomb, Bullet, Gear, GunBox, HP, Shield, as Prop.PropI
    static GameObject[] PropObjs;
    static List<BufferClass> Buffers;
    static Material BuildingMaterial, BuildingAlphaMaterial;

    static readonly ChapterTargetTypeEnum[] Targets = { ChapterTargetTypeEnum.Survival, ChapterTargetTypeEnum.KillNuber, ChapterTargetTypeEnum.Protect, ChapterTargetTypeEnum.KillBoss };
    // The number of each mission type, in MissionTypeEnum's order.
    static readonly int[] MissionNumbers = { 50, 180, 10, 3, 20 };
    // The shares of growth over level 0 at each zombie level. The first chapter is at level 0 and the
    // main chapters from day 1 on at 2 to 4, so levels 0 to 2 play alike.
    static readonly int[] LevelShares = { 0, 0, 0, 1, 3 };

    public static void Register()
    {
        Buffers = new List<BufferClass>();
        BuildingMaterial = new Material { name = "Building" };
        BuildingAlphaMaterial = new Material { name = "BuildingAlpha" };
        Engine.BuildAsset(BuildPrefabs);
        Engine.RegisterScene("Initialization0", BuildInitialization);
        Engine.RegisterScene("SelectCapter", () => { });
        for (int sceneI = 1; sceneI <= 2; sceneI++)
        {
            int side = sceneI == 1 ? 1 : -1;
            Engine.RegisterScene("Scene" + sceneI + "Day", () => BuildLevel(side));
            Engine.RegisterScene("Scene" + sceneI + "Night", () => BuildLevel(side));
        }
    }

    public static GameObject BuildDataManager()
    {
        GameObject obj = new GameObject("DataManager");
        DataManager dataManager = obj.AddComponent<DataManager>();
        dataManager.BgAudioSource = obj.AddComponent<AudioSource>();
        dataManager.BgAudioSource.loop = true;
        dataManager.BgAudioSource.volume = 0.6f;
        dataManager.EffectAudioSource = obj.AddComponent<AudioSource>();
        dataManager.PlayerTF = PlayerObj.transform;
        dataManager.ProtegeTF = ProtegeObj.transform;
        dataManager.CoinObj = CoinObj;
        dataManager.CriticalTextObj = CriticalTextObj;
        dataManager.BeatArmGainWithSaveMainCapter = new[] { 0, 3, 6, 10 };
        dataManager.DayBgAudioClip = Ui.Clip("DayBg");
        dataManager.NightBgAudioClip = Ui.Clip("NightBg");
        dataManager.NormalBgAudioClip = Ui.Clip("NormalBg");
        dataManager.BossBgAudioClip = Ui.Clip("BossBg");
        dataManager.ZombieNormalDeadAudioClip = Ui.Clip("ZombieDead");
        dataManager.WarnAudioClip = Ui.Clip("Warn");
        return obj;
    }

    // The UI panel under which ObjectBuffer keeps its UI pools (the zombies' HP bars).
    public static void BuildObjectBufferPanel(Transform canvasTF)
    {
        Ui.Node("ObjectBufferPanel", canvasTF).gameObject.AddComponent<ObjectBufferPanel>().ZombieHpObj = ZombieHpObj;
    }

    static GameObject BuildPrefabs()
    {
        ZombieHpObj = Pool(Ui.Node("ZombieHp", null).gameObject, 10);
        ZombieHpObj.tag = "UI";
        Ui.Image("Bg", ZombieHpObj.transform, "ZombieHpBg");
        Ui.Image("Hp", ZombieHpObj.transform, "ZombieHp");
        CriticalTextObj = Effect("CriticalText", 0.5f, 5);
        BarrelBoomObj = Effect("BarrelBoom", 1, 3);
        CoinObj = Pool(Node("Coin", null, 0, 0, 0), 20);
        Trigger(CoinObj, 0.6f);
        CoinObj.AddComponent<Coin>();
        PropObjs = new GameObject[6];
        string[] propNames = { "Bomb", "Bullet", "Gear", "GunBox", "HP", "Shield" };
        for (int i = 0; i < PropObjs.Length; i++)
        {
            PropObjs[i] = Pool(Node("Prop" + propNames[i], null, 0, 0, 0), 2);
            Trigger(PropObjs[i], 0.8f);
            PropObjs[i].AddComponent<Prop>().PropI = i;
        }
        ZombieObjs = BuildZombies();
        ProtegeObj = BuildProtege();
        PlayerObj = BuildPlayer();
        return PlayerObj;
    }

    static GameObject BuildPlayer()
    {
        GameObject obj = Node("Player", null, 0, 0, 0);
        obj.layer = LayerMask.NameToLayer("Player");
        obj.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        Player player = obj.AddComponent<Player>();
        player.ThisAnimator = obj.AddComponent<Animator>();
        player.ThisAnimator.runtimeAnimatorController = PlayerController();
        // Player switches it to Normal while paused and back to unscaled to celebrate at time scale 0.
        player.ThisAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
        player.PlayerRenderer = Body("Body", obj.transform, "Player");
        player.HP = 150;
        player.HPMultipleUpWithLevel = 1.1f;
        player.EXP = 200;
        player.EXPMultipleUpWithLevel = 1.3f;
        GameObject rangeObj = Node("PlayerRange", obj.transform, 0, 0, 0);
        rangeObj.layer = LayerMask.NameToLayer("PlayerRange");
        Trigger(rangeObj, 3.5f);

        Transform gunsTF = Node("Guns", obj.transform, 0.3f, 1.2f, 0.5f).transform;
        gunsTF.gameObject.AddComponent<GunModelsR>();
        GameObject shellObj = Effect("BulletShell", 1, 10);
        Rigidbody shellRigidbody = shellObj.AddComponent<Rigidbody>();
        shellRigidbody.drag = 2;
        BulletShell shell = shellObj.AddComponent<BulletShell>();
        shell.x = 60; shell.xDeviation = 20; shell.y = 80; shell.yDeviation = 20;
        shell.xRot = 1; shell.xRotDeviation = 0.5f;
        int[] attacks = { 10, 7, 14, 30, 18, 12, 25, 40, 30 };
        int[] bullets = { 12, 30, 25, 8, 30, 40, 40, 20, 60 };
        float[] fireCDs = { 0.4f, 0.12f, 0.2f, 0.8f, 0.18f, 0.1f, 0.15f, 0.3f, 0.1f };
        player.PlayerFireScripts = new PlayerFire[9];
        for (int i = 0; i < player.PlayerFireScripts.Length; i++)
        {
            PlayerFire fire = Node("Gun" + i, gunsTF, 0, 0, 0, false).AddComponent<PlayerFire>();
            fire.Attack = attacks[i];
            fire.AttackUpWithLevel = attacks[i] / 5;
            fire.MaxBulletNumber = bullets[i];
            fire.MaxBulletNumberUpWithLevel = bullets[i] / 6;
            fire.CriticalMultiple = 0.05f + 0.01f * i;
            fire.CriticalMultipleUpWithLevel = 0.02f;
            fire.FireCD = fireCDs[i];
            fire.BulletShellObj = shellObj;
            player.PlayerFireScripts[i] = fire;
        }
        Transform beatArmsTF = Node("BeatArms", obj.transform, 0.3f, 1.2f, 0.5f).transform;
        player.BeatArms = new Player.BeatArmClass[4];
        for (int i = 0; i < player.BeatArms.Length; i++)
        {
            player.BeatArms[i] = new Player.BeatArmClass
            {
                ModelObj = Node("BeatArm" + i, beatArmsTF, 0, 0, 0, false),
                Attack = 20 + 15 * i,
                AttackUpWithLevel = 4 + 2 * i,
                AttackCD = 6 - 0.5f * i,
                AttackCDDownWithLevel = 0.3f,
                AttackAC = Ui.Clip("BeatArm" + i),
                Force = 30 + 5 * i,
            };
        }

        player.GunLightObj = Node("GunLight", gunsTF, 0, 0, 0.6f, false);
        player.NightLightObj = Node("NightLight", obj.transform, 0, 3, 0, false);
        player.ViolentEffectObj = Node("ViolentEffect", obj.transform, 0, 0, 0, false);
        player.DeBuffPoisonEffectObj = Node("DeBuffPoisonEffect", obj.transform, 0, 0, 0, false);
        player.DeBuffSpeedEffectObj = Node("DeBuffSpeedEffect", obj.transform, 0, 0, 0, false);
        player.BuffSpeedEffectObj = Node("BuffSpeedEffect", obj.transform, 0, 0, 0, false);
        player.BuffCriticalEffectObj = Node("BuffCriticalEffect", obj.transform, 0, 0, 0, false);
        player.BuffShieldEffectObj = Node("BuffShieldEffect", obj.transform, 0, 0, 0, false);
        player.RecoverHPEffectObj = ChildEffect("RecoverHPEffect", obj.transform);
        player.ReviveEffectObj = ChildEffect("ReviveEffect", obj.transform);
        player.LevelUpEffectObj = ChildEffect("LevelUpEffect", obj.transform);
        // The level up may come with the win, whose celebration stops the time scale.
        player.LevelUpEffectObj.AddComponent<ParticleSystem>().loop = false;
        player.LevelUpEffectObj.AddComponent<ParticleUnscale>();
        player.CoinEffectObj = Effect("CoinEffect", 0.5f, 5);
        player.BeatArmEffectObj = Effect("BeatArmEffect", 0.5f, 5);

        // The bomb's particles reach the zombies' bomb checks, the only solid colliders of layer Default.
        GameObject bombObj = Node("BombPropEffect", null, 0, 0.5f, 0, false);
        ParticleSystem bombParticle = bombObj.AddComponent<ParticleSystem>();
        bombParticle.collisionEnabled = true;
        bombParticle.collisionRadius = 4;
        bombParticle.collisionLayerMask = 1 << 0;
        bombObj.AddComponent<BombEffect>().AC = Ui.Clip("Bomb");
        player.BombPropEffectPrefabObj = bombObj;

        player.HurtAudioClip = Ui.Clip("PlayerHurt");
        player.ShieldEffectAC = Ui.Clip("Shield");
        player.PropEffectAC = Ui.Clip("PropEffect");
        player.BeatArmAC = Ui.Clip("BeatArm");
        player.ViolentAC = Ui.Clip("Violent");
        return obj;
    }

    static RuntimeAnimatorController PlayerController()
    {
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        Layer(controller, 0, a => a.GetBool("IsMove") ? "Move" : "Idle", ("Idle", 1, true), ("Move", 1, true));
        Layer(controller, 1, a => a.GetBool("IsDead") ? "Dead" : a.GetBool("IsCelebrate") ? "Celebrate" : a.GetBool("IsBeat") ? "Beat"
                : a.GetBool("IsReload") ? "Reload" + a.GetInteger("GunType") : a.GetBool("IsAttack") ? "Attack" : "Idle",
            ("Idle", 1, true), ("Attack", 1, true), ("Reload0", 1, false), ("Reload1", 1.2f, false), ("Reload2", 1.5f, false),
            ("Beat", 0.6f, false), ("Celebrate", 1.5f, false), ("Dead", 1.5f, false));
        return controller;
    }

    static GameObject BuildProtege()
    {
        GameObject obj = Node("Protege", null, 0, 0, 0);
        obj.layer = LayerMask.NameToLayer("Protege");
        obj.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        Protege protege = obj.AddComponent<Protege>();
        protege.ThisRenderer = Body("Body", obj.transform, "Protege");
        protege.ThisAnimator = obj.AddComponent<Animator>();
        protege.ThisAnimator.runtimeAnimatorController = new RuntimeAnimatorController();
        Layer(protege.ThisAnimator.runtimeAnimatorController, 0, a => a.GetBool("IsDead") ? "Dead" : a.GetBool("IsMove") ? "Move" : "Idle",
            ("Idle", 1, true), ("Move", 1, true), ("Dead", 1.5f, false));
        protege.HP = 200;
        protege.HPMultipleUpWithPlayerLevel = 1.1f;
        protege.HpPointTF = Node("HpPoint", obj.transform, 0, 2.3f, 0).transform;
        protege.ReviveEffectObj = ChildEffect("ReviveEffect", obj.transform);
        protege.BuffShieldEffectObj = Node("BuffShieldEffect", obj.transform, 0, 0, 0, false);
        ProtegePathfind pathfind = obj.AddComponent<ProtegePathfind>();
        pathfind.ProtegeScript = protege;
        pathfind.target = Targets2(obj.transform);
        Transform[][] points = CheckPoints(obj.transform);
        for (int i = 0; i < 3; i++)
        {
            ProtegePathFindCheck check = points[i][0].parent.gameObject.AddComponent<ProtegePathFindCheck>();
            check.ProtegePathfindScript = pathfind;
            check.DirectI = i;
            check.CheckPointTFs = new[] { points[i][0], points[i][points[i].Length - 1] };
        }
        GameObject rangeObj = Node("VisualRange", obj.transform, 0, 0, 0);
        Trigger(rangeObj, 3).gameObject.AddComponent<ProtegeVisualRange>().ProtegeScript = protege;
        return obj;
    }

    static GameObject[] BuildZombies()
    {
        GameObject spitObj = Effect("SpitBullent", 3, 5);
        ZombieBullent1 spit = spitObj.AddComponent<ZombieBullent1>();
        spit.Speed = 8;
        spit.StartAC = Ui.Clip("Spit");
        spit.ZombieLevels = Array.ConvertAll(LevelNumbers(6, 0.25f), n => new ZombieBullent1.ZombieLevelClass { Attack = n });
        spit.BombEffect = ZombieEffectObj("PoisonEffect", ZombieEffect.EffectTypeEnum.Poison, 2, 3);

        GameObject blastObj = Effect("BlastBullent", 1, 5);
        ZombieBullent2 blast = blastObj.AddComponent<ZombieBullent2>();
        blast.StartAC = Ui.Clip("Blast");
        blast.ZombieLevels = Array.ConvertAll(LevelNumbers(8, 0.25f), n => new ZombieBullent2.ZombieLevelClass { Attack = n });

        GameObject skillObj = Effect("SkillEffect", 1.5f, 5);
        ZombieSkill skill = skillObj.AddComponent<ZombieSkill>();
        skill.EffectDistance = 3.5f;
        skill.EffectWaitTime = 0.5f;
        skill.ZombieLevels = Array.ConvertAll(LevelNumbers(6, 0.25f), n => new ZombieSkill.ZombieLevelClass { Attack = n });

        // The slow lands halfway along the caster's reach of 6 and spreads over the rest of it.
        GameObject slowObj = ZombieEffectObj("SlowEffect", ZombieEffect.EffectTypeEnum.Speed, 4, 4);
        // The self-destruct's burst is all the damage a bomber does.
        GameObject burstObj = ZombieEffectObj("BomberEffect", ZombieEffect.EffectTypeEnum.Attack, 3, 20);
        GameObject[] effectObjs = { Effect("DeadEffect1", 2, 5), Effect("DeadEffect2", 1, 5), Effect("DirectAttackEffect", 0.5f, 5) };

        GameObject normal = ZombieObj("ZombieNormal", "Zombie", 30, 5, 2.5f, 10, false, effectObjs, Attack(1.5f, 1, null));
        GameObject spitter = ZombieObj("ZombieSpit", "Zombie", 35, 6, 2.2f, 15, false, effectObjs, Attack(1.5f, 1, null), Attack(8, 2, spitObj));
        GameObject blaster = ZombieObj("ZombieBlast", "SuperZombie", 90, 12, 1.8f, 30, false, effectObjs, Attack(3, 1, blastObj));
        GameObject caster = ZombieObj("ZombieCaster", "Zombie", 40, 8, 2.2f, 20, false, effectObjs, Attack(5, 1, skillObj), Attack(6, 1, slowObj));
        GameObject bomber = ZombieObj("ZombieBomber", "Zombie", 25, 15, 3.2f, 15, false, effectObjs, Attack(2, 1, burstObj));
        Zombie bomberScript = bomber.GetComponent<Zombie>();
        bomberScript.KillSelf.IsKillSelf = true;
        bomberScript.KillSelf.ZombieTexture = new Texture2D(1, 1) { name = "Zombie" };
        bomberScript.KillSelf.KillSelfTexture = new Texture2D(1, 1) { name = "ZombieKillSelf" };
        bomberScript.KillSelf.BeforeDestroyAC = Ui.Clip("BeforeDestroy");
        GameObject boss = ZombieObj("ZombieBoss", "SuperZombie", 250, 8, 2, 200, true, effectObjs, Attack(2.5f, 2, null), Attack(4, 1, blastObj));
        return new[] { normal, spitter, blaster, caster, bomber, boss };
    }

    // Five levels of a number that grows by the given share for each of the level's shares.
    static int[] LevelNumbers(int number, float upWithLevel)
    {
        int[] numbers = new int[5];
        for (int i = 0; i < numbers.Length; i++) numbers[i] = (int)(number * (1 + upWithLevel * LevelShares[i]));
        return numbers;
    }

    static GameObject ZombieEffectObj(string name, ZombieEffect.EffectTypeEnum effectType, float distance, int attack)
    {
        GameObject obj = Pool(Node(name, null, 0, 0, 0), 5);
        ZombieEffect effect = obj.AddComponent<ZombieEffect>();
        effect.EffectType = effectType;
        effect.AttackMaxDistance = distance;
        effect.IsEffectOnce = effectType == ZombieEffect.EffectTypeEnum.Attack;
        effect.IsAutoDestroy = true;
        effect.DestroyTime = effect.IsEffectOnce ? 1 : 3;
        effect.BuffCD = 1;
        effect.BuffTime = 4;
        effect.EffectAC = Ui.Clip(name);
        effect.ZombieLevels = Array.ConvertAll(LevelNumbers(attack, 0.25f), n => new ZombieEffect.ZombieLevelClass { Attack = n });
        return obj;
    }

    static Zombie.AttackClass Attack(float range, int weight, GameObject bullent)
    {
        return new Zombie.AttackClass { Range = range, Weight = weight, Bullent = bullent, ReleaseAC = Ui.Clip("ZombieAttack") };
    }

    // effectObjs: DeadEffect1, DeadEffect2, DirectAttackEffect.
    static GameObject ZombieObj(string name, string tag, int hp, int attack, float moveSpeed, int exp, bool isBoss, GameObject[] effectObjs, params Zombie.AttackClass[] attacks)
    {
        GameObject obj = Pool(Node(name, null, 0, 0, 0), isBoss ? 1 : 10);
        obj.tag = tag;
        obj.layer = LayerMask.NameToLayer("Zombie");
        CapsuleCollider capsule = obj.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 1, 0);
        // Off while climbing out; the Climb state turns it on.
        capsule.enabled = false;
        Rigidbody rigidbody = obj.AddComponent<Rigidbody>();
        rigidbody.mass = 2;
        rigidbody.drag = 10;
        rigidbody.useGravity = false;
        rigidbody.freezeRotation = true;
        Zombie zombie = obj.AddComponent<Zombie>();
        zombie.Attacks = attacks;
        // A spit leaves from the mouth; the other attacks land halfway to the end of their range.
        for (int i = 0; i < attacks.Length; i++)
        {
            float fireZ = attacks[i].Bullent == null ? 0 : attacks[i].Bullent.GetComponent<ZombieBullent1>() ? 0.8f : attacks[i].Range / 2;
            attacks[i].FirePointTFs = attacks[i].Bullent == null ? new Transform[0] : new[] { Node("FirePoint" + i, obj.transform, 0, 1.2f, fireZ).transform };
        }
        zombie.ThisAnimator = obj.AddComponent<Animator>();
        zombie.ThisAnimator.runtimeAnimatorController = ZombieController(attacks.Length);
        zombie.AttackCD = 2;
        zombie.MoveSpeed = moveSpeed;
        zombie.EXP = exp;
        zombie.EXPUpWithLevel = exp / 2;
        zombie.ZombieRenderer = Body("Body", obj.transform, name);
        zombie.KillSelf = new Zombie.KillSelfClass();
        zombie.DeadEffect1 = effectObjs[0];
        zombie.DeadEffect2 = effectObjs[1];
        zombie.DirectAttackEffect = effectObjs[2];
        int[] hps = LevelNumbers(hp, 0.5f), attackNumbers = LevelNumbers(attack, 0.25f);
        for (int i = 0; i < zombie.Levels.Length; i++) zombie.Levels[i] = new Zombie.LevelClass { HP = hps[i], Attack = attackNumbers[i] };
        zombie.ViolentEffect = Node("ViolentEffect", obj.transform, 0, 0, 0, false);
        zombie.HPPointTF = Node("HpPoint", obj.transform, 0, 2.3f, 0).transform;
        zombie.HurtAC = Ui.Clip("ZombieHurt");

        zombie.VisualRangeObj = Node("VisualRange", obj.transform, 0, 0, 0);
        Trigger(zombie.VisualRangeObj, 14).gameObject.AddComponent<ZombieVisualRange>().ZombieScript = zombie;
        GameObject attackRangeObj = Node("AttackRange", obj.transform, 0, 0, 0);
        Trigger(attackRangeObj, attacks[0].Range).gameObject.AddComponent<ZombieAttackRange>().ZombieScript = zombie;
        // What the player's bomb reaches: BombEffect hurts the Zombie on the parent of what it hits.
        Node("BombCheck", obj.transform, 0, 1, 0).AddComponent<SphereCollider>();

        ZombiePathfind pathfind = obj.AddComponent<ZombiePathfind>();
        pathfind.ZombieScript = zombie;
        pathfind.target = Targets2(obj.transform);
        Transform[][] points = CheckPoints(obj.transform);
        for (int i = 0; i < 3; i++)
        {
            GameObject checkObj = points[i][0].parent.gameObject;
            if (isBoss)
            {
                ZombieBossPathFindCheck check = checkObj.AddComponent<ZombieBossPathFindCheck>();
                check.ZombiePathfindScript = pathfind;
                check.DirectI = i;
                check.CheckPointTFs = new[] { points[i][0], points[i][points[i].Length - 1] };
            }
            else
            {
                ZombiePathFindCheck check = checkObj.AddComponent<ZombiePathFindCheck>();
                check.ZombiePathfindScript = pathfind;
                check.DirectI = i;
                check.CheckPointTFs = points[i];
            }
        }
        return obj;
    }

    // The zombie's animator follows the zombie's own state: its Attack and Dead numbers have no
    // resting value to start from, and a pooled zombie comes back with its last life's.
    static RuntimeAnimatorController ZombieController(int attackCount)
    {
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        List<(string, float, bool)> states = new List<(string, float, bool)> { ("Climb", 1.5f, false), ("Idle", 1, true), ("Move", 1, true), ("Hurt", 0.5f, false), ("Dead0", 1.2f, false), ("Dead1", 1.2f, false) };
        for (int i = 0; i < attackCount; i++) states.Add(("Attack" + i, 1, false));
        Layer(controller, 0, a =>
        {
            Zombie zombie = a.GetComponent<Zombie>();
            AnimatorStateInfo info = a.GetCurrentAnimatorStateInfo(0);
            switch (zombie.ZombieStateType)
            {
                case ZombieStateEnum.Climb:
                    return info.IsName("Climb") && info.normalizedTime >= 1 ? "Idle" : "Climb";
                case ZombieStateEnum.Attack:
                    return "Attack" + zombie.AttackI;
                case ZombieStateEnum.Dead:
                    return "Dead" + a.GetInteger("Dead");
                default:
                    return zombie.ZombieStateType.ToString();
            }
        }, states.ToArray());
        return controller;
    }

    // A layer goes from any state to the one its parameters call for; the first state is the default.
    static void Layer(RuntimeAnimatorController controller, int layer, Func<Animator, string> stateOf, params (string Name, float Length, bool Loop)[] states)
    {
        foreach ((string Name, float Length, bool Loop) state in states)
        {
            controller.AddState(layer, state.Name, state.Length, state.Loop);
            controller.AddTransition(layer, "Any", state.Name, a => stateOf(a) == state.Name);
        }
    }

    // The left and right goals a pathfinder turns to when a wall is ahead.
    static Transform[] Targets2(Transform parent)
    {
        return new[] { Node("TargetLeft", parent, -2, 0, 1).transform, Node("TargetRight", parent, 2, 0, 1).transform };
    }

    // Check points of the front check and the left and right foot checks, each under its own check
    // object, all outside the body so a cast never starts inside it. The front check's five points make
    // a line ahead and a line across it, no longer than a melee zombie's reach, so the player it goes
    // for blocks no way.
    static Transform[][] CheckPoints(Transform parent)
    {
        float[][] points =
        {
            new[] { 0, 0.6f, 0, 1.2f, -0.5f, 0.9f, 0.5f, 0.9f, 0, 1.5f },
            new[] { -0.6f, 0, -0.6f, 1.5f },
            new[] { 0.6f, 0, 0.6f, 1.5f },
        };
        string[] names = { "CheckFront", "CheckLeft", "CheckRight" };
        Transform[][] tfs = new Transform[3][];
        for (int i = 0; i < 3; i++)
        {
            Transform checkTF = Node(names[i], parent, 0, 0, 0).transform;
            tfs[i] = new Transform[points[i].Length / 2];
            for (int j = 0; j < tfs[i].Length; j++) tfs[i][j] = Node("Point" + j, checkTF, points[i][2 * j], 1, points[i][2 * j + 1]).transform;
        }
        return tfs;
    }

    static void BuildInitialization()
    {
        AllChapterManager allChapterManager = new GameObject("AllChapterManager").AddComponent<AllChapterManager>();
        allChapterManager.MainChapterManagerScript = ChapterManagerObj("MainChapterManager", allChapterManager.transform, 21, false);
        allChapterManager.BranchChapterManagerScript = ChapterManagerObj("BranchChapterManager", allChapterManager.transform, 5, true);
        allChapterManager.ZombieCoinChances = new CoinChanceClass[5];
        allChapterManager.ZombieSuperCoinChances = new CoinChanceClass[5];
        for (int i = 0; i < 5; i++)
        {
            allChapterManager.ZombieCoinChances[i] = new CoinChanceClass { Chance = 0.5f, Num = 2 + LevelShares[i] / 2 };
            allChapterManager.ZombieSuperCoinChances[i] = new CoinChanceClass { Chance = 0.8f, Num = 5 + LevelShares[i] };
        }
        allChapterManager.BombPropObj = PropObjs[0];
        allChapterManager.BulletPropObj = PropObjs[1];
        allChapterManager.GearPropObj = PropObjs[2];
        allChapterManager.GunBoxPropObj = PropObjs[3];
        allChapterManager.HPPropObg = PropObjs[4];
        allChapterManager.ShieldPropObj = PropObjs[5];
        new GameObject("ObjectBuffer").AddComponent<ObjectBuffer>().BufferTypes = new[] { new BufferTypeClass { Buffers = Buffers.ToArray() } };
    }

    // A chapter manager, off until its chapter starts, with its chapters. The map offers the first
    // (ZombiesLevel + 1) fifths of the branch chapters to its three branch slots, so a fifth holds one
    // branch chapter, one a zombie level, and the main chapters from day 1 on are at level 2 or more so
    // that the three slots get three chapters: the first chapter at level 0, then level 2 going up one
    // every four chapters.
    static ChapterManager ChapterManagerObj(string name, Transform parent, int count, bool isBranch)
    {
        GameObject obj = Node(name, parent, 0, 0, 0, false);
        ChapterManager chapterManager = obj.AddComponent<ChapterManager>();
        chapterManager.ChapterScripts = new Chapter[count];
        for (int i = 0; i < count; i++)
        {
            Chapter chapter = Node((isBranch ? "Branch" : "Chapter") + i, obj.transform, 0, 0, 0).AddComponent<Chapter>();
            chapter.ChapterTargetType = Targets[i % 4];
            chapter.Nmber = chapter.ChapterTargetType == ChapterTargetTypeEnum.Survival ? 30 + 5 * i : 10 + 2 * i;
            chapter.WinPointTime = 20 + i;
            chapter.SceneI = 1 + i % 2;
            chapter.IsNight = i / 2 % 2 == 1;
            chapter.PropMinTime = 6;
            chapter.PropMaxTime = 12;
            chapter.ZombiesLevel = isBranch ? i : i == 0 ? 0 : Mathf.Min(2 + i / 4, 4);
            chapter.FirstWaitTime = 2;
            chapter.PropWeight = new Chapter.PropWeightClass { Bomb = 1, Gear = 1, Bullet = 1, Shield = 1, HP = 1, GunBox = 1 };
            chapter.GunWeights = new[] { 0, 2, 2, 2, 2, 2, 1, 1, 1 };
            // The first chapter has normal zombies only; the others bring in the other kinds in turn.
            GameObject normal = ZombieObjs[0], other = i == 0 && !isBranch ? normal : ZombieObjs[1 + (i + 3) % 4];
            List<Chapter.ZombieWaveClass> waves = new List<Chapter.ZombieWaveClass> { Wave(5, (normal, 3)), Wave(8, (normal, 2), (other, 1)) };
            if (chapter.ChapterTargetType == ChapterTargetTypeEnum.KillBoss) waves.Add(Wave(10, (ZombieObjs[5], 1)));
            waves.Add(Wave(8, (normal, 2 + i / 3), (other, 1 + i / 6)));
            chapter.ZombieWaves = waves.ToArray();
            // The last wave repeats, bigger in later chapters; in a boss chapter the boss wave stands
            // just before it.
            chapter.LoopPoint = waves.Count - 1;
            for (int j = 0; j < chapter.Missions.Length; j++)
            {
                MissionTypeEnum missionType = (MissionTypeEnum)((i + j) % 5);
                chapter.Missions[j] = new Chapter.MissionClass { MissionType = missionType, Number = MissionNumbers[(int)missionType] };
            }
            chapterManager.ChapterScripts[i] = chapter;
        }
        return chapterManager;
    }

    static Chapter.ZombieWaveClass Wave(int nextTime, params (GameObject Obj, int Number)[] types)
    {
        return new Chapter.ZombieWaveClass { NextTime = nextTime, ZombieTypes = Array.ConvertAll(types, t => new Chapter.ZombieTypeClass { Obj = t.Obj, number = t.Number }) };
    }

    // A level scene; the second one mirrors the first across x. The boss comes up near (3, 0, -7),
    // so that ground stays clear.
    static void BuildLevel(int side)
    {
        Node("PlayerStartPoint", null, 0, 0, 0);
        Node("ProtegeStartPoint", null, 2 * side, 0, 2);
        // Two rings of wave points, so some are within reach of the player wherever it walks; the way
        // from the inner ones to the start point passes by the buildings.
        Transform wavePointsTF = Node("WavePoints", null, 0, 0, 0).transform;
        for (int i = 0; i < 16; i++)
        {
            float angle = (22.5f + i * 45) * Mathf.Deg2Rad, radius = i < 8 ? 11 : 24;
            Node("WavePoint" + i, wavePointsTF, radius * Mathf.Cos(angle), 0, radius * Mathf.Sin(angle));
        }
        Transform propPointsTF = Node("PropPoints", null, 0, 0, 0).transform;
        for (int i = 0; i < 4; i++) Node("PropPoint" + i, propPointsTF, i < 2 ? 3 : -3, 0, i % 2 == 0 ? 3 : -3);
        Transform winPointsTF = Node("WinPoints", null, 0, 0, 0).transform;
        float[] winPoints = { 0, 16, 16 * side, -8, -14 * side, -10 };
        for (int i = 0; i < 3; i++)
        {
            GameObject winPointObj = Node("WinPoint" + i, winPointsTF, winPoints[2 * i], 0, winPoints[2 * i + 1], false);
            winPointObj.AddComponent<WinPoint>();
            Body("Mark", winPointObj.transform, "WinPoint");
        }

        // x, z, width, height, depth; the first stands between the camera and the start point.
        float[] buildings = { 0, -6, 2, 8, 1.5f, -8 * side, 9, 3, 5, 3, 9 * side, -8, 3, 5, 3 };
        for (int i = 0; i < buildings.Length; i += 5)
        {
            GameObject buildingObj = Node("Building" + i / 5, null, buildings[i], 0, buildings[i + 1]);
            buildingObj.tag = "Building";
            buildingObj.layer = LayerMask.NameToLayer("Scene");
            BoxCollider box = buildingObj.AddComponent<BoxCollider>();
            box.size = new Vector3(buildings[i + 2], buildings[i + 3], buildings[i + 4]);
            box.center = new Vector3(0, buildings[i + 3] / 2, 0);
            buildingObj.AddComponent<MeshRenderer>().sharedMaterial = BuildingMaterial;
        }
        // Walls round the play area, 27 from the start point each way: every point inside is within
        // 20 of a wave point, and the outer ring's zombies (24 out, plus up to 2.5) come up inside.
        for (int i = 0; i < 4; i++)
        {
            GameObject wallObj = Node("Wall" + i, null, 0, 0, 0);
            wallObj.transform.rotation = Quaternion.Euler(0, 90 * i, 0);
            wallObj.transform.position = wallObj.transform.forward * 27.5f;
            wallObj.layer = LayerMask.NameToLayer("Scene");
            BoxCollider box = wallObj.AddComponent<BoxCollider>();
            box.size = new Vector3(56, 3, 1);
            box.center = new Vector3(0, 1.5f, 0);
        }
        float[] barrels = { 5 * side, 1, -4 * side, -1, -2 * side, 6 };
        for (int i = 0; i < barrels.Length; i += 2)
        {
            GameObject barrelObj = Node("Barrel" + i / 2, null, barrels[i], 0, barrels[i + 1]);
            barrelObj.layer = LayerMask.NameToLayer("Breakable");
            BoxCollider box = barrelObj.AddComponent<BoxCollider>();
            box.size = new Vector3(1, 1.5f, 1);
            box.center = new Vector3(0, 0.75f, 0);
            Breakable breakable = barrelObj.AddComponent<Breakable>();
            breakable.CurHP = 30;
            breakable.Attack = 60;
            breakable.BoomEffect = BarrelBoomObj;
            breakable.DestroyAudioClip = Ui.Clip("BarrelBoom");
            breakable.OriginalObj = Body("Original", barrelObj.transform, "Barrel").gameObject;
            breakable.DamageObj = Body("Damage", barrelObj.transform, "BarrelDamage").gameObject;
            breakable.DamageObj.SetActive(false);
        }

        GameObject cameraObj = Node("MainCamera Scene", null, 0, 10, -9);
        cameraObj.tag = "MainCamera";
        cameraObj.transform.rotation = Quaternion.Euler(48, 0, 0);
        cameraObj.AddComponent<Camera>().fieldOfView = 48;
        CameraFollow cameraFollow = cameraObj.AddComponent<CameraFollow>();
        cameraFollow.Material1 = BuildingMaterial;
        cameraFollow.Material2 = BuildingAlphaMaterial;
        // The ground the camera sees, around and ahead of the player.
        GameObject viewObj = Node("ViewRange", cameraObj.transform, 0, 0, 0);
        viewObj.layer = LayerMask.NameToLayer("MainCamera");
        viewObj.transform.position = new Vector3(0, 0, 3);
        viewObj.transform.rotation = Quaternion.identity;
        BoxCollider view = viewObj.AddComponent<BoxCollider>();
        view.isTrigger = true;
        view.size = new Vector3(24, 6, 18);
    }

    static GameObject Node(string name, Transform parent, float x, float y, float z, bool active = true)
    {
        GameObject obj = new GameObject(name);
        if (parent != null) obj.transform.SetParent(parent, false);
        obj.transform.localPosition = new Vector3(x, y, z);
        obj.SetActive(active);
        return obj;
    }

    static Renderer Body(string name, Transform parent, string material)
    {
        MeshRenderer renderer = Node(name, parent, 0, 1, 0).AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material { name = material };
        return renderer;
    }

    static SphereCollider Trigger(GameObject obj, float radius)
    {
        SphereCollider sphere = obj.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = radius;
        return sphere;
    }

    // A prefab kept in ObjectBuffer's pools; it rests inactive until the pool hands it out.
    static GameObject Pool(GameObject prefab, int size)
    {
        prefab.SetActive(false);
        Buffers.Add(new BufferClass { prefab = prefab, BufferSize = size });
        return prefab;
    }

    // A pooled effect that goes back to its pool after a while.
    static GameObject Effect(string name, float waitTime, int size)
    {
        GameObject obj = Pool(Node(name, null, 0, 0, 0), size);
        obj.AddComponent<WaitDestroy>().WaitTime = waitTime;
        return obj;
    }

    // An effect under its owner that hides itself after a while.
    static GameObject ChildEffect(string name, Transform parent)
    {
        GameObject obj = Node(name, parent, 0, 0, 0, false);
        obj.AddComponent<WaitDestroy>().WaitTime = 1.5f;
        return obj;
    }
}
