/*
 * Runs step-by-step tutorials over the UI, with one stage array per TeachTypeEnum value.
 * SetStartNextTeach advances CurStageI through the array of the active type. Showing a stage
 * reparents its highlighted transforms under this panel, places the hand pointer and positions the
 * explanation text. Hiding a stage puts those transforms back under their original parents. Time
 * is frozen while the panel is enabled and restored on disable, and CheckRepeat keeps a second
 * tutorial from starting while one runs and a finished one from starting again.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeachPanel : MonoBehaviour {
    public Transform BgImage;
    public Transform HandParentTF;
    public Transform HandTF;
    public TweenScale HandTweenScale;
    public TweenPosition HandTweenPosition;
    public Text ExplainText;
    private Transform ExplainTF;
    public TeachStageClass[] SelectCapterTeachStages;
    public TeachStageClass[] GameTeachStages;
    public TeachStageClass[] BagTeachStages;
    public TeachStageClass[] Bag1TeachStages;
    public TeachStageClass[] ViolentTeachStages;

    public enum ExplainPositionEnum {
        Top,
        Middle,
        Bottom,
    }
    public enum HandEffectEnum {
        Click,
        Drag,
    }
    [System.Serializable]
    public class TeachStageClass {
        /// <summary>
        /// Transforms lifted into the panel for this stage. The first one also decides where the
        /// hand appears.
        /// </summary>
        public TeachMoveClass[] TeachMoves;
        /// <summary>
        /// When set, SetStartNextTeach does not restore this stage before moving on. It is restored
        /// through SetHandHideLastTeach, which then also closes the panel.
        /// </summary>
        public bool IsHandHideLastTeach;
        [TextArea(1, 5)]
        public string ExplainString;
        public ExplainPositionEnum ExplainPositionType;
        public HandEffectEnum HandEffectType;
    }
    [System.Serializable]
    public class TeachMoveClass {
        /// <summary>
        /// TeachTF returns to OriginalParentTF, placed after OriginalTopTF. While shown, it sits
        /// after TargetTopTF. When either top transform is missing, sibling index 0 is used.
        /// </summary>
        public Transform TeachTF;
        public Transform OriginalParentTF;
        public Transform OriginalTopTF;
        public Transform TargetTopTF;
    }

    /// <summary>
    /// -1 means no stage of TeachType has been shown yet. It is reset whenever a different type
    /// starts.
    /// </summary>
    [System.NonSerialized]
    public int CurStageI = -1;
    [System.NonSerialized]
    public TeachTypeEnum TeachType;
    /// <summary>
    /// Time scale from before the panel froze time, read back in OnDisable.
    /// </summary>
    private float LastTimeScale;
    private Transform ThisTF;

    private void Awake() {
        ThisTF = transform;
        ExplainTF = ExplainText.transform;
    }

    /// <summary>
    /// Saves the current time scale, then freezes time. The hand stays hidden until SetShowCurTeach
    /// places it.
    /// </summary>
    private void OnEnable() {
        HandParentTF.gameObject.SetActive(false);
        LastTimeScale = Time.timeScale;
        Time.timeScale = 0;
        DataManager.IsGamePause = true;        
    }

    private void Start() {
    }

    private void OnDisable() {
        // Restores pause state: resumes unless the player is celebrating, and clears the pause
        // flag if time is at normal speed now or was when the overlay opened.
        if (Time.timeScale == 1) {
            DataManager.IsGamePause = false;
        } else {
            // When opened during normal play, LastTimeScale is 1 and the current scale is 0, so
            // time returns to 1 and the pause flag clears. When opened at an earlier scale of 0,
            // that scale comes back and the flag stays set.
            if (Player.Self && Player.Self.IsCelebrate)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = LastTimeScale;
            }            
            if (LastTimeScale == 1) {
                DataManager.IsGamePause = false;
            }
        }
    }

    /// <summary>
    /// Returns true to block theTeachType in two cases: its saved flag is set and it is not the
    /// running type, or another type is running. With TeachType Null and SaveIsTeachBag false, Bag
    /// passes. Once Bag's first step sets the flag, later Bag steps still pass because TeachType is
    /// Bag. Values without a case, such as Null, are always blocked.
    /// </summary>
    public bool CheckRepeat(TeachTypeEnum theTeachType)
    {
        switch (theTeachType)
        {
            case TeachTypeEnum.SelectCapter:
                if (DataManager.Self.SaveIsTeachSelectCapter && TeachType != theTeachType)
                {
                    return true;
                }
                else if (TeachType != theTeachType && TeachType != TeachTypeEnum.Null)
                {
                    return true;
                }else
                {
                    return false;
                }
            case TeachTypeEnum.Game:
                if (DataManager.Self.IsTeachGame && TeachType != theTeachType)
                {
                    return true;
                }
                else if (TeachType != theTeachType && TeachType != TeachTypeEnum.Null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case TeachTypeEnum.Bag:
                if (DataManager.Self.SaveIsTeachBag && TeachType != theTeachType)
                {
                    return true;
                }
                else if (TeachType != theTeachType && TeachType != TeachTypeEnum.Null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case TeachTypeEnum.Bag1:
                if (DataManager.Self.SaveIsTeachBag1 && TeachType != theTeachType)
                {
                    return true;
                }
                else if (TeachType != theTeachType && TeachType != TeachTypeEnum.Null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            case TeachTypeEnum.Violent:
                if (DataManager.Self.SaveIsTeachViolent && TeachType != theTeachType)
                {
                    return true;
                }
                else if (TeachType != theTeachType && TeachType != TeachTypeEnum.Null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            default:
                return true;
        }
    }

    /// <summary>
    /// Each call shows the next stage of theTeachType and first restores the stage on screen,
    /// unless that stage is flagged IsHandHideLastTeach. The same call both begins a tutorial and
    /// moves it past a step.
    /// </summary>
    public void SetStartNextTeach(TeachTypeEnum theTeachType) {
        if (CheckRepeat(theTeachType))
        {
            return;
        }
        // A new type starts from -1, so the first increment shows stage 0.
        if (TeachType != theTeachType)
        {
            CurStageI = -1;
            TeachType = theTeachType;
        }

        // If the panel was inactive, this runs OnEnable and pauses the game before the stage is
        // drawn.
        gameObject.SetActive(true);
        switch (TeachType) {
            case TeachTypeEnum.SelectCapter:
                // The done flag is saved as soon as the first stage shows. After the tutorial
                // ends, CheckRepeat refuses it.
                DataManager.Self.SaveIsTeachSelectCapter = true;
                //CurStage判断
                if (CurStageI >= 0 && !SelectCapterTeachStages[CurStageI].IsHandHideLastTeach) {
                    SetHideLastTeach(SelectCapterTeachStages);
                }
                CurStageI++;
                if (CurStageI < SelectCapterTeachStages.Length) {
                    SetShowCurTeach(SelectCapterTeachStages);
                } else {
                    // Past the last stage the panel closes and TeachType returns to Null, which
                    // lets CheckRepeat admit other tutorials.
                    gameObject.SetActive(false);
                    TeachType = TeachTypeEnum.Null;
                }
                break;
            case TeachTypeEnum.Game:
                DataManager.Self.IsTeachGame = true;
                //CurStage判断
                if (CurStageI >= 0 && !GameTeachStages[CurStageI].IsHandHideLastTeach) {
                    SetHideLastTeach(GameTeachStages);
                }
                CurStageI++;
                if (CurStageI < GameTeachStages.Length) {
                    SetShowCurTeach(GameTeachStages);
                } else {
                    gameObject.SetActive(false);
                    TeachType = TeachTypeEnum.Null;
                }
                break;
            case TeachTypeEnum.Bag:
                DataManager.Self.SaveIsTeachBag = true;
                //CurStage判断
                if (CurStageI >= 0 && !BagTeachStages[CurStageI].IsHandHideLastTeach) {
                    SetHideLastTeach(BagTeachStages);
                }
                CurStageI++;
                if (CurStageI < BagTeachStages.Length) {
                    SetShowCurTeach(BagTeachStages);
                } else {
                    gameObject.SetActive(false);
                    TeachType = TeachTypeEnum.Null;
                }
                break;
            case TeachTypeEnum.Bag1:
                DataManager.Self.SaveIsTeachBag1 = true;
                //CurStage判断
                if (CurStageI >= 0 && !Bag1TeachStages[CurStageI].IsHandHideLastTeach)
                {
                    SetHideLastTeach(Bag1TeachStages);
                }
                CurStageI++;
                if (CurStageI < Bag1TeachStages.Length)
                {
                    SetShowCurTeach(Bag1TeachStages);
                }
                else
                {
                    gameObject.SetActive(false);
                    TeachType = TeachTypeEnum.Null;
                }
                break;
            case TeachTypeEnum.Violent:
                DataManager.Self.SaveIsTeachViolent = true;
                //CurStage判断
                if (CurStageI >= 0 && !ViolentTeachStages[CurStageI].IsHandHideLastTeach)
                {
                    SetHideLastTeach(ViolentTeachStages);
                }
                CurStageI++;
                if (CurStageI < ViolentTeachStages.Length)
                {
                    SetShowCurTeach(ViolentTeachStages);
                }
                else
                {
                    gameObject.SetActive(false);
                    TeachType = TeachTypeEnum.Null;
                }
                break;
        }
    }

    /// <summary>
    /// Restores the current stage early, only when stageI is the stage on screen and the panel is
    /// active. Only SelectCapter and Game stages are handled; other types do nothing.
    /// </summary>
    public void SetHandHideLastTeach(TeachTypeEnum theTeachType, int stageI) {
        if (CheckRepeat(theTeachType))
        {
            return;
        }
        if (stageI != CurStageI || !gameObject.activeSelf) {
            return;
        }
        switch (TeachType) {
            case TeachTypeEnum.SelectCapter:
                SetHideLastTeach(SelectCapterTeachStages);
                break;
            case TeachTypeEnum.Game:
                SetHideLastTeach(GameTeachStages);
                break;
        }
    }

    /// <summary>
    /// Each moved transform returns to its original parent at unit scale, placed just after
    /// OriginalTopTF, or first among its siblings when none is set.
    /// </summary>
    private void SetHideLastTeach(TeachStageClass[] teachStages) {
        for (int i = 0; i < teachStages[CurStageI].TeachMoves.Length; i++) {
            teachStages[CurStageI].TeachMoves[i].TeachTF.SetParent(teachStages[CurStageI].TeachMoves[i].OriginalParentTF);
            teachStages[CurStageI].TeachMoves[i].TeachTF.localScale = Vector3.one;
            if (teachStages[CurStageI].TeachMoves[i].OriginalTopTF) {
                teachStages[CurStageI].TeachMoves[i].TeachTF.SetSiblingIndex(teachStages[CurStageI].TeachMoves[i].OriginalTopTF.GetSiblingIndex() + 1);
            } else {
                teachStages[CurStageI].TeachMoves[i].TeachTF.SetSiblingIndex(0);
            }

            if(teachStages[CurStageI].IsHandHideLastTeach)
            {
                // For a stage flagged IsHandHideLastTeach, restoring it also closes the panel.
                // That runs OnDisable and restores the time scale.
                gameObject.SetActive(false);
            }
        }
    }

    private void SetShowCurTeach(TeachStageClass[] teachStages) {
        for (int i = 0; i < teachStages[CurStageI].TeachMoves.Length; i++) {
            // Moving each target under ThisTF draws it within the panel, with its order among the
            // panel's children set by TargetTopTF.
            teachStages[CurStageI].TeachMoves[i].TeachTF.SetParent(ThisTF);
            if (i == 0)
            {
                // The hand sits on the first target's world position.
                HandParentTF.position = teachStages[CurStageI].TeachMoves[i].TeachTF.position;
                HandParentTF.gameObject.SetActive(true);
            }            
            if (teachStages[CurStageI].TeachMoves[i].TargetTopTF) {
                teachStages[CurStageI].TeachMoves[i].TeachTF.SetSiblingIndex(teachStages[CurStageI].TeachMoves[i].TargetTopTF.GetSiblingIndex() + 1);
            } else {
                teachStages[CurStageI].TeachMoves[i].TeachTF.SetSiblingIndex(0);
            }
        }

        ExplainText.text = teachStages[CurStageI].ExplainString;
        switch (teachStages[CurStageI].ExplainPositionType) {
            case ExplainPositionEnum.Top:
                ExplainTF.localPosition = new Vector3(0, 150, 0);
                break;
            case ExplainPositionEnum.Middle:
                ExplainTF.localPosition = new Vector3(0, -50, 0);
                break;
            case ExplainPositionEnum.Bottom:
                ExplainTF.localPosition = new Vector3(0, -190, 0);
                break;
        }

        switch (teachStages[CurStageI].HandEffectType) {
            case HandEffectEnum.Click:
                // Click puts back the hand offset and full scale, which a Drag stage or its
                // position tween may have changed, and pulses the hand with the scale tween.
                HandTF.localPosition = new Vector3(20, -53, 0);
                HandParentTF.localScale = Vector3.one;
                HandTweenScale.enabled = true;
                HandTweenPosition.enabled = false;
                break;
            case HandEffectEnum.Drag:
                // The drag hand is scaled down here; Click sets it back to full size.
                HandParentTF.localScale = new Vector3(0.65f, 0.65f, 1);
                HandTweenScale.enabled = false;
                HandTweenPosition.enabled = true;                
                break;
            default:
                break;
        }
    }
}
