/*
 * A sphere trigger decides whether a zombie may attack, and whom. Entering the Player or Protege
 * layer sets the zombie's TargetTF and IsAttact, and the protege takes over from a player who is
 * already targeted. With more than one attack, it rerolls the attack every AttackChangeCD seconds
 * while the zombie is moving or idle, and resizes the sphere to the new range.
 */
using UnityEngine;

public class ZombieAttackRange : MonoBehaviour {
	public Zombie ZombieScript;

	SphereCollider ThisSphereCollider;

	public float AttackChangeCD = 3f;

	float TempAttackChangeCD;

	/// <summary>
	/// Sum of all attack weights. It stays 0 with a single attack, which never rerolls.
	/// </summary>
	int AllWeight;

	bool IsMultipleAttack;

	int RandomWeight;

	private void Awake() {
		ThisSphereCollider = this.gameObject.GetComponent<SphereCollider>();
	}

	private void Start() {
		// The radius starts at the first attack's range; with several attacks Update changes it
		// with the attack. Attacks must contain at least one entry.
		ThisSphereCollider.radius = ZombieScript.Attacks[0].Range;

		if (ZombieScript.Attacks.Length > 1) {
			IsMultipleAttack = true;

			for (int i = 0; i < ZombieScript.Attacks.Length; i++) {
				AllWeight += ZombieScript.Attacks[i].Weight;
			}
		}
	}

	private void Update() {
		if (IsMultipleAttack) {
			// The reroll waits until the zombie is idle or moving, so it never swaps mid-attack.
			if (TempAttackChangeCD < AttackChangeCD) {
				TempAttackChangeCD += DataManager.DeltaTime;
			} else {
				if (ZombieScript.ZombieStateType == ZombieStateEnum.Move || ZombieScript.ZombieStateType == ZombieStateEnum.Idle) {
					TempAttackChangeCD = 0;

					// Weighted pick: with weights 1 and 3, a roll of 0 picks attack 0 and rolls 1
					// to 3 pick attack 1.
					RandomWeight = Random.Range(0, AllWeight);

					for (int i = 0; i < ZombieScript.Attacks.Length; i++) {
						RandomWeight -= ZombieScript.Attacks[i].Weight;

						if (RandomWeight < 0) {
							if (ZombieScript.AttackI != i) {
								// Drops the current attack and toggles the collider, so targets
								// inside the new radius trigger entry again.
								ZombieScript.IsAttact = false;
								ThisSphereCollider.enabled = false;

								ZombieScript.AttackI = i;

								ThisSphereCollider.radius = ZombieScript.Attacks[i].Range;

								ThisSphereCollider.enabled = true;
							}

							break;
						}
					}
				}
			}
		}
	}

	void OnTriggerEnter(Collider other) {
		if (LayerMask.LayerToName(other.gameObject.layer) == "Player") {
			if (!ZombieScript.IsAttact) {
				ZombieScript.TargetTF = Player.ThisTF;

				ZombieScript.IsAttact = true;
			}
		} else if (LayerMask.LayerToName(other.gameObject.layer) == "Protege") {
			if (!ZombieScript.IsAttact) {
				ZombieScript.TargetTF = Protege.ThisTF;

				ZombieScript.IsAttact = true;
			} else {
				if (ZombieScript.TargetTF != Protege.ThisTF) {
					ZombieScript.TargetTF = Protege.ThisTF;

					ZombieScript.IsAttact = true;
				}
			}
		}
	}

	void OnTriggerExit(Collider other) {
		if (LayerMask.LayerToName(other.gameObject.layer) == "Player") {
			// Leaving only stops the attack if the player was the current target.
			if (ZombieScript.TargetTF == Player.ThisTF) {
				ZombieScript.IsAttact = false;
			}
		} else if (LayerMask.LayerToName(other.gameObject.layer) == "Protege") {
			ZombieScript.IsAttact = false;
			// Off and on again, so a player still inside enters again and is attacked instead.
			ThisSphereCollider.enabled = false;
			ThisSphereCollider.enabled = true;
		}
	}
}
