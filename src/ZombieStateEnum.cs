/*
 * Lists the zombie states, numbered from Idle at 0 onward.
 */
using UnityEngine;

public enum ZombieStateEnum
{
    Idle = 0,
    Move,
    Attack,
    Hurt,
    Dead,
    Climb,
}
