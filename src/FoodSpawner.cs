/*
 * Once the dialogue is ready, a random food prefab spawns at a random spawn point after a random
 * delay, and then a new delay begins.
 */
using UnityEngine;

public class FoodSpawner : MonoBehaviour
{
    [SerializeField] private GameObject[] foodPrefab;
    [SerializeField] private Transform[] spawners;
    [SerializeField] private float spawnInterval = 3f;

    private float timer;
    private float currentInterval;

    private void Update()
    {
        if(Dialogue.instance.isReady == false) return;

        // The threshold is drawn once, as each wait begins, from 1 to spawnInterval seconds.
        if (timer == 0) currentInterval = Random.Range(1f, spawnInterval);
        timer += Time.deltaTime;
        if (timer >= currentInterval)
        {
            // Resetting to exactly zero is what makes the next frame draw a fresh interval.
            timer = 0;
            SpawnFood();
        }
    }

    private void SpawnFood()
    {
        // Integer Random.Range excludes the length, so every index in the array can be picked.
        Transform spawnPos = spawners[Random.Range(0, spawners.Length)];
        Instantiate(foodPrefab[Random.Range(0, foodPrefab.Length)], spawnPos.position, spawnPos.rotation);
    }
}
