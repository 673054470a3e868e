/*
 * Shows one gun or beat arm chosen by ShowI, with level stars, attribute bars and upgrade prices.
 * It upgrades the item either with coins or through a Payment purchase that jumps it to level 5.
 * Awake works out, per attribute, the best value any weapon reaches at MaxLevel, so each bar shows
 * a fraction of that best. Which kind is shown follows BagPanel.Self.CurBagPanelTitleEnum. Every
 * level change is written to DataManager's saved level arrays, saved, and redrawn through
 * SetUiAttribute.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponUpPanel : MonoBehaviour {
    public GameObject GunBgObj;
    public Image GunImage;
    public Sprite[] GunSprits;
    public GameObject BeatArmBgObj;
    public Image BeatArmImage;
    public Sprite[] BeatArmSprits;
    public Image[] AttributeImages;
    public Player PlayerPrefabScript;
    public Button ReturnBtn;
    public Button UpgradeBtn;
    public Button MaxUpgradeBtn;
    public Transform StarParentTF;
    /// <summary>
    /// The upgrade and display code compare against a literal 5, so changing this value alone
    /// changes only the bar scaling.
    /// </summary>
    private int MaxLevel = 5;
    private GameObject[] StarObjs;
    public Text UpgradeText;
    public Text MaxUpgradeText;
    public int[] GunUpPrices;
    public int[] GunUpPriceUpWithLevels;
    public int[] GunMaxUpRmbs;
    public int[] BeatArmUpPrices;
    public int[] BeatArmUpPriceUpWithLevels;
    public int BeatArmMaxUpRmb;

    [System.NonSerialized]
    public int ShowI;
    private float[] MaxGunAttributes;
    private float[] MaxBeatArmAttributes;

    private void Awake() {
        MaxGunAttributes = new float[PlayerPrefabScript.PlayerFireScripts.Length];
        for (int i = 0; i < MaxGunAttributes.Length; i++) {
            PlayerFire TmpPlayerFire = PlayerPrefabScript.PlayerFireScripts[i];
            // Bar maxima: index 0 is attack, 1 is bullet count and 2 is critical multiple, each
            // the largest value among all guns at MaxLevel. Example: attack 10 with 2 per level
            // gives 20.
            if (TmpPlayerFire.Attack + MaxLevel * TmpPlayerFire.AttackUpWithLevel > MaxGunAttributes[0]) {
                MaxGunAttributes[0] = TmpPlayerFire.Attack + MaxLevel * TmpPlayerFire.AttackUpWithLevel;
            }
            if (TmpPlayerFire.MaxBulletNumber + MaxLevel * TmpPlayerFire.MaxBulletNumberUpWithLevel > MaxGunAttributes[1]) {
                MaxGunAttributes[1] = TmpPlayerFire.MaxBulletNumber + MaxLevel * TmpPlayerFire.MaxBulletNumberUpWithLevel;
            }
            if (TmpPlayerFire.CriticalMultiple + MaxLevel * TmpPlayerFire.CriticalMultipleUpWithLevel > MaxGunAttributes[2]) {
                MaxGunAttributes[2] = TmpPlayerFire.CriticalMultiple + MaxLevel * TmpPlayerFire.CriticalMultipleUpWithLevel;
            }
        }

        MaxBeatArmAttributes = new float[PlayerPrefabScript.BeatArms.Length];
        // The cooldown bar keeps the smallest cooldown instead, so it starts high at 100 and is
        // lowered by each arm's cooldown at MaxLevel.
        MaxBeatArmAttributes[1] = 100;
        for (int i = 0; i < MaxBeatArmAttributes.Length; i++) {
            if (PlayerPrefabScript.BeatArms[i].Attack + MaxLevel * PlayerPrefabScript.BeatArms[i].AttackUpWithLevel > MaxBeatArmAttributes[0]) {
                MaxBeatArmAttributes[0] = PlayerPrefabScript.BeatArms[i].Attack + MaxLevel * PlayerPrefabScript.BeatArms[i].AttackUpWithLevel;
            }
            if (PlayerPrefabScript.BeatArms[i].AttackCD - MaxLevel * PlayerPrefabScript.BeatArms[i].AttackCDDownWithLevel < MaxBeatArmAttributes[1]) {
                MaxBeatArmAttributes[1] = PlayerPrefabScript.BeatArms[i].AttackCD - MaxLevel * PlayerPrefabScript.BeatArms[i].AttackCDDownWithLevel;
            }
            // Force does not grow with level, so its maximum is the largest base force.
            if (PlayerPrefabScript.BeatArms[i].Force > MaxBeatArmAttributes[2]) {
                MaxBeatArmAttributes[2] = PlayerPrefabScript.BeatArms[i].Force;
            }
        }

        // Star objects are the children of StarParentTF in order; star i shows when the level is
        // above i.
        StarObjs = new GameObject[StarParentTF.childCount];
        for (int i = 0; i < StarObjs.Length; i++) {
            StarObjs[i] = StarParentTF.GetChild(i).gameObject;
        }

        ReturnBtn.onClick.AddListener(SetReturn);
        UpgradeBtn.onClick.AddListener(SetUpgrade);
        MaxUpgradeBtn.onClick.AddListener(SetMaxUpgrade);
    }
    private void OnEnable() {
        // Refreshes on every open, so the panel reflects levels changed while it was hidden.
        SetUiAttribute();
    }

    private void Start() {

    }

    private void SetReturn() {
        gameObject.SetActive(false);
        // Closing hides the panel, then asks TeachPanel for the next Bag tutorial step and calls
        // BagPanel's SetStartTeachBag1.
        UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Bag);
        UIManager.Self.BagPanelScript.SetStartTeachBag1();
    }
    private void SetUpgrade() {
        switch (BagPanel.Self.CurBagPanelTitleEnum) {
            case BagPanelTitleEnum.Gun:
            // At the top level already: nothing is charged, saved or redrawn.
            if (DataManager.Self.SaveGunLevels[ShowI] >= 5) {
                return;
            }
            // The price grows with level as base + step * level. Example: base 100 and step 50 at
            // level 2 costs 200.
            if (DataManager.Self.SetUseCoin(GunUpPrices[ShowI] + GunUpPriceUpWithLevels[ShowI] * DataManager.Self.SaveGunLevels[ShowI])) {
                DataManager.Self.SaveGunLevels[ShowI]++;
            }
            else {
                // If coins are short, BagPanel is asked to cover the missing amount and the same
                // price is tried once more; the level rises only if that second charge succeeds.
                BagPanel.Self.SetAiPayBuyCoin(DataManager.Self.GetLackCoinNum(GunUpPrices[ShowI] + GunUpPriceUpWithLevels[ShowI] * DataManager.Self.SaveGunLevels[ShowI]));
                if (DataManager.Self.SetUseCoin(GunUpPrices[ShowI] + GunUpPriceUpWithLevels[ShowI] * DataManager.Self.SaveGunLevels[ShowI])) {
                    DataManager.Self.SaveGunLevels[ShowI]++;
                }
            }
            break;
            case BagPanelTitleEnum.BeatArm:
            if (DataManager.Self.SaveBeatArmLevels[ShowI] >= 5) {
                return;
            }
            if (DataManager.Self.SetUseCoin(BeatArmUpPrices[ShowI] + BeatArmUpPriceUpWithLevels[ShowI] * DataManager.Self.SaveBeatArmLevels[ShowI])) {
                DataManager.Self.SaveBeatArmLevels[ShowI]++;
            }
            else {
                BagPanel.Self.SetAiPayBuyCoin(DataManager.Self.GetLackCoinNum(BeatArmUpPrices[ShowI] + BeatArmUpPriceUpWithLevels[ShowI] * DataManager.Self.SaveBeatArmLevels[ShowI]));
                if (DataManager.Self.SetUseCoin(BeatArmUpPrices[ShowI] + BeatArmUpPriceUpWithLevels[ShowI] * DataManager.Self.SaveBeatArmLevels[ShowI])) {
                    DataManager.Self.SaveBeatArmLevels[ShowI]++;
                }
            }
            break;
        }
        SetUiAttribute();
        DataManager.Self.SetSaveData();

        UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Bag);
    }
    private void SetMaxUpgrade() {
        switch (BagPanel.Self.CurBagPanelTitleEnum) {
            case BagPanelTitleEnum.Gun:
            // Guns are grouped by ShowI in threes (0-2, 3-5, 6-8), and each group passes its own
            // first argument to SetBuy; every beat arm passes the same one. PayMaxUpgrade is the
            // callback.
            if (ShowI <= 2) {
                Payment.Self.SetBuy(5, PayMaxUpgrade, ShowI);
            }
            else if (ShowI <= 5) {
                Payment.Self.SetBuy(6, PayMaxUpgrade, ShowI);
            }
            else if (ShowI <= 8) {
                Payment.Self.SetBuy(7, PayMaxUpgrade, ShowI);
            }
            break;
            case BagPanelTitleEnum.BeatArm:
            Payment.Self.SetBuy(8, PayMaxUpgrade, ShowI);
            break;
        }
        SetUiAttribute();
        DataManager.Self.SetSaveData();
    }
    private void PayMaxUpgrade(PayFunctionParameterClass payFunctionParameter) {
        // Only a completed payment sets the level to 5; either way the panel is redrawn and the
        // data saved.
        if (payFunctionParameter.IsPay) {
            switch (BagPanel.Self.CurBagPanelTitleEnum) {
                case BagPanelTitleEnum.Gun:
                DataManager.Self.SaveGunLevels[ShowI] = 5;
                break;
                case BagPanelTitleEnum.BeatArm:
                DataManager.Self.SaveBeatArmLevels[ShowI] = 5;
                break;
            }
        }
        SetUiAttribute();
        DataManager.Self.SetSaveData();
    }
    private void SetUiAttribute() {
        int CurLevel = 0;
        switch (BagPanel.Self.CurBagPanelTitleEnum) {
            case BagPanelTitleEnum.Gun:
            CurLevel = DataManager.Self.SaveGunLevels[ShowI];
            GunImage.sprite = GunSprits[ShowI];
            GunBgObj.SetActive(true);
            BeatArmBgObj.SetActive(false);
            // Below level 5 both buttons show, with the next coin price and the max upgrade price;
            // at 5 both are hidden.
            if (CurLevel < 5) {
                UpgradeText.text = (GunUpPrices[ShowI] + GunUpPriceUpWithLevels[ShowI] * CurLevel).ToString();
                MaxUpgradeText.text = GunMaxUpRmbs[ShowI].ToString();
                UpgradeBtn.gameObject.SetActive(true);
                MaxUpgradeBtn.gameObject.SetActive(true);
            }
            else {
                UpgradeBtn.gameObject.SetActive(false);
                MaxUpgradeBtn.gameObject.SetActive(false);
            }
            PlayerFire TmpPlayerFire = PlayerPrefabScript.PlayerFireScripts[ShowI];
            // Each bar is the current value over the best value at MaxLevel from Awake, so the
            // strongest weapon at full level fills its bar.
            AttributeImages[0].fillAmount = (TmpPlayerFire.Attack + CurLevel * TmpPlayerFire.AttackUpWithLevel) / MaxGunAttributes[0];
            AttributeImages[1].fillAmount = (TmpPlayerFire.MaxBulletNumber + CurLevel * TmpPlayerFire.MaxBulletNumberUpWithLevel) / MaxGunAttributes[1];
            AttributeImages[2].fillAmount = (TmpPlayerFire.CriticalMultiple + CurLevel * TmpPlayerFire.CriticalMultipleUpWithLevel) / MaxGunAttributes[2];
            break;
            case BagPanelTitleEnum.BeatArm:
            CurLevel = DataManager.Self.SaveBeatArmLevels[ShowI];
            BeatArmImage.sprite = BeatArmSprits[ShowI];
            GunBgObj.SetActive(false);
            BeatArmBgObj.SetActive(true);
            if (CurLevel < 5) {
                UpgradeText.text = (BeatArmUpPrices[ShowI] + BeatArmUpPriceUpWithLevels[ShowI] * CurLevel).ToString();
                MaxUpgradeText.text = BeatArmMaxUpRmb.ToString();
                UpgradeBtn.gameObject.SetActive(true);
                MaxUpgradeBtn.gameObject.SetActive(true);
            }
            else {
                UpgradeBtn.gameObject.SetActive(false);
                MaxUpgradeBtn.gameObject.SetActive(false);
            }
            UpgradeText.text = (BeatArmUpPrices[ShowI] + BeatArmUpPriceUpWithLevels[ShowI] * CurLevel).ToString();
            AttributeImages[0].fillAmount = (PlayerPrefabScript.BeatArms[ShowI].Attack + CurLevel * PlayerPrefabScript.BeatArms[ShowI].AttackUpWithLevel) / MaxBeatArmAttributes[0];
            // The cooldown bar is inverted: the shortest cooldown over this arm's current one, so
            // shorter cooldowns fill more. Example: best 0.5 and current 1.0 gives half.
            AttributeImages[1].fillAmount = MaxBeatArmAttributes[1] / (PlayerPrefabScript.BeatArms[ShowI].AttackCD - CurLevel * PlayerPrefabScript.BeatArms[ShowI].AttackCDDownWithLevel);
            AttributeImages[2].fillAmount = PlayerPrefabScript.BeatArms[ShowI].Force / MaxBeatArmAttributes[2];
            break;
        }
        // Example: level 3 turns on the first three stars and hides the rest.
        for (int i = 0; i < StarObjs.Length; i++) {
            if (CurLevel > i) {
                StarObjs[i].SetActive(true);
            }
            else {
                StarObjs[i].SetActive(false);
            }
        }

        BagPanel.Self.SetUiStar();
    }
}
