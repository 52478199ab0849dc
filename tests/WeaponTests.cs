/*
 * Plays shooting through a Unity scene under xUnit. Each test moves the round to briefing and may
 * override ConfigController.parameters there before Round.Start. It then drives input with Play.Do
 * and checks the bullet object, the enemy's health, the PlayerGameData counters and the
 * crosshair's screen point.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Shooting: headshots, reloading, moving the crosshair and the bullet's flight.
/// </summary>
public class WeaponTests
{
    [Fact]
    public void ABulletFliesForItsWholeTimeAndItsSparksOutlastIt()
    {
        Round.ToBriefing();
        Round.Start();
        Play.Do("tap FireButton");
        Bullet bullet = (Bullet)UnityEngine.Object.FindObjectOfType(typeof(Bullet));
        // The same flight again, over a second.
        bullet.StartMove(1f, bullet.finish);
        Play.Do("wait 0.5");
        // Unity objects convert to false once destroyed, so this checks the bullet is still alive.
        Assert.True(bullet);
        // Share of the path covered, which should be about 0.5 half-way through a one-second
        // flight, with slack for frame timing.
        Assert.InRange((bullet.transform.position - bullet.start).magnitude / (bullet.finish - bullet.start).magnitude, 0.4f, 0.6f);
        Play.Do("wait 0.6");
        // At 1.1 seconds the flight is over, but the bullet stays alive with its spark animation
        // child.
        Assert.True(bullet && bullet.GetComponentInChildren<UISpriteAnimation>());
        Play.Do("wait 0.5");
        Assert.False(bullet);
    }

    [Fact]
    public void AShotThroughAnEnemysHeadDealsTheHeadshotDamage()
    {
        Round.ToBriefing();
        Round.Start();
        HumanoidEnemy target = Round.Standing();
        int health = target.Health;
        Round.AimAt(target.transform.FindChild("Head"));
        Play.Do("tap FireButton");
        Assert.Equal(1, PlayerGameData.BulletsCrit);
        // The expected damage rounds up, so a damage of 10 with a multiplier of 1.25 gives 12.5,
        // which becomes 13.
        Assert.Equal(health - (int)Math.Ceiling(ConfigController.FindFloat("Damage*") * ConfigController.FindFloat("AI. Headshot damage multiplier*")), target.Health);
    }

    [Fact]
    public void NoShotLandsWhileReloadingAndTheAmmoIsFullAfter()
    {
        Round.ToBriefing();
        // Two rounds a magazine, so that the second shot runs it dry.
        ConfigController.parameters["Ammo*"] = "2";
        Round.Start();
        HumanoidEnemy target = Round.Standing();
        Round.AimAt(target.transform.FindChild("Body"));
        int health = target.Health;
        Play.Do("hold FireButton 0.5");
        Assert.Equal(0, PlayerGameData.Ammo);
        Assert.True(target.Health < health);
        health = target.Health;
        // Ammo, shot count and health all stay unchanged here, so no shot fires during this hold.
        Play.Do("hold FireButton 1.5");
        Assert.Equal(0, PlayerGameData.Ammo);
        Assert.Equal(2, PlayerGameData.BulletsAll);
        Assert.Equal(health, target.Health);
        Play.Do("wait 0.5");
        Assert.Equal(2, PlayerGameData.Ammo);
    }

    [Fact]
    public void ADragMovesTheCrosshairByTheDragTimesBothSensitivities()
    {
        Round.ToBriefing();
        // A config sensitivity other than 1, so that both factors show.
        ConfigController.parameters["Sensitivity*"] = "2";
        Round.Start();
        Vector3 from = WeaponLookController.instance.aim.ScreenPoint;
        Play.Do("drag AimArea 60 -40");
        // The y axis is expected to fall by 40 times both factors.
        Assert.Equal(from.x + 60 * 2 * UserData.Sensitive, WeaponLookController.instance.aim.ScreenPoint.x, 3);
        Assert.Equal(from.y - 40 * 2 * UserData.Sensitive, WeaponLookController.instance.aim.ScreenPoint.y, 3);
        Play.Do("tap PauseButton", "tap SettingsButton", "drag SensitivitySlider -100 0", "tap CloseButton", "tap ResumeButton", "wait 1.1");
        Assert.Equal(1f, UserData.Sensitive, 3);
        from = WeaponLookController.instance.aim.ScreenPoint;
        Play.Do("drag AimArea 60 -40");
        // The user sensitivity is now 1, so only the config factor of 2 remains: 60 becomes 120.
        Assert.Equal(from.x + 60 * 2, WeaponLookController.instance.aim.ScreenPoint.x, 3);
        Assert.Equal(from.y - 40 * 2, WeaponLookController.instance.aim.ScreenPoint.y, 3);
    }
}
