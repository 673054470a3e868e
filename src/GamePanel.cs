/*
 * Drives the in-game HUD from state held by DataManager and Player. Update compares cached copies
 * (level, HP, experience, coins, gun, bullets, combo, rage, shields, win counter) with their
 * sources and redraws a widget only when a value changed. Button listeners wired in Start pass
 * actions to Player, DataManager and UIManager. Cooldowns are Image fill amounts: an action sets a
 * mask to 1, UpdateCheckAllMask drains it, and the handlers refuse while it is above 0. Other code
 * reaches the boss bar and hint popups through the static Self, and the hints hide themselves when
 * their timers, counted down by DataManager.DeltaTime, reach zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GamePanel : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake; the most recently awoken instance wins.
	/// </summary>
	public static GamePanel Self;
	//击退按钮
	public Button BeatBtn;
	//击退点击遮罩
	public Image BeatMaskImage;
	//背包按钮
	public Button BagBtn;
	//角色等级
	public Image[] PlayerLevelNumImages;
	public NumSpriteTypeEnum PlayerLevelNumSpriteType;
	/// <summary>
	/// This and the other private counters below are last-drawn values, compared each frame to skip
	/// redundant redraws.
	/// </summary>
	private int PlayerLevel;
	//角色血量
	public Image HPImage;
	private int HP;
	//角色经验
	public Image ExpImage;
	private int EXP;
	//金币数
	public Text CoinText;
	private int CoinNumber;
	//枪
	public Image GunImage;
	public Sprite[] GunSprites;
	/// <summary>
	/// Index shared by GunSprites and Player.Self.PlayerFireScripts, so both must cover every gun
	/// index the player can hold.
	/// </summary>
	private int GunI;
	//子弹数量
	public Text BulletNumberText;
	private int BulletNumber;
	//换弹按钮
	public Button ReloadBulletBtn;
	//连击图片
	public GameObject ComboKillObj;
	//连击数
	public Image[] ComboKillNumImages;
	public NumSpriteTypeEnum ComboKillNumSpriteType;
	public TweenScale ComboKillNumTweenScale;
	private int ComboKill;
	//暴怒
	public Image ViolentImage;
	private int Violent;
	//暴怒按钮
	public Button ViolentBtn;
	//护盾按钮
	public Button ShieldBtn;
	public Text ShieldText;
	public Image ShieldMaskImage;
	private int ShieldNum;
	//随机道具按钮
	public Button RandomPropBtn;
	public Image RandomPropMaskImage;
	//随机道具获取提示
	public Image PropHintImage;
	/// <summary>
	/// Seconds left before the prop hint hides; zero or below means it is idle.
	/// </summary>
	private float TempPropHintTime;
	public Sprite[] PropHintSprites;
	//菜单
	public Button MenuBtn;
	//遗传毒素Debuff
	public GameObject DeBuffPoisonObj;
	public Image DeBuffPoisonMaskImage;
	private bool IsDeBuffPoison;
	public GameObject DeBuffSpeedObj;
	public Image DeBuffSpeedMaskImage;
	private bool IsDeBuffSpeed;
	//玩家Buff
	//速度buff
	public GameObject BuffSpeedObj;
	public Image BuffSpeedMaskImage;
	private bool IsBuffSpeed;
	//致命一击
	public GameObject BuffAttackObj;
	public Image BuffAttackMaskImage;
	private bool IsBuffAttack;
	//圣者庇护
	public GameObject BuffShieldObj;
	public Image BuffShieldMaskImage;
	private bool IsBuffShield;
	//体验枪
	public GameObject TrialGunObj;
	public Image TrialGunMaskImage;
	private bool IsTrialGun;
	//Boss血条
	public GameObject BossHpObj;
	public RectTransform BossHpRedRTF;
	/// <summary>
	/// Full-health size of the boss bar, read in Start; ChangeBossHp scales only its width.
	/// </summary>
	private Vector2 BossHpRedMaxV2;
	//暴怒提示
	public GameObject PlayerViolentHintObj;
	private float TempPlayerViolentHintTime;
	//丧尸王暴怒提示
	public GameObject ZombieViolentHintObj;
	private float TempZombieViolentHintTime;
	//boss来袭提示
	public GameObject BossHintObj;
	private float TempBossHintTime;
	//表专属状态条
	public GameObject ProtegeHpObj;
	public GameObject WinHintObj;
	//当前通关条件数值父物体
	public RectTransform CurWinConditionNumParentRTF;
	/// <summary>
	/// Digit images collected from the parent's children in Awake, in child order.
	/// </summary>
	private Image[] CurWinConditionNumImages;
	//通关条件数值父物体
	public RectTransform WinConditionNumParentRTF;
	private Image[] WinConditionNumImages;
	//当前通关条件文字
	public Text WinConditionText;
	//斜线物体
	public GameObject SlashObj;
	/// <summary>
	/// Last value drawn in the current win-condition digits.
	/// </summary>
	private int ChapterTargetNum;
	//AddBtn
	public Button AddBtn;
	//随机道具按钮Text
	public Text RandomPropCoinText;
	//设置武器表专属提示方向
	public HintPosition ProtegeHintPositionScript;
	//BOSS来袭提示
	public HintPosition BossHintPositionScript;
	//胜利点提示方向
	public HintPosition WinPointHintPositionScript;
	/// <summary>
	/// Price last shown on the random prop button; CurRandomPropCoinNum is the actual price, reset
	/// to 0 on each enable, so the first prop of a session costs nothing and later ones cost 200.
	/// </summary>
	private int RandomPropCoinNum;
	//随机道具当前使用金币数
	private int CurRandomPropCoinNum;
	//屏幕受伤图片
	public GameObject HurtBgObj;
	public AudioClip ZombieViolentHintAC;
	/// <summary>
	/// Remaining cooldown during which SetZombieViolentHint is ignored.
	/// </summary>
	private float TempZombieViolentHintCD;

	void Awake() {
		Self = this;
		// Awake runs before OnEnable, so these arrays exist for the SetImageNumber call made
		// there.
		CurWinConditionNumImages = new Image[CurWinConditionNumParentRTF.childCount];
		for (int i = 0; i < CurWinConditionNumImages.Length; i++) {
			CurWinConditionNumImages[i] = CurWinConditionNumParentRTF.GetChild(i).GetComponent<Image>();
		}
		WinConditionNumImages = new Image[WinConditionNumParentRTF.childCount];
		for (int i = 0; i < WinConditionNumImages.Length; i++) {
			WinConditionNumImages[i] = WinConditionNumParentRTF.GetChild(i).GetComponent<Image>();
		}
	}
	//启动时生效
	void OnEnable () {
		Payment.Self.SetCloseBannerAD();
		// Makes the first random prop after each enable free; SetRandomProp raises the price after
		// a successful spend.
		CurRandomPropCoinNum = 0;
		//提示方向物体隐藏
		ProtegeHintPositionScript.gameObject.SetActive(false);
		BossHintPositionScript.gameObject.SetActive(false);
		WinPointHintPositionScript.gameObject.SetActive(false);
		//Boss血条隐藏
		HideBossHp();
		//暴怒提示
		TempPlayerViolentHintTime = 0f;
		PlayerViolentHintObj.SetActive(false);
		//暴怒按钮
		ViolentBtn.gameObject.SetActive(false);
		//丧尸王暴怒提示
		TempZombieViolentHintTime = 0f;
		ZombieViolentHintObj.SetActive(false);
		//Boss来袭提示
		TempBossHintTime = 0f;
		BossHintObj.SetActive(false);
		//屏幕受伤图片
		HurtBgObj.SetActive (false);
		//显示当前通关条件数值父物体
		switch (DataManager.CurChapterTargetType) {
			case ChapterTargetTypeEnum.Survival:
				WinConditionText.text = "Survival time countdown";
				WinConditionNumParentRTF.gameObject.SetActive(false);
				SlashObj.SetActive(false);
				WinHintObj.SetActive(true);
				break;
			case ChapterTargetTypeEnum.KillNuber:
				// Only the kill-count target draws a fixed goal here; the other targets hide the
				// goal digits and slash and show only the countdown Update maintains.
				UIManager.Self.SetImageNumber (DataManager.CurChapterScript.Nmber, WinConditionNumImages, NumSpriteTypeEnum.White, false, true);
				WinConditionText.text = "Kill zombies number";
				WinConditionNumParentRTF.gameObject.SetActive(true);
				SlashObj.SetActive(true);
				WinHintObj.SetActive(true);
				break;
			case ChapterTargetTypeEnum.Protect:
				WinConditionText.text = "victory points countdown";
				WinConditionNumParentRTF.gameObject.SetActive(false);
				SlashObj.SetActive(false);
				WinHintObj.SetActive(true);
				break;
			case ChapterTargetTypeEnum.KillBoss:
				WinConditionText.text = "Wave number from the boss";
				WinConditionNumParentRTF.gameObject.SetActive(false);
				SlashObj.SetActive(false);
				WinHintObj.SetActive(true);
				break;
		}
		// The tutorial runs only on main-chapter level 0; its action buttons start hidden and
		// TeachGame reveals them step by step.
		if (DataManager.CurChapterLevel == 0 && DataManager.CurChapterType == ChapterTypeEnum.Main) {
			//教学
			DataManager.Self.IsTeachGame = false;
			UIManager.Self.TeachPanelScropt.TeachType = TeachTypeEnum.Null;
			//背包按钮
			BagBtn.gameObject.SetActive (false);
			//加号按钮
			AddBtn.gameObject.SetActive (false);
			//击退按钮
			BeatBtn.gameObject.SetActive (false);
			//随机道具按钮
			RandomPropBtn.gameObject.SetActive (false);
			//护盾按钮
			ShieldBtn.gameObject.SetActive (false);
			StartCoroutine (TeachGame ());
		} else {
			//不启动教学
			DataManager.Self.IsTeachGame = true;
			UIManager.Self.TeachPanelScropt.TeachType = TeachTypeEnum.Null;
			//背包按钮
			BagBtn.gameObject.SetActive (true);
			//加号按钮
			AddBtn.gameObject.SetActive (true);
			//击退按钮
			BeatBtn.gameObject.SetActive (true);
			//随机道具按钮
			RandomPropBtn.gameObject.SetActive (true);
			//护盾按钮
			ShieldBtn.gameObject.SetActive (true);
		}
		// Guarantees at least one shield every time the HUD is enabled.
		if (DataManager.Self.SaveShieldNum < 1) {
			DataManager.Self.SaveShieldNum = 1;
		}
		// Runs after the tutorial branch, so the bag button's visibility depends only on
		// SaveMainCapterI.
		if (DataManager.Self.SaveMainCapterI >= 1) {
			BagBtn.gameObject.SetActive (true);
		} else {
			BagBtn.gameObject.SetActive (false);
		}
	}
	IEnumerator TeachGame() {
		//开始教学
		UIManager.Self.TeachPanelScropt.CurStageI = -1;
		UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Game);
		yield return new WaitForSeconds(3f);
		BeatBtn.gameObject.SetActive (true);
		UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Game);
		yield return new WaitForSeconds(5f);
		ShieldBtn.gameObject.SetActive (true);
		UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Game);
		yield return new WaitForSeconds(5f);
		RandomPropBtn.gameObject.SetActive (true);
		UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Game);
	}

	// Use this for initialization
	void Start () {
		// Read in Start, after the first OnEnable; HideBossHp there only deactivates, so it needs
		// no size.
		BossHpRedMaxV2 = BossHpRedRTF.sizeDelta;
		//击退按钮
		BeatBtn.onClick.AddListener(SetBeat);
		//背包按钮
		BagBtn.onClick.AddListener(SetBagPanel);
		//暴怒按钮
		ViolentBtn.onClick.AddListener(SetViolent);
		//换弹按钮
		ReloadBulletBtn.onClick.AddListener(ReloadBullet);
		//护盾按钮
		ShieldBtn.onClick.AddListener(SetShield);
		//随机道具按钮
		RandomPropBtn.onClick.AddListener(SetRandomProp);
		//菜单按钮
		MenuBtn.onClick.AddListener(SetMenu);
		//加号按钮
		AddBtn.onClick.AddListener (SetBagPanelShop);
	}
	//禁用时生效
	void OnDisable() {
		//表专属状态条
		ProtegeHpObj.SetActive(false);
	}
	// Update is called once per frame
	void Update () {
		//检测所有遮罩
		UpdateCheckAllMask();
		//当前通关条件数值检测
		switch (DataManager.CurChapterTargetType) {
		case ChapterTargetTypeEnum.Survival:
			// Remaining survival seconds, truncating elapsed time: Nmber 60 with CurTime 12.7
			// gives 60 - 12 = 48, clamped at 0.
			int RemainNum = DataManager.CurChapterScript.Nmber - (int)DataManager.CurChapterManagerScript.CurTime;
			if (RemainNum < 0) {
				RemainNum = 0;
			}
			if (ChapterTargetNum != RemainNum) {
				ChapterTargetNum = RemainNum;
				UIManager.Self.SetImageNumber (ChapterTargetNum, CurWinConditionNumImages, NumSpriteTypeEnum.White, false, true);
			}
			break;
		case ChapterTargetTypeEnum.KillNuber:
			if (ChapterTargetNum != DataManager.CurKillNumber) {
				// Shows the current kill count against the fixed goal drawn in OnEnable.
				ChapterTargetNum = DataManager.CurKillNumber;
				UIManager.Self.SetImageNumber (ChapterTargetNum, CurWinConditionNumImages, NumSpriteTypeEnum.White, false, true);
			}
			break;
		case ChapterTargetTypeEnum.Protect:
			// Subtracts before truncating: WinPointTime 30 with CurTime 12.7 gives (int)17.3 = 17,
			// clamped at 0.
			RemainNum = (int)(DataManager.CurChapterScript.WinPointTime - DataManager.CurChapterManagerScript.CurTime);
			if (RemainNum < 0) {
				RemainNum = 0;
			}
			if (ChapterTargetNum != RemainNum) {
				ChapterTargetNum = RemainNum;
				UIManager.Self.SetImageNumber (ChapterTargetNum, CurWinConditionNumImages, NumSpriteTypeEnum.White, false, true);
			}
			break;
		case ChapterTargetTypeEnum.KillBoss:
			// Waves left before the boss; at 0 the win hint is hidden, and negative values leave
			// the display unchanged.
			RemainNum = DataManager.CurChapterScript.LoopPoint - DataManager.CurChapterManagerScript.ZombieWaveI;
			if (RemainNum > 0) {
				if (ChapterTargetNum != RemainNum) {
					ChapterTargetNum = RemainNum;
					UIManager.Self.SetImageNumber (ChapterTargetNum, CurWinConditionNumImages, NumSpriteTypeEnum.White, false, true);
				}
			} else if (RemainNum == 0) {
				if (ChapterTargetNum != RemainNum) {
					ChapterTargetNum = RemainNum;
					UIManager.Self.SetImageNumber (ChapterTargetNum, CurWinConditionNumImages, NumSpriteTypeEnum.White, false, true);
					WinHintObj.SetActive(false);
				}
			}
			break;
		}
		//角色等级
		if (PlayerLevel != DataManager.Self.SavePlayerLevel) {
			PlayerLevel = DataManager.Self.SavePlayerLevel;
			UIManager.Self.SetImageNumber (PlayerLevel, PlayerLevelNumImages, PlayerLevelNumSpriteType, true, false);
		}
		//角色血量
		if (HP != (int)Player.Self.CurHP) {
			// HP is compared after truncation, so damage under one point does not redraw; the fill
			// also uses truncated HP, e.g. 37.6 of 100 gives 0.37.
			HP = (int)Player.Self.CurHP;
			HPImage.fillAmount = (float)(int)Player.Self.CurHP / (float)Player.Self.MaxHP;
		}
		//角色经验
		if (EXP != DataManager.Self.SavePlayerExp) {
			EXP = DataManager.Self.SavePlayerExp;
			ExpImage.fillAmount = (float)DataManager.Self.SavePlayerExp / (float)Player.Self.MaxEXP;
		}
		//金币
		if (CoinNumber != (int)DataManager.Self.SaveCoin) {
			CoinNumber = (int)DataManager.Self.SaveCoin;
			CoinText.text = CoinNumber.ToString ();
		}
		//枪
		if (GunI != Player.Self.CurGunI) {
			// Updated before the bullet check, so the bullet count that follows reads the newly
			// selected gun's fire script.
			GunI = Player.Self.CurGunI;
			GunImage.sprite = GunSprites[GunI];
		}
		//子弹数量
		if (BulletNumber != Player.Self.PlayerFireScripts[GunI].CurBulletNumber) {
			BulletNumber = Player.Self.PlayerFireScripts[GunI].CurBulletNumber;
			BulletNumberText.text = BulletNumber.ToString ();
		}
		//连击数
		if (ComboKill != Player.Self.ComboKill) {
			ComboKill = Player.Self.ComboKill;
			// Combos under 2 are hidden; from 2 up the digits are redrawn and the scale tween
			// restarts on each change.
			if (ComboKill < 2) {
				ComboKillObj.SetActive (false);
			} else {
				UIManager.Self.SetImageNumber (ComboKill, ComboKillNumImages, ComboKillNumSpriteType, false, false);
				ComboKillObj.SetActive (true);
				ComboKillNumTweenScale.ResetToBeginning ();
				ComboKillNumTweenScale.enabled = true;
			}
		}
		//暴怒
		if (Violent != Player.Self.CurViolent) {
			Violent = Player.Self.CurViolent;
			ViolentImage.fillAmount = (float)Violent / Player.Self.MaxViolent;
		}
		// Checked every frame, so while the bar is full, rage is inactive and the rage lesson is
		// unsaved, the lesson step is requested again each frame; SetViolent hides the button.
		if (!Player.Self.IsViolent && ViolentImage.fillAmount >= 1) {
			//暴怒按钮显示
			ViolentBtn.gameObject.SetActive(true);
			if (!DataManager.Self.SaveIsTeachViolent) {
				//教授暴怒
				UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Violent);
			}
		}
		//护盾
		if (ShieldNum != (int)DataManager.Self.SaveShieldNum) {
			ShieldNum = DataManager.Self.SaveShieldNum;
			ShieldText.text = ShieldNum.ToString();
		}
		//随机道具获取提示
		if (TempPropHintTime > 0) {
			// The popup timers below share one pattern: count down by DataManager.DeltaTime and
			// hide their object on the frame they cross zero.
			TempPropHintTime -= DataManager.DeltaTime;
			if (TempPropHintTime <= 0) {
				PropHintImage.gameObject.SetActive(false);
			}
		}
		//暴怒提示
		if (TempPlayerViolentHintTime > 0) {
			TempPlayerViolentHintTime -= DataManager.DeltaTime;
			if (TempPlayerViolentHintTime <= 0) {
				PlayerViolentHintObj.SetActive(false);
			}
		}
		//丧尸王暴怒提示
		if (TempZombieViolentHintTime > 0) {
			TempZombieViolentHintTime -= DataManager.DeltaTime;
			if (TempZombieViolentHintTime <= 0) {
				ZombieViolentHintObj.SetActive(false);
			}
		}
		//丧尸王暴怒提示CD计算
		if (TempZombieViolentHintCD > 0) {
			// Counts down independently of the popup's display time, limiting how often
			// SetZombieViolentHint can show.
			TempZombieViolentHintCD -= DataManager.DeltaTime;
		}
		//Boss来袭提示
		if (TempBossHintTime > 0) {
			TempBossHintTime -= DataManager.DeltaTime;
			if (TempBossHintTime <= 0) {
				BossHintObj.SetActive(false);
			}
		}
		//随机道具按钮文字
		if (CurRandomPropCoinNum != RandomPropCoinNum) {
			RandomPropCoinNum = CurRandomPropCoinNum;
			RandomPropCoinText.text = CurRandomPropCoinNum.ToString();
		}
	}

	//随机道具
	private void SetRandomProp() {
		// Refused while the cooldown mask is still draining or while the player is dead or
		// celebrating.
		if (RandomPropMaskImage.fillAmount > 0 || Player.Self.PlayerStateType == Player.PlayerStateTypeEnum.Dead || Player.Self.PlayerStateType == Player.PlayerStateTypeEnum.Celebrate)
			return;
		// A successful spend sets the price to 200 for later uses. On failure, time is frozen, a
		// coin purchase for the shortfall is offered, and the spend is retried once; a prop gained
		// on that retry leaves the price unchanged.
		if (DataManager.Self.SetUseCoin(CurRandomPropCoinNum)) {
			CurRandomPropCoinNum = 200;
			GainRandomProp();
		} else {
			Time.timeScale = 0;
			UIManager.Self.BagPanelScript.SetAiPayBuyCoin(DataManager.Self.GetLackCoinNum(CurRandomPropCoinNum));
			if (DataManager.Self.SetUseCoin(CurRandomPropCoinNum)) {
				GainRandomProp ();
			}
		}
		//教授随机道具按钮
		UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Game);
		// Saved on every accepted press, whether or not coins were spent.
		DataManager.Self.SetSaveData ();
	}

	private void GainRandomProp() {
		PropHintImage.gameObject.SetActive(true);
		TempPropHintTime = 1;
		// The mask drains by DeltaTime in UpdateCheckAllMask, so this is about a one-second
		// cooldown.
		RandomPropMaskImage.fillAmount = 1;
		// Weighted pick: a roll in [0, total) has each weight subtracted in turn and the first to
		// go negative wins. With weights 10, 20, 30, a roll of 25 gives the second entry.
		int RandomWeight = Random.Range(0, DataManager.CurChapterManagerScript.AllPropWeight);
		int CurChapterI = DataManager.CurChapterLevel;
		// Weights are read from the chapter at CurChapterLevel while the roll's range comes from
		// AllPropWeight; if the roll outlasts all six subtractions, no branch runs and only the
		// hint and cooldown above apply.
		RandomWeight -= DataManager.CurChapterManagerScript.ChapterScripts[CurChapterI].PropWeight.Bomb;
		if (RandomWeight < 0) {
			// Sprite indices 0 to 5 follow the branch order: bomb, critical hit, speed, gun, HP,
			// shield.
			PropHintImage.sprite = PropHintSprites[0];
			//触发手雷
			Player.Self.SetBombPropEffect(8f);
			return;
		}
		RandomWeight -= DataManager.CurChapterManagerScript.ChapterScripts[CurChapterI].PropWeight.Bullet;
		if (RandomWeight < 0) {
			PropHintImage.sprite = PropHintSprites[1];
			//触发暴击伤害
			Player.Self.SetBuffCritical (30f, 10f);
			return;
		}
		RandomWeight -= DataManager.CurChapterManagerScript.ChapterScripts[CurChapterI].PropWeight.Gear;
		if (RandomWeight < 0) {
			PropHintImage.sprite = PropHintSprites[2];
			//触发加速
			Player.Self.SetBuffSpeed (1.5f, 10f);
			return;
		}
		RandomWeight -= DataManager.CurChapterManagerScript.ChapterScripts[CurChapterI].PropWeight.GunBox;
		if (RandomWeight < 0) {
			PropHintImage.sprite = PropHintSprites[3];
			//触发武器
			DataManager.CurChapterManagerScript.PlayerGetRandomGun();
			return;
		}
		RandomWeight -= DataManager.CurChapterManagerScript.ChapterScripts[CurChapterI].PropWeight.HP;
		if (RandomWeight < 0) {
			PropHintImage.sprite = PropHintSprites[4];
			//触发血量
			Player.Self.SetRecoverHPEffect();
			return;
		}
		RandomWeight -= DataManager.CurChapterManagerScript.ChapterScripts[CurChapterI].PropWeight.Shield;
		if (RandomWeight < 0) {
			PropHintImage.sprite = PropHintSprites[5];
			//触发护盾
			Player.Self.SetBuffShield ();
			return;
		}
	}

	//使用护盾
	private void SetShield() {
		// Unlike the other actions, only death blocks the shield; celebrating does not.
		if (ShieldMaskImage.fillAmount > 0 || Player.Self.PlayerStateType == Player.PlayerStateTypeEnum.Dead)
			return;
		// Stock is spent and saved before the buff is applied, and the mask then drains in about
		// one second.
		if (DataManager.Self.SaveShieldNum > 0) {
			DataManager.Self.SaveShieldNum -= 1;
			DataManager.Self.SetSaveData ();
			Player.Self.SetBuffShield();
			ShieldMaskImage.fillAmount = 1;
		} else {
			// With no stock, time is frozen and the first shop item is offered; UseShield then
			// applies a shield only if that left stock above zero.
			Time.timeScale = 0;
			UIManager.Self.BagPanelScript.SetBuyShopItem (0);
			UseShield ();
		}
		// The tutorial step index is 2 here and 1 for the beat button.
		UIManager.Self.TeachPanelScropt.SetHandHideLastTeach(TeachTypeEnum.Game, 2);
	}

	/// <summary>
	/// Same effect as the stocked branch of SetShield, used after a purchase attempt.
	/// </summary>
	private void UseShield() {
		if (DataManager.Self.SaveShieldNum > 0) {
			DataManager.Self.SaveShieldNum -= 1;
			DataManager.Self.SetSaveData ();
			Player.Self.SetBuffShield();
			ShieldMaskImage.fillAmount = 1;
		}
	}

	//换弹
	private void ReloadBullet() {
		// Only raises the flag; Player performs the reload.
		Player.Self.IsReload = true;
	}
	//击退
	private void SetBeat() {
		if (BeatMaskImage.fillAmount > 0 || Player.Self.PlayerStateType == Player.PlayerStateTypeEnum.Celebrate)
			return;
		//击退
		Player.Self.SetBeatStart();
		// Unlike the other masks, this one is recomputed from Player's beat timer in
		// UpdateCheckAllMask, so the cooldown length belongs to Player.
		BeatMaskImage.fillAmount = 1f;
		//教授击退
		UIManager.Self.TeachPanelScropt.SetHandHideLastTeach(TeachTypeEnum.Game, 1);
	}
	//打开背包的商店世界界面
	private void SetBagPanelShop() {
		UIManager.Self.BagPanelScript.gameObject.SetActive(true);
		// Opens the bag on its title item 2, whereas the bag button opens it as it was.
		UIManager.Self.BagPanelScript.SetUiTitleItem(2);
	}

	//打开背包界面
	private void SetBagPanel() {
		UIManager.Self.BagPanelScript.gameObject.SetActive(true);
	}
	//打开菜单界面
	private void SetMenu() {
		// Ignored while paused; the menu panel's own OnEnable then pauses the game.
		if (!DataManager.IsGamePause)
		UIManager.Self.GameMenuPanelObj.SetActive(true);
	}
	//暴怒
	private void SetViolent () {
		Player.Self.SetViolent();
		//暴怒提示
		SetPlayerViolentHint();
		//暴怒按钮隐藏
		ViolentBtn.gameObject.SetActive(false);
		//教授暴怒按钮消失
		UIManager.Self.TeachPanelScropt.SetStartNextTeach(TeachTypeEnum.Violent);
	}
	//Boss血量
	public void ShowBossHp() {
		// Restores full width each time the bar is shown, so a previous boss's damage does not
		// carry over.
		BossHpRedRTF.sizeDelta = BossHpRedMaxV2;
		BossHpObj.SetActive(true);
	}
	//Boss血量
	public void ChangeBossHp(float hpMultiple) {
		Vector2 NewSize = BossHpRedMaxV2;
		// hpMultiple is the fraction of width kept: a 400-wide bar with 0.25 becomes 100 wide;
		// height is untouched.
		NewSize.x *= hpMultiple;
		BossHpRedRTF.sizeDelta = NewSize;
	}
	//Boss血量
	public void HideBossHp() {
		BossHpObj.SetActive(false);
	}
	//暴怒提示
	public void SetPlayerViolentHint() {
		// The tween is rewound before playing so repeated triggers restart the slide; Update hides
		// the popup after 1.5 s.
		PlayerViolentHintObj.GetComponent<TweenPosition>().ResetToBeginning();
		PlayerViolentHintObj.GetComponent<TweenPosition>().PlayForward();
		PlayerViolentHintObj.SetActive(true);
		TempPlayerViolentHintTime = 1.5f;
	}
	//丧尸王暴怒提示
	public void SetZombieViolentHint() {
		// Calls made during the 20 s cooldown are ignored entirely, sound included.
		if (TempZombieViolentHintCD <= 0) {
			DataManager.Self.SetPlayEffectAC(ZombieViolentHintAC);
			ZombieViolentHintObj.GetComponent<TweenScale>().ResetToBeginning();
			ZombieViolentHintObj.GetComponent<TweenScale>().PlayForward();
			ZombieViolentHintObj.SetActive(true);
			TempZombieViolentHintTime = 2f;
			TempZombieViolentHintCD = 20f;
		}
	}
	//BOSS来袭提示
	public void SetBossHint() {
		// No cooldown here: each call restarts the tween and the 2 s timer.
		BossHintObj.GetComponent<TweenScale>().ResetToBeginning();
		BossHintObj.GetComponent<TweenScale>().PlayForward();
		BossHintObj.SetActive(true);
		TempBossHintTime = 2f;
	}
	//检测所有遮罩
	void UpdateCheckAllMask () {
		//Debuff遗传毒素
		if (Player.Self.IsDeBuffPoison) {
			// For each timed effect, the first frame it is active only shows its icon; later
			// frames set fill to 1 - remaining / total, so the mask grows as time runs out: a 10 s
			// buff with 4 s left gives 0.6. When Player's flag clears, the icon is hidden once.
			if (IsDeBuffPoison) {
				DeBuffPoisonMaskImage.fillAmount = 1 - Player.Self.TempDeBuffPoisonTime / Player.Self.CurDeBuffPoinsonTime;
			} else {
				IsDeBuffPoison = true;
				DeBuffPoisonObj.SetActive(true);
			}
		} else if (IsDeBuffPoison) {
			IsDeBuffPoison = false;
			DeBuffPoisonObj.SetActive(false);
		}
		//DeBuffSpeed
		if (Player.Self.IsDeBuffSpeed) {
			if (IsDeBuffSpeed) {
				DeBuffSpeedMaskImage.fillAmount = 1 - Player.Self.TempDeBuffSpeedTime / Player.Self.CurDeBuffSpeedTime;
			} else {
				IsDeBuffSpeed = true;
				DeBuffSpeedObj.SetActive(true);
			}
		} else if (IsDeBuffSpeed) {
			IsDeBuffSpeed = false;
			DeBuffSpeedObj.SetActive(false);
		}
		//速度buff
		if (Player.Self.IsBuffSpeed) {
			if (IsBuffSpeed) {
				BuffSpeedMaskImage.fillAmount = 1 - Player.Self.TempBuffSpeedTime / Player.Self.CurBuffSpeedTime;
			} else {
				IsBuffSpeed = true;
				BuffSpeedObj.SetActive(true);
			}
		} else if (IsBuffSpeed) {
			IsBuffSpeed = false;
			BuffSpeedObj.SetActive(false);
		}
		//致命一击
		if (Player.Self.IsBuffCritical) {
			if (IsBuffAttack) {
				BuffAttackMaskImage.fillAmount = 1 - Player.Self.TempBuffCriticalTime / Player.Self.CurBuffCriticalTime;
			} else {
				IsBuffAttack = true;
				BuffAttackObj.SetActive(true);
			}
		} else if (IsBuffAttack) {
			IsBuffAttack = false;
			BuffAttackObj.SetActive(false);
		}
		//圣陀庇护
		if (Player.Self.IsBuffShield) {
			if (IsBuffShield) {
				BuffShieldMaskImage.fillAmount = 1 - Player.Self.TempBuffShieldTime / Player.Self.BuffShieldTime;
			} else {
				IsBuffShield = true;
				BuffShieldObj.SetActive(true);
			}
		} else if (IsBuffShield) {
			IsBuffShield = false;
			BuffShieldObj.SetActive(false);
		}
		//试验枪
		if (Player.Self.IsTrial) {
			if (IsTrialGun) {
				TrialGunMaskImage.fillAmount = 1 - Player.Self.TempTrialTime / Player.Self.TrialTime;
			} else {
				IsTrialGun = true;
				TrialGunObj.SetActive(true);
			}
		} else if (IsTrialGun) {
			IsTrialGun = false;
			TrialGunObj.SetActive(false);
		}
		//击退遮罩
		if (BeatMaskImage.fillAmount > 0) {
			// Recomputed as remaining / total beat cooldown, so it shrinks toward 0 and stops
			// updating once it reaches 0.
			BeatMaskImage.fillAmount = Player.Self.TempBeatTime / Player.Self.CurBeatAttackCD;
		}
		//随机道具遮罩
		if (RandomPropMaskImage.fillAmount > 0) {
			// Drains by one per second of DeltaTime, so a mask set to 1 clears in about one
			// second.
			RandomPropMaskImage.fillAmount -= DataManager.DeltaTime;
		}
		//护盾遮罩
		if (ShieldMaskImage.fillAmount > 0) {
			ShieldMaskImage.fillAmount -= DataManager.DeltaTime;
		}
	}
}
