/*
 * Runs one shooting round. InitGame reads config, resets player data and the enemy spawner and
 * hooks the pause event; Update then spawns an enemy each spawnInterval seconds while Play is
 * true. AddKill, AddScore and Damage change PlayerGameData and refresh the UI; meeting NeedKills
 * schedules StopGame three seconds later, while health reaching zero calls it at once. StopGame
 * pauses the round, records the play time and opens the matching end menu.
 */
using UnityEngine;
using System.Collections.Generic;
using ContinuousEvent = Responder.ContinuousEvent;

public class GameController : BaseMonoBehaviour
{
    public static GameController Instance { get; private set; }
    /// <summary>
    /// Starts false and only PauseGame(false) sets it true, so nothing spawns or counts time until
    /// the round is first unpaused.
    /// </summary>
    public static bool Play { get; private set; }

    // -------------------------------------

    private bool lastWin = false;
    private float gameTime;
    private float spawnTimer;
    private float spawnInterval;
    
    private float lastKillTime;
    private float multiplierKill;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    // -------------------------------------
    // ИНИЦИАЛИЗАЦИЯ ИГРЫ

    public void InitGame()
    {
        bool effects = false;
        try
        {
            // A failed config lookup leaves effects false; the value is only logged, and the
            // tagged objects below follow UserData.Effects instead.
            effects = Mathf.CeilToInt(ConfigController.FindFloat("Effects*")) == 1;
        }
        catch
        { 

        }
        Debug.Log("Effects "+effects);

        GameObject[] objs = GameObject.FindGameObjectsWithTag("Effects");
        foreach (var item in objs)
        {
            Debug.Log("GO "+item);
            item.SetActive(UserData.Effects);
        }

        PlayerGameData.InitGameData();
        EnemyCreator.Instance.ResetGame();

        spawnInterval = ConfigController.FindFloat("Spawn. Spawn interval*");
        // Starting one second short of the interval brings the first spawn about one second into
        // play.
        spawnTimer = spawnInterval - 1;
        gameTime = 0;
        multiplierKill = 0;

        // The event toggles: while playing it disables the weapon and pauses at once; while paused
        // it resumes after one second.
        Responder.Listen<GameEvent>(CEvent.GameEvent_Pause, (e) =>
        {
            if (Play)
            {
                WeaponLookController.instance.setWeaponState(false);
                PauseGame(true);
            }
            else
            {
                Wait(1, () =>
                {
                    UnpauseGame();
                });
            }
        });

        WeaponLookController.instance.Init();
        FlurryHelper.SetEvents(FlurryEvents.Fight_Level_N_Start);
    }

    public static bool GameComplete
    {
        get
        {
            return PlayerGameData.Kills >= PlayerGameData.NeedKills;
        }
    }

    public void PauseGame(bool pause)
    {
        Play = !pause;
        SetAnimationPause(pause);
        // On resume, scene effects return only if the user setting allows them.
        SceneEffects.SetEnabled(pause ? false : UserData.Effects);
    }

    /// <summary>
    /// Winning sets Win at once but stops the round three seconds later. Extra kills in that gap
    /// can queue more StopGame calls; the Play check in StopGame makes the later ones do nothing,
    /// and a call that comes while paused is queued again by UnpauseGame.
    /// </summary>
    public void AddKill()
    {
        PlayerGameData.KillsAllBySession++;
        PlayerGameData.Kills++;
        UpdateUIData();

        if (PlayerGameData.Kills >= PlayerGameData.NeedKills)
        {
            PlayerGameData.Win = true;
            Wait(3, () =>
            {
                // Игра выиграна
                StopGame();
            });
        }
    }

    public void AddScore(bool head)
    {
        int r = 0;
        if (head)
        {
            r += Mathf.CeilToInt(ConfigController.FindFloat("Headshot score*"));
        }
        else
        {
            r += Mathf.CeilToInt(ConfigController.FindFloat("Kill score*"));
        }

        // The streak restarts when the multikill interval has passed since the last kill; e.g.
        // with an interval of 2, kills at 10.0 and 11.5 make the second one count 2.
        if (lastKillTime + ConfigController.FindFloat("Multikill interval*") < Time.time)
        { 
            multiplierKill = 0;
        }
        multiplierKill++;
        if (multiplierKill > 1)
        {
            // Seconds since the previous kill, rounded to two decimals for the analytics event.
            float time = Mathf.Round((Time.time - lastKillTime) * 100) / 100;

            Dictionary<string, string> param = new Dictionary<string, string>()
            {
                {"Count of kills", multiplierKill.ToString()},
                {"Speed", time.ToString()},
            };

            Debug.Log("Multikill " + multiplierKill);

            FlurryAgent.Instance.logEvent(FlurryEvents.Multikill, param);
        }

        // The bonus grows with the streak: with a base of 100 and multiplier 0.5, the third kill
        // adds ceil(100 × 2 × 0.5) = 100, giving 200; the first kill of a streak adds nothing.
        r += Mathf.CeilToInt(r * (multiplierKill - 1) * ConfigController.FindFloat("Multikill score multiplier*"));
        lastKillTime = Time.time;

        PlayerGameData.Score += r;
        UpdateUIData();
    }

