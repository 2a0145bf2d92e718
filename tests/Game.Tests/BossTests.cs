using Headless;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>The twelve boss fights: entry, waves, the early end by wave rank, death and the result screen.</summary>
  public class BossTests : GameTest
  {
    /// <summary>
    /// Plays on until the boss is in: on stages 1..10 the waves run out, the pre-boss dialogue shows and its
    /// Skip button ends it; stages 11 and 12 start the boss at once. The ship is kept immune, as the barrier
    /// keeps it, so that the fight runs its full course.
    /// </summary>
    private static Enemy ReachBoss(int stage)
    {
      for (int i = 0; i < 3600 && stage <= 10 && !Show.Tap("Skip"); i++) Step(true);
      for (int i = 0; i < 600 && Target() == null; i++) Step(true);
      return Target();
    }

    private static void Step(bool immune)
    {
      Player.Immune = immune;
      Engine.Step();
    }

    /// <summary>What player bullets hit: the boss (or, for the two-bodied Boss31, one of its bodies).</summary>
    private static Enemy Target()
    {
      foreach (Enemy e in Enemy.ActiveEnemies)
        if (e.tag == "Boss" && !(e is Minion)) return e;
      return null;
    }

    private static bool IsDead(Enemy target)
    {
      Boss31Entity body = target as Boss31Entity;
      return body != null ? body.Owner.IsDead : target.IsDead;
    }

    /// <summary>
    /// Hits the boss as the ship's launcher does (a 10-point bullet every other frame, 300 a second, slow
    /// enough for every pattern of a wave to come round) until it dies; returns the wave changes seen.
    /// A ship that is not immune gets its lives back after each hit, so the fight goes on.
    /// </summary>
    private static int FightToDeath(Enemy target, bool immune)
    {
      int waveChanges = 0;
      Boss.OnWaveChange += delegate { waveChanges++; };
      for (int i = 0; i < 240 * 60 && !IsDead(target); i++)
      {
        if (i % 2 == 0) target.Damaged(10);
        if (Player.Live < 3) Player.Live = 3;
        Step(immune);
      }
      Assert.True(IsDead(target));
      return waveChanges;
    }

    /// <summary>Hits the boss for its wave's health, as soon as it takes hits, until the wave changes.</summary>
    private static void ClearWave(Enemy target)
    {
      bool changed = false;
      BossDelegate onChange = delegate { changed = true; };
      Boss.OnWaveChange += onChange;
      for (int i = 0; i < 600 && !changed; i++)
      {
        target.Damaged(Boss.BossHealth);
        Step(true);
      }
      Boss.OnWaveChange -= onChange;
    }

    /// <summary>Brings on the boss of the stage, immune ship, and clears its waves until the given one is on.</summary>
    private static Enemy ReachWave(int stage, Difficulty difficulty, int wave)
    {
      StartStage(stage, difficulty);
      Enemy target = ReachBoss(stage);
      for (int i = 1; i < wave; i++) ClearWave(target);
      return target;
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(4)]
    [InlineData(5)]
    [InlineData(6)]
    [InlineData(7)]
    [InlineData(8)]
    [InlineData(9)]
    [InlineData(10)]
    [InlineData(11)]
    [InlineData(12)]
    public void EachBossFightsEveryWaveAndDiesIntoTheResultScene(int stage)
    {
      StartStage(stage, Difficulty.Hard);
      Enemy target = ReachBoss(stage);
      Assert.NotNull(target);
      Assert.Equal(stage >= 11 ? 5 : 3, FightToDeath(target, true));

      // Explosions, the fade-out, then the stage's unlocks and progress are saved and the result screen shows.
      for (int i = 0; i < 8 * 60 && Engine.LevelName != "ResultScene"; i++) Engine.Step();
      Assert.Equal("ResultScene", Engine.LevelName);
      Assert.Equal(stage + 1, SaveDataManager.GeneralData.CurrentStage);
      SaveDataManager.LoadGeneralData();
      Assert.Equal(stage + 1, SaveDataManager.GeneralData.CurrentStage);
      Assert.DoesNotContain("Exception:", Output);
    }

    /// <summary>
    /// Boss61 has five waves ranked 3, 3, 3, 2, 1: Easy ends the fight before the first wave ranked below 3,
    /// Normal before the first below 2, Hard fights all five. An early end leaves the health bar empty
    /// and the next wave unstarted. Its attacks reach a ship that is not immune.
    /// </summary>
    [Fact]
    public void EasyAndNormalEndTheFightEarlyByWaveRank()
    {
      foreach (Difficulty difficulty in new[] { Difficulty.Easy, Difficulty.Normal })
      {
        Engine.Reset();
        StartStage(11, difficulty);
        Enemy target = ReachBoss(11);
        int hits = 0;
        Player.OnHit += delegate { hits++; };
        Assert.Equal(difficulty == Difficulty.Easy ? 3 : 4, FightToDeath(target, false));
        Assert.True(hits > 0);
        Engine.Step();
        Assert.Equal(0f, HUDManager.Instance.BossHealthBar.Scale.x);
        for (int i = 0; i < 8 * 60 && Engine.LevelName != "ResultScene"; i++) Engine.Step();
        Assert.Equal("ResultScene", Engine.LevelName);
      }
      Assert.DoesNotContain("Exception:", Output);
    }

    /// <summary>
    /// Khaula's vortex (stage 8, wave 3) bursts where the ship stood; the burst grows to 500 across, so a ship
    /// 400 away is out of its reach.
    /// </summary>
    [Fact]
    public void KhaulasVortexExplosionReachesOnlyItsOwnSize()
    {
      ReachWave(8, Difficulty.Hard, 3);
      Assert.True(RunUntil(30, () => GameObject.Find("Boss42VortexExplosion31(Clone)") != null));
      Player.Position += new Vector2(400f, 0f);
      int hits = 0;
      Player.OnHit += delegate { hits++; };
      for (int i = 0; i < 30; i++) Step(false);
      Assert.Equal(0, hits);
    }

    /// <summary>
    /// A hit the ship survives clears only destructible bullets; Boss61's circling lasers (stage 11, wave 3)
    /// stay, and the wave clear after it takes them too.
    /// </summary>
    [Fact]
    public void TheWaveClearTakesTheLasersThatOutlivedAHit()
    {
      Enemy target = ReachWave(11, Difficulty.Hard, 3);
      Assert.True(RunUntil(10, () => GameObject.Find("Boss61Bullet31") != null));
      int hits = 0;
      Player.OnHit += delegate { hits++; };
      Player.Immune = false;
      Assert.True(RunUntil(20, () => hits > 0));
      Assert.NotNull(GameObject.Find("Boss61Bullet31"));
      ClearWave(target);
      Assert.Null(GameObject.Find("Boss61Bullet31"));
    }

    /// <summary>Boss22's spiral (stage 4, wave 3) pulls its ring back once it passes 600 and starts the next.</summary>
    [Fact]
    public void Boss22PullsEachSpiralBackBeforeTheNext()
    {
      ReachWave(4, Difficulty.Hard, 3);
      Assert.True(RunUntil(20, () =>
      {
        GameObject bullet = GameObject.Find("Boss22Bullet31");
        return bullet != null && bullet.GetComponent<Boss22Bullet31>().Sucked;
      }));
      Assert.DoesNotContain("Exception:", Output);
    }

    /// <summary>Boss21's slowing shells (stage 3, wave 2) stop, then set off toward the ship.</summary>
    [Fact]
    public void Boss21ShellsSetOffTowardTheShipOnceStopped()
    {
      ReachWave(3, Difficulty.Hard, 2);
      Boss21Bullet21 shell = null;
      Assert.True(RunUntil(30, () =>
      {
        GameObject found = GameObject.Find("Boss21Bullet21");
        shell = found != null ? found.GetComponent<Boss21Bullet21>() : null;
        return shell != null && shell.Speed == 0f;
      }));
      Assert.True(RunUntil(2, () => shell.Speed > 0f));
      Vector2 toShip = (Player.Position - shell.Position).normalized;
      Assert.True(Vector2.Distance(shell.Direction, toShip) < 0.01f);
    }

    /// <summary>Boss62's wave shots (stage 12, wave 3) drop their trail more often on Hard than on Easy.</summary>
    [Fact]
    public void Boss62WaveShotsTrailMoreOnHardThanOnEasy()
    {
      float[] trailsPerShot = new float[2];
      Difficulty[] difficulties = { Difficulty.Easy, Difficulty.Hard };
      for (int i = 0; i < 2; i++)
      {
        Engine.Reset();
        ReachWave(12, difficulties[i], 3);
        Assert.True(RunUntil(30, () => RGPoolManager.ActiveInstanceCount("Boss62Bullet311") > 0));
        RunUntil(0.5f, () => false);
        trailsPerShot[i] = (float)RGPoolManager.ActiveInstanceCount("Boss62Bullet312") / RGPoolManager.ActiveInstanceCount("Boss62Bullet311");
      }
      Assert.True(trailsPerShot[1] > 2 * trailsPerShot[0]);
    }

    /// <summary>Boss62's pattern-22 lasers (stage 12, wave 2) go with the wave: none is left 1.5 s into wave 3.</summary>
    [Fact]
    public void Boss62Pattern22LasersGoWithTheirWave()
    {
      Enemy target = ReachWave(12, Difficulty.Normal, 2);
      Assert.True(RunUntil(30, () => GameObject.Find("BossBasicLaser(Clone)") != null));
      ClearWave(target);
      RunUntil(1.5f, () => false);
      Assert.Null(GameObject.Find("BossBasicLaser(Clone)"));
    }
  }
}
