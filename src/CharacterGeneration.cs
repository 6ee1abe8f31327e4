using UnityEngine;

/// <summary>
/// A character's look and body: which body, hair, clothes and glasses are shown, the age and what
/// follows from it (height, walking speed, grey hair), and the body actions laid over the pose
/// (looking up or down, bending, arm spinning, sitting, the sneeze jump, falling over). One on each
/// character: the player, the townspeople and the HUD copy of the player.
/// </summary>
public class CharacterGeneration : MonoBehaviour {

	/// <summary>
	/// MALE is 0: the clothes store reads gender 0 as the boy, and NPC saves store the value + 1.
	/// </summary>
	public enum gender {MALE, FEMALE};

	/// <summary>
	/// The body action laid over the animation. SITDOWN leaves sitting to sitDown: while it is
	/// set, standing up is animated; with any other action, sitDown 0 stands the body up at once.
	/// </summary>
	public enum actionMods {NONE, LOOKUP, LOOKDOWN, BENDOVER, BENDOVERANDTOUCH, SPINNING, SITDOWN, FALLOVER};

	/// <summary>
	/// Character ids compared with NPCControl.characterID, so they are of its type: the first
	/// bestie is an ordinary townsperson (id 0).
	/// </summary>
	public static class NPCCHARACTERID {
		public const NPCControl.characterType FIRSTBESTIE = NPCControl.characterType.TOWNPERSON_M_DAVE;
	}

	/// <summary>
	/// The art of one gender: the body, the renderers that wear the clothes textures, and the
	/// choices of hair, glasses, faces and clothes.
	/// </summary>
	[System.Serializable]
	public class BodyParts {
		public GameObject model;
		public GameObject top;
		public GameObject bottom;
		public GameObject feet;
		public GameObject face;
		public GameObject[] hair = new GameObject[0];
		public GameObject[] glasses = new GameObject[0];
		public Texture[] faces = new Texture[0];
		public Texture[] tops = new Texture[0];
		public Texture[] bottoms = new Texture[0];
		public Texture[] footwear = new Texture[0];
		public Texture[] suits = new Texture[0];
	}

	// One year of age for every 28800 seconds, as the mayor ages.
	private const float SECONDSPERYEAR = 28800f;
	private const float LOOKDISTANCE = 10f;
	private const float SITDROP = 0.5f;
	private const float FALLDROP = 0.6f;
	private const float SNEEZETIME = 0.6f;

	public PlayerBehaviourScript pbs;

	// Who and how old
	public gender npcGender;
	public float age;
	/// <summary>0 up to 40 years, rising to 1 at 80: walking slows by up to half.</summary>
	public float ageDiff;
	/// <summary>1 for grown-ups, down to 0.5 for the youngest child: the body's scale.</summary>
	public float heightAdjust = 1.0f;
	public bool dontAge;
	/// <summary>The game's clock (pbs.systemTime) that age was last counted up to; 0 while held.</summary>
	public long ageTime;
	public bool isAdopted;
	public bool isHUD;

	// What is worn: indices into the parts of the character's gender. A suit (0 up) replaces top
	// and bottom; glasses -1 wears none.
	public int randomTop;
	public int randomBottom;
	public int randomFootwear;
	public int randomSuit = -1;
	public int randomGlasses = -1;
	public int randomHair;
	public int randomHairColor;

	public BodyParts maleParts = new BodyParts();
	public BodyParts femaleParts = new BodyParts();
	public Color[] hairColors = new Color[] {new Color(0.25f, 0.15f, 0.08f), new Color(0.1f, 0.07f, 0.05f),
		new Color(0.85f, 0.7f, 0.4f), new Color(0.6f, 0.25f, 0.1f)};
	public Color greyHairColor = new Color(0.8f, 0.8f, 0.8f);

	// Body actions
	public actionMods actionMod = actionMods.NONE;
	/// <summary>0 standing, 1 seated, 2 asked to stand up, 3 standing again (the caller resets it to 0).</summary>
	public int sitDown;
	public float bendAngle;
	public float spinArmsAngle;
	public bool enableLookAtPlayer;
	public bool enableRandomLook = true;

