/*
 * Holds one level's settings, set in the inspector. These cover the target type with its count or
 * duration, the scene and night flag, pickup timing and weights, gun weights, the zombie waves and
 * the missions. The nested classes are serializable so that their arrays appear in the inspector.
 */
using System;
using UnityEngine;

public class Chapter : MonoBehaviour
{
    public ChapterTargetTypeEnum ChapterTargetType;//关卡目标类型

    public int Nmber;//关卡目标数量 或 关卡持续时间
    public float WinPointTime;//出现胜利点的时间间隔（目标类型为保护）

    public int SceneI;
    public bool IsNight;

    public float PropMinTime;
    public float PropMaxTime;

    public int ZombiesLevel;

    [NonSerialized]
    public float WavePointRange = 2.5f;

    /// <summary>
    /// ChapterManager restarts waves at this index after the last one, and in KillBoss levels it
    /// treats wave LoopPoint - 1 as the boss wave.
    /// </summary>
    public int LoopPoint;

    public float FirstWaitTime;
    public PropWeightClass PropWeight;
    public int[] GunWeights;

    public ZombieWaveClass[] ZombieWaves;

    public MissionClass[] Missions = new MissionClass[3];

    [Serializable]
    public class MissionClass
    {
        public MissionTypeEnum MissionType;//关卡任务类型
        public int Number;//关卡任务数量
    }

    [Serializable]
    public class ZombieWaveClass
    {
        public ZombieTypeClass[] ZombieTypes;
        public int NextTime;//出下一波的时间
    }

    [Serializable]
    public class ZombieTypeClass
    {
        public GameObject Obj;
        public int number;//该类型数量
    }

    [Serializable]
    public class PropWeightClass
    {
        public int Bomb;
        public int Gear;
        public int Bullet;
        public int Shield;
        public int HP;
        public int GunBox;
    }
}
