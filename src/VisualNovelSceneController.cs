using UnityEngine;

/// <summary>
/// Plays a visual novel scene, then routes to the next scene according to the flags set in Awake.
/// </summary>
public class VisualNovelSceneController : MonoBehaviour 
{
	// ----------------------
	// Inspector Component
	// ----------------------
	public string Title;
	public UnitySpriteController DefaultBackground;
	public UnitySpriteController LoadingIcon;
	
	// ----------------------
	// Private Variables
	// ----------------------
	private int			m_currentStage;
	
	// to-do list (after the visual novel ends)
	private bool		m_toGamePlay; // only tutorial, prologue and epilogue
	private bool		m_toVisualNovel; // to go another visual novel scenes
	private bool		m_toCinematic; // to open any cinematic scenes (after prologue to begin game, after visual novel to open the cinematic)
	
	private bool 		m_bgmMuteCache;
	private bool		m_sfxMuteCache;
	
	// ----------------------
	// Awake & Start
	// ----------------------
	private void Awake()
	{
		// receive application variable
		m_currentStage = PlayerPrefs.GetInt("SelectedStage", 1);
		// A Title set in the inspector takes precedence over the name stored in PlayerPrefs.
		if(string.IsNullOrEmpty(Title))
			Title = PlayerPrefs.GetString("VisualNovelSceneName", "Scene1Prologue");
		
		// set the todo list
		m_toGamePlay = Title.Contains("Prologue");	
		
		VisualNovelData.Load(Title);
		VisualNovelData.CreateVisualNovel();
		
		// handle visual novel open another visual trigger on destroyed
		if(Title == "Scene2Epilogue")
		{
			// nothing to do ya!
		}
		else if(Title == "Scene10Epilogue")
		{
			// create popup trigger
			GameObject popupTrigger = (GameObject)Instantiate(Resources.Load("Prefabs/Visual Novel/EndingOption"));
			VisualNovelEndingOption popupScript = popupTrigger.GetComponent<VisualNovelEndingOption>();
			// For this ending, closing the novel shows the option popup, and the chosen option
			// finishes the scene instead.
			VisualNovel.OnVNDestroyed = popupScript.ShowOptions;
			popupScript.OnOptionClick = this.VisualNovelFinished;
			
			// it will go to visual novel scene
			m_toVisualNovel = true;
		}
		else if(Title == "Scene11Epilogue")
		{
			PlayerPrefs.SetString("CinematicSceneName", "Ending");
			
			// it will go to cinematic scene
			m_toCinematic = true;
		}
		else
		if(Title == "Scene12Epilogue")
		{
			PlayerPrefs.SetString("CinematicSceneName", "EndingTrue");
			
			// it will go to cinematic scene
			m_toCinematic = true;
		}
		
		// Every other title finishes as soon as the novel is destroyed; this must come after the
		// branch so the Scene10 popup handler is not overwritten.
		if(Title != "Scene10Epilogue")
			VisualNovel.OnVNDestroyed = this.VisualNovelFinished;
		
	}
	
	private void Start()
	{
		// Mute settings are cached so the novel always plays with sound and the player's choice
		// comes back in VisualNovelFinished.
		m_bgmMuteCache = RGSoundManager.GlobalMuteBGM;
		m_sfxMuteCache = RGSoundManager.GlobalMuteSFX;
		
		RGSoundManager.GlobalMuteBGM = false;
		RGSoundManager.GlobalMuteSFX = false;
		
		VisualNovel.IsInputChecking = true;
        VisualNovel.NextEvent();
		
		// take off loading icon details
		LoadingIcon.Visible = false;
		
	}

	
	// ----------------------
	// Utility
	// ----------------------
	private void VisualNovelFinished()
	{
		// The loading icon and background cover the screen while the next level loads.
		LoadingIcon.Visible = true;
		DefaultBackground.Visible = true;
		
		RGSoundManager.GlobalMuteBGM = m_bgmMuteCache;
		RGSoundManager.GlobalMuteSFX = m_sfxMuteCache;
		RGSoundManager.Clear();
		
		// do the todo list
		if(m_toGamePlay)
		{
			// Stage 1 goes through the tutorial before gameplay; later stages skip it.
			if(m_currentStage == 1)
			{
				Application.LoadLevel("TutorialScene");
			}
			else
			{
				Application.LoadLevel("GameplayScene");
			}
		}
		else if(m_toVisualNovel)
		{
			Application.LoadLevel("VisualNovelScene");
		}
		else if(m_toCinematic)
		{
			Application.LoadLevel("CinematicScene");
		}
		else
		{
			// do not forget to reset the game progress since it reached the end of story
			if(m_currentStage == 11 || m_currentStage == 12)
			{
				SaveDataManager.ResetGameProgress();
				SceneManager.LoadCertainSceneInMainScene("SplashScene");
			}
			else
			{
				SceneManager.LoadCertainSceneInMainScene("StageSelectScene");
			}			
		}
	}
	
}
