/*
 * Shows timed subtitle lines during a cinematic, reading the Timer of the CinematicManager on the
 * same object and the subtitle list named after its Title. The text mesh alternates between shown
 * and hidden. NextCheckTime holds the current line's EndTime while it is shown and the next line's
 * StartTime while hidden, and each crossing flips the state. Lines are walked in list order.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class SubtitleManager : MonoBehaviour
{
	public tk2dTextMesh SubtitleTextMesh;
	public float NextCheckTime;
	public SubtitleContent NextContent;

	int CurrentIndex;
	List<SubtitleContent> Contents;
	bool Finish;

	CinematicManager m_cinematicManager;
	GameObject m_textMeshObject;
	void Awake ()
	{
		m_cinematicManager = GetComponent<CinematicManager> ();
		m_textMeshObject = SubtitleTextMesh.gameObject;
		m_textMeshObject.SetActive (false);
	}

	// Use this for initialization
		void Start ()
		{
			// This runs in Start, after CinematicManager.Awake has settled Title.
			TextAsset cText = Resources.Load ("Cinematic/" + m_cinematicManager.Title + "-Subs") as TextAsset;
			Contents = JsonConvert.DeserializeObject<List<SubtitleContent>> (cText.text);

			SetToCurrentTime ();
		}

		// Update is called once per frame
		void Update ()
		{
			if (!Finish) {
				if (m_cinematicManager.Timer > NextCheckTime) {
					if (m_textMeshObject.activeInHierarchy) {
						HideContent ();
					} else {
						ShowContent ();
					}
				}
			} else {
				this.enabled = false;
			}
		}

		void SetToCurrentTime ()
		{
			for (int i = 0; i < Contents.Count; i++) {
				SubtitleContent sc = Contents [i];
				CurrentIndex = i;

				// A line already on screen at the starting time is shown at once; otherwise the
				// first future line becomes the next to show.
				if (m_cinematicManager.Timer >= sc.StartTime && m_cinematicManager.Timer < sc.EndTime) {
					NextContent = sc;
					ShowContent ();
					break;
				} else if (sc.StartTime > m_cinematicManager.Timer) {
					NextContent = sc;
					NextCheckTime = sc.StartTime;
					break;
				}
			}
		}

		void ShowContent ()
		{
			m_textMeshObject.SetActive (true);
			// Turns each literal backslash-n pair from the data into a real line break.
			SubtitleTextMesh.text = NextContent.Text.Replace ("\\n", "\n");
			NextCheckTime = NextContent.EndTime;
		}

		void HideContent ()
		{
			m_textMeshObject.SetActive (false);

			CurrentIndex++;
			Finish = CurrentIndex >= Contents.Count;

			if (Finish) {
				return;
			}
			NextContent = Contents [CurrentIndex];
			NextCheckTime = NextContent.StartTime;
		}
}

[System.Serializable]
public class SubtitleContent
{
	public string Text;
	public float StartTime;
	public float EndTime;
}
