// Plain stand-in for the game's Twitter sharing (a sharing service can't be had here): a post
// never goes out, so every attempt ends failed and MenuControl shows its buttons again.
using UnityEngine;

public class TwitterControl : MonoBehaviour
{
	// The same result codes as FacebookControl: 0 pending, 1 failed, 2 posted; -1 nothing started.
	private int m_actionResult = -1;

	public void initTwitterWithScreenshot(string mes)
	{
		Debug.Log("TwitterControl: no sharing service, not posted: " + mes);
		m_actionResult = 1;
	}

	public int getTwitterResult()
	{
		return m_actionResult;
	}
}
