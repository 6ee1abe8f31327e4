using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// A building plot. A house on it is built a day after its start time (on pbs.systemTime,
/// seconds); the player's first house is started a day less ten minutes back, and shows a dig
/// site until it stands. An upgrade or restyle of the player's house is bought at the bank and
/// done at the next five o'clock reset, the old house standing till then.
/// </summary>
public class BuildingPlotControl : MonoBehaviour
{
	public const long				CONSTRUCTIONTIME = 24*3600;

	public PlayerBehaviourScript	pbs;
	// Laid out where the player's house is going up.
	public GameObject				digSite;

	public int						plotNumber;
	public bool						isPlayerPlot;
	// Which house (pbs.townFeatureUI.houses) stands here, and its slot in pbs.tfc's house lists.
	public int						houseID = -1;
	public int						houseRef = -1;
	public long						constructionStartedTime;
	public bool						constructionComplete;

	private bool					upgrade;

	void Update()
	{
		if(constructionStartedTime > 0 && !constructionComplete && !upgrade &&
		   pbs.systemTime >= constructionStartedTime + CONSTRUCTIONTIME)
		{
			completeConstruction();
		}
	}

	/// <summary>
	/// Starts house slot house (a townFeatureUI.houses id) on this plot at startTime. An upgrade
	/// keeps the plot's house and waits for the five o'clock reset; a house whose day is already
	/// over stands at once.
	/// </summary>
	public void startConstruction(int house, int id, long startTime, bool upgradeHouse)
	{
		// A restarted upgrade keeps the house; one restored from the save takes the saved id.
		if(!upgradeHouse || constructionStartedTime == 0)
		{
			houseID = id;
		}
		houseRef = house;
		upgrade = upgradeHouse;
		// The player's house is built in ten minutes from its placing, kept as "PHR"; the house
		// list only has the day it was placed.
		long placed = PlayerPrefs.GetLong("PHR");
		if(isPlayerPlot && !upgradeHouse && placed > 0 && placed < startTime)
		{
			startTime = placed;
		}
		constructionStartedTime = startTime;
		constructionComplete = false;

		if(upgrade)
		{
			// After a load the old house is put up again to stand until the reset.
			if(pbs.tfc.houses[houseRef] == null)
			{
				pbs.tfc.rebuildHouseOnPlot(houseRef, houseID, transform.position);
			}
			return;
		}

		if(pbs.systemTime >= constructionStartedTime + CONSTRUCTIONTIME)
		{
			completeConstruction();
			return;
		}

		// The dig site is kept as the player's house till the house replaces it.
		if(isPlayerPlot)
		{
			GameObject site = (GameObject)Instantiate(digSite);
			site.SetActive(true);
			Vector3 pos = transform.position;
			pos.x += 3;
			pos.z += 20;
			site.transform.position = pos;
			pbs.tfc.houses[houseRef] = site;
		}
	}

	/// <summary>
	/// The five o'clock reset: a plot nobody bought loses its outline, and an upgrade of the
	/// player's house is done.
	/// </summary>
	public void setFiveOclockReset()
	{
		if(constructionStartedTime == 0)
		{
			Renderer[] rs = GetComponentsInChildren<Renderer>();
			for(int i=0;i<rs.Length;i++)
			{
				rs[i].enabled = false;
			}
			return;
		}

		if(upgrade && !constructionComplete)
		{
			applyUpgrade();
			completeConstruction();
		}
	}

	private void completeConstruction()
	{
		constructionComplete = true;
		upgrade = false;
		pbs.tfc.rebuildHouseOnPlot(houseRef, houseID, transform.position);
	}

	// What was bought at the bank: a restyle ("HouseStyle") and a new or bigger room ("RoomUpgrade").
	private void applyUpgrade()
	{
		int style = PlayerPrefs.GetInt("HouseStyle");
		if(style > 0)
		{
			// Packed 4 bits a part (wall from bit 16, roof 12, windows 8, colour 4, extras+1 at
			// 0), with 1 added to the packing and 1 more to the saved value.
			int packed = style - 1;
			pbs.tfc.replaceHouseStyle(houseRef, packed >> 16, (packed >> 12) & 15, (packed >> 8) & 15,
			                          (packed >> 4) & 15, (packed & 15) - 1);
			PlayerPrefs.SetInt("HouseStyle", 0);
		}

		int room = PlayerPrefs.GetInt("RoomUpgrade");
		if(room > 0)
		{
			addRoom(room - 1);
			PlayerPrefs.SetInt("RoomUpgrade", 0);
		}
		PlayerPrefs.SetBool("HouseRebuild", false);
	}

	// Choice n of the rooms the bank offered, in the bank's order: the main room while below level
	// 3, else the side room being built up, else the side rooms not built yet (right, left, back).
	private void addRoom(int n)
	{
		int[] layout = pbs.townFeatureUI.interiorRoomLayout;
		int i;

		if(layout[0] < 3)
		{
			layout[0]++;
		}
		else
		{
			for(i=1;i<4;i++)
			{
				if(layout[i] >= 1 && layout[i] < 3)
				{
					break;
				}
			}
			if(i < 4)
			{
				layout[i]++;
			}
			else
			{
				for(i=1;i<4;i++)
				{
					if(layout[i] != 0)
					{
						continue;
					}
					if(n == 0)
					{
						layout[i] = 1;
						break;
					}
					n--;
				}
			}
		}
		pbs.townFeatureUI.setInteriorRoomLayout(layout[0], layout[1], layout[2], layout[3]);
		pbs.saveRoomLayout();
	}
}
