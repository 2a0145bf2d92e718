using System.Collections.Generic;

using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Named actions of one visual novel sprite, from the scene file's ActionTree. Running an action
/// tweens the sprite's position, scale, alpha and tint as its XTionTri steps say, relative to where
/// the scene placed it.
/// </summary>
public class AFEksyen : MonoBehaviour
{
    public XTionTri[] ActionsTree;

    private UnitySpriteController m_sprite;

    private Dictionary<string, List<XTionTri>> m_actions;
    // Running tween per sprite property, so a new step on a property replaces the old one.
    private Dictionary<string, Tweener> m_tweens;

    private Vector2 _homePosition;
    private Vector2 _homeScale;
    private bool _initialized;

    #region Initialization

    /// <summary>
    /// Binds the object's actions to it once the scene has placed it. Objects without actions
    /// are left alone.
    /// </summary>
    public static void InitializeActionController(ObjectController controller, MonoBehaviour owner)
    {
        if (controller == null)
        {
            return;
        }

        AFEksyen actions = controller.GetComponent<AFEksyen>();
        if (actions != null)
        {
            actions.Initialize();
        }
    }

    private void Initialize()
    {
        m_sprite = GetComponent<UnitySpriteController>();
        m_tweens = new Dictionary<string, Tweener>();
        m_actions = new Dictionary<string, List<XTionTri>>();

        if (ActionsTree != null)
        {
            foreach (XTionTri step in ActionsTree)
            {
                if (step == null || step.Name == null)
                {
                    continue;
                }

                if (!m_actions.ContainsKey(step.Name))
                {
                    m_actions.Add(step.Name, new List<XTionTri>());
                }
                m_actions[step.Name].Add(step);
            }
        }

        if (m_sprite != null)
        {
            _homePosition = m_sprite.Position;
            _homeScale = m_sprite.Scale;
        }

        _initialized = true;
    }

    #endregion

    #region Running

    /// <summary>
    /// Starts every step of the named action; an unknown name does nothing.
    /// </summary>
    public void Run(string action)
    {
        if (!_initialized)
        {
            Initialize();
        }

        if (m_sprite == null || action == null || !m_actions.ContainsKey(action))
        {
            return;
        }

        foreach (XTionTri step in m_actions[action])
        {
            if (step.Position.HasValue)
            {
                Apply("Position", _homePosition + step.Position.Value, step);
            }

            if (step.Scale.HasValue)
            {
                Apply("Scale", new Vector2(_homeScale.x * step.Scale.Value.x, _homeScale.y * step.Scale.Value.y), step);
            }

            if (step.Alpha.HasValue)
            {
                Apply("Alpha", Mathf.Clamp01(step.Alpha.Value), step);
            }

            if (step.Tint.HasValue)
            {
                Apply("Colors", step.Tint.Value, step);
            }
        }
    }

    /// <summary>
    /// Sets the property at once when the step has no delay or duration, else tweens it.
    /// </summary>
    private void Apply(string property, object value, XTionTri step)
    {
        Tweener running;
        if (m_tweens.TryGetValue(property, out running))
        {
            running.Kill();
            m_tweens.Remove(property);
        }

        if (step.Delay <= 0f && step.Duration <= 0f)
        {
            SetNow(property, value);
            return;
        }

        m_tweens[property] = HOTween.To(m_sprite, Mathf.Max(step.Duration, 0f), new TweenParms().Prop(property, value).Delay(Mathf.Max(step.Delay, 0f)));
    }

    private void SetNow(string property, object value)
    {
        switch (property)
        {
            case "Position":
                m_sprite.Position = (Vector2)value;
                break;
            case "Scale":
                m_sprite.Scale = (Vector2)value;
                break;
            case "Alpha":
                m_sprite.Alpha = (float)value;
                break;
            case "Colors":
                m_sprite.Colors = (Color)value;
                break;
        }
    }

    void OnDestroy()
    {
        if (m_tweens == null)
        {
            return;
        }

        foreach (Tweener tween in m_tweens.Values)
        {
            tween.Kill();
        }
        m_tweens.Clear();
    }

    #endregion
}
