/*
 * Converts static gameplay counters into achievement reports through PluginManager.social, and
 * does nothing while it is null. IncrementalAchievements drives three tiered series whose tiers
 * are consecutive eAchievement values. For each series it reads the running total from
 * ProtectedPlayerPrefs, lets IncrementAchi spread the new count over the tiers, then saves the
 * total back.
 */
using Prime31;
using System;
using System.Collections.Generic;

public class AchievementManager
{
	public static List<GPGAchievementMetadata> allAchievements = new List<GPGAchievementMetadata> ();

	public static int savedHeroes = 0;
	public static int splashedHeroes = 0;
	public static bool usedCheckpoint = false;
	public static int candyOwned = 0;
	public static bool firstTry = true;
	public static int boosts = 0;
	public static int boost10 = 0;
	public static CharacterMover starterCharacter = null;

	public static void Init()
	{
	}

	private static void InitAllAchis()
	{
		allAchievements = new List<GPGAchievementMetadata> (PlayGameServices.getAllAchievementMetadata ());
	}

	public static void ReportAchievement(string name)
	{
		if (PluginManager.social != null) {
			// Names that are not eAchievement members are ignored without error.
			if (Enum.IsDefined (typeof(eAchievement), name))
				PluginManager.social.ReportAchievement ((eAchievement)Enum.Parse (typeof(eAchievement), name), 101);
		}
	}

	/// <summary>
	/// A number of 0 runs series 1 to 3 in turn; 1, 2 or 3 runs only that series; any other value
	/// returns without reporting. Series 3 is set up only while usedCheckpoint is set, and it
	/// clears that flag.
	/// </summary>
	public static void IncrementalAchievements(int number = 0)
	{
		if (PluginManager.social != null) {
			for (int i = 1; i < 4; ++i) {
				bordersIndex = 0;

				//if needed only one incremental achis
				if (number != 0)
					i = number;
				
				switch (i) {
				case 1:
					borders = new int[5]{ 0, 100, 300, 500, 1000 };
					bordersLimit = 4;
					index = 11;
					forCondition = savedHeroes;
					break;

				case 2:
					borders = new int[4]{ 0, 100, 300, 500 };
					bordersLimit = 3;
					index = 18;
					forCondition = splashedHeroes;
					break;

				case 3:
					if (usedCheckpoint) {
						borders = new int[4]{ 0, 10, 50, 100 };
						bordersLimit = 3;
						index = 23;
						forCondition = 1;
						usedCheckpoint = false;
					}
					break;

				default:
					return;
				}

				// The series' progress so far is kept in the profile under its first achievement.
				string stepsKey = "achievementSteps" + index;
				int totalCompleted = Protection.ProtectedPlayerPrefs.GetInt (stepsKey, 0);
				IncrementAchi (ref totalCompleted);
				Protection.ProtectedPlayerPrefs.SetInt (stepsKey, totalCompleted);

				// The hero counters are zeroed only after series 3, so a call for series 1 or 2
				// alone leaves them in place.
				if (i == 3) {
					savedHeroes = 0;
					splashedHeroes = 0;
				}

				if (number != 0)
					break;
			}
		}
	}

	/// <summary>
	/// Per-series state written by IncrementalAchievements and consumed by IncrementAchi.
	/// bordersLimit is the last index of borders, which keeps borders[bordersIndex + 1] in range.
	/// </summary>
	private static int[] borders = new int[0];
	private static int bordersIndex = 0;
	private static int bordersLimit = 0;

	private static int index = 0;
	private static int steps = 0;
	private static int forCondition = 0;

	/// <summary>
	/// Walks the tiers from the first one. It reports forCondition to the tier whose range holds
	/// totalCompleted and carries any overflow past that tier's upper border on to the next tier.
	/// Example with borders {0,100,300}, a total of 80 and a count of 150: tier 0 gets 150, the
	/// total caps at 100 and 130 is carried; tier 1 then gets 130 and the total becomes 230.
	/// </summary>
	private static void IncrementAchi(ref int totalCompleted)
	{
		while (forCondition > 0) {

			if (totalCompleted >= borders [bordersIndex] && totalCompleted < borders [bordersIndex + 1]) {
				if (borders [bordersIndex + 1] == 1) { //incremental one level
					PluginManager.social.ReportAchievement ((eAchievement)index, 101);
				} 
				else {
					PlayGameServices.revealAchievement (PluginManager.Achievements [index]);
					PluginManager.social.ReportAchievement ((eAchievement)index, forCondition);
				}

				if (totalCompleted + forCondition > borders [bordersIndex + 1]) {
					forCondition = totalCompleted + forCondition - borders [bordersIndex + 1];
					totalCompleted = borders [bordersIndex + 1];
				} 
				else {
					totalCompleted = totalCompleted + forCondition;
					forCondition = 0;
				}
			}

			bordersIndex++;
			index++;

			if (bordersIndex == bordersLimit) {
				break;
			}
		}
	}
}
