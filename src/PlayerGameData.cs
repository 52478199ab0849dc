/*
 * Holds static player state for one play session plus running totals across sessions, with limits
 * read from ConfigController. InitGameData must run before play: it loads the maxima and kill
 * goal, refills ammo, grenades and health, and zeroes the per-session counters. It leaves the *All
 * totals and KillsAllBySession untouched. Stage is stored in UserData, and the ratio properties
 * turn shot counters into fractions.
 */
using UnityEngine;

public class PlayerGameData {
	

	public static int Ammo { get; set; }
	public static int AmmoMax { get; private set; }

	public static int Grenade { get; set; }
	public static int GrenadeMax { get; private set; }

	public static int Kills { get; set; }
	public static int NeedKills { get; private set; }

	public static int Health { get; set; }
	public static int HealthMax { get; private set; }

	public static bool Win { get; set; }
	public static float EndPlayTime { get; set; }

	public static int Score {
		get;
		set;
	}

	public static int BulletsGoal { get; set; }
	public static int BulletsCrit { get; set; }
	public static int BulletsAll { get; set; }

	public static int BulletsGoalAll { get; set; }
	public static int BulletsCritAll { get; set; }
	public static int BulletsAllAll { get; set; }

	public static int KillsM1 { get; set; }
	public static int KillsM2 { get; set; }
	public static int KillsM3 { get; set; }
	public static int KillsAllBySession { get; set; }

	public static int DamageFromMutant { get; set; }
	public static int DamageFromBug { get; set; }	
	public static int DamageFromBugProjectile { get; set; }
	public static int DamageFromHumanoid { get; set; }

	public static int CountOfProjectile { get; set; }
	public static int CountOfProjectileDowned { get; set; }

	/// <summary>
	/// Reads UserData.Stage, falling back to 1 if reading throws or gives a value below 1, so the
	/// kill goal formula never uses a stage of zero or less.
	/// </summary>
	public static int Stage {
				get {
						int stage = 1;

						try {
								stage = UserData.Stage;
						} catch {

						}

						if (stage < 1) {
								stage = 1;
						}
			
						return stage;
				}
				set {
						UserData.Stage = value;
				}
	}

	public static void InitGameData() {

		// Unlike the other limits, Ammo is read outside a try/catch and has no fallback value.
		AmmoMax = Mathf.CeilToInt(ConfigController.FindFloat("Ammo*"));

		try {
			GrenadeMax = Mathf.CeilToInt(ConfigController.FindFloat("Grenade*"));
		} catch {
			GrenadeMax = 1;
		}

		int addStage = 5;

		try {
			addStage = Mathf.CeilToInt(ConfigController.FindFloat("Kills increase*"));
		} catch {

		}

		// The goal grows by addStage for each stage past the first: with Kills 10, increase 5 and
		// stage 3, NeedKills = 10 + 2*5 = 20.
		NeedKills = Mathf.CeilToInt(ConfigController.FindFloat("Kills*")) + (Stage - 1) * addStage;

		try {
			HealthMax = Mathf.CeilToInt(ConfigController.FindFloat("Health*"));
		} catch {
			HealthMax = 100;
		}

		Win = false;

		Ammo = AmmoMax;
		Grenade = GrenadeMax;

		Health = HealthMax;

		Kills = 0;
		KillsM1 = 0;
		KillsM2 = 0;
		KillsM3 = 0;

		Score = 0;

		BulletsAll = 0;
		BulletsCrit = 0;
		BulletsGoal = 0;

		EndPlayTime = 0;

		DamageFromBug = 0;
		DamageFromBugProjectile = 0;
		DamageFromHumanoid = 0;
		DamageFromMutant = 0;

		CountOfProjectileDowned = 0;
		CountOfProjectile = 0;
	}

	public static void ResetAmmo() {
		Ammo = AmmoMax;
	}

	public static void ResetGrenade() {
		Grenade = GrenadeMax;
	}

	/// <summary>
	/// Fraction of hits that were crits, 0 when there are no hits; for example, 3 crits out of 12
	/// hits gives 0.25.
	/// </summary>
	public static float CritPercent {
		get {
			if (BulletsGoal == 0) {
				return 0;
			}

			return (float)BulletsCrit / BulletsGoal;
		}
	}

	/// <summary>
	/// Hit rate as a fraction of all shots, not a percentage.
	/// </summary>
	public static float HitsPercent {
		get {
			if (BulletsAll == 0) {
				return 0;
			}

			return (float)BulletsGoal / BulletsAll;
		}
	}

	public static float CritPercentAll {
		get {
			if (BulletsGoalAll == 0) {
				return 0;
			}

			return (float)BulletsCritAll / BulletsGoalAll;
		}
	}

	public static float HitsPercentAll {
		get {
			if (BulletsAllAll == 0) {
				return 0;
			}

			return (float)BulletsGoalAll / BulletsAllAll;
		}
	}
}
