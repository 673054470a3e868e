/*
 * One-shot area attack applied as soon as it is enabled. The player, the protege if present, and
 * each breakable in the camera-visible table within AttackMaxDistance take the current level's
 * damage.
 */
using System;
using UnityEngine;

public class ZombieBullent2 : MonoBehaviour {
	int CurAttack;

	public float AttackMaxDistance = 4f;

	public AudioClip StartAC;

	Transform ThisTF;

	Transform TempTF;

	public ZombieLevelClass[] ZombieLevels = new ZombieLevelClass[5];

	private void Awake() {
		ThisTF = this.transform;
	}

	void OnEnable() {
		CurAttack = ZombieLevels[DataManager.CurZombieLevel].Attack;

		if (Vector3.Distance(ThisTF.position, Player.ThisTF.position) < AttackMaxDistance) {
			Player.Self.ReceiveAttack(CurAttack);
		}

		if (Protege.ThisTF != null && Vector3.Distance(ThisTF.position, Protege.ThisTF.position) < AttackMaxDistance) {
			Protege.Self.ReceiveAttack(CurAttack);
		}

		for (int i = 0; i < DataManager.CameraWithinBreakableTFs.Length; i++) {
			TempTF = DataManager.CameraWithinBreakableTFs[i];

			// Breakables use <= while the player and protege use <, so only breakables are hit
			// exactly at the edge.
			if (TempTF != null && Vector3.Distance(ThisTF.position, TempTF.position) <= AttackMaxDistance) {
				TempTF.GetComponent<Breakable>().ReceiveAttack(CurAttack);
			}
		}

		if (StartAC) {
			DataManager.Self.SetPlayEffectAC(StartAC);
		}
	}

	private void Start() {

	}

	[Serializable]
	public class ZombieLevelClass {
		public int Attack;
	}
}
