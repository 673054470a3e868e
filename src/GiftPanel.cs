using UnityEngine;
using UnityEngine.UI;

public class GiftPanel : MonoBehaviour
{
    //不输入兑换码来补充资源的数量 //Without entering the redemption code to supplement the amount of resources
    private const int GIFT_COIN_NUMBER = 3000;
    private const int GIFT_SHIELD_NUMBER = 2;

    #region 按钮

    //输入兑换码 //Enter the redemption code
    public Button RedeemCodeBtn;
    //领取补充 //Supplement
    public Button RedeemGiftBtn;
    //返回主菜单按钮 //Return to the main menu button
    public Button ReturnBtn;

    #endregion

    // Use this for initialization
    void Start()
    {
        //有兑换码
        RedeemCodeBtn.onClick.AddListener(SetRedeemCode);
        //没兑换码
        RedeemGiftBtn.onClick.AddListener(SetRedeemGift);
        //返回
        ReturnBtn.onClick.AddListener(SetReturn);
    }

    /// <summary>
    /// 输入兑换码
    /// </summary>
    private void SetRedeemCode()
    {
        //获取该关卡的兑换码 //To obtain the level of the redemption code
        Payment.Self.SetGiftKey(14);
    }

    //没有兑换码来免费补充资源
    private void SetRedeemGift()
    {
        // The callback PayGift grants the items; nothing is given unless the payment result
        // reports IsPay.
        Payment.Self.SetRedeemGift(14, PayGift, 0);
    }

    private void SetReturn()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 获得补充包内容
    /// </summary>
    public void PayGift(PayFunctionParameterClass payFunctionParameter)
    {
        if (payFunctionParameter.IsPay)
        {
            DataManager.Self.SaveCoin += GIFT_COIN_NUMBER;
            DataManager.Self.SaveShieldNum += GIFT_SHIELD_NUMBER;
            // Saved at once so the granted coins and shields persist even if the game closes next.
            DataManager.Self.SetSaveData();
            this.gameObject.SetActive(false);
        }
    }
}
