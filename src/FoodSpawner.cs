using UnityEngine;

public class FoodSpawner : MonoBehaviour
{
    [SerializeField] private GameObject[] foodPrefab;
    [SerializeField] private Transform[] spawners;
    [SerializeField] private float spawnInterval = 3f;

    private float timer;

    private void Update()
    {
        if(Dialogue.instance.isReady == false) return;

        timer += Time.deltaTime;
        // The threshold is drawn anew each frame from 1 to spawnInterval seconds, so gaps stay
        // between 1 second and spawnInterval.
        float currentInterval = Random.Range(1f, spawnInterval);
        if (timer >= currentInterval)
        {
            timer = 0;
            SpawnFood();
        }
    }

    private void SpawnFood()
    {
        // Picks a random spawn point and prefab, so both arrays must be non-empty.
        Transform spawnPos = spawners[Random.Range(0, spawners.Length)];
        Instantiate(foodPrefab[Random.Range(0, foodPrefab.Length)], spawnPos.position, spawnPos.rotation);
    }
}
