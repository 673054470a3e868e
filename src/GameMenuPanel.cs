/*
 * Runs the in-game pause menu. Enabling the panel pauses the game through UIManager and calls
 * Payment's pause-ad hook, and disabling it unpauses, so each button that closes the menu relies
 * on that deactivation to resume play. The audio buttons flip flags held in DataManager and set
 * the matching volume to 0 or 1, and Update mirrors those flags into the on/off icons. Restart and
 * give-up both hide the current chapter, mark the game over and reset ObjectBuffer before leaving.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameMenuPanel : MonoBehaviour
{
	//返回游戏按钮
	public Button ReturnGameBtn;
	//放弃游戏
	public Button GiveupBtn;
	//重新开始游戏按钮
	public Button RestartBtn;
	//背景音乐按钮
	public Button BgAudioBtn;
	//音效按钮
	public Button EffectAudioBtn;
	//背景音乐开关物体
	public GameObject BgAudioToOnObj;
	public GameObject BgAudioToOffObj;
	//音效开关物体
	public GameObject EffectAudioToOnObj;
	public GameObject EffectAudioToOffObj;
	//是否开启背景音乐
	private bool IsBgAudio = true;
	//是否开启音效
	private bool IsEffectAudio = true;
	//重新开始按钮监听点击
	private void SetRestart() {
		// Deactivating this panel before SetStartChapter fires OnDisable, which lifts the pause
		// before the new chapter starts.
		DataManager.CurChapterManagerScript.gameObject.SetActive(false);
		ObjectBuffer.Self.SetInitialise();
		DataManager.Self.IsGameOver = true;
		this.gameObject.SetActive(false);
		UIManager.Self.GamePanelObj.SetActive(false);
		AllChapterManager.Self.SetStartChapter();
	}
	//背景音乐监听点击
	private void SetBgAudio() {
		// Toggle: off sets volume 0, on restores full volume 1; the icons follow on the next
		// Update.
		if (DataManager.Self.IsBgAS) {
			DataManager.Self.IsBgAS = false;
			DataManager.Self.SetBgASVolume(0);
		} else {
			DataManager.Self.IsBgAS = true;
			DataManager.Self.SetBgASVolume(1);
		}
	}
	//背景音效监听点击
	private void SetEffectAudio() {
		if (DataManager.Self.IsEffectAS) {
			DataManager.Self.IsEffectAS = false;
			DataManager.Self.SetEffectASVolume(0);
		} else {
			DataManager.Self.IsEffectAS = true;
			DataManager.Self.SetEffectASVolume(1);
		}
	}
	//放弃游戏
	private void SetGiveUpGame() {
		DataManager.CurChapterManagerScript.gameObject.SetActive(false);
		DataManager.Self.IsGameOver = true;
		ObjectBuffer.Self.SetInitialise();
		UIManager.Self.GamePanelObj.SetActive(false);
		UIManager.Self.LoadPanelScript.gameObject.SetActive(true);
		// The panel stays active here on purpose; deactivating it would stop the coroutine it is
		// about to start.
		StartCoroutine(LoadSelectCapterScene());
	}

	IEnumerator LoadSelectCapterScene () {
		Coroutine LoadCoroutine = StartCoroutine(UIManager.Self.LoadPanelScript.LoadScene ("SelectCapter"));
		// Waits for the nested load coroutine; the panel is hidden only after loading ends,
		// because hiding it earlier stops its coroutines.
		yield return LoadCoroutine;
		this.gameObject.SetActive(false);
		UIManager.Self.SelectCapterPanelScript.gameObject.SetActive(true);
	}
	//返回游戏按钮监听点击
	private void SetReturnGame() {
		// Deactivation alone resumes play through OnDisable.
		this.gameObject.SetActive(false);
	}
	//启动时生效
	void OnEnable() {
		UIManager.Self.SetGamePause(true);
		Payment.Self.SetPauseAD();
	}
	// Use this for initialization
	void Start () {
		ReturnGameBtn.onClick.AddListener(SetReturnGame);
		GiveupBtn.onClick.AddListener(SetGiveUpGame);
		RestartBtn.onClick.AddListener(SetRestart);
		BgAudioBtn.onClick.AddListener(SetBgAudio);
		EffectAudioBtn.onClick.AddListener(SetEffectAudio);
	}
	// Update is called once per frame
	void Update () {
		if (IsBgAudio != DataManager.Self.IsBgAS) {
			IsBgAudio = DataManager.Self.IsBgAS;
			// While music is on, the "to off" icon is shown, so the icon offers the opposite of
			// the current state.
			if (IsBgAudio) {
				BgAudioToOnObj.SetActive(false);
				BgAudioToOffObj.SetActive(true);
			} else {
				BgAudioToOnObj.SetActive(true);
				BgAudioToOffObj.SetActive(false);
			}
		}
		if (IsEffectAudio != DataManager.Self.IsEffectAS) {
			IsEffectAudio = DataManager.Self.IsEffectAS;
			if (IsEffectAudio) {
				EffectAudioToOnObj.SetActive(false);
				EffectAudioToOffObj.SetActive(true);
			} else {
				EffectAudioToOnObj.SetActive(true);
				EffectAudioToOffObj.SetActive(false);
			}
		}
	}
	//禁用时生效
	void OnDisable() {
		UIManager.Self.SetGamePause(false);
	}
}
