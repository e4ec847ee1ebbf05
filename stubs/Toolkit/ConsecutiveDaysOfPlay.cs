// Stand-in for the toolkit's play streak: the days in a row the game was played, from the real date.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

namespace OHM.UnityToolkit.Achievements {
	[Serializable]
	public class ConsecutiveDaysOfPlayData {
		public string lastDayPlayed = "";   // "yyyy-MM-dd", empty before the first day
		public int daysInRow;
	}

	public class ConsecutiveDaysOfPlayController : MonoBehaviour {
		public UnityEvent onConsecutivesDaysUpdated = new UnityEvent();

		ConsecutiveDaysOfPlayData data;

		// The streak it reads and updates: hand it the saved one (SavedData.consecutiveDays), or it
		// keeps its own unsaved one.
		public ConsecutiveDaysOfPlayData Data {
			get { return data ?? (data = new ConsecutiveDaysOfPlayData()); }
			set { data = value; }
		}

		// The saved streak while it still runs (last day played today or yesterday), else 0.
		public int GetCurrentDaysInRow() {
			var last = LastDay();
			return last.HasValue && (DateTime.Today - last.Value).TotalDays <= 1 ? Data.daysInRow : 0;
		}

		// Today right after the last day played adds one, the same day keeps it, a gap starts again at 1.
		public void RefreshNow() {
			var today = DateTime.Today;
			var last = LastDay();
			double gap = last.HasValue ? (today - last.Value).TotalDays : double.MaxValue;
			if (gap == 1) Data.daysInRow++;
			else if (gap != 0 || Data.daysInRow < 1) Data.daysInRow = 1;
			Data.lastDayPlayed = today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			onConsecutivesDaysUpdated.Invoke();
		}

		DateTime? LastDay() {
			DateTime d;
			return DateTime.TryParseExact(Data.lastDayPlayed, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : (DateTime?)null;
		}
	}
}
