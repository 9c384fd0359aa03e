/*
 * Runs a staged battle as a coroutine. It switches on the first enemy fleet and the battle
 * controller and starts the three allied ships attacking, with those coroutines owned by this
 * behaviour. It then turns on each following fleet only after the previous one is gone, and
 * destroys the battle object once the third fleet is gone.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class BattleAnim : MonoBehaviour
{
    public AllyShip Ramirez;
    public Transform RamirezTrans;

    public AllyShip Vayne;
    public Transform VayneTrans;

    public Renderer VayneRend;

    public Renderer RamirezRend;

    public AllyShip SanpedroShip;
    public Transform SanpedroShipTrans;
    public GameObject SanpedroShipHull;

    public GameObject NextQuest;

    public Animation Fader;

    public Transform AnimCamera;
    public Animation WaitSequence;

    public FleetGroup Fleet1;
    public FleetGroup Fleet2;
    public FleetGroup Fleet3;
    public BattleFleet Battle;
    public GameObject BattleObj;

    public Animation BetrayalAnim;

    public virtual IEnumerator Start()
    {
        Fleet1.enabled = true;
        Battle.enabled = true;
        this.StartCoroutine_Auto(Ramirez.AttackEnemies());
        this.StartCoroutine_Auto(Vayne.AttackEnemies());
        this.StartCoroutine_Auto(SanpedroShip.AttackEnemies());
        // Unity's null check is true for a destroyed object, so each loop polls once per frame
        // until that fleet has been destroyed.
        while (Fleet1 != null)
            yield return null;

        Fleet2.enabled = true;
        while (Fleet2 != null)
            yield return null;

        Fleet3.enabled = true;
        while (Fleet3 != null)
            yield return null;

        Destroy(BattleObj);
    }

    public virtual void Main()
    {
    }
}
