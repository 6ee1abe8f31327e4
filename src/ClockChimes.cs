using UnityEngine;

/// <summary>
/// The town clock: chimes on the hour and at each quarter by the game's clock, louder the
/// nearer the camera is to where the chimes sound from (the clock outside, or just outside the
/// room while indoors).
/// </summary>
public class ClockChimes : MonoBehaviour {

	public PlayerBehaviourScript pbs;

	private const float HEARINGDISTANCE = 300f;
	private const float MINVOLUME = 0.15f;
	// Indoors the chimes sound from this far behind the room's camera.
	private const float INSIDEDISTANCE = 120f;

	private Vector3 clockPosition;
	private bool clockPositionSet;
	private int lastQuarter = -1;

	void Start() {
		clockPosition = transform.position;
		clockPositionSet = true;
	}

	void Update() {
		if (!pbs.ready) {
			return;
		}
		if (!pbs.isInside && clockPositionSet) {
			transform.position = clockPosition;
		}
		int hour = pbs.hudcontrol.timeofdayhours >= 0 ? pbs.hudcontrol.timeofdayhours : System.DateTime.Now.Hour;
		int minute = pbs.hudcontrol.timeofdayhours >= 0 ? pbs.hudcontrol.timeofdayminutes : System.DateTime.Now.Minute;
		int quarter = hour * 4 + minute / 15;
		if (lastQuarter < 0 || quarter == lastQuarter) {
			lastQuarter = quarter;
			return;
		}
		lastQuarter = quarter;
		float volume = getVolume();
		if (minute / 15 == 0) {
			pbs.sfx.playSoundFX(SoundFXController.fx.SFX_HOUR_CHIME, volume);
		} else {
			pbs.sfx.playSoundFX(SoundFXController.fx.SFX_QUARTER_CHIME, volume);
		}
	}

	/// <summary>
	/// The camera has moved into a room: the chimes now sound from outside it, muffled.
	/// </summary>
	public void repositionClockChimes() {
		if (!clockPositionSet) {
			clockPosition = transform.position;
			clockPositionSet = true;
		}
		Vector3 p = pbs.maincamera.transform.position;
		p.z -= INSIDEDISTANCE;
		transform.position = p;
	}

	private float getVolume() {
		if (pbs.maincamera == null) {
			return 1f;
		}
		float d = Vector3.Distance(pbs.maincamera.transform.position, transform.position);
		return Mathf.Clamp(1f - d / HEARINGDISTANCE, MINVOLUME, 1f);
	}
}
