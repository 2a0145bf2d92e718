using UnityEngine;

/// <summary>
/// One step of a named visual novel action, as read from a scene file's ActionTree. Every step
/// with the action's Name runs when the action runs: after Delay seconds it brings each value it
/// gives to that value over Duration seconds (at once when both are 0). Values left out are not
/// touched.
/// </summary>
public class XTionTri
{
    /// <summary>
    /// Action this step belongs to: Enter, Exit, Active, Inactive, EnterState, ExitState,
    /// InExpression, OutExpression, or a name used by the scene's events.
    /// </summary>
    public string Name;

    public float Delay;
    public float Duration;

    /// <summary>
    /// Offset from the position the object was placed at by the scene.
    /// </summary>
    public Vector2? Position;

    /// <summary>
    /// Factor of the scale the object was placed with.
    /// </summary>
    public Vector2? Scale;

    public float? Alpha;

    /// <summary>
    /// Colour without alpha (alpha is set by Alpha).
    /// </summary>
    public Color? Tint;
}
