/*
 * Straight-flying zombie projectile. Each frame it raycasts ahead by exactly the distance it would
 * move, then either moves forward or, on a hit on ZombieBullentLayerMask, damages a player,
 * protege or breakable, spawns BombEffect and returns to the pool. Damage is fixed from the
 * current zombie level when the bullet is enabled.
 */
using System;
using UnityEngine;

public class ZombieBullent1 : MonoBehaviour {
	int CurAttack;

	public float Speed;

	public GameObject BombEffect;

	public AudioClip StartAC;

	Transform ThisTF;

	RaycastHit Hit;
	Transform HitTF;

	public ZombieLevelClass[] ZombieLevels = new ZombieLevelClass[5];

	private void Awake() {
		ThisTF = this.transform;
	}

	void OnEnable() {
		CurAttack = ZombieLevels[DataManager.CurZombieLevel].Attack;

		if (StartAC) {
			DataManager.Self.SetPlayEffectAC(StartAC);
		}
	}

	private void Start() {

	}

	private void Update() {
		// Paused frames skip both the ray and the movement.
		if (DataManager.IsDeltaTimeZero) {
			return;
		}

		if (Physics.Raycast(ThisTF.position, ThisTF.forward, out Hit, DataManager.DeltaTime * Speed, DataManager.ZombieBullentLayerMask)) {
			HitTF = Hit.transform;

			if (LayerMask.LayerToName(HitTF.gameObject.layer) == "Player") {
				// Snaps to the target's horizontal position at its own height, so the blast
				// appears on the target. Other obstacles use the exact hit point.
				ThisTF.position = new Vector3(HitTF.position.x, ThisTF.position.y, HitTF.position.z);

				HitTF.GetComponent<Player>().ReceiveAttack(CurAttack);
			} else if (LayerMask.LayerToName(HitTF.gameObject.layer) == "Protege") {
				ThisTF.position = new Vector3(HitTF.position.x, ThisTF.position.y, HitTF.position.z);

				HitTF.GetComponent<Protege>().ReceiveAttack(CurAttack);
			} else if (LayerMask.LayerToName(HitTF.gameObject.layer) == "Breakable") {
				ThisTF.position = new Vector3(HitTF.position.x, ThisTF.position.y, HitTF.position.z);

				HitTF.GetComponent<Breakable>().ReceiveAttack(CurAttack);
			} else {
				ThisTF.position = new Vector3(Hit.point.x, ThisTF.position.y, Hit.point.z);
			}

			ObjectBuffer.InstantiateObject(BombEffect, ThisTF.position, Quaternion.identity);

			ObjectBuffer.DestroyBufferObject(this.gameObject);
		} else {
			ThisTF.Translate(Vector3.forward * DataManager.DeltaTime * Speed);
		}
	}

	[Serializable]
	public class ZombieLevelClass {
		public int Attack;
	}
}
