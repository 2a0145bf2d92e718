using UnityEngine;

/// <summary>
/// Marks a visual novel sprite (actor state, expression or prop) whose actions can be run through
/// Eksyens.Actions; the actions themselves live in the AFEksyen beside it, if the scene gives it
/// any.
/// </summary>
public class ObjectController : MonoBehaviour
{
}
