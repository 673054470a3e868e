/*
 * Every 0.1 seconds after the component is enabled, line casts between its check points are tested
 * against the zombie pathfinding layer. Each result is written into the direction flag at index
 * DirectI on the linked ZombiePathfind, which reads those flags every frame to pick its movement.
 */
using UnityEngine;
using System.Collections;

public class ZombiePathFindCheck : MonoBehaviour
{
    public ZombiePathfind ZombiePathfindScript;
    public int DirectI;
    public Transform[] CheckPointTFs = new Transform[2];

    void OnEnable()
    {
        StartCoroutine(Check());
    }

    IEnumerator Check()
    {
        while (true)
        {
            // The front check casts four segments, one pair in both directions because a line cast
            // does not report a collider it starts inside; a hit on any of them sets the flag.
            if (DirectI == 0)//前方碰到墙，判断角色所处左右，走向合法方向
            {
                if (Physics.Linecast(CheckPointTFs[0].position, CheckPointTFs[1].position, DataManager.ZombiePathfindLayerMask)
                    || Physics.Linecast(CheckPointTFs[2].position, CheckPointTFs[3].position, DataManager.ZombiePathfindLayerMask)
                    || Physics.Linecast(CheckPointTFs[3].position, CheckPointTFs[2].position, DataManager.ZombiePathfindLayerMask)
                    || Physics.Linecast(CheckPointTFs[1].position, CheckPointTFs[4].position, DataManager.ZombiePathfindLayerMask))
                {
                    ZombiePathfindScript.direction[DirectI] = true;
                }
                else
                {
                    ZombiePathfindScript.direction[DirectI] = false;
                }
            }
            else//否则，左右脚如有碰到墙，则改变左右方向
            {
                // Each side check uses a single segment between its first two points.
                if (Physics.Linecast(CheckPointTFs[0].position, CheckPointTFs[1].position, DataManager.ZombiePathfindLayerMask))
                {
                    ZombiePathfindScript.direction[DirectI] = true;
                }
                else
                {
                    ZombiePathfindScript.direction[DirectI] = false;
                }
            }

            // Because of this interval, a flag can trail the zombie's actual surroundings by up to
            // 0.1 seconds.
            yield return new WaitForSeconds(0.1f);
        }
    }

}
