/*
 * Runs a paged tutorial where one page is visible at a time and a label shows "current / total".
 * Right_Click and Left_Click step the page index, ChangePage fades the old page out, then NewPage
 * swaps pages and fades the new one in. Buttons are disabled when a transition starts and
 * re-enabled by sequence callbacks once it ends. From the last page, or on skip, everything fades
 * out and the gameplay scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

using Holoville.HOTween;

public class TutorialSceneController : SceneController 
{
	// ------------------------------------------
	// 
	// Consts
	// 
	// ------------------------------------------
	
	private const float TRANSITION_TIME = 0.75f;
	
	// ------------------------------------------
	// 
	// Components
	// 
	// ------------------------------------------
	
	public RGButton[] Buttons;
	
	public List<UnitySpriteController> Pages;
	public tk2dTextMesh PageNumber;
	
	// ------------------------------------------
	// 
	// Variables
	// 
	// ------------------------------------------
	
	private int m_currentPageIndex;
	/// <summary>
	/// The page ChangePage fades out; NewPage then deactivates it.
	/// </summary>
	private int m_lastPageIndex;
	
	// ------------------------------------------
	// 
	// Overrides
	// 
	// ------------------------------------------
	
	public override void InitializeScene()
	{
		base.InitializeScene();
		
		// initialize page and number
		m_currentPageIndex = 0;
		m_lastPageIndex = m_currentPageIndex;
		
		// initialize page buttons activity
		Buttons[1].SpriteController.CachedGameObject.SetActive(m_currentPageIndex != 0);
		// Buttons[1] shows only past the first page and Buttons[0] only before the last; with a
		// single page, Buttons[0] starts hidden.
		Buttons[0].SpriteController.CachedGameObject.SetActive(m_currentPageIndex != (Pages.Count - 1));
		
		// disable buttons
		for(int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].enabled = false;
		}
		
		// prepare background & page
		Pages[0].CachedGameObject.SetActive(true);
		// Page and label start transparent so the tweens below fade them in from zero.
		Pages[0].Alpha = 0.0f;
		
		Color tempColor = PageNumber.color;
		tempColor.a = 0.0f;
		PageNumber.color = tempColor;
		
		// fade
		SceneUtils.FadeSpriteRenderer(Pages[0].CachedSprite, 1.0f, TRANSITION_TIME,
			EaseType.EaseInQuint);
		SceneUtils.FadeSpriteRenderer(Buttons[0].SpriteController.CachedSprite, 1.0f,
			TRANSITION_TIME, EaseType.EaseInQuint);
		
		tempColor.a = 1.0f;
		HOTween.To(PageNumber, TRANSITION_TIME, 
			new TweenParms()
			.Prop("color", tempColor)
			.Ease(EaseType.EaseInQuint));
		
		// Only Buttons[0] is re-enabled once the fade ends; Buttons[1] is hidden on the first
		// page, so it stays disabled.
		Sequence seq = new Sequence();
		seq.AppendInterval(TRANSITION_TIME);
		seq.AppendCallback(delegate {
			Buttons[0].enabled = true;
		});
		seq.Play();
	}
	
	public void Right_Click()
	{
		// last page, load gameplay
		if(m_currentPageIndex == Pages.Count - 1)
		{
			LoadSceneChapter1();
		}
		else
		{
			m_lastPageIndex = m_currentPageIndex;
			// This branch runs only below the last page, so the increment stays in range; with 3
			// pages, index 1 becomes 2 and NewPage writes "3 / 3".
			m_currentPageIndex = Mathf.Clamp(++m_currentPageIndex, 0, Pages.Count-1);
			
			// update page button
			Buttons[1].gameObject.SetActive(m_currentPageIndex != 0);
			
			ChangePage();
		}
	}
	
	public void Left_Click()
	{
		m_lastPageIndex = m_currentPageIndex;
		// On the first page the decrement gives -1, which the clamp returns to 0, so page 0 fades
		// out and back in.
		m_currentPageIndex = Mathf.Clamp(--m_currentPageIndex, 0, Pages.Count-1);
		
		// update page button
		Buttons[1].gameObject.SetActive(m_currentPageIndex != 0);
		
		ChangePage();	
	}
	
	public void Skip_Click(GameObject sender)
	{
		sender.SetActive(false);
		LoadSceneChapter1();
	}
	
	private void ChangePage()
	{		
		// disable all button
		for(int i = 0; i < Buttons.Length; i++)
		{
			// Buttons stay disabled through the fade-out and fade-in, 0.35 s each.
			Buttons[i].enabled = false;
		}
		
		// hide last page
		Sequence seq = new Sequence();
		seq.Append(HOTween.To(Pages[m_lastPageIndex], 0.35f, 
			new TweenParms().Prop("Alpha", 0.0f).Ease(EaseType.EaseOutQuint)));
		seq.AppendCallback(NewPage);
		seq.Play();
	}
	
	private void NewPage()
	{
		// set page number
		PageNumber.text = (m_currentPageIndex+1) + " / " + Pages.Count;
		
		// hide all page but new one
		Pages[m_lastPageIndex].CachedGameObject.SetActive(false);
		// The new page is activated at alpha 0 first so it does not appear at full opacity before
		// its fade.
		Pages[m_currentPageIndex].CachedGameObject.SetActive(true);
		Pages[m_currentPageIndex].Alpha = 0.0f;
		
		// show new page
		Sequence seq = new Sequence();
		seq.Append(HOTween.To(Pages[m_currentPageIndex], 0.35f, 
			new TweenParms().Prop("Alpha", 1.0f).Ease(EaseType.EaseInQuint)));
		seq.AppendCallback(delegate {
			// enable all button
			for(int i = 0; i < Buttons.Length; i++)
			{
				// Only buttons whose sprites are active are re-enabled, so a hidden page button
				// stays disabled.
				if(Buttons[i].SpriteController.CachedGameObject.activeInHierarchy)
				{
					Buttons[i].enabled = true;
				}
			}
		});
		seq.Play();
	}
	
	private void LoadSceneChapter1()
	{
		// disable all button
		for(int i = 0; i < Buttons.Length; i++)
		{
			Buttons[i].enabled = false;
			SceneUtils.FadeSpriteRenderer(Buttons[i].SpriteController.CachedSprite, 0.0f, TRANSITION_TIME, EaseType.EaseOutQuint);
		}
		
		Color tempColor = PageNumber.color;
		tempColor.a = 0.0f;
		// The label fades out alongside the buttons and page, all over TRANSITION_TIME.
		HOTween.To(PageNumber, TRANSITION_TIME, 
			new TweenParms()
			.Prop("color", tempColor)
			.Ease(EaseType.EaseOutQuint));
		
		Sequence seq = new Sequence();
		seq.Append(HOTween.To(Pages[m_currentPageIndex], TRANSITION_TIME, 
			new TweenParms()
			.Prop("Alpha", 0.0f)
			.Ease(EaseType.EaseOutQuint)));
		// The scene load waits until the current page has fully faded out.
		seq.AppendCallback(delegate {
			// loading first
			SceneManager.LoadingIcon.SetActive(true);
			SceneManager.LoadingIcon.transform.localPosition = new Vector3(480f,320f,0f);
			
			RGSoundManager.Clear();
			
			// load scene
			Application.LoadLevel("GameplayScene");
		});
		seq.Play();
	}
}
