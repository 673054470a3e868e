/*
 * Makes a delayed area hit when the skill object is enabled. It reads the attack for the current
 * zombie level, waits EffectWaitTime, and then slows the player and deals that attack if the
 * player is within EffectDistance.
 */
using UnityEngine;
using System.Collections;

public class ZombieSkill : MonoBehaviour {
    [System.Serializable]
    public class ZombieLevelClass
    {
        public int Attack;
    }

    public float EffectDistance;
    public float EffectWaitTime;
    public ZombieLevelClass[] ZombieLevels = new ZombieLevelClass[5];
    Transform ThisTF;
    int CurAttack;
    bool IsAttack;

    void Awake()
    {
        ThisTF = transform;
    }

    void OnEnable()
    {
        // DataManager.CurZombieLevel must be a valid index into ZombieLevels, 0 to 4 at the
        // default size.
        CurAttack = ZombieLevels[DataManager.CurZombieLevel].Attack;
        StartCoroutine(SetEffect(EffectWaitTime));
    }
	
    IEnumerator SetEffect(float effectWaitTime)
    {
        yield return new WaitForSeconds(effectWaitTime);
        
        // Distance is checked only once, after the wait, so a player who leaves the range during
        // the delay is not hit.
        if (Vector3.Distance(Player.ThisTF.position, ThisTF.position) < EffectDistance)//判定程度
        {
            // The hit also slows the player to 0.7 of their speed for 4 s.
            Player.Self.SetDeBuffSpeed(0.7f, 4);
            Player.Self.ReceiveAttack(CurAttack);
        }
    }
}
