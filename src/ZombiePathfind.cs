/*
 * Steers a zombie each frame by choosing one of four move types from the three obstacle flags that
 * ZombiePathFindCheck components write into direction. Update does nothing while the Zombie is
 * hurt, climbing, dead or has no target. Otherwise ChangeDirection picks the move type first, and
 * the switch then turns the transform toward a point using yaw only and moves it forward.
 * Disabling clears every flag, so earlier hits do not carry over to the next enable.
 */
using UnityEngine;

public enum MoveTypeEnum//运动类型
{
    Fornt = 0,//正向
    LeftFront,//左前方
    RightFornt,//右前方
    Stop,//停止
}

public class ZombiePathfind : MonoBehaviour
{
    public Zombie ZombieScript;
    public MoveTypeEnum MoveType;
    /// <summary>
    /// Each ZombiePathFindCheck writes to the slot matching its DirectI; true means that check hit
    /// the pathfinding layer.
    /// </summary>
    public bool[] direction = new bool[3];//方向检测数据，前方，左脚，右脚
    /// <summary>
    /// LeftFront steers toward element 0 and RightFornt toward element 1.
    /// </summary>
    public Transform[] target;//左右目标格子座标
    Transform ThisTF;
    Quaternion RotateTemp;

    
    void Start()
    {
        ThisTF = transform;
    }

    void Update()
    {
        if (!ZombieScript.IsHurt
            && ZombieScript.ZombieStateType != ZombieStateEnum.Climb
            && ZombieScript.ZombieStateType != ZombieStateEnum.Dead
            && ZombieScript.TargetTF != null)
        {
            ChangeDirection();

            switch (MoveType)
            {
                case MoveTypeEnum.Fornt:
                    // While attacking, Fornt neither turns nor moves.
                    if (ZombieScript.ZombieStateType != ZombieStateEnum.Attack)
                    {
                        RotateTemp = Quaternion.LookRotation(ZombieScript.TargetTF.position - ThisTF.position);
                        // Only the y angle of the look rotation is kept so the zombie stays
                        // upright; with a DataManager.DeltaTime of 0.02 the slerp factor is 0.08,
                        // closing 8% of the remaining turn that frame.
                        ThisTF.rotation = Quaternion.Slerp(ThisTF.rotation, Quaternion.Euler(0, RotateTemp.eulerAngles.y, 0), DataManager.DeltaTime * 4);
                        ThisTF.Translate(Vector3.forward * DataManager.DeltaTime * ZombieScript.CurMoveSpeed);
                    }
                    break;

                case MoveTypeEnum.LeftFront:
                    RotateTemp = Quaternion.LookRotation(target[0].position - ThisTF.position);
                    ThisTF.rotation = Quaternion.Slerp(ThisTF.rotation, Quaternion.Euler(0, RotateTemp.eulerAngles.y, 0), DataManager.DeltaTime * 3);
                    // Side-steps use a fixed speed of 3 instead of CurMoveSpeed.
                    ThisTF.Translate(Vector3.forward * DataManager.DeltaTime * 3);
                    break;

                case MoveTypeEnum.RightFornt:
                    RotateTemp = Quaternion.LookRotation(target[1].position - ThisTF.position);
                    ThisTF.rotation = Quaternion.Slerp(ThisTF.rotation, Quaternion.Euler(0, RotateTemp.eulerAngles.y, 0), DataManager.DeltaTime * 3);
                    ThisTF.Translate(Vector3.forward * DataManager.DeltaTime * 3);
                    break;

                case MoveTypeEnum.Stop:
                    // Stop only turns toward the target, with the largest factor (10), so the
                    // zombie faces it quickly without moving.
                    RotateTemp = Quaternion.LookRotation(ZombieScript.TargetTF.position - ThisTF.position);
                    ThisTF.rotation = Quaternion.Slerp(ThisTF.rotation, Quaternion.Euler(0, RotateTemp.eulerAngles.y, 0), DataManager.DeltaTime * 10);
                    break;
            }
        }
    }



    void OnEnable()
    {
    }

    void OnDisable()
    {
        for (int i = 0; i < direction.Length; i++)
        {
            direction[i] = false;
        }
    }

    void ResetDirection()
    {
        // Turns toward the target with the smallest factor, 2, and does not move.
        RotateTemp = Quaternion.LookRotation(ZombieScript.TargetTF.position - ThisTF.position);
        ThisTF.rotation = Quaternion.Slerp(ThisTF.rotation, Quaternion.Euler(0, RotateTemp.eulerAngles.y, 0), DataManager.DeltaTime * 2);
    }

    void ChangeDirection()
    {
        // An attack without IsAttactMask overrides the obstacle flags and halts movement.
        if (ZombieScript.IsAttact
            && !ZombieScript.IsAttactMask)
        {
            MoveType = MoveTypeEnum.Stop;
        }
        else if (direction[0])
        {
            // When the front is blocked, the left side is tried first, then the right, then a
            // stop; for example flags {true, false, true} give LeftFront and {true, true, true}
            // give Stop.
            if (!direction[1])
            {
                MoveType = MoveTypeEnum.LeftFront;
            }
            else if (!direction[2])
            {
                MoveType = MoveTypeEnum.RightFornt;
            }
            else
            {
                MoveType = MoveTypeEnum.Stop;
            }
        }
        else
        {
            // With nothing ahead, the zombie heads straight for the target.
            MoveType = MoveTypeEnum.Fornt;
        }
    }
}
