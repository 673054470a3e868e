using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Walks the player while dragged, toward where the pointer is from the drag's start. The camera
/// looks along world z, so the screen's x and y are the world's x and z.
/// </summary>
public class Joystick : MonoBehaviour {
    private bool IsDrag;
    private Vector3 StartMousePosition;
    private Vector3 MoveDirection;

    void Update() {
        if (!IsDrag)
            return;
        Player.Self.IsMove = MoveDirection != Vector3.zero && Player.Self.PlayerStateType != Player.PlayerStateTypeEnum.Dead;
        if (Player.Self.IsMove) {
            float step = Player.Self.CurMoveSpeed * DataManager.DeltaTime;
            Vector3 rayPos = Player.ThisTF.position;
            rayPos.y = DataManager.CheckAttackMaskY;
            RaycastHit hit;
            // The step stops at Scene colliders (buildings and walls), the player's radius (0.5)
            // short of them.
            if (Physics.Raycast(rayPos, MoveDirection, out hit, step + 0.5f, 1 << LayerMask.NameToLayer("Scene"))) {
                step = Mathf.Max(0, hit.distance - 0.5f);
            }
            Player.ThisTF.position += MoveDirection * step;
            // While attacking, the player keeps turning to its target instead.
            if (!Player.Self.IsAttack) {
                Player.ThisTF.rotation = Quaternion.Slerp(Player.ThisTF.rotation, Quaternion.LookRotation(MoveDirection), DataManager.DeltaTime * 10);
            }
        }
    }

    /// <summary>
    /// A hidden joystick gets no end of its drag, so the drag ends here.
    /// </summary>
    void OnDisable() {
        if (IsDrag) {
            SetEndDrag(null);
        }
    }

    public void SetBeginDrag(BaseEventData baseEventData) {
        IsDrag = true;
        StartMousePosition = Input.mousePosition;
        MoveDirection = Vector3.zero;
        // The first drag closes the tutorial's joystick stage.
        UIManager.Self.TeachPanelScropt.SetHandHideLastTeach(TeachTypeEnum.Game, 0);
    }

    public void SetDrag(BaseEventData baseEventData) {
        Vector3 theVec = Input.mousePosition - StartMousePosition;
        MoveDirection = new Vector3(theVec.x, 0, theVec.y).normalized;
    }

    public void SetEndDrag(BaseEventData baseEventData) {
        IsDrag = false;
        Player.Self.IsMove = false;
    }
}
