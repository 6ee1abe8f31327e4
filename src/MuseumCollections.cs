using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// The museum's collections: which bugs (AllInsectControl.InsectType), plants
/// (PlantControl.plantType) and minerals have been donated. Each collection's room shows the
/// donated exhibits; a tap on one names it and lights it, and sets a bug moving for a while. Kept
/// under "MuseumBugs", "MuseumPlants" and "MuseumMinerals", a char a donation (1 not given, 2
/// given).
/// </summary>
public class MuseumCollections : MonoBehaviour
{
	public const int				TOTALBUGS = 56;
	public const int				TOTALPLANTS = 33;
	public const int				TOTALMINERALS = 16;

	private const float				TAPTIME = 5f;			// how long a tapped bug moves
	private const float				EXHIBITREACH = 5f;		// a tap this near an exhibit is on it

	public PlayerBehaviourScript	pbs;

	// The exhibits, by id, in their rooms. Birds can't be caught, so they have none.
	public GameObject[]				bugExhibits = new GameObject[TOTALBUGS];
	public GameObject[]				plantExhibits = new GameObject[TOTALPLANTS];
	public GameObject[]				mineralExhibits = new GameObject[TOTALMINERALS];
	// Names the tapped exhibit.
	public GUIText					objectIDText;
	// Shines on the tapped exhibit from this far above.
	public Light					exhibitLight;
	public float					exhibitLightHeight = 4f;

	// For each bug exhibit, the time till which it moves.
	public float[]					tapped = new float[TOTALBUGS];

	private bool[]					bugDonated = new bool[TOTALBUGS];
	private bool[]					plantDonated = new bool[TOTALPLANTS];
	private bool[]					mineralDonated = new bool[TOTALMINERALS];

	// The room's collection, while one is shown.
	private GameObject[]			shownExhibits;
	private int						shownType;

	/// <summary>
	/// A pocket object given to the museum: a bug, plant or mineral it has not got yet. True when
	/// taken.
	/// </summary>
	public bool donateObject(int objectID, int type)
	{
		bool[] donated;
		int stat;

		if(objectID == (int)HUDControl.UIObjectID.BUG)
		{
			donated = bugDonated;
			stat = PortraitGrabber.TOTALBUGSDONATED;
		}
		else if(objectID == (int)HUDControl.UIObjectID.PLANT)
		{
			donated = plantDonated;
			stat = PortraitGrabber.TOTALPLANTSDONATED;
		}
		else if(objectID == (int)HUDControl.UIObjectID.MINERAL)
		{
			donated = mineralDonated;
			stat = PortraitGrabber.TOTALMINERALSDONATED;
		}
		else
		{
			return false;
		}

		if(donated[type])
		{
			return false;
		}
		donated[type] = true;
		pbs.portraitGrabber.pmStats[pbs.portraitGrabber.totalPortraits-1, stat]++;
		// Saved at once: each room loads the collections as it is entered.
		saveCollections();
		return true;
	}

	public void activateBugDisplay(bool on)
	{
		activateDisplay(bugExhibits, bugDonated, on, (int)HUDControl.UIObjectID.BUG);
	}

	public void activatePlantDisplay(bool on)
	{
		activateDisplay(plantExhibits, plantDonated, on, (int)HUDControl.UIObjectID.PLANT);
	}

	public void activateMineralDisplay(bool on)
	{
		activateDisplay(mineralExhibits, mineralDonated, on, (int)HUDControl.UIObjectID.MINERAL);
	}

	private void activateDisplay(GameObject[] exhibits, bool[] donated, bool on, int type)
	{
		for(int i=0;i<exhibits.Length;i++)
		{
			if(exhibits[i] != null)
			{
				exhibits[i].SetActive(on && donated[i]);
			}
		}
		if(on)
		{
			shownExhibits = exhibits;
			shownType = type;
		}
		else if(shownExhibits == exhibits)
		{
			shownExhibits = null;
		}
	}

	/// <summary>
	/// A tap on an exhibit in the room shown: the exhibit nearest the point, if one is within
	/// reach, is named and lit, and a bug moves. True when there was one to zoom in on.
	/// </summary>
	public bool tapOnExhibit(Vector3 point)
	{
		if(shownExhibits == null)
		{
			return false;
		}

		int nearest = -1;
		float d = EXHIBITREACH;
		for(int i=0;i<shownExhibits.Length;i++)
		{
			if(shownExhibits[i] == null || !shownExhibits[i].activeSelf)
			{
				continue;
			}
			Vector3 pos = shownExhibits[i].transform.position;
			float dist = Vector2.Distance(new Vector2(pos.x, pos.z), new Vector2(point.x, point.z));
			if(dist < d)
			{
				d = dist;
				nearest = i;
			}
		}
		if(nearest == -1)
		{
			return false;
		}

		if(shownType == (int)HUDControl.UIObjectID.BUG)
		{
			tapped[nearest] = Time.time + TAPTIME;
		}
		objectIDText.text = pbs.hudcontrol.getObjectStringID(shownType, nearest);
		objectIDText.enabled = true;

		Vector3 lightPos = shownExhibits[nearest].transform.position;
		lightPos.y += exhibitLightHeight;
		exhibitLight.transform.position = lightPos;
		exhibitLight.enabled = true;
		return true;
	}

	public void turnOffObjectIDText()
	{
		objectIDText.enabled = false;
	}

	/// <summary>
	/// On coming into a room: no exhibit is lit or moving.
	/// </summary>
	public void resetLights()
	{
		exhibitLight.enabled = false;
		for(int i=0;i<tapped.Length;i++)
		{
			tapped[i] = 0;
		}
	}

	public int getTotalBugDonations()
	{
		return countDonations(bugDonated);
	}

	public int getTotalPlantDonations()
	{
		return countDonations(plantDonated);
	}

	public int getTotalMineralDonations()
	{
		return countDonations(mineralDonated);
	}

	private int countDonations(bool[] donated)
	{
		int n = 0;
		for(int i=0;i<donated.Length;i++)
		{
			if(donated[i])
			{
				n++;
			}
		}
		return n;
	}

	public void saveCollections()
	{
		PlayerPrefs.SetString("MuseumBugs", saveString(bugDonated));
		PlayerPrefs.SetString("MuseumPlants", saveString(plantDonated));
		PlayerPrefs.SetString("MuseumMinerals", saveString(mineralDonated));
	}

	public void loadCollections()
	{
		loadString(PlayerPrefs.GetString("MuseumBugs"), bugDonated);
		loadString(PlayerPrefs.GetString("MuseumPlants"), plantDonated);
		loadString(PlayerPrefs.GetString("MuseumMinerals"), mineralDonated);
	}

	private string saveString(bool[] donated)
	{
		char[] c = new char[donated.Length];
		for(int i=0;i<donated.Length;i++)
		{
			c[i] = (char)(donated[i] ? 2 : 1);
		}
		return new string(c);
	}

	// Nothing saved yet means nothing given.
	private void loadString(string s, bool[] donated)
	{
		for(int i=0;i<donated.Length;i++)
		{
			donated[i] = s != null && s[i] == (char)2;
		}
	}
}
