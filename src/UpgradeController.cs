using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Decides when kills drop an upgrade and which type drops, with odds scaled by level.
/// </summary>
public class UpgradeController : MonoBehaviour
{
    #region List

    public GameObject UpgradePrefab;
    private float killScoreSinceLastDrop;

    [System.Serializable]
    public class UpgradeSettings
    {
        public UpgradeType upgradeType;
        public int minLevel;
        public float minChance;
        public float maxChance;
        public float levelAdjustment;
    }

    public UpgradeSettings[] upgradeSettings;

    private float totalChance;

    #endregion

    #region Dynamic

    private float TargetKillScorePerDrop = 10;      // Base score to target for a drop
    private float DropChanceAtTarget = 0.20f;        // Base drop chance at target
    private float MaxChance = 0.4f;                  // Cap this value for maximum chance
    private int TargetKPDLevel = 8;                  // level at which Targets are based upon
    private float LevelDiffMultiplierAdj = 0.05f;    // % to modify Drop Chance when current level is different from TargetKPDLevel
    private float MaxMultiplier = 1.5f;              // maximum level modifier
    private float levelMultiplier = 1.0f;            // modifier to drop chance for level
    private float notDroppingChance = 1.0f;          // Used for Chance calculation
    private Dictionary<UpgradeType, float> upgradeChance = new Dictionary<UpgradeType, float>();

	public static UpgradeController instance { get; private set; }

    private void Awake() {
	    instance = this;
    }

    void Start()
    {
        killScoreSinceLastDrop = 0;
        LevelUpHandler();
    }

    public void Reset()
    {
        killScoreSinceLastDrop = 0;
        notDroppingChance = 1f;
    }

    /// <summary>
    /// The chance grows by ×1.25 per point of kill score above the target of 10 and is capped at
    /// 0.4 before the level factor. At 10 points it is 0.2 at level 8, and 0.2×1.5=0.3 at level 18
    /// or higher.
    /// </summary>
    public void TryDropUpgrade(Vector3 pos, float killScore)
    {
        killScoreSinceLastDrop += killScore;

        // Increase drop chance as distance from target becomes greater, starting at DropChanceAtTarget
        float dropChance = Mathf.Pow(1.25f, killScoreSinceLastDrop - TargetKillScorePerDrop) * DropChanceAtTarget;

        // no more than MaxChance
        dropChance = Mathf.Min(MaxChance, dropChance);

        // apply levelMultiplier
        dropChance *= levelMultiplier;

        Debug.Log("Drop chance: " + dropChance);

        // track the percent chance that a drop won't happen (to calculate the cumulative chance)
        notDroppingChance *= (1 - dropChance);
        Debug.Log("Cumulative Chance: " + (1 - notDroppingChance));

        // roll the dice to see if we drop
        float rand = Random.value;
        if (rand < dropChance)
        {
            Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>DROPPED!");

            // Subtracts instead of zeroing so that kill score beyond the target carries over to
            // the next drop.
            killScoreSinceLastDrop -= TargetKillScorePerDrop;

            Instantiate(UpgradePrefab, pos, Quaternion.identity);

            // reset
            notDroppingChance = 1f;
        }

    }

    /// <summary>
    /// Weighted pick over upgradeChance. Holding a shield lowers randVal, which makes the first
    /// entries in upgradeSettings that have a chance more likely. Returns none when no type has a
    /// chance.
    /// </summary>
    public UpgradeType DetermineUpgradeType()
    {
        if (totalChance > 0f)
        {
            float randVal = Random.Range(0f, totalChance);

            // if we've got the shield, lower the chance
            if (Character.instance.HasShield)
            {
                randVal -= upgradeChance[UpgradeType.shield] * .8f;
            }

            for (int i = 0; i < upgradeSettings.Length; ++i)
            {
                randVal -= upgradeChance[upgradeSettings[i].upgradeType];
                if (randVal <= 0 && upgradeChance[upgradeSettings[i].upgradeType] > 0)
                {
                    return upgradeSettings[i].upgradeType;
                }
            }
        }

        return UpgradeType.none;
    }

    #region level up

    public void LevelUpHandler()
    {
        // Below level 8 the factor drops 5% per level, to 0.65 at level 1. It is capped at 1.5
        // from level 18.
        int level = StageController.instance.Level;

        // Adjust drop chance multiplier based upon level
        levelMultiplier = 1f + (level - TargetKPDLevel) * LevelDiffMultiplierAdj;

        // do not let the multiplier exceed max
        levelMultiplier = Mathf.Min(MaxMultiplier, levelMultiplier);

        totalChance = 0f;
        upgradeChance.Clear();

        // upgrade chances
        for (int i = 0; i < upgradeSettings.Length; ++i)
        {
            UpgradeSettings settings = upgradeSettings[i];
            float chance = 0f;

            if (level >= settings.minLevel)
            {
                // The chance starts at minChance on minLevel and climbs by levelAdjustment each
                // level up to maxChance; before minLevel it is 0.
                chance = settings.minChance + ((level - settings.minLevel) * settings.levelAdjustment);
                chance = Mathf.Min(settings.maxChance, chance);
            }


            // Add throws if two settings share a type, so each type may appear only once.
            upgradeChance.Add(settings.upgradeType, chance);
            totalChance += chance;
        }
    }

    #endregion

    #endregion
}
