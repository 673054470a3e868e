/*
 * Game-side bridge to the payment and ad SDKs, which persists across scene loads and is reached
 * through Self. A purchase or gift exchange stores its callback in PayFunctionDelegate and its
 * function id in TargetPayFunctionParameter. On Android the SDK then reports back through
 * handleResult, which invokes that stored callback with IsPay set. On other platforms SetBuy calls
 * it back at once as paid. There is only one pending slot, so a new request overwrites the
 * previous one. The remaining methods are Android-only wrappers for ads, links, sharing and exit.
 */
using UnityEngine;

public class PayFunctionParameterClass{

	/// <summary>
	/// The game's function id from SetBuy or SetRedeemGift, which is separate from the SDK charge
	/// index.
	/// </summary>
	public int Index;

	/// <summary>
	/// 是否付费 
	/// </summary>
	public bool IsPay;

}

public class Payment : MonoBehaviour {

	public delegate void FunctionDelegate(PayFunctionParameterClass payFunctionParameterClass);

	/// <summary>
	/// Set in Awake, so it points to whichever instance woke most recently.
	/// </summary>
	public static Payment Self;

	public FunctionDelegate PayFunctionDelegate;

	/// <summary>
	/// A single instance is reused for every request, so each new request overwrites its Index and
	/// IsPay.
	/// </summary>
	private PayFunctionParameterClass TargetPayFunctionParameter=new PayFunctionParameterClass();

	void Awake () {
		Self=this;
		DontDestroyOnLoad(gameObject);

		if (Application.platform==RuntimePlatform.Android)
        {
			PaymentSDK.getInstance.initPaymentSDK();

	    	// The handler name here is "JavaInterface", so handleResult is meant to live on a
	    	// GameObject with that name.
	    	PaymentSDK.getInstance.setHandleName("JavaInterface");
		}
	}

	void Start () {
		if (Application.platform==RuntimePlatform.Android)
        {
		// Runs in Start, after Awake has initialized the SDK. If the SDK says music is off, both
		// background and effect audio are disabled and their volume set to 0.
		if(!PaymentSDK.getInstance.isMusic () )
		{
			DataManager.Self.IsBgAS=false;
			DataManager.Self.SetBgASVolume(0);

			DataManager.Self.IsEffectAS=false;
			DataManager.Self.SetEffectASVolume(0);

		}
			}
	}

	/// <summary>
	/// 安卓回调
	/// </summary>
	/// <param name="result">Result.</param>
	public void handleResult(string result) {
		// Fields are resultCode,functionId. For "1,14" the gift panel's PayGift is called with
		// IsPay true and data is saved. For "2,5" the last stored delegate gets IsPay false. Apart
		// from id 14, a delegate must already have been stored by SetBuy or SetRedeemGift.
		string[] results = result.Split(',');
		
		string resultCode = results [0];
		string FunctionI = results[1];
		
		//付费成功是1 否则是2
		if (resultCode == "1") {
			//buy mini game
			if(FunctionI=="14")
			{
				// Id 14 always routes to the gift panel, whatever delegate was stored before.
				PayFunctionDelegate=UIManager.Self.GiftPlaneObj.GetComponent<GiftPanel>().PayGift;
			}
			
			TargetPayFunctionParameter.IsPay=true;
			PayFunctionDelegate(TargetPayFunctionParameter);
			
			// Saving happens only on a successful charge.
			DataManager.Self.SetSaveData();
		} else {
			
			TargetPayFunctionParameter.IsPay=false;
			PayFunctionDelegate(TargetPayFunctionParameter);
		}
	}
    /// <summary>
    /// 充值
    /// </summary>
    /// <param name="functionDelegate"></param>
    public void SetBuy(int index, FunctionDelegate functionDelegate, int functionI)
    {
        // The delegate and id are stored before the charge starts so that handleResult can find
        // them when the SDK answers.
        PayFunctionDelegate = functionDelegate;
		TargetPayFunctionParameter.Index=functionI;
		
        if (Application.platform == RuntimePlatform.Android)
        {
			PaymentSDK.getInstance.doCharge (index);
        }
        else
        {
			// Off Android there is no SDK call, and the purchase succeeds at once.
			TargetPayFunctionParameter.IsPay=true;
            PayFunctionDelegate(TargetPayFunctionParameter);
        }
    }

