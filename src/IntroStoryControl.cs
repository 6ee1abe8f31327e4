/*
 * Plays the intro story as a series of panels, each with three lines of text. initIntro must be
 * called first, since startIntro gates both Update and OnGUI. OnGUI draws the current panel and
 * fades the three lines in one after another. It also moves a full-screen black overlay toward
 * fadeGoto, and each time the overlay reaches full black it loads the next panel and the next
 * three lines. Update shows the skip button after six seconds and handles taps on it. Once all
 * three lines are shown, holding the mouse button asks OnGUI to fade out to the next scene.
 */
using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class IntroStoryControl : MonoBehaviour {

	public PlayerBehaviourScript pbs;

	private float storyPanelWidth = 1024;
	private float storyPanelHeight = 577;

	private float xoff;
	private float yoff;

	private float timeToNextIntro;
	private float fadeGoto;

	private bool startIntro;
	private bool showTouchAnywhere;

	private GUIStyle textStyle;
	private GUIStyle textStyle2;

	private float fade = 1;
	private float fadeSpeed = 0.5f;
	private Texture storyPanel;
	private Texture storyPanel2;

	private int introSceneToShow = 1;
	private float skipAllButtonWidth = 144;
	private float skipAllButtonHeight = 36;
	private bool skipAllOn;

	public Texture skipAllButton;

	// Use this for initialization
	void Start () {
		// Reference panel size is scaled by 0.7 and then by screen ratios. On a 2048x1200 screen
		// (xoff 2, yoff 2, not iPad) the panel is 1024*0.7*2 = 1433.6 by 577*0.7*2 = 807.8.
		storyPanelWidth *= 0.7f;
		storyPanelHeight *= 0.7f;
		// Layout is authored for a 1024x600 reference screen.
		xoff = (float)Screen.width / 1024.0f;
		yoff = (float)Screen.height / 600.0f;
		if (pbs.getIsIpad()) {
			storyPanelHeight *= 0.8f;
		}

		storyPanelWidth *= xoff;
		storyPanelHeight *= yoff;

		skipAllButtonWidth *= xoff;
		skipAllButtonHeight *= yoff;

		textStyle = new GUIStyle ();
		// Truncated to int, so xoff 1.25 gives 27.5, which becomes 27.
		textStyle.fontSize = (int)((float)22*xoff);
		textStyle.fontStyle = FontStyle.Normal;
		textStyle.normal.textColor = Color.white;
		textStyle.alignment = TextAnchor.LowerLeft;

		textStyle2 = new GUIStyle ();
		textStyle2.fontSize = (int)((float)26*xoff);
		textStyle2.fontStyle = FontStyle.Normal;
		textStyle2.normal.textColor = Color.white;
		textStyle2.alignment = TextAnchor.MiddleCenter;

		textFade [0] = 0;
		textFade [1] = 0;
		textFade [2] = 0;

		// Lines stack 32 reference pixels apart above a margin of one sixteenth of the screen,
		// using integer division. At height 600 with yoff 1 the positions are 600-37-64 = 499, 531
		// and 563.
		introTextYPos [0] = Screen.height - (Screen.height / 16) - (64f * yoff);
		introTextYPos [1] = Screen.height - (Screen.height / 16) - (32f * yoff);
		introTextYPos [2] = Screen.height - (Screen.height / 16) - (0f);
	}


	/// <summary>
	/// Alpha of each text line, from 0 to 1.
	/// </summary>
	private float[] textFade = new float[3];
	private string[] introText = new string[3];
	private float[] introTextYPos = new float[3];
	/// <summary>
	/// Index of the line currently fading in; a value above 2 means all three are fully shown.
	/// </summary>
	private int fadeOrder;
	/// <summary>
	/// Until this time, OnGUI keeps pushing the skip and text timers forward and skips fading.
	/// </summary>
	private float holdFade;

	private float textOnDelay;
	private float skipFade;

	private int nextTextPnt;


	void Update () {
		if (!startIntro) {
			return;
		}

		if (Time.time > timeToNextIntro) {
			showTouchAnywhere = true;
			skipAllOn = true;
		}

		if (skipAllOn) {
			if (pbs.hudcontrol.testAreaTapped2 (Screen.width - skipAllButtonWidth - 32f * xoff, 16f * yoff, skipAllButtonWidth, skipAllButtonHeight)) {
				endIntro ();

				// The event reports whether the stored reset count is above zero.
				if (PlayerPrefs.GetInt ("TotalResets") > 0) {
					pbs.swrve.sendCustomEvent ("VT.GAME.SKIP_INTRO", "skipIntro", "" + introSceneToShow, "reset", "true");
				} else {
					pbs.swrve.sendCustomEvent ("VT.GAME.SKIP_INTRO", "skipIntro", "" + introSceneToShow, "reset", "false");
				}
				return;
			}
		}

		// Fading out is only allowed once the scene is fully visible and all three lines have
		// finished fading in.
		if (fade == 0f) {
			if (Input.GetMouseButton (0) && fadeOrder > 2) {
				fadeGoto = 1f;
			}
		}
	}

	public void initIntro () {
		storyPanel = Resources.Load ("Intro/Intro1") as Texture;
		storyPanel2 = Resources.Load ("Intro/Intro3") as Texture;
		timeToNextIntro = Time.time + 6f;
		startIntro = true;

		introText [0] = pbs.dialogControl.dt.getIntroText (0);
		introText [1] = pbs.dialogControl.dt.getIntroText (1);
		introText [2] = pbs.dialogControl.dt.getIntroText (2);

		textOnDelay = Time.time + 2;
		holdFade = Time.time + 2f;
	}

	/// <summary>
	/// Clearing startIntro stops both Update and OnGUI from doing anything further.
	/// </summary>
	private void endIntro () {
		pbs.playIntro = false;
		startIntro = false;
		pbs.sfx.setMusicToPlay (0);
		pbs.hudcontrol.setFadeUp ();
		pbs.sfx.playSoundFX2 (SoundFXController.fx.SFX_UI_SELECT);
	}



	void OnGUI () {
		if (!startIntro) {
			return;
		}

		// The panel is centred and lifted by one sixteenth of the screen height.
		Rect myRect = new Rect ((Screen.width - storyPanelWidth) / 2, (Screen.height - storyPanelHeight) / 2 - (Screen.height / 16), storyPanelWidth, storyPanelHeight);
		GUI.DrawTexture (myRect, storyPanel);

		for (int i = 0; i < 3; i++) {
			GUI.color = new Color (1f, 1f, 1f, textFade [i]);

			textStyle2.font = pbs.hudcontrol.sFont;
			Rect textRect = new Rect (Screen.width / 2, introTextYPos[i], 0f, 0f);
			GUI.Label (textRect, introText [i], textStyle2);

			// Only the line at fadeOrder advances, and only after textOnDelay. Its alpha grows by
			// half the smoothed frame time on each OnGUI call, and OnGUI can run more than once
			// per frame.
			if (i == fadeOrder && textOnDelay < Time.time) {
				textFade [i] += Time.smoothDeltaTime * 0.5f;

				if (textFade [i] >= 1.0f) {
					textFade [i] = 1.0f;
					fadeOrder++;
				}
			}
		}

		// Drawn after the panel and text, so fade 1 is solid black; the intro therefore starts
		// black and fades in.
		GUI.color = new Color (0f, 0f, 0f, fade);
		myRect = new Rect (0f, 0f, (float)Screen.width, (float)Screen.height);
		GUI.DrawTexture (myRect, pbs.hudcontrol.fadeImage);

		GUI.color = new Color (1f, 1f, 1f, 1f);
		// In scene 2 while fading out, the Intro3 panel is drawn over the overlay with alpha fade,
		// so it appears as the screen darkens. In scene 3 while fading in, it is drawn opaque. A
		// speed of 0.2 stretches this transition to 5 seconds, against 2 seconds at 0.5.
		if ((introSceneToShow == 2 && fadeGoto == 1f) || (introSceneToShow == 3 && fadeGoto == 0f)) {
			fadeSpeed = 0.2f;
			if (fadeGoto == 1f) {
				GUI.color = new Color (1f, 1f, 1f, fade);
			} else {
				GUI.color = new Color (1f, 1f, 1f, 1f);
			}

			myRect = new Rect ((Screen.width - storyPanelWidth) / 2, (Screen.height - storyPanelHeight) / 2 - (Screen.height / 16), storyPanelWidth, storyPanelHeight);
			GUI.DrawTexture (myRect, storyPanel2);
			GUI.color = new Color (1f, 1f, 1f, 1f);
		} else {
			fadeSpeed = 0.5f;
		}

		// Returning here also skips the prompt and the skip button.
		if (holdFade > Time.time) {
			timeToNextIntro = Time.time + 6f;
			textOnDelay = Time.time + 2f;
			return;
		}


		if (fade < fadeGoto) {
			fade += fadeSpeed * Time.deltaTime;
			// When the fade overshoots full black, the scene advances. With nextTextPnt stepping
			// by 3, scene 1 uses texts 0–2, scene 2 uses 3–5, and so on up to scene 5 with 12–14;
			// reaching scene 6 calls endIntro.
			if (fade > fadeGoto) {
				fade = fadeGoto;
				introSceneToShow++;

				if (introSceneToShow == 6) {
					endIntro ();
				}

				storyPanel = Resources.Load ("Intro/Intro" + introSceneToShow) as Texture;
				// Setting fadeGoto back to 0 makes the next frames fade the new scene in.
				fadeGoto = 0f;
				showTouchAnywhere = false;
				timeToNextIntro = Time.time + 6f;

				textFade [0] = 0;
				textFade [1] = 0;
				textFade [2] = 0;
				fadeOrder = 0;
				textOnDelay = Time.time + 2;

				nextTextPnt += 3;
				introText [0] = pbs.dialogControl.dt.getIntroText (nextTextPnt);
				introText [1] = pbs.dialogControl.dt.getIntroText (nextTextPnt + 1);
				introText [2] = pbs.dialogControl.dt.getIntroText (nextTextPnt + 2);

				skipFade = 0;

				// Scene 4 gets a further two-second hold before it fades in.
				if (introSceneToShow == 4) {
					holdFade = Time.time + 2f;
				}
			}
		}

		if (fade > fadeGoto) {
			fade -= fadeSpeed * Time.deltaTime;
			if (fade < fadeGoto) {
				fade = fadeGoto;
			}
		}
		
		if (showTouchAnywhere && fade == 0f) {
			Rect swNameRect = new Rect (Screen.width - (200f * xoff), 40f * yoff, 0f, 0f);
			textStyle.font = pbs.hudcontrol.sFont;
			GUI.color = new Color (1f, 1f, 1f, skipFade);
			GUI.Label (swNameRect, "Touch anywhere...", textStyle);
			// The prompt grows by half of deltaTime on each call and is not clamped.
			skipFade += Time.deltaTime * 0.5f;
		}

		if (skipAllOn) {
			myRect = new Rect (Screen.width - skipAllButtonWidth - 32f*xoff, Screen.height - skipAllButtonHeight - 16f*yoff, skipAllButtonWidth, skipAllButtonHeight);
			GUI.color = new Color (1f, 1f, 1f, 1f);
			GUI.DrawTexture (myRect, skipAllButton);
		}
	}
}
