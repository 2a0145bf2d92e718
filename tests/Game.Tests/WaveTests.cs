/*
 * Runs stage 1 of the gameplay scene frame by frame and watches enemies, enemy bullets and pickups
 * through the pools and Enemy.ActiveEnemies. Helpers list a pool's live objects, find the first
 * placed enemy with a given name, and drag the ship with a simulated touch. The tests check each
 * wave kind's path, stay point and bullet pool. They also check kills, pickups and life loss, the
 * data of every stage and difficulty, the reuse of pooled enemies by second waves, bullet
 * clearing, and the angle grid of aimed shots.
 */
using System.Collections.Generic;
using Headless;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>Enemies, waves, enemy bullets and pickups of the gameplay scene.</summary>
  public class WaveTests : GameTest
  {
    /// <summary>
    /// The ten stage names whose data the load test reads, each with the three difficulties.
    /// </summary>
    private static readonly string[] Stages = { "1-1", "1-2", "2-1", "2-2", "3-1", "3-2", "4-1", "4-2", "5-1", "5-2" };
    /// <summary>
    /// The three enemy bullet pools under watch. Their order matters wherever FindAll on this array
    /// is compared with the whole array.
    /// </summary>
    private static readonly string[] EnemyBulletPools = { "BulletBasic", "BulletSlow", "BulletSeek" };

    /// <summary>The live objects of a pool, as its behaviour (the pool's own list).</summary>
    private static List<T> Active<T>(string pool) where T : MonoBehaviour
    {
      List<T> list = new List<T>();
      GameObject go = GameObject.Find(pool + " - Pool");
      if (go == null) return list;
      foreach (RGPooledObject o in go.GetComponent<RGPool>().ActiveObjects) list.Add((T)o.Target);
      return list;
    }

    /// <summary>
    /// Enemies still beyond x 5000 count as not yet placed and are skipped. The result is null when
    /// no placed enemy has the name.
    /// </summary>
    private static Enemy FirstEnemy(string name)
    {
      foreach (Enemy e in Enemy.ActiveEnemies)
        if (e.name == name && e.Position.x < 5000f) return e;
      return null;
    }

    /// <summary>Drags the ship from the middle of the screen by dy pixels (times the sensitivity) over a second.</summary>
    private static void DragShip(float dy)
    {
      // Sixty moves of dy/60 each, one per step, cover one second at 60 steps. For dy -135 the
      // finger ends at y 185.
      Engine.TouchDown(0, 480, 320);
      Engine.Step();
      for (int i = 1; i <= 60; i++)
      {
        Engine.TouchMove(0, 480, 320 + dy * i / 60f);
        Engine.Step();
      }
      Engine.TouchUp(0);
      Engine.Step();
    }

    [Fact]
    public void WavesOfEachKindBringEnemiesAlongTheirPathsAndTheirLaunchersFireTheNamedBullets()
    {
      // After 2.2 s the ship is dragged down 135 pixels and must end below y 100 for the 12
      // seconds watched.
      StartStage(1, Difficulty.Normal);
      Engine.Run(2.2f);
      DragShip(-135f);
      Assert.True(Player.Position.y < 100f);

      // Each path enemy's distance from this spline is estimated by sampling 401 points at k/400
      // and taking the nearest. The worst value over all frames must stay under 3 pixels, and some
      // path enemy must reach x below 100.
      XSpline path = GameObject.Find("Path01(Clone)").GetComponent<XSpline>();
      float worstOffPath = 0f, leftmostPathEnemy = 2000f;
      bool triPointStayed = false, warpAppeared = false, sprayMoved = false;
      HashSet<string> firedPools = new HashSet<string>();
      for (int frame = 0; frame < 12 * 60; frame++)
      {
        Engine.Step();
        foreach (Enemy e in Enemy.ActiveEnemies)
        {
          Vector2 p = e.Position;
          if (p.x > 5000f) continue; // spawned this frame, not yet placed
          if (e.name == "EnemyPath")
          {
            float best = float.MaxValue;
            for (int k = 0; k <= 400; k++) best = Mathf.Min(best, Vector2.Distance(p, path.GetPosition(k / 400f)));
            worstOffPath = Mathf.Max(worstOffPath, best);
            leftmostPathEnemy = Mathf.Min(leftmostPathEnemy, p.x);
          }
          // A tri-point enemy counts as stayed at x exactly 760 within 21 pixels of y 320. The
          // warp enemy must appear exactly at (700, 160), and the spray enemy only has to reach x
          // below 800.
          if (e.name == "EnemyTriPoint" && p.x == 760f && Mathf.Abs(p.y - 320f) <= 21f) triPointStayed = true;
          if (e.name == "EnemyWarp" && p == new Vector2(700f, 160f)) warpAppeared = true;
          if (e.name == "EnemySpray" && p.x < 800f) sprayMoved = true;
        }
        // A pool counts as fired once any of its bullets is active in any frame.
        foreach (string pool in EnemyBulletPools)
          if (RGPoolManager.ActiveInstanceCount(pool) > 0) firedPools.Add(pool);
      }

      Assert.True(worstOffPath < 3f, "a path enemy left its path by " + worstOffPath);
      Assert.True(leftmostPathEnemy < 100f, "path enemies stopped at x " + leftmostPathEnemy);
      Assert.True(triPointStayed);
      Assert.True(warpAppeared);
      Assert.True(sprayMoved);
      // Path (BasicLauncher) and warp (CircleLauncher) fire BulletBasic, tri-point (AngleLauncher) BulletSlow,
      // spray (SprayLauncher) BulletSeek, as Data/Enemies/1-1Normal names them.
      Assert.Equal(EnemyBulletPools, new List<string>(EnemyBulletPools).FindAll(firedPools.Contains).ToArray());
    }

    [Fact]
    public void PlayerBulletsKillForScoreAndPickupsFlyToTheShipAndEnemyFireCostsALife()
    {
      StartStage(1, Difficulty.Normal);
      // The enemy must be placed within 5 s and is then followed until it dies.
      Assert.True(RunUntil(5f, () => FirstEnemy("EnemyTriPoint") != null));
      Enemy triPoint = FirstEnemy("EnemyTriPoint");

      // The ship's straight fire along y 320 wears the tri-point enemy down before any bomb.
      int scoreBefore = 0;
      bool hurt = false;
      List<Pickup> pickupsBefore = null;
      Assert.True(RunUntil(3f, () =>
      {
        // Score and the pickup list are sampled only while the enemy lives, so afterwards they
        // hold the last frame before the kill. hurt records that health fell below 100 while the
        // enemy still lived, and no life may be lost before the kill.
        if (!triPoint.IsDead) scoreBefore = ScoreManager.GetScore();
        if (!triPoint.IsDead) pickupsBefore = Active<Pickup>("Pickup");
        hurt |= triPoint.Health < 100 && !triPoint.IsDead;
        return triPoint.IsDead;
      }));
      Assert.True(hurt);
      Assert.Equal(3, Player.Live);
      // The kill score is the rise from that last living frame, expected between 10 and 1000.
      int killScore = ScoreManager.GetScore() - scoreBefore;
      Assert.InRange(killScore, 10, 1000);

      // Health 100 drops two pickups; each that reaches the ship is worth 5000 on Normal. Meanwhile aimed
      // enemy fire reaches the ship: the hit bomb goes off, clears the enemy bullets and a life is lost.
      List<Pickup> pickups = Active<Pickup>("Pickup").FindAll(p => !pickupsBefore.Contains(p));
      Assert.Equal(2, pickups.Count);
      Pickup first = pickups[0];
      Vector2 last = first.Position;
      // flying counts pickups still active. When the first one disappears, the distance from its
      // last position to the ship is the miss. The score rise of that frame divided by the number
      // that vanished gives one pickup's worth: for example, both vanish with a rise of 10000, and
      // 10000 / 2 = 5000.
      int score = ScoreManager.GetScore(), pickupScore = 0, bulletsBefore = 0, bulletsAtHit = -1, flying = pickups.Count;
      float pickupMiss = -1f;
      bool bombAtHit = false;
      RunUntil(10f, () =>
      {
        int flyingNow = pickups.FindAll(p => p.gameObject.activeSelf).Count;
        if (pickupMiss < 0f && !first.gameObject.activeSelf)
        {
          pickupMiss = Vector2.Distance(last, Player.Position);
          // Both pickups may reach the ship in the same frame: the score of one.
          pickupScore = (ScoreManager.GetScore() - score) / (flying - flyingNow);
        }
        flying = flyingNow;
        last = first.Position;
        score = ScoreManager.GetScore();
        // On the first frame with fewer than 3 lives, the test records whether a Bomb object
        // exists and how many BulletBasic are active. Until then bulletsBefore is refreshed every
        // frame, so the comparison is with the frame just before the hit.
        if (bulletsAtHit < 0 && Player.Live < 3)
        {
          bombAtHit = GameObject.Find("Bomb") != null;
          bulletsAtHit = RGPoolManager.ActiveInstanceCount("BulletBasic");
        }
        else if (bulletsAtHit < 0)
        {
          bulletsBefore = RGPoolManager.ActiveInstanceCount("BulletBasic");
        }
        return pickupMiss >= 0f && bulletsAtHit >= 0;
      });
      Assert.InRange(pickupMiss, 0f, 40f);
      Assert.Equal(5000, pickupScore);
      Assert.Equal(2, Player.Live);
      Assert.True(bombAtHit);
      Assert.True(bulletsAtHit < bulletsBefore);
    }

    [Fact]
    public void AnEnemyBodyOnTheShipCostsALife()
    {
      StartStage(1, Difficulty.Normal);
      Engine.Run(2.5f);
      // A warp enemy taken from its pool is placed on the ship with its stay point set there too.
      // A tenth of a second later, one life is gone.
      WaveMinion enemy = (WaveMinion)RGPoolManager.Spawn("EnemyWarp");
      enemy.Sprite.Position = Player.Position;
      enemy.GetComponent<EnemyWarpController>().StayPoint = Player.Position;
      Engine.Run(0.1f);
      Assert.Equal(2, Player.Live);
    }

    [Fact]
    public void EveryStageAndDifficultyLoadsThroughTheGameAndNamesEveryLauncherAndBulletClass()
    {
      HashSet<string> launchers = new HashSet<string>();
      HashSet<string> bullets = new HashSet<string>();
      foreach (string stage in Stages)
      {
        foreach (string difficulty in new[] { "Easy", "Normal", "Hard" })
        {
          // Each of the 30 stage and difficulty pairs starts from a reset engine with a
          // GameManager object. The bullet, enemy and wave data are then loaded and created.
          Engine.Reset();
          new GameObject("GameManager");
          BulletGameData.Load(stage);
          EnemyGameData.Load(stage, difficulty);
          WaveGameData.Load(stage, difficulty);
          WaveGameData.CreateWave(0.0f);
          BulletGameData.CreateBullets();
          EnemyGameData.CreateEnemies();
          // The loaded data must keep its stage and difficulty, and every wave kind needs at least
          // one wave. Each enemy and bullet pool holds exactly the quantity its data names.
          Assert.Equal(stage, WaveGameData.Instance.Level);
          Assert.Equal(difficulty, EnemyGameData.Instance.Difficulty);
          Assert.True(WaveGameData.Instance.PathWaveDatas.Count > 0 && WaveGameData.Instance.TriPointWaveDatas.Count > 0
            && WaveGameData.Instance.WarpWaveDatas.Count > 0 && WaveGameData.Instance.SprayWaveDatas.Count > 0);
          foreach (EnemyGameData.MainData enemy in EnemyGameData.Instance.MainDatas)
          {
            launchers.Add(enemy.LauncherName);
            Assert.Equal(enemy.Quantity, RGPoolManager.TotalInstanceCount(enemy.EnemyName));
          }
          foreach (BulletGameData.MainData bullet in BulletGameData.Instance.MainDatas)
          {
            bullets.Add(bullet.BulletClassName);
            Assert.Equal(bullet.Quantity, RGPoolManager.TotalInstanceCount(bullet.BulletName));
          }
        }
      }
      // Across all stages and difficulties, the data must name every Launcher subclass except
      // TargetingLauncher. It must also name EnemyBullet and each subclass whose name does not
      // start with Boss.
      foreach (System.Type t in typeof(Launcher).Assembly.GetTypes())
      {
        if (t.IsSubclassOf(typeof(Launcher)) && t != typeof(TargetingLauncher)) Assert.Contains(t.Name, launchers);
        if ((t == typeof(EnemyBullet) || t.IsSubclassOf(typeof(EnemyBullet))) && !t.Name.StartsWith("Boss")) Assert.Contains(t.Name, bullets);
      }
    }

    [Fact]
    public void SecondWavesOfEveryKindReuseTheFirstWavesEnemiesAndRunThemAgain()
    {
      // Second waves (path 11 s, tri-point 13 s, warp 14 s, spray 16 s) spawn pooled copies the first waves
      // left behind; each comes in, travels or stays, and fires (a new bullet at its launch point) as a fresh one.
      // The ship sits at the bottom, immune, so no hit bomb touches the enemies.
      StartStage(1, Difficulty.Normal);
      // Start times in seconds of the second waves. An enemy seen before its kind's time is
      // recorded as a first-wave object.
      Dictionary<string, float> secondWave = new Dictionary<string, float> { { "EnemyPath", 11f }, { "EnemyTriPoint", 13f }, { "EnemyWarp", 14f }, { "EnemySpray", 16f } };
      // The pool each enemy kind fires into.
      Dictionary<string, string> bulletOf = new Dictionary<string, string> { { "EnemyPath", "BulletBasic" }, { "EnemyTriPoint", "BulletSlow" }, { "EnemyWarp", "BulletBasic" }, { "EnemySpray", "BulletSeek" } };
      HashSet<Enemy> firstWaves = new HashSet<Enemy>();
      HashSet<string> fired = new HashSet<string>();
      Dictionary<string, HashSet<EnemyBullet>> before = new Dictionary<string, HashSet<EnemyBullet>>();
      foreach (string pool in EnemyBulletPools) before[pool] = new HashSet<EnemyBullet>();
      bool pathTravelled = false, sprayMoved = false, triStayed = false;
      int warpStayFrames = 0;
      for (int frame = 1; frame <= 19 * 60; frame++)
      {
        // Frames 132 to 193 repeat DragShip from 2.2 s, down 135 pixels over 60 frames, and then
        // make the ship immune.
        if (frame == 132) Engine.TouchDown(0, 480, 320);
        if (frame > 132 && frame <= 192) Engine.TouchMove(0, 480, 320 - 135f * (frame - 132) / 60f);
        if (frame == 193) { Engine.TouchUp(0); Player.Immune = true; }
        Engine.Step();
        float t = frame / 60f;
        // A bullet is new in a frame when it was missing from its pool's list in the frame before.
        Dictionary<string, List<EnemyBullet>> shots = new Dictionary<string, List<EnemyBullet>>();
        foreach (string pool in EnemyBulletPools)
        {
          List<EnemyBullet> now = Active<EnemyBullet>(pool);
          shots[pool] = now.FindAll(b => !before[pool].Contains(b));
          before[pool] = new HashSet<EnemyBullet>(now);
        }
        foreach (Enemy e in Enemy.ActiveEnemies)
        {
          Vector2 p = e.Position;
          if (p.x > 5000f) continue;
          // From its kind's second-wave time on, only enemies also seen in the first wave are
          // checked, so every check applies to a reused pooled object.
          if (t < secondWave[e.name]) { firstWaves.Add(e); continue; }
          if (!firstWaves.Contains(e)) continue;
          pathTravelled |= e.name == "EnemyPath" && p.x < 800f;
          sprayMoved |= e.name == "EnemySpray" && p.x < 800f;
          triStayed |= e.name == "EnemyTriPoint" && p == new Vector2(760f, 480f);
          if (e.name == "EnemyWarp" && p == new Vector2(600f, 240f)) warpStayFrames++;
          // A kind counts as fired when a new bullet of its pool appears within 12 pixels of the
          // point 30 pixels left of the enemy.
          if (shots[bulletOf[e.name]].Exists(b => Vector2.Distance(b.Position, p + new Vector2(-30f, 0f)) < 12f)) fired.Add(e.name);
        }
      }
      Assert.Equal(new List<string>(secondWave.Keys), new List<string>(secondWave.Keys).FindAll(fired.Contains));
      Assert.True(pathTravelled, "path");
      Assert.True(sprayMoved, "spray");
      Assert.True(triStayed, "tri-point");
      // The warp enemy must sit exactly at (600, 240) for more than 60 frames, which is over a
      // second.
      Assert.True(warpStayFrames > 60, "warp stayed " + warpStayFrames + " frames");
    }

    [Fact]
    public void SeekingBulletsAreClearedWithTheRest()
    {
      StartStage(1, Difficulty.Normal);
      // One bullet from each pool appears at (600, 300). After one step, ClearBullets(true) must
      // leave all three pools empty.
      foreach (string pool in EnemyBulletPools) EnemyBullet.Spawn(pool, 0, new Vector2(-1f, 0f), 180f, new Vector2(600f, 300f), 10f);
      Engine.Step();
      EnemyBullet.ClearBullets(true);
      foreach (string pool in EnemyBulletPools) Assert.Equal(0, RGPoolManager.ActiveInstanceCount(pool));
    }

    [Fact]
    public void AimedShotsSnapToTheClampingResolution()
    {
      StartStage(1, Difficulty.Normal);
      Assert.True(RunUntil(4f, () => RGPoolManager.ActiveInstanceCount("BulletBasic") > 0));
      foreach (EnemyBullet bullet in Active<EnemyBullet>("BulletBasic"))
      {
        // The rotation minus 180, divided by 5, must be a whole number to within 0.01. For
        // example, a rotation of 195 gives 3 steps.
        float steps = (bullet.Sprite.Rotation - 180f) / 5f;
        Assert.True(System.Math.Abs(steps - System.Math.Round(steps)) < 0.01f, "angle " + (bullet.Sprite.Rotation - 180f));
      }
    }
  }
}
