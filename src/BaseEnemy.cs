/*
 * Enemy behaviour built on EnemyOrgan. Bang applies a shot's damage and hit statistics, slows the
 * enemy briefly, refreshes the health bar and calls Death once Health reaches zero. Death runs at
 * most once because of the Sleep flag. It strips colliders, counts the kill by Type, switches to a
 * death animation, schedules the fade and destruction, and asks GameController for a replacement
 * enemy. ChangeAnimation shows one child sprite animation by name and hides the rest. Start reads
 * damage settings through ConfigController, so its parameters must be filled before then.
 */
using UnityEngine;

public class BaseEnemy : EnemyOrgan
{
    public string CurrentAnim;
    /// <summary>
    /// Current hit points; Bang and Death set it to 0 on death, and IsDead tests Health &lt;= 0.
    /// </summary>
    public int Health;
    /// <summary>
    /// Set true by the first Death call; later Death calls return at once.
    /// </summary>
    public bool Sleep;
    /// <summary>
    /// Bang, UpdateHealth and Death all use this reference without a null check, and UpdateHealth
    /// needs a UISlider on it.
    /// </summary>
    public GameObject HealthBar;

    public EnemyType Type
    {
        get;
        protected set;
    }

    public float Speed = 1;

    /// <summary>
    /// Full health used as the health bar's denominator; Health / descHealth is the bar's fill, so
    /// it must be non-zero.
    /// </summary>
    protected float descHealth;

    /// <summary>
    /// Starts empty, so the first ChangeAnimation call with a non-empty name runs the search.
    /// </summary>
    private string currentAnimationName = string.Empty;
    private float damage;
    private float headshotDamageMult;

    /// <summary>
    /// Init basic parameters
    /// Health, animation group, damage per shot
    /// </summary>
    protected virtual void Start()
    {
        base.Awake();
        base.Start();

        //init
        animations = GetChildObjects<UISpriteAnimation>();
        Speed = 1;

        //read vars
        damage = ConfigController.FindFloat("Damage*");
        // The defaults, Damage* 3 and multiplier 3, give 3 per body shot and ceil(3 * 3) = 9 per
        // headshot in Bang.
        headshotDamageMult = ConfigController.FindFloat("AI. Headshot damage multiplier*");
    }

    private UISpriteAnimation prevAnimation;

    /// <summary>
    /// Reduce health
    /// play the smear animation
    /// </summary>
    /// <param name="headshotShoot">was it headshot</param>
    public virtual void Bang(bool headshotShoot = false)
    {
        // Stats, damage, score and death count only while the enemy is alive.
        if (Health > 0)
        {
            PlayerGameData.BulletsGoal++;
            PlayerGameData.BulletsGoalAll++;

            if (headshotShoot)
            {
                PlayerGameData.BulletsCrit++;
                PlayerGameData.BulletsCritAll++;

                // Rounding up happens after multiplying, so damage 2.5 with multiplier 3 gives
                // ceil(7.5) = 8.
                Health -= Mathf.CeilToInt(damage * headshotDamageMult);
            }
            else
            {
                Health -= Mathf.CeilToInt(damage);
            }

            // With the defaults, Speed drops to 0.1 for 0.3 seconds; the callback given to Wait
            // sets it back to 1.
            Speed = ConfigController.FindFloat("AI. Slowing modifier koff*");
            Wait(ConfigController.FindFloat("AI. Slowing modifier time*"), () => { Speed = 1f; });

            UpdateHealth();

            if (Health <= 0)
            {
                // Clamps overkill, e.g. 2 health hit for 9 would otherwise leave -7.
                Health = 0;
                GameController.Instance.AddScore(headshotShoot);

                HealthBar.SetActive(false);
                // Passes count true; Death still returns early if Sleep is already set.
                Death(headshotShoot, true);
            }
        }
    }

    /// <summary>
    /// Find the nearest parent object holding an enemy
    /// </summary>
    private BaseEnemy GetParentEnemy()
    {
        // The search starts at the parent, so this object's own BaseEnemy is never returned; null
        // comes back when no ancestor has one.
        Transform parent = transform.parent;

        while (parent != null && parent.GetComponent<BaseEnemy>() == null)
        {
            parent = parent.transform.parent;
        }

        if (parent != null)
        {
            return parent.GetComponent<BaseEnemy>();
        }

        return null;
    }

    /// <summary>
    /// Animation Group
    /// </summary>
    private System.Collections.Generic.List<UISpriteAnimation> animations;

