using UnityEngine;

/// <summary>
/// The male dummy in the clothes store: wears the one male clothing item it was set up with, as
/// the female dummy does, from the male textures (the store's male item numbers: clothes 0-138,
/// hats 139-146, glasses 147-156).
/// </summary>
public class MaleDummyControl : StoreDummyControl {

	public MaleDummyControl() {
		texturePath = "Clothes/Male";
	}
}
