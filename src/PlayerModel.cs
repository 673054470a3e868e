using UnityEngine;

/// <summary>
/// Rotating menu preview of the player that cycles reload or punch, and walk, animations on
/// timers.
/// </summary>
public class PlayerModel : MonoBehaviour
{
    //动画机 //Animation machine
    public Animator ThisAnimator;
    //自己的坐标 //Own coordinates
    private Transform ThisTF;
    //当前动画状态信息 //Current animation status information
    private AnimatorStateInfo CurAnimatorStateInfo;

    //是否运动 //Whether movement
    private bool IsMove;
    //站立的状态 //Stand state
    private StateTypeEnum StateType;
    //换弹的状态 //Change the state of the bomb
    private bool IsReload;
    //击打的状态 //Hit the state
    private bool IsBeat;
    //庆祝的状态 //Celebrate state
    private bool IsCelebrate;

    //当前展示枪支的类别 //The current show gun category
    private int CurShowGunType;
    //当前展示枪械的编号 //The current show gun number
    public int CurShowGunI;
    //当前展示拳击手套的编号 //The current show boxing set number
    public int CurShowBeatArmI;
    //当前正在换弹的枪械编号 //Is currently changing the gun gun number
    private int CurReloadGunI;

    //下次手部动画时间 //The next hand animation time
    private float TempChangeHandAnimatorTime;
    //下次脚步动画时间 //The next step animation time
    private float TempChangeFootAnimatorTime;

    //武器模型物体 //Weapon model object
    public GunModelClass[] GunModels;
    //拳套模型物体 //Clenched sets of model objects
    public GameObject[] BeatArmObjs;
    //人物状态 //Character state
    public enum StateTypeEnum
    {
        Idle, Reload, Beat, Celebrate,
    }
    void Awake()
    {
        ThisTF = this.transform;
    }

    void Start()
    {
    }

    private void OnEnable()
    {
        // First idle actions come after 6 and 9 seconds, then repeat every 5 and 10 seconds, as
        // set in UpdateCheckChangeAnimator.
        TempChangeHandAnimatorTime = 6f;
        TempChangeFootAnimatorTime = 9f;
    }

    void Update()
    {
        ThisTF.Rotate(Vector3.up * 50f*DataManager.UnscaledDeltaTime);
        // Reads animator layer 1, the layer whose state names are checked below.
        CurAnimatorStateInfo = ThisAnimator.GetCurrentAnimatorStateInfo(1);

        //更新检查切换动画 //Update check switch animation
        UpdateCheckChangeAnimator();

        switch (StateType)
        {
            case StateTypeEnum.Idle:
                //开心动作
                if (IsCelebrate)
                {
                    ThisAnimator.SetBool("IsCelebrate", true);
                    StateType = StateTypeEnum.Celebrate;
                }
                //击打的动作
                else if (IsBeat)
                {
                    ThisAnimator.SetBool("IsBeat", true);
                    StateType = StateTypeEnum.Beat;
                }
                //换弹的动作
                else if (IsReload)
                {
                    ThisAnimator.SetBool("IsReload", true);
                    // The gun is remembered so that switching weapons mid-reload can cancel it.
                    CurReloadGunI = (int)DataManager.Self.SaveEquipGunI;
                    StateType = StateTypeEnum.Reload;
                }
                break;

            //换弹的状态
            case StateTypeEnum.Reload:
                //枪器切换或右边菜单切换或开心的时候
                if (CurReloadGunI != (int)DataManager.Self.SaveEquipGunI
                    || BagPanel.Self.CurBagPanelTitleEnum == BagPanelTitleEnum.BeatArm
                    || IsCelebrate)
                {
                    ThisAnimator.SetBool("IsReload", false);
                    IsReload = false;
                    StateType = StateTypeEnum.Idle;
                }
                //换弹动画播放完毕
                else if (CurAnimatorStateInfo.normalizedTime > 1.0f && CurAnimatorStateInfo.IsName("Reload" + CurShowGunType))
                {
                    ThisAnimator.SetBool("IsReload", false);
                    IsReload = false;
                    StateType = StateTypeEnum.Idle;
                }
                break;
            //击打的状态
            case StateTypeEnum.Beat:
                //其他状态
                if (BagPanel.Self.CurBagPanelTitleEnum != BagPanelTitleEnum.BeatArm)
                {
                    IsBeat = false;
                    ThisAnimator.SetBool("IsBeat", false);
                    StateType = StateTypeEnum.Idle;
                }
                if (CurAnimatorStateInfo.normalizedTime > 1.0f && CurAnimatorStateInfo.IsName("Beat"))
                {
                    IsBeat = false;
                    ThisAnimator.SetBool("IsBeat", false);
                    StateType = StateTypeEnum.Idle;
                }
                break;

            //开心的状态
            case StateTypeEnum.Celebrate:
                if (CurAnimatorStateInfo.normalizedTime > 1.0f && CurAnimatorStateInfo.IsName("Celebrate"))
                {
                    ThisAnimator.SetBool("IsCelebrate", false);
                    IsCelebrate = false;
                    StateType = StateTypeEnum.Idle;
                }
                break;
        }
    }

