// The start's scene: Unity would load it from a scene file; here it is built in code from the
// game's real classes, with placeholder data (blank sprites, silent clips of a set length).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the playable scene in code. Build attaches the game's components to new objects, wires
/// their fields, and makes prefabs for explosions, bullets, the bomb, the upgrade pickup, upgrade
/// icons and enemy spawn groups. Root creates each top-level object inactive and Child hangs
/// further objects under it, so no component wakes until the array at the end of Build switches the
/// roots on. The explosion, enemy bullet and bomb prefabs are kept in static fields, so they must
/// be made before BuildCharacter and BuildSpawnGroups read them. AddSprite looks up every sprite
/// name in the shared Sprites collection.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// AddSprite passes these names to SetSprite, so every name given to AddSprite or Gun in this
    /// class has to be in this table. The six entries ending in "Icon" match the six UpgradeType
    /// names other than none.
    /// </summary>
    public static readonly tk2dSpriteCollectionData Sprites = new tk2dSpriteCollectionData(
        ("Blank", 1, 1), ("CharacterNormal", 1.5f, 2), ("CharacterLeft", 1.5f, 2), ("CharacterRight", 1.5f, 2),
        ("CharacterPowerup", 1.5f, 2), ("MainCar", 1.5f, 2), ("MainCar1", 1.5f, 2), ("MainCar2", 1.5f, 2),
        ("MainCar3", 1.5f, 2), ("Gun", 0.3f, 0.6f), ("Shield", 2.5f, 2.5f), ("PlayerBullet", 0.2f, 0.4f),
        ("Missile", 0.2f, 0.5f), ("Bullet", 0.3f, 0.3f), ("Bomb", 0.5f, 0.5f), ("Explosion", 2, 2),
        ("Ground", 12, 24), ("Background", 12, 16), ("Button", 3, 1), ("Kitty_tip", 2, 2), ("Kitty_congrats", 2, 2),
        ("UpgradeCircle", 1, 1), ("forwardIcon", 1, 1), ("frequencyIcon", 1, 1), ("spreadIcon", 1, 1),
        ("homingIcon", 1, 1), ("shieldIcon", 1, 1), ("nukeIcon", 1, 1), ("Upgrade", 1, 1),
        ("Motorcycle", 1, 2), ("Motorcycle_OnHit", 1, 2), ("Rider", 0.8f, 0.8f), ("Rider_OnHit", 0.8f, 0.8f),
        ("Car", 1.5f, 2.5f), ("Car_OnHit", 1.5f, 2.5f), ("Tank", 2, 2.5f), ("Tank_OnHit", 2, 2.5f),
        ("TankGun", 0.5f, 1.5f), ("TankGun_OnHit", 0.5f, 1.5f), ("ATV", 1.2f, 1.5f), ("ATV_OnHit", 1.2f, 1.5f),
        ("SteamRoller", 2.5f, 3), ("SteamRoller_OnHit", 2.5f, 3), ("BombTruck", 2, 3), ("BombTruck_OnHit", 2, 3));

    /// <summary>
    /// Shared explosion prefab. Its ParticleSystem becomes explosionPS of the bomb, the character
    /// and every enemy, so it must exist before BuildCharacter and BuildSpawnGroups run; on a null
    /// field their GetComponent calls would throw.
    /// </summary>
    private static GameObject explosion;
    /// <summary>
    /// EnemyParts gives this prefab to every enemy as its BulletPrefab.
    /// </summary>
    private static GameObject enemyBullet;
    /// <summary>
    /// Bomb prefab. It replaces enemyBullet as the bomb truck's BulletPrefab.
    /// </summary>
    private static GameObject bomb;

    /// <summary>
    /// Builds every object inactive, fills it in, then activates the roots in an order under which
    /// each Awake and Start finds what it reads. Frames are run by EngineLoop.Step.
    /// </summary>
    public static void Build()
    {
        EngineLoop.Reset();

        // Tagged MainCamera so that Camera.main returns it. At z -10 it is in front of every other
        // object built here, which all lie between z -1 and 5.
        GameObject camera = Root("Main Camera", 0, 0, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        GameObject sound = Root("SoundController");
        SoundController soundController = sound.AddComponent<SoundController>();
        // Clip turns a length in seconds into a sample count at 44100 Hz, so the 8 s intro has
        // 352800 samples.
        soundController.introMusic = Clip("intro", 8f);
        soundController.loopMusic = Clip("loop", 30f);

        GameObject save = Root("SaveModel");
        save.AddComponent<SaveModel>();
        GameObject playGames = Root("GooglePlayGamesController");
        playGames.AddComponent<GooglePlayGamesController>();
        GameObject ads = Root("AdsModel");
        ads.AddComponent<AdsModel>();

        explosion = EngineLoop.Prefab("Explosion");
        explosion.AddComponent<ParticleSystem>();
        explosion.AddComponent<AutoDestroy>().destroyAfter = 1f;
        AddSprite(explosion, "Explosion");
        enemyBullet = BulletPrefab("EnemyBullet", "Bullet", "Bullet", false);
        // Built by hand rather than with BulletPrefab because it carries BombBullet instead of
        // Bullet, takes the explosion's ParticleSystem, and has a 0.3 collider instead of 0.2.
        bomb = EngineLoop.Prefab("Bomb");
        bomb.tag = "Bullet";
        BombBullet bombBullet = bomb.AddComponent<BombBullet>();
        bombBullet.sprite = AddSprite(bomb, "Bomb");
        bombBullet.explosionPS = explosion.GetComponent<ParticleSystem>();
        bomb.AddComponent<Rigidbody>();
        bomb.AddComponent<SphereCollider>().radius = 0.3f;

        GameObject ui = BuildUI();

        GameObject daily = Root("DailyObjectivesController");
        daily.AddComponent<DailyObjectivesController>();

        GameObject upgrades = Root("UpgradeController");
        UpgradeController upgradeController = upgrades.AddComponent<UpgradeController>();
        // The pickup gets a tk2dSpriteAnimator. Program.Show prints that animator's current clip
        // in place of the sprite name.
        GameObject pickup = EngineLoop.Prefab("Upgrade");
        pickup.tag = "Upgrade";
        AddSprite(pickup, "Upgrade");
        Upgrade upgrade = pickup.AddComponent<Upgrade>();
        upgrade.spriteAnimator = pickup.AddComponent<tk2dSpriteAnimator>();
        upgrade.collectSound = Clip("collect", 0.5f);
        pickup.AddComponent<SphereCollider>().radius = 0.6f;
        upgradeController.UpgradePrefab = pickup;
        // One row per collectible UpgradeType; none gets no row. Setting maps its arguments in
        // order to upgradeType, minLevel, minChance, maxChance and levelAdjustment. So homing has
        // minLevel 2, minChance 0.1, maxChance 0.25 and levelAdjustment 0.02.
        upgradeController.upgradeSettings = new UpgradeController.UpgradeSettings[] {
            Setting(UpgradeType.forward, 1, 0.3f, 0.3f, 0f), Setting(UpgradeType.frequency, 1, 0.2f, 0.3f, 0.01f),
            Setting(UpgradeType.spread, 1, 0.2f, 0.3f, 0.01f), Setting(UpgradeType.homing, 2, 0.1f, 0.25f, 0.02f),
            Setting(UpgradeType.shield, 1, 0.1f, 0.15f, 0.005f), Setting(UpgradeType.nuke, 3, 0.05f, 0.1f, 0.005f) };

        GameObject spawner = Root("SpawnController");
        spawner.AddComponent<SpawnController>().spawnGroups = BuildSpawnGroups();

        GameObject stage = Root("Stage");
        StageController stageController = stage.AddComponent<StageController>();
        // Two ground and two background pieces. The second of each is offset in y by 24 and 16,
        // the second number of their Sprites entries, and z 2 and 5 keep the two layers at
        // different depths.
        stageController.groundSprites = new List<tk2dSprite> { AddSprite(Child(stage, "Ground0", 0, 0, 2), "Ground"), AddSprite(Child(stage, "Ground1", 0, 24, 2), "Ground") };
        stageController.bgSprites = new List<tk2dSprite> { AddSprite(Child(stage, "Background0", 0, 0, 5), "Background"), AddSprite(Child(stage, "Background1", 0, 16, 5), "Background") };

        // Built after the stage so its Character can be handed to the StageController, and after
        // the explosion prefab, whose ParticleSystem BuildCharacter reads.
        GameObject character = BuildCharacter();
        stageController.character = character.GetComponent<Character>();

        GameObject input = Root("CharacterInputHandler");
        input.AddComponent<CharacterInputHandler>();

        // No other line in Build activates a root. A root left out of this array stays inactive
        // together with all its children. Reordering the array changes which components are
        // already active when each one wakes.
        foreach (GameObject root in new GameObject[] { camera, sound, save, playGames, ads, ui, daily, upgrades, spawner, stage, character, input })
        {
            root.SetActive(true);
        }
    }

    /// <summary>
    /// Start and Restart share the position (0, -2). The objects hung under Restart or EndGame are
    /// active in hierarchy only while their parent is.
    /// </summary>
    private static GameObject BuildUI()
    {
        GameObject uiObject = Root("UI");
        UI ui = uiObject.AddComponent<UI>();
        // Button object names such as Start, Restart, Left, Play or Mute are the names Program's
        // press command matches, and it matches them only while the button is active in hierarchy.
        ui.startButton = Button(uiObject, "Start", 0, -2);
        ui.restartButton = Button(uiObject, "Restart", 0, -2);
        ui.restartButtonPulsateSpriteScript = ui.restartButton.gameObject.AddComponent<PulsateSpriteScript>();
        // Left, Right and CustomizationText are children of the Restart button, so they show and
        // hide with it.
        ui.leftCustomization = Button(ui.restartButton.gameObject, "Left", -3, 2);
        ui.rightCustomization = Button(ui.restartButton.gameObject, "Right", 3, 2);
        ui.customizationText = Text(ui.restartButton.gameObject, "CustomizationText", 0, 3);
        ui.text = Text(uiObject, "Score", 0, 9);

        ui.doUI = Child(uiObject, "DailyObjective", 0, 5);
        ui.doDescText = Text(ui.doUI, "DailyObjectiveText", 0, 0);

        ui.endGameUI = Child(uiObject, "EndGame", 0, 2);
        EndGameUI endGame = ui.endGameUI.AddComponent<EndGameUI>();
        endGame.currentScore = Text(ui.endGameUI, "CurrentScore", 0, 3);
        endGame.hiScore = Text(ui.endGameUI, "HiScore", 0, 2);
        endGame.tipText = Text(ui.endGameUI, "Tip", 0, 0);
        endGame.tipSprite = AddSprite(Child(ui.endGameUI, "TipSprite", -3, 0), "Kitty_tip");
        // Play sits under endGameUI, so press Play finds it only while that object is active.
        Button(ui.endGameUI, "Play", 0, -3).gameObject.AddComponent<PlayButtonScript>();

        MuteButtonScript mute = Button(uiObject, "Mute", 4, 9).gameObject.AddComponent<MuteButtonScript>();
        // The overlay reuses the Button sprite on a child of the Mute button.
        mute.muteOverlay = AddSprite(Child(mute.gameObject, "MuteOverlay", 0, 0), "Button").gameObject;
        Button(uiObject, "SignIn", -4, -9).gameObject.AddComponent<SignInButtonScript>();
        Button(uiObject, "Leaderboard", 0, -9).gameObject.AddComponent<LeaderboardButtonScript>();
        Button(uiObject, "Achievements", 4, -9).gameObject.AddComponent<AchievementsButtonScript>();

        ui.upgradeIconPostiion = Child(uiObject, "UpgradeIconPosition", 4, -7).transform;
        GameObject iconPrefab = EngineLoop.Prefab("UpgradeIcon");
        UpgradeIcon icon = iconPrefab.AddComponent<UpgradeIcon>();
        icon.yellow = new Color(1f, 1f, 0f);
        icon.orange = new Color(1f, 0.5f, 0f);
        icon.red = new Color(1f, 0f, 0f);
        // Six UpgradeCircle sprites, all at the icon's centre. The icon sprite itself starts as
        // Blank.
        icon.circleSprites = new tk2dSprite[6];
        for (int i = 0; i < 6; i++)
        {
            icon.circleSprites[i] = AddSprite(Child(iconPrefab, "Circle" + i, 0, 0), "UpgradeCircle");
        }
        icon.iconSprite = AddSprite(Child(iconPrefab, "Icon", 0, 0), "Blank");
        ui.upgradeIconPrefab = iconPrefab;
        return uiObject;
    }

    private static GameObject BuildCharacter()
    {
        // The character root starts at (0, -6), below the spawn groups at y 12.5.
        GameObject go = Root("Character", 0, -6, 0);
        Character character = go.AddComponent<Character>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<SphereCollider>().radius = 0.6f;
        character.characterSprite = AddSprite(Child(go, "CharacterSprite", 0, 0), "CharacterNormal");
        character.carSprite = AddSprite(Child(go, "CarSprite", 0, 0), "MainCar");
        character.shieldSpriteGO = AddSprite(Child(go, "Shield", 0, 0), "Shield").gameObject;

        // The four forward gun sprites share one spot. Spread and homing guns come in left/right
        // pairs mirrored in x, and each pair sits farther out and lower than the pair before it.
        character.forwardGun0 = Gun(go, "ForwardGun0", 0, 0.8f);
        character.forwardGun1 = Gun(go, "ForwardGun1", 0, 0.8f);
        character.forwardGun2 = Gun(go, "ForwardGun2", 0, 0.8f);
        character.forwardGun3 = Gun(go, "ForwardGun3", 0, 0.8f);
        character.spreadGunL1 = Gun(go, "SpreadGunL1", -0.5f, 0.3f);
        character.spreadGunR1 = Gun(go, "SpreadGunR1", 0.5f, 0.3f);
        character.spreadGunL2 = Gun(go, "SpreadGunL2", -0.6f, 0.2f);
        character.spreadGunR2 = Gun(go, "SpreadGunR2", 0.6f, 0.2f);
        character.spreadGunL3 = Gun(go, "SpreadGunL3", -0.7f, 0.1f);
        character.spreadGunR3 = Gun(go, "SpreadGunR3", 0.7f, 0.1f);
        character.homingGunL1 = Gun(go, "HomingGunL1", -0.6f, -0.3f);
        character.homingGunR1 = Gun(go, "HomingGunR1", 0.6f, -0.3f);
        character.homingGunL2 = Gun(go, "HomingGunL2", -0.7f, -0.4f);
        character.homingGunR2 = Gun(go, "HomingGunR2", 0.7f, -0.4f);
        character.homingGunL3 = Gun(go, "HomingGunL3", -0.8f, -0.5f);
        character.homingGunR3 = Gun(go, "HomingGunR3", 0.8f, -0.5f);

        // Each call creates its own new muzzle children. The forward groups get 1 to 4 upright
        // muzzles and the spread groups get 2, 4 or 6 muzzles fanned in 15 degree steps, 22 in
        // all.
        character.forwardGroup0 = Muzzles(go, 0f, 1);
        character.forwardGroup1 = Muzzles(go, 0f, 2);
        character.forwardGroup2 = Muzzles(go, 0f, 3);
        character.forwardGroup3 = Muzzles(go, 0f, 4);
        character.spreadGroup1 = Muzzles(go, 15f, 2);
        character.spreadGroup2 = Muzzles(go, 15f, 4);
        character.spreadGroup3 = Muzzles(go, 15f, 6);
        // The homing muzzles turn 20 degrees outward: positive z rotates the left one
        // counterclockwise and negative z rotates the right one clockwise.
        character.homingTransform1 = Child(go, "HomingMuzzleL", -0.6f, 0.5f).transform;
        character.homingTransform1.localRotation = Quaternion.Euler(0, 0, 20f);
        character.homingTransform2 = Child(go, "HomingMuzzleR", 0.6f, 0.5f).transform;
        character.homingTransform2.localRotation = Quaternion.Euler(0, 0, -20f);

        // Forward and spread bullets are separate prefabs, though both are built the same way.
        character.forwardBulletPrefab = BulletPrefab("ForwardBullet", "PlayerBullet", "PlayerBullet", true);
        character.spreadBulletPrefab = BulletPrefab("SpreadBullet", "PlayerBullet", "PlayerBullet", true);
        // Built by hand because it carries HomingBullet rather than Bullet.
        character.homingBulletPrefab = EngineLoop.Prefab("HomingMissile");
        character.homingBulletPrefab.tag = "PlayerBullet";
        character.homingBulletPrefab.AddComponent<HomingBullet>().isPlayers = true;
        character.homingBulletPrefab.AddComponent<SphereCollider>().radius = 0.25f;
        AddSprite(character.homingBulletPrefab, "Missile");

        character.deathPS = explosion.GetComponent<ParticleSystem>();
        character.forwardFireSound = Clip("forwardFire", 0.1f);
        character.spreadFireSound = Clip("spreadFire", 0.2f);
        character.homingFireSound = Clip("homingFire", 0.3f);
        character.startSound = Clip("start", 1f);
        character.dyeingSound = Clip("dying", 1f);
        character.deathSound = Clip("death", 1.5f);
        character.shieldUpSound = Clip("shieldUp", 0.5f);
        character.shieldDownSound = Clip("shieldDown", 0.5f);
        character.colelctPowerUpSound = Clip("powerUp", 0.5f);
        return go;
    }

    /// <summary>
    /// One group of each spawn manager and of plain SpawnGroupInfo, and a sequence group.
    /// </summary>
    private static List<SpawnGroupInfo> BuildSpawnGroups()
    {
        // Groups are added to the list in the order they are built. Each group is a prefab whose
        // enemies are its children, placed relative to the group.
        List<SpawnGroupInfo> groups = new List<SpawnGroupInfo>();

        // Top groups spawn at y 12.5, well above the character at y -6. The looping ATVs start at
        // (-7, 6) instead.
        SpawnGroupInfo cars = Group<SpawnGroupInfo>(groups, "DriveStraightCars", SpawnGroupType.TopCars, 1, 0, 12.5f);
        Enemy<DriveStraightCar>(cars, "DriveStraightCar", "Car", -2, 0);
        Enemy<DriveStraightCar>(cars, "DriveStraightCar", "Car", 2, 0);

        SpawnGroupInfo trucks = Group<SpawnGroupInfo>(groups, "BombTrucks", SpawnGroupType.DrivingCar, 1, 0, 12.5f);
        trucks.MaxHP = 4f;
        // EnemyParts has already set enemyBullet on this truck; this line replaces it with the
        // bomb.
        Enemy<BombTruck>(trucks, "BombTruckCar", "BombTruck", 0, 0).BulletPrefab = bomb;

        ATVSpawnManager atvs = Group<ATVSpawnManager>(groups, "LoopingATVs", SpawnGroupType.LoopingATV, 1, -7, 6);
        atvs.isShootingATV = true;
        Enemy<ATVEnemy>(atvs, "ATV", "ATV", 0, 0);
        Enemy<ATVEnemy>(atvs, "ATV", "ATV", -1.5f, 1.5f);

        DriveAndShootSpawnManager driveAndShoot = Group<DriveAndShootSpawnManager>(groups, "DriveAndShoot 1x", SpawnGroupType.DrivingCar, 1, 0, 12.5f);
        driveAndShoot.MaxHP = 3f;
        Enemy<DriveAndShoot>(driveAndShoot, "DriveAndShootTank", "Tank", 0, 0);

        SteamRollerSpawnManager rollers = Group<SteamRollerSpawnManager>(groups, "SteamRoller 1x", SpawnGroupType.SteamRoller, 2, 0, 12.5f);
        rollers.MaxHP = 8f;
        Enemy<SteamRoller>(rollers, "SteamRoller", "SteamRoller", 0, 0);

        ZigZagMotorcycleSpawnManager zigZags = Group<ZigZagMotorcycleSpawnManager>(groups, "ZigZagMotorcycles", SpawnGroupType.ZigZagMotorcycle, 1, -1, 12.5f);
        zigZags.MoveSpeed = 6f;
        zigZags.CanShoot = true;
        Enemy<ZigZagMotorcycle>(zigZags, "ZigZagMotorcycle", "Motorcycle", 0, 0);
        Enemy<ZigZagMotorcycle>(zigZags, "ZigZagMotorcycle", "Motorcycle", 2, 1.5f);

        // This group has no child enemies. ActivateSequenceScript holds three entries of one
        // shared motorcycle prefab, with delays of 0, 0.6 and 1.2 seconds from 0.6 * i.
        ZigZagMotorcycleSpawnManager sequence = Group<ZigZagMotorcycleSpawnManager>(groups, "ZigZagMotorcycle x1_seq", SpawnGroupType.TopMotorcycle, 1, 0, 12.5f);
        sequence.MoveSpeed = 6f;
        // Made with EnemyParts directly because it is a standalone prefab, not a child of the
        // group.
        GameObject bike = EngineLoop.Prefab("ZigZagMotorcycle");
        EnemyParts<ZigZagMotorcycle>(bike, "Motorcycle");
        ActivateSequenceScript activate = sequence.gameObject.AddComponent<ActivateSequenceScript>();
        activate.activateSequence = new ActivateSequenceScript.ActivateSequence[3];
        for (int i = 0; i < 3; i++)
        {
            activate.activateSequence[i] = new ActivateSequenceScript.ActivateSequence { EnemyPrefab = bike, DelayActive = 0.6f * i };
        }

        StayAndShootSpawnManager stay = Group<StayAndShootSpawnManager>(groups, "StayAndShootTanks", SpawnGroupType.TopCars, 1, 0, 12.5f);
        stay.MaxHP = 3f;
        Enemy<StayAndShoot>(stay, "StayAndShootTank", "Tank", -2.5f, 0);
        Enemy<StayAndShoot>(stay, "StayAndShootTank", "Tank", 2.5f, 0);

        // minLevel 3 is the highest here. SteamRoller needs level 2 and every other group needs
        // level 1.
        ShootSpreadTankSpawnManager spread = Group<ShootSpreadTankSpawnManager>(groups, "ShootSpreadTank", SpawnGroupType.TopCars, 3, 0, 12.5f);
        spread.MaxHP = 5f;
        spread.SideSpread = 1;
        Enemy<ShootSpreadTank>(spread, "ShootSpreadTank", "Tank", 0, 0);

        StrafeAndShootSpawnManager strafe = Group<StrafeAndShootSpawnManager>(groups, "StrafeAndShootCar", SpawnGroupType.TopMotorcycle, 1, 0, 12.5f);
        strafe.MaxHP = 2f;
        strafe.xMin = -2f;
        strafe.xMax = 2f;
        Enemy<StrafeAndShoot>(strafe, "StrafeAndShootCar", "Car", 0, 0);
        return groups;
    }

    /// <summary>
    /// Returns the manager as T so the caller can set type-specific fields. Every group gets
    /// maxLevel 99, and its spawnPosition always has z -1.
    /// </summary>
    private static T Group<T>(List<SpawnGroupInfo> groups, string name, SpawnGroupType type, int minLevel, float x, float y) where T : SpawnGroupInfo
    {
        T group = EngineLoop.Prefab(name).AddComponent<T>();
        group.groupType = type;
        group.minLevel = minLevel;
        group.maxLevel = 99;
        group.spawnPosition = new Vector3(x, y, -1);
        groups.Add(group);
        return group;
    }

    private static T Enemy<T>(SpawnGroupInfo group, string name, string sprite, float x, float y) where T : Enemy
    {
        // The enemy object is a child of the group, at (x, y) from the group's origin.
        return EnemyParts<T>(Child(group.gameObject, name, x, y), sprite);
    }

    /// <summary>
    /// An enemy with its body sprite (and gun or rider sprite), muzzle, rigidbody, trigger, bullet,
    /// explosion and sounds.
    /// </summary>
    private static T EnemyParts<T>(GameObject go, string sprite) where T : Enemy
    {
        go.tag = "Enemy";
        T enemy = go.AddComponent<T>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<SphereCollider>().radius = 0.8f;
        AddSprite(Child(go, "CarSprite", 0, 0), sprite);
        // Tank adds a turret sprite, and Motorcycle and ATV add a rider 0.2 above the centre. Car,
        // BombTruck and SteamRoller get nothing extra.
        if (sprite == "Tank")
        {
            AddSprite(Child(go, "GunSprite", 0, 0), "TankGun");
        }
        else if (sprite == "Motorcycle" || sprite == "ATV")
        {
            AddSprite(Child(go, "RiderSprite", 0, 0.2f), "Rider");
        }
        // The muzzle sits 1 unit below the enemy's centre, on the side facing the character.
        enemy.MuzzleTransform = Child(go, "Muzzle", 0, -1).transform;
        enemy.BulletPrefab = enemyBullet;
        enemy.explosionPS = explosion.GetComponent<ParticleSystem>();
        // Every enemy built here scores 5 per hit and 50 when destroyed.
        enemy.ScorePerHit = 5;
        enemy.ScoreOnDestroy = 50;
        enemy.driveSound = Clip("drive", 2f);
        enemy.hurtSound = Clip("hurt", 0.3f);
        enemy.destroySound = Clip("destroy", 1f);
        enemy.fireSound = Clip("enemyFire", 0.3f);
        return enemy;
    }

    private static GameObject BulletPrefab(string name, string tag, string sprite, bool isPlayers)
    {
        // Shared build for player and enemy bullets: a tag, a Bullet with isPlayers, a Rigidbody,
        // a 0.2 collider and a sprite.
        GameObject prefab = EngineLoop.Prefab(name);
        prefab.tag = tag;
        prefab.AddComponent<Bullet>().isPlayers = isPlayers;
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<SphereCollider>().radius = 0.2f;
        AddSprite(prefab, sprite);
        return prefab;
    }

    /// <summary>
    /// Muzzles on the car: a row pointing up, or (with an angle) a fan of pairs turned by that
    /// angle a step.
    /// </summary>
    private static List<Transform> Muzzles(GameObject car, float angleStep, int count)
    {
        List<Transform> muzzles = new List<Transform>();
        for (int i = 0; i < count; i++)
        {
            // For a row, offsets are spaced 0.3 around 0: count 3 gives -0.3, 0, 0.3 and count 4
            // gives -0.45, -0.15, 0.15, 0.45. For a fan, even i sits at x -0.4 and odd i at 0.4,
            // all at y 1.
            float offset = angleStep == 0f ? (i - (count - 1) / 2f) * 0.3f : (i % 2 == 0 ? -0.4f : 0.4f);
            Transform muzzle = Child(car, "Muzzle", offset, 1f).transform;
            if (angleStep != 0f)
            {
                // Integer i / 2 pairs the muzzles. With a step of 15, i = 0 to 5 turn by 15, -15,
                // 30, -30, 45, -45 degrees, and the left muzzle of each pair turns
                // counterclockwise.
                muzzle.localRotation = Quaternion.Euler(0, 0, (i / 2 + 1) * angleStep * (i % 2 == 0 ? 1f : -1f));
            }
            muzzles.Add(muzzle);
        }
        return muzzles;
    }

    private static UpgradeController.UpgradeSettings Setting(UpgradeType type, int minLevel, float minChance, float maxChance, float levelAdjustment)
    {
        return new UpgradeController.UpgradeSettings { upgradeType = type, minLevel = minLevel, minChance = minChance, maxChance = maxChance, levelAdjustment = levelAdjustment };
    }

    private static GameObject Root(string name, float x = 0, float y = 0, float z = 0)
    {
        // Deactivated right after creation, before any component is added, so nothing on it wakes
        // until Build activates it. Its position is in world space.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    private static GameObject Child(GameObject parent, string name, float x, float y, float z = 0)
    {
        // Left active itself, so it becomes active in hierarchy once its parent chain is. The
        // parent is set before localPosition so the offset is measured from the parent.
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    private static tk2dSprite AddSprite(GameObject go, string spriteName)
    {
        // Collection is set before SetSprite because SetSprite looks the name up in it.
        tk2dSprite sprite = go.AddComponent<tk2dSprite>();
        sprite.Collection = Sprites;
        sprite.SetSprite(spriteName);
        return sprite;
    }

    private static tk2dSprite Gun(GameObject car, string name, float x, float y)
    {
        return AddSprite(Child(car, name, x, y), "Gun");
    }

    private static tk2dButton Button(GameObject parent, string name, float x, float y)
    {
        // The object's name is what the press command matches. The sprite is added before
        // tk2dButton.
        GameObject go = Child(parent, name, x, y);
        AddSprite(go, "Button");
        return go.AddComponent<tk2dButton>();
    }

    private static SpriteText Text(GameObject parent, string name, float x, float y)
    {
        return Child(parent, name, x, y).AddComponent<SpriteText>();
    }

    private static AudioClip Clip(string name, float seconds)
    {
        // Samples are seconds * 44100, truncated, in one channel, not streamed: 0.5 s gives 22050
        // samples and 1.5 s gives 66150.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }
}
