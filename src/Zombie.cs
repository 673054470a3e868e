/*
 * Runs each enemy's life: OnEnable takes a slot in the shared DataManager.AllZombieTFs table and
 * starts it climbing. Update steps the animator-driven state machine and its timers every frame.
 * ReceiveAttack applies damage, shows health, and on death frees its table slots, pays EXP and
 * coins and picks a death path. ZombieAttackRange feeds IsAttact, TargetTF and AttackI from its
 * trigger, while this object's own triggers keep the shared camera and danger-range tables
 * current. A hit only lands once the animator reaches the chosen attack's AttackWithAnimator point
 * with the cooldown spent.
 */
using System;
using UnityEngine;

/// <summary>
/// Pooled enemy driven by a per-frame state machine (Climb, Idle, Move, Hurt, Attack, Dead). Pooled
/// objects are reused, so OnEnable and OnDisable reset the per-life state (HP, attack, speed,
/// target, violent and boss flags).
/// </summary>
public class Zombie : MonoBehaviour {
	/// <summary>
	/// Indexed by AttackI. Bullet attacks need FirePointTFs, which both the Attack state and the
	/// kill-self death iterate.
	/// </summary>
	public AttackClass[] Attacks;

	[NonSerialized]
	public ZombieStateEnum ZombieStateType;

	public Animator ThisAnimator;
	CapsuleCollider ThisCapsuleCollider;

	/// <summary>
	/// Base cooldown in seconds. CurAttackCD restarts from it each life, and the animator's attack
	/// speed is CurAttackCD divided by twice this value.
	/// </summary>
	public float AttackCD;
	public float MoveSpeed;
	[NonSerialized]
	public float CurMoveSpeed;
	/// <summary>
	/// Last speed sent to the animator. It is zero on a new instance, so the first Move frame
	/// always sends the ratio.
	/// </summary>
	float lastMoveSpeed;

	/// <summary>
	/// Kill EXP is EXP + EXPUpWithLevel * Level. With EXP 10, EXPUpWithLevel 5 and level 2, the
	/// player gets 20.
	/// </summary>
	public int EXP;
	public int EXPUpWithLevel;

	public Renderer ZombieRenderer;
	public GameObject VisualRangeObj;

	/// <summary>
	/// Index into Attacks and the suffix of the animator state checked as "Attack" + AttackI.
	/// ZombieAttackRange rewrites it when it rerolls the attack.
	/// </summary>
	[NonSerialized]
	public int AttackI;

	public KillSelfClass KillSelf;
	/// <summary>
	/// Kill-self flicker: the timer counts down from 0.3 s. Each time it runs out, the texture
	/// flips between ZombieTexture and KillSelfTexture and BeforeDestroyAC plays.
	/// </summary>
	bool IsKillSelfTexture;
	float TempKillSelfTextureTime;

	public GameObject DeadEffect1;
	public GameObject DeadEffect2;
	public GameObject DirectAttackEffect;
	/// <summary>
	/// 0 or 1, picked at death. It selects which "Dead" + DeadTypeI state Update waits for.
	/// </summary>
	int DeadTypeI;

	/// <summary>
	/// Read from DataManager.CurZombieLevel at enable and used to index Levels, so it must stay
	/// below Levels.Length.
	/// </summary>
	int Level;
	public LevelClass[] Levels = new LevelClass[5];

	int MaxHP;
	int CurHP;
	int CurAttack;
	float CurAttackCD;
	/// <summary>
	/// Remaining cooldown. Update counts it down, and an attack is only started or fired while it
	/// is at or below 0.
	/// </summary>
	float TempAttackCD;

	Transform ThisTF;

	[NonSerialized]
	public Transform TargetTF;
	/// <summary>
	/// IsAttact is set by ZombieAttackRange while a target is inside the attack sphere.
	/// IsAttactMask is recomputed every frame and blocks attacks while something on AttackLayerMask
	/// lies between player and zombie.
	/// </summary>
	[NonSerialized]
	public bool IsAttact, IsAttactMask;

