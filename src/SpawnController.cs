/*
 * Singleton that picks and instantiates enemy spawn groups. SpawnNextEnemy filters spawnGroups to
 * those whose level range covers the current level and whose type is not on cooldown. It picks one
 * at random, instantiates it, puts its type on a timed cooldown and returns the delay before the
 * next spawn. Both that delay and the per-type cooldowns shrink as the level rises, down to fixed
 * floors.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SpawnController : MonoBehaviour {
	
	private const float SPAWN_COOLDOWN_MAX = 3f; // MAX SPAWN COOLDOWN EQUALS TO THIS VALUE
	private const float SPAWN_COOLDOWN_MIN = 1f; // MIN SPAWN COOLDOWN EQUALS TO THIS VALUE
	private const float SPAWN_COOLDOWN_LVL_ADJUSTMENT = 0.1f; // SPAWN COOLDOWN - LEVEL ADJUSTMENT EQUALS TO THIS VALUE

	private const float GROUPCD_MULTIPLIER_MIN = 0.5f;
	private const float GROUPCD_MULTIPLIER_LVL_ADJUSTMENT = 0.02f; // INDIVIDUAL GROUP CD ADJUSTMENT EQUALS TO THIS VALUE
	public List<SpawnGroupInfo> spawnGroups;
	
	private SpawnGroupType lastGroup;
	private HashSet<SpawnGroupType> groupsOnCD = new HashSet<SpawnGroupType>();
	
	// Singleton
	public static SpawnController instance {get; private set;}
	
	void Awake() {
		// Set Singleton ref
		instance = this;
		
	}

	public float SpawnNextEnemy()
	{	
		int level = StageController.instance.Level;
		List<SpawnGroupInfo> levelAppropriateGroups = spawnGroups.Where(o => 
			o.minLevel <= level && o.maxLevel >= level && !groupsOnCD.Contains(o.groupType)).ToList();
		// When nothing qualifies, no group is spawned and the caller is asked to try again in 1 s.
		if (levelAppropriateGroups.Count <= 0) return 1f;

		SpawnGroupInfo selectedGroup = levelAppropriateGroups[Random.Range(0, levelAppropriateGroups.Count)];

		// Only one reroll is made, so the same type can still come up twice in a row. That is
		// certain when it is the only eligible group.
		if(selectedGroup.groupType == lastGroup){
			selectedGroup = levelAppropriateGroups[Random.Range(0, levelAppropriateGroups.Count)];
		}
		Instantiate(selectedGroup.gameObject, selectedGroup.spawnPosition, Quaternion.identity);
		StartCoroutine(GroupCooldown(selectedGroup.groupType));
		lastGroup = selectedGroup.groupType;
		// The delay drops 0.1 s per level from 3 s and is clamped at 1 s. Level 1 gives 3, level
		// 11 gives 2, and level 21 or higher gives 1.
		float spawnCD = Mathf.Max(SPAWN_COOLDOWN_MAX - SPAWN_COOLDOWN_LVL_ADJUSTMENT * (level - 1), SPAWN_COOLDOWN_MIN);

		return spawnCD;
	}

	private IEnumerator GroupCooldown(SpawnGroupType group)
	{
        groupsOnCD.Add(group);

        // The multiplier uses the level at the moment the cooldown starts. It drops 0.02 per level
        // and is clamped at 0.5. Level 11 gives 0.8, so a LoopingATV waits 8 × 0.8 = 6.4 s. Level
        // 26 or higher gives 0.5.
        float multiplier = Mathf.Max(1 - GROUPCD_MULTIPLIER_LVL_ADJUSTMENT * (StageController.instance.Level - 1), GROUPCD_MULTIPLIER_MIN);

        float cd = getGroupCD(group) * multiplier;
		yield return new WaitForSeconds(cd);
        groupsOnCD.Remove(group);
    }
	
	private float getGroupCD(SpawnGroupType group) {
		float timeInSeconds = 0f;
		// Group types not listed here get 0 s, so they leave the cooldown set almost at once and
		// can be picked again on the next spawn.
		switch (group) {
			case SpawnGroupType.TopMotorcycle:
				timeInSeconds = 5f;
				break;
			case SpawnGroupType.TopCars:
				timeInSeconds = 5f;
				break;
			case SpawnGroupType.LoopingATV:
				timeInSeconds = 8f;
				break;
			case SpawnGroupType.DrivingCar:
				timeInSeconds = 6f;
				break;
			case SpawnGroupType.ZigZagMotorcycle:
				timeInSeconds = 7f;
				break;
			case SpawnGroupType.SteamRoller:
				timeInSeconds = 8f;
				break;
		}
		return timeInSeconds;
	}
}
