/*
 * Once the player is ready, keeps the sign texture and the optional openObjects in step with
 * pbs.isStoreOpen(); a boarded-up boutique is always kept closed.
 */
using UnityEngine;

public class StoreOpenClosed : MonoBehaviour {
	
	public GameObject sign;
	public PlayerBehaviourScript pbs;
	public GameObject openObjects;
	public bool isBoutique;
	public Texture[] openClosedTextures;
	/// <summary>
	/// Last state applied, so the sign and objects change only when the open state flips.
	/// </summary>
	bool open;
	
	// Use this for initialization
	void Start () {
		

		
	}
	
	// Update is called once per frame
	void Update () {
		if (pbs.ready == false) {
			return;
		}
		if (isBoutique == true) {
			if (pbs.boutiqueBoardedUp == true) {
				open = false;
				if (openObjects != null) {
					openObjects.SetActive(false);
				}
				return;
			}
		}
		if (open == true) {
			if (pbs.isStoreOpen() == false) {
				// Texture 0 is the closed sign and texture 1 the open sign.
				sign.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", openClosedTextures[0]);
				open = false;
				if (openObjects != null) {
					openObjects.SetActive(false);
				}
			}
		} else {
			if (pbs.isStoreOpen() == true) {
				sign.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", openClosedTextures[1]);
				open = true;
				if (openObjects != null) {
					openObjects.SetActive(true);
				}
			}
		}
	}
}
