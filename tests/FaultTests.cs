using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The first commit's faults that stopped a job: the end screen under the rate prompt, the mutant's
/// turns, shots taken by a downed enemy bullet, and gunmen lost after a quick retry.
/// </summary>
public class FaultTests
{
    [Fact]
    public void TheEndScreenStaysUnderTheRatePromptAndIsShownOnce()
    {
        Round.Win();
        string s = Play.Do("wait 1", "screen");
        Assert.Contains("label LabelTitle: Like the game?", s);
        Assert.Contains("label LabelTitle: Victory", s);
        Assert.Contains("button MainMenuButton", s);
        Assert.Equal(1, FlurryAgent.Instance.Events.Count(e => e.Key == "EndGameShow"));
    }

    [Fact]
    public void AMutantNoHitSlowedEndsEachLegFacingItsWaypoint()
    {
        Round.ToBriefing();
        Round.Start();
        EnemyCreator.Instance.Create(EnemyType.MUTANT);
        Play.Do("wait 0.03");
        Transform mutant = Round.Enemies.OfType<MutantEnemy>().Single().transform;
        List<EnemyTrajectory> path = mutant.parent.GetComponent<MutantSpawnPoint>().trajectory;
        int leg = 0;
        Assert.True(Round.Until(() =>
        {
            if (Math.Abs(mutant.localPosition.z - path[leg].Z) > 1e-3f)
                return false;
            Assert.InRange(((mutant.localEulerAngles.y - path[leg].R) % 360 + 540) % 360 - 180, -1.5f, 1.5f);
            return ++leg == path.Count;
        }, 10, 0.03f));
    }

    [Fact]
    public void ADownedEnemyBulletTakesNoMoreShots()
    {
        Round.ToBriefing();
        // No gunmen in the way; bugs fire one projectile a stop, which hangs where it was fired; no
        // recoil, so that every shot takes the same ray.
        ConfigController.parameters["Humanoid. Spawn latency*"] = "1000";
        ConfigController.parameters["Bug. Chance of stop*"] = "10";
        ConfigController.parameters["Bug. Chance of first*"] = "100";
        ConfigController.parameters["Bug. Decrease Chance*"] = "100";
        ConfigController.parameters["Bug. Projectile speed*"] = "0.01";
        ConfigController.parameters["Recoil increase speed*"] = "0";
        Round.Start();
        EnemyCreator.Instance.Create(EnemyType.BUG);
        EnemyBullet bullet = null;
        Assert.True(Round.Until(() => (bullet = EnemyBullet.BulletsAll.FirstOrDefault(b => b && !b.IsDead)) != null, 30));
        BugEnemy bug = Round.Enemies.OfType<BugEnemy>().Single();
        int health = bug.Health;
        Play.Do("wait 0.03");
        Round.AimAt(bug.transform.FindChild("Head"));
        Play.Do("tap FireButton");
        Assert.True(bullet.IsDead);
        Assert.Equal(1, PlayerGameData.CountOfProjectileDowned);
        Assert.Equal(health, bug.Health);
        Play.Do("hold FireButton 0.5");
        Assert.Equal(1, PlayerGameData.CountOfProjectileDowned);
        Assert.True(bug.Health < health);
    }

    [Fact]
    public void AQuickRetryGivesARoundWhoseGunmenKeepComing()
    {
        Round.Lose();
        // The next round outlasts the 20 s it is watched.
        ConfigController.parameters["Health*"] = "1000";
        Assert.Contains("label LabelTitle: Briefing", Play.Do("wait 1", "tap CloseButton", "wait 1.1", "tap PlayButton", "screen"));
        string s = Play.Do("tap PlayButton", "wait 20");
        Assert.DoesNotContain("Exception", s);
        Assert.Contains(Round.Enemies, e => e is HumanoidEnemy && !e.IsDead);
    }
}

/// <summary>
/// Rules the round rests on: no damage or bug fire after the win, a won round ending after a pause,
/// the grenade sparing gunmen in cover, no fire while paused.
/// </summary>
public class RoundRuleTests
{
    [Fact]
    public void DamageAfterTheWinIsIgnored()
    {
        Round.WinningKill();
        int health = PlayerGameData.Health;
        GameController.Instance.Damage(health, EnemyAttackType.MutantMelee, Vector3.zero);
        Assert.Equal(health, PlayerGameData.Health);
        Assert.Contains("label LabelTitle: Victory", Play.Do("wait 3.5", "screen"));
    }

    [Fact]
    public void BugsHoldTheirFireOnceTheRoundIsWon()
    {
        Round.ToBriefing();
        // One kill wins; no gunmen; a bug stops at once and fires on every roll, about each second.
        ConfigController.parameters["Kills*"] = "1";
        ConfigController.parameters["Humanoid. Spawn latency*"] = "1000";
        ConfigController.parameters["Bug. Chance of stop*"] = "100";
        ConfigController.parameters["Bug. Chance of first*"] = "100";
        ConfigController.parameters["Bug. Decrease Chance*"] = "0";
        ConfigController.parameters["Bug. Aiming time*"] = "1";
        Round.Start();
        EnemyCreator.Instance.Create(EnemyType.BUG);
        Assert.True(Round.Until(() => PlayerGameData.CountOfProjectile > 0, 30));
        GameController.Instance.AddKill();
        int fired = PlayerGameData.CountOfProjectile;
        Play.Do("wait 2.5");
        Assert.Equal(fired, PlayerGameData.CountOfProjectile);
    }

    [Fact]
    public void AWinPausedBeforeItsStopEndsAfterResume()
    {
        Round.WinningKill();
        Play.Do("tap PauseButton", "wait 3.5", "tap ResumeButton");
        Assert.False(UIGameControl.MenuIsActive(MenuType.EndGame));
        Assert.True(Round.Until(() => UIGameControl.MenuIsActive(MenuType.EndGame), 5));
    }

    [Fact]
    public void TheGrenadeKillsExposedEnemiesButNotGunmenInCover()
    {
        Round.ToBriefing();
        Round.Start();
        HumanoidEnemy covered = null;
        Assert.True(Round.Until(() => (covered = Round.Enemies.OfType<HumanoidEnemy>().FirstOrDefault(e => e.InCover)) != null, 30, 0.03f));
        EnemyCreator.Instance.Create(EnemyType.MUTANT);
        Play.Do("wait 0.03");
        MutantEnemy mutant = Round.Enemies.OfType<MutantEnemy>().Single();
        Play.Do("tap GrenadeButton", "wait 1.5");
        Assert.True(mutant.IsDead);
        Assert.False(covered.IsDead);
        Assert.Equal(0, PlayerGameData.Grenade);
    }

    [Fact]
    public void FireIsRefusedWhilePaused()
    {
        Round.ToBriefing();
        Round.Start();
        Play.Do("tap PauseButton", "hold FireButton 0.5", "tap FireButton");
        Assert.Equal(PlayerGameData.AmmoMax, PlayerGameData.Ammo);
        Assert.Equal(0, PlayerGameData.BulletsAll);
    }
}
