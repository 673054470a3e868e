using UnityEngine;

/// <summary>
/// Places an edge-of-screen arrow pointing toward an off-screen world target, or hides itself when
/// the target is visible.
/// </summary>
public class HintPosition : MonoBehaviour
{

    private RectTransform ThisRTF;
    //选择要获取坐标的目标指向 //Select the target point to be coordinates
    public RectTransform HintRotation;
    //已经获取了坐标 //Coordinates have been obtained
    private bool IsAwake;
    void Awake()
    {
        ThisRTF = GetComponent<RectTransform>();
    }

    /// <summary>
    /// 设置坐标位置
    /// </summary>
    public void SetHintPosition(Vector3 targetV3)
    {
        // Awake is called by hand because this may run while the object is inactive and Awake has
        // not yet fired.
        if (!IsAwake)
        {
            Awake();
            IsAwake = true;
        }
        //敌人屏幕坐标 //Enemy screen coordinates
        Vector3 tmpVector3 = Camera.main.WorldToScreenPoint(targetV3);

        //当敌人在摄像机的背面时
        if (tmpVector3.z < 0)
        {
            // Points behind the camera project mirrored through the screen centre, so flipping x
            // and y about the centre makes the arrow point to the correct side.
            tmpVector3.x = Screen.width - tmpVector3.x;
            tmpVector3.y = Screen.height - tmpVector3.y;
        }
        //当目标不在屏幕内
        if (tmpVector3.x < 0 || tmpVector3.x > Screen.width || tmpVector3.y < 0 || tmpVector3.y > Screen.height)
        {
            //得到敌人的世界坐标 //Get the enemy's world coordinates
            tmpVector3 = UIManager.Self.UICamera.ScreenToWorldPoint(tmpVector3);
            tmpVector3.z = 0f;
            tmpVector3 = ThisRTF.parent.InverseTransformPoint(tmpVector3);

            //箭头坐标初始化 //Arrow coordinate initialization
            Vector3 tmpArrowV3 = tmpVector3;

            // Clamps to a 400 by 260 box in parent-local units so the arrow stays inside the
            // visible frame.
            if (tmpArrowV3.x > 200f)
            {
                tmpArrowV3.x = 200f;
            }
            else if (tmpArrowV3.x < -200f)
            {
                tmpArrowV3.x = -200f;
            }
            if (tmpArrowV3.y > 130f)
            {
                tmpArrowV3.y = 130f;
            }
            else if (tmpArrowV3.y < -130f)
            {
                tmpArrowV3.y = -130f;
            }
            ThisRTF.localPosition = tmpArrowV3;
            //得到箭头旋转 //Get the arrow to rotate
            if (tmpVector3.x > 0)
            {
                // Vector3.Angle is unsigned, so the sign is chosen from which side the target lies
                // on.
                HintRotation.rotation = Quaternion.Euler(0f, 0f, -Vector3.Angle(tmpVector3 - tmpArrowV3, ThisRTF.up));
            }
            else
            {
                HintRotation.rotation = Quaternion.Euler(0f, 0f, Vector3.Angle(tmpVector3 - tmpArrowV3, ThisRTF.up));
            }
            this.gameObject.SetActive(true);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }
}