    /// <summary>
    /// Update health bar according new value
    /// </summary>
    public virtual void UpdateHealth()
    {
        
        // Any exception from FindFloat, such as a missing "ShowHealth*" key or an unparseable
        // value, is swallowed and leaves the bar hidden; the value must round up to exactly 1 to
        // show it.
        bool isShowHealth = false;
        try
        {
            isShowHealth = 1 == Mathf.CeilToInt(ConfigController.FindFloat("ShowHealth*"));
        }
        catch
        {}

        if (isShowHealth)
        {
            HealthBar.SetActive(true);
        }

        // The fill is the remaining fraction, e.g. 12 of 20 health gives 0.6, and it is updated
        // even while the bar stays hidden.
        HealthBar.GetComponent<UISlider>().sliderValue = (float)Health / descHealth;
        Wait(1f, () => { HealthBar.SetActive(false); });
    }

    /// <summary>
    /// Change the current animation
    /// Deactivate other animations
    /// Hide tail sprite
    /// </summary>
    /// <param name="name"></param>
    public void ChangeAnimation(string name, bool loop = true, string prefix = "")
    {
        // The name is stored before the search, so a repeat call with the same name returns early
        // even when the earlier search found nothing.
        if (!currentAnimationName.Equals(name))
        {
            currentAnimationName = name;

            UISpriteAnimation found = null;
            //find animations

            if (animations == null)
            {
                // Children are collected once and cached; animations added afterwards are not
                // picked up.
                animations = GetChildObjects<UISpriteAnimation>();
            }
            foreach (UISpriteAnimation item in animations)
            {
                if (item == null)
                {
                }
                else if (item.name.Trim().Equals(name.Trim()))
                {
                    //play specified
                    found = item;
                    found.GetComponent<UISprite>().enabled = true;
                }
                else
                {
                    //disable rest
                    item.GetComponent<UISprite>().enabled = false;
                }
            }

            if (found == null)
            {
                Debug.Log("ANIM " + name);
                return;
            }

            // Restarts the found animation and applies the loop flag; Death passes false.
            found.Reset();
            found.loop = loop;
        }
    }

    /// <summary>
    /// Death activity start
    /// </summary>
    /// <param name="headShotShoot"></param>
    /// <param name="count"></param>
    public virtual void Death(bool headShotShoot, bool count = true, string animNormName = "", string animHeadName = "")
    {
        if (Sleep)
        {
            return;
        }

        // Set before anything else, so a later Bang or Death on a dying enemy does nothing more.
        Sleep = true;

        //deactivate collider
        RemoveColliders(transform);

        Health = 0;
        HealthBar.SetActive(false);

        //add to destroyed
        if (count)
        {
            GameController.Instance.AddKill();

            if (Type == EnemyType.MUTANT)
            {
                PlayerGameData.KillsM1++;
            }
            if (Type == EnemyType.BUG)
            {
                PlayerGameData.KillsM2++;
            }
            if (Type == EnemyType.HUMANOID)
            {
                PlayerGameData.KillsM3++;
            }
        }

        // An empty animNormName leaves the current animation playing; animHeadName is only used
        // for headshots, and only when animNormName is non-empty.
        if (!animNormName.Equals(string.Empty))
        {
            if (headShotShoot)
            {
                ChangeAnimation(animHeadName, false);
            }
            else
            {
                ChangeAnimation(animNormName, false);
            }
        }

        //hide sprites
        Wait(2f, delegate
        {
            // Runs in the callback given to Wait(2f); Destroy removes the whole object 4 seconds
            // after this line.
            SetAlpha(transform, 1.5f, 0f);
            Destroy(gameObject, 4);
        });

        //generate new enemy
        GameController.Instance.GenerateEnemy(true);
    }

    /// <summary>
    /// Remove all colliders from all child objects
    /// </summary>
    /// <param name="t"></param>
    private void RemoveColliders(Transform t)
    {
        // Removes the Collider on t, then recurses into each child, so the whole subtree loses its
        // colliders.
        if (t == null)
        {
            return;
        }

        if (t.GetComponent<Collider>() != null)
        {
            Destroy(t.GetComponent<Collider>());
        }


        foreach (Transform obj in t)
        {
            RemoveColliders(obj);
        }
    }

    protected virtual void Update()
    {
    }

    public bool IsDead
    {
        get
        {
            // True after death, and also for an enemy whose Health was never set above 0.
            return Health <= 0;
        }
    }
}
