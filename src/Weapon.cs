using System;
using UnityEngine;

/// <summary>
/// The player's gun: a muzzle flash and a bullet on each shot, timed reloads, and lowering out of
/// sight for a grenade throw.
/// </summary>
public class Weapon : MonoBehaviour
{
    /// <summary>
    /// Transform at the barrel's end; flashes are made under it and bullets start from it.
    /// </summary>
    public Transform muzzle;
    /// <summary>
    /// Muzzle flash prefab, with a GunShot component.
    /// </summary>
    public GameObject gunShotPrefab;
    /// <summary>
    /// Bullet prefab, with a Bullet component whose sparksPrefab is set.
    /// </summary>
    public GameObject bulletPrefab;
    /// <summary>
    /// How far MoveDown lowers the weapon below its raised local position.
    /// </summary>
    public float moveDownDistance = 1f;

    public static bool Reloading { get; private set; }

    private Vector3 raisedPosition;
    private float reloadTimer;
    private Action reloadDone;

    void Awake()
    {
        raisedPosition = transform.localPosition;
    }

    public void Init()
    {
        Reset();
    }

    public void Reset()
    {
        Reloading = false;
        reloadDone = null;
        MoveUp();
    }

    /// <summary>
    /// The bullet flies to the first collider on the aim's ray through the enemy camera, or 100
    /// units along it.
    /// </summary>
    public void Shoot()
    {
        NGUITools.AddChild(muzzle.gameObject, gunShotPrefab);

        WeaponLookController look = WeaponLookController.instance;
        Ray ray = look.enemyCamera.ScreenPointToRay(look.aim.ScreenPoint);
        RaycastHit hit;
        float distance = Physics.Raycast(ray, out hit) ? hit.distance : 100f;

        GameObject bullet = Instantiate(bulletPrefab, muzzle.position, Quaternion.identity) as GameObject;
        bullet.GetComponent<Bullet>().StartMove(0.1f, ray.origin + ray.direction * distance);
    }

    /// <summary>
    /// done runs once "Reload speed*" seconds of play have passed; Reset drops it.
    /// </summary>
    public void Reload(Action done)
    {
        Reloading = true;
        reloadDone = done;
        reloadTimer = ConfigController.FindFloat("Reload speed*");
        SoundManager.Play(Sound.SOUND_RELOAD, 2f, false, 0f, transform);
    }

    public void MoveDown()
    {
        transform.localPosition = raisedPosition - new Vector3(0, moveDownDistance, 0);
    }

    public void MoveUp()
    {
        transform.localPosition = raisedPosition;
    }

    void Update()
    {
        if (!Reloading || !GameController.Play)
            return;

        reloadTimer -= Time.deltaTime;
        if (reloadTimer <= 0)
        {
            Reloading = false;
            Action done = reloadDone;
            reloadDone = null;
            if (done != null)
                done();
        }
    }
}
