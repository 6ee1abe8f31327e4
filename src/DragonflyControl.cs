/*
 * Drives one dragonfly each frame as a small state machine. It wanders to random points around its
 * spawn position, sometimes picks a reed or lily position as a landing spot, descends onto it,
 * rests for two seconds and takes off again. Start records the spawn point and finds tagged
 * scenery once. Update waits for pbs.ready before collecting nearby landing spots, then runs the
 * FLYING, LANDING or ONFLOWER branch, moving horizontally along the current yaw while writing
 * height from dragonflyheight. Exhibit copies skip all of this and only hover near their start
 * point while tapped.
 */
using UnityEngine;

public class DragonflyControl : MonoBehaviour {

    public enum dragonflyACTION { FLYING, LANDING, ONFLOWER };
    public enum dragonflyTARGET { NOTARGET, FLOWER };

    private Vector3 dragonflydir;
    /// <summary>
    /// Current flight altitude; FLYING and LANDING overwrite transform.position.y with it every
    /// frame, so height changes go through this field rather than the transform.
    /// </summary>
    private float dragonflyheight = 5.0f;
    private float dragonflyheightflapadjust;
    /// <summary>
    /// Ceiling for wandering altitude, re-rolled to 2–4 by getNewdragonflyTarget; above it,
    /// NOTARGET flight sinks back at 2 units per second.
    /// </summary>
    private float dragonflymaxheight = 5.0f;
    private AnimationState dragonflyflapanimation;
    private float dragonflyrotationspeed = 2.0f;
    public float dragonflyFlapSpeed = 8.0f; // determines how fast / far the the wings will flap

    public dragonflyACTION dragonflyaction;
    private float dragonflyframe;
    private float dragonflyheightadjust;
    private float dragonflyspeedadjust;
    /// <summary>
    /// Cruise speed that the smoothed speed sdragonflyspeed is eased toward; sdragonflyspeed is
    /// what actually moves the dragonfly.
    /// </summary>
    private float dragonflyspeed = 0.01f;
    private float sdragonflyspeed = 0.01f;
    /// <summary>
    /// Half-width of the square around dragonflystart where wander targets are drawn, and the
    /// radius used when collecting landing spots.
    /// </summary>
    private float dragonflyrange = 20.0f;
    public dragonflyTARGET dragonflytargettype;
    private Vector3 dragonflytarget = Vector3.zero;
    /// <summary>
    /// Spawn position; anchors wander targets, the landing-spot search and the return after
    /// capture.
    /// </summary>
    private Vector3 dragonflystart = Vector3.zero;
    public int dragonflytargetIndex;
    private float dragonflytargetheight;
    private int flowercollision = -1;
    private int targetindex;
    /// <summary>
    /// Time.time at which the speed-pulse phase in dragonflyspeedadjust may advance again; until
    /// then the phase holds.
    /// </summary>
    private float flapspeedtimechange;
    private float onFlowerTime;
    private float delta;

    // exhibit specific
    public bool isExhibit;
    private Vector3 exhibitMoveTo = Vector3.zero;
    private float exhibitMoveTime;
    private float pdragonflyspeedadjust;
    /// <summary>
    /// Landing spots collected once after pbs.ready, with a fixed capacity of 128; targetlistsize
    /// counts the filled slots.
    /// </summary>
    private Vector3[] targetlist = new Vector3[128];
    private int targetlistsize = 0;

    public bool dragonflyCaught = false;
    public bool dragonflyLeavesScene;
    public string critterName;
    public float regenTime;
    private GameObject maincamera;
    private GameObject player;
    private GameObject[] lakeReeds;
    private GameObject[] lilys;
    public GameObject reflection;
    public PlayerBehaviourScript pbs;
    private bool dragonflyIntoPocket;
    private float pocketxdis;
    private float pocketzdis;
    private float pEmission;
    private float dragonflyIntoPocketY;
    private float dragonflyScale;
    public int uiIconNumber;
    public int id;
    public AllInsectControl aic;
    public GameObject dragonflyShadow;
    private GameObject[] allbutterflies;
    /// <summary>
    /// Set once the landing-spot list is built, so the scan in Update runs a single time.
    /// </summary>
    private bool ready = false;

