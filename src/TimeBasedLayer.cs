/*
 * Slides a whole layer object left at a constant speed while enabled, with no wrapping. Start
 * takes the speed from the layer's WorldControl speed, or else from TotalWidth over TravelTime. It
 * then disables the component until it is enabled again, and OnEnable and OnDisable show or hide
 * the child sprites.
 */
using UnityEngine;

public class TimeBasedLayer : MonoBehaviour
{

    public LayerControlEvent[] ActiveWorldEvents;
    public float TotalWidth = 0;
    public float TravelTime = 1;

    private float _speed;

    private bool _started;

    private Transform m_cachedTransform;
    private SpriteControllerTK2D[] Sprites;

    private void Start()
    {
        foreach (LayerControlEvent layerEvent in ActiveWorldEvents) {
            WorldControl.AddLayerEvent(this, layerEvent);
        }

        Transform layerGameObject = this.transform.parent;
        bool useLayerSpeed = false;
        if (layerGameObject != null && layerGameObject.name.Contains("Layer")) {
            // Layer3 gives speed index 2, as in the other layer scripts.
            int depth = int.Parse(layerGameObject.name.Substring(5)) - 1;
            float layerSpeed = WorldControl.LayerSpeed(depth);
            if (layerSpeed != WorldControl.NO_SPEED) {
                _speed = layerSpeed;
                useLayerSpeed = true;
            }
        }

        {
            m_cachedTransform = this.transform;
            Sprites = m_cachedTransform.GetComponentsInChildren<SpriteControllerTK2D>();
        }

        // A zero TotalWidth is measured from the collected sprites.
        if (TotalWidth == 0)
            TotalWidth = this.CalculateWidth();

        // Covers TotalWidth in TravelTime seconds at world speed 1; a width of 2000 over 10
        // seconds gives 200 units per second.
        if (!useLayerSpeed && _speed == 0)
            _speed = (TotalWidth / TravelTime);
        
        this.enabled = false; // Wait for OnEnable
    }

    private void OnEnable()
    {
        _started = true;

        if (Sprites != null) {
            foreach (var sprite in Sprites) {
                sprite.CachedGameObject.SetActive(true);
            }
        }
    }

    private void OnDisable()
    {
        _started = false;

        if (Sprites != null) {
            foreach (var sprite in Sprites) {
                sprite.CachedGameObject.SetActive(false);
            }
        }
    }

    private void Update()
    {
        if (TimeManager.IsGlobalPause) { return; }


        // Moving the object's own transform carries every child sprite with it.
        if (_started)
            m_cachedTransform.position -= new Vector3(_speed * Time.deltaTime * WorldControl.WorldSpeed() * TimeManager.GlobalSpeedMultiplier, 0, 0);
    }

    /// <summary>
    /// Spans from the leftmost left edge to the rightmost right edge of the collected sprites,
    /// taking each Position as a centre; with no sprites it returns 0.
    /// </summary>
    private float CalculateWidth()
    {
        float rightEdge = 0;
        float leftEdge = 0;

        int nSprites = Sprites.Length;

        for (int i = 0; i < nSprites; ++i) {
            SpriteControllerTK2D controller = Sprites[i];
            if (i == 0) {
                leftEdge = controller.Position.x - controller.Sprite.GetBounds().size.x / 2;
                rightEdge = controller.Position.x + controller.Sprite.GetBounds().size.x / 2;
            }
            else {
                leftEdge = Mathf.Min(leftEdge, controller.Position.x - controller.Sprite.GetBounds().size.x / 2);
                rightEdge = Mathf.Max(rightEdge, controller.Position.x + controller.Sprite.GetBounds().size.x / 2);
            }
        }

        return rightEdge - leftEdge;
    }

}