    /// <summary>
    /// 切换模型 //Switch model
    /// </summary>
    public void ChangeWeaponModel(int theI)
    {
        // A negative theI redraws the current selection without changing it.
        switch (BagPanel.Self.CurBagPanelTitleEnum)
        {
            case BagPanelTitleEnum.Gun:
                //隐藏以前的枪械
                for (int i = 0; i < GunModels[CurShowGunI].Objs.Length; i++)
                {
                    GunModels[CurShowGunI].Objs[i].SetActive(false);
                }
                //改变模型
                if (theI >= 0)
                {
                    CurShowGunI = theI;
                    CheckCurShowGunType();
                }
                // Gloves are hidden so only the gun model shows.
                BeatArmObjs[CurShowBeatArmI].SetActive(false);
                //显示枪械
                for (int i = 0; i < GunModels[CurShowGunI].Objs.Length; i++)
                {
                    GunModels[CurShowGunI].Objs[i].SetActive(true);
                }
                break;
            case BagPanelTitleEnum.BeatArm:
                //隐藏以前的拳套
                BeatArmObjs[CurShowBeatArmI].SetActive(false);

                //显示新拳套
                if (theI >= 0)
                {
                    CurShowBeatArmI = theI;
                }
                BeatArmObjs[CurShowBeatArmI].SetActive(true);

                //隐藏枪械
                for (int i = 0; i < GunModels[CurShowGunI].Objs.Length; i++)
                {
                    GunModels[CurShowGunI].Objs[i].SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// 检查当前选择的枪支类别更换站立动画和换弹动画
    /// </summary>
    private void CheckCurShowGunType()
    {
        // Gun 0 uses type 0, guns 1 and 5 use type 1, and every other gun uses type 2; this drives
        // the animator's GunType parameter.
        if (CurShowGunI == 0)
        {
            CurShowGunType = 0;
        }
        else if (CurShowGunI == 1 || CurShowGunI == 5)
        {
            CurShowGunType = 1;
        }
        else
        {
            CurShowGunType = 2;
        }
        ThisAnimator.SetInteger("GunType", CurShowGunType);
    }

    /// <summary>
    /// 更新检查切换动画 //Update check switch animation
    /// </summary>
    private void UpdateCheckChangeAnimator()
    {
        //更新手部动画 //Update hand animation
        TempChangeHandAnimatorTime -= DataManager.UnscaledDeltaTime;
        TempChangeFootAnimatorTime -= DataManager.UnscaledDeltaTime;
        // Timer flags only request an action; Update starts it only from the Idle state.
        if (TempChangeHandAnimatorTime <= 0f)
        {
            TempChangeHandAnimatorTime = 5f;
            //人物拳击状态
            if (BagPanel.Self.CurBagPanelTitleEnum == BagPanelTitleEnum.BeatArm)
            {
                IsBeat = true;
            }
            else
            {
                IsReload = true;
            }
        }
        //更新脚步动画 //Update step animation
        if (TempChangeFootAnimatorTime <= 0f)
        {
            TempChangeFootAnimatorTime = 10f;
            if (IsMove)
            {
                ThisAnimator.SetBool("IsMove", false);
                IsMove = false;
            }
            else
            {
                ThisAnimator.SetBool("IsMove", true);
                IsMove = true;
            }
        }
    }

    //武器模型类
    [System.Serializable]
    public class GunModelClass
    {
        public GameObject[] Objs;
    }
}
