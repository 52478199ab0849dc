/*
 * Runs a bug enemy as a per-frame state machine. Start copies the path limits from the
 * BugSpawnPoint two levels up and reads tuning values from ConfigController. Update then advances
 * the current State, and ChangeState sets the animation, sound and timers when a state is entered.
 * The bug zigzags forward in local Z between left and right X limits that narrow linearly toward
 * ZAttack. While it is inside the Z attack band it may stop at random to fire a volley of bullets.
 * Once it reaches ZAttack it stays there and deals melee damage at a fixed interval; Bang
 * interrupts any state with HIT for one second.
 */
using UnityEngine;

public class BugEnemy : BaseEnemy 
{
	public GameObject bulletPrefab;
	
	private float MinStartX = -4f;
	private float MaxStartX = 4f;
	private float MinEndX = -2f;
	private float MaxEndX = 2f;
	private float ZStepMin = 1f;
	private float ZStepMax = 2f;
	private float ZAttack;
	private float ZAttackStart;
	private float ZAttackStop;

	private float FirstX;
	private float FirstZ;
	
	private bool first = true;
	private void Start ()
	{
		base.Start ();
		// The spawn point is read from the grandparent transform, so a bug must be spawned two
		// levels beneath a BugSpawnPoint. Zeroing localPosition puts it at its parent's origin,
		// where the path maths starts.
		BugSpawnPoint bugSpawn = transform.parent.parent.GetComponent<BugSpawnPoint>();	
		transform.localPosition = Vector3.zero;

		MinStartX = bugSpawn.MinStartX;
		MinEndX = bugSpawn.MinEndX;
		MaxStartX = bugSpawn.MaxStartX;
		MaxEndX = bugSpawn.MaxEndX;
		ZStepMin = bugSpawn.ZStepMin;
		ZStepMax = bugSpawn.ZStepMax;
		ZAttack = bugSpawn.ZAttack;
		ZAttackStart = bugSpawn.ZAttackStart;
		ZAttackStop = bugSpawn.ZAttackStop;
		FirstX = bugSpawn.FirstX;
		FirstZ = bugSpawn.FirstZ;

		Type = EnemyType.BUG;
		// nextX is only ±1 here, to pick a random first side; direction takes its sign, and
		// CHANGE_DIRECTION overwrites nextX.
		nextX = Random.value < 0.5f ? 1: -1;
		direction = nextX < 0 ? -1 : 1;
		speedDiff = ConfigController.FindFloat ("Bug. diff speed*");

		ChangeState (State.CHANGE_DIRECTION);
		// Health is rounded up, so a configured 2.3 gives 3.
		descHealth = Mathf.CeilToInt(ConfigController.FindFloat ("Bug. Health*"));
		Health = (int)descHealth;
		speed = ConfigController.FindFloat ("Bug. Walking speed*");
		stopChance = ConfigController.FindFloat ("Bug. Chance of stop*");
		aimingTime = ConfigController.FindFloat ("Bug. Aiming time*");
		beforeMoveTime = ConfigController.FindFloat ("Bug. Time before move*");
		meleeDamageFrecuency = ConfigController.FindFloat ("Bug. Melee damage frequency*");
		
		timerStopCheck = 0f;
		numberShots = 0;

		SetAlpha (transform, 0f, 0f);
		SetAlpha (transform, 1f, 1f);
	}

	public override void Bang (bool headshotShoot)
	{
		base.Bang (headshotShoot);
		if (! IsDead)
		{
			ChangeState(State.HIT);
		}
	}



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
			
		// Speed shrinks by 10% each time a leg is planned. For example, 1 becomes 0.9 and then
		// 0.81, so later legs are slower.
		case State.CHANGE_DIRECTION:
			speed *= 0.9f;
			// While the bug is behind FirstZ it heads straight for (FirstX, FirstZ). The steps
			// split speed along the line to the target: from (0,0) to (3,4), distance 5 and speed
			// 0.5 give stepX 0.3 and stepZ 0.4.
			if (transform.localPosition.z < FirstZ)
			{
				ChangeState(State.WALK);
				nextZ = FirstZ;
				nextX = FirstX;

				float distance = Vector2.Distance(
					new Vector2(
						transform.localPosition.x, 
						transform.localPosition.z), 
					new Vector2(nextX, 
					            nextZ));
				stepX = Mathf.Sign(nextX - transform.localPosition.x) * (speed/distance * Mathf.Abs(transform.localPosition.x - nextX));
				stepZ = speed/distance * Mathf.Abs(transform.localPosition.z - nextZ);
			}
			else
			{
				// The next Z lies ZStepMin to ZStepMax ahead. The X limits interpolate from the
				// start limits at Z 0 to the end limits at ZAttack: MinStartX -4, MinEndX -2,
				// ZAttack 10 and nextZ 5 give minX -3.
				nextZ = transform.localPosition.z + Random.Range(ZStepMin, ZStepMax);
				
				float minX = (MinStartX + (nextZ / ZAttack) * (MinEndX - MinStartX));
				float maxX = (MaxStartX + (nextZ / ZAttack) * (MaxEndX - MaxStartX));
				
				// A positive direction targets the left limit and then flips, so successive legs
				// alternate sides.
				nextX =  direction > 0 ? minX : maxX;
				
				float distance = Vector2.Distance(
					new Vector2(
						transform.localPosition.x, 
						transform.localPosition.z), 
					new Vector2(nextX, 
					            nextZ));
				
				direction *= -1;
				
				stepX = Mathf.Sign(direction) * (speed/distance * Mathf.Abs(transform.localPosition.x - nextX));
				stepZ = speed/distance * Mathf.Abs(transform.localPosition.z - nextZ);
				
				// If the sign taken from direction points away from nextX, it is flipped so the
				// step always heads toward the target.
				if (Mathf.Sign(stepX) != Mathf.Sign(nextX - transform.localPosition.x))
				{
					stepX *= -1;
				}
				
				ChangeState(State.WALK);
				
			}
			break;
		case State.WALK:
			// The step is applied once per frame and is not scaled by Time.deltaTime, so speed is
			// distance per frame.
			transform.localPosition += new Vector3(stepX, 0, stepZ);
			
