/*
 * Runs one round of the game on a single scene-wide instance: ResetRound clears score, level and
 * round statistics, StartRound starts scrolling and a spawn coroutine, and Stop ends the round.
 * Stop applies the daily-objective bonus, updates the high and accumulated score, clears enemies
 * and saves. While scrolling, Update moves the ground and background tiles and awards a timed
 * point, and LateUpdate recycles tiles that have passed the bottom. Score growth raises the level
 * through IncreaseScore, which has UpgradeController recompute its drop chances. Enemies register
 * in a shared list used for random targeting and nukes, and saved values go through LoadFromJSON
 * and GetJSONString, while TipModel supplies a random end-of-round tip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON2;

public class StageController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so with more than one instance the last one to wake is the one other
    /// components reach.
    /// </summary>
    public static StageController instance;

    /// <summary>
    /// True between StartRound and Stop; it gates scrolling, the score timer and tile recycling,
    /// and is exposed as IsPlaying.
    /// </summary>
    public bool scrollLevel;
    public Character character;
    public List<tk2dSprite> bgSprites;
    public List<tk2dSprite> groundSprites;

    // stat
    private Dictionary<EnemyType, int> roundKills = new Dictionary<EnemyType, int>();
    private int totalRoundKills = 0;
    private Dictionary<UpgradeType, int> allUpgrades = new Dictionary<UpgradeType, int>();
    private int totalRoundUpgrades = 0;
    /// <summary>
    /// True once today's daily objective is done; completedDailyDay holds the day of year it was
    /// done, so Stop and LoadFromJSON can tell whether it still applies.
    /// </summary>
    private bool completedDaily = false;
    private int completedDailyDay;
    /// <summary>
    /// Sum of every finished round's score, including any daily bonus; it is saved and is not
    /// cleared by ResetRound.
    /// </summary>
    private long accumulatedScore;

    public Dictionary<EnemyType, int> RoundKills { get { return roundKills; } }
    public int RoundTotalKills { get { return totalRoundKills; } }
    public Dictionary<UpgradeType, int> RoundUpgrades { get { return allUpgrades; } }
    public int RoundTotalUpgrades { get { return totalRoundUpgrades; } }
    public int Score { get { return score; } }
    public bool IsPlaying { get { return scrollLevel; } }
    public int Level { get { return level; } }
    public long TotalAccumulatedScore { get { return accumulatedScore; } }


    /// <summary>
    /// False from Awake until the end of the first ResetRound.
    /// </summary>
    public bool isStageLoaded { get; private set; }

    private void Awake()
    {
        isStageLoaded = false;
        instance = this;
    }

    /// <summary>
    /// Returns every per-round value to its start state: level 1, 1000 points needed for level 2, a
    /// 1.4 gap multiplier, score multiplier 1 and a full score timer, then resets the character and
    /// the upgrade drop accumulator.
    /// </summary>
    public void ResetRound()
    {
        amountScrolled = 0;

        score = 0;
        UI.instance.SetScoreText(score);

        roundKills.Clear();
        totalRoundKills = 0;

        allUpgrades.Clear();
        totalRoundUpgrades = 0;

        level = 1;
        nextLevelGap = 1000;
        nextLevelScore = 1000;
        nextLevelMultiplier = 1.4f;
        scoreMultiplier = 1;
        oneScoreTimer = oneScoreTime;


        character.Reset();

        isStageLoaded = true;

        UpgradeController.instance.Reset();
    }

    /// <summary>
    /// The coroutine is started by name so that Stop can end it with StopCoroutine by the same
    /// name, which only stops coroutines started that way.
    /// </summary>
    public void StartRound()
    {
        character.StartRound();

        scrollLevel = true;
        enemies = new List<Enemy>();

        StartCoroutine("SpawnEnemiesEnum");
    }

    private void Start()
    {
        // Saved data is loaded before ResetRound so the high score, sound settings and daily state
        // are in place when the first round is prepared.
        LoadGame();
        
        // Replaces any inspector-assigned character with the shared Character instance before
        // ResetRound calls Reset on it.
        character = Character.instance;
		ResetRound();
    }

    private void LoadGame()
    {
        SaveFile file = SaveModel.instance.GetLatestSaveFile();
        LoadFromJSON(file.stageControllerSaveString);
    }

    /// <summary>
    /// Saving goes through SaveModel, and forced is passed on unchanged.
    /// </summary>
    public void SaveGame(bool forced = false)
    {
        SaveModel.instance.SaveToSaveFile(forced);
    }

    /// <summary>
    /// Steps run in a fixed order: enemies go first, then the daily bonus is added to score before
    /// the high score and accumulated total are updated, so the bonus counts in both, and saving
    /// comes last so it stores the new values.
    /// </summary>
    public void Stop()
    {
        spawnEnemies = false;
        foreach (Enemy enemy in enemies)
            enemy.DestroyThis(true);

        // A daily done on an earlier day no longer counts for today's objective.
        if (completedDailyDay != System.DateTime.Now.DayOfYear)
            completedDaily = false;

        // The bonus and its message depend on a change from not done to done during this call; an
        // objective already done today only gives a random tip.
        bool wasCompletedDaily = completedDaily;
        if (!completedDaily)
            completedDaily = DailyObjectivesController.instance.GetCurrentObjective().Invoke();

        if (wasCompletedDaily != completedDaily)
        {
            EndGameUI.instance.SetTipText("You have completed the daily objective! You have received a 10% bonus to your score!", true);
            // Adds 10%, truncated to int: a score of 505 becomes 505 + 50 = 555.
            score += (int)(score * 0.1f);
            UI.instance.SetScoreText(score);
            dailyObjectivesCompleted++;
            completedDailyDay = System.DateTime.Now.DayOfYear;
            GooglePlayGamesController.instance.ReportDailyObjectiveComplete();
        }
        else
        {
            EndGameUI.instance.SetTipText(TipModel.GetRandomTip(), false);
        }

        if (score > highScore)
            highScore = score;

        accumulatedScore += score;

        // The end screen appears one second later through ShowEndGameUISoon.
        StartCoroutine("ShowEndGameUISoon");

        StopCoroutine("SpawnEnemiesEnum");
        // Registered enemies are destroyed with false, unlike the true used for the enemies list
        // above; null entries are skipped and the list is emptied afterwards.
        for(int i = 0; i < allEnemies.Count; ++i)
        {
            Enemy newEnemy = allEnemies[i];
            if (newEnemy != null)
                newEnemy.DestroyThis(false);
        }
        allEnemies.Clear();

        ShakeStage(0.15f, 0.1f);

        // Speed is zeroed as well so the next round accelerates from rest.
        scrollLevel = false;
        scrollSpeed = 0;

        GooglePlayGamesController.instance.ReportScoresAndAchievements(score);

        SaveGame();
    }

    /// <summary>
    /// Waits one second of scaled time, then fills in both scores and shows the end screen.
    /// </summary>
    public IEnumerator ShowEndGameUISoon()
    {
        yield return new WaitForSeconds(1);

        EndGameUI.instance.SetHiScore(highScore);
        EndGameUI.instance.SetCurrentScore(score);
        UI.instance.ShowEndGameUI();
    }

    #region shaking

    /// <summary>
    /// Passes iMag as the x and y shake magnitude and 0 for z.
    /// </summary>
    public void ShakeStage(float iMag, float iDur)
    {
        GHTool.Shake(this.gameObject, new Vector3(iMag, iMag, 0), 0.0166f, iDur, 0);
    }

    #endregion

    #region updates

    private void Update()
    {
        if (scrollLevel)
        {
            // Speed is negative and grows by acceleration each frame, not each second, until its
            // size reaches maxScrollSpeed, where it is clamped: from 0 it takes 52 frames to reach
            // -26.
            if (Mathf.Abs(scrollSpeed) < Mathf.Abs(maxScrollSpeed))
            {
                scrollSpeed += acceleration;
                if (Mathf.Abs(scrollSpeed) > Mathf.Abs(maxScrollSpeed))
                    scrollSpeed = maxScrollSpeed;
            }

            for (int i = 0; i < groundSprites.Count; ++i) {
                tk2dSprite ground = groundSprites[i];
                Vector3 pos = ground.gameObject.transform.position + Vector3.up * scrollSpeed * Time.deltaTime;
                ground.gameObject.transform.position = pos;
            }

            for (int i = 0; i < bgSprites.Count; ++i)
            {
                tk2dSprite bgTile = bgSprites[i];
                // Background tiles move at 0.3 of the ground speed.
                Vector3 bgPos = bgTile.gameObject.transform.position + Vector3.up * scrollSpeed * Time.deltaTime * 0.3f;
                bgTile.gameObject.transform.position = bgPos;
            }

            // Negating the negative speed makes amountScrolled grow as a positive distance.
            amountScrolled += Time.deltaTime * -scrollSpeed;


            // score
            oneScoreTimer -= Time.deltaTime;
            // One point, scaled by scoreMultiplier, is added each time the timer runs out.
            if (oneScoreTimer < 0)
            {
                IncreaseScore();
                oneScoreTimer = oneScoreTime;
            }

        }

        // Debug keys while isTestMode is set: 1 logs the save JSON, and 2 stores a random high
        // score from 1 to 4 and saves.
        if (isTestMode)
        {
            if (Input.GetKeyDown("1"))
            {
                Debug.Log(GetJSONString());
            }
            else if ((Input.GetKeyDown("2")))
            {
                highScore = Random.Range(1, 5);
                Debug.Log("saving new high score:" + highScore);
                SaveGame();
            }
            else if ((Input.GetKeyDown("3")))
            {
            }
        }
    }

    #endregion

    #region Nuke

    public void DoNuke()
    {
        // Iterating from the end keeps the loop valid if DestroyByPlayer removes the enemy from
        // allEnemies.
        for (int i = allEnemies.Count-1; i >= 0; --i )
        {
            allEnemies[i].DestroyByPlayer();
        }
    }

    #endregion

    #region lateUpdate

    /// <summary>
    /// Runs after Update has moved the tiles, so recycling sees this frame's positions.
    /// </summary>
    private void LateUpdate()
    {
        if (scrollLevel)
        {
            for (int i = 0; i < groundSprites.Count; ++i) {
                tk2dSprite ground = groundSprites[i];
                // A tile at or below the threshold is moved on top of the next tile in the list,
                // wrapping from the last to the first, so the list order has to match the stacking
                // order; subtracting 0.01 makes the tiles overlap slightly.
                if (ground.gameObject.transform.position.y <= GROUND_BOUNDS_Y) {
                    Vector3 pos = new Vector3();
                    if (i == groundSprites.Count - 1) {
                        pos = groundSprites[0].gameObject.transform.position;
                    }
                    else {
                        pos = groundSprites[i + 1].gameObject.transform.position;
                    }

                    ground.transform.position = pos + new Vector3(0, ground.GetBounds().size.y - 0.01f, 0);
                }
            }

            for (int i = 0; i < bgSprites.Count; ++i) {
                tk2dSprite bgTile = bgSprites[i];
                // Same recycling for the background tiles with their own threshold.
                if (bgTile.gameObject.transform.position.y <= BG_BOUNDS_Y) {
                    Vector3 pos = new Vector3();
                    if (i == bgSprites.Count - 1) {
                        pos = bgSprites[0].gameObject.transform.position;
                    }
                    else {
                        pos = bgSprites[i + 1].gameObject.transform.position;
                    }

                    bgTile.transform.position = pos + new Vector3(0, bgTile.GetBounds().size.y - 0.01f, 0);
                }
            }
        }
    }

    #endregion

    #region use enemy
    public void RegisterEnemy(Enemy newEnemy)
    {
        // Duplicate registrations are ignored.
        if (!allEnemies.Contains(newEnemy))
            allEnemies.Add(newEnemy);
    }

    public void UnregisterEnemy(Enemy killMe)
    {
        if (allEnemies.Contains(killMe))
            allEnemies.Remove(killMe);
    }

    /// <summary>
    /// Returns null when no enemy is registered. A random pick that is null, destroyed or off
    /// screen is replaced by the first valid entry found scanning from the end, and if none
    /// qualifies the original pick is kept. Reading gameObject inside try turns an exception into a
    /// null result.
    /// </summary>
    public GameObject GetAnEnemy()
    {
        if (allEnemies.Count < 1)
            return null;
        
        int i = Random.Range(0, allEnemies.Count);
        if (allEnemies[i] == null || allEnemies[i].gameObject == null || !allEnemies[i].IsOnScreen())
        {
            Debug.LogWarning("finding new enemy");
            for (int j = allEnemies.Count - 1; j >= 0; --j)
            {
                if (allEnemies[j] != null && allEnemies[j].gameObject != null && allEnemies[j].IsOnScreen())
                {
                    i = j;
                    break;
                }
            }
            Debug.LogWarning("no enemy found enemy");
        }

        Enemy enemy = allEnemies[i];
        try
        {
            return enemy.gameObject;
        }
        catch
        {
            return null;
        }
    }
    #endregion

    #region scores
    public void IncreaseScore()
    {
        IncreaseScore(1);
    }

    public void IncreaseScore(int increment)
    {
        IncreaseScore(increment, false);
    }

    /// <summary>
    /// Adds increment times scoreMultiplier, truncated to int, so one point at a multiplier of 1.35
    /// adds 1. At most one level is gained per call, however far the score passes the threshold.
    /// </summary>
    public void IncreaseScore(int increment, bool showScorePS)
    {
        float givenInc = increment * scoreMultiplier;
        score += (int)givenInc;

        // Example from the reset values: at score 1000 the level becomes 2, the gap grows to 1400,
        // the next threshold is 2400, the gap multiplier drops to 1.37, level length is 0.04 * 1 +
        // 1 = 1.04, and scoreMultiplier becomes 1400 / 1.04 / 1000, about 1.35.
        if (score >= nextLevelScore)
        {
            level++;
            nextLevelGap *= nextLevelMultiplier;
            nextLevelScore = (int)Mathf.Floor(nextLevelScore + nextLevelGap);
            nextLevelMultiplier -= 0.03f;
            // The gap multiplier shrinks by 0.03 per level and stops at 1.1, which it reaches
            // after ten level-ups.
            nextLevelMultiplier = Mathf.Max(1.1f, nextLevelMultiplier);

            float levelLength = GAME_LENGTH_FACTOR * Mathf.Pow(level - 1, 2) + 1;
            scoreMultiplier = nextLevelGap / levelLength / 1000;

            Debug.Log("LEVEL UP: " + level);
            Debug.Log(">>>>>>>>>>NEXT LEVEL GAP: " + nextLevelGap);
            Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>NEXT LEVEL SCORE: " + nextLevelScore);
            Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>ScoreMultiplier: " + scoreMultiplier);
            Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>Level Length: " + levelLength);

            // Upgrade drop chances are recomputed for the new level.
            UpgradeController.instance.LevelUpHandler();
        }

        UI.instance.SetScoreText(score);
        if (showScorePS)
        {
        }
    }

    /// <summary>
    /// A type's count starts at 1 on its first report; the total counts every kill.
    /// </summary>
    public void ReportKill(EnemyType type)
    {
        if (roundKills.ContainsKey(type))
        {
            roundKills[type]++;
        }
        else
        {
            roundKills.Add(type, 1);
        }

        totalRoundKills++;
    }

    /// <summary>
    /// Same counting as ReportKill, for upgrade pickups.
    /// </summary>
    public void ReportUpgradePickup(UpgradeType type)
    {
        if (allUpgrades.ContainsKey(type))
        {
            allUpgrades[type]++;
        }
        else
        {
            allUpgrades.Add(type, 1);
        }

        totalRoundUpgrades++;
    }

    #endregion

    #region spawn enemy

    /// <summary>
    /// Waits 3 seconds before the first spawn, then as long as each SpawnNextEnemy call returns; it
    /// loops until Stop ends it by name.
    /// </summary>
    IEnumerator SpawnEnemiesEnum()
    {
        float nextSpawnTime = 3f;
        while (true)
        {
            yield return new WaitForSeconds(nextSpawnTime);
            nextSpawnTime = SpawnController.instance.SpawnNextEnemy();
        }
    }

    #endregion

    #region json

    /// <summary>
    /// Each key is optional, and a string that does not parse to an object leaves every value
    /// unchanged. A missing or false music key enables music, while true leaves it as it is; the
    /// daily count and customization fall back to 0.
    /// </summary>
    public void LoadFromJSON(string iJSONString)
    {
        var dict = Json.Deserialize(iJSONString) as Dictionary<string, object>;
        if (dict != null)
        {
            if (dict.ContainsKey("highScore"))
            {
                highScore = GHTool.GetIntFromDict("highScore", dict);
            }

            if (dict.ContainsKey("accumulatedScore"))
            {
                accumulatedScore = GHTool.GetLongFromDict("accumulatedScore", dict);
            }

            if (dict.ContainsKey("shouldAutoSignInGPS"))
            {
                if (GHTool.GetBoolFromDict("shouldAutoSignInGPS", dict))
                {
                    GooglePlayGamesController.instance.SignIn();
                }
            }

            if (dict.ContainsKey("muteEffectsOnStart"))
            {
                if (GHTool.GetBoolFromDict("muteEffectsOnStart", dict))
                {
                    SoundController.instance.MuteEffects();
                }
            }

            if (dict.ContainsKey("muteMusicOnStart"))
            {
                if (GHTool.GetBoolFromDict("muteMusicOnStart", dict))
                {
                }
                else
                {
                    SoundController.instance.EnableMusic();
                }
            }
            else
            {
                SoundController.instance.EnableMusic();
            }

            if (dict.ContainsKey("dailysCompleted"))
            {
                dailyObjectivesCompleted = GHTool.GetIntFromDict("dailysCompleted", dict);
            }
            else
            {
                dailyObjectivesCompleted = 0;
            }

            // This key string has to match the one written in GetJSONString.
            if (dict.ContainsKey("cutomization"))
            {
                lastSelectedCustomization = GHTool.GetIntFromDict("cutomization", dict);
            }
            else
            {
                lastSelectedCustomization = 0;
            }

            // A stored completion day equal to today marks the daily done and hides its panel; any
            // other day clears it.
            if (dict.ContainsKey("lastCompleteDODay"))
            {
                int day = GHTool.GetIntFromDict("lastCompleteDODay", dict);
                if (day == System.DateTime.Now.DayOfYear)
                {
                    UI.instance.HideDOUI();
                    completedDaily = true;
                    completedDailyDay = day;
                }
                else
                {
                    completedDaily = false;
                }
            }
        }
    }

    /// <summary>
    /// Builds the object that LoadFromJSON reads back; the sign-in flag records whether the
    /// platform is authenticated now, so the next load can sign in again.
    /// </summary>
    public string GetJSONString()
    {
        var dict = new Dictionary<string, object>();

        dict["highScore"] = highScore;
        dict["accumulatedScore"] = accumulatedScore;
        dict["shouldAutoSignInGPS"] = GooglePlayGamesController.instance.GetPlatform().IsAuthenticated();
        dict["muteEffectsOnStart"] = SoundController.instance.EffectsMuted;
        dict["muteMusicOnStart"] = SoundController.instance.MusicMuted;
        dict["dailysCompleted"] = dailyObjectivesCompleted;
        dict["cutomization"] = lastSelectedCustomization;
        
        // The day is written only when the daily is done, so on load a missing key leaves
        // completedDaily unchanged.
        if (completedDaily)
        {
            dict["lastCompleteDODay"] = completedDailyDay;
        }

        return Json.Serialize(dict);
    }

    #endregion

    #region variables

    /// <summary>
    /// Enables the debug keys handled in Update.
    /// </summary>
    public static bool isTestMode = true;

    private const float GAME_LENGTH_FACTOR = 0.04f;
    /// <summary>
    /// Tiles whose y drops to these values are recycled in LateUpdate.
    /// </summary>
    private const float GROUND_BOUNDS_Y = -23.5f;
    private const float BG_BOUNDS_Y = -13.5f;

    private List<Enemy> allEnemies = new List<Enemy>();
    public int dailyObjectivesCompleted;
    public int lastSelectedCustomization;

    /// <summary>
    /// Negative, so scenery moves down; acceleration compares sizes, not signs.
    /// </summary>
    private float maxScrollSpeed = -26f;
    private const float acceleration = -0.5f;
    private float scrollSpeed = 0f;
    private float amountScrolled = 0f;

    private float spawnInterval = 3f;
    private int score = 0;

    private float nextLevelGap = 1000f;
    private int nextLevelScore = 1000;
    private float nextLevelMultiplier = 1.4f;
    private int level = 1;
    private float scoreMultiplier = 1f;
    private float oneScoreTime = 1f;
    private float oneScoreTimer = 1f;

    private bool spawnEnemies = false;
    private List<Enemy> enemies;

    public int totalCustomizations = 4;

    /// <summary>
    /// Same unlock thresholds as the ones hard-coded in UI.SetCustomizationUI, indexed by
    /// customization.
    /// </summary>
    public int[] dailysToUnlock = { 0, 1, 15, 30 };

    public int highScore { get; private set; }

    #endregion
}

/// <summary>
/// Holds the end-of-round tips as static data.
/// </summary>
public class TipModel : MonoBehaviour
{
    #region Statics

    private static string[] allTips = {
        "Some enemies are able to aim at the player. Keep an eye out for them!",
        "Upgrades have three levels. Pick up the same upgrade to level them up!",
        "Come back every day for a new objective!",
        "There are different types of the same enemy. Some can shoot, some can't. Watch out!",
        "Enemies get tougher as you drive further. Stay frosty!",
        "When you complete a daily objectives, you'll receive a 10% boost to your final score!",
        "Upgrades are important for your survival. Pick up as many as you can!",
        "Sign in to Google Play Games to see how your scores match up to other players around the world!",
        "Don't forget to sign in to Google Play Games to earn achievements and post your scores on the leaderboard!"
    };

    /// <summary>
    /// The integer Random.Range excludes 9999, so a value from 0 to 9998 is reduced modulo the tip
    /// count to an index.
    /// </summary>
    public static string GetRandomTip()
    {
        int ind = Random.Range(0, 9999);
        return allTips[ind % (allTips.Length)];
    }

    #endregion
}
