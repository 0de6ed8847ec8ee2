/*
 * Acts as the shared game-state hub, registering itself as State.Global in Awake and holding
 * per-player data in parallel arrays indexed by player slot 0–3. Awake seeds default stats and
 * loads the weapon and hero libraries. It then either prepares the hub scene or restores a saved
 * run from lastGame_gameInfo and spawns the roster held in playerAssignment. Start finds the HUD
 * objects and, on maps, reports the game start. Each frame, Update runs the debug keys, clamps
 * clip ammo, eases the pause time scale, and then either handles hub controller joins or checks
 * for a total party wipe and respawns players during intermission. Scene changes go through
 * FadeToBlack, which awards hero experience before loading fadeToBlack_whereTo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System.Linq;
using UnityEngine.Rendering;

public class Globals : MonoBehaviour
{
    [HideInInspector]
    public GameObject[] player = new GameObject[1];
    [HideInInspector]
    public script_playerController[] playerController = new script_playerController[1];
    [HideInInspector]
    public bool[] playerAlive = new bool[4];
    [HideInInspector]
    public float controls_keyboardCutoff = 0.5f;
    public float player_hitTimeMax = 0.1f;

    [Header("Player Weapon Inventory")]
    public float[] player_health = new float[4];
    public float[] player_speed = new float[4];
    public float[] player_jumpSpeed = new float[4];
    public float[] player_jumpTime = new float[4];
    public float[] player_knockback = new float[4];
    public Vector3[] player_knockbackDirection = new Vector3[4];
    public float[] player_cash = new float[4];

    [HideInInspector]
    public HeroType[] player_hero = new HeroType[4];
    [HideInInspector]
    public CostumeType[] player_costume = new CostumeType[4];

    public bool[] player_touchingWeapon = new bool[4];
    public WeaponType[] player_touchingWeaponID = new WeaponType[4];
    public GameObject[] player_touchingWeaponInstanceID = new GameObject[4];

    [Header("Player Weapon Inventory")]
    public int[] player_weaponInventorySelected = new int[4];
    public WeaponType[] player_weaponSelected = new WeaponType[4];
    /// <summary>
    /// Indexed as [player, inventory slot]. player_ammoInClip uses the same shape, so one clip
    /// count belongs to each slot.
    /// </summary>
    public WeaponType[,] player_weaponInventory = new WeaponType[4, 4];

    [Header("Player Weapon Stats")]
    public int[,] player_ammo = new int[4, 3];
    public int[,] player_ammoInClip = new int[4, 4];
    public float[] player_timeBetweenShots = new float[4];
    public float[] player_reloadTime = new float[4];

    [Header("Player Weapon Upgrades")]
    public int weaponUpgrades_maxPoints = 5;
    public float weaponUpgrades_startingCost = 100;
    public float weaponUpgrades_costIncrease = 250;
    [HideInInspector]
    public string[] weaponUpgrade_orderedString = new string[] {
        "Damage",
        "Reload Speed",
        "Fire Rate ",
        "Bullet Speed",
        "Ricochet Count"
    };

    public float weaponUpgradePercent_damage = 0.2f;
    public float weaponUpgradePercent_reloadSpeed = 0.15f;
    public float weaponUpgradePercent_timeBetweenShots = 0.1f;
    public float weaponUpgradePercent_bulletSpeed = 0.2f;

    [HideInInspector]
    public int[,] player_weaponUpgrades_damage = new int[4, 2];
    [HideInInspector]
    public int[,] player_weaponUpgrades_reloadSpeed = new int[4, 2];
    [HideInInspector]
    public int[,] player_weaponUpgrades_timeBetweenShots = new int[4, 2];
    [HideInInspector]
    public int[,] player_weaponUpgrades_bulletSpeed = new int[4, 2];
    [HideInInspector]
    public int[,] player_weaponUpgrades_ricochet = new int[4, 2];
    [HideInInspector]
    public int[,] player_weaponUpgrades_slotCount = new int[4, 2];

    [HideInInspector]
    public GameObject[] hud_gameRunning = new GameObject[4];
    public Text[] hud_player = new Text[4];
    public Text[] hud_hp = new Text[4];
    public Text[] hud_cash = new Text[4];

    [Header("Store")]
    private GameObject[] store_object = new GameObject[4];
    [HideInInspector]
    public bool[] store_open = new bool[4];
    [HideInInspector]
    public int[] store_selected = new int[4];
    [HideInInspector]
    public int[] store_categorySelected = new int[4];
    [HideInInspector]
    public int[] store_categoryLength = new int[4];
    [HideInInspector]
    public int[] store_slotSelected = new int[4];
    [HideInInspector]
    public WeaponType[] store_selectedWeapon = new WeaponType[4];
    /// <summary>
    /// hud_store_close resets this to 0.
    /// </summary>
    [HideInInspector]
    public float[] store_inputPercent = new float[4];

	[Header("Weapon Upgrades")]
    private GameObject[] weaponUpgradeUI_object = new GameObject[4];

    public int[] store_ammoPurchase_quantities = new int[3];
    public int[] store_ammoPurchase_cost = new int[3];

    [HideInInspector]
    public WeaponType[,] store_weaponList = new WeaponType[4,100];
    [HideInInspector]
    public bool[] player_holdingBomb = new bool[4];
    public bool flawlessRound = true;
    [HideInInspector]
    public float[] track_damageDealt = new float[4];
    [HideInInspector]
    public float[] track_damageDealt_weaponSpecific = new float[4];

    [HeaderAttribute("DEBUGGING")]
    private Text debugTextObject;

    public GameObject[] debugSpawnObject;

    [HideInInspector]
    public string debugText;

    public bool controllerFix;

    [SerializeField]
    [Header("Level Specific")]
    private MapType[] maps_unlocked;

    [SerializeField]
    private HeroType hero_unlocked;

    /// <summary>
    /// Records each listed map in the save through saveManager and queues a "New map!" notice. An
    /// empty list unlocks nothing.
    /// </summary>
    public void UnlockMaps()
    {
        foreach (MapType map in maps_unlocked)
        {
            saveManager.UnlockMap(map.mapID);
            NotificationController.AddNotice($"Unlocked <color=green>{map.mapName}</color>", "New map!");
        }
    }

    public void UnlockHero()
    {
        // Returns early when no hero is configured, so no unlock is saved and no notice appears.
        if (hero_unlocked == null) { return; }
        saveManager.UnlockHero(hero_unlocked);
        NotificationController.AddNotice($"Unlocked <color=green>{hero_unlocked.name}</color>", "New hero!");
    }

    [Header("Quick Mod")]
    public float quickMod_pistolDamage;
    public float quickMod_shotgunDamage;
    public float quickMod_machineGunDamage;
    public float quickMod_hitechDamage;

    [Header("World Stats")]
    [SerializeField]
    public GameObject cashObject;
    [HideInInspector]
    public bool freezePlayers;

    /// <summary>
    /// Holds the player roster: count, controller IDs, controller flags, heroes and costumes.
    /// awake_hub and update_hub write it in the hub, and spawnPlayers and EndOfRoundExperience read
    /// it.
    /// </summary>
    public RoundGlobalType playerAssignment;

    public float world_gravity;
    public float world_knockbackDecay;

    [HideInInspector]
    public int playerCount;

    public GameObject playerObject;
    GameObject playerSpawn;

    public bool world_gamePaused;
    public float world_gamePauseTransitionSpeed;
    /// <summary>
    /// This has two jobs. Pausing snaps the time scale to 0 once it falls below this value.
    /// Unpausing starts the time scale from this value.
    /// </summary>
    public float world_gamePauseMinGameSpeed;

    /// <summary>
    /// This is a toggle request set by pauseGameSwitch and consumed on the next pauseGameUpdate, so
    /// several requests in one frame toggle only once.
    /// </summary>
    private bool world_gamePausedT;

    [Header("Player Stats")]

    public float default_player_health;
    public float default_player_speed;
    public float default_jumpSpeed;
    public float default_jumpTime;

    public float default_playerCash;

    public WeaponType default_weapon;

    [System.Serializable]
    private class SaveInfo
    {
        public float[] player_health;
        public float[] player_cash;
        public string[] player_weaponSelected;
        public int[] player_weaponInventorySelected;
        public string[] player_weaponInventory;
        public int[] player_ammoInClip;
        public int[] player_ammo;
        public int currentWave;
        public string[] player_costume;

        public int[] weaponUpgrades_damage;
        public int[] weaponUpgrades_reloadSpeed;
        public int[] weaponUpgrades_timeBetweenShots;
        public int[] weaponUpgrades_bulletSpeed;
        public int[] weaponUpgrades_ricochet;
        public int[] weaponUpgrades_slotCount;
    }

    [Header("Controller Input")]
    int[] controllerAssigned;

    [Header("Audio")]
    public AudioSource audio_gameOver;
    /// <summary>
    /// This latch makes the game-over sound play only once, even though the wipe check repeats
    /// every frame.
    /// </summary>
    bool audio_gameOverPlayed;
    public AudioClip[] lib_sound_playerHit;
    public script_soundControl_explosion soundController_explosion;

    //  Network Functions

    [Serializable]
    public class NetworkWeaponFormat
    {
        public string name;
        public int category;
    }

    [Serializable]
    public class NetworkWeaponPurchase
    {
        public string name;
        public int wave_purchased;
        public bool cheated;
    }

    /// <summary>
    /// Purchase records build up here as an unfinished JSON array. store_buyPlayerWeapon appends
    /// each record, adding a leading comma unless the text is still just the opening.
    /// networkSubmitEndOfRound adds the closing "]}" when it sends the data, so after two purchases
    /// the sent text is {"weapons":[{…},{…}]}.
    /// </summary>
    private string network_weaponPurchases_json = "{\"weapons\":[";

    [Serializable]
    public class GameSession
    {
        public string map;
    }
    // End Network Functions

    [Header("HUD")]
    [HideInInspector]
    public GameObject hudCanvas;
    [HideInInspector]
    public GameObject hudGameRunning;
    [HideInInspector]
    public GameObject hudPauseMenu;
    [HideInInspector]
    public GameObject gameOverText;
    [HideInInspector]
    public GameObject hud_flawlessVictoryOverlay;
    /// <summary>
    /// spawnPlayers sizes this to playerCount, so only the first playerCount slots exist.
    /// </summary>
    public bool[] player_readyForWave;

    [HideInInspector]
    public TextMeshProUGUI hud_waveCounter;
    GameObject hud_waveCounterObject;

    GameObject hud_trackedStats;

    [HideInInspector]
    public GameObject hud_store_buttonDisplay;
    GameObject hud_purchaseAmmoDuringWave;

    public Text waveCounter;
    public Text intermissionCounter;

    [Header("Camera")]
    public float camera_cameraShake;
    public float camera_cameraShakeDecay;
    public float camera_maxShake;
    public bool camera_enableScreenShake;
    public bool camera_enableScreenShakeFromGuns;

    [Header("Particle Effects")]
    public GameObject explosionObject;
    public GameObject tinyExplosionObject;

    [Header("Level")]
    public bool intermission;

    [HideInInspector]
    public GameObject[] store_openControls;
    [HideInInspector]
    public GameObject store_controls;
    /// <summary>
    /// Selling refunds price ÷ this value. For example, a weapon priced 300 with a multiplier of 2
    /// refunds 150. A value of 0 would give an infinite float refund.
    /// </summary>
    public float storeWeaponCashBackMultiplier;
    [HideInInspector]
    public bool storeOpened;

    [HideInInspector]
    public GameObject bombObject;
    [HideInInspector]
    public bool bombExists;
    [HideInInspector]
    public Vector3 bombLocation;

    [HideInInspector]
    public GameObject playerHoldingBomb;
    [HideInInspector]
    public bool bombHeld;

    [HideInInspector]
    public bool manualSlowMotion;

    [HideInInspector]
    public float track_totalMoneyEarned;

    /// <summary>
    /// Holds the wave read from the save until LoadCurrentWave applies it 0.1 s after Awake.
    /// </summary>
    [HideInInspector]
    private int loaded_currentWave;

    /// <summary>
    /// This latch ensures the game-over fade and network submission start only on the first frame
    /// of a wipe.
    /// </summary>
    bool tryingToLoadCharacterSelect;

    script_spawnAI spawnAI;

    /// <summary>
    /// Counts cash pickups still to spawn. addMoneyToQueue raises it, and each spawnCash tick
    /// lowers it by one.
    /// </summary>
    int cashQueueBalance;

    //Bosses:

    [SerializeField]
    private GameObject[] boss_uiTriesRemainingOverlay;
    [HideInInspector]
    public bool boss_inBossFight;
    [HideInInspector]
    public int boss_remainingAttempts = 2;

    // Libraries

    [Header("Libraries")]
    public HeroType[] lib_heroes;
    [HideInInspector]
    public WeaponType[] lib_weapons;

    [SerializeField]
    GameObject launchSequence;
    public bool launchSequence_playing;
    public bool launchSequence_playersShowing = true;

    [HideInInspector]
    public bool hidePlayer;

    Image fadeToBlack;
    Color fadeToBlack_color = new Color(0f, 0f, 0f, 1);
    /// <summary>
    /// Holds the overlay alpha from 0 (clear) to 1 (black). It starts at 1, so each scene opens
    /// black and FadeFromBlack clears it at fadeToBlack_speed per second.
    /// </summary>
    float fadeToBlack_value = 1;
    float fadeToBlack_startDelay;
    float fadeToBlack_speed = 0.75f;

    /// <summary>
    /// FadeToBlackComplete loads this scene when the overlay reaches full black.
    /// </summary>
    [HideInInspector]
    public string fadeToBlack_whereTo = "map_hub";

    GameObject globalVolume;

    // SAVE MANAGER
    public SaveManager saveManager;

    // HUB VARIABLES
    public bool hub_inHub;
    /// <summary>
    /// Marks which of the four controller numbers has joined in the hub, so pressing A again does
    /// not add a second player.
    /// </summary>
    private bool[] hub_controllerActive = new bool[4];
    public bool[] hub_heroSelectOpen = new bool[4];
    /// <summary>
    /// Starts all true. spawnPlayer sets a joining slot to false, and the hub hologram shows only
    /// while all four entries are true.
    /// </summary>
    public bool[] hub_closeEnoughToMapSelect = new bool[4] { true, true, true, true };
    public script_hub_heroSelect[] hub_heroSelectMenu = new script_hub_heroSelect[4];
    private CostumeType emptyCostume;
    GameObject hub_mapSelect_hologram;
    [HideInInspector]
    public bool hub_mapSelect_open;

    private int debug_playerLibraryWeaponSelected;

    [Header("Animation")]
    public Sprite[] animationLib_reloading;

    [Header("Audio")]
    public AudioClip[] audio_fleshHit;
    public AudioClip[] audio_rockHit;
    public AudioClip[] audio_woodHit;

    // Log Experience Information
    bool cheated;

    /// <summary>
    /// EndOfRoundExperience adds this pool to each distinct hero in the roster. The E debug key
    /// raises it by 100.
    /// </summary>
    public int leveling_experiencePool;
    script_hud_bossHealthbar boss_healthBarScript;

    [HideInInspector]
    public GameObject reference_store;

    /// <summary>
    /// The order here matters. State.Global and saveManager must exist before hero ranks are
    /// checked. Hub detection decides whether the launch sequence plays. lib_weapons must be loaded
    /// before the default loop reads it. hud_start must fill hud_gameRunning before awake_hub hides
    /// those objects.
    /// </summary>
    private void Awake()
    {
        State.Global = this;
        saveManager = new SaveManager();
        globalVolume = GameObject.Find("Global Volume");
        lib_heroes = Resources.LoadAll<HeroType>("Heroes");
        // Checks saved hero experience against the rank thresholds before any gameplay starts, so
        // rank-up notices queue at scene load.
        UpdateHeroLevelInfo();

        if (SceneManager.GetActiveScene().name == "map_hub")
        {
            hub_inHub = true;
        }

        // GameObject.Find only returns active objects, so "Fade To Black" must be active at Awake
        // or GetComponent fails.
        fadeToBlack = GameObject.Find("Fade To Black").GetComponent<Image>();
        fadeToBlack.color = fadeToBlack_color;

        // With fadeToBlack_startDelay at 0, the first call drives the delay negative and the fade
        // begins at once.
        FadeFromBlack();

        if (!hub_inHub)
        {
            Instantiate(launchSequence, new Vector3(-100, 0, 0), new Quaternion(0, 0, 0, 0));
            launchSequence_playing = true;
        }

        lib_weapons = Resources.LoadAll<WeaponType>("Weapons");

        spawnAI = GameObject.Find("Spawn AI").GetComponent<script_spawnAI>();

        emptyCostume = Resources.Load<CostumeType>("Costumes/0. costume_empty");

        // Player Set Default Stats:
        for (int i = 0; i < 4; i++)
        {
            player_health[i] = default_player_health;
            player_speed[i] = default_player_speed;
            player_jumpSpeed[i] = default_jumpSpeed;
            player_jumpTime[i] = default_jumpTime;
            player_knockback[i] = 0;
            player_knockbackDirection[i] = Vector3.zero;
            player_cash[i] = default_playerCash;
            player_timeBetweenShots[i] = 0;

            player_touchingWeapon[i] = false;

            store_categorySelected[i] = 0;

            for (int j = 0; j < 4; j++)
            {
                player_weaponInventory[i, j] = default_weapon;
                player_ammoInClip[i, j] = player_weaponInventory[i, j].clipSize;
                if (j < 3)
                {
                    player_ammo[i, j] = 0;
                }
            }
            player_weaponInventory[i, 0] = lib_weapons[21];
        }

        playerSpawn = GameObject.Find("Player Spawn");

        hud_start();

        // The hub returns before save loading and spawnPlayers, because hub players spawn one at a
        // time as controllers join.
        if (hub_inHub)
        {
            awake_hub();
            return;
        }

        // A save is restored only when the roster is flagged as loaded and the file exists.
        // Otherwise the defaults above stay.
        if (playerAssignment.gameLoaded)
        {
            if (File.Exists(Application.dataPath + "/lastGame_gameInfo"))
            {
                SaveInfo saveInfo = JsonUtility.FromJson<SaveInfo>(File.ReadAllText(Application.dataPath + "/lastGame_gameInfo"));

                player_health = saveInfo.player_health;
                player_cash = saveInfo.player_cash;
                player_weaponSelected = Array.ConvertAll(saveInfo.player_weaponSelected, n => Resources.Load<WeaponType>("Weapons/" + n));
                player_weaponInventorySelected = saveInfo.player_weaponInventorySelected;
                player_costume = Array.ConvertAll(saveInfo.player_costume, n => Resources.Load<CostumeType>("Costumes/" + n));

                WeaponType[] saveInfo_player_weaponInventory = Array.ConvertAll(saveInfo.player_weaponInventory, n => Resources.Load<WeaponType>("Weapons/" + n));
                int[] saveInfo_player_ammoInClip = saveInfo.player_ammoInClip;
                int[] saveInfo_player_ammo = saveInfo.player_ammo;

                // This reverses the flattening done in sceneManage_exitAndSave. Inventory and clip
                // entries sit at weapon + 4 × player, so player 2 slot 1 reads index 9. Ammo
                // entries sit at ammo + 3 × player, so player 1 pool 2 reads index 5.
                for (int player = 0; player < 4; player++)
                {
                    for (int weapon = 0; weapon < 4; weapon++)
                    {
                        int index = weapon + (4 * player);
                        player_weaponInventory[player, weapon] = saveInfo_player_weaponInventory[index];
                        player_ammoInClip[player, weapon] = saveInfo_player_ammoInClip[index];
                    }

                    for (int ammo = 0; ammo < 3; ammo++)
                    {
                        int index = ammo + (3 * player);
                        player_ammo[player, ammo] = saveInfo_player_ammo[index];
                    }
                }

                // Upgrade entries sit at weapon + 2 × player, so player 3 slot 1 reads index 7 of
                // the eight-entry arrays.
                for (int player = 0; player < 4; player++)
                {
                    for (int weapon = 0; weapon < 2; weapon++)
                    {
                        int index = weapon + (player * 2);
                        player_weaponUpgrades_damage[player, weapon] = saveInfo.weaponUpgrades_damage[index];
                        player_weaponUpgrades_reloadSpeed[player, weapon] = saveInfo.weaponUpgrades_reloadSpeed[index];
                        player_weaponUpgrades_timeBetweenShots[player, weapon] = saveInfo.weaponUpgrades_timeBetweenShots[index];
                        player_weaponUpgrades_bulletSpeed[player, weapon] = saveInfo.weaponUpgrades_bulletSpeed[index];
                        player_weaponUpgrades_ricochet[player, weapon] = saveInfo.weaponUpgrades_ricochet[index];
                        player_weaponUpgrades_slotCount[player, weapon] = saveInfo.weaponUpgrades_slotCount[index];
                    }
                }

                loaded_currentWave = saveInfo.currentWave;
                // The saved wave is not written into spawnAI here. LoadCurrentWave applies it 0.1
                // s later.
                Invoke("LoadCurrentWave", 0.1f);
            }
        }

        spawnPlayers();

        for (int i = 0; i < 4; i++)
        {
            // Hides the four hub hero-select panels in map scenes. Each must exist and be active,
            // or Find returns null and SetActive throws.
            GameObject.Find("Hero Select Player " + (i + 1)).SetActive(false);
        }

        track_damageDealt = new float[4];

        GameObject bakingObject = GameObject.Find("For Baking");
        if (bakingObject != null)
        {
            bakingObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unity runs Start after every Awake. Each HUD object is found while still active and only
    /// then hidden, because Find cannot locate inactive objects.
    /// </summary>
    void Start()
    {
        hudCanvas = GameObject.Find("HUD");
        hudGameRunning = GameObject.Find("Game Running");
        hudPauseMenu = GameObject.Find("Pause Menu");
        gameOverText = GameObject.Find("Game Over");

        //Hub:
        hud_store_buttonDisplay = GameObject.Find("Store Button Mapping");

        hud_flawlessVictoryOverlay = GameObject.Find("Flawless Victory");

        //End Hub

        if (hub_inHub)
        {
            start_hub();
        }
        else
        {
            hud_waveCounterObject = GameObject.Find("Wave Counter");
            hud_waveCounter = hud_waveCounterObject.GetComponent<TextMeshProUGUI>();

            gameOverText.SetActive(false);
            hud_flawlessVictoryOverlay.SetActive(false);
            hudPauseMenu.SetActive(false);

            // Builds the per-category store lists from lib_weapons, which Awake has already
            // loaded.
            sortWeaponsIntoCatagories();

            // Runs every 0.05 s from the start, so queued cash appears at up to 20 pickups per
            // second.
            InvokeRepeating("spawnCash", 0, 0.05f);

            // Network - Submit Start of Game
            GameSession request = new GameSession();
            // Reads the map name from map_name.txt in the data folder. File.ReadAllText throws if
            // that file is absent.
            request.map = File.ReadAllText(Application.dataPath + "/map_name.txt");
            script_apiHandler handler = this.gameObject.GetComponent<script_apiHandler>();
            handler.post_gameStart(JsonUtility.ToJson(request));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The pause toggle is applied before the pause menu is refreshed, so the menu reflects the
        // new state in the same frame.
        Debugging();
        numberSafety();
        pauseGameUpdate();
        hud_updatePauseMenu();

        if (hub_inHub)
        {
            update_hub();
        }
        else
        {
            checkIfAllPlayersDead();
            closeEnoughToStore();

            // spawnDeadPlayers revives everyone who is dead, so after its first call the remaining
            // loop iterations find no dead players.
            if (intermission)
            {
                for (int i = 0; i < playerCount; i++)
                {
                    if (!playerAlive[i])
                    {
                        spawnDeadPlayers();
                    }
                }
            }
        }
    }

    void Debugging()
    {
        // Both keys must register as pressed in the same frame. The cheated flag then travels with
        // every later weapon-purchase record.
        if (Input.GetKeyDown(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Return))
        {
            cheated = true;
            for (int i = 0; i < playerCount; i++) {
                player_cash[i] += 99999;
            }
        }

        // Holding LeftShift makes the number keys spawn 100 copies instead of 1.
        int debugSpawnCount = 1;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            debugSpawnCount = 100;
        }

        // Keys 1 to 5 map to debugSpawnObject entries 0 to 4, so key 5 needs five configured
        // entries.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            debug_spawnObject(debugSpawnObject[0], debugSpawnCount);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            debug_spawnObject(debugSpawnObject[1], debugSpawnCount);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            debug_spawnObject(debugSpawnObject[2], debugSpawnCount);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            debug_spawnObject(debugSpawnObject[3], debugSpawnCount);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            debug_spawnObject(debugSpawnObject[4], debugSpawnCount);
        }
        // R overwrites the persistent save with State.BlankSave. E adds 100 to the experience
        // pool.
        if (Input.GetKeyDown(KeyCode.R))
        {
            ResetGameSave();
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            leveling_experiencePool += 100;
        }
    }

    /// <summary>
    /// Clamps only the clip of each slot's selected weapon to zero or above. It covers all four
    /// slots regardless of playerCount.
    /// </summary>
    void numberSafety()
    {
        for (int i = 0; i < 4; i++)
        {
            if (player_ammoInClip[i, player_weaponInventorySelected[i]] < 0)
            {
                player_ammoInClip[i, player_weaponInventorySelected[i]] = 0;
            }
        }
    }

    /// <summary>
    /// Applies the wave read from the save, after the delay set in Awake.
    /// </summary>
    void LoadCurrentWave()
    {
        spawnAI.currentWave = loaded_currentWave;
        Debug.Log("Setting Wave To " + loaded_currentWave.ToString());
    }

    public void addCameraShake(float amount)
    {
        camera_cameraShake += amount;
    }

    /// <summary>
    /// Negative sentinel values are scaled from camera_maxShake: −1 gives the full value, −2 half
    /// and −3 a third. With a max of 6, −2 sets 3. Any other value is used as given.
    /// </summary>
    public void setCameraShake(float amount)
    {
        if (amount == -1)
        {
            amount = camera_maxShake;
        }
        if (amount == -2)
        {
            amount = camera_maxShake / 2;
        }
        if (amount == -3)
        {
            amount = camera_maxShake / 3;
        }
        camera_cameraShake = amount;
    }


    /// <summary>
    /// Every copy spawns at player 0's position, so at least one player must exist.
    /// </summary>
    void debug_spawnObject(GameObject Object, int Count)
    {
        for (int i = 0; i < Count; i++)
        {
            Vector3 position = player[0].transform.position;
            Instantiate(Object, position, Quaternion.Euler(Vector3.zero));
        }
    }

    /// <summary>
    /// storeID 0 opens the weapon store panel, and any other value opens the weapon-upgrade panel.
    /// Either way the shared store controls show and store music starts.
    /// </summary>
    public void hud_store_open(int id, int storeID)
    {
        if (storeID == 0)
        {
            store_object[id].SetActive(true);
        }
        else
        {
            weaponUpgradeUI_object[id].SetActive(true);
        }
        store_open[id] = true;
        store_controls.SetActive(true);
        FindObjectOfType<script_musicControl>().PlayStoreMusic();
    }
    /// <summary>
    /// Closes both panels for this player, then counts stores still open. Controls hide and music
    /// stops only when none remain. If players 0 and 1 are shopping and 0 leaves, the count is 1
    /// and the music continues.
    /// </summary>
    public void hud_store_close(int id)
    {
        store_object[id].SetActive(false);
        weaponUpgradeUI_object[id].SetActive(false);
        store_open[id] = false;
        store_inputPercent[id] = 0;

        int playersInStore = 0;
        for (int i = 0; i < playerCount; i++)
        {
            if (store_open[i])
            {
                playersInStore++;
            }
        }

        if (playersInStore == 0)
        {
            store_controls.SetActive(false);
            FindObjectOfType<script_musicControl>().StopStoreMusic();
        }
    }

    /// <summary>
    /// Skips panels that were never found. Unlike hud_store_close, it leaves store_controls, the
    /// music and store_inputPercent as they are.
    /// </summary>
    public void hud_store_closeAll()
    {
        for (int i = 0; i < 4; i++)
        {
            if (store_object[i] != null)
            {
                store_object[i].SetActive(false);
            }
            if (weaponUpgradeUI_object[i] != null)
            {
                weaponUpgradeUI_object[i].SetActive(false);
            }
            store_open[i] = false;
        }
    }

    /// <summary>
    /// Deducts the price without checking cash, hands over the weapon, and clears the upgrades of
    /// the slot selected at call time. It then appends a purchase record tagged with the next wave
    /// number, currentWave + 1.
    /// </summary>
    public void store_buyPlayerWeapon(int playerID, WeaponType weaponID)
    {
        player_cash[playerID] -= weaponID.price;
        playerController[playerID].receiveWeapon(weaponID);
        playerController[playerID].audioSource_purchaseWeapon.Play();
        resetPlayerWeaponUpgrades(playerID, player_weaponInventorySelected[playerID]);

        // Add Network Logic
        NetworkWeaponPurchase request = new NetworkWeaponPurchase();
        request.name = weaponID.name;
        request.wave_purchased = spawnAI.currentWave + 1;
        request.cheated = cheated;
        string seperationComma = "";
        if (network_weaponPurchases_json != "{\"weapons\":[")
        {
            seperationComma = ",";
        }
        network_weaponPurchases_json += (seperationComma + (JsonUtility.ToJson(request)));

        // Print Json For Testing:
        Debug.Log(network_weaponPurchases_json);
    }

    /// <summary>
    /// upgradeID 0–4 picks damage, reload speed, time between shots, bullet speed or ricochet. Slot
    /// count is not in this list. With 2 points bought, the cost is 100 + 250 × 2 = 600. The
    /// purchase succeeds only below the point cap and with enough cash; otherwise nothing happens.
    /// </summary>
    public void store_buyPlayerWeaponUpgrade(int playerID, int upgradeID)
    {
        int slot = player_weaponInventorySelected[playerID];
        int[][,] upgrades = { player_weaponUpgrades_damage, player_weaponUpgrades_reloadSpeed, player_weaponUpgrades_timeBetweenShots, player_weaponUpgrades_bulletSpeed, player_weaponUpgrades_ricochet };
        int pointsBought = upgrades[upgradeID][playerID, slot];
        float cost = weaponUpgrades_startingCost + weaponUpgrades_costIncrease * pointsBought;

        if (pointsBought < weaponUpgrades_maxPoints && player_cash[playerID] >= cost)
        {
            player_cash[playerID] -= cost;
            upgrades[upgradeID][playerID, slot]++;
            playerController[playerID].audioSource_purchaseWeapon.Play();
        }
    }

    /// <summary>
    /// Zeroes all six upgrade tracks for one player slot, including slotCount, which cannot be
    /// bought through store_buyPlayerWeaponUpgrade.
    /// </summary>
    private void resetPlayerWeaponUpgrades(int playerID, int slot)
    {
        player_weaponUpgrades_damage[playerID, slot] = 0;
        player_weaponUpgrades_reloadSpeed[playerID, slot] = 0;
        player_weaponUpgrades_timeBetweenShots[playerID, slot] = 0;
        player_weaponUpgrades_bulletSpeed[playerID, slot] = 0;
        player_weaponUpgrades_ricochet[playerID, slot] = 0;
        player_weaponUpgrades_slotCount[playerID, slot] = 0;
    }

    /// <summary>
    /// Refunds price ÷ storeWeaponCashBackMultiplier and hands the player lib_weapons[0]. Upgrade
    /// counters are left unchanged.
    /// </summary>
    public void store_sellPlayerWeapon(int playerID, WeaponType weaponID)
    {
        player_cash[playerID] += weaponID.price / storeWeaponCashBackMultiplier;
        playerController[playerID].receiveWeapon(lib_weapons[0]);
        playerController[playerID].audioSource_sellWeapon.Play();
    }

    /// <summary>
    /// Pads all 4 × 100 entries with lib_weapons[0], then appends each weapon from index 1 onward
    /// to its category in library order. For example, weapons 1–3 in categories 1, 0 and 1 give
    /// list[1,0] = w1, list[0,0] = w2 and list[1,1] = w3, with lengths 1, 1, 0, 0. A category must
    /// be 0–3 and hold at most 100 weapons.
    /// </summary>
    void sortWeaponsIntoCatagories()
    {
        for (int i = 0; i < store_weaponList.GetLength(0); i++)
        {
            for (int j = 0; j < store_weaponList.GetLength(1); j++)
            {
                store_weaponList[i, j] = lib_weapons[0];
            }
        }

        int[] categoryCount = new int[4];

        for (int i = 1; i < lib_weapons.Length; i++)
        {
            int weaponCategory = lib_weapons[i].category;
            store_weaponList[weaponCategory, categoryCount[weaponCategory]] = lib_weapons[i];
            categoryCount[weaponCategory]++;
        }

        for (int i = 0; i < 4; i++)
        {
            store_categoryLength[i] = categoryCount[i];
        }
    }

    /// <summary>
    /// Shows the mid-wave ammo prompt only outside intermission while at least one player reports
    /// being close to the store. Every playerController entry must be non-null.
    /// </summary>
    void closeEnoughToStore()
    {
        bool aPlayerCanPurchase = false;

        foreach (script_playerController player in playerController)
        {
            if (player.store_closeEnough)
            {
                aPlayerCanPurchase = true;
            }
        }

        bool setActive = false;

        if (!intermission & aPlayerCanPurchase)
        {
            setActive = true;
        }
        hud_purchaseAmmoDuringWave.SetActive(setActive);
    }

    /// <summary>
    /// manualSlowMotion stops pauseGameUpdate from easing the time scale back to 1 until
    /// deactivateSlowMotion runs.
    /// </summary>
    public void activateSlowMotion()
    {
        Time.timeScale = 0.05f;
        manualSlowMotion = true;
    }

    public void deactivateSlowMotion()
    {
        Time.timeScale = 1;
        manualSlowMotion = false;
    }

    #region HUD Functions

    public void hud_displayWaveCount(int count)
    {
        hud_waveCounter.text = "Wave: " + count.ToString();
    }
    /// <summary>
    /// The upcoming wave is shown as currentWave + 1.
    /// </summary>
    public void hud_displayIntermissionTime(int timeLeft)
    {
        hud_waveCounter.text = $"Intermission: {timeLeft.ToString()}\nUp Next: {spawnAI.currentWave + 1}";
    }
    /// <summary>
    /// These write to Text fields assigned in the Inspector, not to hud_waveCounter.
    /// </summary>
    public void hud_removeWaveCount()
    {
        waveCounter.text = "";
    }
    public void hud_displayIntermissionCounter(int time)
    {
        intermissionCounter.text = $"Intermission: {time}";
    }
    public void hud_removeIntermissionCounter()
    {
        intermissionCounter.text = "";
    }

    /// <summary>
    /// Finds each per-player HUD element as "&lt;name&gt; 1" to "&lt;name&gt; 4" and then hides it.
    /// Every named object must be active when Awake runs.
    /// </summary>
    void hud_start()
    {
        store_openControls = new GameObject[4];

        store_controls = GameObject.Find("Store Controls");
        store_controls.SetActive(false);

        hud_purchaseAmmoDuringWave = GameObject.Find("Purchase Ammo During Wave");
        hud_purchaseAmmoDuringWave.SetActive(false);

        for (int i = 0; i < 4; i++)
        {
            hud_gameRunning[i] = GameObject.Find("Player " + (i + 1).ToString());
            store_object[i] = GameObject.Find("Store HUD " + (i + 1).ToString());
            store_openControls[i] = GameObject.Find("Store Controls Player " + (i + 1).ToString());
            weaponUpgradeUI_object[i] = GameObject.Find("Weapon Upgrade HUD " + (i + 1).ToString());

            hud_gameRunning[i].SetActive(true);
            store_object[i].SetActive(false);
            store_openControls[i].SetActive(false);
            weaponUpgradeUI_object[i].SetActive(false);
        }

        boss_healthBarScript = GameObject.Find("Boss Healthbar").GetComponent<script_hud_bossHealthbar>();
        boss_healthBarScript.gameObject.SetActive(false);
    }

    public void hud_displayTrackedStats(string information)
    {
    }

    public void hud_resetTrackedStats()
    {
    }

    /// <summary>
    /// Runs every frame, so the running HUD and the pause menu always show the opposite states.
    /// </summary>
    void hud_updatePauseMenu()
    {
        hudGameRunning.SetActive(!world_gamePaused);
        hudPauseMenu.SetActive(world_gamePaused);
    }

    /// <summary>
    /// Invoke uses scaled time, so the 5 s hide timer stalls while the time scale is 0.
    /// </summary>
    public void flawlessVictory()
    {
        Invoke(nameof(closeFlawlessVictory), 5);
        // Display Flawless Victory Overlay:
        hud_flawlessVictoryOverlay.SetActive(true);
    }

    private void closeFlawlessVictory()
    {
        hud_flawlessVictoryOverlay.SetActive(false);
    }

    // Bosses:

    public void hud_displayBossHealthbar(string bossName)
    {
        // Swaps the wave counter for the boss health bar. hud_closeBossHealthbar reverses the
        // swap.
        boss_healthBarScript.gameObject.SetActive(true);
        boss_healthBarScript.SetBossName(bossName);
        hud_waveCounterObject.SetActive(false);
    }

    public void hud_updateBossHealthbarColor(Color color)
    {
        boss_healthBarScript.SetColor(color);
    }

    public void hud_updateBossHealthbar(float health)
    {
        boss_healthBarScript.UpdateBossHealth(health);
    }

    public void hud_closeBossHealthbar()
    {
        boss_healthBarScript.gameObject.SetActive(false);
        Debug.Log("Closing Healthbar");
        hud_waveCounterObject.SetActive(true);
    }

    #endregion HUD Functions

    #region Player Functions
    public void resetPlayerReady()
    {
        for (int i = 0; i < playerCount; i++)
        {
            player_readyForWave[i] = false;
        }
    }

    /// <summary>
    /// A local playerCount shadows the field and is copied into it. The player, controller and
    /// ready arrays are sized to the roster, while playerAlive, hero and costume stay four long.
    /// Every player spawns at the same transform.
    /// </summary>
    void spawnPlayers()
    {
        int playerCount = playerAssignment.playerCount;
        this.playerCount = playerCount;
        player = new GameObject[playerCount];
        playerController = new script_playerController[playerCount];
        controllerAssigned = new int[playerCount];

        player_readyForWave = new bool[playerCount];

        for (int i = 0; i < playerCount; i++)
        {
            controllerAssigned[i] = playerAssignment.playerControllerID[i];
            playerAlive[i] = true;

            GameObject playerInstance = Instantiate(playerObject, playerSpawn.transform.position, playerSpawn.transform.rotation);
            player[i] = playerInstance;
            playerController[i] = playerInstance.GetComponent<script_playerController>();
            playerController[i].usingController = playerAssignment.playerUsingController[i];
            playerController[i].controllerID = controllerAssigned[i];
            playerController[i].playerID = i;

            player_hero[i] = playerAssignment.playerHero[i];
            player_costume[i] = playerAssignment.playerCostume[i];

            if (reference_store != null)
            {
                playerController[i].storeReference = reference_store;
            }
        }
    }

    /// <summary>
    /// Each dead slot gets a new instance at the spawn point with default health, its saved
    /// controller ID and its slot index. Hero and costume are not reassigned here.
    /// </summary>
    public void spawnDeadPlayers()
    {
        int playerCount = playerAssignment.playerCount;
        for (int i = 0; i < playerCount; i++)
        {
            if (!playerAlive[i])
            {
                playerAlive[i] = true;
                player_health[i] = default_player_health;

                GameObject playerInstance = Instantiate(playerObject, playerSpawn.transform.position, playerSpawn.transform.rotation);
                player[i] = playerInstance;
                playerController[i] = playerInstance.GetComponent<script_playerController>();
                playerController[i].usingController = playerAssignment.playerUsingController[i];
                playerController[i].controllerID = controllerAssigned[i];
                playerController[i].playerID = i;

                if (reference_store != null)
                {
                    playerController[i].storeReference = reference_store;
                }
            }
        }
    }

    /// <summary>
    /// Runs every frame. A wipe ends the game only outside intermission. With playerCount at 0, the
    /// dead count of 0 also satisfies the check.
    /// </summary>
    void checkIfAllPlayersDead()
    {
        int deadPlayers = 0;
        for (int i = 0; i < playerCount; i++)
        {
            if (!playerAlive[i])
            {
                deadPlayers++;
            }
        }

        if (deadPlayers == playerCount && !intermission)
        {
            // If the user is in a boss fight and there are remaining attempts:
            if (boss_inBossFight && boss_remainingAttempts > 0) {
                boss_remainingAttempts--;
                spawnAI.WaveRestart(14);
                Debug.Log("From Boss: " + boss_remainingAttempts);
                Instantiate(boss_uiTriesRemainingOverlay[boss_remainingAttempts], Vector3.zero, this.transform.rotation);
                return;
            }

            // Execute normal end of game:

            if (audio_gameOverPlayed == false)
            {
                audio_gameOver.Play();
                audio_gameOverPlayed = true;
            }
            Time.timeScale = 0.25f;
            gameOverText.SetActive(true);
            // The latch makes the faster fade and the end-of-round network post happen once. The
            // time scale and game-over text are still reapplied every frame.
            if (!tryingToLoadCharacterSelect)
            {
                fadeToBlack_speed *= 1.5f;
                FadeToBlack();
                tryingToLoadCharacterSelect = true;
                networkSubmitEndOfRound();
            }
            tryingToLoadCharacterSelect = true;
        }

    }
    #endregion Player Functions

    #region Statistics

    public void soundControl_playExplosion_mid()
    {
        soundController_explosion.playExplosionMid();
    }

    public void soundControl_playExplosion_tiny()
    {
        soundController_explosion.playExplosionTiny();
    }

    #endregion End of Statistics

    #region Miscellaneous Functions

    /// <summary>
    /// This only queues the toggle. pauseGameUpdate applies it on the next Update.
    /// </summary>
    public void pauseGameSwitch()
    {
        world_gamePausedT = true;
    }

    /// <summary>
    /// Time.deltaTime is scaled by Time.timeScale, so at a scale of 0 no easing could ever happen.
    /// Unpausing therefore jumps to world_gamePauseMinGameSpeed first. For example, with speed 2, a
    /// scale of 0.5 and an unscaled 1/60 s frame, deltaTime is about 0.0083 and the scale rises to
    /// about 0.517.
    /// </summary>
    void pauseGameUpdate()
    {
        if (world_gamePausedT)
        {
            world_gamePaused = !world_gamePaused;
            world_gamePausedT = false;
            if (!world_gamePaused)
            {
                Time.timeScale = world_gamePauseMinGameSpeed;
            }
            if (world_gamePaused)
            {
                // Pausing closes every store panel.
                hud_store_closeAll();
            }
        }

        float timeScale = Time.timeScale;

        if (world_gamePaused && timeScale > 0)
        {
            Time.timeScale -= world_gamePauseTransitionSpeed * Time.deltaTime;
            if (Time.timeScale < world_gamePauseMinGameSpeed)
            {
                Time.timeScale = 0;
            }
        }
        else if (!world_gamePaused && timeScale < 1 && !manualSlowMotion)
        {
            Time.timeScale += world_gamePauseTransitionSpeed * Time.deltaTime;
            if (Time.timeScale > 1)
            {
                Time.timeScale = 1;
            }
        }
    }

    /// <summary>
    /// Clears every holder flag before setting one, so at most one of the first playerCount slots
    /// is marked as holding the bomb.
    /// </summary>
    public void playerPickedUpBomb(int playerID)
    {
        bombHeld = true;
        playerHoldingBomb = player[playerID];

        for (int i = 0; i < playerCount; i++)
        {
            player_holdingBomb[i] = false;
        }
        player_holdingBomb[playerID] = true;
    }

    public void playerDroppedBomb()
    {
        bombHeld = false;

        for (int i = 0; i < playerCount; i++)
        {
            player_holdingBomb[i] = false;
        }
    }

    /// <summary>
    /// Spawns one pickup per tick at a randomly chosen player. The integer Random.Range excludes
    /// its maximum, so it picks 0 to Length − 1.
    /// </summary>
    void spawnCash()
    {
        if (cashQueueBalance > 0)
        {
            cashQueueBalance--;
            int playerID = UnityEngine.Random.Range(0, player.Length);
            Vector3 position = player[playerID].transform.position;
            Instantiate(cashObject, position, transform.rotation);
        }
    }

    /// <summary>
    /// Queuing 10 pickups spawns them over about 0.5 s at the 0.05 s tick.
    /// </summary>
    public void addMoneyToQueue(int count)
    {
        cashQueueBalance += count;
    }

    /// <summary>
    /// Each player receives the full Amount rather than a share. The total earned grows by Amount
    /// once per call, so 50 with three players adds 150 to cash but 50 to the total.
    /// </summary>
    public void giveMoneyToAll(float Amount)
    {
        for (int i = 0; i < playerCount; i++)
        {
            player_cash[i] += Amount;
        }
        track_totalMoneyEarned += Amount;
    }

    /// <summary>
    /// Unlike giveMoneyToAll, this does not add to track_totalMoneyEarned.
    /// </summary>
    public void giveMoneyToPlayer(float Amount, int playerID)
    {
        player_cash[playerID] += Amount;
    }

    /// <summary>
    /// Loads build index 1 directly, without the fade. Experience is awarded here because
    /// FadeToBlackComplete is skipped on this path.
    /// </summary>
    public void sceneManage_goToCharacterSelect()
    {
        networkSubmitEndOfRound();
        Time.timeScale = 1;
        EndOfRoundExperience();
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Flattens inventory and clips at n + 4p, ammo at m + 3p and upgrades at n + 2p, which are the
    /// same formulas Awake uses to restore them. Null weapons or costumes are stored as null names.
    /// </summary>
    public void sceneManage_exitAndSave()
    {
        Time.timeScale = 1;
        // Save

        WeaponType[] weapons = new WeaponType[16];
        int[] weaponAmmoInClip = new int[16];
        int[] weaponAmmoInInventory = new int[12];

        for (int p = 0; p < 4; p++)
        {
            for (int n = 0; n < 4; n++)
            {
                //Loop Through weapons and ammo in clip and save to variables for Json export
                int playerWeaponIndex = n + (4 * p);
                weapons[playerWeaponIndex] = player_weaponInventory[p, n];
                weaponAmmoInClip[playerWeaponIndex] = player_ammoInClip[p, n];
            }
            for (int m = 0; m < 3; m++)
            {
                //Loop Through ammo inventory and save to variables for Json export
                int weaponAmmoIndex = m + (3 * p);
                weaponAmmoInInventory[weaponAmmoIndex] = player_ammo[p, m];
            }
        }

        int[] upgrade_damage = new int[8];
        int[] upgrade_reloadSpeed = new int[8];
        int[] upgrade_timeBetweenShots = new int[8];
        int[] upgrade_bulletSpeed = new int[8];
        int[] upgrade_ricochet = new int[8];
        int[] upgrade_slotCount = new int[8];

        for (int p = 0; p < 4; p++)
        {
            for (int n = 0; n < 2; n++)
            {
                int playerWeaponIndex = n + (p * 2);
                upgrade_damage[playerWeaponIndex] = player_weaponUpgrades_damage[p, n];
                upgrade_reloadSpeed[playerWeaponIndex] = player_weaponUpgrades_reloadSpeed[p, n];
                upgrade_timeBetweenShots[playerWeaponIndex] = player_weaponUpgrades_timeBetweenShots[p, n];
                upgrade_bulletSpeed[playerWeaponIndex] = player_weaponUpgrades_bulletSpeed[p, n];
                upgrade_ricochet[playerWeaponIndex] = player_weaponUpgrades_ricochet[p, n];
                upgrade_slotCount[playerWeaponIndex] = player_weaponUpgrades_slotCount[p, n];
            }
        }

        SaveInfo save = new SaveInfo();
        save.player_health = player_health;
        save.player_cash = player_cash;
        save.player_weaponInventory = Array.ConvertAll(weapons, w => w == null ? null : w.name);
        save.player_ammoInClip = weaponAmmoInClip;
        save.player_ammo = weaponAmmoInInventory;
        save.player_weaponSelected = Array.ConvertAll(player_weaponSelected, w => w == null ? null : w.name);
        save.player_weaponInventorySelected = player_weaponInventorySelected;
        save.player_costume = Array.ConvertAll(player_costume, c => c == null ? null : c.name);
        save.weaponUpgrades_damage = upgrade_damage;
        save.weaponUpgrades_reloadSpeed = upgrade_reloadSpeed;
        save.weaponUpgrades_timeBetweenShots = upgrade_timeBetweenShots;
        save.weaponUpgrades_bulletSpeed = upgrade_bulletSpeed;
        save.weaponUpgrades_ricochet = upgrade_ricochet;
        save.weaponUpgrades_slotCount = upgrade_slotCount;

        save.currentWave = spawnAI.currentWave;

        // During a running wave the saved wave is one lower, so a game saved in wave 7 stores 6.
        if (spawnAI.state == "WaveRun")
        {
            save.currentWave -= 1;
        }

        string json = JsonUtility.ToJson(save);
        File.WriteAllText(Application.dataPath + "/lastGame_gameInfo", json);

        // FadeToBlack ends by loading fadeToBlack_whereTo.
        FadeToBlack();
    }

    /// <summary>
    /// Sends the purchase list with the closing brackets added to a copy, so the stored text stays
    /// open. It then sends the session ID read from session_id.txt, and ReadAllText throws if that
    /// file is absent.
    /// </summary>
    void networkSubmitEndOfRound()
    {
        Debug.Log("Beginning post end of match requests.");
        script_apiHandler handler = this.gameObject.GetComponent<script_apiHandler>();

        // Submit Weapon Purchases
        handler.post_weaponPurchases(network_weaponPurchases_json + "]}");

        // Submit End Game Data Update
        string sessionID = File.ReadAllText(Application.dataPath + "/session_id.txt");
        handler.post_gameEnd(sessionID);
    }

    void postAllWeapons()
    {
    }

    /// <summary>
    /// globalVolume is found by name in Awake.
    /// </summary>
    public void ActivatePostProcessing(bool on)
    {
        globalVolume.SetActive(on);
    }

    #endregion Miscellaneous Functions

    #region Hub Functions

    /// <summary>
    /// Applies reference_store to every controller in the current array. Each entry and
    /// reference_store must be non-null.
    /// </summary>
    public void SetStoreReferenceForAllPlayers()
    {
        foreach (script_playerController player in playerController)
        {
            player.storeReference = reference_store;
            Debug.Log("Setting store reference to " + reference_store.name);
        }
    }

    /// <summary>
    /// Removes the wave spawner component and gives every slot lib_weapons[0], a hidden HUD and
    /// zero cash. It then clears the roster so joins start from slot 0 with the first hero and an
    /// empty costume.
    /// </summary>
    private void awake_hub()
    {
        Destroy(spawnAI);

        for (int i = 0; i < 4; i++)
        {
            player_weaponInventory[i, 0] = lib_weapons[0];
            hud_gameRunning[i].SetActive(false);
            player_cash[i] = 0;
        }

        for (int i = 0; i < 4; i++)
        {
            hub_heroSelectMenu[i] = GameObject.Find("Hero Select Player " + (i + 1)).GetComponent<script_hub_heroSelect>();
        }

        playerAssignment.playerCount = 0;
        playerCount = 0;

        for (int i = 0; i < 4; i++)
        {
            playerAssignment.playerControllerID[i] = 0;
            playerAssignment.playerUsingController[i] = false;
            playerAssignment.playerHero[i] = lib_heroes[0];
            playerAssignment.playerCostume[i] = emptyCostume;
        }

        hub_mapSelect_hologram = GameObject.Find("Hologram");
    }

    /// <summary>
    /// Empty arrays let spawnPlayer grow the roster from zero as controllers join.
    /// </summary>
    private void start_hub()
    {
        player = new GameObject[0];
        playerController = new script_playerController[0];

        GameObject.Find("Wave Counter Background").SetActive(false);
        hud_flawlessVictoryOverlay.SetActive(false);
        gameOverText.SetActive(false);
    }

    /// <summary>
    /// Buttons "A 1" to "A 4" are controller numbers. The joining slot is the roster count before
    /// the increment, so if controller 3 presses first it takes slot 0 with controllerID 3.
    /// Random.Range(0, 0) returns 0, so the first hero is always assigned.
    /// </summary>
    private void update_hub()
    {
        for (int i = 1; i <= 4; i++)
        {
            if (Input.GetButtonDown("A " + i))
            {
                int currentPlayer = playerAssignment.playerCount;
                if (hub_controllerActive[i - 1] == false)
                {
                    hub_controllerActive[i - 1] = true;
                    playerAssignment.playerCount++;
                    playerAssignment.playerUsingController[currentPlayer] = true;
                    playerAssignment.playerControllerID[currentPlayer] = i;
                    playerAssignment.playerHero[currentPlayer] = lib_heroes[UnityEngine.Random.Range(0, 0)];
                    spawnPlayer(currentPlayer);
                }
            }
        }

        for (int pID = 0; pID < 4; pID++)
        {
            hub_heroSelectMenu[pID].gameObject.SetActive(hub_heroSelectOpen[pID]);
        }

        // Any slot flagged not close hides the hologram and ends the update. Unjoined slots stay
        // true, so only joined players can block it.
        for (int pID = 0; pID < 4; pID++)
        {
            if (!hub_closeEnoughToMapSelect[pID])
            {
                hub_mapSelect_hologram.SetActive(false);
                return;
            }
        }

        hub_mapSelect_hologram.SetActive(true);
    }

    /// <summary>
    /// Copies the current arrays into ones a single entry longer and appends the new instance. Its
    /// playerID is playerCount − 1, which equals id because update_hub has just incremented the
    /// count.
    /// </summary>
    private void spawnPlayer(int id)
    {
        GameObject[] loadedPlayer = new GameObject[player.Length + 1];
        script_playerController[] loadedPlayerController = new script_playerController[player.Length + 1];

        for (int i = 0; i < player.Length; i++)
        {
            loadedPlayer[i] = player[i];
            loadedPlayerController[i] = playerController[i];
        }

        GameObject playerInstance = Instantiate(playerObject, playerSpawn.transform.position, playerSpawn.transform.rotation);
        playerInstance.GetComponent<script_playerController>().usingController = playerAssignment.playerUsingController[id];
        playerInstance.GetComponent<script_playerController>().controllerID = playerAssignment.playerControllerID[id];
        playerInstance.GetComponent<script_playerController>().playerID = (playerAssignment.playerCount - 1);

        loadedPlayer[loadedPlayer.Length - 1] = playerInstance;
        loadedPlayerController[loadedPlayerController.Length - 1] = playerInstance.GetComponent<script_playerController>();
        player = loadedPlayer;
        playerController = loadedPlayerController;
        player_hero[id] = playerAssignment.playerHero[id];
        player_costume[id] = playerAssignment.playerCostume[id];

        playerAlive[id] = true;

        hub_closeEnoughToMapSelect[id] = false;

        playerCount++;

        // Resets the camera found by name "Camera" after each join.
        GameObject.Find("Camera").GetComponent<script_camera>().Reset();
    }

    #endregion Hub Functions

    #region Fade To Black
    /// <summary>
    /// Reschedules itself one frame later until the alpha reaches 1, cancelling any pending fades
    /// first so the two directions never run together. At a speed of 0.75 a full fade takes about
    /// 1.33 s; the game-over path raises the speed to 1.125, about 0.89 s. Each step unpauses the
    /// game and restores a time scale of 1.
    /// </summary>
    public void FadeToBlack()
    {
        CancelInvoke("FadeToBlack");
        CancelInvoke("FadeFromBlack");
        fadeToBlack_value += Time.deltaTime * fadeToBlack_speed;
        if (fadeToBlack_value < 1)
        {
            Invoke("FadeToBlack", (Time.deltaTime));
        }
        else
        {
            fadeToBlack_value = 1;
            FadeToBlackComplete();
        }
        fadeToBlack_color.a = fadeToBlack_value;
        fadeToBlack.color = fadeToBlack_color;

        world_gamePaused = false;
        Time.timeScale = 1;
    }

    /// <summary>
    /// Experience is awarded before the scene load, because leveling_experiencePool lives on this
    /// object.
    /// </summary>
    void FadeToBlackComplete()
    {
        Time.timeScale = 1;
        EndOfRoundExperience();
        SceneManager.LoadScene(fadeToBlack_whereTo);
    }

    /// <summary>
    /// Waits out fadeToBlack_startDelay, then lowers the alpha each frame until it reaches 0. At
    /// 0.75 per second, clearing from full black takes about 1.33 s.
    /// </summary>
    void FadeFromBlack()
    {
        fadeToBlack_startDelay -= Time.deltaTime;
        if (fadeToBlack_startDelay > 0)
        {
            Invoke("FadeFromBlack", (Time.deltaTime));
            return;
        }

        fadeToBlack_value -= Time.deltaTime * fadeToBlack_speed;
        if (fadeToBlack_value > 0)
        {
            Invoke("FadeFromBlack", (Time.deltaTime));
        }
        else
        {
            fadeToBlack_value = 0;
        }
        fadeToBlack_color.a = fadeToBlack_value;
        fadeToBlack.color = fadeToBlack_color;
    }

    /// <summary>
    /// For each hero, checks every rank from its current rank up to 4 against
    /// State.LevelUpRequirements and ranks up once for each threshold met. A hero can therefore
    /// gain several ranks in one pass but gets only one notice.
    /// </summary>
    void UpdateHeroLevelInfo()
    {
        GameSave save = saveManager.CurrentSave();

        foreach (HeroType character in Resources.LoadAll<HeroType>("Heroes"))
        {
            int heroID = character.heroID;
            int currentHeroRank = save.heroRank[heroID];
            bool rankedUp = false;
            for (int i = currentHeroRank; i < 5; i++)
            {
                if (save.heroExperience[heroID] >= State.LevelUpRequirements[i])
                {
                    saveManager.RankUpHero(character);
                    rankedUp = true;
                }
            }
            if (rankedUp)
            {
                NotificationController.AddNotice($"<color=green>{character.name}</color> ranked up!", "New costume unlocked!");
            }
        }
    }

    /// <summary>
    /// Each distinct hero in the roster gets the pool once, so two players on the same hero earn it
    /// a single share. The pool is not cleared here, so a second call adds it again.
    /// </summary>
    void EndOfRoundExperience()
    {
        GameSave save = saveManager.CurrentSave();
        List<int> heroAlreadyAwarded = new List<int>();


        for (int i = 0; i < playerAssignment.playerCount; i++)
        {
            int heroId = playerAssignment.playerHero[i].heroID;
            if (!heroAlreadyAwarded.Contains(heroId))
            {
                heroAlreadyAwarded.Add(heroId);
                save.heroExperience[heroId] += leveling_experiencePool;
            }
        }

        saveManager.SaveGame(save);
    }

    /// <summary>
    /// Replaces the persistent save with State.BlankSave, wiping hero ranks and experience.
    /// </summary>
    void ResetGameSave()
    {
        saveManager.SaveGame(State.BlankSave);
    }

    #endregion Fade To Black

    /// <summary>
    /// Looks the hero up by position in lib_heroes, not by matching heroID.
    /// </summary>
    public HeroType GetHeroTypeFromID(int id){
        return lib_heroes[id];
    }
}
