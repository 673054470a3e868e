/*
 * Each time the object is enabled, waits WaitTime seconds and then passes it to
 * ObjectBuffer.DestroyBufferObject, so a re-enabled object gets a fresh timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaitDestroy : MonoBehaviour {
    public float WaitTime;
    private void OnEnable() {
        StartCoroutine(SetDestroy(WaitTime));
    }
    private IEnumerator SetDestroy(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        ObjectBuffer.DestroyBufferObject(gameObject);
    }
}
