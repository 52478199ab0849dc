/*
 * Spawns enemies of three types (mutants, bugs and humanoids) and tracks them. The class is a
 * singleton set in Awake. ClearAll loads the per-type spawn weights and base count from config,
 * retires the current enemies after 2 seconds and rebuilds the humanoid covers; GenerateEnemy
 * spawns nothing until ClearAll has filled the data. GenerateEnemy works out how many enemies to
 * add from elapsed time, stage and living enemies. It then rolls a weighted type for each one and
 * schedules Create with a growing delay through Wait. A humanoid takes up a cover slot built from
 * a hidden template until ToggleCover frees it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Serializable so each SpawnData entry can be filled in the inspector with a type, its prefab and
/// the points it may appear at.
/// </summary>
[Serializable]
public class EnemySpawnData
{
    public EnemyType Type;
    public GameObject Prefab;
    public List<Transform> SpawnPoint;
}

/// <summary>
/// Per-type spawn weights rebuilt by ClearAll. A type is eligible only once game time passes
/// SpawnLatency. SpawnChanceCurrent grows by SpawnChanceIncrease on each regular GenerateEnemy
/// call, up to SpawnChanceCap.
/// </summary>
public class EnemyData
{
    public EnemyType Type;
    public float SpawnChanceDefault;
    public float SpawnChanceCurrent;
    public float SpawnChanceIncrease;
    public float SpawnChanceCap;
    public float SpawnLatency;
}

/// <summary>
/// One cover slot, holding the hidden template humanoid, the duplicate currently using the slot,
/// and whether the slot is taken.
/// </summary>
public class HumanoidCover
{
    public HumanoidEnemy HumanoidEtalon;
    public HumanoidEnemy Humanoid;
    public bool Busy;
}

public class EnemyCreator: BaseMonoBehaviour
{
    public List<EnemySpawnData> SpawnData;

    private List<BaseEnemy> allEnemies = new List<BaseEnemy>();
    private List<HumanoidCover> Covers;
    /// <summary>
    /// Base enemy count used by GenerateEnemy; it stays 2 until ClearAll loads it from config.
    /// </summary>
    private float normalCount = 2f;
    /// <summary>
    /// Empty until ClearAll fills it, and with no entries GenerateEnemy finds no eligible type and
    /// spawns nothing.
    /// </summary>
    private Dictionary<EnemyType, EnemyData> data = new Dictionary<EnemyType, EnemyData>();

    public static EnemyCreator Instance { get; private set; }

    private void Awake()
    {
        base.Awake();
        // InitCovers runs here so covers exist before the first spawn roll.
        Instance = this;
        InitCovers();
    }

    /// <summary>
    /// Frees every cover whose current humanoid equals the given one and skips covers that hold no
    /// humanoid.
    /// </summary>
    public void ToggleCover(HumanoidEnemy enemy)
    {
        foreach (HumanoidCover cover in Covers)
        {
            if (cover.Humanoid == null)
                continue;

            if (cover.Humanoid.Equals(enemy))
            {
                cover.Humanoid = null;
                cover.Busy = false;
            }
        }
    }

    public void GenerateEnemy(float gameTime, bool afterKill)
    {
        // A fallback of 5 seconds per round is used when the config lookup throws.
        float roundTime = 5f;
        try
        {
            roundTime = ConfigController.FindFloat("Spawn. Level time increase*");
        }
        catch
        { }

        // Later stages start as if more time had passed; with a round time of 5, stage 3 adds 10
        // seconds.
        gameTime += (UserData.Stage - 1) * roundTime;
        
        // Target count grows with time. For example, a base of 2, an increase of 1 and a game time
        // of 10 with a round time of 5 give 2 + 1*10/5 = 4.
        float currentCount = normalCount + ConfigController.FindFloat("Spawn. Monster number increase*") * gameTime / roundTime;

        // Half the target, minus living enemies, plus a random share of the target. With a target
        // of 4, one enemy alive and a roll of 1.5, ceil(2 - 1 + 1.5) = 3.
        int count = Mathf.CeilToInt(currentCount / 2f - AllEnemies.Count + UnityEngine.Random.RandomRange(0f, currentCount));

        if (afterKill)
        {
            // Kill-triggered calls scale the count by a percentage, so 3 at 50 rounds up to 2.
            count = Mathf.CeilToInt(count * ConfigController.FindFloat("Spawn. Kill spawn modifier*") / 100f);
        }

        // The count is zero or negative when enough enemies are alive; then nothing spawns and the
        // spawn chances are not raised.
        if (count <= 0)
            return;
        
        Dictionary<EnemyType, float> enemiesCanSpawn = new Dictionary<EnemyType, float>();
        float overall = 0f;

        foreach (EnemyData item in data.Values)
        {
            // A type becomes eligible only after the stage-adjusted game time passes its latency.
            if (gameTime > item.SpawnLatency)
            {
                // On top of latency, bugs are held back until stage 2 and mutants until stage 3.
                if (item.Type == EnemyType.BUG && UserData.Stage < 2)
                {
                    continue;
                }

                if (item.Type == EnemyType.MUTANT && UserData.Stage < 3)
                {
                    continue;
                }
                
                enemiesCanSpawn.Add(item.Type, item.SpawnChanceCurrent);
                overall += item.SpawnChanceCurrent;
                // Only regular calls raise the weight, and the raise only affects the next call,
                // because this call's weight was already recorded.
                if (afterKill == false)
                {
                    item.SpawnChanceCurrent += item.SpawnChanceIncrease;
                    if (item.SpawnChanceCurrent > item.SpawnChanceCap)
                    {
                        item.SpawnChanceCurrent = item.SpawnChanceCap;
                    }
                }
            }
        }

        // Delays add up, so the enemies of one call appear one after another, for example at 0.5,
        // 1.2 and 1.9 seconds.
        float latency = 0;
        while (count > 0)
        {
            count--;
            // Roll over the summed weights. With humanoid 30, bug 20 and mutant 50, a roll of 10
            // gives a humanoid if a cover is free, 40 gives a bug and 70 gives a mutant.
            float randomValue = UnityEngine.Random.RandomRange(0f, overall);
            float spawnChanceCut = 0f;
            EnemyType type = EnemyType.NONE;
            if (enemiesCanSpawn.ContainsKey(EnemyType.HUMANOID))
            {
                // Cover is only checked here; it is taken when Create runs after the delay, and
                // Create gives up if none is left by then.
                if (randomValue < enemiesCanSpawn[EnemyType.HUMANOID] && Instance.HasAvailableCover)
                {
                    type = EnemyType.HUMANOID;
                }
                else
                {
                    // If the humanoid is not chosen, its weight shifts the bug range upward. A low
                    // roll that found no free cover therefore becomes a bug.
                    spawnChanceCut += enemiesCanSpawn[EnemyType.HUMANOID];
                }
            }

            if (enemiesCanSpawn.ContainsKey(EnemyType.BUG) && type == EnemyType.NONE && randomValue < enemiesCanSpawn[EnemyType.BUG] + spawnChanceCut)
            {
                type = EnemyType.BUG;
            }

            // Mutants take every roll left over; if mutants are not yet eligible, such a roll
            // spawns nothing but still uses up one of the count.
            if (enemiesCanSpawn.ContainsKey(EnemyType.MUTANT) && type == EnemyType.NONE)
            {
                type = EnemyType.MUTANT;
            }
            
            if (type != EnemyType.NONE)
            {
                latency += UnityEngine.Random.RandomRange(0.2f, 1f);
                Generate(type, latency);
            }
        }
    }

    private void Generate(EnemyType type, float delay)
    {
        Wait(delay, ()=>
        {
            Create(type);
        });
    }

    public void Create(EnemyType type)
    {
        // Spawns scheduled before the game ended are dropped here.
        if (GameController.GameComplete)
        {
            return;
        }
        switch (type)
        {
            case EnemyType.MUTANT:
                var mutantData = SpawnData.FirstOrDefault(x=> x.Type == type);
                if (mutantData != null)
                {
                    GameObject mutantGO = (GameObject) Instantiate(mutantData.Prefab);
                    // SpawnPoint must hold at least one transform. The mutant is parented to a
                    // random point; only the parent changes, so it keeps its world position.
                    var point = mutantData.SpawnPoint[UnityEngine.Random.RandomRange(0, mutantData.SpawnPoint.Count)];
                    mutantGO.transform.parent = point;
                    BaseEnemy mutant = mutantGO.GetComponent<BaseEnemy>();
                    allEnemies.Add(mutant);
                }
                break;
            case EnemyType.HUMANOID:
                HumanoidCover cover = GetAvailableCover();
                if (cover == null)
                {
                    return;
                }
                // The slot is marked busy before the duplicate exists, so another Create cannot
                // pick the same cover.
                cover.Busy = true;
                HumanoidEnemy humanoid = HumanoidEnemy.Duplicate(cover.HumanoidEtalon);
                cover.Humanoid = humanoid;
                // The duplicate is shown 0.2 seconds later, but it is counted in allEnemies at
                // once.
                Wait(0.2f, () =>
                {
                    humanoid.Show();
                });
                allEnemies.Add(humanoid);
                break;
            case EnemyType.BUG:
                var bugData = SpawnData.FirstOrDefault(x=> x.Type == EnemyType.BUG);
                if (bugData != null)
                {
                    GameObject bugGo = (GameObject) Instantiate(bugData.Prefab);
                    var point = bugData.SpawnPoint[UnityEngine.Random.RandomRange(0, bugData.SpawnPoint.Count)];
                    bugGo.transform.parent = point;
                    // Unlike the mutant, the bug is snapped onto the chosen point, and its
                    // BaseEnemy is looked up among its children.
                    bugGo.transform.localPosition = Vector3.zero;
                    BaseEnemy bug = bugGo.GetComponentInChildren<BaseEnemy>();
                    allEnemies.Add(bug);
                }
                break;
        }
    }

    /// <summary>
    /// Builds a fresh list of entries that are neither destroyed nor dead; allEnemies itself keeps
    /// all entries until ClearAll clears it.
    /// </summary>
    public List<BaseEnemy> AllEnemies
    {
        get
        {
	        List<BaseEnemy> list = new List<BaseEnemy>();
	        foreach (var enemy in allEnemies) {
		        if ( enemy != null && !enemy.IsDead ) {
			        list.Add(enemy);
		        }
	        }
	        return list;
        }
    }

	public void ClearAll(){
        try
        {
            // The base count grows with stage; a base of 2 plus 1 per stage gives 4 at stage 3.
            normalCount = ConfigController.FindFloat("Spawn. Normal monster number*");
            normalCount += ConfigController.FindFloat("Spawn. Monster number increase*") * (UserData.Stage - 1);
			
			// Fresh data resets each SpawnChanceCurrent to its configured start value.
			data = new Dictionary<EnemyType, EnemyData>();
			data.Add(EnemyType.BUG, new EnemyData()
			{
				Type = EnemyType.BUG,
				SpawnChanceDefault = ConfigController.FindFloat("Bug. Spawn chance*"),
				SpawnChanceCurrent = ConfigController.FindFloat("Bug. Spawn chance*"),
				SpawnChanceCap = ConfigController.FindFloat("Bug. Spawn chance cap*"),
				SpawnChanceIncrease = ConfigController.FindFloat("Bug. Spawn chance increase*"),
				SpawnLatency = ConfigController.FindFloat("Bug. Spawn latency*")
			});

			data.Add(EnemyType.HUMANOID, new EnemyData()
			{
				Type = EnemyType.HUMANOID,
				SpawnChanceDefault = ConfigController.FindFloat("Humanoid. Spawn chance*"),
				SpawnChanceCurrent = ConfigController.FindFloat("Humanoid. Spawn chance*"),
				SpawnChanceCap = ConfigController.FindFloat("Humanoid. Spawn chance cap*"),
				SpawnChanceIncrease = ConfigController.FindFloat("Humanoid. Spawn chance increase*"),
				SpawnLatency = ConfigController.FindFloat("Humanoid. Spawn latency*")
			});

			data.Add(EnemyType.MUTANT, new EnemyData()
			{
				Type = EnemyType.MUTANT,
				SpawnChanceDefault = ConfigController.FindFloat("Mutant. Spawn chance*"),
				SpawnChanceCurrent = ConfigController.FindFloat("Mutant. Spawn chance*"),
				SpawnChanceIncrease = ConfigController.FindFloat("Mutant. Spawn chance increase*"),
				SpawnChanceCap = ConfigController.FindFloat("Mutant. Spawn chance cap*"),
				SpawnLatency = ConfigController.FindFloat("Mutant. Spawn latency*")
			});
			
			if (allEnemies != null) {
				foreach (BaseEnemy enemy in allEnemies) {
					if ( enemy != null && enemy.gameObject != null ) {
						// SetAlpha is called on each enemy before the deferred destruction below.
						enemy.SetAlpha(enemy.transform, 2f);
					}
				}
			}

			// Destruction waits 2 seconds and then walks the list as it stands, so enemies created
			// in between are destroyed too.
			Wait(2f, () => {
				if (allEnemies != null) {
					foreach (BaseEnemy enemy in allEnemies) {
						if ( enemy != null && enemy.gameObject != null ) {
							Destroy(enemy.gameObject);
						}
					}
					allEnemies.Clear();
				}
			});
		
			InitCovers();
		} catch {
			Debug.Log("ERROR WHILE CLEAR ALL");
		}
	}

	/// <summary>
	/// Calls Death on each living enemy except humanoids in cover and counts the kills per type. It
	/// then reports elapsed time, health and the kill counts to Flurry.
	/// </summary>
	public void KillAllByGrenade()
    {
	    Dictionary<EnemyType, int> killedCount = new Dictionary<EnemyType, int>();
	    foreach (var enemy in this.allEnemies)
	    {
		    if (!enemy.IsDead)
		    {
			    if (enemy is HumanoidEnemy && ((HumanoidEnemy)enemy).InCover)
			    {
				    continue;
			    }

			    if (!killedCount.ContainsKey(enemy.Type))
			    {
				    killedCount.Add(enemy.Type, 0);
			    }

			    killedCount[enemy.Type]++;
			    enemy.Death(false, true, string.Empty, string.Empty);
		    }
	    }

        Debug.Log("Time " + GameController.Instance.GameTime);
        Debug.Log("Health " + PlayerGameData.Health);

        // Time and health are reported in tens: each value is divided by 10, rounded, then
        // multiplied by 10.
        int gameTime = (int)Mathf.Round(GameController.Instance.GameTime / 10) * 10;
        int health = (int)Mathf.Round(PlayerGameData.Health / 10) * 10;

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("Time from start fight", gameTime.ToString());
        param.Add("Health", health.ToString());
        
        int mutantsCount = 0;
        int bugsCount = 0;
        int humanoidsCount = 0;

        if (killedCount.ContainsKey(EnemyType.MUTANT))
        {
            mutantsCount = killedCount[EnemyType.MUTANT];
        }

        if (killedCount.ContainsKey(EnemyType.BUG))
        {
            bugsCount = killedCount[EnemyType.BUG];
        }

        if (killedCount.ContainsKey(EnemyType.HUMANOID))
        {
            humanoidsCount = killedCount[EnemyType.HUMANOID];
        }

        // Counts are joined as mutants_bugs_humanoids, for example 2_0_1.
        param.Add("Monsters", mutantsCount + "_" + bugsCount + "_" + humanoidsCount);
        FlurryAgent.Instance.logEvent(FlurryEvents.StopCoin, param);
    }

    public void ResetGame()
    {
        ClearAll();
        // InitCovers runs again so covers are rebuilt even when ClearAll stopped on an exception.
        InitCovers();
    }

    /// <summary>
    /// Every Etalon HumanoidEnemy in the scene becomes a cover template, hidden and disabled.
    /// Duplicates made earlier are left out.
    /// </summary>
    private void InitCovers()
    {
        var humanoids = FindObjectsOfType(typeof (HumanoidEnemy));
        // A new list drops every Busy flag and humanoid link, so all covers start free.
        Covers = new List<HumanoidCover>();
        foreach (HumanoidEnemy humanoid in humanoids)
        {
            if (!humanoid.Etalon) continue;
            Covers.Add(new HumanoidCover()
            {
                HumanoidEtalon = humanoid
            });
        }

        foreach (HumanoidCover humanoidCover in Covers)
        {
            humanoidCover.HumanoidEtalon.Hide(true);
            humanoidCover.HumanoidEtalon.enabled = false;
        }
    }

    public bool HasAvailableCover
    {
        get { return GetAvailableCover() != null; }
    }

    /// <summary>
    /// Picks uniformly among free covers. With none free it logs a warning and returns null, and
    /// HasAvailableCover triggers that warning too.
    /// </summary>
    private HumanoidCover GetAvailableCover()
    {
        List<HumanoidCover> availableCovers = new List<HumanoidCover>();
        foreach (HumanoidCover cover in this.Covers)
        {
            if (cover.Busy)
            {
                continue;
            }
            availableCovers.Add(cover);
        }
        if (availableCovers.Count == 0)
        {
            Debug.LogWarning("No available covers");
            return null;
        }
        int random = UnityEngine.Random.RandomRange(0, availableCovers.Count);
        return availableCovers[random];
    }
}
