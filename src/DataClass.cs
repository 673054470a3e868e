/*
 * Declares an empty DataClass and a set of game enums for panels, chapter goals, missions, number
 * sprites and tutorials; each enum starts at zero, so later members take consecutive values.
 */
using UnityEngine;

internal class DataClass
{
}

public enum BagPanelTitleEnum//储存面板标题枚举
{
    Gun = 0,
    BeatArm,
    Shop,
}

public enum ChapterTargetTypeEnum//通关目标枚举
{
    Survival = 0,
    KillNuber,
    Protect,
    KillBoss,
}

public enum MissionTypeEnum//完成条件类型枚举
{
    PlayerHpPercentMore = 0,
    TimeLess,
    KillMore,
    HighestComboKillMore,
    PlayerHurtLess,
}

public enum ChapterTypeEnum//关卡类型枚举
{
    Main = 0,
    Branch,
}

public enum NumSpriteTypeEnum//数字图片类型
{
    Yellow = 0,
    Red,
    White,
}

public enum TeachTypeEnum//教学类型
{
    Null = 0,
    SelectCapter,
    Game,
    Bag,
    Bag1,
    Violent,
}
