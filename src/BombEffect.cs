/*
 * Keeps a bomb effect on the player's horizontal position at its own height and plays its clip
 * every half second until IsOver is set. Zombies hit by its particles take damage.
 */
using UnityEngine;

public class BombEffect : MonoBehaviour {

    public AudioClip AC;
    private float TempAudioTime;
	public bool IsOver;

	Transform ThisTF;

	Vector3 TempV3;

	void Awake ()
	{
		ThisTF = transform;
	}

	void Update ()
	{
        TempV3 = Player.ThisTF.position;
        TempV3.y = ThisTF.position.y;
        ThisTF.position = TempV3;

        if (!IsOver)
        {
            TempAudioTime += DataManager.DeltaTime;

            if (TempAudioTime >= 0.5f)
            {
                TempAudioTime = 0;
                if (AC)
                {
                    DataManager.Self.SetPlayEffectAC(AC);
                }
            }
        }
	}

	void OnParticleCollision (GameObject theObj)
	{
		// Expects the hit object's parent to carry a Zombie component.
		theObj.transform.parent.GetComponent<Zombie> ().ReceiveAttack (Player.Self.BombPropEffectAttack);
	}
}
