/*
 * Drives one player avatar each frame: it reads keyboard and mouse or a numbered gamepad and turns
 * that into aiming, movement, dashing, shooting and reloading. It also handles store, hub-menu,
 * bomb and intermission interactions and updates visuals and sounds. Nearly all gameplay state
 * sits in Globals as arrays indexed by playerID, so this component mostly reads and writes its own
 * slots there. Update checks visibility first, then runs cooldowns, input, knockback decay,
 * facing, the reload sprite and the death check, and then the hub or in-game interactions. Control
 * flags set by updatePlayerInput are read later in the same frame, and edge-detection latches
 * persist across frames.
 */
using UnityEngine;
using TMPro;

public class script_playerController : MonoBehaviour
{
    Globals global;
    bool breakSoundSwitch;
    float controllerBreakTime = 10f;
    float gameBreakTime = 15f;
    [SerializeField] AudioClip breakSound;

    // CHARACTER TEST CODE
    [HideInInspector] public Camera camera;
    /// <summary>
    /// playerID indexes every per-player array in Globals. controllerID only picks the input names,
    /// which are built as the action name, a space and the ID, so controllerID 2 reads buttons such
    /// as "A 2".
    /// </summary>
    [HideInInspector] public int playerID;
    [HideInInspector] public int controllerID;

    // SPRITE STUFF
    public GameObject playerObject;
    public GameObject playerWeapon;
    public GameObject playerSprite;
    public Animator playerAnimator;
    public SpriteRenderer playerReloadingSprite;
    public SpriteRenderer playerWeaponRenderer;
    public GameObject playerReadyObject;
    public GameObject playerMarkerObject;
    SpriteRenderer playerSpriteRenderer;

    // 2 COSCTUMES AND 2 COSTUME COLORS (
    [SerializeField] SpriteRenderer playerCostumeSpriteRenderer;
    Color playerCostume_hidden = new Color(1f, 1f, 1f, 0f);
    Color playerCostume_show = new Color(1f, 1f, 1f, 1f);

    // END

    Material playerMarkerMaterial;

    public GameObject weaponDropPrefab;

    // AUDIO
    AudioSource[] audioSource_shoot = new AudioSource[4];
    AudioSource audioSource_reload;
    AudioSource audioSource_dryShot;
    AudioSource audioSource_outOfAmmo;
    AudioSource audioSource_purchaseAmmo;
    AudioSource audioSource_switchWeapon;
    /// <summary>
    /// Index of the shoot channel last taken over when all four were busy. PlayShootSound forces
    /// the channel after it, so starting from the default 0 the first forced channel is 1, then 2,
    /// 3, 0 and so on.
    /// </summary>
    int audio_lastForcedChannel;

    // CONTROLLER STUFF
    [HideInInspector] public bool usingController;

    /// <summary>
    /// Y component of the last target rotation quaternion, written by both aim methods.
    /// updatePlayerFacingDirection compares it against -0.6 and 0.6 to choose the back or front
    /// sprite.
    /// </summary>
    public float directionLooking;

    // CONTROL VARIABLES
    // Face / ABXY / START
    bool control_a;
    bool control_b;
    bool control_x;
    bool control_y;
    /// <summary>
    /// On controllers the *Held flags come from GetButton and stay true every frame the button is
    /// down, while control_a to control_y come from GetButtonDown and are true only on the press
    /// frame. The store's hold-to-buy and hold-to-sell logic depends on this difference.
    /// </summary>
    bool control_aHeld;
    bool control_bHeld;
    bool control_xHeld;
    bool control_yHeld;
    bool control_up;
    bool control_down;
    bool control_left;
    bool control_right;
    bool control_dUp;
    bool control_dDown;
    bool control_dLeft;
    bool control_dRight;
    bool control_start;
    bool control_rTriggerPulled;
    bool control_rTriggerHeld;
    bool control_rightStickIn;
    bool control_leftStickIn;
    bool control_dpad_down;
    bool control_dpad_up;
    bool control_dpad_left;
    bool control_dpad_right;
    bool control_dpad_downT;
    bool control_dpad_upT;
    bool control_dpad_leftT;
    bool control_dpad_rightT;
    bool control_dpad_down_pressed;
    bool control_dpad_up_pressed;
    bool control_dpad_left_pressed;
    bool control_dpad_right_pressed;
    bool control_rb;
    bool control_lb;
    bool control_rbHeld;
    bool control_lbHeld;

    // STORE DIRECTION
    Vector3 aimingDirection;
    Vector3 walkingDirection;

    // STORE CONTROL VARIABLES (BOOLS)
    bool store_upT;
    /// <summary>
    /// These four latches, with store_upT, stay true while a stick or dpad direction is pushed, so
    /// menu cursors move one step per push rather than every frame. Hero select, map select and
    /// both store menus share the same four latches.
    /// </summary>
    bool store_downT;
    bool store_rightT;
    bool store_leftT;
    /// <summary>
    /// store_aLock is set when a store opens with A and after each completed purchase, and
    /// store_xLock likewise with X. Each is cleared only once its button is released, so one long
    /// hold completes at most one transaction.
    /// </summary>
    bool store_aLock;
    bool store_xLock;
    float store_dpadTimerMax = 0.33f;
    float store_dpadTimer;
    float store_dpadTimeHeld;

    // RELOADING
    bool reloading;
    /// <summary>
    /// Rounds the pending reload will place in the clip. ReloadTriggered fixes the value when the
    /// reload starts, Reload consumes it, and ReloadCanceled zeroes it.
    /// </summary>
    int reload_bulletCount;

    // WEAPON ANIMATION VARIABLES
    bool animation_shooting;
    /// <summary>
    /// Current index into the weapon's matFrames and the time left on that frame. Each frame lasts
    /// animation_shooting_speedMax, 0.03 s, so a five-frame animation takes about 0.15 s.
    /// </summary>
    int animation_shooting_frame;
    float animation_shooting_speedMax = 0.03f;
    float animation_shooting_time;

    public GameObject bulletSpawnPoint;

    public float waitTime;
    /// <summary>
    /// hitTime is public and is counted down in countdowns. While it is above zero the hero shows
    /// its hit material, and dancing is cancelled.
    /// </summary>
    public float hitTime;

    [HideInInspector] public GameObject storeReference;
    GameObject lastMinuteAmmo;
    GameObject healthyU;
    AudioSource audioSource_changeSlot;
    AudioSource audioSource_changeCategory;
    [HideInInspector] public AudioSource audioSource_purchaseWeapon;
    [HideInInspector] public AudioSource audioSource_sellWeapon;

    /// <summary>
    /// storeInteraction sets this each frame from the distance to storeReference. updatePlayerInput
    /// runs earlier in Update, so its ammo, health and store-opening checks see the value from the
    /// previous frame.
    /// </summary>
    [HideInInspector] public bool store_closeEnough;

    public GameObject bloodSplatter;

    [SerializeField] GameObject laserSightObject;

    // LINE OF SIGHT
    bool aimBlocked;

    // DASHING VARIABLES
    [Header("Dashing")]
    public float dash_knockback;
    public float dash_timeBetweenDash;
    /// <summary>
    /// Seconds until the next dash is allowed. Start sets it to dash_timeBetweenDash, so the first
    /// dash is also delayed by that interval after spawning.
    /// </summary>
    float dash_cooldownTime = 0f;

    // DANCING
    bool dancing;
    /// <summary>
    /// The dance animation advances one material every 0.1 s and wraps back to frame 0.
    /// </summary>
    float danceFrameTimeMax = 0.1f;
    int danceFrame;
    float danceFrameTime;

    // TESTING
    [Header("Debug")]
    public GameObject debug_spawnObject;

