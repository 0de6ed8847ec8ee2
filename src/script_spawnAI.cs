using UnityEngine;

/// <summary>
/// Runs the cycle of intermission and waves. state holds only "Intermission" or "WaveRun", and
/// Update compares it as a string.
/// </summary>
public class script_spawnAI : MonoBehaviour
{
    private Globals global;
    private script_musicControl musicControl;

    [HideInInspector]
    public int currentWave;
    [HideInInspector]
    public string state = "Intermission";
    [HideInInspector]
    public GameObject bossObject;

    [Header("Waves")]
    [SerializeField] private float intermissionTime = 30f;
    [SerializeField] private GameObject[] enemyTypes;
    [SerializeField] private int enemiesPerWave = 2;
    [SerializeField] private Transform[] spawnPoints;

    [Header("Boss")]
    [SerializeField] private int bossWave = 15;
    [SerializeField] private GameObject bossIntro;
    [SerializeField] private GameObject boss;
    [SerializeField] private Vector3 bossPosition;
    [SerializeField] private string bossName;

    private float intermissionTimeLeft;

    private void Awake()
    {
        global = GameObject.Find("Globals").GetComponent<Globals>();
    }

    void Start()
    {
        musicControl = FindObjectOfType<script_musicControl>();
        StartIntermission();
    }

    void Update()
    {
        if (state == "Intermission")
        {
            UpdateIntermission();
        }
        else if (!global.boss_inBossFight && GameObject.FindGameObjectsWithTag("Enemy").Length == 0)
        {
            EndWave();
        }
    }

    void StartIntermission()
    {
        state = "Intermission";
        global.intermission = true;
        global.resetPlayerReady();
        intermissionTimeLeft = intermissionTime;
    }

    void UpdateIntermission()
    {
        // The countdown waits for the launch cutscene
        if (global.launchSequence_playing)
        {
            return;
        }

        intermissionTimeLeft -= Time.deltaTime;
        // Rounded up, so 0.2 seconds left still shows 1 and the display reaches 0 only when the
        // countdown is spent.
        global.hud_displayIntermissionTime(Mathf.CeilToInt(intermissionTimeLeft));

        // Starts false when playerCount is 0, so with no players only the timer can start the
        // wave.
        bool allPlayersReady = global.playerCount > 0;
        for (int i = 0; i < global.playerCount; i++)
        {
            if (!global.player_readyForWave[i])
            {
                allPlayersReady = false;
            }
        }

        if (intermissionTimeLeft <= 0f || allPlayersReady)
        {
            StartWave();
        }
    }

    void StartWave()
    {
        // The wave number goes up before the boss check, so the boss arrives on the wave whose
        // number equals bossWave. After WaveRestart(14) the next wave is 15.
        currentWave++;
        state = "WaveRun";
        global.intermission = false;
        global.flawlessRound = true;
        global.hud_displayWaveCount(currentWave);
        musicControl.PlayRoundMusic();

        if (currentWave == bossWave)
        {
            script_bossIntro intro = Instantiate(bossIntro, Vector3.zero, Quaternion.identity).GetComponent<script_bossIntro>();
            intro.bossObject = boss;
            intro.bossPosition = bossPosition;
            intro.spawnAIReference = this;
            global.boss_inBossFight = true;
            global.hud_displayBossHealthbar(bossName);
            // The boss wave spawns no regular enemies.
            return;
        }

        // More enemies with each wave
        for (int i = 0; i < enemyTypes.Length; i++)
        {
            // For each type, the count is enemiesPerWave times the wave number. With 2 per wave
            // and 3 types, wave 4 spawns 8 of each, 24 in all.
            externalSpawnEnemy(enemyTypes[i], enemiesPerWave * currentWave);
        }
    }

    void EndWave()
    {
        StartIntermission();
        musicControl.PlayRoundEndMusic();

        // StartWave sets this to true, so it stays true only if nothing cleared it during the
        // wave.
        if (global.flawlessRound)
        {
            global.flawlessVictory();
        }
    }

    public void externalSpawnEnemy(GameObject enemy, int count)
    {
        for (int i = 0; i < count; i++)
        {
            // The int overload of Random.Range excludes its upper bound, so every spawn point can
            // be picked. spawnPoints must not be empty.
            Transform spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
            Instantiate(enemy, spawnPoint.position, spawnPoint.rotation);
        }
    }

    /// <summary>
    /// The wave argument is the number before the one to be played, because StartWave adds one. The
    /// boss is destroyed here as well, since it may not carry the "Enemy" tag.
    /// </summary>
    public void WaveRestart(int wave)
    {
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            Destroy(enemy);
        }
        if (bossObject != null)
        {
            Destroy(bossObject);
        }

        currentWave = wave;
        StartIntermission();
    }

    public void BossKilledAnimationEnd()
    {
        global.boss_inBossFight = false;
        global.hud_closeBossHealthbar();
        musicControl.StopBossMusic();

        global.UnlockMaps();
        global.UnlockHero();

        global.fadeToBlack_whereTo = "map_hub";
        global.FadeToBlack();

        // Round-end posts on their own call, so a failed post can't cut the kill cutscene short
        global.Invoke("networkSubmitEndOfRound", 0f);
    }
}
