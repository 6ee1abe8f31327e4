/*
 * Makes the object pulse: after a random wait of up to 5 seconds it scales up and back down along
 * a sine half-wave while spinning, then waits again.
 */
using UnityEngine;

public class SparkleControl : MonoBehaviour 
{
	float timeToNextSparkle;
	float sparkleScale;
	float sparkleScaleSin;
	float m = 1.0f;
	// Use this for initialization
	void Start () 
	{
		timeToNextSparkle = Time.time+Random.value*5.0f;
		sparkleScaleSin=0.0f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Time.time > timeToNextSparkle) 
		{
			sparkleScale = Mathf.Sin(sparkleScaleSin*(Mathf.PI/180.0f))*m;
			transform.localScale = new Vector3(sparkleScale,sparkleScale,sparkleScale);
			transform.Rotate(new Vector3(0,0,1));

			// Advances 60 degrees per second, so each pulse lasts about 3 seconds.
			sparkleScaleSin+=Time.smoothDeltaTime*60.0f;
			if(sparkleScaleSin>=180.0f)
			{
				sparkleScaleSin = 0.0f;
				timeToNextSparkle = Time.time+Random.value*5.0f;
			}
		}
	}
}
