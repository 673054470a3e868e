/*
 * Marks the game as won once Protege comes within 3 units of this object, while keeping the game
 * panel's hint pointed at it every frame.
 */
using UnityEngine;

public class WinPoint : MonoBehaviour {
    private float UpdateCD;
    private Transform ThisTF;
    private HintPosition HintPositionScript;
    private void Awake() {
        ThisTF = transform;
    }
    private void OnEnable() {
        HintPositionScript = UIManager.Self.GamePanelObj.GetComponent<GamePanel>().WinPointHintPositionScript;
    }
    private void Start() {

    }
    private void Update() {
        HintPositionScript.SetHintPosition(ThisTF.position);
        UpdateCD += DataManager.DeltaTime;
        // Distance is checked only once DataManager.DeltaTime has summed past half a second, and
        // then the timer resets.
        if (UpdateCD > 0.5f) {
            UpdateCD = 0;
            if (Vector3.Distance(ThisTF.position, Protege.ThisTF.position) < 3 && !DataManager.Self.IsGameWin) {
                DataManager.Self.IsGameWin = true;
            }
        }
    }
}
