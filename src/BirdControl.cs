/*
 * Flies the object in a steady circle. Yaw grows 37.5 degrees per second while the object moves 15
 * units per second, a radius of about 23.
 */
using UnityEngine;

public class BirdControl : MonoBehaviour {
	
	
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	
	
	// Update is called once per frame
	void Update () {
	
	
		float temp = Time.smoothDeltaTime * 60 * 0.25f; 
	
		Quaternion tempQuat = transform.rotation;
		Vector3 tempQuat2 = tempQuat.eulerAngles;
		tempQuat2.y += temp * 2.5f;
		tempQuat.eulerAngles = tempQuat2;
		transform.rotation = tempQuat;
		
		// Subtracting cos and sin of yaw plus 90 reduces to adding (sin yaw, cos yaw), so the bird
		// moves along its own facing.
		float frad = tempQuat2.y + 90;
		
		float x = Mathf.Cos(frad*Mathf.Deg2Rad)*(temp);
		float z = Mathf.Sin(-frad*Mathf.Deg2Rad)*(temp);
		
		Vector3 temp2 = transform.position;
		temp2.x -= x;
		temp2.z -= z;
		
		transform.position = temp2;
		
	}
	
	
}