    /// <summary>
    ///点击兑换
    /// </summary>
    public void SetRedeemGift(int index,FunctionDelegate functionDelegate, int functionI)
    {
        // Off Android, or with no gift, nothing is stored and no callback ever fires. The && also
        // keeps haveGift from being called off Android.
        if (Application.platform == RuntimePlatform.Android && PaymentSDK.getInstance.haveGift())
        {
			PayFunctionDelegate = functionDelegate;
			TargetPayFunctionParameter.Index=functionI;
			PaymentSDK.getInstance.startExchangeGift (index);
        }
    }
    
    /// <summary>
    /// 点击礼物界面的兑换免费key
    /// </summary>
    public void SetGiftKey(int index)
    {
        // No callback is stored here, so a result arriving at handleResult goes to whatever
        // delegate was stored last.
        if (Application.platform == RuntimePlatform.Android && PaymentSDK.getInstance.haveGift())
        {
			PaymentSDK.getInstance.startGetFreeKey (index);
		}
	}
	
	 /// <summary>
	/// 退出游戏时候
	/// </summary>
	public void SetExitGame()
	{
		// Data is saved and then reloaded before the SDK's exit flow starts.
		DataManager.Self.SetSaveData();
		DataManager.Self.GetSaveData();
		
		if (Application.platform == RuntimePlatform.Android)
		{
			PaymentSDK.getInstance.exitGame();
		}
	}
	
	public string GetAbout()
	{
		string str = string.Empty;
		
		#region 他人
		// Reads the about text from the Java class's static getaboutstr and returns it. This
		// method has no platform check.
		using (AndroidJavaClass javaClass = new AndroidJavaClass( "com.joymeng.PaymentSdkV2.PaymentJoy" ))
		{
			using (AndroidJavaClass jc = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ))
			{
				using (AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>( "currentActivity" ))
				{
					//默认写上  后台联系的文字
					str=javaClass.CallStatic<string>( "getaboutstr");
				}
			}
		}
		#endregion
		
		return str;
	}
	
	/// <summary>
    /// 是否有更多游戏
    /// </summary>
    /// <returns></returns>
    public bool GetIsMoreGame()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return PaymentSDK.getInstance.haveMoreGame();
        }
        // Off Android there are never more games.
        return false;
    }

    /// <summary>
    /// 设置更多游戏
    /// </summary>
    public void SetMoreGame()
    {
        if (Application.platform == RuntimePlatform.Android && GetIsMoreGame())
        {
			// Goes through the ad wrapper's "moregame" link, not PaymentSDK.startMoreGame.
			Adunion4Unity.Instance.linkTo("moregame");
		}
	}
	
	public void SetShare()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			 //测试使用的 主要进行把png 放到手机盘上的路径
           Application.CaptureScreenshot("Screenshot.png");

		    // The image path passed is persistentDataPath joined with the screenshot file name.
		    PaymentSDK.getInstance.startShare(
		                                  "GameShare",
		                                  "Zombie Craze is Good Game",
		                                   Application.persistentDataPath + "/" + "Screenshot.png" );
		}
	}
	
	public void SetScore()
	{
		if (Application.platform == RuntimePlatform.Android)
        {
			Adunion4Unity.Instance.linkTo("gamescore");
		}
	}
	
	/// <summary>
	/// 游戏进来 展示广告
	/// </summary>
	public void SetStartAD()
	{
		if (Application.platform == RuntimePlatform.Android)
        {
			Adunion4Unity.Instance.showInterstitialAd("gamestart");
		}
	}
	
	/// <summary>
	/// 暂停游戏调用广告
	/// </summary>
	public void SetPauseAD()
	{
		if (Application.platform == RuntimePlatform.Android)
        {
			Adunion4Unity.Instance.showInterstitialAd("gamepause");
		}
	}
	
	/// <summary>
	/// 礼物面板调用广告
	/// </summary>
	public void SetGiftAD()
	{
		if (Application.platform == RuntimePlatform.Android)
        {
			Adunion4Unity.Instance.showInterstitialAd("gamegift");
		}
	}
	
	public void SetShowBannerAD()
	{
		if (Application.platform == RuntimePlatform.Android)
        {
			// Uses the same banner argument, 7, as the demo screen.
			Adunion4Unity.Instance.showBannerAd(7);
		}
	}
	
	public void SetCloseBannerAD()
	{
		if (Application.platform == RuntimePlatform.Android)
        {
			Adunion4Unity.Instance.closeBannerAd();
		}
	} 
}
