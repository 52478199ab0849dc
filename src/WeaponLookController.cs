/*
 * Turns fire, shot, grenade and reload events into weapon actions, ammo and grenade bookkeeping,
 * and damage to enemies or enemy bullets. Init subscribes the handlers and resets aim, weapon,
 * ammo and grenades, so events are only handled after it runs. Shoot is rate-limited by a
 * configured interval, spends a round, starts a reload at zero, then raycasts from the aim point
 * and damages the nearest live enemy or bullet unless something nearer blocks it. Update tracks
 * the time since the last Fire event to stop the fire sound. Reset goes through the static
 * instance that Awake sets.
 */
using UnityEngine;

public enum Axis {X, Y}

public class WeaponLookController : BaseMonoBehaviour
{
    public Weapon weapon;
    public Aim aim;
    public Camera shootCamera;
    public Camera enemyCamera;
    public static WeaponLookController instance;

    private float lastShootTime;
    private float lastGranadeTime;
    /// <summary>
    /// Seconds since the last GameEvent_Fire; Update stops the fire sound once this passes 1, so
    /// starting at 0.5 lets that stop come half a second into play.
    /// </summary>
    private float timerEventFire = 0.5f;

    public void setWeaponState(bool state) 
    {   
        shootCamera.enabled = state;
        aim.SetActive(state);
    }

    /// <summary>
    /// Acts on the static instance, which is the last controller to run Awake, not necessarily this
    /// one.
    /// </summary>
    public void Reset()
    {
        PlayerGameData.ResetAmmo();
        instance.aim.Reset();
        instance.weapon.Reset();
    }
    

    void Awake()
    {
        instance = this;
    }

    public void Init()
    {
        // Fire zeroes the timer, postponing Update's stop of the fire sound, while Shot fires
        // without touching it; Reload stops the weapon's sounds first.
        Responder.Listen<GameEvent>(CEvent.GameEvent_Fire,     e => { timerEventFire = 0; Shoot(); });
        Responder.Listen<GameEvent>(CEvent.GameEvent_Shot,     e => Shoot());
        Responder.Listen<GameEvent>(CEvent.GameEvent_Grenade,  e => Grenade());
        Responder.Listen<GameEvent>(CEvent.GameEvent_Reload, e => {  SoundManager.Stop(weapon.transform); Reload();} );

        aim.Init();
        weapon.Init();
        
        PlayerGameData.ResetGrenade();
        PlayerGameData.ResetAmmo();
        UIGameMenu.RefreshUI();


        lastGranadeTime = 0;
        lastShootTime = 0;
    }


    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // While not playing, sounds on the weapon are stopped every frame and the timer does not
        // advance.
        if (!GameController.Play)
        {
            SoundManager.Stop(weapon.transform);
			return;
        }
		