    void Start()
    {
        // Cache the Flapping state so its speed can be changed later and its time copied onto the
        // reflection.
        dragonflyflapanimation = GetComponent<Animation> ()["Flapping"];
        dragonflyflapanimation.speed = dragonflyFlapSpeed;

        // The first speed pulse waits two seconds after spawn.
        flapspeedtimechange = Time.time + 2.0f;

        GetComponent<Animation> ().Play ("Flapping");
        reflection.GetComponent<Animation> ().Play ("Flapping");

        dragonflystart = transform.position;
        if (isExhibit)
        {
            dragonflystart.y = dragonflystart.y;
        }
        // Initial height is 3–5, and the first wander target lies within ±20 of the start on x and
        // z; for example, Random.value 0.5 for x gives exactly the start x.
        dragonflyheight = Random.value * 2.0f + 3.0f;
        dragonflytarget = new Vector3 (dragonflystart.x - dragonflyrange + Random.value * dragonflyrange * 2
            , dragonflyheight
            , dragonflystart.z - dragonflyrange + Random.value * dragonflyrange * 2);

        // Every object tagged Dragonfly, this one included; used to call off a landing next to
        // another one.
        allbutterflies = GameObject.FindGameObjectsWithTag("Dragonfly");

        lakeReeds = GameObject.FindGameObjectsWithTag ("LakeReed");
        lilys = GameObject.FindGameObjectsWithTag ("Lily");

        flowercollision = -1;
        setdragonflySpeed ();
        // Zero smoothed speed makes the dragonfly accelerate from rest; at 0.05 per second it
        // reaches 0.07 after about 1.4 seconds.
        sdragonflyspeed = 0;

        // Phase 90 degrees gives sin = 1, so flight begins at the full smoothed speed.
        dragonflyspeedadjust = 90;

        maincamera = GameObject.FindGameObjectWithTag ("Collection Camera");
        // The player is found by object name and is read only by testPlayerDisturbance.
        player = GameObject.Find ("Female 1");
        dragonflyLeavesScene = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Beyond 100 units from the camera focus nothing runs, so the dragonfly stays frozen where
        // it is.
        float dist = Vector3.Distance (pbs.cameraFocus, transform.position);

        if (dist > 100) {
            return;
        }

        if (isExhibit)
        {
            reflection.SetActive(false);
            // tapped[id] holds a time until which this exhibit stays active; while that time is
            // still ahead, the exhibit hovers.
            if (pbs.museumCollections.tapped[id] > Time.time)
            {
                if(exhibitMoveTo == Vector3.zero || exhibitMoveTime < Time.time) {
                    // A new hover point is picked every 0.5–1 s, up to 0.25 off the start
                    // horizontally and 0.5 above it; the zero check forces a pick on the first
                    // tap.
                    exhibitMoveTo = dragonflystart + new Vector3 (-0.25f + Random.value * 0.5f, 0.5f, -0.25f + Random.value * 0.5f);
                    exhibitMoveTime = Time.time + 0.5f + Random.value * 0.5f;
                }
                dragonflyflapanimation.speed = 1.5f;
                GetComponent<Animation>().Play("Flapping");
                transform.position = Vector3.Slerp(transform.position, exhibitMoveTo,0.1f);
                RotateTowards(exhibitMoveTo - transform.position,5.0f);
            }
            else
            {
                transform.position = Vector3.Slerp(transform.position, dragonflystart,0.1f);
                // Once the exhibit is back within 0.1 above the start height, it crossfades to the
                // Landed pose.
                if (transform.localPosition.y < dragonflystart.y + 0.1f)
                {
                    GetComponent<Animation>().CrossFade("Landed");
                }
            }
            transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            // Exhibits never reach the wild flight logic below.
            return;
        }

        if(!ready) {

            // The scan waits for pbs.ready, then keeps only reeds and lilies within dragonflyrange
            // of the start.
            if(!pbs.ready) {
                return;
            }

            for (int i = 0; i < lakeReeds.Length; i++)
            {
                Vector3 pos = lakeReeds[i].transform.position;
                if (Vector3.Distance(pos, dragonflystart) > dragonflyrange)
                {
                    continue;
                }

                targetlist[targetlistsize] = pos;
                targetlistsize++;
            }

            for (int i = 0; i < lilys.Length; i++)
            {
                Vector3 pos = lilys[i].transform.position;
                if (Vector3.Distance(pos, dragonflystart) > dragonflyrange)
                {
                    continue;
                }

                // Lily positions are raised by 0.2 before being stored as targets.
                pos.y += 0.2f;

                targetlist[targetlistsize] = pos;
                targetlistsize++;
            }

            ready = true;
        }

        // Caught and out-of-pocket insects are left untouched here; caught ones also hide their
        // reflection.
        if(aic.getInsectCaught(id)) {
            reflection.SetActive(false);
            return;
        }

        if ((aic.getInsectOutOfPocket(id) == true))
        {
            return;
        }

        // The reflection copies the xz position at y = -1 and copies the flap animation time so
        // its wings beat in step; the shadow sits at y = 0.2.
        Vector3 reflectiontransfor = transform.position;
        reflectiontransfor.y = -1.0f;
        reflection.transform.position = reflectiontransfor;
        reflection.GetComponent<Animation>()["Flapping"].time = dragonflyflapanimation.time;
        Vector3 shadowtransfor = transform.position;
        shadowtransfor.y = 0.2f;
        dragonflyShadow.transform.position = shadowtransfor;

        // delta scales per-frame constants to a 100 fps baseline: at 60 fps delta is about 1.67,
        // so 0.02f * delta adds 2 units per second.
        delta = Time.deltaTime * 100;
        dragonflydir = -transform.forward;
        dragonflydir.y = dragonflyheight;

        // Horizontal-only copies; all arrival and approach distances ignore height.
        Vector3 pos2d = transform.position;
        Vector3 tar2d = dragonflytarget;

        pos2d.y = 0;
        tar2d.y = 0;

        // While dragonflyCaught is set nothing moves; once Time.time passes regenTime, the
        // dragonfly is put back at dragonflystart and released.
        if (dragonflyCaught)
        {
            Vector3 mainCameraPos = maincamera.transform.position;

            if (UnityEngine.Time.time > regenTime)
            {
                // The respawn point is the start position.
                transform.position = dragonflystart;
				dragonflyCaught = false;
            }

            return;
        }
        Vector3 tvector3 = dragonflytarget;
        Vector3 newDirection = this.transform.position - dragonflytarget;
        Vector3 normal = -Vector3.Cross(Vector3.up, newDirection);

        switch (dragonflyaction){
            case dragonflyACTION.FLYING:
            GetComponent<Animation>().Play("Flapping");

                // Wandering altitude is pushed back between 2 and dragonflymaxheight at 2 units
                // per second; dragonflyheightadjust advances 25 degrees per second and resets when
                // the dragonfly is too low.
                if (dragonflytargettype == dragonflyTARGET.NOTARGET)
                {
                    float dragonflyheightadjustMAINHEIGHT = Mathf.Sin(dragonflyheightadjust * Mathf.Deg2Rad) * 0.01f * delta;

                    if (dragonflyheight < 2)
                    {

                        dragonflyheight += 0.02f * delta;
                        dragonflyheightadjust = 0;
                    }
                    else if (dragonflyheight > dragonflymaxheight)
                    {
                        dragonflyheight -= 0.02f * delta;
                    }
                    dragonflyheightadjust += 0.25f * delta;
                }

                // Within 6 units horizontally of a landing spot, altitude eases toward its height
                // by 1/50 of the gap per delta unit; a gap of 2 at delta 1.67 drops about 0.067
                // that frame. Below the target, the dragonfly climbs 0.5 per second.
                if (Vector3.Distance(pos2d, tar2d) < 6.0f
                    && Vector3.Distance(pos2d, tar2d) > 0.25f
                    && dragonflytargettype == dragonflyTARGET.FLOWER)
                {
                    if (dragonflyheight > dragonflytarget.y)
                    {
                        dragonflyheight -= (dragonflyheight - dragonflytarget.y) / 50.0f * delta;
                    }
                    else
                    {
                        dragonflyheight += 0.005f * delta;
                    }
                }

                // Arrival radius is 0.25 for a landing spot and 5 for a wander point.
                float targetRange = 0.25f;
                if (dragonflytargettype == dragonflyTARGET.NOTARGET)
                {
                    targetRange = 5.0f;
                }

                if (Vector3.Distance(pos2d, tar2d) <= targetRange)
                {
                    if (dragonflytargettype == dragonflyTARGET.FLOWER)
                    {
                        // Arrival at a landing spot starts the descent, unless another
                        // Dragonfly-tagged object is within 2 units horizontally; then landing is
                        // called off and a new wander target is chosen.
                        dragonflyaction = dragonflyACTION.LANDING; // landing
                        for (int i = 0; i < allbutterflies.Length; i++)
                        {
                            if (allbutterflies[i] == gameObject || (allbutterflies[i] == null))
                            {
                                continue;
                            }
                            Vector3 butterflypos = transform.position;
                            butterflypos.y = 0f;
                            Vector3 dragonflyposdis = allbutterflies[i].transform.position;
                            dragonflyposdis.y = 0f;

                            if (Vector3.Distance(butterflypos, dragonflyposdis ) < 2f)
                            {
                                dragonflyaction = dragonflyACTION.FLYING;
                                dragonflytargettype = dragonflyTARGET.NOTARGET;
                                GetComponent<Animation>().Play("Flapping");
                                dragonflyflapanimation.speed = dragonflyFlapSpeed;
                                getNewdragonflyTarget();
                            }
                        }
                    }
                    else
                    {
                        // non flower target

                        dragonflytargettype = (dragonflyTARGET)(int)(Random.value * 2);
                        // Casting Random.value * 2 to int above gives 0 (NOTARGET) or 1 (FLOWER)
                        // for values below 1; with no collected landing spots, the dragonfly keeps
                        // wandering.
                        if (targetlistsize == 0)
                        {
                            dragonflytargettype = dragonflyTARGET.NOTARGET;
                        }
                        if (dragonflytargettype == dragonflyTARGET.NOTARGET)
                        {
                            getNewdragonflyTarget();
                        }
                        else
                        {
                            bool look = true;
                            int tries = targetlistsize + 64;
                            while (look)
                            {
                                // The targetlist is never empty here. The loop ends after
                                // one pass no matter what.
                                int index = (int)(Random.value * targetlistsize);
                                // The index comes from truncating Random.value * targetlistsize;
                                // for example, 7 spots and 0.6 give index 4.
                                dragonflytarget = targetlist[index];
                                dragonflytargetIndex = index;
                                look = false;
                                tries--;
                                if (tries == 0)
                                {
                                    look = false;
                                    Debug.Log("tries == 0");
                                }
                            }
                        }
                        // Landing-spot picks re-roll cruise speed here; wander picks already did
                        // so inside getNewdragonflyTarget.
                        setdragonflySpeed();
                    }

                }

                // Closing in: turning tightens within 5 units, and within 2 units cruise speed
                // drops by 0.001 per frame (not per delta) while above 0.01, as turning speeds up
                // further.
                if (Vector3.Distance(pos2d, tar2d) < 5.0f && dragonflyspeed > 0.01f)
                {
                    dragonflyrotationspeed = 3.0f;
                }
                if (Vector3.Distance(pos2d, tar2d) < 2.0f && dragonflyspeed > 0.010f)
                {
                    dragonflyspeed -= 0.001f;
                    dragonflyrotationspeed = 5.0f;
                }

                // Turns toward the target in the horizontal plane; the turn rate already includes
                // delta, and RotateTowards multiplies it by Time.deltaTime again.
                RotateTowards(tar2d - pos2d, dragonflyrotationspeed * delta);

                // Smoothed speed approaches cruise speed by 0.05 per second in either direction.
                if (sdragonflyspeed < dragonflyspeed)
                {
                    sdragonflyspeed += 0.0005f * delta;
                }
                if (sdragonflyspeed > dragonflyspeed)
                {
                    sdragonflyspeed -= 0.0005f * delta;
                }

                // Speed pulse: applied speed is sin(phase) times the smoothed speed, so phase 90
                // gives full speed and 0 or 180 gives none.
                float newspeed = Mathf.Sin(dragonflyspeedadjust * Mathf.Deg2Rad) * sdragonflyspeed;
                Vector3 t = transform.position;
                float y = transform.rotation.eulerAngles.y;
                // This is a point 5 units ahead along the current yaw in the xz plane, so the
                // normalized difference is the horizontal forward direction; yaw 90 gives (1, 0,
                // 0).
                t.x += Mathf.Sin(y * Mathf.Deg2Rad) * 5;
                t.z += Mathf.Cos(y * Mathf.Deg2Rad) * 5;

                Vector3 v_diff = (t - transform.position);
                v_diff.Normalize();
                transform.position += v_diff * newspeed * delta;

                // Altitude comes only from dragonflyheight, overriding any vertical drift.
                tvector3 = transform.position;
                tvector3.y = dragonflyheight;
                transform.position = tvector3;

                // Once the wait expires, the phase rises 100 degrees per second. From 90 to 180
                // the dragonfly slows to a stop in 0.9 s. The phase then resets to 0 and the
                // dragonfly stays still for up to 1 s, speeds back up to 90 in 0.9 s, and holds
                // full speed for 1–4 s.
                if(Time.time >= flapspeedtimechange) {
                    pdragonflyspeedadjust = dragonflyspeedadjust;
                    dragonflyspeedadjust += delta * 1.0f;
                    if (dragonflyspeedadjust >= 180)
                    {
                        flapspeedtimechange = Time.time + (Random.value * 1.0f);
                        dragonflyspeedadjust = 0;
                    }
                    else if (dragonflyspeedadjust >= 90 && pdragonflyspeedadjust < 90)
                    {
                        flapspeedtimechange = Time.time + (Random.value * 3.0f + 1.0f);
                        dragonflyspeedadjust = 90;
                        pdragonflyspeedadjust = 90f;
                    }
                }
                // Current flap frame, wrapped into the range 0 to 30.
                dragonflyframe = dragonflyflapanimation.time * dragonflyflapanimation.clip.frameRate;
                dragonflyframe %= 30;

            break;
            case dragonflyACTION.LANDING:

                // The height from the previous step is written first, then adjusted toward the
                // landing spot at 2 units per second; crossing the target height from either side
                // counts as arrival.
                tvector3 = transform.position;
                tvector3.y = dragonflyheight;

                transform.position = tvector3;

                bool heightreached = false;

                if (dragonflyheight > dragonflytarget.y)
                {
                    dragonflyheight -= 0.02f * delta;
                    if (dragonflyheight <= dragonflytarget.y)
                    {
                        heightreached = true;
                    }
                }
                else if (dragonflyheight < dragonflytarget.y)
                {
                    dragonflyheight += 0.02f * delta;
                    if (dragonflyheight >= dragonflytarget.y)
                    {
                        heightreached = true;
                    }
                }

                if (heightreached)
                {
                    // On arrival the dragonfly rests for 2 s with slow flapping; the next wander
                    // target is picked now, so take-off already has a goal.
                    dragonflyaction = dragonflyACTION.ONFLOWER;
                    GetComponent<Animation>().Play("Landed");
                    onFlowerTime = Time.time + 2.0f;
                    getNewdragonflyTarget();
                    dragonflytargettype = dragonflyTARGET.NOTARGET;
                    dragonflyflapanimation.speed = 0.25f;
                }


            break;
            case dragonflyACTION.ONFLOWER:
                // Smoothed speed is held at zero so take-off accelerates from rest.
                sdragonflyspeed = 0;
                if (Time.time > onFlowerTime)
                {
                    dragonflyaction = dragonflyACTION.FLYING;
                    dragonflytargettype = dragonflyTARGET.NOTARGET;
                    GetComponent<Animation> ().Play ("Flapping");
                    dragonflyflapanimation.speed = dragonflyFlapSpeed;
                    getNewdragonflyTarget();
                    // After take-off, full speed holds for 2–5 s before the first pulse slowdown.
                    flapspeedtimechange = Time.time + (Random.value * 3.0f + 2.0f);
                    dragonflyspeedadjust = 90;
                    pdragonflyspeedadjust = 90f;
                }
                else
                { 
                    // While resting, the dragonfly slowly turns to face world +X.
                    Vector3 look = new Vector3(10000, 0, 0);

                    RotateTowards(look, 0.5f);
                }

            break;
        }
    }
    
