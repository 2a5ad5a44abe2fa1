/*
 * Keeps at most one anomaly in the scene. A coroutine started in Start spawns a random prefab at a
 * random spawn point right away, then again every spawnInterval seconds, destroying the previous
 * instance first. Other code reads the live instance through GetCurrentTarget, which returns null
 * when there is none.
 */
using System.Collections;
using UnityEngine;

public class AnomalyManager : MonoBehaviour
{
    [Header("Настройки спавна")]
    public GameObject[] anomalyPrefabs;

    public Transform[] spawnPoints;

    [Header("Состояние")]
    public GameObject currentActiveAnomaly;

    public float spawnInterval = 60f;

    void Start()
    {
        StartCoroutine(SpawnRoutine());
    }
    

    IEnumerator SpawnRoutine()
    {
        while (true)
        {
            SpawnNewAnomaly();
            // WaitForSeconds counts scaled time, so spawning stops while Time.timeScale is 0.
            yield return new WaitForSeconds(spawnInterval);
        }
    }

    void SpawnNewAnomaly()
    {
        if (currentActiveAnomaly != null)
        {
            Destroy(currentActiveAnomaly);
        }

        if (anomalyPrefabs.Length == 0 || spawnPoints.Length == 0)
        {
            Debug.LogWarning("Заполни массивы префабов и точек спавна в AnomalyManager!");
            return;
        }

        // The int overload of Random.Range excludes its upper bound, so indexes run from 0 to
        // Length - 1.
        GameObject selectedPrefab = anomalyPrefabs[Random.Range(0, anomalyPrefabs.Length)];
        Transform selectedPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];

        currentActiveAnomaly = Instantiate(selectedPrefab, selectedPoint.position, selectedPoint.rotation);
        
        Debug.Log($"<color=cyan>Аномалия призвана:</color> {currentActiveAnomaly.name} в точке {selectedPoint.name}");
    }

    public Transform GetCurrentTarget()
    {
        return currentActiveAnomaly != null ? currentActiveAnomaly.transform : null;
    }
}
