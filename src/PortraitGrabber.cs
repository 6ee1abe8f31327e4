/// <summary>
/// Keeps a camera in front of the player character's head and, once takePortrait is set above zero,
/// runs a frame-counted sequence in OnPostRender that grabs a 256x256 snapshot, stores it as a
/// Base64 JPEG under a per-mayor key, and records the mayor's name. Update aims the camera every
/// frame and enables it only while the sequence runs, so OnPostRender advances as that camera
/// renders. Names and a 64-by-TOTALSTATS table of stats per mayor are packed into one string by
/// savePortraitData and read back by loadPortraitData, which relies on totalPortraits already
/// holding the stored count, as initPictureCanvases sets it.
/// </summary>
public class PortraitGrabber : UnityEngine.MonoBehaviour
{
    public PlayerBehaviourScript pbs;
    /// <summary>
    /// Frame counter for the capture sequence: 0 is idle, and any positive value advances by one
    /// per post-render, with the snapshot at 30, saving at 60 and reset at 100.
    /// </summary>
    public int takePortrait;
    private byte[] portraitBytes;
    public UnityEngine.Camera portraitCamera;
    public UnityEngine.Texture2D tex;
    public UnityEngine.RenderTexture rt;
    public int totalPortraits;
    public UnityEngine.Texture2D[] previousMayors;
    private byte[] pmData;
    public static int TOTALSTEPS;
    /// <summary>
    /// Output slot for loadInt: each call overwrites it, so the caller must read it before the next
    /// call.
    /// </summary>
    public int retInt;
    /// <summary>
    /// One row per mayor and one column per stat index below; static TOTALSTATS is already 40 when
    /// this instance initializer runs.
    /// </summary>
    public int[,] pmStats = new int[64, TOTALSTATS];
    public string[] pNames = new string[64];

    public PortraitGrabber()
    {
    }

    /// <summary>
    /// Column indices into pmStats; column 0 has no named constant here.
    /// </summary>
    public static int TOTALWEEDS = 1;
    public static int TOTALSEEDS = 2;
    public static int TOTALMONEY = 3;
    public static int TOTALBUGSDONATED = 4;
    public static int TOTALPLANTSDONATED = 5;
    public static int TOTALMINERALSDONATED = 6;
    public static int TOTALCONVERSATIONS = 7;
    public static int TOTALFAVORSCOMPLETED = 8;
    public static int TOTALGRASSCUT = 9;
    public static int TOTALBUGSCAUGHT = 10;
    public static int TOTALRAREBUGSCAUGHT = 11;
    public static int TOTALMINERALSMINED = 12;
    public static int TOTALRAREMINERALSMINED = 13;
    public static int TOTALTREASURESEXCAVATED = 14;
    public static int TOTALTREASURESFOUNDINGRASS = 15;
    public static int TOTALTREESFELLED = 16;
    public static int TOTALHOLESDUG = 17;
    public static int TOTALSHOVELSUSED = 18;
    public static int TOTALAXESUSED = 19;
    public static int TOTALPICKAXESUSED = 20;
    public static int TOTALMACHETESUSED = 21;
    public static int TOTALSPENTONCLOTHES = 22;
    public static int TOTALSPENTONHOUSE = 23;
    public static int TOTALSPENTONFURNITURE = 24;
    public static int TOTALSPENTONACCESSORIES = 25;
    public static int TOTALSPENTONART = 26;
    public static int TOTALSPENTONTOOLS = 27;
    public static int TOTALSPENTONSEEDS = 28;
    public static int TOTALSPENTONFERTILIZER = 29;
    public static int TOTALSPENTONCAPITALPROJECTS = 30;
    public static int TOTALSPENTONTOWNUPGRADES = 31;
    public static int TOTALSPENTONVENDORS = 32;
    public static int TOTALEARNEDFROMSALES = 33;
    public static int TOTALEARNEDFROMSALARY = 34;
    public static int TOTALEARNED = 35;
    public static int TOTALPEOPLEMOVEDIN = 36;
    public static int TOTALPEOPLEMOVEDOUT = 37;
    public static int TOTALDAYSOFCURRENTADMIN = 38;
    public static int TOTALHOURSPLAYED = 39;
    /// <summary>
    /// Column count of pmStats and the number of values each mayor gets in the saved string.
    /// </summary>
    public static int TOTALSTATS = 40;

