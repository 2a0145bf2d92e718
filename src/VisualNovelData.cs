/*
 * Turns a JSON scene description from Resources into a live visual novel scene. Load deserializes
 * the named file into the static Instance. CreateVisualNovel then reads that Instance to fill the
 * instantiated manager's settings and events. It builds a GameObject tree of actors, actor
 * sprites, expression sprites and props, attaches action trees to objects matched by name, and
 * finally initializes states, actors and the manager. Sprites and expressions are linked purely by
 * name strings, so names in the data must match exactly and be unique within each lookup.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

public class VisualNovelData
{
    /// <summary>
    /// One scripted beat; CreateVisualNovel copies each field unchanged into a VisualNovelEvent,
    /// keeping list order.
    /// </summary>
    public class EventData
    {
        public VisualNovelEventObject[] EventObjects;
        public float EventTime;
        public bool WriteAfterEvents;
        public string Actor;
        public string Dialogue;
        public string Voice;
    }
    
    /// <summary>
    /// Maps an actor sprite, by its name, to the expressions it can show; the name must equal one
    /// entry of ActorSprites.
    /// </summary>
    public class ActorExpression
    {
        public string Name;
        public VisualNovelExpression[] Expressions;
    }
    
    /// <summary>
    /// Name is the key for the actor's GameObject and for the parenting lookups of actor sprites.
    /// </summary>
    public class Actor
    {
        public string Name;
        public string State;
        public string Expression;
        public List<ActorExpression> ActorExpressions;
    }
    
    /// <summary>
    /// An expression sprite reads Position as a fraction of its actor sprite's Size, while actor
    /// and prop sprites use it as given.
    /// </summary>
    public class SpriteData
    {
        public string Name;
        public int Depth;
        public Vector2 Size;
        public Vector2 Position;
        public TextAnchor Pivot;
        public bool flipHorizontal;
        public Vector2 PivotPoint;
        public string TexturePath;
        public float Alpha;
        public Color Tint;
    }

    /// <summary>
    /// Name selects the target object among actors, actor sprites, expression sprites and props.
    /// </summary>
    public class ActionData
    {
        public string Name;
        public XTionTri[] ActionTree;
    }

    /// <summary>
    /// Set by Load and read by CreateVisualNovel, so Load must run first; each Load replaces the
    /// previous data.
    /// </summary>
    public static VisualNovelData Instance;
    
    public string Name;
    public string BackgroundMusic;
    public float BackgroundMusicVolume;
    public bool IsSkippable;

    public int BossEnter;

    public float ActiveInactiveDuration;
    public float WritingSpeed;

    public List<EventData> Events;

    public List<Actor> Actors;
    public List<SpriteData> ActorSprites;
    public List<SpriteData> ActorExpressionSprites;
    
    public List<SpriteData> PropSprites;

    public List<ActionData> Actions;

    public static void Load(string name)
    {
        // The path is relative to a Resources folder and has no extension, e.g. name "Intro" loads
        // "Data/Visual Novel/Intro".
        TextAsset visualnovel_path = Resources.Load<TextAsset>("Data/Visual Novel/" + name);

        Instance = JsonConvert.DeserializeObject<VisualNovelData>(visualnovel_path.text);
    }

    public static void CreateVisualNovel()
    {
        // The manager is built from the prefab, but its fields are then populated through
        // VisualNovel.Instance rather than through the returned object.
        GameObject novel = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/Visual Novel/VisualNovel Manager"));
        novel.name = VisualNovelData.Instance.Name;

        VisualNovel novel_script = VisualNovel.Instance;

        novel_script.BackgroundMusic = VisualNovelData.Instance.BackgroundMusic;
        novel_script.BackgroundMusicVolume = VisualNovelData.Instance.BackgroundMusicVolume;

        novel_script.isSkippable = VisualNovelData.Instance.IsSkippable;
        novel_script.BossEnter = VisualNovelData.Instance.BossEnter;

        novel_script.ActiveInactiveDuration = VisualNovelData.Instance.ActiveInactiveDuration;

        // Events keep their data order: index i in the data becomes index i in the manager's
        // array.
        int events_length = VisualNovelData.Instance.Events.Count;
        novel_script.Events = new VisualNovelEvent[events_length];

        for (int i = 0; i < events_length; i++)
        {
            EventData e = VisualNovelData.Instance.Events[i];

            VisualNovelEvent vne = new VisualNovelEvent();
            vne.Actor = e.Actor;
            vne.Dialogue = e.Dialogue;
            vne.EventObjects = e.EventObjects;
            vne.EventTime = e.EventTime;
            vne.Voice = e.Voice;
            vne.WriteAfterEvents = e.WriteAfterEvents;

            novel_script.Events[i] = vne;
        }

        novel_script.Dialogues.TypingSpeed = VisualNovelData.Instance.WritingSpeed;

        // Keyed by the component's Name, which the action lookup later compares against
        // ActionData.Name.
        Dictionary<string, VisualNovelActor> actors = new Dictionary<string, VisualNovelActor>();

        foreach (Actor a in VisualNovelData.Instance.Actors)
        {
            // Each actor gets an empty GameObject under the manager's Actors transform, which
            // serves as the parent for its sprites.
            GameObject a_go = new GameObject(a.Name);
            a_go.transform.parent = novel_script.Actors;

            VisualNovelActor vna_script = a_go.AddComponent<VisualNovelActor>();
            vna_script.State = a.State;
            vna_script.Expression = a.Expression;
            actors.Add(vna_script.Name, vna_script);
        }

        // actor_sizes keeps the first Size seen per sprite name, while actor_states uses Add, so
        // two actor sprites sharing a name throw an ArgumentException.
        Dictionary<string, Vector2> actor_sizes = new Dictionary<string, Vector2>();
        Dictionary<string, VisualNovelActorState> actor_states = new Dictionary<string, VisualNovelActorState>();

        // ACTOR SPRITES
        foreach (SpriteData spri_data in VisualNovelData.Instance.ActorSprites)
        {
            // Each actor sprite becomes a state object. It is parented to the actor whose
            // ActorExpressions list names it, and if several actors list it, the last one checked
            // wins.
            UnitySpriteController sprite_script = SpriteFromSpriteData(spri_data);

            VisualNovelActorState state_script = sprite_script.gameObject.AddComponent<VisualNovelActorState>();
            actor_states.Add(sprite_script.name, state_script);

            if (actor_sizes.ContainsKey(spri_data.Name) == false)
            {
                actor_sizes.Add(spri_data.Name, spri_data.Size);
            }

            // Assign actor parent
            foreach (Actor actor_data in VisualNovelData.Instance.Actors)
            {
                foreach (ActorExpression a_exp in actor_data.ActorExpressions)
                {
                    if (a_exp.Name == sprite_script.name)
                    {
                        sprite_script.transform.parent = actors[actor_data.Name].transform;
                    }
                }
            }
        }

        // Assign actor states interpreted expressions
        foreach (Actor actor_data in VisualNovelData.Instance.Actors)
        {
            // Every ActorExpression name needs a matching actor sprite, or the dictionary indexer
            // throws KeyNotFoundException; duplicate expression names within one entry throw on
            // Add.
            foreach (ActorExpression actor_exp in actor_data.ActorExpressions)
            {
                VisualNovelActorState states = actor_states[actor_exp.Name];
                states.Expressions = new Dictionary<string, VisualNovelExpression>();

                foreach (VisualNovelExpression exp in actor_exp.Expressions)
                {
                    states.Expressions.Add(exp.Name, exp);
                }
            }
        }

        // ACTOR EXPRESSION SPRITES
        Dictionary<string, UnitySpriteController> expressions = new Dictionary<string, UnitySpriteController>();

        // Expression sprites are built here rather than by SpriteFromSpriteData, so they get no
        // white-box fallback and no pivot.
        foreach (SpriteData spri_data in VisualNovelData.Instance.ActorExpressionSprites)
        {
            // Create expression
            GameObject exp_go = new GameObject(spri_data.Name, typeof(SpriteRenderer), typeof(UnitySpriteController), typeof(ObjectController));
            UnitySpriteController ucs_script = exp_go.GetComponent<UnitySpriteController>();
            ucs_script.name = spri_data.Name;
            ucs_script.CachedSprite.sprite = Resources.Load<Sprite>(spri_data.TexturePath);
            ucs_script.FlipX = spri_data.flipHorizontal;
            ucs_script.Alpha = spri_data.Alpha;
            ucs_script.Colors = spri_data.Tint;

            // Assign actor parent
            foreach (Actor actor_data in VisualNovelData.Instance.Actors)
            {
                // An expression sprite is parented to the state whose expressions list its name
                // among their Elements; the last match wins.
                foreach (ActorExpression actor_exp in actor_data.ActorExpressions)
                {
                    VisualNovelExpression[] exps = actor_exp.Expressions;
                    for (int x = exps.Length, a = 0; a < x; a++)
                    {
                        List<string> elements = exps[a].Elements;
                        foreach (string elem in elements)
                        {
                            if (elem == ucs_script.name)
                            {
                                ucs_script.transform.parent = actor_states[actor_exp.Name].transform;
                            }
                        }
                    }
                }
            }

            // Assign depth
            ucs_script.Depth = spri_data.Depth;

            // Assign actor expression positions
            var act_size = actor_sizes[ucs_script.transform.parent.name];
            // The parent's name is the actor sprite's name, so that sprite's recorded Size scales
            // the fractional position; e.g. Position (0.5, 0.25) on an actor of Size (400, 800)
            // yields (200, 200).
            var xpos = (Vector3)spri_data.Position;
            xpos.x *= act_size.x;
            xpos.y *= act_size.y;
            ucs_script.Position = xpos;
            expressions.Add(ucs_script.name, ucs_script);
        }

        // Props hang under the manager's Props transform and are keyed by GameObject name for the
        // action lookup.
        Dictionary<string, UnitySpriteController> props = new Dictionary<string, UnitySpriteController>();

        //PROPS
        foreach (SpriteData spri_data in VisualNovelData.Instance.PropSprites)
        {
            UnitySpriteController prop_script = SpriteFromSpriteData(spri_data);
            prop_script.transform.parent = novel_script.Props;
            props.Add(prop_script.name, prop_script);
        }

        //ACTIONS
        foreach (ActionData ed in VisualNovelData.Instance.Actions)
        {
            // Checks run in a fixed order and each match overwrites the last. For a shared name, a
            // prop wins over an expression, which wins over an actor sprite, which wins over an
            // actor; names matching nothing are ignored.
            GameObject obj = null;

            if (actors.ContainsKey(ed.Name))
            {
                obj = actors[ed.Name].gameObject;
            }

            if (actor_states.ContainsKey(ed.Name))
            {
                obj = actor_states[ed.Name].gameObject;
            }

            if (expressions.ContainsKey(ed.Name))
            {
                obj = expressions[ed.Name].gameObject;
            }

            if (props.ContainsKey(ed.Name))
            {
                obj = props[ed.Name].gameObject;
            }

            if (obj != null)
            {
                AFEksyen af = obj.AddComponent<AFEksyen>();
                af.ActionsTree = ed.ActionTree;
            }
        }

        // Initialization runs only after every object, expression map and action tree is in place:
        // states first, then actors, then the manager.
        foreach (var item in actor_states)
        {
            item.Value.Init();
        }

        foreach (var item in actors)
        {
            item.Value.Init();
        }

        novel_script.Init();
    }

    /// <summary>
    /// Names the GameObject after the data so that the name-based lookups above find it.
    /// </summary>
    private static UnitySpriteController SpriteFromSpriteData(SpriteData s_data)
    {
        GameObject background = new GameObject(s_data.Name, typeof(SpriteRenderer), typeof(UnitySpriteController), typeof(ObjectController));
        UnitySpriteController ucs_script = background.GetComponent<UnitySpriteController>();
        ucs_script.CachedSprite.sprite = Resources.Load<Sprite>(s_data.TexturePath);

        // A missing texture falls back to a white box scaled to 960 by 640, so the object stays
        // visible.
        if (ucs_script.CachedSprite.sprite == null)
        {
            ucs_script.CachedSprite.sprite = Resources.Load<Sprite>("Textures/Visual Novel/Props/WhiteBox");
            ucs_script.Scale = new Vector2(960f, 640f);
        }

        ucs_script.Pivot = s_data.PivotPoint;
        ucs_script.Depth = s_data.Depth;
        ucs_script.Position = s_data.Position;
        ucs_script.Alpha = s_data.Alpha;
        ucs_script.Colors = s_data.Tint;
        ucs_script.FlipX = s_data.flipHorizontal;

        return ucs_script;
    }
}
