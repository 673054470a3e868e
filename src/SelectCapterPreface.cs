/*
 * Plays the current main chapter's preface as a series of title lines. Update steps a stage
 * counter to fade each line in, hold it, and fade it out. The background fades out together with
 * the last line. The panel then requests the SelectCapter tutorial step (plus the Bag step from
 * chapter 1 on), shows the gift highlight and disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectCapterPreface : MonoBehaviour {
    public Text TitleText;
    public Image BgImage;
    public GameObject GiftStarLightObj;
    public TitleClass[] Titles;

    private int TitleStageI;
    private int StageI;//0文字出现 1文字停留 2文字消失 3下一标题出现
    private float DelayTime;
    private float TempTime;
    private Color TitleColor;
    private Color BgColor;

    private Color TempTitleColor;
    private Color TempBgColor;

    [System.Serializable]
    public class TitleClass {
        [TextArea(1,1)]
        public string[] TitleStrings;
    }

    /// <summary>
    /// Keeps the authored colours so each enable restarts fully opaque.
    /// </summary>
    private void Awake() {
        TitleColor = TitleText.color;
        BgColor = BgImage.color;
    }

    private void OnEnable() {
        GiftStarLightObj.SetActive(false);
        TitleStageI = 0;
        // Titles needs an entry for every main chapter index the save can reach.
        TitleText.text = Titles[DataManager.Self.SaveMainCapterI].TitleStrings[TitleStageI];
        TitleText.color = TitleColor;
        BgImage.color = BgColor;
        TempTitleColor = TitleColor;
        TempBgColor = BgColor;
        StageI = 0;
        // The first line skips the fade-in, so stage 1 holds it for these 3 seconds. Later lines
        // reuse the 1.5 set for the fade-out, so they fade in over 1.5 seconds and then hold for
        // 1.5 seconds.
        DelayTime = 3;
        TempTime = 0;
    }

    private void Start() {
    }

    private void Update() {        
        //0文字出现 1文字停留 2文字消失 3下一标题出现
        if (StageI == 0) {
            if (TitleStageI == 0) {
                StageI++;
            } else {
                TempTime += DataManager.DeltaTime;
                float theAlpha = Mathf.Lerp(0, 1, TempTime / DelayTime);
                TempTitleColor.a = theAlpha;
                TitleText.color = TempTitleColor;
                if (TempTime >= DelayTime)
                {
                    StageI++;
                    DelayTime = 1.5f;
                }
            }
        } else if (StageI == 1) {
            DelayTime -= DataManager.DeltaTime;
            if (DelayTime <= 0)
            {
                StageI++;
                DelayTime = 1.5f;
                TempTime = 0;
            }
        } else if (StageI == 2) {
            TempTime += DataManager.DeltaTime;
            // Alpha runs from 1 to 0 over DelayTime, so at TempTime 0.75 of 1.5 it is 0.5.
            float theAlpha = Mathf.Lerp(1, 0, TempTime / DelayTime);
            TempTitleColor.a = theAlpha;
            TitleText.color = TempTitleColor;
            // Only the last line takes the background alpha down with it.
            if(TitleStageI == Titles[DataManager.Self.SaveMainCapterI].TitleStrings.Length - 1)
            {
                TempBgColor.a = theAlpha;
                BgImage.color = TempBgColor;
            }
            if(TempTime >= DelayTime)
            {
                StageI++;
                TitleStageI++;
                if(TitleStageI >= Titles[DataManager.Self.SaveMainCapterI].TitleStrings.Length)
                {
                    UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.SelectCapter);
                    if (DataManager.Self.SaveMainCapterI >= 1)
                    {
                        UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Bag);
                    }
                    GiftStarLightObj.SetActive(true);
                    gameObject.SetActive(false);
                }
                else
                {
                    StageI = 0;
                    TitleText.text = Titles[DataManager.Self.SaveMainCapterI].TitleStrings[TitleStageI];
                    TempTime = 0;
                }
            }
        }
    }
}