    /// <summary>
    /// Finds scene objects by exact name ("Camera", "Globals") and maps AudioSources by component
    /// order. The GameObject therefore needs at least thirteen AudioSources: four shoot channels,
    /// then reload, dry shot, change slot, change category, purchase weapon, purchase ammo, out of
    /// ammo, switch weapon and sell weapon. Fewer throws an index exception here.
    /// </summary>
    void Awake()
    {
        camera = GameObject.Find("Camera").GetComponent<Camera>();
        global = GameObject.Find("Globals").GetComponent<Globals>();
        AudioSource[] audio = GetComponents<AudioSource>();

        audioSource_shoot[0] = audio[0];
        audioSource_shoot[1] = audio[1];
        audioSource_shoot[2] = audio[2];
        audioSource_shoot[3] = audio[3];
        audioSource_reload = audio[4];
        audioSource_dryShot = audio[5];
        audioSource_changeSlot = audio[6];
        audioSource_changeCategory = audio[7];
        audioSource_purchaseWeapon = audio[8];
        audioSource_purchaseAmmo = audio[9];
        audioSource_outOfAmmo = audio[10];
        audioSource_switchWeapon = audio[11];
        audioSource_sellWeapon = audio[12];

        playerSpriteRenderer = playerSprite.GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Runs after every Awake, so global is already set. It loads the selected inventory slot into
    /// player_weaponSelected before Update first reads it.
    /// </summary>
    void Start()
    {
        updatePlayerWeapon();

        // SETUP LASER SIGHT
        Color col = global.player_hero[playerID].color;
        // Multiplying every channel, alpha included, by 80 gives HDR emission values well above 1.
        // Renderer.material returns a per-renderer instance, so the colour change stays on this
        // player's laser.
        col *= 80f;
        Renderer rend = laserSightObject.GetComponent<Renderer>();
        Material m = rend.material;
        m.SetColor("_EmissionColor", col);
        laserSightObject.GetComponent<Renderer>().material = m;

        dash_cooldownTime = dash_timeBetweenDash;

        // Hub objects and the map-select controller are looked up once here. hub_interaction uses
        // them without null checks, so they must exist in the hub scene.
        if (global.hub_inHub)
        {
            hub_start();
        }
    }

    void Update()
    {
        // The non-short-circuit | evaluates both flags. While players are not shown, or are
        // hidden, every visual part is switched off and the method returns, so cooldowns, input,
        // reload completion, knockback decay and the death check all pause as well.
        if (!global.launchSequence_playersShowing | global.hidePlayer)
        {
            playerSpriteRenderer.enabled = false;
            playerCostumeSpriteRenderer.enabled = false;
            playerWeapon.SetActive(false);
            playerReloadingSprite.enabled = false;
            playerMarkerObject.SetActive(false);
            laserSightObject.SetActive(false);
            return;
        }
        else
        {
            // Visuals are re-enabled every visible frame. Later steps such as updatePlayerInput
            // and updateVisualSprites may switch the laser, marker or reload sprite off again in
            // the same frame, and only the final state is rendered.
            playerSpriteRenderer.enabled = true;
            playerCostumeSpriteRenderer.enabled = true;
            playerWeapon.SetActive(true);
            playerReloadingSprite.enabled = true;
            playerMarkerObject.SetActive(true);
            laserSightObject.SetActive(true);

            // DEBUG
            debug();

            // COOLDOWNS
            countdowns();

            // CONTROL INPUTS
            updatePlayerInput();
            // Runs after updatePlayerInput, whose movement step comes before shooting and dashing.
            // Knockback added this frame is therefore decayed once before the next frame's
            // movement applies it.
            decayKnockback();

            // FACING DIRECTION AND SKINS
            if (!global.world_gamePaused)
            {
                // Skipped while paused, so hit flashes, dance frames and facing sprites freeze in
                // place until the game resumes.
                updatePlayerFacingDirection();
            }

            updateVisualSprites();

            // On death, Destroy takes effect only at the end of the frame, so the rest of this
            // Update still runs for the dying player.
            deathCheck();

            // ONLY FOR THE GAME
            if (!global.hub_inHub)
            {
                // IF GAME OVER
                if (global.intermission)
                {
                    playerReady();
                }
                else
                {
                    playerReadyObject.SetActive(false);
                }

                // IF GAME IS OVER SHOW READY STATES AND SKIP
                if (global.intermission)
                {
                    // In intermission the ready marker is refreshed and skipIntermission checks
                    // for the Back button or the controller-0 case.
                    skipIntermission();
                }

                // BOMB INTERACTION
                if (global.bombExists)
                {
                    bombInteraction();
                }

                // IF THERE IS A STORE
                if (global.reference_store != null)
                {
                    // storeInteraction measures the distance to storeReference, a public field
                    // this class never assigns, so it must be set before reference_store becomes
                    // non-null.
                    storeInteraction();
                }
            }
            else
            {
                hub_interaction();
            }
        }


        // If weapon that isnt fist - update weapon animations
        if (global.player_weaponSelected[playerID] != global.lib_weapons[0])
        {
            // Compared by reference with lib_weapons[0]. For that weapon updatePlayerWeapon hides
            // the sprite and no frame animation runs. Otherwise a shot sets animation_shooting,
            // and while idle the first matFrames material is shown.
            if (animation_shooting == true)
            {
                updateWeaponSprite();
            }
            else
            {
                playerWeaponRenderer.material = global.player_weaponSelected[playerID].matFrames[0];
            }
        }

    }

    /// <summary>
    /// Hides the ready marker for the whole hub and caches the character-select object, the
    /// map-select object and the map-select controller that hub_interaction reads every frame.
    /// </summary>
    void hub_start()
    {
        playerReadyObject.SetActive(false);
        hub_characterSelect = GameObject.Find("Character Select");
        hub_mapSelect = GameObject.Find("Map Select");
        mapSelectController = FindObjectOfType<script_mapSelect>();
    }

    GameObject hub_characterSelect;
    GameObject hub_mapSelect;
    script_mapSelect mapSelectController;

    /// <summary>
    /// Handles one player in the hub: it opens this player's hero menu near the character-select
    /// object, opens the shared map menu when all four proximity flags are set, and navigates
    /// whichever menu is open. Menu navigation only reacts when usingController is true.
    /// </summary>
    void hub_interaction()
    {
        // CHARACTER SELECT
        if (control_a && Vector3.Distance(transform.position, hub_characterSelect.transform.position) < 1f && !global.hub_heroSelectOpen[playerID])
        {
            // The return stops the same A press from reaching the hero-select block below, which
            // would otherwise call Select on the menu that was just opened.
            global.hub_heroSelectOpen[playerID] = true;
            global.hub_heroSelectMenu[playerID].UpdateSelection();
            return;
        }

        // MAP SELECTION
        if (Vector3.Distance(transform.position, hub_mapSelect.transform.position) <= 3.5f)
        {
            // Each player writes only its own flag, and the count below reads all four entries as
            // last written by each player's Update. The map menu therefore opens only when four
            // players each stand within 3.5 units.
            global.hub_closeEnoughToMapSelect[playerID] = true;
        }
        else
        {
            global.hub_closeEnoughToMapSelect[playerID] = false;
        }

        int closeEnoughCount = 0;
        for (int i = 0; i < 4; i++)
        {
            if (global.hub_closeEnoughToMapSelect[i] == true)
            {
                closeEnoughCount++;
            }
        }

        if (closeEnoughCount == 4)
        {
            // The return keeps the opening A press from reaching SelectMap in the map-select block
            // further down in the same call.
            if (control_a && !global.hub_mapSelect_open)
            {
                mapSelectController.Open();
                return;
            }
        }




        // HERO SELECT
        if (global.hub_heroSelectOpen[playerID] && usingController)
        {
            // The selection_c* flags are true only on the frame a direction first becomes active.
            // Latches are cleared for directions no longer pushed, then set for new pushes.
            // Holding up for 30 frames yields selection_cUp on the first frame only.
            bool selection_cUp = false;
            bool selection_cDown = false;
            bool selection_cLeft = false;
            bool selection_cRight = false;

            // STORE CYCLE CYCLE
            if (!control_up && !control_dUp)
            {
                store_upT = false;
            }

            if (!control_down && !control_dDown)
            {
                store_downT = false;
            }

            if (!control_left && !control_dLeft)
            {
                store_leftT = false;
            }

            if (!control_right && !control_dRight)
            {
                store_rightT = false;
            }

            if (control_up || control_dUp)
            {
                if (store_upT == false)
                {
                    selection_cUp = true;
                    store_upT = true;
                }
            }

            if ((control_down || control_dDown))
            {
                if (store_downT == false)
                {
                    selection_cDown = true;
                    store_downT = true;
                }
            }

            if ((control_left || control_dLeft))
            {
                if (store_leftT == false)
                {
                    selection_cLeft = true;
                    store_leftT = true;
                }
            }

            if ((control_right || control_dRight))
            {
                if (store_rightT == false)
                {
                    selection_cRight = true;
                    store_rightT = true;
                }
            }

            // CHANGE CATEGORY
            if (selection_cRight && store_rightT == true)
            {
                // Left and right cycle costumes and up and down cycle heroes, each with its own
                // sound. The store_*T == true test always holds whenever the selection flag is
                // true, because the latch was set in the same step.
                global.hub_heroSelectMenu[playerID].NextCostume();
                audioSource_changeCategory.Play();
            }

            if (selection_cLeft && store_leftT == true)
            {
                global.hub_heroSelectMenu[playerID].PreviousCostume();
                audioSource_changeCategory.Play();
            }

            if (selection_cUp && store_upT == true)
            {
                global.hub_heroSelectMenu[playerID].NextHero();
                audioSource_changeSlot.Play();
            }

            if (selection_cDown && store_downT == true)
            {
                global.hub_heroSelectMenu[playerID].PreviousHero();
                audioSource_changeSlot.Play();
            }

            // B closes this player's hero menu. Movement stays blocked only while
            // hub_heroSelectOpen is true.
            if (control_b)
            {
                global.hub_heroSelectOpen[playerID] = false;
            }

            // A calls Select on every press while the menu is open, and this code leaves the menu
            // open afterwards.
            if (control_a)
            {
                global.hub_heroSelectMenu[playerID].Select();
            }
        }

        // MAP SELECT
        if (global.hub_mapSelect_open && usingController)
        {
            // Up and down only update their latches here, keeping them consistent for the other
            // menus that share them. Only left and right move the map selection; A selects and B
            // closes.
            bool selection_cLeft = false;
            bool selection_cRight = false;

            // STORE CYCLE CYCLE
            if (!control_up && !control_dUp)
            {
                store_upT = false;
            }

            if (!control_down && !control_dDown)
            {
                store_downT = false;
            }

            if (!control_left && !control_dLeft)
            {
                store_leftT = false;
            }

            if (!control_right && !control_dRight)
            {
                store_rightT = false;
            }

            if (control_up || control_dUp)
            {
                if (store_upT == false)
                {
                    store_upT = true;
                }
            }

            if ((control_down || control_dDown))
            {
                if (store_downT == false)
                {
                    store_downT = true;
                }
            }

            if ((control_left || control_dLeft))
            {
                if (store_leftT == false)
                {
                    selection_cLeft = true;
                    store_leftT = true;
                }
            }

            if ((control_right || control_dRight))
            {
                if (store_rightT == false)
                {
                    selection_cRight = true;
                    store_rightT = true;
                }
            }

            // CHANGE CATEGORY
            if (selection_cRight)
            {
                mapSelectController.NextMap();
            }

            if (selection_cLeft)
            {
                mapSelectController.PreviousMap();
            }

            if (control_a)
            {
                mapSelectController.SelectMap();
            }

            if (control_b)
            {
                mapSelectController.Close();
            }
        }


    }

    /// <summary>
    /// Keyboard T zeroes two entries of player_weaponUpgrades_slotCount, [0,0] and [0,1], whichever
    /// player pressed it.
    /// </summary>
    void debug()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            for (int i = 0; i < 4; i++)
            {
                global.player_weaponUpgrades_slotCount[0, 0] = 0;
                global.player_weaponUpgrades_slotCount[0, 1] = 0;
            }
        }