	/// <summary>
	/// Keeps the flinch to at most once per second.
	/// </summary>
	float tempHurtTime;
	[NonSerialized]
	public bool IsHurt;

	bool IsViolent;
	public GameObject ViolentEffect;

	/// <summary>
	/// Reset on disable, so it must be set again for each life in which this zombie is a boss.
	/// While it is set, Update needs HintPositionScript.
	/// </summary>
	public bool IsBoss;
	[NonSerialized]
	public HintPosition HintPositionScript;

	/// <summary>
	/// Slots this zombie holds in the shared DataManager tables, or -1 when it holds none. These
	/// let each release clear only its own entry.
	/// </summary>
	int CameraWithinIndex = -1, DangerRangeWithinIndex = -1, AllIndex = -1;

	/// <summary>
	/// Makes the attack's release sound play once per attack. It is reset when the attack ends and
	/// on enable.
	/// </summary>
	bool IsPlayReleaseAC;

	private void Awake() {
		ThisTF = this.transform;

		ThisCapsuleCollider = this.gameObject.GetComponent<CapsuleCollider>();
	}

	void OnEnable() {
		IsPlayReleaseAC = false;

		Level = DataManager.CurZombieLevel;

		MaxHP = Levels[Level].HP;
		CurHP = MaxHP;
		CurAttack = Levels[Level].Attack;
		CurAttackCD = AttackCD;
		CurMoveSpeed = MoveSpeed;

		// Takes the first free slot in the shared zombie table. The death path in ReceiveAttack
		// frees it again.
		for (int i = 0; i < DataManager.AllZombieTFs.Length; i++) {
			if (DataManager.AllZombieTFs[i] == null) {
				DataManager.AllZombieTFs[i] = ThisTF;
				AllIndex = i;

				break;
			}
		}

		VisualRangeObj.SetActive(true);

		// Climb lasts until the animator reaches Idle, and the capsule collider only turns on at
		// that point.
		ZombieStateType = ZombieStateEnum.Climb;
	}

	void OnDisable() {
		IsViolent = false;
		ViolentEffect.SetActive(false);

		IsBoss = false;

		IsAttact = false;
		TargetTF = null;
		IsHurt = false;
	}

	private void Start() {

	}

	Vector3 TempPlayerV3, TempZombieV3;
	AnimatorStateInfo stateInfo;

