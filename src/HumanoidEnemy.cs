/*
 * Controls a humanoid that steps out of cover, shoots the player and steps back. Update runs the
 * state machine and ChangeState applies the entry actions. Its local position moves along one
 * axis, Direction, between a visible spot past the local origin and a hidden spot at startPos plus
 * Offset. SHOW walks out; AIM_FIRST, ATTACK and AIM repeat shots whose chance falls with each
 * shot; AIM_LAST and HIDE walk back; COVER waits a random time before showing again. An Etalon
 * instance serves as a squashed, hidden template, and Duplicate clones it into a live enemy.
 */
using UnityEngine;

public class HumanoidEnemy : BaseEnemy
{	
	public bool Etalon;
	public Axis Direction;
	public float Offset;

	public bool InCover
	{
		get
		{
			return state == State.COVER;
		}
	}

	/// <summary>
	/// The template's X scale is squashed almost to zero. Duplicate restores it from Y on each
	/// clone.
	/// </summary>
	void Awake()
	{
		if (Etalon)
		{
			Vector3 ls = transform.localScale;
			ls.x = 1e-5f;
			transform.localScale = ls;
		}
	}
	
	protected override void Start ()
	{
		base.Start ();
		Type = EnemyType.HUMANOID;
		descHealth = ConfigController.FindFloat("Humanoid. Health*");
		timeInCoverBase = ConfigController.FindFloat("Humanoid. Time in cover(default)*");
		timeInCoverOffset = ConfigController.FindFloat("Humanoid. Time in cover(offset)*");
		Health = Mathf.CeilToInt(descHealth);
		Sleep = false;
		// walkingSpeed is in units per second and is scaled by Speed and Time.deltaTime while
		// walking.
		shootPeriod = 1f;
		walkingSpeed = 2f;
		// startPos is the placed position; Hide(true) measures the hidden spot from it.
		startPos = transform.localPosition;
		ChangeAnimation("Idle", true);
		
		// The template starts hidden with state NONE, and Update does nothing for it until Show is
		// called.
		if (Etalon)
		{
			Hide(true);
		}
		
		SetAlpha (transform, 0f, 0f);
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
		case State.SHOW:
		{
			if (GameController.GameComplete){
				ChangeState(State.HIDE);
			}
			Vector3 pos = transform.localPosition;
			// Moves against the sign of Offset, back toward the visible spot. Arrival is checked
			// on the axis it moves along.
			float offsetStep = -Mathf.Sign(Offset) * walkingSpeed * Speed * Time.deltaTime;
			pos += new Vector3(Direction == Axis.X ? offsetStep : 0f, Direction == Axis.Y ? offsetStep : 0f, 0f);			
			transform.localPosition = pos;
			float along = Direction == Axis.X ? pos.x : pos.y;
			
			if ((Mathf.Sign(Offset) == +1 && along < 0) || 
			 (Mathf.Sign(Offset) == -1 && along > 0)
			 	)
			{
				ChangeState(State.AIM_FIRST);
			}
		}
			break;
		case State.HIDE:
		{
			Vector3 pos = transform.localPosition;
			// Moves with the sign of Offset. For example, Offset 3 on Axis.Y raises y until y
			// minus 3 is above 0.
			float offsetStep = Mathf.Sign(Offset) * walkingSpeed * Speed * Time.deltaTime;
			pos += new Vector3(Direction == Axis.X ? offsetStep : 0f, Direction == Axis.Y ? offsetStep : 0f, 0f);			
			transform.localPosition = pos;
			float along = Direction == Axis.X ? pos.x : pos.y;
			
			// Cover is reached once the position on that axis passes Offset, measured in local
			// space.
			if ((Mathf.Sign(Offset) == +1 && along - Offset > 0) || 
			 (Mathf.Sign(Offset) == -1 && along - Offset < 0)
			 	)
			{
				ChangeState(State.COVER);
			}
		}
			break;
		case State.ATTACK:
		{
			if (GameController.GameComplete){
				ChangeState(State.AIM_LAST);
				break;
			}
			float Chance = ConfigController.FindFloat("Humanoid. Chance of first*");
			float ChanceDec = ConfigController.FindFloat ("Humanoid. Decrease Chance*");
			// Each successful roll deals damage directly through GameController, with no
			// projectile. Chance 70 and decrease 25 give 70, 45, 20, then -5; a roll of at least 1
			// can never beat -5, so a burst has at most three shots.
			if (Chance - numberShots*ChanceDec > Random.RandomRange(1, 100))
			{
				numberShots++;
				ChangeState(State.AIM);
				GameController.Instance.Damage(Mathf.CeilToInt(ConfigController.FindFloat ("Humanoid. Damage per shot*")), EnemyAttackType.HumanoidShot, transform.position);
			}
			else
			{
				numberShots = 0;
				ChangeState(State.AIM_LAST);
			}
			break;
		}

		case State.COVER:
			// When the cover time runs out, the humanoid starts walking out again.
			coverTimer -= Time.deltaTime;
			if (coverTimer <= 0f)
			{
				Show ();
			}
			break;
		// GameComplete diverts to AIM_LAST, and the rest of the case counts down the new timer.
		case State.AIM_FIRST:
		{
			if (GameController.GameComplete){
				ChangeState(State.AIM_LAST);
			}
			aimTimer -= Time.deltaTime;
			if (aimTimer <= 0f)
			{
				ChangeState(State.ATTACK);
			}
		}
			break;
		case State.AIM:
		{
			if (GameController.GameComplete){
				ChangeState(State.AIM_LAST);
			}
			aimTimer -= Time.deltaTime;
			if (aimTimer <= 0f)
			{
				ChangeState(State.ATTACK);
			}
		}
			break;
		case State.AIM_LAST:
			// Waits "Time before hide" after a burst, then walks back.
			aimTimer -= Time.deltaTime;
			if (aimTimer <= 0f)
			{
				ChangeState(State.HIDE);
			}
			break;

		case State.HIT:
			aimTimer -= Time.deltaTime;
			
			if (aimTimer <= 0f)
			{
				// Returning to prevState reruns its entry actions and restarts that state's timer.
				ChangeState(prevState);
			}
			
			break;
		}
	}
	
	public void Show()
	{
		ChangeState(State.SHOW);
	}
	
	/// <summary>
	/// With moment set, the humanoid is placed at the hidden spot at once and left in NONE until
	/// Show is called. Otherwise it walks back through HIDE.
	/// </summary>
	public void Hide(bool moment = false)
	{
		if (moment)
		{
			Vector3 pos = startPos;
			pos += new Vector3(Direction == Axis.X ? Offset : 0f, Direction == Axis.Y ? Offset : 0f, 0f);			
			transform.localPosition = pos;
			ChangeState(State.NONE);
		}
		else
		{
			ChangeState(State.HIDE);
		}
	}
	
	public enum State
	{
		NONE,
		SHOW,
		HIDE,
		AIM_FIRST,
		AIM,
		AIM_LAST,
		ATTACK,
		COVER,
		DEAD,
		HIT
	}

	private float shootPeriod;
	private float lastShootTime;
	private float walkingSpeed;
	
	private State state;
	private State prevState;

	private float timeInCoverBase;
	private float timeInCoverOffset;
	
	private Vector3 startPos;
	
	private float coverTimer;
	private float aimTimer;
	private int numberShots;
	
	public override void Death (bool headShotShoot, bool count = true, string animNormName = "", string animHeadName = "")
	{
		ChangeState(State.DEAD); 
		base.Death (headShotShoot, count, "Death", "DeathHeadshot");

		// Two seconds after death, EnemyCreator.Instance.ToggleCover is called with this enemy.
		Wait (2f, () => 
		{
			EnemyCreator.Instance.ToggleCover(this);
		});
	}
	
	/// <summary>
	/// Works like the bug's ChangeState: HIT may re-enter to restart its timer, and prevState keeps
	/// the state from before the first hit.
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
			case State.ATTACK:
				SoundManager.Stop(transform);
				SoundManager.Play(Sound.SOUND_HUMANIOD_SHOT, 2f, true, 0f, transform);
				ChangeAnimation("Attack", true);
				break;
				
			case State.SHOW:
				SetAlpha (transform, 0f, 1f);
				ChangeAnimation("WalkForward", true);
				break;
				
			case State.HIDE:
				SoundManager.Stop(transform);
				ChangeAnimation("WalkBack", true);
				break;
				
			case State.COVER:
				SoundManager.Stop(transform);
				SetAlpha (transform, 0f, 0f);
				ChangeAnimation("Idle", true);
				
				// The cover time is re-read from config on each entry: the default plus a random
				// amount up to the offset. For example, 3 and 2 give 3 to 5 seconds.
				coverTimer = ConfigController.FindFloat("Humanoid. Time in cover(default)*") + 
					Random.Range(0f, ConfigController.FindFloat ("Humanoid. Time in cover(offset)*"));
				break;
			case State.AIM:
				ChangeAnimation("Attack", true);
				aimTimer = ConfigController.FindFloat("Humanoid. Aiming time*");
				break;
			case State.AIM_FIRST:
				ChangeAnimation("Aim", true);
				aimTimer = ConfigController.FindFloat("Humanoid. Aiming time*");
				break;
			case State.AIM_LAST:
				ChangeAnimation("Aim", true);
				aimTimer = ConfigController.FindFloat("Humanoid. Time before hide*");
				break;				
				
			case State.HIT:
				ChangeAnimation("Hit", true);
				aimTimer = 1f;
				break;
			case State.DEAD:
				SoundManager.Stop(transform);
				SoundManager.Play(Sound.SOUND_HUMANIOD_DEATH, 2f, false, 0f, transform);
				break;
			}
		}
	}
	
	public void SetAnimationPause(bool pause)
	{
		// Pauses or resumes every UISpriteAnimation that GetChildObjects returns for this enemy.
		System.Collections.Generic.List<UISpriteAnimation> anims = this.GetChildObjects<UISpriteAnimation>();
		foreach (UISpriteAnimation anim in anims)
		{
			anim.Pause(pause);
		}
	}
	
	public static HumanoidEnemy Duplicate(HumanoidEnemy etalon)
	{
		// The clone gets the template's world pose and parent. Its X scale is copied from Y, which
		// undoes the template's squash.
		GameObject newObj = (GameObject) Instantiate(etalon.gameObject, etalon.transform.position, etalon.transform.rotation);
		newObj.transform.parent = etalon.transform.parent;
		Vector3 newLocalScale = etalon.transform.localScale;
		newLocalScale.x = newLocalScale.y;
		newObj.transform.localScale = newLocalScale;
		HumanoidEnemy e = newObj.GetComponent<HumanoidEnemy>();
		e.enabled = true;
		e.Direction = etalon.Direction;
		e.Offset = etalon.Offset;
		// Etalon is cleared before the clone's Start runs, so the clone is not hidden at start.
		e.Etalon = false;
		e.SetActive(true);
		e.SetAnimationPause(false);
		return e;
	}


}
