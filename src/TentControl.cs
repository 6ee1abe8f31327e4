/*
 * Runs the travelling-trader tent. setCurrentTrader picks the trader index and reloads the saved
 * talk phase. initTentTrader shows only that trader's character and props, then either restores a
 * saved purchase state or sets up the trader's store and resets the talk phase. Update opens the
 * trader's dialog on a tap, or automatically while talkPhase is 0, and saves the phase under
 * "tentTalk" so the first greeting happens only once per trader setup.
 */
using UnityEngine;

public class TentControl : MonoBehaviour {
	
	public PlayerBehaviourScript pbs;
	public NPCControl tentCharacter;
	/// <summary>
	/// 0 means the greeting has not yet been given; Update starts the dialog by itself and moves
	/// the phase to 1.
	/// </summary>
	public int talkPhase = 0;

	/// <summary>
	/// Indexes traderNames and allCharacters, so it must lie in range for both; traderNames has
	/// four entries.
	/// </summary>
	public int currentTrader = 0;
	private string[] traderNames = new string[]{"Madame Vaduva","Reginald Foster","Wilburt Moss","Cuthbert Gibbs"};

	public Color[] tentColors = new Color[]{new Color(0.8627451f, 0.5803922f, 0.88235295f),new Color(1, 0.37254903f, 0.37254903f), 
		new Color(1, 0.7294118f, 0.047058824f),new Color(0.047058824f, 0.5803922f, 1)};

	public NPCControl[] allCharacters;

	public GameObject crystalBall;
	public GameObject pillows;
	public Texture[] sails;
	public GameObject sail;

	public int fortuneTellerObject = 0;

	// Use this for initialization
	void Start () {
		talkPhase = PreviewLabs.PlayerPrefs.GetInt("tentTalk");
	}
	
	// Update is called once per frame
	void Update () {
		// No tent interaction starts while a dialog is open or the screen is fading.
		if(pbs.speechDialogOn)
			return;
		if(pbs.hudcontrol.fading != 0)
			return;

		pbs.dialogSpeechControl.testDialogNeeded(20);
		//tent dialog
		if(pbs.testTapOnObject(tentCharacter.transform.position,5) != -1 && Input.GetMouseButtonUp(0) && !pbs.hudcontrol.hudIsActive ||
		   talkPhase == 0)
		{
			// Reached on a tap within radius 5 released while the HUD is inactive, or whenever
			// talkPhase is 0. Because && binds tighter than ||, a phase of 0 alone opens the
			// dialog.
			tentCharacter.initTalkToPlayer(talkPhase);
			pbs.interiorSpeechTarget = tentCharacter.gameObject.transform.position;
			pbs.npcTarget = tentCharacter.gameObject;
			tentCharacter.characterName = traderNames[currentTrader];
			Debug.Log("Init Talk To Tent Person ");
			if(talkPhase == 0)
				talkPhase = 1;
			PreviewLabs.PlayerPrefs.SetInt("tentTalk",talkPhase);
			pbs.playMaleOrFemaleHmmm(tentCharacter.cg,4);
		}
	}

	public void setCurrentTrader(int trader)
	{
		currentTrader = trader;
		talkPhase = PreviewLabs.PlayerPrefs.GetInt("tentTalk");
	}

	public void initTentTrader ()
	{
		int i;
		int characterState = currentTrader;

		// Only trader 0 shows the crystal ball and pillows and later receives a random mineral.
		if(characterState == 0)
		{
			crystalBall.SetActive(true);
			pillows.SetActive(true);
		}
		else
		{
			crystalBall.SetActive(false);
			pillows.SetActive(false);
		}

		// Every character and its model are hidden first, so only the selected trader remains
		// visible.
		for(i=0;i<allCharacters.Length;i++)
		{
			allCharacters[i].gameObject.SetActive(false);
			allCharacters[i].cg.gameObject.SetActive(false);
		}
		tentCharacter = allCharacters[characterState];
		tentCharacter.gameObject.SetActive(true);
		tentCharacter.cg.gameObject.SetActive(true);
		tentCharacter.cg.GetComponent<Animation>().CrossFade("idlemove");
		tentCharacter.cg.initSitDown();
		Vector3 pos = new Vector3(182.4f,0,213f);
		tentCharacter.transform.position = pos;

		//load if already been purchased
		if(pbs.townFeatureUI.loadTraveller())
			return;

		//do normal routine if not
		if (characterState == 1)
			pbs.townFeatureUI.initArtistStore ();

		if (characterState == 2)
			pbs.townFeatureUI.initBotanistStore ();

		if (characterState == 3)
			pbs.townFeatureUI.initMarketStore ();

		// Reached only when no saved traveller state was loaded, so a freshly set-up trader greets
		// again from phase 0. saveTraveller then records the setup so the next call takes the load
		// path.
		PreviewLabs.PlayerPrefs.SetInt("tentTalk",0);
		talkPhase = 0;
		if(characterState == 0)
		{
			fortuneTellerObject = pbs.mineralControl.getRandomMineral();
			pbs.mineralControl.spawnMineralInRock(fortuneTellerObject,Vector3.zero);
		}

		//save that this has been purchased
		pbs.townFeatureUI.saveTraveller ();
	}
}
