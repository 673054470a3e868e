/*
 * Ground effect that checks, from the moment it is enabled, whether the player is within
 * AttackMaxDistance and applies poison, a slow or direct damage. It repeats every 0.2 s unless
 * IsEffectOnce is set. When IsAutoDestroy is set, a second coroutine returns it to the pool after
 * DestroyTime.
 */
using System;
using System.Collections;
using UnityEngine;

public class ZombieEffect : MonoBehaviour {
	int CurAttack;

	Transform ThisTF;

	public bool IsAutoDestroy;
	public float DestroyTime;

	public bool IsEffectOnce;

	public float AttackMaxDistance = 3f;

	public float BuffCD;
	public float BuffTime;

	public EffectTypeEnum EffectType;

	public ZombieLevelClass[] ZombieLevels = new ZombieLevelClass[5];

	public AudioClip EffectAC;

	private void Awake() {
		ThisTF = this.transform;
	}

	void OnEnable() {
		if (EffectAC) {
			DataManager.Self.SetPlayEffectAC(EffectAC);
		}

		// Read on every enable, so a pooled effect uses the level current at that moment.
		CurAttack = ZombieLevels[DataManager.CurZombieLevel].Attack;

		StartCoroutine(SetEffect());

		if (IsAutoDestroy) {
			StartCoroutine(Destroy());
		}
	}

	IEnumerator SetEffect() {
		while (true) {
			if (Vector3.Distance(ThisTF.position, Player.ThisTF.position) < AttackMaxDistance) {
				switch (EffectType) {
					case EffectTypeEnum.Poison:
						// Passes the level's attack, BuffTime and BuffCD on to the player's
						// poison.
						Player.Self.SetDeBuffPoison(CurAttack, BuffTime, BuffCD);

						break;
					case EffectTypeEnum.Speed:
						// A slow always multiplies speed by 0.7, for BuffTime seconds from the
						// prefab; BuffCD is not used by a slow.
						Player.Self.SetDeBuffSpeed(0.7f, BuffTime);

						break;
					case EffectTypeEnum.Attack:
						Player.Self.ReceiveAttack(CurAttack);

						break;
				}
			}

			if (IsEffectOnce) {
				break;
			} else {
				// Checks repeat every 0.2 s, so a player standing 1 s in an Attack effect takes
				// CurAttack about five times.
				yield return new WaitForSeconds(0.2f);
			}
		}
	}

	IEnumerator Destroy() {
		yield return new WaitForSeconds(DestroyTime);

		ObjectBuffer.DestroyBufferObject(this.gameObject);
	}

	[Serializable]
	public class ZombieLevelClass {
		public int Attack;
	}

	public enum EffectTypeEnum {
		Poison, Speed, Attack
	}
}