	// Body parts
	public GameObject npcHead;
	public GameObject npcBody;
	public GameObject npcSpine;
	public GameObject npcHips;
	public GameObject npcLeftShoulder;
	public GameObject npcRightShoulder;
	public GameObject npcLeftLeg;
	public GameObject npcRightLeg;
	public GameObject npcLeftFoot;
	public GameObject npcRightFoot;
	public GameObject npcHoldPoint;

	// Held things
	public GameObject shovel;
	public GameObject shovelDirt;
	public GameObject hammer;
	public GameObject butterflyNet;
	public GameObject netHitPoint;
	public GameObject netBone2;
	public GameObject childbutterflyNet;
	public GameObject childnetHitPoint;
	public GameObject machete;
	public GameObject pickaxe;
	public GameObject pickaxeBlade;
	public GameObject axe;
	public GameObject axeBlade;
	public GameObject wateringCan;
	public GameObject wateringCanSpout;

	// The icons over the head
	public GameObject urgentContainer;
	public GameObject urgent;
	public GameObject urgentid;
	public GameObject urgentid2;

	private bool lookMade;
	private bool shownOnce;
	private gender shownGender;
	private int shownAge = -1;
	private int currentFace;

	private Vector3 restScale = Vector3.one;
	private Quaternion headRest = Quaternion.identity;
	private Quaternion spineRest = Quaternion.identity;
	private Quaternion hipsRest = Quaternion.identity;
	private Vector3 hipsRestPos;
	private Quaternion leftShoulderRest = Quaternion.identity;
	private Quaternion rightShoulderRest = Quaternion.identity;
	private Quaternion leftLegRest = Quaternion.identity;
	private Quaternion rightLegRest = Quaternion.identity;

	private float headPitch;
	private float headYaw;
	private float lookYawTarget;
	private float nextLookTime;
	private float bend;
	private float reach;
	private float arms;
	private float sitAmount;
	private float fallAmount;
	private float sneezeStart = -100f;

	void Awake () {
		restScale = transform.localScale;
		if (npcHead != null) headRest = npcHead.transform.localRotation;
		if (npcSpine != null) spineRest = npcSpine.transform.localRotation;
		if (npcHips != null) {
			hipsRest = npcHips.transform.localRotation;
			hipsRestPos = npcHips.transform.localPosition;
		}
		if (npcLeftShoulder != null) leftShoulderRest = npcLeftShoulder.transform.localRotation;
		if (npcRightShoulder != null) rightShoulderRest = npcRightShoulder.transform.localRotation;
		if (npcLeftLeg != null) leftLegRest = npcLeftLeg.transform.localRotation;
		if (npcRightLeg != null) rightLegRest = npcRightLeg.transform.localRotation;
	}

	void Start () {
		// A look loaded or made before the first frame is kept.
		if (!lookMade) {
			generateLook();
		}
	}

	void Update () {
		if (isHUD || dontAge) {
			ageTime = 0;
			return;
		}
		if (isPlayer()) {
			// The mayor's age comes from the birth time kept by the player.
			if (pbs.loaded && pbs.playerAge > 0) {
				age = pbs.playerAge;
			}
		} else if (pbs.loaded) {
			// By the game's clock, as the mayor ages: the time since the age was counted (in the
			// save, since it was saved) is added, whether the game ran or not.
			if (ageTime > 0) {
				age += (pbs.systemTime - ageTime) / SECONDSPERYEAR;
			}
			ageTime = pbs.systemTime;
		}
	}

	void LateUpdate () {
		// initNPC can set the gender after the look was made.
		if (npcGender != shownGender) {
			if (lookMade) {
				fitLookToGender();
			}
			setModel();
			setHairColor(age);
			setFace(currentFace);
		}
		updateAge();
		updateActions();
		updateLook();
		applyPose();
	}

