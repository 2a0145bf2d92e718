using UnityEngine;

/// <summary>
/// Pooled spark around a growing vortex (and the vortex shield of a boss): plays its clip on
/// spawn and returns to the pool when it ends. Callers place it through Sprite.
/// </summary>
public class SpecialVortexElectricFX : VFXAnim
{
}