    public void Damage(int damage, EnemyAttackType enemyType, Vector3 coordinates)
    {
        // Damage is ignored once the kill target is met, so a won round can't be lost during the
        // three-second delay before StopGame.
        if (GameComplete)
            return;

        // Учет типа урона для каждого врага
        switch (enemyType)
        {
            case EnemyAttackType.BugMelee:
                PlayerGameData.DamageFromBug += damage;
                break;

            case EnemyAttackType.BugShot:
                PlayerGameData.DamageFromBugProjectile += damage;
                break;

            case EnemyAttackType.HumanoidShot:
                PlayerGameData.DamageFromHumanoid += damage;
                break;

            case EnemyAttackType.MutantMelee:
                PlayerGameData.DamageFromMutant += damage;
                break;
        }

        PlayerGameData.Health -= damage;

        if (PlayerGameData.Health <= 0 && !GameComplete)
        {
            PlayerGameData.Health = 0;
            PlayerGameData.Win = false;

            // Игра проиграна
            StopGame();
        }

        UpdateUIData();

        // Создания запекания на экране.
        if (enemyType == EnemyAttackType.BugShot)
            return;

        // Other hits place a splatter by projecting the world point through the enemy camera and
        // scaling by the UI camera's orthographic size.
        Camera c = UICamera.currentCamera;
        Vector3 screenCoordinates = WeaponLookController.instance.enemyCamera.WorldToScreenPoint(coordinates) * c.orthographicSize;
        screenCoordinates.z = 0;

        UIGameMenu.AddSplatter(screenCoordinates);
    }

    private void StopGame()
    {
        if (!Play)
            return;

        PauseGame(true);

        // The death sound plays only when health ran out, not on a win.
        if (PlayerGameData.Health <= 0)
        {
            SoundManager.Play(Sound.SOUND_PLAYER_DEATH);
        }

        WeaponLookController.instance.setWeaponState(false);
        ButtonListener.reset();
        PlayerGameData.EndPlayTime = gameTime;

        FlurryHelper.SetEvents(FlurryEvents.Fight_Level_N_Finish);

        if (!PlayerGameData.Win)
        {
            UIGameControl.ShowMenu(MenuType.NoHealGame, MenuType.Game, true);
        }
        else
        {
            UIGameControl.ShowMenu(MenuType.EndGame, MenuType.None, true);
        }
    }

    public void CompleteGame()
    {
        EnemyBullet.RemoveAllBullets();

        if (EnemyCreator.Instance != null)
            EnemyCreator.Instance.ClearAll();
    }

    /// <summary>
    /// A win's delayed StopGame that fell in a pause did nothing, so a won round that resumes stops
    /// three seconds later.
    /// </summary>
    public void UnpauseGame()
    {
        PauseGame(false);
        WeaponLookController.instance.setWeaponState(true);
        if (GameComplete)
            Wait(3, () => { if (GameComplete) StopGame(); });
    }

    // Пауза для анимаций текстур в 2д
    private void SetAnimationPause(bool pause)
    {
        // Searches the scene on every call, so animations created during play are paused too.
        Object[] anims = FindObjectsOfType(typeof(UISpriteAnimation));
        foreach (UISpriteAnimation anim in anims)
        {
            anim.Pause(pause);
        }
    }

    // -------------------------------------
    // ЛОГИКА ИГРЫ

    protected override void Update()
    {
        base.Update();
        if (!Play)
            return;

        // gameTime counts only unpaused time; it goes to the spawner and becomes the recorded play
        // time.
        gameTime += Time.deltaTime;
        spawnTimer += Time.deltaTime;

        // Спавним врага по истечении интервала
        if (spawnTimer > spawnInterval)
        {
            // Resetting to 0 drops any overshoot past the interval, so spawns drift slightly later
            // than exact multiples.
            spawnTimer = 0;
            GenerateEnemy(false);       
        }
    }

    // Спавн врага
    public void GenerateEnemy(bool afterkill)
    {
        // No new enemies once the kill target is met, whether timed or after a kill.
        if (GameComplete)
            return;

        EnemyCreator.Instance.GenerateEnemy(gameTime, afterkill);
    }

    private Dictionary<UISpriteAnimation, int> animDict = new Dictionary<UISpriteAnimation, int>();


    // Обновление данных в UI меню
    private void UpdateUIData()
    {
        UIGameMenu.RefreshUI();
    }

    public float GameTime {
        get {
            return gameTime;
        }
    }
}