	void Update() {
		if (IsBoss) {
			HintPositionScript.SetHintPosition(HPPointTF.position);
		}

		// Both ends are flattened to CheckAttackMaskY, so the wall test runs along a horizontal
		// line at that height.
		TempPlayerV3 = Player.ThisTF.position;
		TempPlayerV3.y = DataManager.CheckAttackMaskY;
		TempZombieV3 = ThisTF.position;
		TempZombieV3.y = DataManager.CheckAttackMaskY;

		if (TargetTF && Physics.Linecast(TempPlayerV3, TempZombieV3, DataManager.AttackLayerMask)) {
			IsAttactMask = true;
		} else {
			IsAttactMask = false;
		}

		// Layer 0 state info, read by the Climb, Hurt, Attack and Dead cases to wait for clips.
		stateInfo = ThisAnimator.GetCurrentAnimatorStateInfo(0);

		switch (ZombieStateType) {
			case ZombieStateEnum.Climb:
				if (stateInfo.IsName("Idle")) {
					ThisCapsuleCollider.enabled = true;
					ZombieStateType = ZombieStateEnum.Idle;
				}

				break;
			case ZombieStateEnum.Idle:
				// Order matters. Hurt beats attacking, and an attack needs the cooldown spent and
				// a clear line. Otherwise, a zombie that has a target but is out of range starts
				// moving.
				if (IsHurt) {
					ThisAnimator.SetBool("IsHurt", true);

					ZombieStateType = ZombieStateEnum.Hurt;
				} else if (IsAttact && TempAttackCD <= 0 && !IsAttactMask) {
					// Animator speed parameters are ratios. With AttackCD 2 and a violent
					// CurAttackCD of 1.4 this gives 1.4/4 = 0.35.
					ThisAnimator.SetFloat("AttackCD", CurAttackCD / (AttackCD * 2));
					ThisAnimator.SetInteger("Attack", AttackI);

					ZombieStateType = ZombieStateEnum.Attack;
				} else if (!IsAttact && TargetTF != null) {
					ThisAnimator.SetBool("IsMove", true);

					ZombieStateType = ZombieStateEnum.Move;
				}

				break;
			case ZombieStateEnum.Move:
				// Only pushes the speed ratio to the animator when it changes, because slows and
				// violent mode alter CurMoveSpeed at runtime. CurMoveSpeed must stay non-zero or
				// the ratio divides by zero.
				if (lastMoveSpeed != CurMoveSpeed) {
					lastMoveSpeed = CurMoveSpeed;

					ThisAnimator.SetFloat("MoveSpeed", MoveSpeed / (CurMoveSpeed * 2));
				}

				if (IsHurt) {
					ThisAnimator.SetBool("IsHurt", true);
					ThisAnimator.SetBool("IsMove", false);
					ZombieStateType = ZombieStateEnum.Hurt;
				} else if (IsAttact && !IsAttactMask) {
					ThisAnimator.SetBool("IsMove", false);

					ZombieStateType = ZombieStateEnum.Idle;
				}

				break;
			case ZombieStateEnum.Hurt:
				// normalizedTime above 1 means the Hurt clip has played through once. The name
				// check ignores the previous state's time while the transition is still running.
				if (stateInfo.normalizedTime > 1 && stateInfo.IsName("Hurt")) {
					IsHurt = false;

					ThisAnimator.SetBool("IsHurt", false);

					ZombieStateType = ZombieStateEnum.Idle;
				}

				break;
			case ZombieStateEnum.Attack:
				// Plays the attack's release sound once on the first Attack frame.
				if (!IsPlayReleaseAC) {
					IsPlayReleaseAC = true;

					if (Attacks[AttackI].ReleaseAC) {
						DataManager.Self.SetPlayEffectAC(Attacks[AttackI].ReleaseAC);
					}
				}

				if (KillSelf.IsKillSelf) {
					TempKillSelfTextureTime -= DataManager.DeltaTime;

					if (TempKillSelfTextureTime <= 0) {
						if (IsKillSelfTexture) {
							ZombieRenderer.material.SetTexture(0, KillSelf.ZombieTexture);

							IsKillSelfTexture = false;
						} else {
							ZombieRenderer.material.SetTexture(0, KillSelf.KillSelfTexture);

							IsKillSelfTexture = true;
						}

						TempKillSelfTextureTime = 0.3f;

						DataManager.Self.SetPlayEffectAC(KillSelf.BeforeDestroyAC);
					}
				}

				// Fires when normalizedTime reaches AttackWithAnimator (0.45 by default) in the
				// matching Attack state. Setting TempAttackCD here sends later frames of the same
				// clip to the else branch, which waits for the clip to end.
				if (stateInfo.normalizedTime >= Attacks[AttackI].AttackWithAnimator && stateInfo.IsName("Attack" + AttackI)) {
					if (TempAttackCD <= 0) {
						TempAttackCD = CurAttackCD;

						// Melee hits only land if the target is still within Range + 1. A target
						// that stepped away is not damaged.
						if (Attacks[AttackI].Bullent == null) {
							if (TargetTF == Player.ThisTF && Vector3.Distance(Player.ThisTF.position, ThisTF.position) < Attacks[AttackI].Range + 1) {
								TargetTF.GetComponent<Player>().ReceiveAttack(CurAttack);

								ObjectBuffer.InstantiateObject(DirectAttackEffect, Player.ThisTF.position, Quaternion.identity);
							} else if (TargetTF == Protege.ThisTF && Vector3.Distance(Protege.ThisTF.position, ThisTF.position) < Attacks[AttackI].Range + 1) {
								TargetTF.GetComponent<Protege>().ReceiveAttack(CurAttack);

								ObjectBuffer.InstantiateObject(DirectAttackEffect, Protege.ThisTF.position, Quaternion.identity);
							}
						} else {
							// A kill-self attacker deals itself lethal damage. ReceiveAttack then
							// fires its bullets from the fire points and releases it.
							if (KillSelf.IsKillSelf) {
								ReceiveAttack(10000);
							} else {
								for (int i = 0; i < Attacks[AttackI].FirePointTFs.Length; i++) {
									// Keeps only the fire point's yaw, so bullets leave level.
									ObjectBuffer.InstantiateObject(Attacks[AttackI].Bullent, Attacks[AttackI].FirePointTFs[i].position, Quaternion.Euler(0, Attacks[AttackI].FirePointTFs[i].eulerAngles.y, 0));
								}
							}
						}
					} else {
						// After the clip ends, a normal zombie clears the animator's attack choice
						// with -1. It returns to Idle if still in range, or resumes chasing
						// otherwise. A kill-self zombie stays in Attack.
						if (!KillSelf.IsKillSelf && stateInfo.normalizedTime > 1) {
							IsPlayReleaseAC = false;

							ThisAnimator.SetInteger("Attack", -1);

							if (IsAttact) {
								ZombieStateType = ZombieStateEnum.Idle;
							} else {
								ThisAnimator.SetBool("IsMove", true);

								ZombieStateType = ZombieStateEnum.Move;
							}
						}
					}
				}

				break;
			case ZombieStateEnum.Dead:
				// Releases the object only after the chosen death clip has finished. A boss also
				// sets IsGameWin.
				if (stateInfo.normalizedTime > 1 && stateInfo.IsName("Dead" + DeadTypeI)) {
					if (IsBoss) {
						DataManager.Self.IsGameWin = true;
					}

					ObjectBuffer.DestroyBufferObject(this.gameObject);
				}

				break;
		}

		// The red hit tint from MaterialChange is undone here once its timer runs out.
		if (IsMaterialRed) {
			if (MaterialChangeTime > 0) {
				MaterialChangeTime -= DataManager.DeltaTime;
			} else {
				ZombieRenderer.material.color = DataManager.ColorOriginal;

				IsMaterialRed = false;
			}
		}

		if (TempAttackCD > 0) {
			TempAttackCD -= DataManager.DeltaTime;
		}

		if (tempHurtTime > 0) {
			tempHurtTime -= DataManager.DeltaTime;
		}

		// A normal zombie's floating health bar lives for 2 s after the hit that showed it and
		// follows the zombie until it is released.
		if (!IsBoss && TempHPTime > 0) {
			TempHPTime -= DataManager.DeltaTime;

			if (TempHPTime <= 0) {
				// Returns the bar to the pool when its time is up. Until then, it is moved to the
				// zombie every frame.
				ObjectBuffer.DestroyBufferObject(HpParentRTF.gameObject);
			} else {
				SetHpUiPosition();
			}
		}
	}

