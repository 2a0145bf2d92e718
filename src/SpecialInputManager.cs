/// <summary>
/// Input state shared between the barrier activation and the special input scripts.
/// </summary>
public static class SpecialInputManager
{
	/// <summary>
	/// Number of touches down when the barrier was activated; an input script waits until these
	/// fingers are lifted before reading a new gesture.
	/// </summary>
	public static int FingerCountAtActivation;

	/// <summary>
	/// Cleared when the barrier is activated; set once the activating press has been released.
	/// </summary>
	public static bool MouseReleasedAfterBarrierActivation;
}
