/// <summary>
/// Serializable data for one scene step. EventObjects are applied when the step starts, and
/// EventTime delays both its trigger and its line. WriteAfterEvents makes Actor speak Dialogue with
/// an optional Voice.
/// </summary>
[System.Serializable]
public class VisualNovelEvent
{
    public VisualNovelEventObject[] EventObjects;
    public float EventTime;
    
    public bool WriteAfterEvents;
    public string Actor;
    public string Dialogue;
    public string Voice;

    public delegate void OnEventFinished();
    public OnEventFinished OnEventTrigger;
}

[System.Serializable]
public class VisualNovelEventObject
{
    public enum Type
    { 
        ActionActor,
        ActionProp,
        Sounds,
        BackgroundMusic
    }

    public enum ActionActorType
    {
        Action,
        ChangeState
    }

    public Type ObjectType;
    public ActionActorType ActionType;
    public string Name;
    public string Action;

    public string State;
    public string Expression;
    /// <summary>
    /// When false, State and Expression wait until the event's line is written.
    /// </summary>
    public bool IsChangeInstantly;

    public string Sounds;
    public float Volume = 1;
    public bool IsLooping;

    public string NextBackgroundMusic;
    public float NextBackgroundMusicVolume = 1;
}
