/*
 * Steers the companion toward the player while it is out of range and alive. Three direction
 * flags, written each frame by ProtegePathFindCheck line casts, choose the MoveType: with the
 * front clear it walks straight at the player, with the front blocked it detours toward target[0]
 * or target[1], and with all blocked it stops. Each turn changes only the yaw. A repeating
 * 3-second call also turns it toward the player; it starts on enable and is cancelled on disable.
 */
using UnityEngine;

public class ProtegePathfind : MonoBehaviour
{
    public Protege ProtegeScript;


    public MoveTypeEnum MoveType;
    public Transform[] target;
    private Transform ThisTF;
    private Quaternion RotateTemp;
    public bool[] direction = new bool[3];

    void Start()
    {
        ThisTF = transform;
    }

    /// <summary>
    /// Movement only runs while the player is out of range and the companion lives; on arrival
    /// only the 3-second ResetDirection still turns the body.
    /// </summary>
    void Update()
    {
        if (!ProtegeScript.IsArrive && ProtegeScript.ProtegeStateType != Protege.ProtegeStateEnum.Dead)
        {
            ChangeDirection();

            switch (MoveType)
            {
                case MoveTypeEnum.Fornt:
                    RotateTemp = Quaternion.LookRotation(Player.ThisTF.position - ThisTF.position);
                    // Only the yaw of the look rotation is kept, so the body stays upright; each
                    // frame it turns a DeltaTime*2 fraction of the remaining angle, then moves
                    // forward at 2.5 units per second.
                    ThisTF.rotation = Quaternion.Slerp(ThisTF.rotation, Quaternion.Euler(0, RotateTemp.eulerAngles.y, 0), DataManager.DeltaTime * 2f);
                    ThisTF.Translate(Vector3.forward * DataManager.DeltaTime * 2.5f);
                    break;
                case MoveTypeEnum.LeftFront:
                    // Detours turn faster (DeltaTime*3) but move slower (2 units per second) than
                    // the straight walk.
                    RotateTemp = Quaternion.LookRotation(target[0].position - ThisTF.position);
                    ThisTF.rotation = Quaternion.Slerp(ThisTF.rotation, Quaternion.Euler(0, RotateTemp.eulerAngles.y, 0), DataManager.DeltaTime * 3f);
                    ThisTF.Translate(Vector3.forward * DataManager.DeltaTime * 2f);
                    break;
                case MoveTypeEnum.RightFornt:
                    RotateTemp = Quaternion.LookRotation(target[1].position - ThisTF.position);
                    ThisTF.rotation = Quaternion.Slerp(ThisTF.rotation, Quaternion.Euler(0, RotateTemp.eulerAngles.y, 0), DataManager.DeltaTime * 3f);
                    ThisTF.Translate(Vector3.forward * DataManager.DeltaTime * 2f);
                    break;
                case MoveTypeEnum.Stop:
                    RotateTemp = Quaternion.LookRotation(Player.ThisTF.position - ThisTF.position);
                    // Stop only turns in place, at the faster rate of DeltaTime*10.
                    ThisTF.rotation = Quaternion.Slerp(ThisTF.rotation, Quaternion.Euler(0, RotateTemp.eulerAngles.y, 0), DataManager.DeltaTime * 10f);
                    break;
            }
        }
    }

    private void OnEnable()
    {
        // Runs at once, then every 3 seconds while enabled, whether the companion is moving or
        // not.
        InvokeRepeating("ResetDirection", 0f, 3);
    }

    private void OnDisable()
    {
        CancelInvoke("ResetDirection");
        // Clearing the flags means that after a re-enable every direction counts as clear until
        // the checkers write again.
        for (int i = 0; i < direction.Length; i++)
        {
            direction[i] = false;
        }
    }

    /// <summary>
    /// 重置方向
    /// </summary>
    void ResetDirection()
    {
        // A dead companion no longer turns to the player.
        if (ProtegeScript.ProtegeStateType == Protege.ProtegeStateEnum.Dead) return;
        RotateTemp = Quaternion.LookRotation(Player.ThisTF.position - ThisTF.position);
        // Each call applies only a DeltaTime*2 fraction of the turn toward the player.
        ThisTF.rotation = Quaternion.Slerp(ThisTF.rotation, Quaternion.Euler(0, RotateTemp.eulerAngles.y, 0), DataManager.DeltaTime * 2f);
    }

    /// <summary>
    /// 切换运动形态
    /// </summary>
    void ChangeDirection()
    {
        // Example: direction {true, true, false} means the front and slot 1 are blocked but slot 2
        // is clear, so it picks RightFornt toward target[1].
        if (ProtegeScript.IsArrive)
        {
            MoveType = MoveTypeEnum.Stop;
        }
        else if (direction[0])
        {
            if (!direction[1])
            {
                MoveType = MoveTypeEnum.LeftFront;
            }else if(!direction[2])
            {
                MoveType = MoveTypeEnum.RightFornt;
            }else
            {
                MoveType = MoveTypeEnum.Stop;
            }
        }else
        {
            MoveType = MoveTypeEnum.Fornt;
        }
    }
}