	/// <summary>
	/// A new random look for the current gender: hair and its colour, clothes, maybe a suit,
	/// maybe glasses. A character without an age yet gets a grown-up one.
	/// </summary>
	public void generateLook() {
		BodyParts p = parts();
		randomHair = pick(p.hair.Length);
		randomHairColor = pick(hairColors.Length);
		randomTop = pick(p.tops.Length);
		randomBottom = pick(p.bottoms.Length);
		randomFootwear = pick(p.footwear.Length);
		randomSuit = (p.suits.Length > 0 && Random.value < 0.2f) ? pick(p.suits.Length) : -1;
		randomGlasses = (p.glasses.Length > 0 && Random.value < 0.25f) ? pick(p.glasses.Length) : -1;
		if (age <= 0) {
			age = 18 + (int)(Random.value * 42);
		}
		lookMade = true;
		setModel();
		setHairColor(age);
		setFace(0);
	}

	/// <summary>
	/// Shows the body of the character's gender with the chosen hair, glasses and clothes.
	/// </summary>
	public void setModel() {
		BodyParts p = parts();
		BodyParts other = npcGender == gender.MALE ? femaleParts : maleParts;
		if (other.model != null) other.model.SetActive(false);
		if (p.model != null) p.model.SetActive(true);
		showOne(other.hair, -1);
		showOne(other.glasses, -1);
		showOne(p.hair, randomHair);
		showOne(p.glasses, randomGlasses);
		if (randomSuit >= 0) {
			wear(p.top, p.suits, randomSuit);
			wear(p.bottom, p.suits, randomSuit);
		} else {
			wear(p.top, p.tops, randomTop);
			wear(p.bottom, p.bottoms, randomBottom);
		}
		wear(p.feet, p.footwear, randomFootwear);
		shownGender = npcGender;
		shownOnce = true;
	}

	/// <summary>
	/// Colours the hair for the given age: the natural colour up to 40, fully grey at 60.
	/// </summary>
	public void setHairColor(float forAge) {
		Color c = hairColors.Length > 0 ? hairColors[Mathf.Clamp(randomHairColor, 0, hairColors.Length - 1)] : greyHairColor;
		c = Color.Lerp(c, greyHairColor, Mathf.Clamp01((forAge - 40f) / 20f));
		BodyParts p = parts();
		for (int i = 0; i < p.hair.Length; i++) {
			if (p.hair[i] == null) continue;
			Renderer[] rs = p.hair[i].GetComponentsInChildren<Renderer>(true);
			for (int j = 0; j < rs.Length; j++) {
				rs[j].material.color = c;
			}
		}
	}

	/// <summary>
	/// Puts on face (expression) number f; 0 is the normal face.
	/// </summary>
	public void setFace(int f) {
		currentFace = f;
		BodyParts p = parts();
		if (p.face == null || f < 0 || f >= p.faces.Length) return;
		Renderer r = p.face.GetComponent<Renderer>();
		if (r != null) r.material.SetTexture("_MainTex", p.faces[f]);
	}

	/// <summary>
	/// Sits the body down: seated until sitDown is set to 2.
	/// </summary>
	public void initSitDown() {
		sitDown = 1;
	}

	/// <summary>
	/// A short hop with the head thrown back, as in a sneeze.
	/// </summary>
	public void initSneezeJump() {
		sneezeStart = Time.time;
	}

	/// <summary>
	/// Writes the look, the age and its clock time (the bits above 22, then two 11-bit parts) from
	/// pos on, each value shifted so no char is 0. Returns the next position.
	/// </summary>
	public int saveCG(char[] data, int pos) {
		data[pos++] = (char)((int)npcGender + 1);
		data[pos++] = (char)(Mathf.RoundToInt(age * 100f) + 1);
		data[pos++] = (char)((ageTime >> 22) + 1);
		data[pos++] = (char)(((ageTime >> 11) & 2047) + 1);
		data[pos++] = (char)((ageTime & 2047) + 1);
		data[pos++] = (char)(randomTop + 2);
		data[pos++] = (char)(randomBottom + 2);
		data[pos++] = (char)(randomFootwear + 2);
		data[pos++] = (char)(randomSuit + 2);
		data[pos++] = (char)(randomGlasses + 2);
		data[pos++] = (char)(randomHair + 2);
		data[pos++] = (char)(randomHairColor + 2);
		return pos;
	}

