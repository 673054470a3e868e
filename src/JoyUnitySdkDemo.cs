/*
 * Test screen that starts the payment SDK, draws buttons for every payment, gift, share and ad
 * call, and shows what the SDK reports back. Awake must run first: it initializes the SDK, names
 * the handler GameObject and reads the music flag once. OnGUI runs every frame, and each button
 * calls its wrapper only on the frame it is clicked. handleResult turns the SDK's comma-separated
 * callback into resultStr, which the next OnGUI pass displays.
 */
using UnityEngine;

public class JoyUnitySdkDemo : MonoBehaviour {

	private bool isMusic = true;

	// Use this for initialization
	private void Awake () {
		// 初始化SDK , 并设置handle GameObjectName
		PaymentSDK.getInstance.initPaymentSDK ();
		// The SDK is given "Main Camera" as its handler object name, so this component's
		// handleResult is meant to sit on that object.
		PaymentSDK.getInstance.setHandleName ("Main Camera");

		// 游戏音效判断
		isMusic = PaymentSDK.getInstance.isMusic ();
	}

	private void Start () {

	}

	/// <summary>
	/// Forwards a pause to the SDK with the current activity; nothing shown here calls it.
	/// </summary>
	private void Pause() {
		PaymentSDK.getInstance.pause();
	}

	/// <summary>
	/// Stays empty until the first handleResult, and is redrawn on every OnGUI pass.
	/// </summary>
	private string resultStr = string.Empty;
	// Update is called once per frame
	void Update () {
		//back加home键退出程序
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home)){
			// Either key tears down the ad wrapper before quitting, so both steps run on the same
			// key press.
			Adunion4Unity.Instance.destroy();
			Application.Quit();
		}
	}

	private void OnGUI(){
		GUILayout.BeginHorizontal();
		// Each paired row gives every button half the screen width, so on a 1080-pixel-wide screen
		// each is 540 wide and the two fill the row.
		if (GUILayout.Button ("do ChargeIndex 1", GUILayout.Height(80), GUILayout.Width(Screen.width/2))) {
			PaymentSDK.getInstance.doCharge(1);
		}

		if (GUILayout.Button ("do ChargeIndex 2", GUILayout.Height(80), GUILayout.Width(Screen.width/2))) {
			PaymentSDK.getInstance.doCharge(2);
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button ("start moregame", GUILayout.Height(80), GUILayout.Width(Screen.width/2))) {
			// The more-games screen opens only when the SDK reports that it has one; otherwise the
			// click does nothing.
			if(PaymentSDK.getInstance.haveMoreGame()){
				PaymentSDK.getInstance.startMoreGame();
			}
		}
		if (GUILayout.Button ("start share", GUILayout.Height(80), GUILayout.Width(Screen.width/2))) {
			PaymentSDK.getInstance.startShare("this your title", "this is your content",string.Empty);
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button ("gift ExchangeGift", GUILayout.Height(80), GUILayout.Width(Screen.width/2))) {
			if(PaymentSDK.getInstance.haveGift()){
				// Both gift buttons check haveGift first; the exchange uses index 3 and the free
				// key uses index 4.
				PaymentSDK.getInstance.startExchangeGift(3);
			}
		}
		if (GUILayout.Button ("gift GetFreeKey", GUILayout.Height(80), GUILayout.Width(Screen.width/2))) {
			if(PaymentSDK.getInstance.haveGift()){
				PaymentSDK.getInstance.startGetFreeKey(4);
			}
		}
		GUILayout.EndHorizontal();

		if (GUILayout.Button ("exit game", GUILayout.Height(80), GUILayout.Width(Screen.width))) {
			PaymentSDK.getInstance.exitGame();
		}

		// This value is read once in Awake, so a change on the SDK side shows only after a
		// restart.
		GUILayout.Label ("isMusic : " + isMusic);

		GUILayout.Label ("result : " + resultStr);

		//插屏广告
		GUILayout.Label ("Interstitial Ad", GUILayout.Height(30));
		GUILayout.BeginHorizontal();
		if (GUILayout.Button ("Show 'gamestart' Ad", GUILayout.Height(80), GUILayout.Width(Screen.width/2))) {
			// Interstitial placements are picked by string key, and Payment uses the same keys.
			Adunion4Unity.Instance.showInterstitialAd("gamestart");
		}

		if (GUILayout.Button ("Show 'gamepause' Ad", GUILayout.Height(80), GUILayout.Width(Screen.width/2))) {
			Adunion4Unity.Instance.showInterstitialAd("gamepause");
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		if (GUILayout.Button ("Show game gift" , GUILayout.Height(80), GUILayout.Width(Screen.width/2))) {
			Adunion4Unity.Instance.showInterstitialAd("gamegift");
		}

		if (GUILayout.Button ("Show 'gameexit' Ad", GUILayout.Height(80), GUILayout.Width(Screen.width/2))) {
			Adunion4Unity.Instance.showInterstitialAd("gameexit");
		}
		GUILayout.EndHorizontal();

		//Banner 广告
		GUILayout.Label ("Banner Ad", GUILayout.Height(30));
		GUILayout.BeginHorizontal();
		if (GUILayout.Button ("Show Banner Ad", GUILayout.Height(80), GUILayout.Width(Screen.width/2))) {
			Adunion4Unity.Instance.showBannerAd(7);
		}

		if (GUILayout.Button ("Close Banner Ad", GUILayout.Height(80), GUILayout.Width(Screen.width/2))) {
			Adunion4Unity.Instance.closeBannerAd();
		}
		GUILayout.EndHorizontal();

		//链接到
		GUILayout.Label ("Link To", GUILayout.Height(30));
		GUILayout.BeginHorizontal();
		if (GUILayout.Button ("Link to 'moregame'", GUILayout.Height(80), GUILayout.Width(Screen.width/2))) {
			Adunion4Unity.Instance.linkTo("moregame");
		}

		if (GUILayout.Button ("Link to 'gamescore'", GUILayout.Height(80), GUILayout.Width(Screen.width/2))) {
			Adunion4Unity.Instance.linkTo("gamescore");
		}
		GUILayout.EndHorizontal();
	}

	public void handleResult(string result) {
		Debug.Log(result);
		// Expects at least three fields. For "1,2,ok" this shows resultCode 1, charge_index 2,
		// result ok. Any extra fields are ignored, and fewer than three throw
		// IndexOutOfRangeException.
		string[] results = result.Split(',');
		resultStr = "  resultCode:" + results[0] + "  charge_index:" + results[1] + "  result:" + results[2];
	}
}