    /// <summary>
    /// Slerps a fraction rotspeed * Time.deltaTime of the way toward dir, then zeroes pitch and
    /// roll so only yaw changes; FLYING with turn speed 2 at 60 fps gives 2 * 1.67 / 60, about
    /// 0.056 of the gap per frame.
    /// </summary>
    protected virtual void RotateTowards(Vector3 dir, float rotspeed)
    {
        Quaternion th_targetRotation = transform.rotation;
        Quaternion th_lookRot = Quaternion.LookRotation(dir);
        th_targetRotation = Quaternion.Slerp(th_targetRotation, th_lookRot, rotspeed * Time.deltaTime);
        Vector3 th_eul = th_targetRotation.eulerAngles;
        th_eul.z = 0;
        th_eul.x = 0;
        th_targetRotation = Quaternion.Euler(th_eul);
        transform.rotation = th_targetRotation;
    }

    
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Flower")
        {
            flowercollision = 1;
            Debug.LogWarning("Collision");
        }
    }

    /// <summary>
    /// Picks a wander point anywhere in the 40 by 40 square centred on dragonflystart, 0–3 above
    /// the current height. It also re-rolls flap speed (base plus 0–3), resets turn speed and sets
    /// a new ceiling of 2–4.
    /// </summary>
    void getNewdragonflyTarget()
    {
        dragonflytarget = new Vector3(dragonflystart.x - dragonflyrange + Random.value * dragonflyrange * 2
            , dragonflyheight + (Random.value * 3.0f),
            dragonflystart.z - dragonflyrange + Random.value * dragonflyrange * 2);

        dragonflyflapanimation.speed = dragonflyFlapSpeed + (Random.value * 3.0f);

        dragonflyrotationspeed = 2.0f;
        setdragonflySpeed();
        dragonflymaxheight = (Random.value * 2.0f) + 2;
    }

    /// <summary>
    /// dragonflyspeed ends at 0.07 after every call.
    /// </summary>
    void setdragonflySpeed()
    {
        dragonflyspeed = ((Random.value * 50.0f) + 20.0f) * Time.deltaTime;
        if (dragonflyspeed > 0.07f)
        {
            dragonflyspeed = 0.07f;
        }
        // Kill speed for dragonflies 
        dragonflyspeed = 0.07f;
    }

    /// <summary>
    /// Sends the dragonfly flying when the player is within 5 units, unless the player holds the
    /// net.
    /// </summary>
    void testPlayerDisturbance()
    {
        float distance = Vector3.Distance(player.transform.position, transform.position);

        if (player.GetComponent<ObjectPathController>().pbs.playerHasNet) {
            return;
        }

        if (distance < 5)
        {
            makedragonflyFlyAway();
        }
    }

    /// <summary>
    /// Forces FLYING from any state, with a fresh wander target, full cruise speed and 3 s before
    /// the next pulse.
    /// </summary>
    public void makedragonflyFlyAway()
    {
        dragonflyaction = dragonflyACTION.FLYING;
        dragonflytargettype = dragonflyTARGET.NOTARGET;
        getNewdragonflyTarget();
        dragonflyspeed = 0.07f;
        dragonflyflapanimation.speed = dragonflyFlapSpeed;
        flapspeedtimechange = Time.time + 3.0f;
    }
}
