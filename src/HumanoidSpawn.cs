/*
 * Editor-set offset for a humanoid spawn, with no behaviour of its own.
 */
using UnityEngine;

public class HumanoidSpawn : MonoBehaviour
{
	public float offset;
}
