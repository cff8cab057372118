/*
 * Picks one of a fixed list of per-round challenges by the current day of the year and shows its
 * text in the UI at start. Each entry pairs a description with a delegate that, when called,
 * checks the current round's score, kill and upgrade tallies on StageController.instance. Callers
 * get the check from GetCurrentObjective and decide when to run it; this class never calls it.
 */
using UnityEngine;
using System;

public class DailyObjectivesController : MonoBehaviour
{
	#region Event Delegates
	public delegate bool DailyObjectiveDelegate();
	#endregion
	
	#region Singletons
	public static DailyObjectivesController instance {
		get;
		private set;
	}
	
	void Awake()
	{
		// Set in Awake so other components can reach the instance during their Start.
		instance = this;
	}
	#endregion
	
	#region Daily Objectives Struct
	public struct DailyObjectiveStruct
	{
		public string Description;
		public DailyObjectiveDelegate Action;
		
		public DailyObjectiveStruct(string description, DailyObjectiveDelegate action)
		{
			Description = description;
			Action = action;
		}
	}
	#endregion
	
	#region Daily Objectives
	/// <summary>
	/// Order matters: the day of year indexes this 17-entry array, so inserting, removing or
	/// reordering entries changes which objective falls on each date.
	/// </summary>
	DailyObjectiveStruct[] allObjectives = new DailyObjectiveStruct[]{	new DailyObjectiveStruct("Get 10,000 points or more in a single round",delegate()
	                                                                                                                                                {
		return StageController.instance.Score >= 10000;
	}),
		
		new DailyObjectiveStruct("Kill at least 10 motorcycles in a single round",delegate()
	                         {
		// The key is checked before the lookup so a round with no motorcycle kills yields false
		// rather than a failed lookup; the other per-type checks follow the same pattern.
		if(!StageController.instance.RoundKills.ContainsKey(EnemyType.Motorcycle))
			return false;
		return StageController.instance.RoundKills[EnemyType.Motorcycle] >= 10;
	}),
		
		new DailyObjectiveStruct("Kill at least 20 enemies in a single round",delegate()
	                         {
		return StageController.instance.RoundTotalKills >= 20;
	}),
		
		new DailyObjectiveStruct("Get 7,000 points or more in a single round",delegate()
	                         {
		return StageController.instance.Score >= 7000;
	}),
		
		new DailyObjectiveStruct("Kill at least 15 ATVs in a single round",delegate()
	                         {
		if(!StageController.instance.RoundKills.ContainsKey(EnemyType.ATV))
			return false;
		return StageController.instance.RoundKills[EnemyType.ATV] >= 15;
	}),
		
		new DailyObjectiveStruct("Collect at least 3 spread upgrades in a single round",delegate()
	                         {
		if(!StageController.instance.RoundUpgrades.ContainsKey(UpgradeType.spread))
			return false;
		return StageController.instance.RoundUpgrades[UpgradeType.spread] >= 3;
	}),
		
		new DailyObjectiveStruct("Kill at least 15 enemies in a single round",delegate()
	                         {
		return StageController.instance.RoundTotalKills >= 15;
	}),
		
		new DailyObjectiveStruct("Collect at least 5 upgrades in a single round",delegate()
	                         {
		return StageController.instance.RoundTotalUpgrades >= 5;
	}),
		
		new DailyObjectiveStruct("Kill at least 4 tanks in a single round",delegate()
	                         {
		if(StageController.instance.RoundKills.ContainsKey(EnemyType.Tank) == false)
			return false;
		return StageController.instance.RoundKills[EnemyType.Tank] >= 4;
	}),
		
		new DailyObjectiveStruct("Get 5,000 points or more in a single round",delegate()
	                         {
		return StageController.instance.Score >= 5000;
	}),
		
		new DailyObjectiveStruct("Protect yourself using a shield at least once",delegate()
	                         {
		// One shield pickup in the round is enough to count.
		if(StageController.instance.RoundUpgrades.ContainsKey(UpgradeType.shield) == false)
			return false;
		return StageController.instance.RoundUpgrades[UpgradeType.shield] >= 1;
	}),
		
		new DailyObjectiveStruct("Kill at least 30 enemies in a single round",delegate()
	                         {
		return StageController.instance.RoundTotalKills >= 30;
	}),
		
		new DailyObjectiveStruct("Collect at least one of every upgrade in a single round",delegate()
	                         {
		// True only when every UpgradeType but none (never collected) has a key; this relies on
		// RoundUpgrades holding only keys with at least one pickup.
		return Enum.GetNames(typeof(UpgradeType)).Length - 1 == StageController.instance.RoundUpgrades.Keys.Count;
	}),
		
		new DailyObjectiveStruct("Get 12,000 points or more in a single round",delegate()
	                         {
		return StageController.instance.Score >= 12000;
	}),
		
		new DailyObjectiveStruct("Kill at least 45 enemies in a single round",delegate()
	                         {
		return StageController.instance.RoundTotalKills >= 45;
	}),
		
		new DailyObjectiveStruct("Collect at least 10 upgrades in a single round",delegate()
	                         {
		return StageController.instance.RoundTotalUpgrades >= 10;
	}),
		
		new DailyObjectiveStruct("Kill at least 10 cars in a single round",delegate()
	                         {
		if(StageController.instance.RoundKills.ContainsKey(EnemyType.Car) == false)
			return false;
		return StageController.instance.RoundKills[EnemyType.Car] >= 10;
	}),
	};
	#endregion
	
	void Start()
	{
		// Relies on UI.instance being set by the time this Start runs.
		UI.instance.SetDailyObjectiveText(GetCurrentObjectiveDescription());
	}
	
	/// <summary>
	/// Returns the delegate without calling it; run it after a round has filled StageController's
	/// tallies to test completion.
	/// </summary>
	public DailyObjectiveDelegate GetCurrentObjective()
	{
		// Each getter reads the clock on its own, so calls made on either side of midnight can
		// return a description and a check for different days.
		int doy = DateTime.Now.DayOfYear;
		// For example, day 40 gives 40 % 17 = 6, the 15-kill objective; days 17 and 34 both give
		// index 0.
		return allObjectives[doy % allObjectives.Length].Action;
	}
	
	public string GetCurrentObjectiveDescription()
	{
		int doy = DateTime.Now.DayOfYear;
		return allObjectives[doy % allObjectives.Length].Description;
	}
}
