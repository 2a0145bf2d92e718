/*
 * Scrolls two side-by-side halves of a layer horizontally and wraps them to form an endless strip.
 * Start finds the front and back children, measures them and disables the component. OnEnable and
 * OnDisable show or hide the sprites and gate Update. Each Update moves the front half and keeps
 * the back half attached to it. Once the front half has scrolled past its own width, it jumps
 * behind the back half and the two swap roles.
 */
using UnityEngine;

public class ParalaxSetLayer : MonoBehaviour
{
    public LayerControlEvent[] ActiveWorldEvents;
    public float Speed = 100;
    /// <summary>
    /// Overlap between the halves. At -1 the back half starts one unit before the front half ends;
    /// the value becomes +1 when the speed is negative.
    /// </summary>
    private int _offset = -1;

    private float Width;
    private float FrontWidth;
    private float BackWidth;
    private Transform FrontLayer;
    private Transform BackLayer;

    private bool _started = false;

    // sprite pool
    private SpriteControllerTK2D[] Sprites;

    // In charge of directions
    private bool _flip = false;

    private void Start()
    {
        foreach (LayerControlEvent layerEvent in ActiveWorldEvents) {
            WorldControl.AddLayerEvent(this, layerEvent);
        }

        Transform layerGameObject = this.transform.parent;
        if (layerGameObject != null && layerGameObject.name.Contains("Layer")) {
            // Parent names from BackgroundData are Layer plus a number starting at 1; Substring(5)
            // drops Layer, so Layer3 gives speed index 2.
            int depth = int.Parse(layerGameObject.name.Substring(5)) - 1;
            float layerSpeed = WorldControl.LayerSpeed(depth);
            if (layerSpeed != WorldControl.NO_SPEED) {
                Speed = layerSpeed;
            }
        }

        Sprites = this.transform.GetComponentsInChildren<SpriteControllerTK2D>();

        Transform layer1 = this.transform.GetChild(0);
        Transform layer2 = this.transform.GetChild(1);
        // Only the first two children are used. The second is front if the first is named Back or
        // the second is named Front; otherwise the first is front.
        FrontLayer = (layer1.name == "Back" || layer2.name == "Front") ? layer2 : layer1;
        BackLayer = FrontLayer == layer1 ? layer2 : layer1;
        
        
        FrontWidth = CalculateWidth(FrontLayer);
        BackWidth = CalculateWidth(BackLayer);
        // Width is the average of the two halves, so the back half follows at a fixed distance
        // even when their widths differ.
        Width = (FrontWidth + BackWidth) / 2f;

        if(Speed < 0) {
            _flip = true;
            Width *= -1;
            _offset *= -1;
        }
        
    
        // Disabling here also runs OnDisable, which hides the sprites until the component is
        // enabled again.
        this.enabled = false; // Wait for OnEnable
    }

    private void OnEnable()
    {
        _started = true;
     
        // On first activation OnEnable runs before Start, while Sprites is still null.
        if (Sprites != null) {
            foreach (var sprite in Sprites) {
                // Unoptimizable enable/disable of sprites!!!
                sprite.CachedGameObject.SetActive(true);
            }
        }
    }

    private void OnDisable()
    {
        _started = false;

        if (Sprites != null) {
            foreach (var sprite in Sprites) {
                // Unoptimizable enable/disable of sprites!!!
                sprite.CachedGameObject.SetActive(false);
            }
        }
    }

    private void Update()
    {
        if (TimeManager.IsGlobalPause) { return; }

        if (_started)
        {
            FrontLayer.position -= new Vector3(Time.deltaTime * Speed * WorldControl.WorldSpeed() * TimeManager.GlobalSpeedMultiplier, 0, 0);
            // With both widths 1000, the back half sits at front x plus 999.
            BackLayer.position = new Vector3(FrontLayer.position.x + Width + _offset, BackLayer.position.y, FrontLayer.position.z);

            // In the same example, when front x reaches -1000 the back half is at -1, so front
            // moves to 998 and the halves swap.
            if ((!_flip && FrontLayer.position.x <= -FrontWidth) ||
                ( _flip &&FrontLayer.position.x >=  FrontWidth))
            {
                FrontLayer.position = new Vector3(BackLayer.position.x + Width + _offset, FrontLayer.position.y, FrontLayer.position.z);
                
                Transform swap = FrontLayer;
                FrontLayer = BackLayer;
                BackLayer = swap;
                float swapF = FrontWidth;
                FrontWidth = BackWidth;
                BackWidth = swapF;
            }
        }
    }

    private float CalculateWidth(Transform layer)
    {
        float width = 0;
        
        // A sprite on the half itself gives the width directly. Otherwise the width is the span of
        // the child sprites, from the leftmost left edge to the rightmost right edge, taking each
        // Position as a centre. Children at x 0 and 300, each 200 wide, span -100 to 400, a width
        // of 500.
        SpriteControllerTK2D sprite = layer.GetComponent<SpriteControllerTK2D>();
        if (sprite != null) {
            width = sprite.Sprite.GetBounds().size.x;
        }

        float rightEdge = 0;
        float leftEdge = 0;

        for (int i = 0; i < layer.childCount; ++i) {
            SpriteControllerTK2D controller = layer.GetChild(i).GetComponent<SpriteControllerTK2D>();

            if (controller == null) { continue; }
            if (i == 0) { 
                leftEdge = controller.Position.x - controller.Sprite.GetBounds().size.x / 2;
                rightEdge = controller.Position.x + controller.Sprite.GetBounds().size.x / 2;
            } else {
                leftEdge = Mathf.Min(leftEdge, controller.Position.x - controller.Sprite.GetBounds().size.x / 2);
                rightEdge = Mathf.Max(rightEdge, controller.Position.x + controller.Sprite.GetBounds().size.x / 2);
            }            
        }

        if (width == 0) {
            width = rightEdge - leftEdge;
        }

        return width;
    }
}
