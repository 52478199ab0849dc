/*
 * Drives a bug's plasma shot from where it spawns to a point just in front of the main camera.
 * Start registers the bullet in the static BulletsAll list, reads speed and health from config,
 * and fixes the aim point. Update, which idles while the bullet is dead or play is paused, steps
 * through FLY, BANG and COMPLETE. In FLY the bullet follows a parabolic arc. BANG plays the hit
 * effect and damages the player once. Bang is called from outside when the bullet is shot down,
 * and it ends the flight early.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
	private enum State{
		FLY,
		BANG,
		COMPLETE
	};

	private State state;
	private float health;
	private float speed;
	private Vector3 goalPosition;
	private Vector3 startPosition;
	private float tCoef;
	private float step;
	private float stepX;
	private float stepZ;
	private UISpriteAnimation anim;

	public bool dead;

	/// <summary>
	/// Each bullet adds itself here in Start, Bang removes it again, and RemoveAllBullets destroys
	/// whatever is still listed.
	/// </summary>
	public static List<EnemyBullet> BulletsAll = new List<EnemyBullet>();
	
	public static void RemoveAllBullets(){
		foreach (var item in BulletsAll) {
			// Unity's equality makes destroyed objects compare as null, so entries already gone
			// are skipped.
			if (item!=null){
				Destroy(item.gameObject);		
			}
		}
	}

	void Start ()
	{
		BulletsAll.Add(this);
		// Rounded up, so 2.3 becomes 3; a value of 0 or less makes IsDead true from the start, so
		// Update never moves the bullet.
		health = Mathf.CeilToInt(ConfigController.FindFloat("Damage*"));
		speed = ConfigController.FindFloat("Bug. Projectile speed*");
		Camera camera = GameObject.Find("MainCamera").GetComponent<Camera>();
		// The aim point is the camera position shifted by a random x jitter of up to 0.3 either
		// way and 0.8 back along z.
		goalPosition = camera.transform.position + new Vector3(Random.RandomRange(-0.3f, 0.3f), 0f, -0.8f);
		startPosition = transform.position;
		tCoef = 0f;
		// Speed becomes a per-frame fraction of the path, not per second: speed 2 gives step 0.1,
		// so the flight takes 10 frames whatever the frame time.
		speed /= 20;
		step = speed;
		// Each frame x and z advance by this share of the full distance, so they reach the goal
		// after 1/step frames, the same frame tCoef reaches 1.
		stepX = (goalPosition.x - transform.position.x) * step;
		stepZ = (goalPosition.z - transform.position.z) * step;
		state = State.FLY;
		anim = GetComponentInChildren<UISpriteAnimation>();
		anim.namePrefix = "plasmaball_";
		anim.loop = true;
		anim.Reset();
	}

	void Update()
	{
		if (IsDead || !GameController.Play)
			return;

		switch(state)
		{
			case State.FLY:
			{
				Vector3 newPos = Vector3.Slerp(startPosition, goalPosition, tCoef);
				newPos.x = transform.position.x + stepX;

				// Parabolic height: t runs from -halfSpan to +halfSpan, h = halfSpan^2 - t^2 peaks at
				// 1.4 at mid-flight and is 0 at both ends, relative to the goal height.
				float halfSpan = Mathf.Sqrt(1.4f);
				float t = (-halfSpan + 2 * halfSpan * tCoef);
				float h = (-t*t + halfSpan*halfSpan);
				newPos.y = goalPosition.y + h;

				newPos.z = transform.position.z + stepZ;
				transform.position = newPos;
				tCoef += step;
				if (tCoef >= 1f)
				{
					state = State.BANG;
				}
				break;
			}
			// This case runs for a single frame, because it moves the state to COMPLETE, which has
			// no case, so later Updates do nothing.
			case State.BANG:
			{
				SoundManager.Stop(transform);
				SoundManager.Play(Sound.SOUND_BUG_PLASMABALL_HIT, 2f, false, 0f, transform);
				anim.namePrefix = "fx_plasmaball_hit_";
				anim.loop = false;
				anim.Reset();
				GameController.Instance.Damage(
					Mathf.CeilToInt(ConfigController.FindFloat("Bug. Shooting damage*")),
					EnemyAttackType.BugShot, transform.position);
				state = State.COMPLETE;
				// Removing the collider keeps the spent bullet out of further hits during its
				// 2-second effect.
				Destroy(GetComponentInChildren<Collider>());
				Destroy(gameObject, 2f);
				break;
			}
		}
	}


	public bool IsDead { get
		{
			return health <= 0f;
		}
	}

	/// <summary>
	/// Called when the bullet is shot down. Zero health makes Update return early, so the bullet
	/// stops mid-air, never reaches BANG and deals no damage.
	/// </summary>
	public void Bang()
	{
		PlayerGameData.CountOfProjectileDowned ++;
		SoundManager.Stop(transform);
		SoundManager.Play(Sound.SOUND_BUG_PLASMABALL_EXPLOSION, 3f, false, 0f, transform);
		health = 0f;
		anim.framesPerSecond = 15;
		anim.loop = false;
		anim.namePrefix = "fx_plasmaball_shotdown_";
		anim.Reset();
		BulletsAll.Remove(this);
		Destroy(gameObject, 0.5f);
	}
}
