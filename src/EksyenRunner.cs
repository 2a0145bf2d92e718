/// <summary>
/// What Eksyens.Actions hands back: runs actions by name on one object's AFEksyen, if it has one.
/// </summary>
public struct EksyenRunner
{
    private readonly AFEksyen m_actions;

    public EksyenRunner(AFEksyen actions)
    {
        m_actions = actions;
    }

    public void Run(string action)
    {
        if (m_actions != null)
        {
            m_actions.Run(action);
        }
    }
}
