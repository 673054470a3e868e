/*
 * Holds the escorted companion's health, its on-screen health bar and a small Idle/Move/Dead state
 * machine. Awake publishes the instance and its transform statically. Start scales MaxHP by the
 * saved player level and attaches the bar from GamePanel; for example, HP 100 with multiplier 2 at
 * level 3 gives 800. Each Update moves the hint and the bar, switches between Idle and Move as
 * IsArrive changes (ProtegeVisualRange sets it), ends the game once the death animation has
 * played, and counts down the red hit flash and the shield. ReceiveAttack lowers health and may
 * enter Dead; SetRevive restores health through InitialiseData and adds a shield.
 */
using UnityEngine;
using UnityEngine.UI;

public class Protege : MonoBehaviour
{

    /// <summary>
    /// 本报存单例
    /// </summary>
   public static Protege Self;
    /// <summary>
    /// 本地坐标系组件
    /// </summary>
    public static Transform ThisTF;
    /// <summary>
    /// 本地模型的渲染器
    /// </summary>
    public Renderer ThisRenderer;
    /// <summary>
    /// 本地模型的动画
    /// </summary>
    public Animator ThisAnimator;
    /// <summary>
    /// 随着玩家等级的生命值的提高
    /// </summary>
    public float HPMultipleUpWithPlayerLevel;
    /// <summary>
    /// 原始的生命值
    /// </summary>
    public int HP;
    /// <summary>
    /// 最大生命值
    /// </summary>
    [System.NonSerialized]
    public int MaxHP;
    /// <summary>
    /// 当前生命值
    /// </summary>
    [System.NonSerialized]
    public int CurHP;
    /// <summary>
    /// 是否运动到距离玩家规定的范围之内
    /// </summary>
    [System.NonSerialized]
    public bool IsArrive;
    /// <summary>
    /// 当前状态
    /// </summary>
    [System.NonSerialized]
    public ProtegeStateEnum ProtegeStateType;

    /// <summary>
    /// 血条显示锚点坐标
    /// </summary>
    public Transform HpPointTF;
    /// <summary>
    /// Fill image of the bar's "Hp" child; its fillAmount always holds the CurHP/MaxHP ratio.
    /// </summary>
    private Image HpImage;
    private RectTransform HpParentRTF;
    /// <summary>
    /// 提示更新坐标
    /// </summary>
    private HintPosition HintPositionScript;

    /// <summary>
    /// 当前动画状态信息
    /// </summary>
    private AnimatorStateInfo CurAnimatorStateInfo;
    /// <summary>
    /// 复活特效物体
    /// </summary>
    public GameObject ReviveEffectObj;

    /// <summary>
    /// buff 护盾持续时间
    /// </summary>
    [System.NonSerialized] public float BuffShieldTime = 10;
    /// <summary>
    /// While true, ReceiveAttack ignores every hit; Update clears it when TempBuffShieldTime runs
    /// out.
    /// </summary>
    [System.NonSerialized] public bool IsBuffShield;
    /// <summary>
    /// buff时间
    /// </summary>
    [System.NonSerialized] public float TempBuffShieldTime;
    /// <summary>
    /// buff 特效物体
    /// </summary>
    public GameObject BuffShieldEffectObj;

    /// <summary>
    /// 材质变红剩余时间
    /// </summary>
    private float MaterialChangeTime;
    /// <summary>
    /// 材质颜色是否是红色
    /// </summary>
    private bool IsMaterialRed;


