/*
 * Plays a scripted scene from the Events array one step at a time through a single static
 * instance. Each NextEvent advances the index, applies the event's actor, prop, sound and music
 * objects, and arms a timer of EventTime seconds. Update counts that timer down, fires
 * OnEventTrigger once, then waits for a tap. An event with WriteAfterEvents also starts a
 * coroutine that, after the same delay, highlights the speaker, applies deferred expressions and
 * writes the line. Init must run before the first NextEvent, because it fills the actor and prop
 * lookups.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class VisualNovel : MonoBehaviour
{
    public const float DURATION_PER_LINE = 5;
    public const float BGM_CROSSFADE_DURATION = 1.0f;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; the static accessors dereference it, so they need a
    /// live instance.
    /// </summary>
    private static VisualNovel m_instance;

    public static VisualNovel Instance { get { return m_instance; } }
    public static VisualNovelDelegate OnVNDestroyed { get { return m_instance.m_onVNDestroyed; } set { m_instance.m_onVNDestroyed = value; } }
    public static bool IsInputChecking { get { return m_instance.m_isInputChecking; } set { m_instance.m_isInputChecking = value; } }

    public Transform Actors;
    public Transform Props;
    public VisualNovelDialogues Dialogues;
    public RGButton ButtonSkip;

    private VisualNovelDelegate m_onVNDestroyed;
    private bool m_isInputChecking = false;
    public float BackgroundMusicVolume = 1;
    public string BackgroundMusic;

    public bool isSkippable;

    //* gameplay on visual novel
    public int BossEnter = -1;


    /// <summary>
    /// True from the moment a line is scheduled until WriteDialogue starts writing it; while it is
    /// set, taps passed to NextEvent are ignored.
    /// </summary>
    private bool m_isGoingToWrite;
    public float ActiveInactiveDuration = 0.5f;
    public VisualNovelEvent[] Events;
    /// <summary>
    /// -1 means no event has started yet, and Update does nothing until the first NextEvent.
    /// </summary>
    private int m_eventIndex = -1;
    private float m_eventTime;
    private Dictionary<string, VisualNovelActor> m_actors;
    /// <summary>
    /// Actors on stage, added by an Enter action and removed by Exit; m_actorsState records whether
    /// each one is currently highlighted.
    /// </summary>
    private Dictionary<string, VisualNovelActor> m_activeActors;
    private Dictionary<string, bool> m_actorsState;
    /// <summary>
    /// Expression changes of the current event that wait for its line, keyed by actor name as a
    /// (state, expression) pair.
    /// </summary>
    private Dictionary<string, KeyValuePair<string, string>> m_expressions;
    private Dictionary<string, UnitySpriteController> m_props;
    /// <summary>
    /// Makes the trigger fire once per event, even if the timer check runs on more than one frame.
    /// </summary>
    private bool m_isDelegateStarted = false;

    #region Default
    void Awake()
    {
        m_instance = this;
        m_actors = new Dictionary<string, VisualNovelActor>();
        m_activeActors = new Dictionary<string, VisualNovelActor>();
        m_actorsState = new Dictionary<string, bool>();
        m_expressions = new Dictionary<string, KeyValuePair<string, string>>();
        m_props = new Dictionary<string, UnitySpriteController>();
    }

    public void Init()
    {
        VisualNovelActor[] actors = Actors.GetComponentsInChildren<VisualNovelActor>();
        foreach (VisualNovelActor actor in actors)
        {
            // Actor names come from their game object names, and Add throws if two actors share a
            // name.
            m_actors.Add(actor.Name, actor);
        }

        UnitySpriteController[] props = Props.GetComponentsInChildren<UnitySpriteController>();
        foreach (UnitySpriteController prop in props)
        {
            AFEksyen.InitializeActionController(prop.GetComponent<ObjectController>(), m_instance);
            // Props are keyed by game object name, which ActionProp event objects look up through
            // their Name.
            m_props.Add(prop.name, prop);
        }

        ButtonSkip.SpriteController.CachedGameObject.SetActive(false);
    }

    void OnDestroy()
    {
        m_instance = null;
    }

    void Update()
    {
        if (m_eventIndex < 0) return;

        // The trigger fires on the frame the timer reaches zero; from then on the timer is
        // negative and Update moves to the input branch.
        if (m_eventTime >= 0)
        {
            float dt = Time.deltaTime;
            m_eventTime -= dt;
            if (m_eventTime <= 0)
            {
                if (!m_isDelegateStarted)
                {
                    if (Events[m_eventIndex].OnEventTrigger != null)
                    {
                        Events[m_eventIndex].OnEventTrigger();
                    }
                    m_isDelegateStarted = true;
                }
            }
        }
        else
        {
            // After the last event's timer expires the player destroys itself without waiting for
            // a tap, unless that event writes a line, which then stays until a tap.
            if (!IsNextEventExists() && !Events[m_eventIndex].WriteAfterEvents)
            {
                Destroy();
            }

            // Taps count only while IsInputChecking is true; the boss events turn it off for the
            // fight and back on afterwards.
            if (m_isInputChecking)
            {
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Ended)
                    {
                        // On the last event a tap only finishes its line; once written, a tap ends.
                        if (IsNextEventExists() || m_isGoingToWrite || Dialogues.IsTyping)
                        {
                            NextEvent();
                        }
                        else
                        {
                            Destroy();
                        }
                    }
                }
            }
        }
    }

    private IEnumerator WriteDialogue(string name, string dialogue, string voice, float delay)
    {
        // The delay is the event's EventTime, so the line appears at about the moment the timer
        // expires.
        yield return new WaitForSeconds(delay);

        string name_hack = (name == "Rawaja") ? "Asri" : name;

        bool active = false;
        bool wait = false;
        // A speaker on stage that is not yet highlighted gets Active, and the coroutine later
        // pauses for ActiveInactiveDuration so that animation plays before the text.
        if (m_activeActors.ContainsKey(name_hack))
        {
            VisualNovelActor vnActor = m_activeActors[name_hack];
            if (!m_actorsState[name_hack])
            {
                vnActor.RunAction("Active");
                m_actorsState[name_hack] = true;
                wait = true;
            }
            active = true;
        }

        // Every other highlighted actor is dimmed with Inactive; a speaker that is not on stage
        // changes nobody.
        if (active)
        {
            foreach (KeyValuePair<string, VisualNovelActor> pair in m_activeActors)
            {
                VisualNovelActor vnActor = pair.Value;
                if (vnActor.Name != name_hack && m_actorsState[vnActor.Name])
                {
                    vnActor.RunAction("Inactive");
                    m_actorsState[vnActor.Name] = false;
                }
            }
        }

        if (wait)
        {
            yield return new WaitForSeconds(ActiveInactiveDuration);
        }


        // Clearing this flag lets taps reach m_nextEvent again, where a tap during typing
        // completes the line.
        m_isGoingToWrite = false;
        foreach (KeyValuePair<string, KeyValuePair<string, string>> exp in m_expressions)
        {
            VisualNovelActor actor = m_instance.m_actors[exp.Key];
            KeyValuePair<string, string> expression = exp.Value;

            actor.ChangeState(expression.Key, expression.Value);
        }
        string lines;

        // Spoken lines are wrapped in double quotes, while the two narrative names are shown
        // exactly as written.
        if (name != "Narrative" && name != "NarrativeDown")
        {
            lines = "\"" + dialogue + "\"";
        }
        else
        {
            lines = dialogue;
        }

        Dialogues.SetText(name, lines);
        if (voice != string.Empty)
        {
            RGSoundManager.PlaySFXOneShot(voice);
        }

        yield return null;
    }

    private bool IsNextEventExists()
    {
        // With 3 events, indices 0 and 1 return true and index 2, the last, returns false.
        return m_eventIndex < Events.Length - 1;
    }

    /// <summary>
    /// Ends the scene. It runs OnVNDestroyed first, then clears the text, stops sounds and destroys
    /// this object. It is reached from a tap on the last event, from the skip button, or on its own
    /// after a last event that writes no line.
    /// </summary>
    private void Destroy()
    {
        if (OnVNDestroyed != null)
        {
            OnVNDestroyed();
        }
        m_instance.m_isInputChecking = false;
        m_instance.Dialogues.ClearText();
        RGSoundManager.StopAllSFX(true);
        DestroyObject(gameObject);
    }
    #endregion

    #region UI
    public void Skip_Click(GameObject sender)
    {
        // Skipping is ignored while input checking is off, e.g. during the boss sequence.
        if (!m_isInputChecking)
        {
            return;
        }
        Destroy();
    }
    #endregion

    #region Gameplay
    public static void NextEvent()
    {
        m_instance.m_nextEvent();
    }

    private void m_nextEvent()
    {
        if (m_isGoingToWrite) return;

        // A tap while the text is typing only completes the line; the index advances on the next
        // tap.
        if (Dialogues.IsTyping)
        {
            Dialogues.SkipWriting();
            return;
        }

        RGSoundManager.StopAllSFX(false);

        m_eventIndex++;
        if (m_eventIndex < Events.Length)
        {
            // Background music and the skip button are set up only when the first event starts.
            if (m_eventIndex == 0)
            {
                if (BackgroundMusic != string.Empty)
                {
                    RGSoundManager.PlayBackgroundMusic(BackgroundMusic, BackgroundMusicVolume, true, true, 1);
                }
               
                if (isSkippable)
                {
                    ButtonSkip.SpriteController.CachedGameObject.SetActive(true);
                }
            }

            VisualNovelEvent event_ = Events[m_eventIndex];

            m_expressions.Clear();
            VisualNovelEventObject[] eventObjects = event_.EventObjects;
            if (eventObjects != null)
            {
                foreach (VisualNovelEventObject eventObject in eventObjects)
                {
                    if (eventObject.ObjectType == VisualNovelEventObject.Type.ActionActor)
                    {
                        VisualNovelActor actor = m_actors[eventObject.Name];
                        if (eventObject.ActionType == VisualNovelEventObject.ActionActorType.Action)
                        {
                            if (eventObject.Action == "Enter")
                            {
                                // Enter marks the actor as on stage and highlighted; Add throws if
                                // the same actor enters twice without an Exit in between.
                                m_activeActors.Add(actor.Name, actor);
                                m_actorsState.Add(actor.Name, true);
                            }
                            else if (eventObject.Action == "Exit")
                            {
                                m_activeActors.Remove(actor.Name);
                                m_actorsState.Remove(actor.Name);
                            }

                            // The action itself, including Enter and Exit, still runs on the
                            // actor's current state.
                            actor.RunAction(eventObject.Action);
                        }
                        else if (eventObject.ActionType == VisualNovelEventObject.ActionActorType.ChangeState)
                        {
                            // Non-instant changes wait in m_expressions until WriteDialogue
                            // applies them just before the line appears; Add allows only one such
                            // change per actor in each event.
                            if (!eventObject.IsChangeInstantly)
                            {
                                KeyValuePair<string, string> expression = new KeyValuePair<string, string>(eventObject.State, eventObject.Expression);
                                m_expressions.Add(actor.Name, expression);
                            }
                            else
                            {
                                actor.ChangeState(eventObject.State, eventObject.Expression);
                            }
                        }
                    }
                    else if (eventObject.ObjectType == VisualNovelEventObject.Type.ActionProp)
                    {
                        // The prop named Box also clears the dialogue text on Exit, before its own
                        // Exit action runs.
                        if (eventObject.Name == "Box")
                        {
                            if (eventObject.Action == "Exit")
                            {
                                Dialogues.ClearText();
                            }
                        }

                        Eksyens.Actions(m_props[eventObject.Name].GetComponent<ObjectController>()).Run(eventObject.Action);
                    }
                    else if (eventObject.ObjectType == VisualNovelEventObject.Type.Sounds)
                    {
                        if (eventObject.Sounds != string.Empty)
                        {
                            RGSoundManager.PlaySFXOneShot(eventObject.Sounds, eventObject.Volume, null, eventObject.IsLooping);
                        }
                    }
                    else if (eventObject.ObjectType == VisualNovelEventObject.Type.BackgroundMusic)
                    {
                        if (eventObject.NextBackgroundMusic != string.Empty)
                        {
                            RGSoundManager.PlayBackgroundMusic(eventObject.NextBackgroundMusic, eventObject.NextBackgroundMusicVolume, true, true, BGM_CROSSFADE_DURATION);
                        }
                    }
                }
            }
            m_eventTime = event_.EventTime;
            m_isDelegateStarted = false;
            if (event_.WriteAfterEvents)
            {
                // Narrative-mode text is cleared when a different speaker is about to talk.
                if (event_.Actor != "Narrative" && Dialogues.IsNarrativeMode)
                {
                    Dialogues.ClearText();
                }

                m_isGoingToWrite = true;
                StartCoroutine(WriteDialogue(event_.Actor, event_.Dialogue, event_.Voice, event_.EventTime));
            }
        }
    }

    public static void OnEventFinish(int page, VisualNovelEvent.OnEventFinished finish)
    {
        // Index 0 is refused along with out-of-range indices, so the default BossEnter of -1
        // attaches nothing.
        if (page > 0 && page < m_instance.Events.Length)
        {
            m_instance.Events[page].OnEventTrigger = finish;
        }
    }
    #endregion

    #region Layer
    /// <summary>
    /// Prepares the scene for use during gameplay: it moves the object, hooks the boss sequence to
    /// event BossEnter and the post-scene setup to OnVNDestroyed, then deactivates the object.
    /// </summary>
    public static void SetVNOnGameplay()
    {
        m_instance.transform.localPosition = new Vector3(0, 0, -800);

        OnEventFinish(m_instance.BossEnter, BossEnterSceneEvent);
        OnVNDestroyed = AfterVNOnGameplayFinished;

        // While the object is inactive, Update does not run, so no timers advance until it is
        // activated again.
        VisualNovel.Instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs as event BossEnter's trigger. Input stays suspended while the boss appears;
    /// Boss.OnFinishToScene later calls BossOnFinishToSceneEvent, which restores input and moves to
    /// the next event.
    /// </summary>
    private static void BossEnterSceneEvent()
    {
        HUDManager.FadeBackgroundOnVisualNovel(false);
        IsInputChecking = false;
        Boss.SpawnBoss();
        Boss.OnFinishToScene = BossOnFinishToSceneEvent;
    }

    private static void BossOnFinishToSceneEvent()
    {
        HUDManager.FadeBackgroundOnVisualNovel(true);
        IsInputChecking = true;
        NextEvent();
    }

    private static void AfterVNOnGameplayFinished()
    {
        GameManager.IsGameplayRunning = true;
        HUDManager.SetHUDVisibility(true);
        HUDManager.FadeBackgroundOnVisualNovel(false);
        GameManager.ActivateButtons();
        RGSoundManager.StopAllSFX(true);
        Boss.SpawnBoss();
        Boss.StartBattle();
        
        // The stage number comes from PlayerPrefs "SelectedStage", with 1 as the default.
        int selectedStage = PlayerPrefs.GetInt("SelectedStage",1);
        
        // Stage 2 and the odd stages switch to a boss track, where stages 5, 7 and 9 have their
        // own and the other odd ones share one; other even stages only fade the current music back
        // in.
        if(selectedStage == 2 || selectedStage % 2 == 1)
        {
            string bossBGM = string.Empty;
            if (selectedStage == 2)
            {
                bossBGM = "noidea";
            }
            else if (selectedStage == 5)
            {
                bossBGM = "SwaggerDish";
            }
            else if (selectedStage == 7)
            {
                bossBGM = "Jailers";
            }
            else if (selectedStage == 9)
            {
                bossBGM = "Onderindik";
            }
            else
            {
                bossBGM = "looping";
            }
            RGSoundManager.PlayBackgroundMusic(bossBGM, 1, true, true, 2.0f);
        }
        else
        {
            RGSoundManager.FadeBackgroundMusicIn(BGM_CROSSFADE_DURATION);
        }
    }
    #endregion
}
