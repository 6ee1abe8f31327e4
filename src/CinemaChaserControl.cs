using UnityEngine;
using UnityEngine.SceneManagement;

/**
 * \brief Attached to the Chaser outside of the cinema. Handles controlling lights and signs based on RewardedVideo availability.
 */
public class CinemaChaserControl : MonoBehaviour
{
	public PlayerBehaviourScript pbs;		///< A reference to the Player Behaviour Script

	public GameObject lights1;				///< A reference to one of the chaser lights
	public GameObject lights2;				///< A reference to one of the chaser lights
	public GameObject openClosedSign;		///< A reference to the open/closed sign
	public Texture[] openClosedTextures;	///< A reference to the possible textures for the open/closed sign
	public GameObject closedBoards;			///< A reference to the gameobject holding all the closed boards for the cinema
	public GameObject openBarriers;			///< A reference to the gameobject holding all the barriers for the cinema
	public TextMesh tm;						///< A reference to the textmesh showing the current movie title
	public TextMesh tm2;					///< A reference to the textmesh that details if the next movie is coming soon

	private float timer;					///< A float used to times changing the chaser signs
	private bool swap;						///< A boolean that determines which light set is active
	public bool fiveOClockReset;			///< A boolean that determines if it's 5 o'clock or time to switch the movie

	private bool hasInit;					///< A boolean that determines if this script has been initialised

	/**
	 * \brief Called on start, doesn't do anything
	 */
	void Start ()
	{
	}
	
	/**
	 * \brief Called every frame, controls changing the signs looking at the various components to decide what to do
	 */
	void Update ()
	{
		// Nothing is drawn until the player behaviour script reports it has loaded, because every
		// branch below reads its swrve and dialog state.
		if (!pbs.loaded)
		{
			return;
		}

		//if cinema is closed showing the chasers...
		if (!pbs.swrve.cinemaOpen)
		{	
			openClosedSign.GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", openClosedTextures [0]);
			openClosedSign.SetActive (true);
			lights1.SetActive (false);
			lights2.SetActive (false);
			tm2.text = "";
		}

		//or if cinema is open and no rewards video is there, ad is not shown, no ad is available or it's disabled
		else if(!pbs.videoRewardAvailable && (!pbs.swrve.adsAvailable || pbs.sessionAdsAvailable == 0 || PreviewLabs.PlayerPrefs.GetInt("DailyAdLimit") == 0 || Application.internetReachability == NetworkReachability.NotReachable))
		{	
			openClosedSign.GetComponent<MeshRenderer> ().material.SetTexture ("_MainTex", openClosedTextures [0]);
			openClosedSign.SetActive (true);
			lights1.SetActive (false);
			lights2.SetActive (false);
			tm2.text = "Coming Soon";
		}

		//otherwise hide the signs and flash the lights and say now playing
		else
		{
			openClosedSign.SetActive (false);
			tm2.text = "Now Playing";

			//handle the chaser lights
			if (timer < Time.time)
			{
				// Swaps the two light sets every 0.25 seconds, so each set is lit for half of a
				// 0.5 second cycle.
				timer = Time.time + 0.25f;
				swap = !swap;

				if(swap)
				{
					lights1.SetActive (false);
					lights2.SetActive (true);				
				}

				else
				{
					lights1.SetActive (true);
					lights2.SetActive (false);
				}
			}
		}

		//if it's five o'clock then choose a new movie
		if (fiveOClockReset)
		{
			// The flag is cleared before the title is picked, so one request gives exactly one new
			// random title.
			fiveOClockReset = false;
			tm.text = pbs.dialogControl.dt.getRandomMovieTitle ();
		}

		//if cinema is closed show closed text and boards
		if (!pbs.swrve.cinemaOpen)
		{
			// While closed, the title text is overwritten every frame with the remote closed
			// title, split at 20 characters.
			tm.text = pbs.dialogControl.returnSplitString(pbs.swrve.cinemaTitle, 20);

			closedBoards.SetActive (true);
			openBarriers.SetActive (false);
		}

		//otherwise show the movie title and hide boards
		else
		{
			// While open, this runs every frame after the five o'clock block, so the random title
			// set above is replaced at once by the current title.
			tm.text = pbs.dialogControl.dt.getCurrentMovieTitle ();
			closedBoards.SetActive (false);
			openBarriers.SetActive (true);
		}

		//if first run show current movie title
		if (!hasInit)
		{
			// On the first loaded frame the current title is shown whatever the open state, even
			// overriding the closed text set just above.
			hasInit = true;
			tm.text = pbs.dialogControl.dt.getCurrentMovieTitle ();
		}
	}
}