        timerEventFire += Time.deltaTime;
        if (timerEventFire > 1)
            SoundManager.Stop(Sound.SOUND_SHOT_TAR_FIRE, 0.4f, weapon.transform);
    }



    /// <summary>
    /// При выстреле пойдет проверка в какие кусочки попали наши лучи.
    /// </summary>
    private void Shoot()
    {
        // Fires only once the configured interval has passed since lastShootTime, no reload is
        // running and play is on; with an interval of 0.2 and a last shot at 3.0, the next shot is
        // allowed after 3.2.
        if (Time.time > ConfigController.FindFloat("Rate of fire*") + lastShootTime && !Weapon.Reloading && GameController.Play)
        {
            SoundManager.PlayOneShot(Sound.SOUND_SHOT_TAR_SINGLE, 2, 0, weapon.transform);
            weapon.Shoot();
            lastShootTime = Time.time;


            PlayerGameData.Ammo--;
            PlayerGameData.BulletsAll++;
            PlayerGameData.BulletsAllAll++;

            UIGameMenu.RefreshUI();

            // A reload starts at once when the magazine empties, but this shot still resolves
            // below.
            if (PlayerGameData.Ammo == 0)
                Reload();

            aim.Shoot();

            Vector3 center = aim.ScreenPoint;

          
            RaycastHit[] hits = Utils.GetRayHits(center, enemyCamera);

            // Определяем что ближе к стволу оружия - препядствие или противник
            float dist = 10000f;
            HitsType hitType = HitsType.wall;
            RaycastHit enemyHit = new RaycastHit();
            bool headshot = false;
            bool isEnemy = false;

            foreach (RaycastHit hit in hits)
            {
                // Не обрабатываем попадание в кнопку
                if (hit.collider.gameObject.name == "ButtonBack")
                    continue;

                // Попадание в голову
                EnemyOrgan organ = hit.transform.GetComponent<EnemyOrgan>();
                
                // headshot is set if any organ along the ray is a head, not only the nearest one.
                if (organ != null && organ.Headshot)
                {
                    headshot = true;
                }

                BaseEnemy enemy = organ != null ? organ.GetBaseEnemy() : null;
                EnemyBullet bullet = hit.collider.gameObject.GetComponent<EnemyBullet>();
                // A shot-down bullet is skipped, so the shot goes on to what is behind it.
                if (bullet && bullet.IsDead)
                    continue;

                // попали в неживого противника или в пулю
                if ((bullet && !bullet.IsDead) || (enemy && !enemy.IsDead))
                {

                    if (enemy != null && enemy.Type == EnemyType.MUTANT)
                        hitType = HitsType.bloody;
                    else
                        hitType = HitsType.metal;


                    // Если расстояние до объекта меньше чем до записанного, либо это первый объект на который наткнулся луч
                    if (hit.distance < dist)
                    {
                        dist = hit.distance;
                        enemyHit = hit;
                        isEnemy = true;
                    }
                }
                else
                    if (hit.distance < dist)
                    {
                        dist = hit.distance;
                        isEnemy = false;
                        hitType = HitsType.wall;
                    }
            }
            
            // Рисуем пробоины
            UIGameMenu.DrawHit(center, hitType);

            // The hole mark is still drawn after the game is complete; only damage is skipped.
            if (GameController.GameComplete)
                return;

            // Метод соверщает нанесение урона противнику
            if (dist < 10000f && isEnemy)
            {
                // The target is looked up again from enemyHit: an enemy takes priority, otherwise
                // an enemy bullet on that collider is hit.
                EnemyOrgan organ = enemyHit.transform.GetComponent<EnemyOrgan>();
                BaseEnemy enemy = organ != null ? organ.GetBaseEnemy() : null;

                if (enemy)
                {
                    enemy.Bang(headshot);
                }
                else
                {
                    EnemyBullet bullet = enemyHit.collider.gameObject.GetComponent<EnemyBullet>();
                    if (bullet)
                    {
                        bullet.Bang();
                    }
                }
            }
        }
        
    }

    private void Grenade()
    {
        if (!GameController.Play)
            return;

        // Needs at least one grenade; the count drops at once, while the weapon returns and all
        // enemies are killed 1.5 seconds later.
        if (PlayerGameData.Grenade - 1 >= 0)
        {
            PlayerGameData.Grenade--;
            lastGranadeTime = Time.time;

            weapon.MoveDown();

            Wait(1.5f, () =>
            {
                Debug.Log("GRENADE EXPLODE!");
                weapon.MoveUp();
                EnemyCreator.Instance.KillAllByGrenade();
                UIGameMenu.ExploseGrenade();
               
                UIGameMenu.RefreshUI();
            });
        }
    }

    private void Reload()
    {
            // Makes repeated calls harmless while Weapon.Reloading is set, such as a Reload event
            // during an automatic reload.
            if (Weapon.Reloading || !GameController.Play)
                    return;

            aim.ShowReload(true);
            // Ammo is refilled only in the weapon's completion callback, which also clears the
            // reload display.
            weapon.Reload(() =>
            {
                aim.ResetReload();
                aim.ShowReload(false);

                PlayerGameData.ResetAmmo();
                UIGameMenu.RefreshUI();
            });
    }
}