	public void ReceiveAttack(int attack) {
		// Hits on a zombie already at 0 HP are ignored, so the death path runs only once.
		if (CurHP <= 0) {
			return;
		}

		CurHP -= attack;

		if (HurtAC) {
			DataManager.Self.SetPlayEffectAC(HurtAC, 0.5f);
		}

		if (CurHP < 0) {
			CurHP = 0;
		}

		MaterialChange();

		if (IsBoss) {
			GamePanel.Self.ChangeBossHp((float)CurHP / MaxHP);
		} else {
			// A bar is taken from the pool only when none is showing. Later hits reuse it without
			// extending its timer.
			if (TempHPTime <= 0) {
				HpParentRTF = ObjectBuffer.InstantiateObject(ObjectBufferPanel.Self.ZombieHpObj, HPPointTF.position, Quaternion.identity).GetComponent<RectTransform>();
				HpImage = HpParentRTF.Find("Hp").GetComponent<UnityEngine.UI.Image>();

				TempHPTime = 2f;
			}

			// For example, MaxHP 100 and CurHP 35 give a fill of 0.35.
			HpImage.fillAmount = (float)CurHP / MaxHP;
		}

		// Only objects tagged "Zombie" flinch, and tempHurtTime limits this to once per second.
		if (!IsHurt && this.gameObject.tag == "Zombie" && tempHurtTime <= 0) {
			IsHurt = true;

			tempHurtTime = 1f;
		}

		if (CurHP <= 0) {
			if (IsBoss) {
				GamePanel.Self.HideBossHp();
			} else {
				// Releases a showing bar at once instead of waiting for its timer.
				if (TempHPTime > 0) {
					ObjectBuffer.DestroyBufferObject(HpParentRTF.gameObject);

					TempHPTime = 0;
				}

				if (this.gameObject.tag == "Zombie") {
					// Each of Num rolls drops a coin with probability Chance. Num 3 and Chance 0.5
					// average 1.5 coins. Objects not tagged "Zombie" use the super-coin table.
					for (int i = 0; i < AllChapterManager.Self.ZombieCoinChances[DataManager.CurZombieLevel].Num; i++) {
						if (AllChapterManager.Self.ZombieCoinChances[DataManager.CurZombieLevel].Chance > UnityEngine.Random.Range(0f, 1f)) {
							ObjectBuffer.InstantiateObject(DataManager.Self.CoinObj, ThisTF.position, Quaternion.identity);
						}
					}
				} else {
					for (int i = 0; i < AllChapterManager.Self.ZombieSuperCoinChances[DataManager.CurZombieLevel].Num; i++) {
						if (AllChapterManager.Self.ZombieSuperCoinChances[DataManager.CurZombieLevel].Chance > UnityEngine.Random.Range(0f, 1f)) {
							ObjectBuffer.InstantiateObject(DataManager.Self.CoinObj, ThisTF.position, Quaternion.identity);
						}
					}
				}
			}

			// Frees the shared zombie slot and marks this object as holding none.
			DataManager.AllZombieNumber--;
			DataManager.CurKillNumber++;

			DataManager.AllZombieTFs[AllIndex] = null;
			AllIndex = -1;

			// Clears its camera and danger-range slots before the player is told with
			// ChangeZombie.
			CameraWithinReduce();
			DangerRangeWithinReduce();

			Player.Self.ChangeZombie();

			// The collider goes off so the body no longer collides while the death clip plays.
			ThisCapsuleCollider.enabled = false;

			// The integer Range excludes its maximum, so this gives 0 or 1.
			DeadTypeI = UnityEngine.Random.Range(0, 2);
			ThisAnimator.SetInteger("Dead", DeadTypeI);

			ZombieStateType = ZombieStateEnum.Dead;

			Player.Self.UpEXP(EXP + EXPUpWithLevel * Level);
			Player.Self.UpComboKill();

			// Kill-self restores the normal texture, fires at every fire point and releases the
			// object at once, with no Dead clip. Objects tagged "SuperZombie", and one normal
			// zombie in five (Range(0, 5) == 0), leave DeadEffect1 and stay for the Dead state to
			// release. All others play a sound, spawn DeadEffect2 and are released at once.
			if (KillSelf.IsKillSelf) {
				ZombieRenderer.material.SetTexture(0, KillSelf.ZombieTexture);

				for (int i = 0; i < Attacks[AttackI].FirePointTFs.Length; i++) {
					ObjectBuffer.InstantiateObject(Attacks[AttackI].Bullent, Attacks[AttackI].FirePointTFs[i].position, Quaternion.identity);
				}

				ObjectBuffer.DestroyBufferObject(this.gameObject);
			} else if (this.gameObject.tag == "SuperZombie" || UnityEngine.Random.Range(0, 5) == 0) {
				ObjectBuffer.InstantiateObject(DeadEffect1, new Vector3(ThisTF.position.x, 0.01f, ThisTF.position.z), Quaternion.identity);
			} else {
				DataManager.Self.SetPlayEffectAC(DataManager.Self.ZombieNormalDeadAudioClip, 0.5f);

				ObjectBuffer.InstantiateObject(DeadEffect2, ThisTF.position, Quaternion.identity);

				ObjectBuffer.DestroyBufferObject(this.gameObject);
			}
		}

		// Being hit by anything makes an idle zombie start chasing the player; a dead one, maybe
		// back in the pool already, is left without a target.
		if (TargetTF == null && CurHP > 0) {
			TargetTF = Player.ThisTF;
		}
	}

