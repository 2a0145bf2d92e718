/*
 * Ends another component after a span of world-scaled time, either destroying its GameObject or
 * disabling it, then removes itself. StartTimer arms the timer once, and a negative Duration
 * removes the timer at once without touching the component. With Duration 2 and world speed 0.5,
 * it fires after about 4 seconds at multiplier 1.
 */
using UnityEngine;

public class StopLayer : MonoBehaviour
{
	public float Duration = 0.0f;

    private MonoBehaviour m_Component;
    private bool isDestroy = false;
    private float m_Time = 0;
    private bool isStarted = false;

    public void StartTimer(MonoBehaviour co, bool destroy)
    {
        if (isStarted) { return; }
        if (Duration >= 0) {
            m_Component = co;
            isDestroy = destroy;

            isStarted = true;
        }
        else {
            Destroy(this);
        }
    }

    public void StopTimer()
    {
        // StopTimer only pauses counting; m_Time is kept, so a later StartTimer continues from it.
        if (isStarted) {
            isStarted = false;
        }
    }

    private void Update()
    {
        if (TimeManager.IsGlobalPause) { return; }

        if (isStarted) {
            m_Time += Time.deltaTime * WorldControl.WorldSpeed() * TimeManager.GlobalSpeedMultiplier;

            if (m_Time >= Duration) {
                
                if (isDestroy) {
                    GameObject.DestroyObject(m_Component.gameObject);
                }
                else {
                    m_Component.enabled = false;
                }      
                
                isStarted = false;

                Destroy(this);
            }
        }
    }

}
