/*
 * Gives a rigidbody a random push and spin each time its object is enabled, so each activation of
 * the same object moves differently. Awake caches the rigidbody, and OnEnable then adds one force
 * and one torque, with the two flags choosing local or world axes.
 */
using UnityEngine;

public class BulletShell : MonoBehaviour {

    public bool relativeForce = true;
    public float x, xDeviation, y, yDeviation, z, zDeviation;

    public bool relativeTorque = true;
    public float xRot, xRotDeviation, yRot, yRotDeviation, zRot, zRotDeviation;
    public float torqueScale = 100f;

    /// <summary>
    /// Awake runs before the first OnEnable, so this is already set for the first enable.
    /// </summary>
    private Rigidbody thisRigidbody;

    void Awake()
    {
        thisRigidbody = rigidbody;
    }

	private void OnEnable () {
        if (relativeForce)
        {
            // Each axis is drawn uniformly from value ± deviation; e.g. x = 5, xDeviation = 1
            // gives a force in [4, 6].
            thisRigidbody.AddRelativeForce(Random.Range(x - xDeviation, x + xDeviation), Random.Range(y - yDeviation, y + yDeviation), Random.Range(z - zDeviation, z + zDeviation));
        }
        // When relativeForce is false, the same random ranges are applied along world axes instead
        // of the object's own axes.
        if (!relativeForce)
        {
            thisRigidbody.AddForce(Random.Range(x - xDeviation, x + xDeviation), Random.Range(y - yDeviation, y + yDeviation), Random.Range(z - zDeviation, z + zDeviation));
        }
        if (relativeTorque)
        {
            // Each torque component is drawn from rotation ± deviation and then multiplied by
            // torqueScale. For example, xRot = 2, xRotDeviation = 1 and torqueScale = 100 give a
            // value in [100, 300].
            thisRigidbody.AddRelativeTorque(Random.Range(xRot - xRotDeviation, xRot + xRotDeviation) * torqueScale, Random.Range(yRot - yRotDeviation, yRot + yRotDeviation) * torqueScale, Random.Range(zRot - zRotDeviation, zRot + zRotDeviation) * torqueScale);
        }
        if (!relativeTorque)
        {
            thisRigidbody.AddTorque(Random.Range(xRot - xRotDeviation, xRot + xRotDeviation) * torqueScale, Random.Range(yRot - yRotDeviation, yRot + yRotDeviation) * torqueScale, Random.Range(zRot - zRotDeviation, zRot + zRotDeviation) * torqueScale);
        }
	}
}
