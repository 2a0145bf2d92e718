/*
 * Drives the gameplay scene through the headless engine as a player would. The local StartStage
 * writes the equipment, lives, continues, sensitivity and score to the save, then hands over to
 * the base StartStage, which loads the level. Frames then advance through Engine.Run, Engine.Step
 * and RunUntil. Touches go in through the one-frame Touch, Move and Lift helpers, and buttons are
 * pressed by name with Show.Tap. Results are read from static game state and from the Show.Screen
 * text dump, which Shown parses into sprite positions. Several tests start a new stage partway
 * through, loading a fresh level over the one in play.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Headless;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>
  /// The gameplay scene, player side: a stage starts, the ship
  /// moves and fires, companions, the barrier and the five specials, pause, continue/store/game over,
  /// boss time.
  /// </summary>
  public class GameplayTests : GameTest
  {
    /// <summary>The ship eases in from off screen for 2 s before it takes input or may open the barrier.</summary>
    private const float Entry = 2.5f;

    /// <summary>
    /// Starts a stage as the stage map does, with this equipment, lives, continues, sensitivity and
    /// score saved.
    /// </summary>
    private static void StartStage(int stage, Difficulty difficulty = Difficulty.Normal, WeaponType weapon = WeaponType.Laser,
      RakyanType rakyan = RakyanType.Reta, SpellType spell = SpellType.Focus, int lives = 3, int continues = 1, float sensitivity = 2f, int score = 0)
    {
      // Both saves are loaded so that fields not set here keep their stored values. Saving at the
      // end is needed because GameTest.StartStage calls LoadGeneralData again before it loads the
      // level, and that reload would otherwise drop these settings.
      SaveDataManager.LoadGeneralData();
      SaveDataManager.LoadPurchaseData();
      GeneralData g = SaveDataManager.GeneralData;
      g.CurrentEquippedWeapon = weapon;
      g.CurrentEquippedRakyan = rakyan;
      g.CurrentEquippedSpell = spell;
      g.CurrentLife = lives;
      g.CurrentContinue = continues;
      g.Sensitivity = sensitivity;
      g.CurrentScore = score;
      SaveDataManager.SaveGeneralData();
      GameTest.StartStage(stage, difficulty);
    }

    /// <summary>Screen positions of the shown sprites of that name.</summary>
    private static List<Vector2> Shown(string name)
    {
      List<Vector2> list = new List<Vector2>();
      // Matches dump lines of the form "sprite <name> (x, y)", anchored at each line start. The
      // name is escaped so that names such as "Shield(Clone)" match literally. Because the name
      // must be followed by " (", "RightClaw" does not also match "RightClawLaser" lines. Example:
      // "sprite PlayerBullet (412, -8)" yields (412, -8).
      foreach (Match m in Regex.Matches(Show.Screen(), "^sprite " + Regex.Escape(name) + @" \((-?\d+), (-?\d+)\)", RegexOptions.Multiline))
        list.Add(new Vector2(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture)));
      return list;
    }

    /// <summary>
    /// Each input helper steps one frame after sending its event, so the game handles it before the
    /// next one; a Drag therefore spans three frames.
    /// </summary>
    private static void Touch(int finger, float x, float y) { Engine.TouchDown(finger, x, y); Engine.Step(); }
    private static void Move(int finger, float x, float y) { Engine.TouchMove(finger, x, y); Engine.Step(); }
    private static void Lift(int finger) { Engine.TouchUp(finger); Engine.Step(); }

    /// <summary>
    /// A swipe made as one jump: press at the start point, a single move to the end point, then
    /// lift.
    /// </summary>
    private static void Drag(float x1, float y1, float x2, float y2)
    {
      Touch(0, x1, y1);
      Move(0, x2, y2);
      Lift(0);
    }

    /// <summary>
    /// Returns the singleton of the special that belongs to the weapon. The default branch covers
    /// Vortex and any other value.
    /// </summary>
    private static MonoBehaviour Special(WeaponType weapon)
    {
      switch (weapon)
      {
        case WeaponType.Laser: return SpecialLaser.Instance;
        case WeaponType.ArcLaser: return SpecialArcLaser.Instance;
        case WeaponType.Bomb: return SpecialBomb.Instance;
        case WeaponType.Melee: return SpecialMelee.Instance;
        default: return SpecialVortex.Instance;
      }
    }

    /// <summary>
    /// Counts only the enabled bars, which is the number of lives the HUD shows.
    /// </summary>
    private static int LiveBarsShown() { return HUDManager.Instance.LiveBars.Count(b => b.enabled); }

    // ---- a stage starts -------------------------------------------------------------------------

    [Fact]
    public void AStageStartsForEachStageAndDifficulty()
    {
      // One track per chapter of two stages: (id - 1) / 2 maps stages 1..10 to indexes 0..4. For
      // example, stage 7 uses index 3, "High Time".
      string[] music = { "Lone Despair", "Cerebral Cortex Chain", "Earth's Doll", "High Time", "Djengar" };
      foreach (Difficulty difficulty in new[] { Difficulty.Easy, Difficulty.Normal, Difficulty.Hard })
      {
        for (int id = 1; id <= 10; id++)
        {
          // The remainders cycle the weapon and companion by enum value, so neighbouring stages
          // start with different equipment.
          WeaponType weapon = (WeaponType)(id % 5);
          RakyanType rakyan = (RakyanType)(id % 4);
          StartStage(id, difficulty, weapon, rakyan, lives: 2, score: 1234);
          float layerX = GameObject.Find("Stage" + id + "World/Layer1/Sky/Front").transform.position.x;
          Engine.Run(0.5f);

          HUDManager hud = HUDManager.Instance;
          string where = "stage " + id + " " + difficulty;
          // Example: stage 7 gives (7 - 1) / 2 + 1 = 4, and an odd id gives ".1", so the label
          // reads "Chapter 4.1"; stage 8 reads "Chapter 4.2".
          Assert.True(hud.Chapter.text == "Chapter " + ((id - 1) / 2 + 1) + "." + (id % 2 == 0 ? 2 : 1), where);
          Assert.Equal(GameObject.Find("GameManager").GetComponent<GameManager>().StageTitles[id - 1], hud.TitleName.text);
          Assert.Equal(2, global::Player.Live);
          Assert.Equal(2, LiveBarsShown());
          Assert.Equal("SCORE " + ScoreManager.GetScore(), hud.Score.text);
          Assert.Equal("Equip/Weapon/" + weapon, hud.SpecialWeapon.CachedSprite.sprite.name);
          Assert.True(GameObject.Find(rakyan + "(Clone)") != null, where);
          Assert.True(Special(weapon) != null, where);
          Assert.True(GameObject.Find("Stage" + id + "World/Layer1/Sky/Front").transform.position.x < layerX, where);
          Assert.True(GameObject.Find(music[(id - 1) / 2] + " - BGM").GetComponent<AudioSource>().isPlaying, where);
        }
      }
    }

    // ---- moving ---------------------------------------------------------------------------------

    [Fact]
    public void DraggingMovesTheShipByTheDragTimesSensitivityInsideThePlayField()
    {
      // With sensitivity 1.5, the ship ends the entry at (150, 320).
      StartStage(1, Difficulty.Easy, sensitivity: 1.5f);
      Engine.Run(Entry);
      Assert.Equal(new Vector2(150, 320), global::Player.Position);

      // The drag is (40, 20); times 1.5 that is (60, 30), which takes the ship from (150, 320) to
      // (210, 350).
      Drag(300, 300, 340, 320);
      Assert.Equal(new Vector2(210, 350), global::Player.Position);

      // A drag of 500 to the left would take x to 210 - 750; it is held at the field's left edge,
      // 50. The next drag of 500 upward is held at y 590.
      Drag(600, 300, 100, 300);
      Assert.Equal(50f, global::Player.Position.x);
      Drag(300, 100, 300, 600);
      Assert.Equal(590f, global::Player.Position.y);
      Engine.Run(0.5f);
      // The ship now sits at the top edge, under the score, and after half a second the score is
      // drawn faint.
      Assert.True(HUDManager.Instance.Score.color.a < 0.5f, "the HUD fades while the ship is under it");
      // Two drags of 800 each reach the right edge, 910, while y stays at 590.
      Drag(100, 300, 900, 300);
      Drag(100, 300, 900, 300);
      Assert.Equal(new Vector2(910, 590), global::Player.Position);
      // A downward drag of 300 moves the ship 450 lower, to y 140. That is away from the HUD, so
      // the score returns to full alpha.
      Drag(300, 600, 300, 300);
      Engine.Run(0.5f);
      Assert.Equal(1f, HUDManager.Instance.Score.color.a);
    }

    [Fact]
    public void TheShipTakesNoDragWhileEnteringOrWithTwoFingers()
    {
      StartStage(1, Difficulty.Easy);
      // At 0.5 s the ship is still easing in. At the default sensitivity of 2, a drag of 200 would
      // move it 400, so a gain below 20 shows the drag was ignored; the margin allows for the
      // entry's own motion.
      Engine.Run(0.5f);
      float x = global::Player.Position.x;
      Drag(300, 300, 500, 300);
      Assert.True(global::Player.Position.x < x + 20);

      Engine.Run(Entry);
      // With a second finger down, moving the first finger leaves the ship exactly at its entry
      // spot.
      Touch(0, 300, 300);
      Touch(1, 600, 300);
      Move(0, 400, 300);
      Assert.Equal(new Vector2(150, 320), global::Player.Position);
    }

    // ---- firing ---------------------------------------------------------------------------------

    [Fact]
    public void TheShipFiresByItsSpellAndEachCompanionItsOwnWay()
    {
      // Focus keeps every shot within 45 of the ship's y of 320, and Reta's own bullets are also
      // on screen.
      StartStage(1, Difficulty.Easy, spell: SpellType.Focus);
      Engine.Run(Entry + 0.3f);
      List<Vector2> shots = Shown("PlayerBullet");
      Assert.NotEmpty(shots);
      Assert.All(shots, s => Assert.InRange(s.y, 320 - 45, 320 + 45));
      Assert.NotEmpty(Shown("RetaBullet"));

      // Spread needs shots more than 100 above and below the ship, plus one near y 340 past x 400.
      // Wisana must have more than 10 bullets shown 0.3 s after the entry.
      StartStage(1, Difficulty.Easy, spell: SpellType.Spread, rakyan: RakyanType.Wisana);
      Engine.Run(Entry + 0.3f);
      shots = Shown("PlayerBullet");
      Assert.Contains(shots, s => s.y > 320 + 100);
      Assert.Contains(shots, s => s.y < 320 - 100);
      Assert.Contains(shots, s => Math.Abs(s.y - 340) < 5 && s.x > 400);
      Assert.True(Shown("WisanaBullet").Count > 10);

      StartStage(1, Difficulty.Easy, rakyan: RakyanType.Rawaja);
      // Either claw may fire first, so the two laser counts are summed. Because Shown matches
      // whole names, Single then means exactly one claw on each side.
      Assert.True(RunUntil(8, () => Shown("RightClawLaser").Count + Shown("LeftClawLaser").Count > 0), "a claw fires its laser");
      Assert.Single(Shown("RightClaw"));
      Assert.Single(Shown("LeftClaw"));

      StartStage(1, Difficulty.Easy, rakyan: RakyanType.Aruna);
      Engine.Run(Entry);
      // Aruna brings five drones, all shown once the entry is over.
      Assert.Equal(5, Shown("ArunaPinix").Count);
      Assert.True(RunUntil(5, () => Shown("ArunaBullet").Count > 0), "the drones fire");
    }

    // ---- barrier and specials -------------------------------------------------------------------

    /// <summary>Stage 1 on Normal: the barrier opens after the entry, then the weapon's gesture if asked; the score 12 s later.</summary>
    private static int ScoreAfterBarrier(WeaponType weapon, bool gesture, out bool ended)
    {
      // Five lives let the ship outlast the entry, the barrier and the 12 s wait on Normal.
      StartStage(1, weapon: weapon, lives: 5);
      Engine.Run(Entry + 1f);
      // An extra second past the entry, the tap must open the barrier and slow global time.
      Assert.True(Show.Tap("SpecialButton"));
      Assert.True(GameManager.OnBarrier);
      Assert.True(TimeManager.GlobalSpeedMultiplier < 1f);
      Engine.Run(0.3f);
      if (gesture)
      {
        switch (weapon)
        {
          // Laser: two horizontal swipes of 150, the same pair the meter test uses.
          case WeaponType.Laser:
            Drag(300, 300, 450, 300);
            Drag(300, 300, 450, 300);
            break;
          // ArcLaser: a downward swipe of 200. Bomb: two fingers pressed at separate points, then
          // both lifted.
          case WeaponType.ArcLaser:
            Drag(600, 450, 600, 250);
            break;
          case WeaponType.Bomb:
            Touch(0, 550, 300);
            Touch(1, 800, 300);
            Lift(0);
            Lift(1);
            break;
          case WeaponType.Melee:
            // Melee: the press starts on the ship and passes through each active enemy, with 0.1 s
            // at each. The enemies are copied to an array because Engine.Run inside the loop can
            // change the live list.
            Vector2 ship = global::Player.Position;
            Touch(0, ship.x, ship.y);
            foreach (Enemy e in Enemy.ActiveEnemies.ToArray())
            {
              Move(0, e.Position.x, e.Position.y);
              Engine.Run(0.1f);
            }
            Lift(0);
            break;
          // Vortex: a tap without movement.
          case WeaponType.Vortex:
            Touch(0, 600, 400);
            Lift(0);
            break;
        }
        // Every gesture must start the special and make the ship immune.
        Assert.True(GameManager.IsSpecialActive, weapon + " starts");
        Assert.True(global::Player.Immune);
      }
      // The lambda runs once per frame. wasActive holds the previous frame's state, so immuneAtEnd
      // records Immune on the frame the special turns off. The run counts as ended only when both
      // the special and the barrier are off within 12 s.
      bool sawShield = false, sawBlast = false, immuneAtEnd = false, wasActive = GameManager.IsSpecialActive;
      ended = RunUntil(12, () =>
      {
        if (wasActive && !GameManager.IsSpecialActive) immuneAtEnd = global::Player.Immune;
        wasActive = GameManager.IsSpecialActive;
        sawShield |= Shown("Shield(Clone)").Count > 0;
        sawBlast |= Shown("VortexExplosion(Clone)").Count > 0;
        return !GameManager.IsSpecialActive && !GameManager.OnBarrier;
      });
      // A shield is expected after every gesture except the Melee one, and the vortex explosion
      // only after the Vortex gesture.
      Assert.True(sawShield == (gesture && weapon != WeaponType.Melee), weapon + " shield " + sawShield);
      Assert.True(sawBlast == (gesture && weapon == WeaponType.Vortex), weapon + " vortex blast " + sawBlast);
      Assert.False(immuneAtEnd, weapon + " ends the ship's immunity");
      // Half a second more lets the last hits reach the score before it is read.
      Engine.Run(0.5f);
      return ScoreManager.GetScore();
    }

    [Fact]
    public void EachSpecialTriggeredByItsGestureDuringTheBarrierDoesItsDamageAndEnds()
    {
      foreach (WeaponType weapon in new[] { WeaponType.Laser, WeaponType.ArcLaser, WeaponType.Bomb, WeaponType.Melee, WeaponType.Vortex })
      {
        bool ended;
        // The run without a gesture opens only the barrier and serves as the baseline. Each call
        // starts a fresh stage. The first call's ended value is overwritten, so only the gesture
        // run's value is checked.
        int without = ScoreAfterBarrier(weapon, false, out ended);
        int with = ScoreAfterBarrier(weapon, true, out ended);
        Assert.True(ended, weapon + " ends and the barrier closes");
        Assert.True(with > without + 500, weapon + ": " + with + " against " + without + " without it");
      }
    }

    [Fact]
    public void TheMeterAndTheBarrierFollowTheRulesOfTheGameManager()
    {
      StartStage(1, Difficulty.Normal, WeaponType.Laser, lives: 5);
      Engine.Run(0.5f);
      Assert.True(Show.Tap("SpecialButton"));
      // The barrier is refused while the ship is still entering.
      Assert.False(GameManager.OnBarrier);   // not while the ship enters

      Engine.Run(Entry);
      Assert.True(Show.Tap("SpecialButton"));
      Assert.True(GameManager.OnBarrier);
      Engine.Run(2f);
      // The laser's barrier lasts 4 s, so after 2 s the special bar is about half full.
      Assert.InRange(HUDManager.Instance.SpecialBar.Scale.x, 0.45f, 0.55f);   // 4 s barrier of the laser, half gone
      // A pause stops the barrier; the bullet time outlasts it.
      Assert.True(Show.Tap("PauseButton"));
      Engine.Run(0.6f);
      // While paused the global speed is 0. After Resume, the bullet time is still partway once
      // the pause ends, and only after the barrier closes does the speed reach 1.
      Assert.Equal(0f, TimeManager.GlobalSpeedMultiplier);
      Assert.True(Show.Tap("Resume"));
      Assert.True(RunUntil(2f, () => !TimeManager.IsGlobalPause));
      Assert.InRange(TimeManager.GlobalSpeedMultiplier, 0.01f, 0.99f);
      Assert.True(RunUntil(2.2f, () => !GameManager.OnBarrier));
      Assert.Equal(1f, TimeManager.GlobalSpeedMultiplier);

      Engine.Run(5f);
      // The meter restarts from 0 when the barrier closes. At 7 a second, 5 s gives 35 of 100, a
      // scale near 0.35.
      Assert.InRange(HUDManager.Instance.SpecialBar.Scale.x, 0.33f, 0.37f);   // charges 7 a second
      Assert.True(Show.Tap("SpecialButton"));
      // Below 100 the tap is refused.
      Assert.False(GameManager.OnBarrier);   // refused below 100

      // After a special the barrier stays open 1.5 s more, then the meter charges at the slower rate.
      GameManager.ResetSpecial();
      Assert.True(Show.Tap("SpecialButton"));
      Drag(300, 300, 450, 300);
      Drag(300, 300, 450, 300);
      Assert.True(GameManager.IsSpecialActive);
      Assert.True(RunUntil(12, () => !GameManager.IsSpecialActive));
      Assert.True(GameManager.OnBarrier);
      // The barrier stays open for the first 1.4 s after the special and closes within the next
      // 0.2 s, so it lasts about 1.5 s.
      Assert.False(RunUntil(1.4f, () => !GameManager.OnBarrier));
      Assert.True(RunUntil(0.2f, () => !GameManager.OnBarrier));
      Engine.Run(4f);
      // At 5 a second, 4 s gives 20 of 100, a scale near 0.2.
      Assert.InRange(HUDManager.Instance.SpecialBar.Scale.x, 0.18f, 0.22f);   // 5 a second after a special

      StartStage(1, Difficulty.Easy, WeaponType.Laser);
      Engine.Run(Entry);
      Assert.True(Show.Tap("SpecialButton"));
      // On Easy the barrier lasts 7 s: it is still open at 6.9 s and closed within 0.2 s after
      // that.
      Assert.False(RunUntil(6.9f, () => !GameManager.OnBarrier));   // 7 s on Easy
      Assert.True(RunUntil(0.2f, () => !GameManager.OnBarrier));
    }

    [Fact]
    public void TheArcLaserAndVortexGesturesCountOnlyWithinTheBarrierAndPastTheirThresholds()
    {
      StartStage(1, Difficulty.Easy, WeaponType.Vortex);
      Engine.Run(Entry);
      // A tap with no barrier open does nothing.
      Touch(0, 600, 400);
      Lift(0);
      Assert.False(GameManager.IsSpecialActive);   // no barrier
      Assert.True(Show.Tap("SpecialButton"));
      Assert.True(GameManager.OnBarrier);
      Assert.False(GameManager.IsSpecialActive);   // the press that opened the barrier is no tap for the vortex
      // A move of 50 counts as a drag, not a tap.
      Drag(600, 400, 650, 400);
      Assert.False(GameManager.IsSpecialActive);   // moved too far for a tap
      Touch(0, 600, 400);
      Lift(0);
      Assert.True(GameManager.IsSpecialActive);

      StartStage(1, Difficulty.Easy, WeaponType.ArcLaser);
      Engine.Run(Entry);
      Assert.True(Show.Tap("SpecialButton"));
      // A swipe of 80 is too short. The next one, 150 with y rising, is an upward swipe that
      // starts the laser near -30 and sweeps it to near +30 within 8 s.
      Drag(600, 400, 600, 320);
      Assert.False(GameManager.IsSpecialActive);   // 80 is short of a swipe
      Drag(600, 250, 600, 400);
      Assert.True(GameManager.IsSpecialActive);
      Assert.InRange(SpecialArcLaser.Instance.Laser.Rotation, -31f, -29f);   // an upward swipe sweeps from 30 below
      Assert.True(RunUntil(8, () => SpecialArcLaser.Instance.Laser.Rotation > 25 && SpecialArcLaser.Instance.Laser.Rotation < 31), "to 30 above");
    }

    [Fact]
    public void TheMeleeLocksAsManyHitsAsTheTargetNeedsAndHoldsItsFinishingPose()
    {
      // The boss of stage 11 comes on at once. After 4 s it is the first Boss among the active
      // enemies.
      StartStage(11, Difficulty.Normal, WeaponType.Melee, lives: 5);
      Engine.Run(4f);
      Enemy boss = Enemy.ActiveEnemies.First(e => e is Boss);
      Assert.True(Show.Tap("SpecialButton"));
      Engine.Run(0.2f);
      Vector2 start = global::Player.Position;
      // The press starts on the ship, passes through (400, 320) onto the boss, and is held 2.5 s
      // while hits lock.
      Touch(0, start.x, start.y);
      Move(0, 400, 320);
      Move(0, boss.Position.x, boss.Position.y);
      Engine.Run(2.5f);
      // Reads the quoted digits of the "Number" text line in the screen dump.
      Match number = Regex.Match(Show.Screen(), "^text   Number \\(.*\\) \"(\\d+)\"", RegexOptions.Multiline);
      Assert.True(number.Success, "the lock count is shown");
      // The float cast keeps the division from truncating. Example: a health of 250 with a damage
      // of 100 gives ceil(2.5) = 3 hits, unless MAX_MELEE_COUNT is lower.
      int needed = Math.Min(SpecialMelee.MAX_MELEE_COUNT, (int)Math.Ceiling(boss.Health / (float)SpecialMelee.DAMAGE));
      Assert.True(int.Parse(number.Groups[1].Value) >= needed, number.Groups[1].Value + " hits locked, " + needed + " needed");
      Lift(0);
      Assert.True(GameManager.IsSpecialActive);

      Assert.True(RunUntil(10, () => global::Player.Position != start), "the dash");
      // The dash leaves the start and returns to exactly the same point with the dash sprite faded
      // out. The special then stays on for 0.7 s and ends within 0.2 s more, matching the 0.75 s
      // pose.
      Assert.True(RunUntil(10, () => global::Player.Position == start && SpecialMelee.Instance.Dash.Alpha <= 0), "back at the start");
      Assert.False(RunUntil(0.7f, () => !GameManager.IsSpecialActive));   // 0.75 s finishing pose
      Assert.True(RunUntil(0.2f, () => !GameManager.IsSpecialActive));
    }

    // ---- hits -----------------------------------------------------------------------------------

    [Fact]
    public void TheHitBombScratchesOnlyWithinItsSlashingArea()
    {
      StartStage(1, lives: 5);
      Engine.Run(Entry);
      // Twenty bombs, each watched for 90 frames. Every BombScratch sprite must lie within x
      // 150..811 and y 150..491, with a second of play between bombs.
      for (int bomb = 0; bomb < 20; bomb++)
      {
        Bomb.Activate();
        for (int frame = 0; frame < 90; frame++)
        {
          Engine.Step();
          foreach (Vector2 p in Shown("BombScratch"))
            Assert.True(p.x >= 150 && p.x <= 811 && p.y >= 150 && p.y <= 491, "bomb " + bomb + " scratch at " + p);
        }
        Engine.Run(1f);
      }
    }

    [Fact]
    public void PauseStopsTheStageResumeGoesOnAndQuittingSavesLifeAndScore()
    {
      StartStage(1, Difficulty.Easy, lives: 5);
      // A warp enemy on its way out, done firing.
      Enemy enemy = null;
      // The assignment inside the lambda keeps the first warp enemy found more than 40 past its
      // StayPoint, meaning it has already turned to leave.
      Assert.True(RunUntil(15, () => (enemy = Enemy.ActiveEnemies.FirstOrDefault(e => e.GetComponent<EnemyWarpController>() != null
        && e.Position.x > e.GetComponent<EnemyWarpController>().StayPoint.x + 40f)) != null));
      Assert.True(Show.Tap("PauseButton"));
      // A pause needs 0.6 s to take hold; after that the enemy does not move for a whole second.
      Engine.Run(0.6f);
      Assert.True(TimeManager.IsGlobalPause);
      Vector2 at = enemy.Position;
      Engine.Run(1f);
      Assert.Equal(at, enemy.Position);

      Assert.True(Show.Tap("Resume"));
      Assert.True(RunUntil(2f, () => !TimeManager.IsGlobalPause));
      // One more frame after the pause ends is needed before the enemy can be seen moving again.
      Engine.Step();
      Assert.True(enemy.Position.x > at.x, "a resumed enemy carries on leaving");
      // No basic bullet is within 60 of the enemy, so it has stopped firing.
      Assert.DoesNotContain(Shown("BulletBasic"), b => Vector2.Distance(b, enemy.Position) < 60f);
      Engine.Run(1f);

      Assert.True(Show.Tap("PauseButton"));
      Engine.Run(0.6f);
      // Back followed by No returns to the running stage.
      Assert.True(Show.Tap("Back"));
      Engine.Run(1f);
      Assert.True(Show.Tap("No"));
      Engine.Run(1.5f);
      Assert.False(TimeManager.IsGlobalPause);
      Assert.Equal("GameplayScene", Engine.LevelName);

      Assert.True(Show.Tap("PauseButton"));
      Engine.Run(0.6f);
      Assert.True(Show.Tap("Back"));
      Engine.Run(1f);
      // The score and lives are read just before Yes; the reloaded save must hold exactly these
      // values.
      int score = ScoreManager.GetScore(), lives = Player.Live;
      Assert.True(Show.Tap("Yes"));
      Engine.Run(1f);
      Assert.Equal("MainScene", Engine.LevelName);
      Assert.Equal("StageSelectScene", SceneManager.CurrentScene);
      Assert.False(TimeManager.IsGlobalPause);   // a level load ends the pause
      SaveDataManager.LoadGeneralData();
      Assert.Equal(lives, SaveDataManager.GeneralData.CurrentLife);
      Assert.Equal(score, SaveDataManager.GeneralData.CurrentScore);
    }

    // ---- pause, continue, store and game over ---------------------------------------------------

    [Fact]
    public void LosingTheLastLifeOffersAContinueThenTheStoreThenTheGameOverScreen()
    {
      // One life and one continue on Normal: the ship is lost within 40 s and the continue menu
      // shows its Yes button. The continue is already spent while the menu is up.
      StartStage(1, Difficulty.Normal, lives: 1, continues: 1);
      Assert.True(RunUntil(40, () => Shown("Yes").Count > 0), "continue menu");
      Assert.True(TimeManager.IsGlobalPause);
      Assert.Equal(0, SaveDataManager.GeneralData.CurrentContinue);
      Engine.Run(1.5f);
      Assert.True(Show.Tap("Yes"));
      Engine.Run(1.5f);
      Assert.False(TimeManager.IsGlobalPause);
      // Yes restores three lives and brings the ship back.
      Assert.Equal(3, global::Player.Live);
      Assert.True(global::Player.Instance.gameObject.activeSelf);

      // With no continues left, the store menu opens instead and the counter goes to -1.
      StartStage(1, Difficulty.Normal, lives: 1, continues: 0);
      Assert.True(RunUntil(40, () => Shown("BackButton").Count > 0), "store menu");
      Assert.Equal(-1, SaveDataManager.GeneralData.CurrentContinue);
      Engine.Run(1.5f);
      Assert.True(Show.Tap("IAP10Box"));   // the billing stand-in connects but nothing is paid
      Engine.Run(1f);
      Assert.False(SaveDataManager.PurchaseData.Continue10Bought);
      Assert.True(Show.Tap("BackButton"));
      // Back closes the store without leaving the level, and a tap on Background moves to the
      // result screen with the score saved.
      Engine.Run(2.5f);
      Assert.Equal("GameplayScene", Engine.LevelName);
      int score = ScoreManager.GetScore();
      Assert.True(Show.Tap("Background"));
      Engine.Run(0.5f);
      Assert.Equal("ResultScene", Engine.LevelName);
      SaveDataManager.LoadGeneralData();
      Assert.Equal(score, SaveDataManager.GeneralData.CurrentScore);
    }

    [Fact]
    public void NoOnTheContinueMenuGoesToTheStageMapAndAContinueGivesTheLifeBonusesAgain()
    {
      StartStage(1, Difficulty.Normal, lives: 1, continues: 2, score: 100000);
      // Both bonus flags are set after the stage starts; the continue menu must clear them.
      SaveDataManager.GeneralData.IsAlreadyGotFirstLifeBonus = true;
      SaveDataManager.GeneralData.IsAlreadyGotSecondLifeBonus = true;
      Assert.True(RunUntil(40, () => Shown("Yes").Count > 0), "continue menu");
      Assert.False(SaveDataManager.GeneralData.IsAlreadyGotFirstLifeBonus);
      Assert.False(SaveDataManager.GeneralData.IsAlreadyGotSecondLifeBonus);
      // The score is halved, shown, and the life bonuses count from there.
      Assert.InRange(ScoreManager.GetScore(), 50000, 60000);
      Assert.Equal(SaveDataManager.GeneralData.CurrentBaseScoreForLifeBonus, ScoreManager.GetScore());
      Assert.Equal("SCORE " + ScoreManager.GetScore(), HUDManager.Instance.Score.text);
      Engine.Run(1.5f);
      Assert.True(Show.Tap("No"));
      Engine.Run(1f);
      Assert.Equal("MainScene", Engine.LevelName);
      Assert.Equal("StageSelectScene", SceneManager.CurrentScene);
    }

    // ---- boss time ------------------------------------------------------------------------------

    [Fact]
    public void AtBossTimeTheShipTakesItsPlaceTheDialogueRunsAndTheBossIsAskedFor()
    {
      StartStage(1, Difficulty.Easy, lives: 5);
      Engine.Run(Entry);
      // The ship is moved away from (150, 320) so that the return at boss time can be seen.
      Drag(300, 300, 500, 400);
      Assert.NotEqual(new Vector2(150, 320), global::Player.Position);

      // At boss time gameplay stops and the ship is put in visual novel mode. It is back at (150,
      // 320) by the time the dialogue's Skip shows, and no boss exists yet.
      Assert.True(RunUntil(40, () => !GameManager.IsGameplayRunning), "boss time");
      Assert.True(global::Player.OnVisualNovel);
      Assert.True(RunUntil(3, () => Shown("Skip").Count > 0), "the dialogue shows");
      Assert.Equal(new Vector2(150, 320), global::Player.Position);
      Assert.Null(GameObject.Find("Boss1-1(Clone)"));

      // Only Skip brings in Boss1-1. It joins the active enemies, and gameplay is running again a
      // second later.
      Assert.True(Show.Tap("Skip"));
      Assert.True(RunUntil(3, () => GameObject.Find("Boss1-1(Clone)") != null), "the boss of stage 1");
      Assert.Contains(Enemy.ActiveEnemies, e => e.name == "Boss1-1(Clone)");
      Engine.Run(1f);
      Assert.True(GameManager.IsGameplayRunning);
    }
  }
}
