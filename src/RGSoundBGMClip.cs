/*
 * A music clip scaled by its own Volume, the global BGM volume and the global volume: 0.5 × 0.8 ×
 * 1 gives 0.4.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class RGSoundBGMClip : RGSoundClip
{
	public override void UpdateVolume ()
	{
		m_source.volume = (Volume * RGSoundManager.GlobalBGMVolume) * RGSoundManager.GlobalVolume;
		
		base.UpdateVolume ();
	}
	
	public override void Stop(bool cleanup)
	{
		m_source.Stop();

		if(cleanup)
		{
			Destroy(CachedGameobject);
		}
	}
}