	/// <summary>
	/// Reads what saveCG wrote and shows it. Returns the next position.
	/// </summary>
	public int loadCG(char[] data, int pos) {
		npcGender = (gender)(data[pos++] - 1);
		age = (data[pos++] - 1) / 100f;
		ageTime = ((long)(data[pos++] - 1) << 22) + ((data[pos++] - 1) << 11) + (data[pos++] - 1);
		randomTop = data[pos++] - 2;
		randomBottom = data[pos++] - 2;
		randomFootwear = data[pos++] - 2;
		randomSuit = data[pos++] - 2;
		randomGlasses = data[pos++] - 2;
		randomHair = data[pos++] - 2;
		randomHairColor = data[pos++] - 2;
		lookMade = true;
		shownAge = -1;
		setModel();
		setHairColor(age);
		setFace(currentFace);
		return pos;
	}

	private bool isPlayer() {
		return pbs != null && pbs.playerOPC != null && pbs.playerOPC.cg == this;
	}

	private BodyParts parts() {
		return npcGender == gender.MALE ? maleParts : femaleParts;
	}

	private int pick(int count) {
		if (count <= 0) return 0;
		return Mathf.Min((int)(Random.value * count), count - 1);
	}

	/// <summary>
	/// After a change of gender, choices that the new gender has no part for are made again.
	/// </summary>
	private void fitLookToGender() {
		BodyParts p = parts();
		if (randomHair >= p.hair.Length) randomHair = pick(p.hair.Length);
		if (randomTop >= p.tops.Length) randomTop = pick(p.tops.Length);
		if (randomBottom >= p.bottoms.Length) randomBottom = pick(p.bottoms.Length);
		if (randomFootwear >= p.footwear.Length) randomFootwear = pick(p.footwear.Length);
		if (randomSuit >= p.suits.Length) randomSuit = -1;
		if (randomGlasses >= p.glasses.Length) randomGlasses = -1;
	}

	private void showOne(GameObject[] list, int index) {
		for (int i = 0; i < list.Length; i++) {
			if (list[i] != null) list[i].SetActive(i == index);
		}
	}

	private void wear(GameObject part, Texture[] textures, int index) {
		if (part == null) return;
		if (index < 0 || index >= textures.Length) {
			part.SetActive(false);
			return;
		}
		part.SetActive(true);
		Renderer r = part.GetComponent<Renderer>();
		if (r != null) r.material.SetTexture("_MainTex", textures[index]);
	}

	/// <summary>
	/// Height, speed and hair follow the age. The HUD copy keeps what its callers set.
	/// </summary>
	private void updateAge() {
		if (age < 18f) {
			heightAdjust = 0.5f + 0.5f * Mathf.Clamp01(age / 18f);
		} else {
			heightAdjust = 1.0f;
		}
		ageDiff = Mathf.Clamp01((age - 40f) / 40f);
		if (isHUD) return;
		transform.localScale = restScale * heightAdjust;
		if ((int)age != shownAge && shownOnce) {
			shownAge = (int)age;
			setHairColor(age);
		}
	}

