/*
 * Plain data component holding editor-set X ranges and Z step limits for a bug spawn point, with
 * no behaviour.
 */
using UnityEngine;

public class BugSpawnPoint : MonoBehaviour
{
	public float MinStartX = -4f;
	public float MaxStartX = 4f;
	public float MinEndX = -2f;
	public float MaxEndX = 2f;
	public float FirstX;
	public float FirstZ;
	public float ZAttack;
	public float ZAttackStart;
	public float ZAttackStop;
	public float ZStepMin = 1f;
	public float ZStepMax = 2f;
}
