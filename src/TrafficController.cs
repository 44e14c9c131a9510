/*
 * Spawns a random car prefab at a random spawn point after each random delay, and parents each new
 * car under this object; Start sets the first deadline, and Update spawns and sets the next one
 * each time it passes.
 */
using UnityEngine;

public class TrafficController : MonoBehaviour {

    public float minTime;
    public float maxTime;

    public GameObject[] cars;
    public Transform[] spawnPoints;

    private float _nextSpawnTime;
    
    void Start () {

        SetNextSpawnTime();

    }

    void Update () {
		
        if (Time.time >= _nextSpawnTime) {

            SpawnCar();
            SetNextSpawnTime();

        }
        
    }

    private void SpawnCar() {

        var car = cars[Random.Range(0, cars.Length)];
        var spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
        
        var newCar = Instantiate(car, spawnPoint.position, spawnPoint.rotation) as GameObject;
        newCar.transform.SetParent(transform);

    }

    private void SetNextSpawnTime() {

        // Float Random.Range picks a delay between minTime and maxTime, so with 2 and 5 the next
        // car appears 2 to 5 seconds from now.
        _nextSpawnTime = Time.time + Random.Range(minTime, maxTime);

    }

}
