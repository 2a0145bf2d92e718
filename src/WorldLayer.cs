/*
 * Positions a world object vertically by a height percentage and shifts its child layers in
 * parallax with the player's height. Start caches every child whose name contains "Layer", along
 * with its starting y. Update is skipped while globally paused; it moves the parent and then
 * offsets each layer, with higher-indexed layers moving more.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldLayer : MonoBehaviour {

    private List<Transform>     Layers;

    public int WorldHeight = 640;
    private int ScreenHeight = 640;
    public float HeightOffset = 40;
    public float IsometricFactor = 100;
    public float HeightPercentage = 0.0f;                       //Set this from other place to change the height position
    public string ObjectToFocusOn;

    private Transform           FocusTransform;
    private Transform           m_cachedTransform;

    private float[] LayerPositionY;

    private float m_heightRange;

    // Use this for initialization
	void Start () {
        m_cachedTransform = transform;
        m_heightRange = WorldHeight - ScreenHeight;

        Layers = new List<Transform>();
        for (int i = 0; i < m_cachedTransform.childCount; ++i)
        {
            Transform child = m_cachedTransform.GetChild(i);
            if (child.name.Contains("Layer"))
                Layers.Add(child);
        }

        LayerPositionY = new float[Layers.Count];
        for (int i = 0; i < Layers.Count; ++i)
        {
            LayerPositionY[i] = Layers[i].position.y;
        }             

        FocusTransform = Player.Instance.transform;
	}

    void Update()
    {
        if (TimeManager.IsGlobalPause)
            return;
        
        if (FocusTransform == null)
            return;

        HeightPercentage = Mathf.Clamp(HeightPercentage, 0f,100f);
        // Maps 0 to 100 percent onto 0 down to -(WorldHeight - ScreenHeight - HeightOffset); for
        // example, WorldHeight 1280 at 50% gives y = -300.
        m_cachedTransform.position = new Vector3(0, -(HeightPercentage / 100f * (m_heightRange - HeightOffset)), 0);

        float percentageFromFocus = FocusTransform.position.y / ScreenHeight;

        for (int i = 0; i < Layers.Count; ++i)
        {
            Transform layer = Layers[i];
            float offset = percentageFromFocus * HeightOffset;
            // Layer i moves by offset times (1 + IsometricFactor/100*i). With the player at y 320
            // and the default fields, offset is 20, so layer 2 drops 60 below its recorded y.
            float phase = 1f + IsometricFactor / 100f * i;
            if (i == 0)
                phase = 1f;

            float newPosY = LayerPositionY[i] - offset * phase;

            layer.localPosition = new Vector3(0, newPosY, 0);
        }
    }
}
