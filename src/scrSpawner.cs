/*
 * Spawns enemies while no dialog runs. Every spawnRate seconds it creates a random prefab from
 * Enemy, as long as fewer than MaxEnemies objects are tagged SpawnedEnemies. Each one appears 9
 * units left or right of the camera (50/50) at a height from the camera's y up to 3.5 above, z
 * 0.5.
 */
using UnityEngine;

public class scrSpawner : MonoBehaviour {
    private GameObject cam;
    private float xCamPos;
    private float yCamPos;
    private float random;
    private Vector3 whereToSpawn;
    private int Enemies;
    public GameObject[] Enemy;
    public GameObject thisEnemy;
    private scrEnemy scrEnemy;

    public float spawnRate = .2f;
    private float nextSpawn = .2f;
    public int MaxEnemies = 7;

    private void Start() {
        cam = GameObject.FindGameObjectWithTag("MainCamera");
    }

    private void Update() {
        //max spawn
        Enemies = GameObject.FindGameObjectsWithTag("SpawnedEnemies").Length;

        //spawn
        xCamPos = cam.transform.position.x;
        yCamPos = cam.transform.position.y;

        if (!scrControl.Instance.Player.isDialog) {
            Spawner();
        }
    }//Update

    //SpawnedEnemy
    private void Spawner() {
        // Counted once per Update, so at most one spawn per frame; with 6 present and MaxEnemies
        // 7, one more appears and then the cap holds.
        if ((Enemies < MaxEnemies) && Time.time > nextSpawn) {
            nextSpawn = Time.time + spawnRate;
            random = Random.value;
            if (random > 0.5) {
                whereToSpawn = new Vector3(xCamPos - 9, Random.Range(yCamPos, yCamPos + 3.5f), .5f);
            }
            else {
                whereToSpawn = new Vector3(xCamPos + 9, Random.Range(yCamPos, yCamPos + 3.5f), .5f);
            }

            thisEnemy = Instantiate(Enemy[Random.Range(0, Enemy.Length)], whereToSpawn, Quaternion.identity);
            // This tag feeds the count above and lets scrControl.DestroyAllEnemies find the enemy.
            thisEnemy.gameObject.tag = "SpawnedEnemies";
            scrEnemy = thisEnemy.GetComponent<scrEnemy>();
            scrEnemy.isSpawned = true;
        }
    }
}
