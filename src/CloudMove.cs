/*
 * Moves a UI cloud along its right axis at a random speed and destroys it once it is past local x
 * 1500 and more than 150 pixels beyond the right screen edge.
 */
using UnityEngine;

public class CloudMove : MonoBehaviour {

    private RectTransform thisRTF;

    private float MoveSpeed;
    private Vector3 TempV3;

    void Awake()
    {
        this.thisRTF = this.GetComponent<RectTransform>();
    }

	// Use this for initialization
	void Start () {
        // Speed is drawn in [0.4, 1.2] per second and stays fixed for the cloud's whole life.
        this.MoveSpeed = Random.Range(0.4f, 1.2f);
    }
	
	// Update is called once per frame
	void Update () {
        this.thisRTF.Translate(Vector3.right * this.MoveSpeed * DataManager.UnscaledDeltaTime);
        this.TempV3 = UIManager.Self.UICamera.WorldToScreenPoint(this.thisRTF.position);
        if (this.thisRTF.localPosition.x > 1500 && this.TempV3.x > Screen.width + 150)
        {
            Destroy(this.gameObject);
        }
	}
}