			// The opening leg to FirstZ ends when Z passes nextZ, and first is cleared only then.
			// Later legs end on X instead.
			if (transform.localPosition.z > nextZ && first)
			{
				first = false;
				ChangeState(State.CHANGE_DIRECTION);
			}
			// Passing ZAttack clamps Z to ZAttack and starts the melee wind-up; the return skips
			// the X and stop checks.
			if (transform.localPosition.z > ZAttack)
			{
				Vector3 tmpPos = transform.localPosition;
				tmpPos.z = ZAttack;
				transform.localPosition = tmpPos;

				ChangeState(State.STOP_MELEE_ATTACK);
				return;
			}
			
			if (! first)
			{
				// The leg is done once X reaches nextX in the current travel direction; X is
				// snapped to nextX before a new leg is planned.
				if ((direction == 1 && transform.localPosition.x >= nextX) || 
				    (direction == -1 && transform.localPosition.x <= nextX))
						
				{
					Vector3 tmpPos = transform.localPosition;
					tmpPos.x = nextX;
					transform.localPosition = tmpPos;
						
					ChangeState(State.CHANGE_DIRECTION);
					return;
				}
				
				// Every 0.1 s of walking, stopChance is rolled as a percentage against a random
				// integer. A win stops the bug to fire.
				timerStopCheck += Time.deltaTime;
				if (timerStopCheck > 0.1f)
				{
					timerStopCheck = 0f;
					if (stopChance > Random.RandomRange(1, 100))
					{
						ChangeState(State.STOP_ATTACK);
					}
				}
			}
			
			break;
		case State.STOP_ATTACK:
			timerAim -= Time.deltaTime;
			if (timerAim < 0f)
			{
				ChangeState(State.ATTACK);
			}
			break;
		case State.STOP_MELEE_ATTACK:
			timerAim -= Time.deltaTime;
			if (timerAim < 0f)
			{
				ChangeState(State.MELEE_ATTACK);
			}
			break;
		// This pause lasts beforeMoveTime after a volley ends, then a fresh leg is planned.
		case State.AIM_BEFORE_WALK:
			timerAim -= Time.deltaTime;
			if (timerAim < 0f)
			{
				ChangeState(State.CHANGE_DIRECTION);
			}
			break;
		case State.ATTACK:
		{
			// Once the game is complete the bug only aims: the rest of the case, which fires, is
			// skipped.
			if (GameController.GameComplete){
				ChangeState(State.STOP_ATTACK);
				break;
			}
			float Chance = ConfigController.FindFloat ("Bug. Chance of first*");
			float ChanceDec = ConfigController.FindFloat ("Bug. Decrease Chance*");
			// Shots are allowed only inside the Z band (ZAttackStart, ZAttackStop). The chance
			// falls by ChanceDec with each shot in the volley. Example: first 80, decrease 20
			// gives 80, 60, 40... and the volley ends on the first failed roll.
			if (transform.localPosition.z > ZAttackStart && transform.localPosition.z < ZAttackStop && Chance - numberShots*ChanceDec > Random.RandomRange(1, 100))
			{
				// A hit roll moves to AIM, and AIM returns to ATTACK after the aiming time; that
				// loop forms the volley.
				numberShots++;
				ChangeState(State.AIM);
				GameObject bulletInstance = (GameObject)Instantiate(bulletPrefab);
				// The bullet is placed 0.5 ahead in the bug's local Z and then unparented, so it
				// keeps that spot but no longer follows the bug.
				bulletInstance.transform.parent = transform;
				bulletInstance.transform.localPosition = Vector3.zero + new Vector3(0f, 0f, 0.5f);
				bulletInstance.transform.parent = null;
				SoundManager.Play(Sound.SOUND_BUG_PLASMABALL_SHOT, 2f, false, 0f, bulletInstance.transform);
				PlayerGameData.CountOfProjectile++;
			}
			else
			{
				numberShots = 0;
				ChangeState(State.AIM_BEFORE_WALK);
			}
			
			timerAim -= Time.deltaTime;
			if (timerAim < 0f)
			{
				ChangeState(State.AIM_BEFORE_WALK);
			}
		}
			break;
		case State.MELEE_ATTACK:
			if (GameController.GameComplete){
				ChangeState(State.STOP_MELEE_ATTACK);
				break;
			}
			// lastMeleeShot starts at 0, so the first hit usually lands on entry. After that, hits
			// come once per meleeDamageFrecuency seconds.
			if (lastMeleeShot + meleeDamageFrecuency < Time.time)
			{
				lastMeleeShot = Time.time;
				GameController.Instance.Damage(Mathf.CeilToInt(ConfigController.FindFloat ("Bug. Melee damage*")), EnemyAttackType.BugMelee, transform.position);
			}
			break;

