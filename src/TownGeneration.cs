using UnityEngine;

/// <summary>
/// The town on the scene object "New Town": its building plots, benches and landmarks (lakes,
/// botanical garden, forest, rain shelters, points the townspeople walk to), the travelling
/// trader's ship and tent, and the boutique's boarded-up and open fronts.
/// </summary>
public class TownGeneration : MonoBehaviour
{
	public PlayerBehaviourScript	pbs;

	// A plot's number is its place in this array; the townspeople's saves keep it.
	public GameObject[]				buildingPlots;
	public int						totalBuildingPlots;

	// Points the townspeople walk to, after their 256 random ones.
	public Vector3[]				townFeaturePositions;
	public int						townFeaturePositionsLen;

	public GameObject[]				benches;
	public GameObject[]				lakeBenches1;

	public Vector3					lake1Pos;
	public Vector3					lake2Pos;
	public Vector3					botGardenPos;
	public Vector3					forest2Pos;
	// Where the townspeople run to when it rains.
	public Vector3[]				shelterPositions;

	public GameObject				boutiqueNew;
	public GameObject				boutiqueOld;
	public GameObject				ship;
	public GameObject				tent;
	public GameObject				allButterflies;

	// The ground the party stands on, kept from when the town is set up.
	private Bounds[]				partyBounds = new Bounds[0];

	void Awake()
	{
		totalBuildingPlots = buildingPlots.Length;
		for(int i=0;i<buildingPlots.Length;i++)
		{
			buildingPlots[i].GetComponent<BuildingPlotControl>().plotNumber = i;
		}
		townFeaturePositionsLen = townFeaturePositions.Length;
	}

	/// <summary>
	/// Sets the town up for play: its benches, those placed as town features among them, and the
	/// lake benches are found by tag, and the ground under the party is noted while it stands.
	/// </summary>
	public void CreateTown()
	{
		benches = GameObject.FindGameObjectsWithTag("Bench");
		lakeBenches1 = GameObject.FindGameObjectsWithTag("Lake Bench1");

		Collider[] cols = pbs.partyTown.GetComponentsInChildren<Collider>();
		partyBounds = new Bounds[cols.Length];
		for(int i=0;i<cols.Length;i++)
		{
			partyBounds[i] = cols[i].bounds;
		}
	}

	/// <summary>
	/// The party is over: the ground its stalls and barriers stood on in the town square is open
	/// to walk on again. Done once, so what is built there later stays in the way.
	/// </summary>
	public void rebuildTownSquareCollision()
	{
		for(int i=0;i<partyBounds.Length;i++)
		{
			pbs.playerOPC.updateAllGraphs(partyBounds[i].center, partyBounds[i].size, true, 1);
		}
		partyBounds = new Bounds[0];
	}

	/// <summary>
	/// The trader's tent goes up in the current trader's colour, and the sail shows the trader's
	/// sail.
	/// </summary>
	public void initTent()
	{
		int trader = pbs.tentControl.currentTrader;

		tent.SetActive(true);
		Renderer[] rs = tent.GetComponentsInChildren<Renderer>();
		for(int i=0;i<rs.Length;i++)
		{
			rs[i].material.color = pbs.tentControl.tentColors[trader];
		}
		pbs.tentControl.sail.GetComponent<Renderer>().material.mainTexture = pbs.tentControl.sails[trader];
	}

	/// <summary>
	/// A shelter from the rain for townsperson n: one of the shelters at random, the townspeople
	/// standing two apart there by their number.
	/// </summary>
	public Vector3 getRandomShelterPosition(int n)
	{
		Vector3 pos = shelterPositions[(int)(Random.value * shelterPositions.Length) % shelterPositions.Length];
		pos.x += (n % 4) * 2 - 3;
		return pos;
	}

	/// <summary>
	/// The houses stand on the plots outside "New Town", so they go off with it when the player
	/// goes inside, and come back on with it.
	/// </summary>
	public void turnOffAllTown()
	{
		setHousesActive(false);
	}

	public void turnOnAllTown()
	{
		setHousesActive(true);
	}

	private void setHousesActive(bool on)
	{
		for(int i=0;i<pbs.tfc.houses.Length;i++)
		{
			if(pbs.tfc.houses[i] != null)
			{
				pbs.tfc.houses[i].SetActive(on);
			}
		}
	}
}
