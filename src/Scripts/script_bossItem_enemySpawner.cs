/*
 * Asks the scene's AI spawner for a random number of each enemy type, unless the scene is already
 * over its enemy limit, then removes itself.
 */
using UnityEngine;

public class script_bossItem_enemySpawner : MonoBehaviour {

    [SerializeField]
    private GameObject[] enemyTypes;

    [SerializeField]
    private int[] minCount;

    [SerializeField]
    private int[] maxCount;

    [SerializeField]
    private int maxEnemyCount;

    private void Awake() {
        // Exactly maxEnemyCount existing enemies still lets spawning go ahead.
        if(GameObject.FindGameObjectsWithTag("Enemy").Length > maxEnemyCount) {
            return;
        }

        for(int i = 0; i < enemyTypes.Length; i++) {
            // The integer Range excludes its maximum, so a min of 2 and a max of 5 give 2 to 4.
            var count = Random.Range(minCount[i], maxCount[i]);
            FindObjectOfType<script_spawnAI>().externalSpawnEnemy(enemyTypes[i], count);
        }
    }

    private void Start() {
        Destroy(gameObject);
    }
}
