/*
 * Picks a spawn group for a level from the prefabs whose SpawnGroupInfo level range includes that
 * level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class EnemyPool : MonoBehaviour
{
    public List<GameObject> enemies;

    public SpawnGroupInfo NextEnemy(int level = 1)
    {
        List<GameObject> filteredEnemies = enemies.Where(i =>
                                                         {
                                                             SpawnGroupInfo eGroupInfo = i.GetComponent<SpawnGroupInfo>();
                                                             // Both bounds are inclusive.
                                                             if (eGroupInfo.minLevel > level) return false;
                                                             if (eGroupInfo.maxLevel < level) return false;

                                                             return true;
                                                         }).ToList();

        // The roll of 0 to 199 is folded onto the candidates; with three candidates, indexes 0 and
        // 1 get 67 rolls each and index 2 gets 66.
        int n = UnityEngine.Random.Range(0, 200);

        return filteredEnemies[n % filteredEnemies.Count].GetComponent<SpawnGroupInfo>();
    }
}
