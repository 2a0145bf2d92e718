/*
 * Pooled electric spark that plays BombElectric1 or BombElectric2 at random.
 */
using UnityEngine;

public class SpecialBombElectricFX : VFXAnim
{
	protected override void OnCreateObject()
	{
		m_sprite.SpriteAnimator.Play("BombElectric" + Random.Range(1, 3));
	}
}
