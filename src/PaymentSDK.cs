using UnityEngine;

/// <summary>
/// Lazily created singleton wrapping the Java payment class.
/// </summary>
public class PaymentSDK {

	/// <summary>
	/// Stays null until initPaymentSDK runs. Every other member dereferences it, so init must come
	/// first.
	/// </summary>
	private AndroidJavaClass mJavaClass = null;

	private bool isCreated = false;

	//构造
	private PaymentSDK() {
	}

	private static PaymentSDK mInstance = null;
	/// <summary>
	/// Creation is unlocked, so access is meant for the main thread.
	/// </summary>
	public static PaymentSDK getInstance{

		get{
			if (mInstance == null) {
				mInstance = new PaymentSDK();
			}
			return mInstance;
		}
	}

	/// <summary>
	/// 初始化 PaymentSDK
	/// </summary>
	public void initPaymentSDK () {

		// Repeat calls only log, so onCreate runs once for this instance.
		if (isCreated) {
			Debug.Log("already created");
		}else {
			isCreated = true;

			mJavaClass = new AndroidJavaClass("com.joymeng.PaymentSdkV2.PaymentJoy");
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				// The using blocks release the local references to the player class and activity
				// after each call.
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					mJavaClass.CallStatic("onCreate", jo);
				}
			}
		}
	}

	/// <summary>
	/// 计费接口
	/// </summary>
	public void doCharge (int chargeIndex) {
		mJavaClass.CallStatic ("doCharge", chargeIndex);
	}

	/// <summary>
	/// 查询
	/// </summary>
	/// <returns>The result.</returns>
	public int getResult (int chargeIndex) {
		return mJavaClass.CallStatic<int> ("getResult", chargeIndex); 
	}

	/// <summary>
	/// 退出
	/// </summary>
	public void exitGame() {
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				mJavaClass.CallStatic ("exitGame", jo); 
			}
		}
	}

	/// <summary>
	/// 是否有其它游戏
	/// </summary>
	/// <returns><c>true</c> if this instance have more game; otherwise, <c>false</c>.</returns>
	public bool haveMoreGame() {
		return mJavaClass.CallStatic<bool> ("haveMoreGame"); 
	}

	/// <summary>
	/// 是否有免费key
	/// </summary>
	/// <returns><c>true</c> if this instance have gift; otherwise, <c>false</c>.</returns>
	public bool haveGift() {
		return mJavaClass.CallStatic<bool> ("haveGift"); 
	}

	public void pause () {
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				mJavaClass.CallStatic ("pause", jo);
			} 
		} 
	}

	/// <summary>
	/// 跳转到推广免费游戏 界面（游戏可封装到cps中）
	/// </summary>
	public void startMoreGame()
	{
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				mJavaClass.CallStatic ("startMoreGame", jo); 
			}
		}
	}

	/// <summary>
	/// 是否开启游戏音乐
	/// </summary>
	/// <returns><c>true</c> if this instance is music; otherwise, <c>false</c>.</returns>
	public bool isMusic () {
		// The Java method name "isMusicon" differs from the C# name.
		return mJavaClass.CallStatic<bool> ("isMusicon"); 
	}

	/// <summary>
	/// 设置handle game Object 名字
	/// </summary>
	/// <param name="name">Name.</param>
	public void setHandleName(string name) {
		mJavaClass.CallStatic ("setHandleName", name); 
	}

	/// <summary>
	/// 内置分享
	/// </summary>
	/// <param name="title">Title.</param>
	/// <param name="content">Content.</param>
	public void startShare(string title , string content , string imgPath) {

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				// The Java method takes five arguments, and the last one is always passed as null
				// here.
				mJavaClass.CallStatic("startShare", jo, title, content, imgPath, null); 
			}
		}
	}

	/// <summary>
	/// 兑换码接口
	/// </summary>
	/// <param name="chargeIndex">Charge index.</param>
	public void startExchangeGift(int chargeIndex) {
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{

				mJavaClass.CallStatic("startExchangeGift", jo, chargeIndex);
			}
		}
	}

	/// <summary>
	/// 免费获取兑换码的接口
	/// </summary>
	/// <param name="chargeIndex">Charge index.</param>
	public void startGetFreeKey(int chargeIndex) {

		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				mJavaClass.CallStatic("startGetFreeKey", jo, chargeIndex);
			}
		}
	}
}