    private void Awake()
    {
        // Set in Awake so that other scripts' Start methods can already read Self and ThisTF.
        ThisTF = transform;
        Self = this;
    }
    // Use this for initialization
    void Start()
    {
        //计算血量
        MaxHP = (int)(HP * Mathf.Pow(HPMultipleUpWithPlayerLevel, DataManager.Self.SavePlayerLevel));
        //记录血量
        CurHP = MaxHP;
        //记录血量组件
        HpParentRTF = GamePanel.Self.ProtegeHpObj.GetComponent<RectTransform>();
        //设置显示位置
        SetHpUiPosition();

        //记录血量图片
        HpImage = HpParentRTF.Find("Hp").GetComponent<Image>();
        //设置显示状态
        HpImage.fillAmount = 1;

        GamePanel.Self.ProtegeHpObj.SetActive(true);
        HintPositionScript = UIManager.Self.GamePanelObj.GetComponent<GamePanel>().ProtegeHintPositionScript;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void InitialiseData()
    {
        // Needs Start to have run first, because HpImage is only assigned there.
        CurHP = MaxHP;
        HpImage.fillAmount = 1;

        // Clearing IsDead lets the animator leave the death state; from Idle, Update switches to
        // Move again if IsArrive is false.
        ThisAnimator.SetBool("IsDead", false);
        ProtegeStateType = ProtegeStateEnum.Idle;
    }

    // Update is called once per frame
    void Update()
    {
        HintPositionScript.SetHintPosition(HpPointTF.position);
        //设置血条的位置
        SetHpUiPosition();


        //状态机切换
        switch (ProtegeStateType)
        {
            case ProtegeStateEnum.Idle:
                if (!IsArrive)
                {
                    ThisAnimator.SetBool("IsMove", true);
                    ProtegeStateType = ProtegeStateEnum.Move;
                }
                break;
            case ProtegeStateEnum.Move:
                if (IsArrive)
                {
                    ThisAnimator.SetBool("IsMove", false);
                    ProtegeStateType = ProtegeStateEnum.Idle;
                }
                break;
            case ProtegeStateEnum.Dead:
                CurAnimatorStateInfo = ThisAnimator.GetCurrentAnimatorStateInfo(0);
                // Waits until layer 0 is in the "Dead" state and normalizedTime passes 1, meaning
                // the clip has played through once; the IsGameOver check makes the dead panel open
                // only once.
                if(!DataManager.Self.IsGameOver && CurAnimatorStateInfo.normalizedTime > 1 && CurAnimatorStateInfo.IsName("Dead"))
                {
                    DataManager.Self.IsGameOver = true;
                    UIManager.Self.DeadPanelObj.SetActive(true);
                }
                break;
        }


        if (IsMaterialRed)
        {
            MaterialChangeTime -= DataManager.DeltaTime;

            if(MaterialChangeTime <= 0)
            {
                ThisRenderer.material.color = DataManager.ColorOriginal;
                IsMaterialRed = false;
            }
        }


        if (IsBuffShield)
        {
            TempBuffShieldTime -= DataManager.DeltaTime;
            if(TempBuffShieldTime <= 0)
            {
                IsBuffShield = false;
                BuffShieldEffectObj.SetActive(false);
            }
        }


    }

    /// <summary>
    /// 受到攻击
    /// </summary>
    /// <param name="attack"></param>
    public void ReceiveAttack(int attack)
    {
        // A won game, an active shield or a companion already at zero HP takes no damage, so the
        // Dead state is entered only once per life.
        if (DataManager.Self.IsGameWin || IsBuffShield || CurHP <= 0) return;

        CurHP -= attack;

        // Example: CurHP 10 hit for 25 gives -15, which is clamped to 0 so the bar fill is exactly
        // 0.
        if(CurHP < 0)
        {
            CurHP = 0;
        }
        // The float cast avoids integer division; for example, 30 of 120 gives 0.25.
        HpImage.fillAmount = (float)CurHP / MaxHP;
        
        MaterialChange();


        if(CurHP <= 0)
        {
            ThisAnimator.SetBool("IsDead", true);
            ProtegeStateType = ProtegeStateEnum.Dead;
        }

    }

    /// <summary>
    /// 复活
    /// </summary>
    public void SetRevive()
    {
        InitialiseData();
        ReviveEffectObj.SetActive(true);

        // After a revive, the companion takes no hits for the next BuffShieldTime seconds.
        SetBuffShield();
    }

    /// <summary>
    /// 设置buff
    /// </summary>
    public void SetBuffShield()
    {
        //设置时间
        TempBuffShieldTime = BuffShieldTime;
        //判断是否已经添加护盾状态
        if (IsBuffShield == false)
        {
            // A repeated call only refreshes the timer above; the flag and the effect are switched
            // on just once.
            IsBuffShield = true;
            BuffShieldEffectObj.SetActive(true);
        }
    }

    /// <summary>
    /// 材质变化
    /// </summary>
    public void MaterialChange()
    {
        // The first hit tints the model red for 0.15 s; hits while it is still red only restart
        // the 0.15 s, so steady hits keep it red until 0.15 s after the last one.
        if (MaterialChangeTime <= 0)
        {
            ThisRenderer.material.color = DataManager.ColorRed;
            IsMaterialRed = true;
            MaterialChangeTime = 0.15f;
        }
        else
        {
            MaterialChangeTime = 0.15f;
        }
    }


    private void SetHpUiPosition()
    {
        // Projects the anchor through the main camera to screen space, then back into the UI
        // camera's world space, and fixes z at 1.
        Vector3 tempV3 = Camera.main.WorldToScreenPoint(HpPointTF.position);
        tempV3 = UIManager.Self.UICamera.ScreenToWorldPoint(tempV3);
        tempV3.z = 1;

        HpParentRTF.position = tempV3;
    }


    public enum ProtegeStateEnum
    {
        Idle,
        Move,
        Dead
    }
}
