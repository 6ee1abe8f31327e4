/*
 * Makes a surface ripple by swinging the x and z scale ±2.5% times scaleUp around the original
 * scale, starting from a random phase. x uses sine and z uses cosine, so they are a quarter turn
 * apart; noXScale keeps x fixed.
 */
using UnityEngine;

public class LakeRipple : MonoBehaviour {

	private float rippleVal;
	private Vector3 originalScale;
	public bool noXScale;
	public float scaleUp = 1f;

	// Use this for initialization
	void Start () {
		rippleVal = Random.value * 360f;
		originalScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
		float fpsSin = Time.smoothDeltaTime * 120f;

		Vector3 newscale = originalScale;
		if (!noXScale) {
			newscale.x = originalScale.x + (Mathf.Sin (rippleVal*(Mathf.PI / 180f)) * originalScale.x * 0.025f * scaleUp);
		}
		newscale.z = originalScale.z + (Mathf.Cos (rippleVal * (Mathf.PI / 180f)) * originalScale.z * 0.025f * scaleUp);
		transform.localScale = newscale;
		// 120 degrees per second, so one ripple lasts 3 seconds.
		rippleVal += fpsSin;
	}
}
