/// <summary>
/// Holds one scrolled child's path controller, spacing offset and current unclamped position.
/// </summary>
public class XPathScrollMember
{
    public XPathController PC;
    public float AbsolutePosition;
    public float StartPosition;
}