    private void Start()
    {
    }

    private void Update()
    {
        if (!pbs.ready)
            return;
            
        if (pbs.playerOPC.cg == null)
            return;
        UnityEngine.Vector3 cameraPos = pbs.playerOPC.cg.npcHead.transform.position;
        UnityEngine.Vector3 lookAtPos = pbs.playerOPC.cg.npcHead.transform.position;
        lookAtPos.y += 0.25f;

        UnityEngine.Quaternion finalOri = pbs.playerOPC.cg.npcHead.transform.rotation;
        UnityEngine.Vector3 euler = finalOri.eulerAngles;
        // Turning the head's yaw by 180 degrees and dropping roll faces the camera back toward the
        // head, and LookAt below then aims it at a point 0.25 above.
        euler.y += 180.0f;
        euler.z = 0.0f;
        finalOri.eulerAngles = euler;


        // Places the camera 3 units along the head's forward direction, in front of the face.
        cameraPos += (pbs.playerOPC.cg.npcHead.transform.forward*3.0f);

        gameObject.transform.position = cameraPos;
        gameObject.transform.rotation = finalOri;

        gameObject.GetComponent<UnityEngine.Camera>().transform.LookAt(lookAtPos);


        UnityEngine.RenderTexture.active = rt;


        //Prepare Current Mayor for portrait
        if(takePortrait>0)
        {
            // The camera renders, and so OnPostRender fires, only while a capture is in progress.
            gameObject.GetComponent<UnityEngine.Camera>().enabled = true;
        }
        else
        {
            gameObject.GetComponent<UnityEngine.Camera>().enabled = false;
                
        }
    }

    private void OnPostRender()
    {
        if (!pbs.ready)
            return;
        // Snapshot step: renders portraitCamera into a fresh 256x256 target and copies it into
        // tex, which step 60 encodes.
        if (takePortrait == 30)
        {
            // Read here so that step 60 appends after the portraits already stored.
            totalPortraits = PreviewLabs.PlayerPrefs.GetInt("PortraitTot");
            rt = new UnityEngine.RenderTexture(256, 256, 24);

            portraitCamera.targetTexture = rt;

            portraitCamera.targetTexture.useMipMap = false;
            portraitCamera.Render();
            UnityEngine.RenderTexture.active = rt;

            tex = new UnityEngine.Texture2D(256, 256, UnityEngine.TextureFormat.RGB24, false);

            tex.ReadPixels(new UnityEngine.Rect(0, 0, 256, 256), 0, 0);
            tex.Apply(false);
        }

        if (takePortrait == 60)
        {
            // pNames and pmStats have 64 rows: once they are full, a newer mayor takes the last
            // row, its stats cleared.
            if (totalPortraits == pNames.Length)
            {
                totalPortraits--;
                System.Array.Clear(pmStats, totalPortraits * TOTALSTATS, TOTALSTATS);
            }
            portraitBytes = tex.EncodeToJPG();

            string encodedString = System.Convert.ToBase64String(portraitBytes);

            // With three stored portraits this writes key Mayor3, puts the name in pNames[3] and
            // saves a count of 4; on a full table it overwrites Mayor63 instead.
            PreviewLabs.PlayerPrefs.SetString("Mayor"+totalPortraits, encodedString);

            pNames[totalPortraits] = pbs.hudcontrol.playerName.text;
            totalPortraits++;
            PreviewLabs.PlayerPrefs.SetInt("PortraitTot", totalPortraits);
            // Reloads every texture, including the new one, before the packed names and stats are
            // rewritten.
            initPictureCanvases();

            savePortraitData();

        }

        // Step 100 ends the sequence; with takePortrait now 0 the increment below is skipped.
        if (takePortrait == 100)
        {
            takePortrait = 0;
        }

        if (takePortrait > 0)
        {
            takePortrait++;
        }
    }

