/*
 * Lets a hit part find its enemy: the object itself or its nearest ancestor holding a BaseEnemy,
 * else null.
 */
using UnityEngine;

public class EnemyOrgan : BaseMonoBehaviour
{
	public bool Headshot;

	public BaseEnemy GetBaseEnemy()
	{
		if (transform.GetComponent<BaseEnemy>())
		{
			return transform.GetComponent<BaseEnemy>();
		}
		Transform parent = this.transform.parent;
		while(parent != null && parent.GetComponent<BaseEnemy>() == null)
		{
			parent = parent.transform.parent;
		}

		if (parent != null)
		{
			return parent.GetComponent<BaseEnemy>();
		}
		return null;
	}
}
