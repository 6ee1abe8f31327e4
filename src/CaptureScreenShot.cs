using UnityEngine;

/// <summary>
/// Takes a picture of the screen when the screenshot menu opens: screenBackdropCapture is shown in
/// the menu, screenShot holds it encoded for posting (screenShotReady once it is there).
/// </summary>
public class CaptureScreenShot : MonoBehaviour {

	public PlayerBehaviourScript pbs;
	public Texture2D screenBackdropCapture;
	public byte[] screenShot;
	public bool screenShotReady;

	private bool captured;

	void Awake() {
		screenBackdropCapture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
	}

	void LateUpdate() {
		if (!pbs.ready) {
			return;
		}
		bool open = pbs.menuControl.getOpenMenu() == MenuControl.Menus.SCREENSHOT_MENU;
		if (open && !captured) {
			takeScreenShot();
		}
		captured = open;
	}

	private void takeScreenShot() {
		screenShotReady = false;
		if (screenBackdropCapture == null || screenBackdropCapture.width != Screen.width || screenBackdropCapture.height != Screen.height) {
			screenBackdropCapture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		}
		screenBackdropCapture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		screenBackdropCapture.Apply();
		screenShot = screenBackdropCapture.EncodeToJPG();
		screenShotReady = true;
		pbs.sfx.playSoundFX(SoundFXController.fx.SFX_CAMERA_SHUTTER);
	}
}
