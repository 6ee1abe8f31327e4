using UnityEngine;
using System;

/// <summary>
/// The holidays by the device's date: Halloween (24-31 October), Thanksgiving (the week around
/// the fourth Thursday of November) and Christmas (18-26 December). During one, its tutorial
/// panel is armed to show a few seconds later (once ever, as TutorialControl marks it done).
/// </summary>
public class HolidayControl : MonoBehaviour {

	public enum holidays {NONE, HALLOWEEN, THANKSGIVING, CHRISTMAS};

	public PlayerBehaviourScript pbs;
	/// <summary>Four icons: two for Halloween, then Christmas, then Thanksgiving.</summary>
	public Texture[] holidayIcons;
	public holidays currentHoliday = holidays.NONE;

	private const float CHECKINTERVAL = 10f;
	private const long REMINDERDELAY = 5;

	private float nextCheck;
	private holidays armedHoliday = holidays.NONE;

	/// <summary>
	/// The holiday of today's date (currentHoliday).
	/// </summary>
	public holidays getCurrentHoliday() {
		DateTime now = DateTime.Now;
		currentHoliday = holidays.NONE;
		if (now.Month == 10 && now.Day >= 24) {
			currentHoliday = holidays.HALLOWEEN;
		} else if (now.Month == 12 && now.Day >= 18 && now.Day <= 26) {
			currentHoliday = holidays.CHRISTMAS;
		} else if (now.Month == 11) {
			int thanksgiving = getFourthThursday(now.Year);
			if (now.Day >= thanksgiving - 3 && now.Day <= thanksgiving + 3) {
				currentHoliday = holidays.THANKSGIVING;
			}
		}
		return currentHoliday;
	}

	/// <summary>
	/// Checks the date now and then; a holiday whose panel has not been shown arms it.
	/// </summary>
	public void updateHolidayEvents() {
		if (Time.time < nextCheck) {
			return;
		}
		nextCheck = Time.time + CHECKINTERVAL;
		getCurrentHoliday();
		if (currentHoliday == holidays.NONE || currentHoliday == armedHoliday) {
			return;
		}
		int point = TutorialControl.HALLOWEEN_HOLIDAY;
		if (currentHoliday == holidays.CHRISTMAS) {
			point = TutorialControl.CHRISTMAS_HOLIDAY;
		} else if (currentHoliday == holidays.THANKSGIVING) {
			point = TutorialControl.THANKSGIVING_HOLIDAY;
		}
		armedHoliday = currentHoliday;
		if (!pbs.tutorialControl.getTutorialPointCompleted(point)) {
			pbs.tutorialControl.setReminderTutorial(point, REMINDERDELAY);
		}
	}

	private static int getFourthThursday(int year) {
		DateTime first = new DateTime(year, 11, 1);
		int offset = ((int)DayOfWeek.Thursday - (int)first.DayOfWeek + 7) % 7;
		return 1 + offset + 21;
	}
}
