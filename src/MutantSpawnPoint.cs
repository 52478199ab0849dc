/*
 * Editor-set trajectory list and random value for a mutant spawn point.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutantSpawnPoint : MonoBehaviour
{
	public List<EnemyTrajectory> trajectory;
	public float randomVal;
}
