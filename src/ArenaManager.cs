using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the root of an arena prefab: the arena's centre and the spots cars start from.
/// </summary>
public class ArenaManager : MonoBehaviour {

    public Transform mapCenter;
    [SerializeField] List<Transform> spawnPoints = new List<Transform>();
    [SerializeField] float spawnRadius = 20f;

    /// <summary>
    /// Start spot of the index-th car; without enough spawn points the cars stand on a circle round
    /// the centre, facing it.
    /// </summary>
    public void SpawnPoint(int index, int count, out Vector3 position, out Quaternion rotation) {
        if (index < spawnPoints.Count && spawnPoints[index]) {
            position = spawnPoints[index].position;
            rotation = spawnPoints[index].rotation;
            return;
        }
        Vector3 center = mapCenter ? mapCenter.position : transform.position;
        float angle = 360f * index / Mathf.Max(1, count);
        position = center + Quaternion.Euler(0, angle, 0) * Vector3.forward * spawnRadius;
        rotation = Quaternion.LookRotation(center - position);
    }
}
