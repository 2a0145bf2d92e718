using Headless;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
  /// <summary>Counts its frames and the clicks it receives by name.</summary>
  public class Probe : MonoBehaviour
  {
    public int Frames;
    public GameObject LastSender;
    public int Clicks;

    private void Update() { Frames++; }
    private void Sender_Click(GameObject sender) { LastSender = sender; Clicks++; }
    private void Plain_Click() { Clicks++; }
  }

  /// <summary>The game's own managers and button: pause, bullet time, score, taps.</summary>
  public class ManagerTests : GameTest
  {
    [Fact]
    public void PauseStopsRegisteredComponentsAndBulletTimeOutlastsIt()
    {
      Probe probe = new GameObject("Probe").AddComponent<Probe>();
      TimeManager.RegisterPausedComponent(probe);
      Engine.Step();
      Assert.Equal(1, probe.Frames);

      TimeManager.TimeBullet(true);
      Assert.True(TimeManager.GlobalSpeedMultiplier < 1f && TimeManager.GlobalSpeedMultiplier > 0f);
      float slow = TimeManager.GlobalSpeedMultiplier;
      TimeManager.GlobalPause(true);
      Engine.Step();
      Assert.Equal(1, probe.Frames);
      Assert.Equal(0f, TimeManager.GlobalSpeedMultiplier);
      Assert.True(TimeManager.IsGlobalPause);

      TimeManager.GlobalPause(false);
      Engine.Step();
      Assert.Equal(2, probe.Frames);
      Assert.Equal(slow, TimeManager.GlobalSpeedMultiplier);
      TimeManager.TimeBullet(false);
      Assert.Equal(1f, TimeManager.GlobalSpeedMultiplier);
    }

    [Fact]
    public void ALevelLoadEndsThePause()
    {
      TimeManager.GlobalPause(true);
      Engine.LoadLevel("MainScene");
      Assert.False(TimeManager.IsGlobalPause);
      Assert.Equal(1f, TimeManager.GlobalSpeedMultiplier);
    }

    [Fact]
    public void ScoreStartsFromTheSaveAndIsShownOnTheHud()
    {
      SaveDataManager.LoadGeneralData();
      SaveDataManager.GeneralData.CurrentScore = 1000;
      HUDManager hud = new GameObject("HUD").AddComponent<HUDManager>();
      hud.Score = new GameObject("Score").AddComponent<tk2dTextMesh>();

      ScoreManager.AddScore(2500);
      Assert.Equal(3500, ScoreManager.GetScore());
      Assert.Equal("SCORE 3500", hud.Score.text);

      ScoreManager.CalculateScorePenalty();
      Assert.True(ScoreManager.GetScore() < 3500);
      Assert.Equal("SCORE " + ScoreManager.GetScore(), hud.Score.text);
    }

    private static RGButton Button(string name, Vector3 position, GameObject target, string function)
    {
      GameObject go = new GameObject(name);
      go.transform.position = position;
      go.AddComponent<BoxCollider>().size = new Vector3(100, 50, 1);
      RGButton button = go.AddComponent<RGButton>();
      button.Target = target;
      button.FunctionName = function;
      return button;
    }

    [Fact]
    public void ATapReachesTheHandlerOfAnEnabledButtonOnly()
    {
      GameObject cam = new GameObject("Camera");
      cam.tag = "MainCamera";
      cam.transform.position = new Vector3(480, 320, -10);
      cam.AddComponent<Camera>();
      Probe probe = new GameObject("Receiver").AddComponent<Probe>();
      RGButton withSender = Button("A", new Vector3(200, 100, 0), probe.gameObject, "Sender_Click");
      RGButton plain = Button("B", new Vector3(600, 100, 0), probe.gameObject, "Plain_Click");
      Engine.Step();

      Assert.True(Show.Tap("A"));
      Assert.Same(withSender.gameObject, probe.LastSender);
      Assert.True(Show.Tap("B"));
      Assert.Equal(2, probe.Clicks);

      Engine.TouchDown(0, 400, 100);
      Engine.Step();
      Engine.TouchUp(0);
      Engine.Step();
      Assert.Equal(2, probe.Clicks);

      plain.enabled = false;
      Assert.True(Show.Tap("B"));
      Assert.Equal(2, probe.Clicks);
    }
  }
}

namespace Game.Tests
{
  /// <summary>Paths that wave enemies follow.</summary>
  public class PathTests : GameTest
  {
    [Fact]
    public void AnObjectOnAPathEndsAtItsLastPointAndReportsIt()
    {
      GameObject path = new GameObject("Path");
      foreach (Vector3 p in new[] { new Vector3(0, 0, 0), new Vector3(100, 50, 0), new Vector3(200, 0, 0) })
      {
        GameObject point = new GameObject("Point");
        point.transform.position = p;
        point.transform.parent = path.transform;
      }
      XSpline spline = path.AddComponent<XSpline>();
      GameObject enemy = new GameObject("Enemy");
      bool finished = false;

      XPathController controller = spline.IsPathFor(enemy, 1, false);
      controller.onFinish = delegate { finished = true; };
      Engine.Run(0.5f);
      Assert.InRange(enemy.transform.position.x, 60f, 140f);
      Engine.Run(1f);

      Assert.True(finished);
      Assert.Equal(200f, enemy.transform.position.x, 1);
      Assert.Equal(0f, enemy.transform.position.y, 1);
    }
  }
}
