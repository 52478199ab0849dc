/*
 * Moves a mutant along waypoints taken from its parent MutantSpawnPoint, then stands there dealing
 * melee damage. Start copies the waypoints, inserts the starting pose as waypoint 0, jitters each
 * non-fixed X and works out per-frame X, Z and rotation steps for each leg. In RUN, Update applies
 * the current leg's steps to prevPos, adds a small sway to the shown X, and moves to the next leg
 * once Z reaches the waypoint. HIT keeps moving, scaled by Speed, for one second; after the last
 * waypoint the mutant attacks until the game completes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A waypoint holds a target Z, X and Y rotation R; fixedPoint exempts X from jitter. The Step
/// values are per-frame increments filled in by MutantEnemy.Start.
/// </summary>
[System.Serializable]
public class EnemyTrajectory
{
	public float Z;
	public float X;
	public float R;
	public bool fixedPoint;
	
	
	public float StepX { get; set; }
	public float StepZ { get; set; }
	public float StepR { get; set; }
}

public class MutantEnemy : BaseEnemy
{
	public float EndZ;
	private List<EnemyTrajectory> trajectory;

	protected override void Awake ()
	{
		base.Awake ();
		transform.localPosition = Vector3.zero;
	}

	private int currentTraj;
	
	private float stepX;
	private float stepZ;
	private float stepR;
	
	protected override void Start ()
	{
		base.Start ();
		// The list belongs to the spawn point. It is swapped for a copy below, so per-mutant
		// jitter and steps never change the shared list.
		trajectory = transform.parent.GetComponent<MutantSpawnPoint>().trajectory;
		descHealth = ConfigController.FindFloat("Mutant. Health*");
		Type = EnemyType.MUTANT;
		float randomVal = transform.parent.GetComponent<MutantSpawnPoint>().randomVal;
		// The start X is offset at random within plus or minus randomVal.
		transform.localPosition = Vector3.zero + new Vector3(Random.RandomRange(-randomVal, randomVal), 0, 0);
		transform.localEulerAngles = Vector3.zero;
		Health = Mathf.CeilToInt(descHealth);
		Sleep = false;
		SetAlpha (transform, 0f, 0f);
		SetAlpha (transform, 1f, 1f);
		state = State.NONE;


		speedDiff = ConfigController.FindFloat ("Mutant. diff speed*");

		shootPeriod = ConfigController.FindFloat("Mutant. Damage frequency*");
		walkingSpeed = ConfigController.FindFloat("Mutant. Walking speed*");

		ChangeState(State.RUN);
		timer = 0f;
		
		List<EnemyTrajectory> newTraj = new List<EnemyTrajectory>();
		
		foreach (EnemyTrajectory et in trajectory)
		{
			newTraj.Add(new EnemyTrajectory(){X = et.X, Z = et.Z, fixedPoint = et.fixedPoint, R = et.R});
		}
		
		trajectory = newTraj;
		
		prevPos = transform.localPosition;
		// The starting pose becomes leg origin 0, and currentTraj starts at 1 so the first leg
		// heads to the first configured waypoint.
		trajectory.Insert(0, new EnemyTrajectory(){Z = prevPos.z, X = prevPos.x, R = transform.localEulerAngles.y});
		
		
		EnemyTrajectory prev = null;
		
		// Steps are applied once per frame without Time.deltaTime, so this value becomes distance
		// per frame.
		walkingSpeed /= 4f;
		
		foreach (EnemyTrajectory et in trajectory)
		{
			if (prev != null)
			{
				et.X +=  et.fixedPoint ? 0 : Random.RandomRange(-0.3f, 0.3f);
				float distance = Vector2.Distance(new Vector2(et.X, et.Z), new Vector2(prev.X, prev.Z));
				// Example: from (0,0) to (0.6,0.8) with walkingSpeed 0.1, distance is 1, StepX
				// 0.06 and StepZ 0.08. The leg takes 10 frames, so an R change of 30 gives StepR
				// 3.
				et.StepX = Mathf.Sign(et.X - prev.X) * (walkingSpeed/distance * Mathf.Abs(prev.X - et.X));
				et.StepZ = Mathf.Sign(et.Z - prev.Z) * (walkingSpeed/distance * Mathf.Abs(prev.Z - et.Z));
				
				// Number of frames the leg takes: it ends when Z is reached, after dZ / StepZ =
				// distance / walkingSpeed frames. The rotation change is spread evenly over them.
				float time = distance / walkingSpeed;
				float dR = et.R - prev.R;

				et.StepR = dR / time;
			}
			prev = et;
		}

		currentTraj = 1;
	}
	
	public override void Bang (bool headshotShoot)
	{
		base.Bang (headshotShoot);
		if (! IsDead)
		{
			ChangeState(State.HIT);
		}
	}
	
	private Vector3 prevPos;
	
	private float shootPeriod;
	private float lastShootTime;
	private float walkingSpeed;
	
	private State state;
	private State prevState;
	
	private float timer;
	
	private float waitTimer;
	
	private float speedDiff;

	protected override void Update ()
	{
		base.Update ();
		
		if (IsDead)
			return;
		
		if (! GameController.Play)
		{
			SoundManager.Stop(transform);
			return;
		}
		switch (state)
		{
		case State.RUN:
		{
			// Speed is reset to 1 on every running frame.
			Speed = 1f;
			timer += Time.deltaTime;

			Vector3 localRot = transform.localEulerAngles;
			localRot.y += trajectory[currentTraj].StepR;
			transform.localEulerAngles = localRot;
			// prevPos carries the path position without sway, so the sway never builds up.
			Vector3 localPos = prevPos;
			localPos.z += trajectory[currentTraj].StepZ;
			localPos.x += trajectory[currentTraj].StepX;
			prevPos = localPos;


			// The sway adds at most 1/150 of a unit to the shown X only.
			localPos.x += Mathf.Sin(timer + Random.Range(0, 5))/150f;
			transform.localPosition = localPos;
			// The test is >=, so a leg ends on the frame Z reaches or passes the waypoint. After
			// the last waypoint the mutant switches to ATTACK.
			if (localPos.z >= trajectory[currentTraj].Z)
			{
				Debug.Log(name + " "+localPos.x + " "+localPos.z);
				localPos.z = trajectory[currentTraj].Z;

				transform.localPosition = localPos;
				currentTraj++;
				if (currentTraj > trajectory.Count - 1)
				{
					ChangeState(State.ATTACK);
				}
			}
		}
			break;
		case State.ATTACK:
		{
			if (GameController.GameComplete){
				ChangeState(State.IDLE);
			}
			// lastShootTime is zeroed on entry, so damage usually lands at once. After that it
			// repeats every shootPeriod seconds.
			if (lastShootTime + shootPeriod < Time.time)
			{
				lastShootTime = Time.time;
				GameController.Instance.Damage(Mathf.CeilToInt(ConfigController.FindFloat ("Mutant. Damage*")), EnemyAttackType.MutantMelee, transform.position);
			}
		}
			break;
		case State.HIT:
			waitTimer -= Time.deltaTime;
			
			if (waitTimer <= 0f)
			{
				// Going back to ATTACK zeroes lastShootTime again, so a hit while attacking brings
				// the next damage tick forward.
				ChangeState(prevState);
			}
			// A mutant hit while running keeps moving along its leg, scaled by the Speed factor.
			if (prevState == State.RUN)
			{
				timer += Time.deltaTime;

				Vector3 localRot = transform.localEulerAngles;
				localRot.y += trajectory[currentTraj].StepR * Speed;
				transform.localEulerAngles = localRot;
				Vector3 localPos = prevPos;
				localPos.z += trajectory[currentTraj].StepZ * Speed;
				localPos.x += trajectory[currentTraj].StepX * Speed;
				prevPos = localPos;


				localPos.x += Mathf.Sin(timer + Random.Range(0, 5))/150f;
				transform.localPosition = localPos;
				if (localPos.z >= trajectory[currentTraj].Z)
				{
					localPos.z = trajectory[currentTraj].Z;

					transform.localPosition = localPos;
					currentTraj++;
					if (currentTraj > trajectory.Count - 1)
					{
						ChangeState(State.ATTACK);
					}
				}
			}
			
			break;
		}
	}
	
	public enum State
	{
		NONE,
		RUN,
		ATTACK,
		HIT,
		IDLE,
		DEAD
	}
	
	public override void Death (bool headShotShoot, bool count = true,  string animNormName = "",  string animHeadName = "" )
	{
		ChangeState(State.DEAD); 
		base.Death (headShotShoot, count, "Death", "DeathHeadshot");
	}
	
	private void ChangeState(State s)
	{
		// HIT may re-enter to restart its one-second timer, and prevState keeps the state from
		// before the first hit.
		if (state != s || s == State.HIT)
		{
			if (state != State.HIT)
				prevState = state;
			state = s;
			
			switch(state)
			{
			case State.ATTACK:
				SoundManager.Stop(transform);
				SoundManager.Play(Sound.SOUND_MUTANT_MELEE_ATTACK, 2f, true, 0f, transform);
				ChangeAnimation("Attack", true);
				lastShootTime = 0f;
				break;
			case State.RUN:
				SoundManager.Stop(transform);
				SoundManager.Play(Sound.SOUND_MUTANT_RUN, 3f, true, 0f, transform, speedDiff * 25f);
				ChangeAnimation("Run", true);
				break;
			case State.HIT:
				// The in-range sound is started only if it is not already playing, so repeated
				// hits do not restart it.
				if (!SoundManager.IsPlaying(Sound.SOUND_MUTANT_IN_RANGE, transform))
				{
					SoundManager.Stop(transform);
					SoundManager.Play(Sound.SOUND_MUTANT_IN_RANGE, 3f, true, 0f, transform);
				}
				ChangeAnimation("Hit", true);
				waitTimer = 1f;
				break;
			case State.IDLE:
				ChangeAnimation("Idle", true);
				SoundManager.Stop(transform);
				break;
			case State.DEAD:
				SoundManager.Stop(transform);
				SoundManager.Play(Sound.SOUND_MUTANT_DEATH, 3f, false, 0f, transform);
				break;
			}
		}
	}

}
