using UnityEngine;

/// <summary>
/// The male dummy in the clothes store: wears the one male clothing item it was set up with. The
/// item's texture is Resources texturePath + item number (the store's male item numbers: clothes
/// 0-138, hats 139-146, glasses 147-156).
/// </summary>
public class MaleDummyControl : MonoBehaviour {

	/// <summary>The part of the dummy that wears the item.</summary>
	public GameObject clothes;
	public string texturePath = "Clothes/Male";

	public void initClothes(int type) {
		Texture t = Resources.Load(texturePath + type) as Texture;
		clothes.GetComponent<Renderer>().material.SetTexture("_MainTex", t);
		clothes.SetActive(true);
	}
}
