/*
 * Each frame casts a line between its two check points against the pathfinding layer mask and
 * stores whether it hit in this checker's direction slot.
 */
using UnityEngine;

public class ProtegePathFindCheck : MonoBehaviour
{
    public ProtegePathfind ProtegePathfindScript;
    public int DirectI;
    public Transform[] CheckPointTFs = new Transform[2];

    void Update()
    {

        if (Physics.Linecast(CheckPointTFs[0].position, CheckPointTFs[1].position, DataManager.ProtegePathfindLayerMask))
        {
            ProtegePathfindScript.direction[DirectI] = true;
        }else
        {
            ProtegePathfindScript.direction[DirectI] = false;
        }

    }
}
