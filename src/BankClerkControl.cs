using UnityEngine;

public class BankClerkControl : MonoBehaviour {

	public GameObject leftThigh;
	public GameObject rightThigh;
	
	Vector3 sit = new Vector3(-90,110,0);

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Runs after animation each frame so the seated thigh pose overrides whatever the clip set.
	/// </summary>
	void LateUpdate(){
		Quaternion tempQuat = leftThigh.transform.localRotation;
        // Both thighs take the same fixed local rotation (-90, 110, 0).
        tempQuat.eulerAngles = sit;
        leftThigh.transform.localRotation = tempQuat;
		rightThigh.transform.localRotation = tempQuat;
	}
}
