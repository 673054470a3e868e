/*
 * Controls the player character through a per-frame state machine (Idle, Attack, Reload, Beat,
 * Celebrate, Dead), copying flags that other scripts set into Animator parameters. It also runs
 * countdowns for buffs, debuffs, the hurt flash, the gun light, combos, violent mode and trial
 * guns. Public setters such as SetBeatStart, ReceiveAttack, FindZombie and the buff methods mostly
 * set flags and timers, and Update acts on them. Targets come from the zombie and breakable arrays
 * shared on DataManager, filtered by a line-of-sight linecast. Max HP, max EXP and bomb damage are
 * derived from the saved player level. Awake must run before any other script reads the static
 * Self or ThisTF.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

public class Player : MonoBehaviour
{
	/// <summary>
	/// Static handle that other scripts use to reach the player; Awake overwrites it, so the last
	/// instance to wake wins.
	/// </summary>
	public static Player Self;
	public static Transform ThisTF;
	public Animator ThisAnimator;
	public PlayerFire[] PlayerFireScripts;
	/// <summary>
	/// Indexed by CurBeatArmI, which comes from saved equipment, so the array must cover every
	/// index that can be saved.
	/// </summary>
	public BeatArmClass[] BeatArms;
	[NonSerialized]
	public int CurGunI;
	public int CurBeatArmI;
	[NonSerialized]
	public int CurGunType;
	[NonSerialized]
	public PlayerStateTypeEnum PlayerStateType;
	/// <summary>
	/// Base HP at level 0. MaxHP is HP * HPMultipleUpWithLevel^level, so HP 100 with multiple 1.1
	/// at level 2 gives (int)121.
	/// </summary>
	public int HP;
	public float HPMultipleUpWithLevel;
	[NonSerialized]
	public int MaxHP;
	[NonSerialized]
	public ObscuredInt CurHP;
	public int EXP;
	public float EXPMultipleUpWithLevel;
	[NonSerialized]
	public int MaxEXP;
	[NonSerialized]
	public int CurViolent;
	[NonSerialized]
	public int ComboKill;
	[NonSerialized]
	public int HighestComboKill;
	[NonSerialized]
	public int MaxViolent = 120;
	/// <summary>
	/// Window in seconds after each kill before Update resets ComboKill to 0.
	/// </summary>
	private float ComboKillTime = 5.0f;
	private float TempComboKillTime;
	public Renderer PlayerRenderer;
	public GameObject GunLightObj;
	public GameObject NightLightObj;
	[NonSerialized]
	public bool IsMove;
	public float MoveSpeed = 4.0f;
	[NonSerialized]
	public float CurMoveSpeed;
	/// <summary>
	/// Cached so the MoveSpeed animator parameter is only rewritten when CurMoveSpeed actually
	/// changes.
	/// </summary>
	private float LastMoveSpeed;
	[NonSerialized]
	public bool IsAttack;
	[NonSerialized]
	public bool IsReload;
	[NonSerialized]
	public bool IsReloadSuccess;
	[NonSerialized]
	public bool IsAttackDangerRange;
	[NonSerialized]
	public bool IsViolent;
	[NonSerialized]
	public bool IsBeat;
	[NonSerialized]
	public bool IsBeatTarget;
	[NonSerialized]
	public bool IsCelebrate;
	[NonSerialized]
	public float CurBeatAttackCD;
	[NonSerialized]
	public bool IsTrial;
	/// <summary>
	/// Seconds a trial gun stays equipped before Update switches back to the saved gun.
	/// </summary>
	[NonSerialized]
	public float TrialTime = 10;
	[NonSerialized]
	public float TempTrialTime;
	public GameObject ViolentEffectObj;
	/// <summary>
	/// Length of violent mode in seconds; also the divisor that maps the remaining time back onto
	/// the meter.
	/// </summary>
	private float ViolentTime = 8;
	private float TempViolentTime;
	private Transform AttackTargetTF;
	private CameraFollow CameraFollowScript;
	[NonSerialized]
	public int HurtNum;
	public AudioClip HurtAudioClip;
	private int CurBeatLevel;
	[NonSerialized]
	public AnimatorStateInfo CurAnimatorStateInfo;
	/// <summary>
	/// Last fire cooldown sent to the animator, so FireCD is only set when the gun's value changes.
	/// </summary>
	private float lastFireCD;
	/// <summary>
	/// Gun that was equipped when the reload started; if CurGunI differs from it, the reload is
	/// cancelled.
	/// </summary>
	private int curReloadGunI;
	/// <summary>
	/// Tracks the animator update mode, so the mode is only assigned when it has to change.
	/// </summary>
	private bool IsAnimatorNormal;
	/// <summary>
	/// Countdown that makes the visibility recheck of the current target run every 0.5 s instead of
	/// every frame.
	/// </summary>
	private float TempCheckAttackLayerMaskTime;
	public GameObject CoinEffectObj;
	[NonSerialized]
	public bool IsDeBuffPoison;
	/// <summary>
	/// Damage dealt per poison tick.
	/// </summary>
	private int DeBuffPoison;
	[NonSerialized]
	public float CurDeBuffPoinsonTime;
	[NonSerialized]
	public float TempDeBuffPoisonTime;
	private float DeBuffPoisonCD;
	private float TempDeBuffPoisonCD;
	public GameObject DeBuffPoisonEffectObj;
	/// <summary>
	/// Factor that CurMoveSpeed was multiplied by while slowed; the same factor is divided back out
	/// when the slow ends.
	/// </summary>
	public float DeBuffSpeedMultiple;
	[NonSerialized]
	public bool IsDeBuffSpeed;
	[NonSerialized]
	public float TempDeBuffSpeedTime;
	[NonSerialized]
	public float CurDeBuffSpeedTime;
	public GameObject DeBuffSpeedEffectObj;
	[NonSerialized]
	public bool IsBuffSpeed;
	[NonSerialized]
	public float TempBuffSpeedTime;
	[NonSerialized]
	public float CurBuffSpeedTime;
	private float BuffSpeedMultiple;
	public GameObject BuffSpeedEffectObj;
	[NonSerialized]
	public bool IsBuffCritical;
	[NonSerialized]
	public float TempBuffCriticalTime;
	[NonSerialized]
	public float CurBuffCriticalTime;
	/// <summary>
	/// Multiplier on the gun's critical chance; it is 1 when no critical buff is active.
	/// </summary>
	private float CurBuffCriticalMultiple = 1;
	public GameObject BuffCriticalEffectObj;
	[NonSerialized]
	public bool IsBuffShield;
	[NonSerialized]
	public float TempBuffShieldTime;
	[NonSerialized]
	public float BuffShieldTime = 8;
	public GameObject BuffShieldEffectObj;
	public AudioClip ShieldEffectAC;
	private bool IsBombPropEffectLoop;
	private float TempBombPropEffectTime;
	public GameObject BombPropEffectPrefabObj;
	private GameObject BombPropEffectObj;
	private ParticleSystem BombPropEffectParticle;
	[NonSerialized]
	public int BombPropEffectAttack;
	public GameObject RecoverHPEffectObj;
	public AudioClip PropEffectAC;
	public GameObject LevelUpEffectObj;
	public GameObject ReviveEffectObj;
	private bool IsGunLight;
	private float GunLightTime;
	private bool IsMaterialRed;
	private float MaterialChangeTime;
	[NonSerialized]
	public float TempBeatTime;
	public AudioClip BeatArmAC;
	public GameObject BeatArmEffectObj;
	public AudioClip ViolentAC;

	void Awake ()
	{
		// Set in Awake rather than Start so other scripts can use them in their own Start.
		Self = this;
		ThisTF = transform;
	}

	void Start ()
	{
		CameraFollowScript = GameObject.Find ("MainCamera Scene").GetComponent <CameraFollow> ();
		// The bomb effect is instantiated once and reused by SetBombPropEffect.
		BombPropEffectObj = (GameObject)Instantiate (BombPropEffectPrefabObj);
		BombPropEffectParticle = BombPropEffectObj.GetComponent <ParticleSystem> ();
		// Bomb damage grows 3% per level: at level 10, 50 * 1.03^10 ≈ 67.2, which truncates to 67.
		BombPropEffectAttack = (int)(50 * Mathf.Pow (1.03f, (int)DataManager.Self.SavePlayerLevel));
		MaxHP = (int)(HP * Mathf.Pow (HPMultipleUpWithLevel, (int)DataManager.Self.SavePlayerLevel));
		MaxEXP = (int)(EXP * Mathf.Pow (EXPMultipleUpWithLevel, (int)DataManager.Self.SavePlayerLevel));

		if (DataManager.CurIsNight) {
			NightLightObj.SetActive (true);
		}

		CurMoveSpeed = MoveSpeed;
		CurBeatArmI = DataManager.Self.SaveEquipBeatArmI;
		CurBeatLevel = DataManager.Self.SaveBeatArmLevels [CurBeatArmI];
		// The cooldown drops linearly with arm level: AttackCD 2 with 0.1 per level at level 5
		// gives 1.5.
		CurBeatAttackCD = BeatArms [CurBeatArmI].AttackCD - BeatArms [CurBeatArmI].AttackCDDownWithLevel * CurBeatLevel;
		CurGunI = DataManager.Self.SaveEquipGunI;
		lastFireCD = PlayerFireScripts [CurGunI].CurFireCD;
		ThisAnimator.SetFloat ("FireCD", lastFireCD);
		JudgeCurGunType ();
		ThisAnimator.SetInteger ("GunType", CurGunType);
		// Called last because it reads CurGunI, CurBeatArmI and MaxHP, which are set above.
		InitialiseData ();
	}

	/// <summary>
	/// Returns the player to idle with the gun shown, the arm hidden, animator flags cleared and HP
	/// full. Start and SetRevive both use it.
	/// </summary>
	public void InitialiseData ()
	{
		PlayerStateType = PlayerStateTypeEnum.Idle;

		// A trial gun still equipped at reset is replaced by the saved gun; the false argument
		// also clears IsTrial.
		if (IsTrial) {
			ChangeGunInGame (DataManager.Self.SaveEquipGunI, false);
		}
        
		PlayerFireScripts [CurGunI].gameObject.SetActive (true);
		BeatArms [CurBeatArmI].ModelObj.SetActive (false);
		TempViolentTime = 0;
		IsBeat = false;
		ThisAnimator.SetBool ("IsBeat", false);
		IsCelebrate = false;
		ThisAnimator.SetBool ("IsCelebrate", false);
		IsReload = false;
		ThisAnimator.SetBool ("IsReload", false);
		ThisAnimator.SetBool ("IsDead", false);
		CurHP = MaxHP;
	}
	
	void Update ()
	{
		// While paused, the animator is moved back to scaled time, undoing the unscaled mode set
		// during Celebrate, and all other frame work is skipped.
		if (DataManager.IsGamePause) {
			if (!IsAnimatorNormal) {
				ThisAnimator.updateMode = AnimatorUpdateMode.Normal;
				IsAnimatorNormal = true;
			}
			return;
		}

		// Layer 1's state info is used to detect when the Reload, Beat, Celebrate and Dead clips
		// finish (normalizedTime > 1).
		CurAnimatorStateInfo = ThisAnimator.GetCurrentAnimatorStateInfo (1);

		if (lastFireCD != PlayerFireScripts [CurGunI].CurFireCD) {
			lastFireCD = PlayerFireScripts [CurGunI].CurFireCD;
			ThisAnimator.SetFloat ("FireCD", lastFireCD);
		}

		if (IsMove) {
			if (LastMoveSpeed != CurMoveSpeed) {
				LastMoveSpeed = CurMoveSpeed;
				// The parameter is MoveSpeed / (2 * CurMoveSpeed): 0.5 at base speed 4, and 4 / 12
				// ≈ 0.33 when buffed to 6.
				ThisAnimator.SetFloat ("MoveSpeed", MoveSpeed / (CurMoveSpeed * 2));
			}

			ThisAnimator.SetBool ("IsMove", true);
		} else {
			ThisAnimator.SetBool ("IsMove", false);
		}

		// From Idle, the checks are made in priority order: celebrate, then beat, then reload,
		// then attack or violent.
		switch (PlayerStateType) {
		case PlayerStateTypeEnum.Idle:
			if (IsCelebrate) {
				ThisAnimator.SetBool ("IsCelebrate", true);
				PlayerStateType = PlayerStateTypeEnum.Celebrate;
			} else if (IsBeat) {
				ThisAnimator.SetBool ("IsBeat", true);
				PlayerStateType = PlayerStateTypeEnum.Beat;
			} else if (IsReload) {
				ThisAnimator.SetBool ("IsReload", true);
				curReloadGunI = CurGunI;
				PlayerStateType = PlayerStateTypeEnum.Reload;
			} else if (IsAttack || IsViolent) {
				ThisAnimator.SetBool ("IsAttack", true);
				PlayerStateType = PlayerStateTypeEnum.Attack;
			}
			break;

		case PlayerStateTypeEnum.Attack:
			if (IsBeat) {
				ThisAnimator.SetBool ("IsAttack", false);
				ThisAnimator.SetBool ("IsBeat", true);
				PlayerStateType = PlayerStateTypeEnum.Beat;
			} else if (!IsAttack && !IsViolent || IsReload || IsCelebrate) {
				ThisAnimator.SetBool ("IsAttack", false);
				PlayerStateType = PlayerStateTypeEnum.Idle;
			} else if (IsAttack) {
				// The player turns toward the target only when IsAttack is set; violent mode
				// without a target keeps the current facing.
				ThisTF.rotation = Quaternion.Slerp (ThisTF.rotation, Quaternion.LookRotation (AttackTargetTF.position - ThisTF.position), DataManager.DeltaTime * 10);
			}
			break;

		case PlayerStateTypeEnum.Reload:
			// Switching guns, beating or celebrating aborts the reload without setting
			// IsReloadSuccess.
			if (curReloadGunI != CurGunI || IsBeat || IsCelebrate) {
				ThisAnimator.SetBool ("IsReload", false);
				IsReload = false;
				PlayerStateType = PlayerStateTypeEnum.Idle;
			} else if (CurAnimatorStateInfo.normalizedTime > 1 && CurAnimatorStateInfo.IsName ("Reload" + CurGunType)) {
				ThisAnimator.SetBool ("IsReload", false);
				IsReload = false;
				IsReloadSuccess = true;
				PlayerStateType = PlayerStateTypeEnum.Idle;
			}
			break;

		case PlayerStateTypeEnum.Beat:
			if (IsCelebrate) {
				PlayerFireScripts [CurGunI].gameObject.SetActive (true);
				BeatArms [CurBeatArmI].ModelObj.SetActive (false);
				IsBeat = false;
				ThisAnimator.SetBool ("IsBeat", false);
				PlayerStateType = PlayerStateTypeEnum.Idle;
			} else if (!IsBeatTarget && CurAnimatorStateInfo.normalizedTime > 0.4f && CurAnimatorStateInfo.IsName ("Beat")) {
				IsBeatTarget = true;
				SetBeatTarget ();
			} else if (CurAnimatorStateInfo.normalizedTime > 1 && CurAnimatorStateInfo.IsName ("Beat")) {
				PlayerFireScripts [CurGunI].gameObject.SetActive (true);
				BeatArms [CurBeatArmI].ModelObj.SetActive (false);
				IsBeat = false;
				ThisAnimator.SetBool ("IsBeat", false);
				PlayerStateType = PlayerStateTypeEnum.Idle;
			}
			break;

		case PlayerStateTypeEnum.Celebrate:
			// The animator runs on unscaled time while the game is frozen for the celebration. When
			// it ends, a win pauses the game; otherwise the time scale and camera zoom set in
			// SetCelebrate are restored.
			if (IsAnimatorNormal) {
				ThisAnimator.updateMode = AnimatorUpdateMode.UnscaledTime;
				IsAnimatorNormal = false;
			}
			if (CurAnimatorStateInfo.normalizedTime > 1 && CurAnimatorStateInfo.IsName ("Celebrate")) {
				ThisAnimator.SetBool ("IsCelebrate", false);
				IsCelebrate = false;
				PlayerStateType = PlayerStateTypeEnum.Idle;
				if (DataManager.Self.IsGameWin) {
					UIManager.Self.SetGamePause (true);
				} else {
					Time.timeScale = 1;
					CameraFollowScript.SetFieldOfView (48, 0.2f);
				}
			}
			break;

		case PlayerStateTypeEnum.Dead:
			// The IsGameOver check makes the dead panel open only once after the Dead clip
			// finishes.
			if (!DataManager.Self.IsGameOver && CurAnimatorStateInfo.normalizedTime > 1 && CurAnimatorStateInfo.IsName ("Dead")) {
				DataManager.Self.IsGameOver = true;
				UIManager.Self.DeadPanelObj.SetActive (true);
			}
			break;
		}

		// The hurt tint lasts MaterialChangeTime seconds, which MaterialChange sets to 0.35 and
		// refreshes on every hit.
		if (IsMaterialRed) {
			MaterialChangeTime -= DataManager.DeltaTime;
			if (MaterialChangeTime <= 0) {
				PlayerRenderer.material.color = DataManager.ColorOriginal;
				IsMaterialRed = false;
				GamePanel.Self.HurtBgObj.SetActive (false);
			}
		}

		if (IsGunLight) {
			GunLightTime -= DataManager.DeltaTime;
			if (GunLightTime <= 0) {
				GunLightObj.SetActive (false);
				IsGunLight = false;
			}
		}

		if (IsBombPropEffectLoop) {
			TempBombPropEffectTime -= DataManager.DeltaTime;
			if (TempBombPropEffectTime <= 0) {
				IsBombPropEffectLoop = false;
				// Stops the particle from looping and sets IsOver on its BombEffect component.
				BombPropEffectParticle.loop = false;
				BombPropEffectObj.GetComponent <BombEffect> ().IsOver = true;
			}
		}

		UpdateCheckAllBuff ();

		// Every 0.5 s the player retargets if the current target is blocked, or is null or
		// destroyed (Unity's implicit bool check).
		TempCheckAttackLayerMaskTime -= DataManager.DeltaTime;
		if (TempCheckAttackLayerMaskTime <= 0) {
			TempCheckAttackLayerMaskTime = 0.5f;
			if (AttackTargetTF) {
				if (CheckAttackMask (AttackTargetTF)) {
					ChangeZombie ();
				}
			} else {
				ChangeZombie ();
			}
		}

		// ComboKill resets once ComboKillTime passes without a kill, because UpComboKill refills
		// this timer on every kill.
		if (TempComboKillTime > 0) {
			TempComboKillTime -= DataManager.DeltaTime;
			if (TempComboKillTime <= 0) {
				ComboKill = 0;
			}
		}

		if (TempBeatTime > 0) {
			TempBeatTime -= DataManager.DeltaTime;
		}

		if (IsViolent) {
			TempViolentTime -= DataManager.DeltaTime;
			if (TempViolentTime <= 0) {
				IsViolent = false;
				ViolentEffectObj.SetActive (false);
			} else {
				// The meter drains with the remaining time: with 4 of 8 seconds left, 120 * 4 / 8
				// gives 60.
				CurViolent = (int)(MaxViolent * TempViolentTime / ViolentTime);
			}
		}

		if (IsTrial) {
			TempTrialTime -= DataManager.DeltaTime;
			if (TempTrialTime <= 0) {
				// Passing false clears IsTrial and saves the gun index, so the countdown stops
				// here.
				ChangeGunInGame (DataManager.Self.SaveEquipGunI, false);
			}
		}

		// Saved arm choice and level are polled each frame, so an arm swap or upgrade made
		// elsewhere updates the beat cooldown at once.
		if (CurBeatArmI != DataManager.Self.SaveEquipBeatArmI || CurBeatLevel != DataManager.Self.SaveBeatArmLevels [CurBeatArmI]) {
			CurBeatArmI = DataManager.Self.SaveEquipBeatArmI;
			CurBeatLevel = DataManager.Self.SaveBeatArmLevels [CurBeatArmI];
			CurBeatAttackCD = BeatArms [CurBeatArmI].AttackCD - BeatArms [CurBeatArmI].AttackCDDownWithLevel * CurBeatLevel;
		}
	}

	/// <summary>
	/// Counts down every timed buff and debuff and undoes each one's effect when it expires. An
	/// active shield zeroes the debuff timers, so poison and slow end in the same frame.
	/// </summary>
	private void UpdateCheckAllBuff ()
	{
		if (IsDeBuffPoison) {
			if (IsBuffShield) {
				TempDeBuffPoisonTime = 0;
			}
			TempDeBuffPoisonTime -= DataManager.DeltaTime;
			TempDeBuffPoisonCD -= DataManager.DeltaTime;
			if (TempDeBuffPoisonCD <= 0) {
				// A poison tick is due when its countdown reaches zero. Applying poison sets that
				// countdown to 0, so the first tick is immediate; ReceiveAttack still ignores
				// ticks while shielded.
				ReceiveAttack (DeBuffPoison);
				TempDeBuffPoisonCD = DeBuffPoisonCD;
			}
			if (TempDeBuffPoisonTime <= 0) {
				IsDeBuffPoison = false;
				DeBuffPoisonEffectObj.SetActive (false);
			}
		}
		if (IsDeBuffSpeed) {
			if (IsBuffShield) {
				TempDeBuffSpeedTime = 0;
			}
			TempDeBuffSpeedTime -= DataManager.DeltaTime;
			if (TempDeBuffSpeedTime <= 0) {
				// Speed changes multiply together, so their order does not matter: 4 * 0.5 slow *
				// 1.5 buff gives 3; when the slow ends this gives 6, and when the buff ends, 4
				// again.
				CurMoveSpeed /= DeBuffSpeedMultiple;
				IsDeBuffSpeed = false;
				DeBuffSpeedEffectObj.SetActive (false);
			}
		}
		if (IsBuffSpeed) {
			TempBuffSpeedTime -= DataManager.DeltaTime;
			if (TempBuffSpeedTime <= 0) {
				CurMoveSpeed /= BuffSpeedMultiple;
				IsBuffSpeed = false;
				BuffSpeedEffectObj.SetActive (false);
			}
		}
		if (IsBuffCritical) {
			TempBuffCriticalTime -= DataManager.DeltaTime;
			if (TempBuffCriticalTime <= 0) {
				CurBuffCriticalMultiple = 1;
				IsBuffCritical = false;
				BuffCriticalEffectObj.SetActive (false);
			}
		}
		if (IsBuffShield) {
			TempBuffShieldTime -= DataManager.DeltaTime;
			if (TempBuffShieldTime <= 0) {
				IsBuffShield = false;
				BuffShieldEffectObj.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Adds one coin to the saved total and spawns the coin effect at the player's position, at
	/// height 1.
	/// </summary>
	public void SetGainCoin ()
	{
		DataManager.Self.SaveCoin++;
		Vector3 effectPos = ThisTF.position;
		effectPos.y = 1;
		ObjectBuffer.InstantiateObject (CoinEffectObj, effectPos, Quaternion.identity);
	}

	/// <summary>
	/// Blocked while shielded. Re-applying poison refreshes its duration and interval. With the
	/// same damage, the tick timing is kept; with a different damage, the next tick happens at
	/// once.
	/// </summary>
	public void SetDeBuffPoison (int deBuffPoinson, float deBuffPoinsonTime, float deBuffPoinsonCD)
	{
		if (IsBuffShield) {
			return;
		}
		CurDeBuffPoinsonTime = deBuffPoinsonTime;
		TempDeBuffPoisonTime = deBuffPoinsonTime;
		DeBuffPoisonCD = deBuffPoinsonCD;
		if (IsDeBuffPoison) {
			if (DeBuffPoison != deBuffPoinson) {
				DeBuffPoison = deBuffPoinson;
				TempDeBuffPoisonCD = 0;
			}
		} else {
			DeBuffPoison = deBuffPoinson;
			TempDeBuffPoisonCD = 0;
			IsDeBuffPoison = true;
			DeBuffPoisonEffectObj.SetActive (true);
		}
	}

	/// <summary>
	/// Blocked while shielded. Re-applying refreshes the duration; a different factor is swapped in
	/// by dividing out the old one before multiplying by the new one.
	/// </summary>
	public void SetDeBuffSpeed (float deBuffSpeedMultiple, float deBuffSpeedTime)
	{
		if (IsBuffShield) {
			return;
		}
		CurDeBuffSpeedTime = deBuffSpeedTime;
		TempDeBuffSpeedTime = deBuffSpeedTime;
		if (IsDeBuffSpeed) {
			if (DeBuffSpeedMultiple != deBuffSpeedMultiple) {
				CurMoveSpeed /= DeBuffSpeedMultiple;
				DeBuffSpeedMultiple = deBuffSpeedMultiple;
				CurMoveSpeed *= DeBuffSpeedMultiple;
			}
		} else {
			DeBuffSpeedMultiple = deBuffSpeedMultiple;
			CurMoveSpeed *= DeBuffSpeedMultiple;
			IsDeBuffSpeed = true;
			DeBuffSpeedEffectObj.SetActive (true);
		}
	}

	/// <summary>
	/// Unlike the debuffs, this is not blocked by the shield. Re-applying swaps the factor the same
	/// way SetDeBuffSpeed does.
	/// </summary>
	public void SetBuffSpeed (float buffSpeedMultiple, float buffSpeedTime)
	{
		CurBuffSpeedTime = buffSpeedTime;
		TempBuffSpeedTime = buffSpeedTime;
		if (IsBuffSpeed) {
			if (BuffSpeedMultiple != buffSpeedMultiple) {
				CurMoveSpeed /= BuffSpeedMultiple;
				BuffSpeedMultiple = buffSpeedMultiple;
				CurMoveSpeed *= BuffSpeedMultiple;
			}
		} else {
			BuffSpeedMultiple = buffSpeedMultiple;
			CurMoveSpeed *= BuffSpeedMultiple;
			IsBuffSpeed = true;
			BuffSpeedEffectObj.SetActive (true);
		}
		DataManager.Self.SetPlayEffectAC (PropEffectAC);
	}

	/// <summary>
	/// The new multiplier replaces the old one rather than stacking with it, and the duration
	/// restarts.
	/// </summary>
	public void SetBuffCritical (float buffCriticalMultiple, float buffCriticalTime)
	{
		CurBuffCriticalTime = buffCriticalTime;
		TempBuffCriticalTime = buffCriticalTime;
		CurBuffCriticalMultiple = buffCriticalMultiple;
		if (!IsBuffCritical) {
			IsBuffCritical = true;
			BuffCriticalEffectObj.SetActive (true);
		}
		DataManager.Self.SetPlayEffectAC (PropEffectAC);
	}

	public int GetBulletAttack (int gunI)
	{
		return PlayerFireScripts [gunI].GetAttack ();
	}

	/// <summary>
	/// Rolls against gun chance times buff multiplier: 0.2 * 2 gives a 40% chance of a critical
	/// hit.
	/// </summary>
	public bool GetIsCritical (int gunI)
	{
		if (PlayerFireScripts [gunI].GetCritical () * CurBuffCriticalMultiple > UnityEngine.Random.Range (0.0f, 1.0f)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Arm damage grows linearly: Attack 20 with 5 per level at level 3 gives 35.
	/// </summary>
	public int GetBeatArmTotalAttack ()
	{
		return BeatArms [CurBeatArmI].Attack + CurBeatLevel * BeatArms [CurBeatArmI].AttackUpWithLevel;
	}

	/// <summary>
	/// Calling again restarts the duration. Only the first application also cuts short active
	/// poison and slow. In Protect chapters the Protege is shielded too.
	/// </summary>
	public void SetBuffShield ()
	{
		TempBuffShieldTime = BuffShieldTime;
		if (!IsBuffShield) {
			IsBuffShield = true;
			BuffShieldEffectObj.SetActive (true);
			if (IsDeBuffPoison) {
				TempDeBuffPoisonTime = 0;
			}
			if (IsDeBuffSpeed) {
				TempDeBuffSpeedTime = 0;
			}
		}
		if (DataManager.CurChapterTargetType == ChapterTargetTypeEnum.Protect) {
			Protege.Self.SetBuffShield ();
		}
		DataManager.Self.SetPlayEffectAC (ShieldEffectAC);
	}

	/// <summary>
	/// If the effect is already looping, a call only extends the timer. Otherwise the effect is
	/// restarted in loop mode when it is active, or activated when it is not.
	/// </summary>
	public void SetBombPropEffect (float bombPropEffectTime)
	{
		TempBombPropEffectTime = bombPropEffectTime;
		BombPropEffectObj.GetComponent <BombEffect> ().IsOver = false;
		if (!IsBombPropEffectLoop) {
			if (BombPropEffectObj.activeSelf) {
				BombPropEffectParticle.loop = true;
				BombPropEffectParticle.Play ();
			} else {
				BombPropEffectObj.SetActive (true);
			}
			IsBombPropEffectLoop = true;
		}
	}

	public void SetRecoverHPEffect ()
	{
		// Heals half of MaxHP and caps the result: at MaxHP 121 and 100 HP, the player gains 60,
		// giving 160, which is clamped to 121.
		CurHP = (int)CurHP + (int)(MaxHP * 0.5f);
		if ((int)CurHP > MaxHP) {
			CurHP = MaxHP;
		}
		RecoverHPEffectObj.SetActive (true);
		DataManager.Self.SetPlayEffectAC (PropEffectAC);
	}

	/// <summary>
	/// Gains stop at level 30. On a level-up, the overflow is passed back in recursively, so one
	/// large gain can raise several levels. Each level-up refills HP to the new MaxHP.
	/// </summary>
	public void UpEXP (int exp)
	{
		if ((int)DataManager.Self.SavePlayerLevel >= 30) {
			return;
		}
		DataManager.Self.SavePlayerExp = (int)DataManager.Self.SavePlayerExp + exp;
		if ((int)DataManager.Self.SavePlayerExp >= MaxEXP) {
			// Example: with MaxEXP 100, a stored 80 plus 50 gives 130. The player levels up, then
			// 30 is re-added against the new MaxEXP.
			int remainExp = (int)DataManager.Self.SavePlayerExp - MaxEXP;
			DataManager.Self.SavePlayerLevel++;
			SetLevelUpEffect ();
			MaxHP = (int)(HP * Mathf.Pow (HPMultipleUpWithLevel, (int)DataManager.Self.SavePlayerLevel));
			CurHP = MaxHP;
			DataManager.Self.SavePlayerExp = 0;
			MaxEXP = (int)(EXP * Mathf.Pow (EXPMultipleUpWithLevel, (int)DataManager.Self.SavePlayerLevel));
			UpEXP (remainExp);
		}
	}

	private void SetLevelUpEffect ()
	{
		LevelUpEffectObj.SetActive (true);
	}

	/// <summary>
	/// Each kill refreshes the combo window. The meter gains ComboKill + 2, so the first kill adds
	/// 3; from the 8th kill on, each kill adds 10.
	/// </summary>
	public void UpComboKill ()
	{
		ComboKill++;
		if (HighestComboKill < ComboKill) {
			HighestComboKill = ComboKill;
		}
		TempComboKillTime = ComboKillTime;
		if (ComboKill > 8) {
			UpViolent (10);
		} else {
			UpViolent (ComboKill + 2);
		}
	}

	/// <summary>
	/// Gains are ignored while violent mode runs and are capped at MaxViolent. SetViolent does not
	/// read this meter.
	/// </summary>
	public void UpViolent (int violent)
	{
		if (IsViolent) {
			return;
		} else {
			CurViolent += violent;
			if (CurViolent > MaxViolent) {
				CurViolent = MaxViolent;
			}
		}
	}

	/// <summary>
	/// Reset, then a shield; the shield also clears any active poison or slow.
	/// </summary>
	public void SetRevive ()
	{
		InitialiseData ();
		ReviveEffectObj.SetActive (true);
		SetBuffShield ();
	}

	public void SetGunLight ()
	{
		// The gun light flash is skipped while the hurt flash is running; a shot then only resets
		// its 0.05s timer.
		if (MaterialChangeTime <= 0) {
			GunLightObj.SetActive (true);
			IsGunLight = true;
			GunLightTime = 0.05f;
		} else {
			GunLightTime = 0.05f;
		}
	}

	/// <summary>
	/// Freezes game time and zooms the camera; the call is ignored once dead. The Celebrate state
	/// in Update undoes both, or pauses the game on a win.
	/// </summary>
	public void SetCelebrate ()
	{
		if (PlayerStateType != PlayerStateTypeEnum.Dead) {
			IsCelebrate = true;
			Time.timeScale = 0;
			CameraFollowScript.SetFieldOfView (25, 0.2f);
		}
	}

	/// <summary>
	/// A trial swap starts the TrialTime countdown and leaves the saved gun alone; a normal swap
	/// saves the index.
	/// </summary>
	public void ChangeGunInGame (int gunI, bool isTrial)
	{
		IsTrial = isTrial;
		if (IsTrial) {
			TempTrialTime = TrialTime;
		} else {
			DataManager.Self.SaveEquipGunI = gunI;
		}
		if (CurGunI != gunI) {
			// During a beat the gun objects are left untouched; when the beat ends, the model of
			// the new CurGunI is activated.
			if (!IsBeat) {
				PlayerFireScripts [CurGunI].gameObject.SetActive (false);
				PlayerFireScripts [gunI].gameObject.SetActive (true);
			}
			CurGunI = gunI;
			lastFireCD = PlayerFireScripts [CurGunI].CurFireCD;
			ThisAnimator.SetFloat ("FireCD", lastFireCD);
			JudgeCurGunType ();
			ThisAnimator.SetInteger ("GunType", CurGunType);
		}
	}

	/// <summary>
	/// Maps gun index to animator gun type: 0 gives 0, 1 and 5 give 1, and any other index gives 2.
	/// The type drives the GunType parameter and the reload clip name.
	/// </summary>
	private void JudgeCurGunType ()
	{
		if (CurGunI == 0) {
			CurGunType = 0;
		} else if (CurGunI == 1 || CurGunI == 5) {
			CurGunType = 1;
		} else {
			CurGunType = 2;
		}
	}

	public void ReceiveAttack (int attack)
	{
		// No damage is taken after a win, under a shield, while celebrating, or once HP is already
		// at or below zero.
		if (DataManager.Self.IsGameWin || IsBuffShield || IsCelebrate || (int)CurHP <= 0) {
			return;
		}
		// Only the first main chapter has every hit clamped to 1 damage.
		if (DataManager.CurChapterLevel == 0 && DataManager.CurChapterType == ChapterTypeEnum.Main) {
			attack = 1;
		}
		CurHP = (int)CurHP - attack;
		HurtNum++;
		MaterialChange ();

		// Death is set here directly, not through the state switch; Update's Dead case then waits
		// for the clip to end.
		if ((int)CurHP <= 0) {
			ThisAnimator.SetBool ("IsDead", true);
			PlayerStateType = PlayerStateTypeEnum.Dead;
		}
	}

	/// <summary>
	/// Only the first hit of a flash tints the model, plays the hurt sound and shows the hurt
	/// overlay; later hits just restart the 0.35 s timer.
	/// </summary>
	public void MaterialChange ()
	{
		if (MaterialChangeTime <= 0) {
			PlayerRenderer.material.color = DataManager.ColorRed;
			IsMaterialRed = true;
			MaterialChangeTime = 0.35f;
			DataManager.Self.SetPlayEffectAC (HurtAudioClip);
			GamePanel.Self.HurtBgObj.SetActive (true);
		} else {
			MaterialChangeTime = 0.35f;
		}
	}

	/// <summary>
	/// Hides the gun, shows the arm and loads TempBeatTime with the current cooldown, which Update
	/// then counts down. Update starts the Beat state from the IsBeat flag.
	/// </summary>
	public void SetBeatStart ()
	{
		if (Self.PlayerStateType != PlayerStateTypeEnum.Dead) {
			DataManager.Self.SetPlayEffectAC (BeatArmAC);
			IsBeat = true;
			IsBeatTarget = false;
			PlayerFireScripts [CurGunI].gameObject.SetActive (false);
			BeatArms [CurBeatArmI].ModelObj.SetActive (true);
			TempBeatTime = CurBeatAttackCD;
		}
	}

	/// <summary>
	/// Hits zombies in the danger range, and breakables within 3 units, that lie in the front half
	/// (angle under 90°) and are not blocked by an obstacle. Zombies also get a knockback impulse.
	/// The hit sound plays once if anything was struck.
	/// </summary>
	public void SetBeatTarget ()
	{
		Vector3 attackVec;
		Transform attackTF;
		bool isAudioPlay = false;
		
		for (int zombieI=0; zombieI<DataManager.DangerRangeWithinZombieTFs.Length; zombieI++) {
			attackTF = DataManager.DangerRangeWithinZombieTFs [zombieI];
			if (attackTF != null) {
				attackVec = attackTF.position - ThisTF.position;
				if (Vector3.Angle (attackVec, ThisTF.forward) < 90 && !CheckAttackMask (attackTF)) {
					isAudioPlay = true;
					Vector3 effectPos = attackTF.position;
					effectPos.y = 1.1f;
					ObjectBuffer.InstantiateObject (BeatArmEffectObj, effectPos, Quaternion.identity);

					attackVec.Normalize ();
					// The impulse points from the player to the zombie and has length equal to the
					// arm's Force.
					attackTF.rigidbody.AddForce (attackVec * BeatArms [CurBeatArmI].Force, ForceMode.Impulse);
					attackTF.GetComponent <Zombie> ().ReceiveAttack (GetBeatArmTotalAttack ());
				}
			}
		}
		
		for (int breakableI=0; breakableI<DataManager.CameraWithinBreakableTFs.Length; breakableI++) {
			attackTF = DataManager.CameraWithinBreakableTFs [breakableI];
			if (attackTF != null && Vector3.Distance (attackTF.position, ThisTF.position) <= 3) {
				attackVec = attackTF.position - ThisTF.position;
				if (Vector3.Angle (attackVec, ThisTF.forward) < 90 && !CheckAttackMask (attackTF)) {
					isAudioPlay = true;
					Vector3 effectPos = attackTF.position;
					effectPos.y = 1.1f;
					ObjectBuffer.InstantiateObject (BeatArmEffectObj, effectPos, Quaternion.identity);

					attackTF.GetComponent <Breakable> ().ReceiveAttack (GetBeatArmTotalAttack ());
				}
			}
		}

		if (isAudioPlay) {
			DataManager.Self.SetPlayEffectAC (BeatArms [CurBeatArmI].AttackAC);
		}
	}

	/// <summary>
	/// Blocked targets are ignored. While already attacking, only a danger-range target can replace
	/// the current one, so a target that is merely in view never displaces a danger-range target.
	/// </summary>
	public void FindZombie (bool isDangerRange, Transform theTF)
	{
		if (CheckAttackMask (theTF)) {
			return;
		}
		if (IsAttack) {
			if (isDangerRange && !IsAttackDangerRange) {
				AttackTargetTF = theTF;
				IsAttackDangerRange = true;
			}
		} else {
			AttackTargetTF = theTF;
			IsAttack = true;
			if (isDangerRange) {
				IsAttackDangerRange = true;
			} else {
				IsAttackDangerRange = false;
			}
		}
	}

	/// <summary>
	/// When the current target leaves the danger range, the first visible zombie in range takes its
	/// place; if there is none, the target is kept and the danger flag is cleared.
	/// </summary>
	public void ZombieLeaveDangerRange (Transform theTF)
	{
		if (theTF == AttackTargetTF) {
			Transform targetTF = SearchDangerRangeZombie ();
			if (targetTF != null) {
				AttackTargetTF = targetTF;
			} else {
				IsAttackDangerRange = false;
			}
		}
	}

	/// <summary>
	/// When the current target leaves the camera view, the first visible zombie in view is chosen;
	/// if there is none, attacking stops.
	/// </summary>
	public void ChangeCameraWithinZombie (Transform theTF)
	{
		if (theTF == AttackTargetTF) {
			for (int cameraWithinI=0; cameraWithinI<DataManager.CameraWithinZombieTFs.Length; cameraWithinI++) {
				if (DataManager.CameraWithinZombieTFs [cameraWithinI] != null && !CheckAttackMask (DataManager.CameraWithinZombieTFs [cameraWithinI])) {
					AttackTargetTF = DataManager.CameraWithinZombieTFs [cameraWithinI];
					return;
				}
			}
			AttackTargetTF = null;
			IsAttack = false;
		}
	}

	/// <summary>
	/// Danger-range zombies are preferred over ones merely in view; within each array, the first
	/// unblocked entry in order wins. If none qualify, targeting is cleared.
	/// </summary>
	public void ChangeZombie ()
	{
		for (int dangerRangeWithinI=0; dangerRangeWithinI<DataManager.DangerRangeWithinZombieTFs.Length; dangerRangeWithinI++) {
			if (DataManager.DangerRangeWithinZombieTFs [dangerRangeWithinI] != null && !CheckAttackMask (DataManager.DangerRangeWithinZombieTFs [dangerRangeWithinI])) {
				AttackTargetTF = DataManager.DangerRangeWithinZombieTFs [dangerRangeWithinI];
				IsAttack = true;
				IsAttackDangerRange = true;
				return;
			} 
		}
		
		for (int cameraWithinI=0; cameraWithinI<DataManager.CameraWithinZombieTFs.Length; cameraWithinI++) {
			if (DataManager.CameraWithinZombieTFs [cameraWithinI] != null && !CheckAttackMask (DataManager.CameraWithinZombieTFs [cameraWithinI])) {
				AttackTargetTF = DataManager.CameraWithinZombieTFs [cameraWithinI];
				IsAttack = true;
				IsAttackDangerRange = false;
				return;
			}
		}
		IsAttack = false;
		IsAttackDangerRange = false;
		AttackTargetTF = null;
	}

	public Transform SearchDangerRangeZombie ()
	{
		for (int dangerRangeWithinI=0; dangerRangeWithinI<DataManager.DangerRangeWithinZombieTFs.Length; dangerRangeWithinI++) {
			if (DataManager.DangerRangeWithinZombieTFs [dangerRangeWithinI] != null && !CheckAttackMask (DataManager.DangerRangeWithinZombieTFs [dangerRangeWithinI])) {
				return DataManager.DangerRangeWithinZombieTFs [dangerRangeWithinI];
			} 
		}
		return null;
	}

	/// <summary>
	/// Returns true when the line of sight is blocked. Both ends are flattened to the same height,
	/// so the target's or player's height does not change the result.
	/// </summary>
	public bool CheckAttackMask (Transform targetTF)
	{
		Vector3 playerPos = ThisTF.position;
		playerPos.y = DataManager.CheckAttackMaskY;
		Vector3 targetPos = targetTF.position;
		targetPos.y = DataManager.CheckAttackMaskY;
		return Physics.Linecast (playerPos, targetPos, DataManager.AttackLayerMask);
	}

	/// <summary>
	/// Starts an 8 s violent mode. Update keeps the player attacking while it lasts and drains
	/// CurViolent along the way.
	/// </summary>
	public void SetViolent ()
	{
		IsViolent = true;
		ViolentEffectObj.SetActive (true);
		TempViolentTime = ViolentTime;
		DataManager.Self.SetPlayEffectAC (ViolentAC);
	}

	/// <summary>
	/// Per-arm melee stats: damage rises by AttackUpWithLevel per level, the cooldown falls by
	/// AttackCDDownWithLevel per level, and Force scales the knockback.
	/// </summary>
	[Serializable]
	public class BeatArmClass
	{
		public GameObject ModelObj;
		public int Attack;
		public int AttackUpWithLevel;
		public float AttackCD;
		public float AttackCDDownWithLevel;
		public AudioClip AttackAC;
		public float Force = 30;
	}

	public enum PlayerStateTypeEnum
	{
		Attack,
		Idle,
		Reload,
		Dead,
		Beat,
		Celebrate
	}
}
