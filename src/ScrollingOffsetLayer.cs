/*
 * Scrolls the renderer's material texture offset along Direction at Speed thousandths of a texture
 * per second and wraps each axis into 0 to 1; at Speed 100 moving right, it loops every 10
 * seconds. It ignores global pause and world speed.
 */
using UnityEngine;

public class ScrollingOffsetLayer : MonoBehaviour
{
    public float Speed;
    public Vector2 Direction = Vector2.right;

    private Vector2 m_offset = Vector2.zero;
    private Material m_material;

    // Use this for initialization
    void Start ()
    {
        m_material = this.renderer.material;
    }
    
    // Update is called once per frame
    void Update ()
    {
        m_offset.x += Direction.x * Speed / 1000.0f * Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
        // The y component is subtracted, so a positive Direction.y lowers the offset.
        m_offset.y -= Direction.y * Speed / 1000.0f * Time.deltaTime * TimeManager.GlobalSpeedMultiplier;

        m_offset.x = Mathf.Repeat(m_offset.x, 1);
        m_offset.y = Mathf.Repeat(m_offset.y, 1);
        
        m_material.mainTextureOffset = m_offset;
    }
}
