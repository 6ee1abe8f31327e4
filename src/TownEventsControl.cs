using UnityEngine;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// The town's lottery. On a lottery day ("Lottery", set at the five o'clock reset) the
/// townspeople gather in the town square at 7 p.m. (lotteryPending) and the draw follows; the
/// mayor's ticket ("HASLOTTERYTICKET") wins against one each for the townspeople. A draw missed
/// before the next five o'clock reset is announced later (forceShowLotteryWinner).
/// </summary>
public class TownEventsControl : MonoBehaviour {

	public PlayerBehaviourScript pbs;
	public bool lotteryPending;
	public bool forceShowLotteryWinner;

	private const int LOTTERYHOUR = 19;
	private const float GATHERTIME = 45f;
	private const int LOTTERYPRIZE = 1000;

	private float drawTime;

	public void updateTownEvents() {
		if (forceShowLotteryWinner) {
			forceShowLotteryWinner = false;
			lotteryPending = false;
			drawLottery(true);
			return;
		}
		if (!PlayerPrefs.GetBool("Lottery")) {
			lotteryPending = false;
			return;
		}
		if (!lotteryPending) {
			if (getHour() >= LOTTERYHOUR) {
				lotteryPending = true;
				drawTime = Time.time + GATHERTIME;
				pbs.hudcontrol.showMessage("The lottery draw is about to start in the town square!", 5f);
			}
			return;
		}
		if (Time.time >= drawTime) {
			lotteryPending = false;
			PlayerPrefs.SetBool("Lottery", false);
			drawLottery(false);
		}
	}

	private void drawLottery(bool missed) {
		bool hasTicket = PlayerPrefs.GetBool("HASLOTTERYTICKET");
		PlayerPrefs.SetBool("HASLOTTERYTICKET", false);
		string when = missed ? "At last night's lottery, " : "";
		if (hasTicket && Random.Range(0, pbs.totalNPCs + 1) == 0) {
			pbs.hudcontrol.addToCoins(LOTTERYPRIZE);
			pbs.hudcontrol.showMessage(when + "You won the lottery! " + LOTTERYPRIZE + " coins!", 6f);
			pbs.sfx.playSoundFX(SoundFXController.fx.SFX_CROWD_CELEBRATION);
			return;
		}
		string winner = getRandomTownspersonName();
		string text = winner != null ? when + winner + " won the lottery!" : when + "Nobody won the lottery.";
		if (hasTicket) {
			text += " Better luck next time.";
		}
		pbs.hudcontrol.showMessage(text, 6f);
	}

	private string getRandomTownspersonName() {
		if (pbs.totalNPCs <= 0) {
			return null;
		}
		int start = Random.Range(0, pbs.totalNPCs);
		for (int i = 0; i < pbs.totalNPCs; i++) {
			GameObject o = pbs.otherCharacters[(start + i) % pbs.totalNPCs];
			if (o != null && o.GetComponent<NPCControl>() != null && !o.GetComponent<NPCControl>().isAdopted) {
				return o.GetComponent<NPCControl>().characterName;
			}
		}
		return null;
	}

	private int getHour() {
		return pbs.hudcontrol.timeofdayhours >= 0 ? pbs.hudcontrol.timeofdayhours : System.DateTime.Now.Hour;
	}
}
