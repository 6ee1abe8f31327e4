using UnityEngine;

/// <summary>
/// The female dummy in the clothes store: wears the one female clothing item it was set up with.
/// The item's texture is Resources texturePath + item number (the store's female item numbers:
/// clothes 0-188, hats 189-198, glasses 199-208).
/// </summary>
public class StoreDummyControl : MonoBehaviour {

	/// <summary>The part of the dummy that wears the item.</summary>
	public GameObject clothes;
	public string texturePath = "Clothes/Female";

	public void initClothes(int type) {
		Texture t = Resources.Load(texturePath + type) as Texture;
		clothes.GetComponent<Renderer>().material.SetTexture("_MainTex", t);
		clothes.SetActive(true);
	}
}
