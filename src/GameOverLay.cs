/*
 * Fades in a background and then a game-over sprite, one after the other. A click then clears
 * sounds and pools, saves progress and loads the results scene.
 */
using UnityEngine;
using Prime31;

public class GameOverLay : MonoBehaviour 
{
	public RGButton Background;
	public UnitySpriteController Gameover;

	private void Start ()
	{
		Background.enabled = false;
		Background.SpriteController.Alpha = 0;
		Gameover.Alpha = 0;
		
		Holoville.HOTween.Sequence seq = new Holoville.HOTween.Sequence();
		seq.Append(Holoville.HOTween.HOTween.To(Background.SpriteController, 1, "Alpha", 1));
		seq.Append(Holoville.HOTween.HOTween.To(Gameover, 1, "Alpha", 1));
		// Runs only after both one-second fades end, about two seconds in, so the background
		// accepts input only once it is fully shown.
		seq.AppendCallback(delegate() { Background.enabled = true; });
		seq.Play();
	}
	
	private void Screen_Click(GameObject sender)
	{
		RGSoundManager.Clear();
		RGPoolManager.RemoveAllPools();

		GameManager.CheckAchievements(true);
		GameManager.SaveGameProgress();
		
		Application.LoadLevel("ResultScene");
	}
}