		case State.AIM:
			timerAim -= Time.deltaTime;
			if (timerAim < 0f)
			{
				ChangeState(State.ATTACK);
			}
			break;		

		case State.HIT:
			timerAim -= Time.deltaTime;
			
			if (timerAim <= 0f)
			{
				// Going back to prevState reruns its entry actions, so a hit during STOP_ATTACK
				// draws a new aiming delay.
				ChangeState(prevState);
			}
			
			break;
		}
	}
	
	enum State
	{
		NONE,
		WALK,
		CHANGE_DIRECTION,
		STOP_ATTACK,
		STOP_MELEE_ATTACK,
		ATTACK,
		MELEE_ATTACK,
		AIM_BEFORE_WALK,
		AIM,
		DEAD,
		HIT
	}
	
	/// <summary>
	/// prevState is the state to resume when HIT ends.
	/// </summary>
	private State state;
	private State prevState;
	private float nextZ;
	private float nextX;
	private float stepX;
	private float stepZ;
	private float speed;
	private int direction;
	private float stopChance;
	private float aimingTime;
	private float beforeMoveTime;
	private float meleeDamageFrecuency;
	private float timerAim;
	private float timerStopCheck;
	private float lastMeleeShot;
	private float speedDiff;
	private int numberShots;
	
	/// <summary>
	/// DEAD is set first so the death sound plays. The bug's own animation names replace whatever
	/// names were passed in.
	/// </summary>
	public override void Death (bool headShotShoot, bool count = true,  string animNormName = "",  string animHeadName = "" )
	{
		ChangeState(State.DEAD); 
		base.Death (headShotShoot, count, "Death", "DeathHeadshot");
	}
	
	/// <summary>
	/// Entry actions run only on a real change, except HIT, which may re-enter to restart its
	/// timer. prevState is not overwritten from HIT, so repeated hits still return to the state
	/// before the first hit.
	/// </summary>
	private void ChangeState(State s)
	{
		if (state != s || s == State.HIT)
		{
			if (state != State.HIT)
				prevState = state;
			state = s;
			
			switch(state)
			{
			case State.WALK:
				SoundManager.Stop(transform);
				SoundManager.Play(Sound.SOUND_BUG_RUN, 2f, true, 0f, transform, speedDiff * 20f);
				ChangeAnimation("Walk", true);
				break;
			case State.CHANGE_DIRECTION:
				ChangeAnimation("Walk", true);
				break;
			case State.STOP_ATTACK:
				SoundManager.Stop(transform);
				ChangeAnimation("Aim", true);
				// The aiming delay gets a random whole-number offset, so volleys from different
				// bugs do not line up.
				timerAim = aimingTime + Random.Range(-2, 2);
				break;
			case State.STOP_MELEE_ATTACK:
				SoundManager.Stop(transform);
				SoundManager.Play(Sound.SOUND_BUG_IN_RANGE, 2f, true, 0f, transform);
				ChangeAnimation("Aim", true);
				timerAim = aimingTime + Random.Range(-1, 1);
				break;
			case State.AIM_BEFORE_WALK:
				ChangeAnimation("Aim", true);
				timerAim = beforeMoveTime;
				break;
			case State.AIM:
				SoundManager.Stop(transform);
				ChangeAnimation("Aim", true);
				timerAim = aimingTime + Random.Range(-1, 1);
				break;
			case State.ATTACK:
				SoundManager.Stop(transform);
				ChangeAnimation("Fire", true);
				// ATTACK gets a fixed 5-second timer.
				timerAim = 5f;
				break;
			case State.MELEE_ATTACK:
				SoundManager.Stop(transform);
				SoundManager.Play(Sound.SOUND_BUG_MELEE_ATTACK, 1f, true, 0f, transform);
				ChangeAnimation("MeleeAttack", true);
				break;
			case State.HIT:
				ChangeAnimation("Hit", true);
				timerAim = 1f;
				break;
			case State.DEAD:
				SoundManager.Stop(transform);
				SoundManager.Play(Sound.SOUND_BUG_DEATH, 3f, false, 0f, transform);
				break;
			}
		}
	}
}
