using UnityEngine;

public class BinControl : MonoBehaviour {
	
	public GameObject rubbish;
	
	public PlayerBehaviourScript pbs;
	
	float nextTest;
	public bool full;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		 
		// Only shows the rubbish; clearing full does not hide it again.
		if (full == true) {
			rubbish.SetActive(true);
		}
	}
}
