/// <summary>
/// Entry point for running visual novel actions: Eksyens.Actions(controller).Run("Enter").
/// </summary>
public static class Eksyens
{
    /// <summary>
    /// The actions of the object; running one on an object with no actions, or no object, does
    /// nothing.
    /// </summary>
    public static EksyenRunner Actions(ObjectController controller)
    {
        AFEksyen actions = null;

        if (controller != null)
        {
            actions = controller.GetComponent<AFEksyen>();
        }

        return new EksyenRunner(actions);
    }
}
