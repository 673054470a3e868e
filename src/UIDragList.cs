/*
 * Scrolls a horizontal strip of items by dragging or with left and right buttons, and springs it
 * back into its allowed range once released. Start fixes that range from the starting local x and
 * the item counts. While IsDrag is set, the drag handlers move the RectTransform by raw mouse
 * deltas. The buttons step it by one ItemWidth. Update eases it back into range and shows only the
 * buttons that still have room to move.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIDragList : MonoBehaviour {
    private RectTransform ThisRTF;
    public Button LeftBtn;
    public Button RightBtn;
    public int AllItemNumber;
    public int ShowItemNumber;
    public int ItemWidth;
    /// <summary>
    /// True between begin and end drag; while set, Update does not pull the strip back into range.
    /// </summary>
    private bool IsDrag;
    private float TouchMaxX;
    private float TouchMinX;
    private float LastMousePositionX;

    private void Awake() {
        ThisRTF = GetComponent<RectTransform>();
    }
    private void OnEnable() {
        // Reset so that a drag cut off by disabling the object does not leave the spring-back
        // turned off.
        IsDrag = false;
    }

    private void Start() {
        TouchMaxX = ThisRTF.localPosition.x;
        // The left limit is the start minus the width of the items that cannot be shown. Example:
        // ItemWidth 100 with 8 items and 5 shown gives TouchMinX = start - 300.
        TouchMinX = ThisRTF.localPosition.x - ItemWidth * (AllItemNumber - ShowItemNumber);

        LeftBtn.onClick.AddListener(SetLeftBtn);
        RightBtn.onClick.AddListener(SetRightBtn);
    }

    private void Update() {
        if (!IsDrag) {
            if (ThisRTF.localPosition.x > TouchMaxX) {
                Vector3 TmpPosition = ThisRTF.localPosition;
                // Moves a fifth of the remaining overshoot each frame, so the return slows as it
                // nears the limit.
                TmpPosition.x += (TouchMaxX - ThisRTF.localPosition.x) * 0.2f;
                ThisRTF.localPosition = TmpPosition;
            }
            else if (ThisRTF.localPosition.x < TouchMinX) {
                Vector3 TmpPosition = ThisRTF.localPosition;
                TmpPosition.x += (TouchMinX - ThisRTF.localPosition.x) * 0.2f;
                ThisRTF.localPosition = TmpPosition;
            }
        }

        // A 20 unit margin treats positions near a limit as being at that limit for button
        // visibility.
        if (ThisRTF.localPosition.x >= TouchMaxX - 20) {
            if (LeftBtn.gameObject.activeSelf) {
                LeftBtn.gameObject.SetActive(false);
            }
            if (!RightBtn.gameObject.activeSelf) {
                RightBtn.gameObject.SetActive(true);
            }
        }
        else if (ThisRTF.localPosition.x <= TouchMinX + 20) {
            if (RightBtn.gameObject.activeSelf) {
                RightBtn.gameObject.SetActive(false);
            }
            if (!LeftBtn.gameObject.activeSelf) {
                LeftBtn.gameObject.SetActive(true);
            }
        }
        else {
            if (!LeftBtn.gameObject.activeSelf) {
                LeftBtn.gameObject.SetActive(true);
            }
            if (!RightBtn.gameObject.activeSelf) {
                RightBtn.gameObject.SetActive(true);
            }
        }
    }

    private void SetLeftBtn() {
        if (gameObject.activeInHierarchy) {
            Vector3 TmpPosition = ThisRTF.localPosition;
            TmpPosition.x += ItemWidth;
            ThisRTF.localPosition = TmpPosition;
        }
    }
    private void SetRightBtn() {
        if (gameObject.activeInHierarchy) {
            Vector3 TmpPosition = ThisRTF.localPosition;
            TmpPosition.x -= ItemWidth;
            ThisRTF.localPosition = TmpPosition;
        }
    }
    public void SetBeginDrag(BaseEventData baseEventData) {
        IsDrag = true;
        LastMousePositionX = Input.mousePosition.x;
    }
    public void SetDrag(BaseEventData baseEventData) {
        Vector3 TmpPosition = ThisRTF.localPosition;
        TmpPosition.x += Input.mousePosition.x - LastMousePositionX;
        ThisRTF.localPosition = TmpPosition;
        LastMousePositionX = Input.mousePosition.x;
    }
    public void SetEndDrag(BaseEventData baseEventData) {
        IsDrag = false;
    }
}
