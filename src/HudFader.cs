/*
 * Fades a set of HUD elements down to their configured Alpha while an object with an AFCollider
 * stays inside this trigger, and back up to full opacity when none does. The collider's onStay
 * selects the faded mode on each stay report. After applying the current fade, Update switches
 * back to full opacity on any frame with no stay report.
 */
using UnityEngine;

[System.Serializable]
public class HUDFaderMember
{
	public SpriteControllerTK2D Tk2dSprite;
	public UnitySpriteController UnitySprite;
	public tk2dTextMesh Text;
	/// <summary>
	/// Opacity used while faded out. Each member drives only the first non-null of its three
	/// targets, checked in field order.
	/// </summary>
	public float Alpha;
}
public class HUDFader : MonoBehaviour
{
	public HUDFaderMember[] Members;
	
	private AFCollider m_collider;
	
	private bool m_isOn;
	private bool m_isCollided;
	
	private void Awake()
	{
		m_collider = GetComponent<AFCollider>();
		m_collider.Owner = this;
		m_collider.onStay = OnStay;
		
		TimeManager.RegisterPausedComponent(this);
	}
	

	// Update is called once per frame
	void Update ()
	{
		if (m_isOn)
		{
			FadeIn(Time.deltaTime);
		}
		else
		{
			FadeOut(Time.deltaTime);
		}
		
		// m_isCollided is cleared at the end of each Update, so fading out continues only while
		// stay reports keep arriving.
		if (!m_isCollided && !m_isOn)
		{
			m_isOn = true;
		}
		
		m_isCollided = false;
	}
	
	private void FadeIn(float deltaTime)
	{
		int finished = 0;
		
		for (int i = 0; i < Members.Length; ++i)
		{
			if (Members[i].Tk2dSprite != null)
			{
				if (Members[i].Tk2dSprite.Alpha < 1.0f)
				{
					// Fades at 3 per second, so 0 to 1 takes about a third of a second; text alpha
					// is clamped to 1.
					Members[i].Tk2dSprite.Alpha = Members[i].Tk2dSprite.Alpha + deltaTime * 3;
				}
				else
				{
					++finished;
				}
			}
			else if (Members[i].UnitySprite != null)
			{
				if (Members[i].UnitySprite.Alpha < 1.0f)
				{
					Members[i].UnitySprite.Alpha = Members[i].UnitySprite.Alpha + deltaTime * 3;
				}
				else
				{
					++finished;
				}
			}
			else if (Members[i].Text != null)
			{
				Color col = Members[i].Text.color;
				
				if (col.a < 1.0f)
				{
					col.a = Mathf.Min(1.0f, col.a + deltaTime * 3);
					Members[i].Text.color = col;
				}
				else
				{
					++finished;
				}
			}
		}
	}
	
	private void FadeOut(float deltaTime)
	{
		int finished = 0;
		
		for (int i = 0; i < Members.Length; ++i)
		{
			if (Members[i].Tk2dSprite != null)
			{
				if (Members[i].Tk2dSprite.Alpha > Members[i].Alpha)
				{
					// Clamped so alpha stops exactly at the member's Alpha; for example, fading
					// from 1 to an Alpha of 0.3 takes about 0.23 s.
					Members[i].Tk2dSprite.Alpha = Mathf.Max(Members[i].Alpha, Members[i].Tk2dSprite.Alpha - deltaTime * 3);
				}
				else
				{
					++finished;
				}
			}
			else if (Members[i].UnitySprite != null)
			{
				if (Members[i].UnitySprite.Alpha > Members[i].Alpha)
				{
					Members[i].UnitySprite.Alpha = Mathf.Max(Members[i].Alpha, Members[i].UnitySprite.Alpha - deltaTime * 3);
				}
				else
				{
					++finished;
				}
			}
			else if (Members[i].Text != null)
			{
				Color col = Members[i].Text.color;
				if (col.a > Members[i].Alpha)
				{
					col.a = Mathf.Max(Members[i].Alpha, col.a - deltaTime * 3);
					Members[i].Text.color = col;
				}
				else
				{
					++finished;
				}
			}
		}
	}
	
	private void OnStay(MonoBehaviour owner, MonoBehaviour collisionObject)
	{
		m_isOn = false;
		
		m_isCollided = true;
	}
}