	/// <summary>
	/// Moves the action values a step toward what actionMod and sitDown ask for.
	/// </summary>
	private void updateActions() {
		float f = Mathf.Clamp01(Time.deltaTime * 6f);
		float pitch = 0, bendTo = 0, reachTo = 0, armsTo = 0, fallTo = 0;
		switch (actionMod) {
		case actionMods.LOOKUP:
			pitch = -30f;
			break;
		case actionMods.LOOKDOWN:
			pitch = 30f;
			break;
		case actionMods.BENDOVER:
			bendTo = bendAngle;
			break;
		case actionMods.BENDOVERANDTOUCH:
			bendTo = bendAngle;
			reachTo = bendAngle;
			break;
		case actionMods.SPINNING:
			armsTo = spinArmsAngle;
			break;
		case actionMods.FALLOVER:
			fallTo = 1f;
			break;
		}
		headPitch = Mathf.Lerp(headPitch, pitch, f);
		bend = Mathf.Lerp(bend, bendTo, f);
		reach = Mathf.Lerp(reach, reachTo, f);
		arms = Mathf.Lerp(arms, armsTo, f);
		fallAmount = Mathf.Lerp(fallAmount, fallTo, f);

		if (sitDown == 1) {
			sitAmount = Mathf.Lerp(sitAmount, 1f, f);
		} else if (sitDown == 2) {
			sitAmount = Mathf.Lerp(sitAmount, 0f, f);
			if (sitAmount < 0.02f) {
				sitAmount = 0;
				sitDown = 3;
			}
		} else if (sitDown == 0 && actionMod != actionMods.SITDOWN) {
			sitAmount = 0;
		} else {
			sitAmount = Mathf.Lerp(sitAmount, 0f, f);
		}
	}

	/// <summary>
	/// Turns the head toward the player when close and asked to, otherwise now and then to a
	/// random side.
	/// </summary>
	private void updateLook() {
		float yawTo = 0;
		bool atPlayer = false;
		if (enableLookAtPlayer && !isHUD && !isPlayer() && pbs != null && pbs.player != null) {
			Vector3 d = pbs.player.transform.position - transform.position;
			d.y = 0;
			if (d.magnitude < LOOKDISTANCE && d.magnitude > 0.1f) {
				float toPlayer = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
				yawTo = Mathf.Clamp(Mathf.DeltaAngle(transform.eulerAngles.y, toPlayer), -60f, 60f);
				atPlayer = true;
			}
		}
		if (!atPlayer) {
			if (enableRandomLook && !isHUD) {
				if (Time.time > nextLookTime) {
					lookYawTarget = Random.value < 0.4f ? 0 : Random.Range(-50f, 50f);
					nextLookTime = Time.time + 2f + Random.value * 3f;
				}
				yawTo = lookYawTarget;
			}
		}
		headYaw = Mathf.Lerp(headYaw, yawTo, Mathf.Clamp01(Time.deltaTime * 4f));
	}

	/// <summary>
	/// Sets the body parts from their rest pose plus the actions.
	/// </summary>
	private void applyPose() {
		float jump = 0;
		float t = Time.time - sneezeStart;
		if (t >= 0 && t < SNEEZETIME) {
			jump = Mathf.Sin(t / SNEEZETIME * Mathf.PI);
		}
		if (npcHead != null) npcHead.transform.localRotation = headRest * Quaternion.Euler(headPitch - jump * 20f, headYaw, 0);
		if (npcSpine != null) npcSpine.transform.localRotation = spineRest * Quaternion.Euler(bend, 0, 0);
		if (npcLeftShoulder != null) npcLeftShoulder.transform.localRotation = leftShoulderRest * Quaternion.Euler(0, 0, arms);
		if (npcRightShoulder != null) npcRightShoulder.transform.localRotation = rightShoulderRest * Quaternion.Euler(reach, 0, -arms);
		if (npcLeftLeg != null) npcLeftLeg.transform.localRotation = leftLegRest * Quaternion.Euler(-90f * sitAmount, 0, 0);
		if (npcRightLeg != null) npcRightLeg.transform.localRotation = rightLegRest * Quaternion.Euler(-90f * sitAmount, 0, 0);
		if (npcHips != null) {
			npcHips.transform.localPosition = hipsRestPos + Vector3.up * (jump * 0.4f - sitAmount * SITDROP - fallAmount * FALLDROP);
			npcHips.transform.localRotation = hipsRest * Quaternion.Euler(-85f * fallAmount, 0, 0);
		}
	}
}