    public void initPictureCanvases()
    {
        UnityEngine.Debug.Log("Init picture Canvases");
        totalPortraits = PreviewLabs.PlayerPrefs.GetInt("PortraitTot");
        // Rebuilt from the stored count, one texture per Mayor key.
        previousMayors = new UnityEngine.Texture2D[totalPortraits];
        for (int i = 0; i < totalPortraits; i++)
        {
            //Get the Previous Mayor picture textures and put them on the canvas
            string data = PreviewLabs.PlayerPrefs.GetString("Mayor"+i);

            if (data != null)
            {
                // Convert the Base64 string to binary data
                byte[] newPMData = System.Convert.FromBase64String(data);

                // LoadImage replaces this 4x4 placeholder with the decoded JPEG at its own size; a
                // missing entry keeps a blank placeholder.
                previousMayors[i] = new UnityEngine.Texture2D(4, 4);
                previousMayors[i].LoadImage(newPMData);
            }
            else
            {
                previousMayors[i] = new UnityEngine.Texture2D(4, 4);
            }
        }


    }

    /// <summary>
    /// Reads, for each mayor, a char holding the name length followed by that many chars, then for
    /// every mayor TOTALSTATS values in the loadInt form; the loop counts come from totalPortraits,
    /// not from the string.
    /// </summary>
    public void loadPortraitData()
    {
        int i, d;
        char[] testBytes = new char[20 * 1024];
        int bpos = 0;
        string str = PreviewLabs.PlayerPrefs.GetString("MAYORS");
        if (str == null)
        {
            return;
        }

        testBytes = str.ToCharArray();
        if (testBytes.Length == 0)
        {
            return;
        }

        for (i = 0; i < totalPortraits; i++)
        {
            char[] holdName = new char[31];
            // Stops early if the names run past the end of the string, leaving later names and all
            // stats untouched.
            if (bpos >= testBytes.Length)
                return;
            int len = testBytes[bpos];
            bpos++;
            for (d = 0; d < len; d++)
            {
                holdName[d] = testBytes[bpos];
                bpos++;
            }

            holdName[d] = '\0';
            pNames[i] = new string(holdName, 0, len);

        }

        for (i = 0; i < totalPortraits; i++)
        {
            for (d = 0; d < TOTALSTATS; d++)
            {
                // loadInt returns the next read position and leaves the parsed value in retInt.
                bpos = loadInt(testBytes, bpos);
                pmStats[i, d] = retInt;
            }

        }
    }

    public void savePortraitData()
    {
        int i, d;
        string str;
        // Fixed buffer of 20480 chars; the whole buffer, unused tail included, becomes the saved
        // string.
        char[] testBytes = new char[20 * 1024];

        int bpos = 0;

        for (i = 0; i < totalPortraits; i++)
        {
            char[] cname = pNames[i].ToCharArray();
            // The length is stored as the char with that code, so a five-letter name starts with
            // char 5.
            testBytes[bpos] = (char)(pNames[i].Length);
            bpos++;
            for (d = 0; d < pNames[i].Length; d++)
            {
                testBytes[bpos] = cname[d];
                bpos++;
            }

        }
        for (i = 0; i < totalPortraits; i++)
        {
            for (d = 0; d < TOTALSTATS; d++)
            {
                bpos = saveInt(testBytes, bpos, pmStats[i, d]);
            }
        }

        testBytes[bpos] = '\0';
        testBytes[bpos + 1] = '\0';

        str = new string(testBytes);

        PreviewLabs.PlayerPrefs.SetString("MAYORS", str);

    }

    public int saveInt(char[] testBytes, int bpos, int val)
    {
        int i;
        // For val 1234 this writes char 4 and then '1','2','3','4' and returns bpos + 5; a
        // negative value counts its minus sign in the length.
        string str1 = string.Empty + val;
        char[] holdAmount1 = str1.ToCharArray();
        testBytes[bpos] = (char)holdAmount1.Length;
        bpos++;

        for (i = 0; i < holdAmount1.Length; i++)
        {
            testBytes[bpos + i] = holdAmount1[i];
        }
        return bpos + i;
    }

    public int loadInt(char[] testBytes, int bpos)
    {
        int i;
        string str1 = string.Empty;
        // The first char's code is the digit count that saveInt wrote.
        int len = (int)(testBytes[bpos]);

        bpos++;
        for (i = 0; i < len; i++)
        {
            str1 += testBytes[bpos + i];
        }
        // Text that fails to parse leaves retInt at 0.
        int.TryParse(str1, out retInt);
        return bpos + i;
    }
}