	bool IsMaterialRed;
	float MaterialChangeTime;

	/// <summary>
	/// Tints the zombie red for 0.15 s. A hit during the tint only restarts the timer, and Update
	/// restores ColorOriginal when it runs out.
	/// </summary>
	public void MaterialChange() {
		if (MaterialChangeTime <= 0) {
			ZombieRenderer.material.color = DataManager.ColorRed;

			IsMaterialRed = true;

			MaterialChangeTime = 0.15f;
		} else {
			MaterialChangeTime = 0.15f;
		}
	}

	/// <summary>
	/// Entering the player-range or camera volume takes a slot in the matching shared table and
	/// tells the player. OnTriggerExit frees it.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (LayerMask.LayerToName(other.gameObject.layer) == "PlayerRange") {
			DangerRangeWithinAdd();
			Player.Self.FindZombie(true, ThisTF);
		} else if (LayerMask.LayerToName(other.gameObject.layer) == "MainCamera") {
			CameraWithinAdd();
			Player.Self.FindZombie(false, ThisTF);
		}
	}

	void OnTriggerExit(Collider other) {
		if (LayerMask.LayerToName(other.gameObject.layer) == "PlayerRange") {
			DangerRangeWithinReduce();

			Player.Self.ZombieLeaveDangerRange(ThisTF);
		} else if (LayerMask.LayerToName(other.gameObject.layer) == "MainCamera") {
			CameraWithinReduce();

			Player.Self.ChangeCameraWithinZombie(ThisTF);
		}
	}

	/// <summary>
	/// Takes the first free slot in the shared camera table and keeps its index for
	/// CameraWithinReduce. A full table only logs an error.
	/// </summary>
	public void CameraWithinAdd() {
		int i;

		bool IsFind = false;

		for (i = 0; i < DataManager.CameraWithinZombieTFs.Length; i++) {
			if (DataManager.CameraWithinZombieTFs[i] == null) {
				DataManager.CameraWithinZombieTFs[i] = ThisTF;

				IsFind = true;

				break;
			}
		}

		if (IsFind) {
			CameraWithinIndex = i;
		} else {
			Debug.LogError("数组溢出");
		}

		DataManager.CameraZombie++;
	}

	/// <summary>
	/// When no slot is held this changes nothing, so both OnTriggerExit and the death path can call
	/// it.
	/// </summary>
	public void CameraWithinReduce() {
		if (CameraWithinIndex >= 0) {
			DataManager.CameraWithinZombieTFs[CameraWithinIndex] = null;

			DataManager.CameraZombie--;
		}

		CameraWithinIndex = -1;
	}

	/// <summary>
	/// Same slot scheme as CameraWithinAdd, for the danger-range table and without a counter.
	/// </summary>
	public void DangerRangeWithinAdd() {
		int i;

		bool IsFind = false;

		for (i = 0; i < DataManager.DangerRangeWithinZombieTFs.Length; i++) {
			if (DataManager.DangerRangeWithinZombieTFs[i] == null) {
				DataManager.DangerRangeWithinZombieTFs[i] = ThisTF;

				IsFind = true;

				break;
			}
		}

		if (IsFind) {
			DangerRangeWithinIndex = i;
		} else {
			Debug.LogError("数组溢出");
		}
	}

	public void DangerRangeWithinReduce() {
		if (DangerRangeWithinIndex >= 0) {
			DataManager.DangerRangeWithinZombieTFs[DangerRangeWithinIndex] = null;
		}

		DangerRangeWithinIndex = -1;
	}

	public void SetViolent() {
		// Violent mode applies at most once per life and never to a "SuperZombie". It halves
		// current HP (rounding down, but leaving at least 1 so the zombie stays killable) and
		// doubles attack.
		if (!IsViolent && this.gameObject.tag != "SuperZombie") {
			CurAttack *= 2;
			CurHP = Mathf.Max((int)(CurHP * 0.5f), 1);
			// With MoveSpeed 2, CurMoveSpeed becomes 2.4, and the animator's move ratio becomes 2
			// / 4.8, about 0.42. A cooldown of 2 becomes 1.4.
			CurMoveSpeed *= 1.2f;
			CurAttackCD *= 0.7f;

			IsViolent = true;

			ViolentEffect.SetActive(true);
		}
	}

	/// <summary>
	/// Places the critical-hit text at height 1.2, pulled 2 units toward the main camera. Nothing
	/// appears once the zombie is dead.
	/// </summary>
	public void SetCriticalObj() {
		if (CurHP > 0) {
			Vector3 TempCriticalV3 = ThisTF.position;

			TempCriticalV3.y = 1.2f;

			TempCriticalV3 += (Camera.main.transform.position - TempCriticalV3).normalized * 2f;

			ObjectBuffer.InstantiateObject(DataManager.Self.CriticalTextObj, TempCriticalV3, Quaternion.identity);
		}
	}

	/// <summary>
	/// One entry per zombie level. HP and Attack become MaxHP and CurAttack at enable.
	/// </summary>
	[Serializable]
	public class LevelClass {
		public int HP;
		public int Attack;
	}

	/// <summary>
	/// Range sizes the attack sphere and the melee reach (Range + 1). Weight sets the odds of
	/// ZombieAttackRange picking it, and AttackWithAnimator is the normalized clip time of the hit.
	/// A null Bullent makes the attack melee.
	/// </summary>
	[Serializable]
	public class AttackClass {
		public float Range;

		public int Weight;

		public float AttackWithAnimator = 0.45f;

		public GameObject Bullent;

		public Transform[] FirePointTFs;

		public AudioClip ReleaseAC;
	}

	/// <summary>
	/// Turns the attack into a suicide. The zombie flickers between the two textures while
	/// attacking, and at death fires its bullets and vanishes.
	/// </summary>
	[Serializable]
	public class KillSelfClass {
		public bool IsKillSelf;

		public Texture ZombieTexture;
		public Texture KillSelfTexture;

		public AudioClip BeforeDestroyAC;
	}

	/// <summary>
	/// Projects HPPointTF to the screen with the main camera, then back to world space with the UI
	/// camera at z 1, so the bar sits over the zombie.
	/// </summary>
	void SetHpUiPosition() {
		Vector3 TempHpUiV3 = Camera.main.WorldToScreenPoint(HPPointTF.position);

		TempHpUiV3 = UIManager.Self.UICamera.ScreenToWorldPoint(TempHpUiV3);

		TempHpUiV3.z = 1f;

		HpParentRTF.transform.position = TempHpUiV3;
	}

	/// <summary>
	/// World anchor for the floating health bar and the boss hint marker.
	/// </summary>
	public Transform HPPointTF;

	public AudioClip HurtAC;

	RectTransform HpParentRTF;
	UnityEngine.UI.Image HpImage;

	/// <summary>
	/// Seconds left on the floating bar. Zero means no bar is held.
	/// </summary>
	float TempHPTime;
}