        // Clamps the selected slot's damage upgrade level to 0 if it is negative, keeping Shoot's
        // multiplier 1 + level × percent at or above 1 for that level.
        if (global.player_weaponUpgrades_damage[playerID, global.player_weaponInventorySelected[playerID]] < 0)
        {
            global.player_weaponUpgrades_damage[playerID, global.player_weaponInventorySelected[playerID]] = 0;
        }
    }

    /// <summary>
    /// Refreshes the control flags from the active device. Unless the game is paused or players are
    /// frozen, it then runs marker, aim, laser, movement, shooting, dancing, weapon switching,
    /// reloading, store purchases, cash dropping and dashing in that order. The flags it sets are
    /// also read by hub_interaction, storeInteraction and bombInteraction later in Update.
    /// </summary>
    void updatePlayerInput()
    {
        // START BUTTON
        if (control_start == true)
        {
            // control_start is read before it is refreshed below, so a Start press seen in one
            // frame toggles pause at the beginning of the next. Keyboard mode never assigns it.
            global.pauseGameSwitch();
        }

        // KEYBOARD AND MOUSE CONTROLS
        if (!usingController)
        {
            // GRAB WEAPON
            control_y = Input.GetKeyDown(KeyCode.Tab);

            // INTERACT
            control_a = Input.GetKeyDown(KeyCode.E);
            control_b = Input.GetKeyDown(KeyCode.Escape);
            control_rightStickIn = Input.GetMouseButton(2);
            control_leftStickIn = Input.GetKey(KeyCode.LeftShift);

            // Any mouse-wheel movement counts as the Y action, so scrolling switches weapon slots
            // the same way Tab does.
            if (Input.mouseScrollDelta.y != 0)
            {
                control_y = true;
            }
        }
        else
        {
            // These names must exist in the Input Manager for every controllerID in use; a missing
            // name throws when it is read.
            control_x = Input.GetButtonDown("X " + controllerID.ToString());
            control_a = Input.GetButtonDown("A " + controllerID.ToString());
            control_b = Input.GetButtonDown("B " + controllerID.ToString());
            control_y = Input.GetButtonDown("Y " + controllerID.ToString());

            // STORE CONTROLS
            control_aHeld = Input.GetButton("A " + controllerID.ToString());
            control_bHeld = Input.GetButton("B " + controllerID.ToString());
            control_xHeld = Input.GetButton("X " + controllerID.ToString());
            control_yHeld = Input.GetButton("Y " + controllerID.ToString());

            // control_rb comes from GetButtonDown, so each bumper press buys at most one ammo pack
            // in the store block below.
            control_rb = Input.GetButtonDown("Right Bumper " + controllerID.ToString());
            control_rbHeld = Input.GetButtonDown("Right Bumper " + controllerID.ToString());
            control_lb = Input.GetButton("Left Bumper " + controllerID.ToString());
            control_lbHeld = Input.GetButton("Left Bumper " + controllerID.ToString());

            // START
            control_start = Input.GetButtonDown("Start " + controllerID.ToString());

            // CLICK IN CONTROLS
            control_rightStickIn = Input.GetButton("Right Stick " + controllerID.ToString());
            control_leftStickIn = Input.GetButton("Left Stick " + controllerID.ToString());

            // DPAD CONTROLS
            if (Input.GetAxisRaw("Dpad Vertical " + controllerID.ToString()) == 1)
            {
                // Each dpad direction keeps three flags: control_d* is true while held, *T is
                // latched while held, and *_pressed is true only on the first held frame. The raw
                // axis must equal exactly 1 or -1. Holding up for three frames gives
                // control_dpad_up_pressed true, false, false.
                control_dUp = true;

                if (!control_dpad_upT)
                {
                    control_dpad_up_pressed = true;
                    control_dpad_upT = true;
                }
                else
                {
                    control_dpad_up_pressed = false;
                }
            }
            else
            {
                control_dUp = false;
                control_dpad_upT = false;
                control_dpad_up_pressed = false;
            }

            if (Input.GetAxisRaw("Dpad Vertical " + controllerID.ToString()) == -1)
            {
                control_dDown = true;

                if (!control_dpad_downT)
                {
                    control_dpad_down_pressed = true;
                    control_dpad_downT = true;
                }
                else
                {
                    control_dpad_down_pressed = false;
                }
            }
            else
            {
                control_dDown = false;
                control_dpad_downT = false;
                control_dpad_down_pressed = false;
            }

            if (Input.GetAxisRaw("Dpad Horizontal " + controllerID.ToString()) == -1)
            {
                control_dLeft = true;

                if (!control_dpad_leftT)
                {
                    control_dpad_left_pressed = true;
                    control_dpad_leftT = true;
                }
                else
                {
                    control_dpad_left_pressed = false;
                }
            }
            else
            {
                control_dLeft = false;
                control_dpad_leftT = false;
                control_dpad_left_pressed = false;
            }

            if (Input.GetAxisRaw("Dpad Horizontal " + controllerID.ToString()) == 1)
            {
                control_dRight = true;

                if (!control_dpad_rightT)
                {
                    control_dpad_right_pressed = true;
                    control_dpad_rightT = true;
                }
                else
                {
                    control_dpad_right_pressed = false;
                }
            }
            else
            {
                control_dRight = false;
                control_dpad_rightT = false;
                control_dpad_right_pressed = false;
            }

            // MOVEMENT KEYS INTEGRATION
            if (Input.GetAxis("Vertical " + controllerID.ToString()) > 0.5f)
            {
                // Stick axes become digital past 0.5, so Vertical 0.7 sets control_up. A diagonal
                // push can set two directions at once, and the menus then treat both as pushes.
                control_up = true;
            }
            else
            {
                control_up = false;
            }

            if (Input.GetAxis("Vertical " + controllerID.ToString()) < -0.5f)
            {
                control_down = true;
            }
            else
            {
                control_down = false;
            }

            if (Input.GetAxis("Horizontal " + controllerID.ToString()) < -0.5f)
            {
                control_left = true;
            }
            else
            {
                control_left = false;
            }

            if (Input.GetAxis("Horizontal " + controllerID.ToString()) > 0.5f)
            {
                control_right = true;
            }
            else
            {
                control_right = false;
            }
        }

        // While paused or frozen, the laser and marker are hidden and aim, movement, shooting,
        // store, cash and dash handling are all skipped. Only the control flags above are
        // refreshed.
        if (global.world_gamePaused == true || global.freezePlayers == true)
        {
            laserSightObject.SetActive(false);
            playerMarkerObject.SetActive(false);
        }
        else
        {
            updatePlayerMarker();

            if (!usingController)
            {
                updatePlayerAimMouse();
            }
            else
            {
                updatePlayerAimController();
            }

            // IF A LASER SIGHT EXISTS, CHECK FOR ACTIVE INPUT BTNS
            if (global.player_weaponSelected[playerID] != global.lib_weapons[0])
            {
                // The laser sight is shown only while aiming: right mouse held, or the left
                // trigger past 0.5. It is always hidden when lib_weapons[0] is selected.
                if (!usingController)
                {
                    if (Input.GetMouseButton(1))
                    {
                        laserSightObject.SetActive(true);
                    }
                    else
                    {
                        laserSightObject.SetActive(false);
                    }
                }
                else
                {
                    if (Input.GetAxisRaw("Left Trigger " + controllerID.ToString()) > 0.5f)
                    {
                        laserSightObject.SetActive(true);
                    }
                    else
                    {
                        laserSightObject.SetActive(false);
                    }
                }
            }
            else
            {
                laserSightObject.SetActive(false);
            }

            // PLAYER MOVEMENT
            if (global.store_open[playerID] == false && global.hub_heroSelectOpen[playerID] == false)
            {
                // Movement is blocked while this player's store or hero menu is open, so the stick
                // drives the menu cursors instead of the avatar.
                updatePlayerMovement();
            }

            // SHOOT
            if (global.player_weaponSelected[playerID] != global.lib_weapons[0])
            {
                // ShootAttempt also updates the controller trigger latches, so while the store is
                // open those latches are not refreshed.
                if (global.store_open[playerID] == false && global.world_gamePaused == false)
                {
                    ShootAttempt();
                }
            }

            // Only controllers set control_dDown, and holding it sets dancing every frame.
            // updatePlayerMovement clears dancing when the player moves or, on keyboard, when the
            // down arrow is not held.
            if (control_dDown)
            {
                dancing = true;
            }

            // Toggles between inventory slots 0 and 1: 1 becomes 0 and any other value becomes 1.
            // updatePlayerWeapon then cancels a running reload and loads the new slot.
            if (control_y)
            {
                if (global.player_weaponInventorySelected[playerID] == 1)
                {
                    global.player_weaponInventorySelected[playerID] = 0;
                }
                else
                {
                    global.player_weaponInventorySelected[playerID] = 1;
                }

                audioSource_switchWeapon.Play();
                updatePlayerWeapon();
            }

            // RELOAD
            if (control_x && !global.store_open[playerID] && !reloading && global.player_ammoInClip[playerID, global.player_weaponInventorySelected[playerID]] < global.player_weaponSelected[playerID].clipSize)
            {
                // A manual reload needs a clip below clipSize and no reload already running.
                // Category 0 needs no reserve ammo; other categories need reserve in
                // player_ammo[category - 1]. With clipSize 12 and 30 in reserve, 12 is requested;
                // with 7 in reserve, 7 is requested.
                if (global.player_weaponSelected[playerID].category == 0 | (global.player_weaponSelected[playerID].category != 0 && global.player_ammo[playerID, global.player_weaponSelected[playerID].category - 1] > 0))
                {
                    int amountToPutInClip = global.player_weaponSelected[playerID].clipSize;

                    if (global.player_weaponSelected[playerID].category != 0 && global.player_ammo[playerID, global.player_weaponSelected[playerID].category - 1] < global.player_weaponSelected[playerID].clipSize)
                    {
                        amountToPutInClip = global.player_ammo[playerID, global.player_weaponSelected[playerID].category - 1];
                    }

                    ReloadTriggered(amountToPutInClip);
                }
            }

            // STORE BULLET AMMO INTERACTION
            if (store_closeEnough == true && global.store_open[playerID] == false)
            {
                // ONLY FOR PISTOLLS AND SHOTGUNS
                if (control_rb)
                {
                    // category - 1 indexes both player_ammo and the store ammo arrays, so category
                    // 0 weapons have no reserve pool and cannot buy ammo. Outside intermission the
                    // price doubles: a base cost of 20 becomes 40.
                    if (global.player_weaponSelected[playerID].category != 0)
                    {
                        int categorySelected = global.player_weaponSelected[playerID].category - 1;

                        int costUsed = global.store_ammoPurchase_cost[categorySelected];

                        int modifier = 1;
                        if (global.intermission == false)
                        {
                            modifier = 2;
                        }

                        costUsed = costUsed * modifier;

                        if (global.player_cash[playerID] >= costUsed)
                        {
                            global.player_ammo[playerID, categorySelected] += global.store_ammoPurchase_quantities[categorySelected];
                            global.player_cash[playerID] -= costUsed;
                            audioSource_purchaseAmmo.Play();
                        }
                    }
                }
            }

            // STORE BUY HP
            if (store_closeEnough == true)
            {
                // Health can only be bought during intermission, near the store, with the store
                // closed and health below default. It costs a flat 100 and restores health to
                // full, not in steps.
                if (global.intermission == true && global.store_open[playerID] == false)
                {
                    if (control_y)
                    {
                        if (global.player_health[playerID] < global.default_player_health)
                        {
                            int costUsed = 100;

                            if (global.player_cash[playerID] >= costUsed)
                            {
                                global.player_health[playerID] = global.default_player_health;
                                global.player_cash[playerID] -= costUsed;
                                audioSource_purchaseAmmo.Play();
                            }
                        }
                    }
                }
            }

            // TALK TO STORE
            if (global.store_open[playerID] == false)
            {
                if (store_closeEnough == true)
                {
                    if (global.intermission == true)
                    {
                        if (control_a)
                        {
                            // store_selected 0 is the weapon store. Category and slot reset to 0,
                            // and store_aLock keeps the A press that opened the store from
                            // starting a purchase while A stays held.
                            global.store_selected[playerID] = 0;
                            global.store_open[playerID] = true;
                            global.store_categorySelected[playerID] = 0;
                            global.store_slotSelected[playerID] = 0;
                            global.hud_store_open(playerID, 0);

                            store_aLock = true;
                        }

                        // Checked after the A branch, so if both buttons are pressed in the same
                        // frame the weapon store opens and X is ignored. store_xLock likewise
                        // keeps the held X from starting a sale.
                        if (control_x && global.store_open[playerID] == false)
                        {
                            global.store_selected[playerID] = 1;
                            global.store_open[playerID] = true;
                            global.store_categorySelected[playerID] = 0;
                            global.store_slotSelected[playerID] = 0;
                            global.hud_store_open(playerID, 1);

                            store_xLock = true;
                        }
                    }
                }
            }

            if (global.store_open[playerID] == true)
            {
                // B closes whichever store is open. The store_*T latches keep their state for the
                // next time a menu is used.
                if (control_b)
                {
                    global.store_open[playerID] = false;
                    global.hud_store_close(playerID);
                }
            }

            // SELL CASH
            if (control_dpad_up_pressed)
            {
                // Each dpad-up press drops up to 10 cash as a pickup. With 25 cash, three presses
                // spawn objects worth 10, 10 and 5, and further presses do nothing once cash
                // reaches 0.
                if (global.player_cash[playerID] > 0f && !global.store_open[playerID])
                {
                    float costUsed = 10f;

                    if (global.player_cash[playerID] < costUsed)
                    {
                        costUsed = global.player_cash[playerID];
                    }

                    // The spawned pickup carries the value and is marked playerTraded, and the
                    // amount leaves this player's cash at once.
                    script_cashMoney cashObject = Instantiate(global.cashObject, transform.position, transform.rotation).GetComponent<script_cashMoney>();
                    cashObject.value = costUsed;
                    cashObject.playerTraded = true;
                    global.player_cash[playerID] -= costUsed;
                }
            }

            // DASH
            dashUpdate();
        }
    }

    void updatePlayerMarker()
    {
        // The marker is visible only while the right stick is clicked in, or the middle mouse
        // button is held. Its material instance gets the hero colour × 80 as emission each such
        // frame.
        playerMarkerObject.SetActive(control_rightStickIn);

        if (control_rightStickIn)
        {
            Color col = global.player_hero[playerID].color;
            col *= 80f;
            playerMarkerMaterial = playerMarkerObject.GetComponent<Renderer>().material;
            playerMarkerMaterial.SetColor("_EmissionColor", col);
        }
    }

    /// <summary>
    /// The cooldown counts down only while it is positive. Once it is at or below zero the method
    /// returns without decrementing and dashes as soon as the left stick is clicked or Left Shift
    /// is held; dash then resets the cooldown.
    /// </summary>
    void dashUpdate()
    {
        if (dash_cooldownTime <= 0)
        {
            if (control_leftStickIn)
            {
                dash();
            }

            return;
        }

        dash_cooldownTime -= Time.deltaTime;
    }

    /// <summary>
    /// A dash is an impulse on the shared knockback: updatePlayerMovement moves it along
    /// walkingDirection and decayKnockback fades it. With a centred stick walkingDirection is zero,
    /// so the cooldown is consumed without moving. Stick input (0.5, 0, 0) moves at half the
    /// knockback rate sideways.
    /// </summary>
    void dash()
    {
        global.player_knockbackDirection[playerID] = walkingDirection;
        global.player_knockback[playerID] += dash_knockback;

        dash_cooldownTime = dash_timeBetweenDash;

    }

    /// <summary>
    /// At zero or negative health the player is marked dead, a blood splatter spawns at its
    /// position and the whole GameObject is destroyed.
    /// </summary>
    void deathCheck()
    {
        if (global.player_health[playerID] <= 0)
        {
            global.playerAlive[playerID] = false;
            Instantiate(bloodSplatter, transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The ready marker shows only when this player is flagged ready and more than one player is in
    /// the game, so a single player never sees it.
    /// </summary>
    void playerReady()
    {
        bool showReady = false;

        if (global.player_readyForWave[playerID] == true)
        {
            if (global.playerCount > 1)
            {
                showReady = true;
            }
        }

        playerReadyObject.SetActive(showReady);
    }

    /// <summary>
    /// Sets store_closeEnough from the distance to storeReference (within 1 unit) and shows or
    /// hides this player's open-store prompt. While the store is open, it moves the cursor and runs
    /// hold-to-buy and hold-to-sell through store_inputPercent, which decays back to 0 when no
    /// button is held.
    /// </summary>
    void storeInteraction()
    {
        float storeDistance = Vector3.Distance(transform.position, storeReference.transform.position);

        // During a wave, being within 1 unit only sets the flag and returns, skipping the prompt
        // and the cursor code. Farther away, execution falls through to the else branch below,
        // which clears the flag and hides the prompt.
        if (global.intermission == false && storeDistance <= 1f)
        {
            store_closeEnough = true;
            return;
        }

        // During intermission the prompt is shown while the store is closed and hidden once it
        // opens. Pausing counts as out of range, which clears store_closeEnough.
        if (storeDistance <= 1f && !global.world_gamePaused)
        {
            store_closeEnough = true;
            if (global.store_open[playerID] == false)
            {
                global.store_openControls[playerID].SetActive(true);
            }
            else
            {
                global.store_openControls[playerID].SetActive(false);
            }
        }
        else
        {
            store_closeEnough = false;
            global.store_openControls[playerID].SetActive(false);
        }

        // Both menus below react only when usingController is true. store_selected picks between
        // the weapon list (0) and the upgrade list (1).
        if (global.store_open[playerID] == true)
        {
            //MOVE STORE CURSOR

            // GET DIRECTION
            // ONLY ON STORE SLOTS, EXCLUDE ARROWS
            if (global.store_selected[playerID] == 0)
            {
                if (usingController)
                {

                    bool selection_cUp = false;
                    bool selection_cDown = false;
                    bool selection_cLeft = false;
                    bool selection_cRight = false;

                    // STORE CYCLE CYCLE
                    if (!control_up && !control_dUp)
                    {
                        store_upT = false;
                    }

                    if (!control_down && !control_dDown)
                    {
                        store_downT = false;
                    }

                    if (!control_left && !control_dLeft)
                    {
                        store_leftT = false;
                    }

                    if (!control_right && !control_dRight)
                    {
                        store_rightT = false;
                    }

                    if (control_up || control_dUp)
                    {
                        if (store_upT == false)
                        {
                            selection_cUp = true;
                            store_upT = true;
                        }
                    }

                    if ((control_down || control_dDown))
                    {
                        if (store_downT == false)
                        {
                            selection_cDown = true;
                            store_downT = true;
                        }
                    }

                    if ((control_left || control_dLeft))
                    {
                        if (store_leftT == false)
                        {
                            selection_cLeft = true;
                            store_leftT = true;
                        }
                    }

                    if ((control_right || control_dRight))
                    {
                        if (store_rightT == false)
                        {
                            selection_cRight = true;
                            store_rightT = true;
                        }
                    }

                    // Locks are released only once the button is up, so after a purchase completes
                    // the player must let go of A before the next hold can start.
                    if (control_aHeld == false)
                    {
                        store_aLock = false;
                    }

                    if (control_xHeld == false)
                    {
                        store_xLock = false;
                    }

                    // CHANGE CATEGORY

                    if (selection_cRight == true && store_rightT == true)
                    {
                        // Categories run from 0 to 3, and moving changes category and resets
                        // purchase progress. The sound plays even when already at either end.
                        if (global.store_categorySelected[playerID] < 3)
                        {
                            global.store_categorySelected[playerID]++;
                            global.store_inputPercent[playerID] = 0f;
                        }

                        audioSource_changeCategory.Play();
                    }

                    if (selection_cLeft == true && store_leftT == true)
                    {
                        if (global.store_categorySelected[playerID] > 0)
                        {
                            global.store_categorySelected[playerID]--;
                            global.store_inputPercent[playerID] = 0f;
                        }

                        audioSource_changeCategory.Play();
                    }

                    // After a category change the slot is clamped to the new category's last
                    // index. With slot 4 selected and a new category of length 3, the slot becomes
                    // 2.
                    int storeLength = global.store_categoryLength[global.store_categorySelected[playerID]] - 1;
                    if (global.store_slotSelected[playerID] > storeLength)
                    {
                        global.store_slotSelected[playerID] = storeLength;
                    }

                    if (selection_cUp == true && store_upT == true)
                    {
                        if (global.store_slotSelected[playerID] > 0)
                        {
                            global.store_slotSelected[playerID]--;
                            global.store_inputPercent[playerID] = 0f;

                            audioSource_changeSlot.Play();
                        }
                    }

                    if (selection_cDown == true && store_downT == true)
                    {
                        if (global.store_slotSelected[playerID] < global.store_categoryLength[global.store_categorySelected[playerID]] - 1)
                        {
                            global.store_slotSelected[playerID]++;
                            global.store_inputPercent[playerID] = 0f;

                            audioSource_changeSlot.Play();
                        }
                    }

                    // Y resets the hold progress at once.
                    if (control_y)
                    {
                        global.store_inputPercent[playerID] = 0f;
                    }

                    // HOLD A TO INCREASE
                    float inputAmount = 0.5f * Time.deltaTime;

                    // Holding A fills progress at 0.5 per second, so a purchase takes two seconds
                    // of holding from zero. Crossing 1 clamps it, sets the lock and buys only if
                    // cash covers the price; the lock is set either way.
                    if (control_aHeld == true && store_aLock == false)
                    {
                        global.store_inputPercent[playerID] += inputAmount;

                        // The weapon is read from store_weaponList at [category, slot], which must
                        // hold an entry for every slot within store_categoryLength.
                        if (global.store_inputPercent[playerID] > 1)
                        {
                            global.store_inputPercent[playerID] = 1f;
                            store_aLock = true;
                            WeaponType weaponToBuy = global.store_weaponList[global.store_categorySelected[playerID], global.store_slotSelected[playerID]];
                            if (global.player_cash[playerID] >= weaponToBuy.price)
                            {
                                global.store_buyPlayerWeapon(playerID, weaponToBuy);
                            }
                        }
                    }
                    else if (control_xHeld == true && store_xLock == false)
                    {
                        global.store_inputPercent[playerID] -= inputAmount;

                        if (global.store_inputPercent[playerID] < -1)
                        {
                            global.store_inputPercent[playerID] = -1f;
                            store_xLock = true;
                            // Holding X drains progress at the same rate down to -1 and then sells
                            // the currently selected weapon, not the one under the cursor.
                            global.store_sellPlayerWeapon(playerID, global.player_weaponSelected[playerID]);
                        }
                    }
                    else
                    {
                        // With no button held, progress decays by 3 × its value per second and
                        // snaps to 0 inside ±0.01. At 60 fps each frame multiplies it by about
                        // 0.95, so 1.0 falls to roughly 0.05 in one second.
                        if (global.store_inputPercent[playerID] < -0.01f | global.store_inputPercent[playerID] > 0.01f)
                        {
                            global.store_inputPercent[playerID] += global.store_inputPercent[playerID] * -3f * Time.deltaTime;
                        }
                        else
                        {
                            global.store_inputPercent[playerID] = 0f;
                        }
                    }
                }
            }

            // IF SELECTION UPGRADES
            if (global.store_selected[playerID] == 1)
            {
                // The upgrade menu shares the category and latch handling. Its slot range comes
                // from weaponUpgrade_orderedString's length, and A fills at 2 per second (half a
                // second to buy). There is no X path here, and cash is not checked before
                // store_buyPlayerWeaponUpgrade.
                if (usingController)
                {
                    bool selection_cUp = false;
                    bool selection_cDown = false;
                    bool selection_cLeft = false;
                    bool selection_cRight = false;

                    // STORE CYCLE CYCLE
                    if (!control_up && !control_dUp)
                    {
                        store_upT = false;
                    }

                    if (!control_down && !control_dDown)
                    {
                        store_downT = false;
                    }

                    if (!control_left && !control_dLeft)
                    {
                        store_leftT = false;
                    }

                    if (!control_right && !control_dRight)
                    {
                        store_rightT = false;
                    }

                    if (control_up || control_dUp)
                    {
                        if (store_upT == false)
                        {
                            selection_cUp = true;
                            store_upT = true;
                        }
                    }

                    if ((control_down || control_dDown))
                    {
                        if (store_downT == false)
                        {
                            selection_cDown = true;
                            store_downT = true;
                        }
                    }

                    if ((control_left || control_dLeft))
                    {
                        if (store_leftT == false)
                        {
                            selection_cLeft = true;
                            store_leftT = true;
                        }
                    }

                    if ((control_right || control_dRight))
                    {
                        if (store_rightT == false)
                        {
                            selection_cRight = true;
                            store_rightT = true;
                        }
                    }

                    if (control_aHeld == false)
                    {
                        store_aLock = false;
                    }

                    if (control_xHeld == false)
                    {
                        store_xLock = false;
                    }

                    // CHANGE CATEGORY

                    if (selection_cRight == true && store_rightT == true)
                    {
                        if (global.store_categorySelected[playerID] < 3)
                        {
                            global.store_categorySelected[playerID]++;
                            global.store_inputPercent[playerID] = 0f;
                        }

                        audioSource_changeCategory.Play();
                    }

                    if (selection_cLeft == true && store_leftT == true)
                    {
                        if (global.store_categorySelected[playerID] > 0)
                        {
                            global.store_categorySelected[playerID]--;
                            global.store_inputPercent[playerID] = 0f;
                        }

                        audioSource_changeCategory.Play();
                    }

                    // If the upgrade list were empty this would be -1 and the clamp would push the
                    // slot to -1.
                    int storeLength = global.weaponUpgrade_orderedString.Length - 1;
                    if (global.store_slotSelected[playerID] > storeLength)
                    {
                        global.store_slotSelected[playerID] = storeLength;
                    }

                    if (selection_cUp == true && store_upT == true)
                    {
                        if (global.store_slotSelected[playerID] > 0)
                        {
                            global.store_slotSelected[playerID]--;
                            global.store_inputPercent[playerID] = 0f;

                            audioSource_changeSlot.Play();
                        }
                    }

                    if (selection_cDown == true && store_downT == true)
                    {
                        if (global.store_slotSelected[playerID] < storeLength)
                        {
                            global.store_slotSelected[playerID]++;
                            global.store_inputPercent[playerID] = 0f;

                            audioSource_changeSlot.Play();
                        }
                    }

                    if (control_y)
                    {
                        global.store_inputPercent[playerID] = 0f;
                    }

                    // HOLD A TO INCREASE
                    float inputAmount = 2f * Time.deltaTime;

                    if (control_aHeld == true && store_aLock == false)
                    {
                        global.store_inputPercent[playerID] += inputAmount;

                        if (global.store_inputPercent[playerID] > 1)
                        {
                            global.store_inputPercent[playerID] = 1f;
                            store_aLock = true;
                            global.store_buyPlayerWeaponUpgrade(playerID, global.store_slotSelected[playerID]);
                        }
                    }
                    else
                    {
                        if (global.store_inputPercent[playerID] < -0.01f | global.store_inputPercent[playerID] > 0.01f)
                        {
                            global.store_inputPercent[playerID] += global.store_inputPercent[playerID] * -3f * Time.deltaTime;
                        }
                        else
                        {
                            global.store_inputPercent[playerID] = 0f;
                        }
                    }
                }
            }
        }
    }

    void updatePlayerAimMouse()
    {
        // Casts a ray from the camera through the mouse position onto a horizontal plane at the
        // player's height. If the ray is parallel to the plane nothing changes, and the previous
        // rotation and directionLooking stay.
        Plane plane = new Plane(Vector3.up, transform.position);
        Ray ray = camera.ScreenPointToRay(Input.mousePosition);

        float hitdist = 0.0f;
        // If the ray is parallel to the plane, Raycast will return false.

        if (plane.Raycast(ray, out hitdist))
        {
            // Get the point along the ray that hits the calculated distance.
            Vector3 targetPoint = ray.GetPoint(hitdist);

            // The target point lies on the player's horizontal plane, so the look rotation is a
            // pure yaw. Zeroing x and z keeps only the yaw part before y is stored.
            Quaternion targetRotation = Quaternion.LookRotation(targetPoint - transform.position);
            targetRotation.x = 0;
            targetRotation.z = 0;

            directionLooking = targetRotation.y;

            playerObject.transform.rotation = Quaternion.Slerp(playerObject.transform.rotation, targetRotation, 7f * Time.deltaTime);
        }
    }

    /// <summary>
    /// Aims with the right stick; if that reads exactly zero it falls back to the left stick, and
    /// with both centred it keeps the last rotation. It turns at 20 × deltaTime per frame, faster
    /// than the mouse's 7.
    /// </summary>
    void updatePlayerAimController()
    {
        bool redirect = false;

        // X is negated here and the whole vector is negated again in LookRotation. The net facing
        // is (RHorizontal, 0, -RVertical) for the right stick and (Horizontal, 0, Vertical) for
        // the left stick.
        aimingDirection = new Vector3(-Input.GetAxisRaw("RHorizontal " + controllerID.ToString()), 0, Input.GetAxisRaw("RVertical " + controllerID.ToString()));

        if (aimingDirection == Vector3.zero)
        {
            redirect = true;
        }

        // IF NOT LOOKING NORMAL AIM
        if (redirect)
        {
            aimingDirection = new Vector3(-Input.GetAxisRaw("Horizontal " + controllerID.ToString()), 0, -Input.GetAxisRaw("Vertical " + controllerID.ToString()));
        }

        if (aimingDirection != Vector3.zero)
        {
            // Subtracting Vector3.zero has no effect. The rotation goes to playerObject, not to
            // this transform, so movement axes stay world-aligned.
            Quaternion targetRotation = Quaternion.LookRotation(-aimingDirection - Vector3.zero);
            targetRotation.x = 0;
            targetRotation.z = 0;

            directionLooking = targetRotation.y;

            playerObject.transform.rotation = Quaternion.Slerp(playerObject.transform.rotation, targetRotation, 20f * Time.deltaTime);
        }
    }

    /// <summary>
    /// Chooses the hero material by priority: hit flash first (which also cancels dancing), then
    /// the dance loop, otherwise the back or front sprite. The costume layer is hidden during hit
    /// and dance.
    /// </summary>
    void updatePlayerFacingDirection()
    {
        if (hitTime > 0)
        {
            playerSpriteRenderer.material = global.player_hero[playerID].hit;
            dancing = false;
            playerCostumeSpriteRenderer.enabled = false;
        }
        else if (dancing)
        {
            playerCostumeSpriteRenderer.enabled = false;

            if (danceFrameTime > 0f)
            {
                danceFrameTime -= Time.deltaTime;
            }
            else
            {
                danceFrame++;
                danceFrameTime = danceFrameTimeMax;

                if (danceFrame >= global.player_hero[playerID].danceFrames.Length)
                {
                    danceFrame = 0;
                }

                playerSpriteRenderer.material = global.player_hero[playerID].danceFrames[danceFrame];
            }
        }
        else
        {
            playerCostumeSpriteRenderer.enabled = true;

            // For a pure yaw rotation y = sin(yaw/2), so values in [-0.6, 0.6) cover roughly 74
            // degrees either side of world forward (+z). Those show the back sprite and everything
            // else shows the front.
            if (directionLooking >= -0.6 && directionLooking < 0.6)
            {
                //PLAYER HERO SPRITE
                playerSpriteRenderer.material = global.player_hero[playerID].facingBack;

                // PLAYER COSTUME SPIRTE
                playerCostumeSpriteRenderer.material = global.player_costume[playerID].back;
            }
            else
            {
                // PLAYER HERO SPRITE
                playerSpriteRenderer.material = global.player_hero[playerID].facingFront;

                // PLAYER COSTUME SPIRTE
                playerCostumeSpriteRenderer.material = global.player_costume[playerID].front;
            }
        }
    }

    /// <summary>
    /// Keyboard WASD moves at full player_speed along local axes, with no wall checks or knockback.
    /// The controller path moves by analog amounts, blocks pushes into nearby walls and rails, and
    /// applies knockback. Either path sets the Walking animator flag.
    /// </summary>
    void updatePlayerMovement()
    {
        bool walk = false;

        if (!usingController)
        {
            bool goForward = false;
            bool goBackward = false;
            bool goLeft = false;
            bool goRight = false;

            if (Input.GetKey(KeyCode.D))
            {
                goRight = true;
            }
            else
            {
                goRight = false;
            }

            if (Input.GetKey(KeyCode.A))
            {
                goLeft = true;
            }
            else
            {
                goLeft = false;
            }

            if (Input.GetKey(KeyCode.W))
            {
                goForward = true;
            }
            else
            {
                goForward = false;
            }

            if (Input.GetKey(KeyCode.S))
            {
                goBackward = true;
            }
            else
            {
                goBackward = false;
            }

            // Each key adds its own full-speed step, so W+D moves about 1.41 × speed diagonally,
            // and opposite keys cancel out.
            if (goForward)
            {
                transform.Translate(Vector3.forward * global.player_speed[playerID] * Time.deltaTime);
                walk = true;
            }

            if (goLeft)
            {
                transform.Translate(Vector3.left * global.player_speed[playerID] * Time.deltaTime);
                walk = true;
            }

            if (goBackward)
            {
                transform.Translate(Vector3.back * global.player_speed[playerID] * Time.deltaTime);
                walk = true;
            }

            if (goRight)
            {
                transform.Translate(Vector3.right * global.player_speed[playerID] * Time.deltaTime);
                walk = true;
            }

            if (Input.GetKey(KeyCode.DownArrow) == false)
            {
                dancing = false;
            }
        }
        else
        {
            // One ray per local axis from the player's centre. A direction is blocked when the
            // nearest hit along it is within 0.2 units and tagged Wall or Rail.
            float detectDistance = 0.2f;

            Ray ray_left = new Ray(transform.position, transform.TransformDirection(Vector3.left));
            Ray ray_right = new Ray(transform.position, transform.TransformDirection(Vector3.right));
            Ray ray_forward = new Ray(transform.position, transform.TransformDirection(Vector3.forward));
            Ray ray_backward = new Ray(transform.position, transform.TransformDirection(Vector3.back));

            // Raycasts have no maximum distance and report only the nearest collider, so any
            // untagged collider nearer than a wall hides that wall from this check.
            bool detect_left = Physics.Raycast(ray_left, out RaycastHit infoLeft);
            bool detect_right = Physics.Raycast(ray_right, out RaycastHit infoRight);
            bool detect_forward = Physics.Raycast(ray_forward, out RaycastHit infoForward);
            bool detect_backward = Physics.Raycast(ray_backward, out RaycastHit infoBackward);

            bool disable_left = false;
            bool disable_right = false;
            bool disable_forward = false;
            bool disable_backward = false;

            if (detect_left && infoLeft.distance <= detectDistance)
            {
                if (infoLeft.collider.tag == "Wall" | infoLeft.collider.tag == "Rail")
                {
                    disable_left = true;
                }
            }
            if (detect_right && infoRight.distance <= detectDistance)
            {
                if (infoRight.collider.tag == "Wall" | infoRight.collider.tag == "Rail")
                {
                    disable_right = true;
                }
            }
            if (detect_forward && infoForward.distance <= detectDistance)
            {
                if (infoForward.collider.tag == "Wall" | infoForward.collider.tag == "Rail")
                {
                    disable_forward = true;
                }
            }
            if (detect_backward && infoBackward.distance <= detectDistance)
            {
                if (infoBackward.collider.tag == "Wall" | infoBackward.collider.tag == "Rail")
                {
                    disable_backward = true;
                }
            }

            // GET USER INPUT
            float LeftRightAmount = Input.GetAxis("Horizontal " + controllerID.ToString());
            float UpDownAmount = Input.GetAxis("Vertical " + controllerID.ToString());

            // Any stick deflection, even one that is later blocked by a wall, cancels dancing.
            if (LeftRightAmount != 0 || UpDownAmount != 0)
            {
                dancing = false;
            }

            #region DISABLE_CONTROLS

            if (disable_left == true && LeftRightAmount < 0)
            {
                LeftRightAmount = 0;
            }

            if (disable_right == true && LeftRightAmount > 0)
            {
                LeftRightAmount = 0;
            }

            if (disable_forward == true && UpDownAmount > 0)
            {
                UpDownAmount = 0;
            }

            if (disable_backward == true && UpDownAmount < 0)
            {
                UpDownAmount = 0;
            }

            #endregion

            // Speed scales with stick deflection: player_speed 5 with Horizontal 0.4 gives 2 units
            // per second to the right.
            if (LeftRightAmount != 0f)
            {
                transform.Translate(Vector3.right * global.player_speed[playerID] * LeftRightAmount * Time.deltaTime);
                walk = true;
            }

            if (UpDownAmount != 0f)
            {
                transform.Translate(Vector3.forward * global.player_speed[playerID] * UpDownAmount * Time.deltaTime);
                walk = true;
            }

            // KNOCKBACK
            walkingDirection = new Vector3(LeftRightAmount, 0, UpDownAmount);

            // Knockback moves along its direction's x and z scaled by player_knockback, and
            // components toward a blocked side are zeroed just like the stick. Knockback 6 along
            // (0, 0, -1) at dt 0.02 moves 0.12 units backward.
            float x = global.player_knockbackDirection[playerID].x;
            float z = global.player_knockbackDirection[playerID].z;

            if (disable_left == true && x < 0)
            {
                x = 0;
            }

            if (disable_right == true && x > 0)
            {
                x = 0;
            }

            if (disable_forward == true && z > 0)
            {
                z = 0;
            }

            if (disable_backward == true && z < 0)
            {
                z = 0;
            }

            if (x != 0f)
            {
                transform.Translate(Vector3.right * global.player_knockback[playerID] * x * Time.deltaTime);
            }

            if (z != 0f)
            {
                transform.Translate(Vector3.forward * global.player_knockback[playerID] * z * Time.deltaTime);
            }


        }

        // Walking is true only if some translation from input happened this frame; knockback alone
        // does not set it.
        if (walk == true)
        {
            playerAnimator.SetBool("Walking", true);
        }
        else
        {
            playerAnimator.SetBool("Walking", false);
        }
    }

    /// <summary>
    /// Cancels any reload, then copies the selected inventory slot into player_weaponSelected. The
    /// saved clip is clamped to the new weapon's clipSize, so 30 rounds kept for a slot whose
    /// weapon now holds 12 become 12.
    /// </summary>
    void updatePlayerWeapon()
    {
        ReloadCanceled();

        global.player_weaponSelected[playerID] = global.player_weaponInventory[playerID, global.player_weaponInventorySelected[playerID]];

        if (global.player_ammoInClip[playerID, global.player_weaponInventorySelected[playerID]] > global.player_weaponSelected[playerID].clipSize)
        {
            global.player_ammoInClip[playerID, global.player_weaponInventorySelected[playerID]] = global.player_weaponSelected[playerID].clipSize;
        }

        playerWeapon.GetComponent<SpriteRenderer>().material = global.player_weaponSelected[playerID].spriteMat;

        if (global.player_weaponSelected[playerID] == global.lib_weapons[0])
        {
            playerWeapon.GetComponent<SpriteRenderer>().enabled = false;
        }
        else
        {
            playerWeapon.GetComponent<SpriteRenderer>().enabled = true;
        }

        // Clearing the cooldown lets the newly equipped weapon fire immediately, even if the
        // previous one was mid-cooldown.
        global.player_timeBetweenShots[playerID] = 0f;
    }

    /// <summary>
    /// Two animation modes: weapons whose animation does not stop on release play matFrames once
    /// per shot and then stop. The others loop while the trigger is held with ammo in the clip, and
    /// reset to frame 0 on release.
    /// </summary>
    void updateWeaponSprite()
    {
        int frames = global.player_weaponSelected[playerID].matFrames.Length;

        if (global.player_weaponSelected[playerID].animationStopsWhenReleased == false)
        {
            if (animation_shooting_time > 0f)
            {
                animation_shooting_time -= Time.deltaTime;
            }
            else
            {
                animation_shooting_frame++;
                animation_shooting_time = animation_shooting_speedMax;
            }

            // One-shot mode stops after the last frame, so with 5 frames the run ends about 0.15 s
            // after the shot. Update then shows frame 0.
            if (animation_shooting_frame >= frames)
            {
                animation_shooting = false;
            }
            else
            {
                playerWeaponRenderer.material = global.player_weaponSelected[playerID].matFrames[animation_shooting_frame];
            }
        }
        else
        {
            // control_rTriggerHeld is only updated on controllers, inside ShootAttempt, so this
            // looping branch reads trigger state from that method.
            if (control_rTriggerHeld == true && global.player_ammoInClip[playerID, global.player_weaponInventorySelected[playerID]] > 0)
            {
                if (animation_shooting_time > 0f)
                {
                    animation_shooting_time -= Time.deltaTime;
                }
                else
                {
                    animation_shooting_frame++;
                    animation_shooting_time = animation_shooting_speedMax;
                }

                if (animation_shooting_frame >= frames)
                {
                    animation_shooting_frame = 0;
                }

                playerWeaponRenderer.material = global.player_weaponSelected[playerID].matFrames[animation_shooting_frame];
            }
            else
            {
                animation_shooting = false;
                animation_shooting_frame = 0;
                animation_shooting_time = 0f;
                playerWeaponRenderer.material = global.player_weaponSelected[playerID].matFrames[animation_shooting_frame];
            }
        }
    }

    /// <summary>
    /// Replaces whatever weapon is in the currently selected slot and gives the new one a full
    /// clip. updatePlayerWeapon then refreshes the sprite and cancels any reload.
    /// </summary>
    public void receiveWeapon(WeaponType weapon)
    {
        // EQUIP WEAPON
        global.player_weaponInventory[playerID, global.player_weaponInventorySelected[playerID]] = weapon;
        global.player_ammoInClip[playerID, global.player_weaponInventorySelected[playerID]] = weapon.clipSize;

        updatePlayerWeapon();
        ReloadCanceled();
    }

    /// <summary>
    /// Ticks the shot cooldown, hit flash and reload timer toward zero. The reload timer also
    /// drives completion: reloading stays true while time remains, and Reload runs on the first
    /// frame it is spent.
    /// </summary>
    void countdowns()
    {
        // SHOOTING COOLDOWN
        if (global.player_timeBetweenShots[playerID] > 0f)
        {
            global.player_timeBetweenShots[playerID] -= Time.deltaTime;
        }
        else
        {
            global.player_timeBetweenShots[playerID] = 0f;
        }

        if (hitTime > 0f)
        {
            hitTime -= Time.deltaTime;
        }
        else
        {
            hitTime = 0f;
        }

        // RELOAD COOLDOWN
        if (global.player_reloadTime[playerID] > 0f)
        {
            global.player_reloadTime[playerID] -= Time.deltaTime;
            reloading = true;
        }
        else
        {
            global.player_reloadTime[playerID] = 0f;

            // ReloadCanceled clears both the timer and reloading, so a cancelled reload never
            // reaches Reload here.
            if (reloading == true)
            {
                Reload();
            }
        }

    }

    // RELOADING
    void ReloadTriggered(int amountToPutInClip)
    {
        // Records how many rounds to load and starts the timer. The reload sound is skipped during
        // the launch sequence, but the reload itself still runs.
        reloading = true;
        reload_bulletCount = amountToPutInClip;

        WeaponType weaponUsed = global.player_weaponSelected[playerID];
        float reloadmod = global.player_weaponUpgrades_reloadSpeed[playerID, global.player_weaponInventorySelected[playerID]];
        // Each reload-speed upgrade level removes weaponUpgradePercent_reloadSpeed of the base
        // time. With a base of 2 s, level 2 and a percent of 0.1, 0.4 s is removed, giving 1.6 s.
        float timeRed = weaponUsed.reloadTime * (reloadmod * global.weaponUpgradePercent_reloadSpeed);

        global.player_reloadTime[playerID] = weaponUsed.reloadTime - timeRed;

        if (global.launchSequence_playing == false)
        {
            audioSource_reload.Play();
        }
    }

    /// <summary>
    /// Clearing reloading as well as the timer stops countdowns from completing a reload later.
    /// </summary>
    void ReloadCanceled()
    {
        reloading = false;
        reload_bulletCount = 0;
        global.player_reloadTime[playerID] = 0f;
    }

    /// <summary>
    /// For ammo categories, the rounds left in the clip return to reserve, then reload_bulletCount
    /// is taken out and placed in the clip. With clip 3, reserve 20 and a count of 12, reserve
    /// becomes 11 and clip 12. With clip 3, reserve 5 and a count of 5, reserve becomes 3 and clip
    /// 5.
    /// </summary>
    void Reload()
    {
        if (global.player_weaponSelected[playerID].category != 0)
        {
            global.player_ammo[playerID, global.player_weaponSelected[playerID].category - 1] += global.player_ammoInClip[playerID, global.player_weaponInventorySelected[playerID]];
            global.player_ammo[playerID, global.player_weaponSelected[playerID].category - 1] -= reload_bulletCount;
            global.player_ammoInClip[playerID, global.player_weaponInventorySelected[playerID]] = reload_bulletCount;
            reloading = false;
            reload_bulletCount = 0;
        }
        else
        {
            // Category 0 has no reserve pool and simply refills to clipSize.
            global.player_ammoInClip[playerID, global.player_weaponInventorySelected[playerID]] = global.player_weaponSelected[playerID].clipSize;
            reloading = false;
        }
    }
    // END RELOADING

    void ShootAttempt()
    {
        // Works out whether this frame should fire, plays the out-of-ammo and dry-shot sounds,
        // starts an automatic reload when firing on an empty clip, and finally calls Shoot when
        // every condition holds. On controllers it also keeps the trigger press and hold latches.
        bool timeBetweenShotsPassed = false;
        bool shoot = false;
        bool hasBulletInClip = false;
        bool auto = global.player_weaponSelected[playerID].automatic;

        // METHOD INPUT

        // SHOOT, GET PRESS DOWN
        bool pressDown = false;

        // SHOOT, GET HELD DOWN
        bool holdDown = false;

        // BOTH FOR KEYBOARD AND MOUSE
        if (!usingController)
        {
            pressDown = Input.GetMouseButtonDown(0);
            holdDown = Input.GetMouseButton(0);
        }

        // ONLY CONTROLLER
        else
        {
            // The trigger is analog, so past 0.5 counts as pulled. pressDown is true only on the
            // first frame above the threshold, and holdDown on every frame.
            if (Input.GetAxisRaw("Right Trigger " + controllerID.ToString()) > 0.5f)
            {
                if (!control_rTriggerPulled)
                {
                    pressDown = true;
                    control_rTriggerPulled = true;
                }

                holdDown = true;
                control_rTriggerHeld = true;
            }
            else
            {
                control_rTriggerPulled = false;
                control_rTriggerHeld = false;
            }
        }

        // Out-of-ammo sound: a fresh press with an empty clip and no reserve. Category 0 never
        // plays it.
        if (pressDown == true && global.player_weaponSelected[playerID].category != 0 && global.player_ammoInClip[playerID, global.player_weaponInventorySelected[playerID]] <= 0 && (global.player_ammo[playerID, global.player_weaponSelected[playerID].category - 1] <= 0))
        {
            audioSource_outOfAmmo.Play();
        }

        // Automatic weapons fire while held, gated by the cooldown checked below. Semi-automatic
        // weapons mark the cooldown as passed and fire on each press, so their rate is limited
        // only by how fast the player presses.
        if (auto)
        {
            shoot = holdDown;
        }
        else
        {
            timeBetweenShotsPassed = true;
            shoot = pressDown;
        }

        // IF IN RELOAD STATE AND PRESSED SHOOT, GIVE RELOAD CANCEL FEEDBACK
        if (pressDown == true && reloading == true)
        {
            // Pressing fire during a reload plays the dry-shot sound; the reload itself continues.
            audioSource_dryShot.Play();
        }

        if (global.player_ammoInClip[playerID, global.player_weaponInventorySelected[playerID]] > 0)
        {
            hasBulletInClip = true;
        }

        if (global.player_timeBetweenShots[playerID] <= 0f)
        {
            timeBetweenShotsPassed = true;
        }

        // AUTO RELOAD CODE
        if (holdDown == true && global.player_ammoInClip[playerID, global.player_weaponInventorySelected[playerID]] <= 0)
        {
            // Holding fire on an empty clip starts a reload, using the same amount rule as the
            // manual reload. Because this sets reloading, the Shoot check below is skipped this
            // frame.
            if (reloading == false)
            {
                if (global.player_weaponSelected[playerID].category == 0 | (global.player_weaponSelected[playerID].category != 0 && global.player_ammo[playerID, global.player_weaponSelected[playerID].category - 1] > 0))
                {
                    int amountToPutInClip = global.player_weaponSelected[playerID].clipSize;

                    if (global.player_weaponSelected[playerID].category != 0 && global.player_ammo[playerID, global.player_weaponSelected[playerID].category - 1] < global.player_weaponSelected[playerID].clipSize)
                    {
                        amountToPutInClip = global.player_ammo[playerID, global.player_weaponSelected[playerID].category - 1];
                    }

                    ReloadTriggered(amountToPutInClip);
                }
            }
        }

        // All four conditions must hold: cooldown passed, a round in the clip, a fire input for
        // this weapon type, and no reload in progress.
        if (timeBetweenShotsPassed == true && hasBulletInClip == true && shoot == true)
        {
            if (reloading == false)
            {
                Shoot();
            }
        }
    }

    /// <summary>
    /// Starts the weapon animation, takes ammoCostPerShot from the clip and spawns bulletsPerShot
    /// bullets, each with its own spread and lifetime. It then sets the cooldown, adds recoil
    /// knockback and plays a shot sound.
    /// </summary>
    void Shoot()
    {
        animation_shooting = true;
        if (global.player_weaponSelected[playerID].animationStopsWhenReleased == false)
        {
            animation_shooting_frame = 0;
            animation_shooting_time = animation_shooting_speedMax;
        }

        // The clip can drop below zero when ammoCostPerShot is larger than the rounds left, since
        // ShootAttempt only checks that the clip holds more than zero.
        global.player_ammoInClip[playerID, global.player_weaponInventorySelected[playerID]] -= global.player_weaponSelected[playerID].ammoCostPerShot;

        WeaponType weaponUsed = global.player_weaponSelected[playerID];

        // SPAWN AND SET BULLET
        GameObject bullet = weaponUsed.bulletType.bulletObject;

        for (int i = weaponUsed.bulletsPerShot; i > 0; i--)
        {
            // STORE ACCURACY AND DEFINE WHICH ANGLE THE BULLET HAS
            float accuracy = Random.Range(-weaponUsed.accuracyOffset, weaponUsed.accuracyOffset);
            // Spread is a uniform random yaw in degrees, between -accuracyOffset and
            // +accuracyOffset, added to the spawn point's rotation.
            Quaternion spawnRotation = bulletSpawnPoint.transform.rotation * Quaternion.Euler(new Vector3(0, accuracy, 0));

            // SPAWN BULLET BASED ON ANGLE
            GameObject bulletObject = Instantiate(bullet, bulletSpawnPoint.transform.position, spawnRotation);

            float time_timeAliveNoise = 0.7f;
            float time_timeAliveNoise2 = 1.4f;
            // Each bullet lives 0.7 to 1.4 times bulletTimeAlive, so a base of 1 s gives between
            // 0.7 s and 1.4 s.
            float bulletRandom = Random.Range(time_timeAliveNoise, time_timeAliveNoise2);
            float timeAlive_calculated = weaponUsed.bulletTimeAlive * bulletRandom;

            // STORE TEMPORARY VALUES DECIDED BY ONE SHOT
            float calculatedDamage = weaponUsed.damage;
            float mod_bulletSpeed = global.player_weaponUpgrades_bulletSpeed[playerID, global.player_weaponInventorySelected[playerID]];
            float mod_damage = global.player_weaponUpgrades_damage[playerID, global.player_weaponInventorySelected[playerID]];
            int mod_ricochet = global.player_weaponUpgrades_ricochet[playerID, global.player_weaponInventorySelected[playerID]];

            // DETERMINE IF DAMAGE IS HIGHER
            calculatedDamage = calculatedDamage * (1 + (mod_damage * global.weaponUpgradePercent_damage));

            // Bonus speed is base × percent × level, and the final speed below is base plus bonus.
            // A base of 20 with percent 0.1 and level 3 gives 20 + 6 = 26.
            float calculatedBulletSpeed = weaponUsed.bulletSpeed * (global.weaponUpgradePercent_bulletSpeed * mod_bulletSpeed);

            // DPS INSTEAD OF DAMAGE
            if (weaponUsed.damageInDPS == true)
            {
                // For DPS weapons damage is spread across shots: shotsPerSecond = 1 /
                // timeBetweenShots, so damage 50 with 0.1 s between shots becomes 5 per bullet.
                float shotsPerSecond = 1 / weaponUsed.timeBetweenShots;
                calculatedDamage = calculatedDamage / shotsPerSecond;
            }

            // WEAPON CATEGORY MOD
            if (weaponUsed.category == 0)
            {
                // Categories 0 to 3 each get their own global damage multiplier; any other
                // category keeps the calculated damage unchanged.
                calculatedDamage = calculatedDamage * global.quickMod_pistolDamage;
            }
            else if (weaponUsed.category == 1)
            {
                calculatedDamage = calculatedDamage * global.quickMod_shotgunDamage;
            }
            else if (weaponUsed.category == 2)
            {
                calculatedDamage = calculatedDamage * global.quickMod_machineGunDamage;
            }
            else if (weaponUsed.category == 3)
            {
                calculatedDamage = calculatedDamage * global.quickMod_hitechDamage;
            }

            // SET BULLET VARIABLES
            script_bullet bulletScript = bulletObject.GetComponent<script_bullet>();
            bulletScript.damage = calculatedDamage;
            bulletScript.timeAlive = timeAlive_calculated;
            // The bullet keeps its owner's position and ID at fire time, plus the ricochet upgrade
            // level, so bullet code can use them after the player moves or dies.
            bulletScript.bulletSpeed = weaponUsed.bulletSpeed + calculatedBulletSpeed;
            bulletScript.knockbackAmount = weaponUsed.bulletKnockback;
            bulletScript.knockbackDirection = bulletSpawnPoint.transform.forward;
            bulletScript.weaponType = weaponUsed;
            bulletScript.bulletType = weaponUsed.bulletType;
            bulletScript.positionOfPlayerWhoShotMe = gameObject.transform.position;
            bulletScript.idOfPlayerWhoShotMe = playerID;
            bulletScript.weaponUpgrades_ricochet = mod_ricochet;
        }


        // Each fire-rate upgrade level removes weaponUpgradePercent_timeBetweenShots of the base
        // interval. A base of 0.5 s at level 2 with 0.1 per level gives a cooldown of 0.4 s.
        float modifier = global.player_weaponUpgrades_timeBetweenShots[playerID, global.player_weaponInventorySelected[playerID]];
        float timeRed = weaponUsed.timeBetweenShots * (global.weaponUpgradePercent_timeBetweenShots * modifier);

        // SET SHOOTING COOLDOWN
        global.player_timeBetweenShots[playerID] = weaponUsed.timeBetweenShots - timeRed;

        // ADD KNOCKBACK
        addKnockback(weaponUsed.knockbackAmount);

        // PLAY SOUND
        PlayShootSound();
    }

    /// <summary>
    /// Adds recoil to the shared knockback and points it along (-RHorizontal, 0, RVertical) read
    /// from this controller's right stick, whatever the current input device.
    /// </summary>
    void addKnockback(float amount)
    {
        Vector3 aimingDir = new Vector3(-Input.GetAxisRaw("RHorizontal " + controllerID.ToString()), 0, Input.GetAxisRaw("RVertical " + controllerID.ToString()));

        global.player_knockback[playerID] += amount;
        global.player_knockbackDirection[playerID] = aimingDir;
    }

    /// <summary>
    /// Exponential decay: each frame removes knockback × world_knockbackDecay × deltaTime. With a
    /// decay of 5 at dt 0.02, knockback keeps 90% per frame, and below 0.075 it snaps to zero and
    /// the direction resets.
    /// </summary>
    void decayKnockback()
    {
        global.player_knockback[playerID] -= global.player_knockback[playerID] * global.world_knockbackDecay * Time.deltaTime;

        if (global.player_knockback[playerID] <= 0.075f)
        {
            global.player_knockback[playerID] = 0f;
            global.player_knockbackDirection[playerID] = Vector3.zero;
        }
    }

    /// <summary>
    /// The reload icon is visible exactly while reloading. Its frame follows the remaining reload
    /// time, so the animation runs from the last frame toward frame 0.
    /// </summary>
    void updateVisualSprites()
    {
        playerReloadingSprite.enabled = reloading;

        if (global.player_weaponSelected[playerID] != global.lib_weapons[0])
        {
            int arrayLength = global.animationLib_reloading.Length - 1;
            // With 9 sprites (arrayLength 8), reloadTime 2 and 1.5 s remaining, frame floor(0.75 ×
            // 8) = 6 is shown. Upgraded reloads start below 1.0 and so skip the highest frames.
            int calculatedFrame = Mathf.FloorToInt(global.player_reloadTime[playerID] / global.player_weaponSelected[playerID].reloadTime * arrayLength);

            if (calculatedFrame >= 0 && calculatedFrame <= arrayLength)
            {
                playerReloadingSprite.sprite = global.animationLib_reloading[calculatedFrame];
            }
        }
    }

    /// <summary>
    /// Plays the current weapon's shot sound on the first idle channel of four, with random pitch
    /// between 0.8 and 1.2. If all four are busy it takes over the channel after the last forced
    /// one.
    /// </summary>
    void PlayShootSound()
    {
        for (int i = 0; i < audioSource_shoot.Length; i++)
        {
            if (audioSource_shoot[i].isPlaying == false)
            {
                audioSource_shoot[i].clip = global.player_weaponSelected[playerID].sound_shoot;
                audioSource_shoot[i].pitch = Random.Range(0.8f, 1.2f);
                audioSource_shoot[i].Play();
                return;
            }
        }

        // ELSE FORCE THE NEXT CHANNEL
        {
            // Round robin over the four channels: after a forced channel 3 the next is 0. The
            // forced channel keeps whatever pitch it had from its last normal play.
            int calculatedChannel = audio_lastForcedChannel + 1;

            if (calculatedChannel >= audioSource_shoot.Length)
            {
                calculatedChannel = 0;
            }

            audioSource_shoot[calculatedChannel].clip = global.player_weaponSelected[playerID].sound_shoot;
            audioSource_shoot[calculatedChannel].Play();
            audio_lastForcedChannel = calculatedChannel;
        }
    }

    /// <summary>
    /// Reads the A button directly from this controllerID, not from control_a. Within 1 unit and
    /// not holding the bomb, A picks it up, taking it from another holder first if needed; while
    /// holding it, A drops it.
    /// </summary>
    void bombInteraction()
    {
        float bombDistance = Vector3.Distance(global.bombLocation, transform.position);

        bool controllerInput = Input.GetButtonDown("A " + controllerID.ToString());

        if (bombDistance <= 1f & controllerInput == true && global.player_holdingBomb[playerID] == false)
        {
            if (global.bombHeld == false)
            {
                global.playerPickedUpBomb(playerID);
            }
            else
            {
                global.playerDroppedBomb();
                global.playerPickedUpBomb(playerID);
            }
        }
        else if (global.player_holdingBomb[playerID] == true & controllerInput == true)
        {
            global.playerDroppedBomb();
        }
    }

    /// <summary>
    /// Runs each intermission frame. Players on controller 0 trigger the character-select
    /// transition immediately; others toggle their ready flag with Back.
    /// </summary>
    void skipIntermission()
    {
        // controllerID 0 calls sceneManage_goToCharacterSelect on every intermission frame while
        // this branch is reached.
        if (controllerID == 0)
        {
            Debug.Log("The controller id is 0 so let's go to the character select.");
            global.sceneManage_goToCharacterSelect();
        }
        else
        {
            if (Input.GetButtonDown("Back " + controllerID.ToString()) == true)
            {
                global.player_readyForWave[playerID] = !global.player_readyForWave[playerID];
            }
        }
    }

    /// <summary>
    /// Touching a trigger tagged Weapon records the weapon type and its GameObject in this player's
    /// Globals slots for other code to use.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // IF WEAPON COLLIDES WISH PLAYERS, GRAB THE WEAPON INFORMATION AND SHOW COMPATIBLE INFORMATION
        if (other.tag == "Weapon")
        {
            global.player_touchingWeapon[playerID] = true;
            global.player_touchingWeaponID[playerID] = other.GetComponent<script_weaponObject>().weapon;
            global.player_touchingWeaponInstanceID[playerID] = other.gameObject;
        }
    }

    /// <summary>
    /// Leaving a weapon trigger clears only the touching flag; the recorded weapon type and
    /// instance stay as they were.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Weapon")
        {
            global.player_touchingWeapon[playerID] = false;
        }
    }
}
