using UnityEngine;
using UnityEngine.Cloud.Analytics;
using System.Collections.Generic;

/// <summary>
/// Win and lose counts per level. They are kept in PlayerPrefs when the app is paused and sent to
/// Unity Analytics on the next start, then cleared so nothing is sent twice.
/// </summary>
public class MyAnalytics {

	private static Dictionary<int, int> winCounts = new Dictionary<int, int>();
	private static Dictionary<int, int> loseCounts = new Dictionary<int, int>();

	public static void insertWin(int level) {
		increase(winCounts, level);
	}

	public static void insertLose(int level) {
		increase(loseCounts, level);
	}

	public static void persistToPrefs() {
		PlayerPrefs.SetString(GlobalConstants.WIN_ANALYTIC_PREF, convertToString(winCounts));
		PlayerPrefs.SetString(GlobalConstants.LOSE_ANALYTIC_PREF, convertToString(loseCounts));
		PlayerPrefs.Save();
	}

	public static void fillFromPrefsAndPersistNetworkOnLoad() {
		Dictionary<int, int> wins = fillFromString(PlayerPrefs.GetString(GlobalConstants.WIN_ANALYTIC_PREF));
		Dictionary<int, int> loses = fillFromString(PlayerPrefs.GetString(GlobalConstants.LOSE_ANALYTIC_PREF));
		SortedSet<int> levels = new SortedSet<int>(wins.Keys);
		levels.UnionWith(loses.Keys);
		foreach (int level in levels) {
			int winCount = 0;
			int loseCount = 0;
			wins.TryGetValue(level, out winCount);
			loses.TryGetValue(level, out loseCount);
			UnityAnalytics.CustomEvent("levelResult", new Dictionary<string, object> {
				{"level", level}, {"win", winCount}, {"lose", loseCount}
			});
		}
		PlayerPrefs.SetString(GlobalConstants.WIN_ANALYTIC_PREF, string.Empty);
		PlayerPrefs.SetString(GlobalConstants.LOSE_ANALYTIC_PREF, string.Empty);
		PlayerPrefs.Save();
	}

	private static void increase(Dictionary<int, int> counts, int level) {
		int count = 0;
		counts.TryGetValue(level, out count);
		counts[level] = count + 1;
	}

	// level:count pairs joined by '#', as in the save
	private static string convertToString(Dictionary<int, int> counts) {
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<int, int> pair in counts) {
			pairs.Add(pair.Key + GlobalConstants.DOUBLE_DOT + pair.Value);
		}
		return string.Join(GlobalConstants.SQUARE, pairs);
	}

	// entries that are not two numbers are skipped
	private static Dictionary<int, int> fillFromString(string strData) {
		Dictionary<int, int> counts = new Dictionary<int, int>();
		foreach (string line in strData.Split(GlobalConstants.SQUARE_CHAR)) {
			string[] params_list = line.Split(GlobalConstants.DOUBLE_DOT_CHAR);
			int level;
			int count;
			if (params_list.Length == 2 && int.TryParse(params_list[0], out level) && int.TryParse(params_list[1], out count)) {
				counts[level] = count;
			}
		}
		return counts;
	}
}
