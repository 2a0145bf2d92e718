/*
 * Plays a timed cutscene. Start loads the script and sound named by Title, and the frame timer
 * then spawns each sprite entry once it passes that entry's IntoStageTime. Each spawned sprite
 * tweens its position, scale and alpha, then destroys itself. Entries are walked in list order
 * through CurrentIndex, NextContent and NextContentTime, so the list must be sorted by
 * IntoStageTime. When the timer passes FinishTime, or Skip_Click is called, LoadScene picks the
 * next scene, the credits or a rating prompt.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;
using Newtonsoft.Json;

public class CinematicManager : MonoBehaviour
{
	public string Title;
	/// <summary>
	/// Seconds since the cutscene began; a value set before Start makes playback begin part-way,
	/// seeking both the sound and any entries already on stage.
	/// </summary>
	public float Timer;
	public float FinishTime;
	public float NextContentTime;
	public CinematicContent NextContent;

	int CurrentIndex;
	List<CinematicContent> Contents;
	bool Finish;

	AudioSource m_sound;
	bool m_skipped;
	bool m_isRating;

	void Awake ()
	{
		// The stored scene name, or the default, is used only when no Title was set on the
		// component; SubtitleManager reads this Title in its own Start.
		if (string.IsNullOrEmpty (Title))
		Title = PlayerPrefs.GetString ("CinematicSceneName", "Prologue");
	}

	// Use this for initialization
		void Start ()
		{
			TextAsset cText = Resources.Load ("Cinematic/" + Title) as TextAsset;
			CinematicData cData = JsonConvert.DeserializeObject<CinematicData> (cText.text);
			FinishTime = cData.FinishTime;
			Contents = cData.Contents;
			m_sound = ((GameObject)Instantiate (Resources.Load ("Cinematic/Sound/" + Title))).GetComponent<AudioSource> ();
			if (Timer > 0)
				m_sound.time = Timer;

			SetToCurrentTime ();
		}

		// Update is called once per frame
		void Update ()
		{
			// Due content is handled before the finish check, so FinishTime can end the cutscene
			// only on a frame with no entry pending. The timer advances after the checks, so a
			// crossing is acted on one frame later.
			if (!Finish && Timer > NextContentTime) {
				SetNextContent ();
			} else if (Timer > FinishTime) {
				LoadScene ();
			}

			Timer += Time.deltaTime;
		}

		void SetToCurrentTime ()
		{
			List<CinematicContent> CurrentContents = new List<CinematicContent> ();
			for (int i = 0; i < Contents.Count; i++) {
				CinematicContent cc = Contents [i];
				CurrentIndex = i;
				
				// Stops at the first entry still in the future, which leaves CurrentIndex on it as
				// the next entry to spawn.
				if (cc.IntoStageTime > Timer)
					break;
				
				// Entries whose window, fade-out included, covers the current time are spawned
				// part-way through.
				if (Timer >= cc.IntoStageTime && Timer <= cc.OutStageTime + cc.FadeOutTime) {
					CurrentContents.Add (cc);
				}
			}

			for (int i = 0; i < CurrentContents.Count; i++) {
				InitializeContent (CurrentContents [i], true);
			}

			Finish = CurrentIndex >= Contents.Count;
			if (!Finish) {
				NextContent = Contents [CurrentIndex];
				NextContentTime = NextContent.IntoStageTime;
			}
		}

		void SetNextContent ()
		{
			InitializeContent (NextContent, false);
	
			CurrentIndex++;
			Finish = CurrentIndex >= Contents.Count;

			if (Finish) {
				return;
			}

			NextContent = Contents [CurrentIndex];
			NextContentTime = NextContent.IntoStageTime;

			// Recurses so that every entry whose start passed within one long frame is spawned
			// now.
			if (Timer > NextContentTime) {
				SetNextContent ();
			}
		}

		void InitializeContent (CinematicContent c, bool forced)
		{
			float timerLast = 0;

			// Time since the entry should have appeared; for example, IntoStageTime 2 and Timer 5
			// give 3 seconds to skip ahead.
			if (forced)
				timerLast = Timer - c.IntoStageTime;

			Tweener moveTweener = null;
			Tweener scaleTweener = null;
			UnitySpriteController s = Instantiate (Resources.Load<UnitySpriteController> ("Cinematic/" + c.ContentName)) as UnitySpriteController;

			s.CachedTransform.localPosition = new Vector3 (c.StartPositionX, c.StartPositionY, 0);
			s.CachedTransform.localScale = new Vector3 (c.StartScaleX, c.StartScaleY, 0);

			if (c.PositionDuration > 0) {
				moveTweener = HOTween.To ((object)s.CachedTransform, c.PositionDuration, new TweenParms ().Prop ("localPosition", new Vector3 (c.EndPositionX, c.EndPositionY)).Ease (EaseType.Linear));
			}
	
			if (c.ScaleDuration > 0) {
				scaleTweener = HOTween.To ((object)s.CachedTransform, c.ScaleDuration, new TweenParms ().Prop ("localScale", new Vector3 (c.EndScaleX, c.EndScaleY)).Ease (EaseType.Linear));
			}

			// Hold time between the fades, clamped at zero. For example, into 2, out 10, fade in 1
			// and fade out 1 give 6, so the sequence runs 8 seconds.
			float idle = Mathf.Max (0, c.OutStageTime - c.IntoStageTime - c.FadeOutTime - c.FadeInTime);

			Sequence sq = new Sequence ();
			if (c.FadeInTime > 0) {
				s.Alpha = 0;
				sq.Append (HOTween.To (s, c.FadeInTime, new TweenParms ().Prop ("Alpha", 1).Ease (EaseType.Linear)));
			}


			sq.AppendInterval (idle);

			if (c.FadeOutTime > 0) {
				sq.Append (HOTween.To (s, c.FadeOutTime, new TweenParms ().Prop ("Alpha", 0).Ease (EaseType.Linear)));
			}


			// Destroys the sprite once the fades and hold have run, so each spawned entry removes
			// itself.
			sq.AppendCallback (delegate {
				Destroy (s.CachedGameObject);
			});
			
			// Forced entries jump all their tweens to the same elapsed offset; entries spawned on
			// time play from the start.
			if (forced && timerLast > 0) {
				if (moveTweener != null)
					moveTweener.GoToAndPlay (timerLast);
				if (scaleTweener != null)
					scaleTweener.GoToAndPlay (timerLast);
				sq.GoToAndPlay (timerLast);
			} else {
				sq.Play ();
			}
		}

		public void Skip_Click ()
		{
			m_skipped = true;
			// Kills every running tween, including sequences whose destroy callbacks have not run
			// yet.
			HOTween.Kill ();
			LoadScene ();
		}

		void LoadScene ()
		{
			// Disabling the component stops Update from calling this again on later frames.
			this.enabled = false;
			Destroy (m_sound);
			if (Title == "Prologue") {
				SceneManager.LoadCertainSceneInMainScene ("StageSelectScene");
			} else if (Title == "Ending" && !m_skipped) {
				// Only an unskipped ending shows credits; the rating step runs when the credits
				// call back.
				GetComponent<CreditRoll> ().ShowCredit (RateDialogPopUp);
			} else {
				RateDialogPopUp ();
			}
		}

		void RateDialogPopUp ()
		{
			// Players who have already rated skip the prompt and go straight to a reset run on the
			// splash scene.
			if (SaveDataManager.GeneralData.IsRated) {
				SaveDataManager.ResetGameProgress ();
				SceneManager.LoadCertainSceneInMainScene ("SplashScene");
			} else {
				AndroidRateUsPopUp aPopUp = AndroidRateUsPopUp.Create (
				"Rate Us",
				"If you enjoy playing INheritage, please take a moment to rate it. Thanks for your support!",
				"market://details?id=YOUR_APP_ID");
				aPopUp.addEventListener ("complete", OnRatePopUpClose);
			}
		}

		void OnRatePopUpClose (CEvent e)
		{
			(e.dispatcher as AndroidRateUsPopUp).removeEventListener ("complete", OnRatePopUpClose);
			AndroidDialogResult res = (AndroidDialogResult)((int)e.data);
			if (res == AndroidDialogResult.RATED) {
				// Resetting progress waits until the app pauses, which OnApplicationPause handles.
				m_isRating = true;
				SaveDataManager.GeneralData.IsRated = true;
				SaveDataManager.SaveGeneralData ();
			} else {
				// Declining also sets IsRated so the prompt is not shown again. Any other result
				// leaves it unset, so the prompt appears again next time.
				if (res == AndroidDialogResult.DECLINED) {
					SaveDataManager.GeneralData.IsRated = true;
					SaveDataManager.SaveGeneralData ();
				}
				SaveDataManager.ResetGameProgress ();
				SceneManager.LoadCertainSceneInMainScene ("SplashScene");
			}
		}

	void OnApplicationPause (bool pauseStatus)
	{
		if (!pauseStatus)
			return;

		if (m_isRating) {
			SaveDataManager.ResetGameProgress ();
			SceneManager.LoadCertainSceneInMainScene ("SplashScene");
		}
	}
}
