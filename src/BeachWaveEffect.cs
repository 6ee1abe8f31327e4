/*
 * Swings the object along a diagonal around waveStartPos (x rises as z falls) with amplitude 2.
 * The phase advances 30 degrees per second from waveOffset.
 */
using UnityEngine;

public class BeachWaveEffect : MonoBehaviour {
	
	float waveMove;
	public Vector3 waveStartPos = new Vector3(29,0.6f,-31);
	public float waveOffset;
	
	void Start () {
		waveMove = waveOffset;
	}
	
	void Update() {
		float temp = Time.smoothDeltaTime * 30f;
		Vector3 temp2 = waveStartPos;
		temp2.x += Mathf.Cos(waveMove * Mathf.Deg2Rad) * 2;
		temp2.z -= Mathf.Cos(waveMove * Mathf.Deg2Rad) * 2;
		transform.localPosition = temp2;
		waveMove += temp;
	}
	
}
