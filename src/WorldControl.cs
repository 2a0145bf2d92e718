using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WorldControlEvent
{
	public WorldEventType Type;		//Type of the event, whether wants to move or want to change speed
	public float EventTime;			//How long speed/height should be changed / how long should the world be moving during current speed

	public float WorldSpeed;		//Constant speed for moving/ the speed ratio worldspeed is changed to
	public float WorldHeight;		//Height ratio the world is changed to
	public enum WorldEventType
	{
		Move,
		ChangeSpeed,
		ChangeHeight
	}
}

[System.Serializable]
public class LayerControlEvent
{
	/**
	 * Which event does the component will starts the layer?
	 */
	public int StartEvent;

	/**
	 * Which event does the component will stops the layer?
	 */
	public int EndEvent;


	/**
	 * Pause per layer, not the pause duration.
	 */
	public float StopDuration;
}

public class WorldControl : MonoBehaviour {
	private static WorldControl _instance;

	public static float NO_SPEED = -9.03f;
	
	public WorldControlEvent[] Events;

    

	private int _currentEventIndex = -1;
	private WorldControlEvent _currentEvent;		//The current event
	private float _eventTime;						//How many time the event has

	private float _currentEventTime;				//The time _World spent on current event.
	private bool _easeForward;
	private float _currentEventHeight;
	private float _currentEventSpeed;

	public float SpeedModifier = 1.0f;			//Speed modifier for ease in/out and passed on to other class


	private bool _onEvent = false;					//Whether the event requires variation(ease in/out). Decide which part it goes.

	private Dictionary<MonoBehaviour, List<LayerControlEvent>> _layerEvents = new Dictionary<MonoBehaviour, List<LayerControlEvent>>();


	public float DefaultSpeed;
	public float[] SpeedRatio;
	private WorldLayer _world;
	void Awake()
	{
		_instance = this;
	}
	
	void OnDestroy()
	{
		_instance = null;
	}

	void Start () 
	{
		if (Events.Length == 0)
		{
			enabled = false;
		}
		else
		{
			// Events is known to be non-empty here, so this reads Events[0]; with no events the
			// component is disabled but NextEvent below still runs and only advances the index
			// past the end.
			_eventTime = Events[_currentEventIndex+1].EventTime;
		}

		_world = GetComponent<WorldLayer>();
		// Must come after _world is assigned, because a first ChangeHeight event reads
		// _world.HeightPercentage.
		NextEvent();

		TimeManager.RegisterPausedComponent(this);
	}

	void Update () 
	{
		// Script time is scaled by the current world speed, so a faster world runs through its
		// events sooner in real time.
		float deltaTime = Time.deltaTime * SpeedModifier * TimeManager.GlobalSpeedMultiplier;
		if (_onEvent)
		{
			if (_currentEvent.Type == WorldControlEvent.WorldEventType.ChangeHeight)				//World is in transition
			{
				_currentEventTime += deltaTime;
				float ratio = _currentEventTime/_eventTime;
				ratio = Easing.EaseOut(ratio,EasingType.Sine);
				_world.HeightPercentage = MathHelper.Lerp(_currentEventHeight,_currentEvent.WorldHeight,ratio);
				
				// The sine ease stops exactly on the target when the ratio reaches 1, so the 0.1
				// tolerance is what ends the transition; the value is then snapped to the exact
				// target.
				if( Mathf.Abs(_currentEvent.WorldHeight - _world.HeightPercentage) < 0.1f)			//Epsilon
				{
					_world.HeightPercentage = _currentEvent.WorldHeight;
					_onEvent = false;																//Change if height < epsilon (already ease to the destination)
					NextEvent();
				}
			}
			else if (_currentEvent.Type == WorldControlEvent.WorldEventType.ChangeSpeed)			//World is in transition
			{
				_currentEventTime += deltaTime;
				float ratio = _currentEventTime/_eventTime;
				// Speeding up eases in and slowing down eases out, so both kinds of change start
				// or end gently.
				ratio = _easeForward ? Easing.EaseIn(ratio, EasingType.Sine) : Easing.EaseOut(ratio,EasingType.Sine);
				SpeedModifier = MathHelper.Lerp(_currentEventSpeed, _currentEvent.WorldSpeed, ratio);
				if (Mathf.Abs(SpeedModifier - _currentEvent.WorldSpeed) < 0.1f)						//Epsilon
				{
					SpeedModifier = _currentEvent.WorldSpeed;
					_onEvent = false;																//Change if speed < epsilon (already ease to the destination)
					NextEvent();
				}
			}
		}
		else
		{
			// An EventTime of -1 holds the current event until NextEvent is called from outside.
			if( _currentEvent != null && _currentEvent.EventTime != -1)
			{
				_currentEventTime += deltaTime;
				if( _eventTime - _currentEventTime <= 0)
				{
					NextEvent();
				}
			}
		}
	}

	public static bool IsInstanceExist()
	{
		return _instance != null;
	}
    public static float WorldSpeed()
    {
        return _instance.SpeedModifier;
    }

	/**
	 * Layers register the events that start and stop them.
	 */
	public static void AddLayerEvent(MonoBehaviour layer, LayerControlEvent l) 
	{
		List<LayerControlEvent> layerEvents = null;
		// A layer can own several start/stop pairs; they are kept in the order they were
		// registered.
		_instance._layerEvents.TryGetValue(layer, out layerEvents);
		if (layerEvents == null) {
			layerEvents = new List<LayerControlEvent>();
			_instance._layerEvents.Add(layer, layerEvents);
		}
		layerEvents.Add(l);
	}

	//NextEvent change the event and at the same time helps call following given timer
	//for changeSpeed and changeHeight.
	//Make it public so it can be called by other class in case of event that other class
	//will know faster than this class will.
	public static void NextEvent()
	{
		// Calls after the last event still increment the index, and IsNextEventExists then stays
		// false.
		_instance._currentEventIndex++;
		int index = _instance._currentEventIndex;
		if(index < _instance.Events.Length)
		{
			_instance._currentEvent = _instance.Events[index];

            _instance._currentEventTime = 0;

			//Adjust the event speed to always be the same
			//eventTime * SpeedModifier * deltaTime = constant.
			_instance._eventTime = _instance._currentEvent.EventTime * _instance.SpeedModifier;

            WorldControlEvent.WorldEventType type = _instance._currentEvent.Type;
		
			//Calculate timer if we are changing speed or height
			if (type == WorldControlEvent.WorldEventType.ChangeHeight || type == WorldControlEvent.WorldEventType.ChangeSpeed)
			{
				switch( type )
				{
				case WorldControlEvent.WorldEventType.ChangeHeight:
					_instance._currentEventHeight = _instance._world.HeightPercentage;
					break;
				case WorldControlEvent.WorldEventType.ChangeSpeed:
					_instance._currentEventSpeed = _instance.SpeedModifier;
					float diff = _instance._currentEvent.WorldSpeed - _instance.SpeedModifier;
					// An equal target gives false and eases out, which finishes at once because
					// the difference is already inside the tolerance.
					_instance._easeForward = (diff > 0);
					break;
				}
				
				_instance._onEvent = true;
			}

			foreach (KeyValuePair<MonoBehaviour, List<LayerControlEvent>> pair in _instance._layerEvents) {
				MonoBehaviour layer = pair.Key;
				List<LayerControlEvent> layerEvents = pair.Value;
				int count = layerEvents.Count;
				for (int i = 0; i < count; i++) {
					LayerControlEvent c = layerEvents[i];
					// Only the first matching entry of a layer is applied, so a start and a stop
					// on the same index never both happen.
					if (index == c.StartEvent) {
						layer.enabled = true;
						break;
					}
					if (index == c.EndEvent) {
						// The layer's last registered pair is flagged so StopLayer can treat the
						// final stop differently.
						bool lastOne = (i == count - 1);
						StopLayer stop = layer.gameObject.AddComponent<StopLayer>();
						// Scaled like _eventTime so the pause keeps the same real-time length.
						stop.Duration = c.StopDuration * _instance.SpeedModifier;
						stop.StartTimer(layer, lastOne);
						break;
					}
				}
			}
		}
	}
	public static bool IsNextEventExists()
	{
		return _instance._currentEventIndex < _instance.Events.Length - 1;
	}

	/**
	 * A helper method to query the current world speed with the given index.
	 * If the given index is out of bound, return NO_SPEED.
	 * On an event that is ChangeSpeed, if the next event exists,
	 * you can further query the speed of the next event to know
	 * the start and end speed this event has, in order to interpolate
	 * the correct position of the trigger.
	 */
	public static float LayerSpeed(int index)
	{
		// Indexes are bounds-checked, so asking about the event after the last one returns
		// NO_SPEED instead of throwing.
		if (index > -1 && index < _instance.SpeedRatio.Length) {
			return _instance.SpeedRatio[index] * _instance.DefaultSpeed;
		}
		return NO_SPEED;
	}

	public static float CalculateIdealLayerwidth(MonoBehaviour layer, float speed) 
	{
		float width = 0f;
		
		if (speed != NO_SPEED) {
			//The SpeedModifier will always be 1 here,
			//since this is the logic to calculate the loop width.
			speed /= _instance.SpeedModifier;
			List<LayerControlEvent> layerEvents = null;
			_instance._layerEvents.TryGetValue(layer, out layerEvents);
			if (layerEvents != null) {
				foreach (LayerControlEvent e in layerEvents) {
					int start = e.StartEvent;
					// The range is StartEvent inclusive to EndEvent exclusive; if EndEvent is not
					// greater than StartEvent nothing is added for this pair.
					int count = e.EndEvent - e.StartEvent;
					for (int i = 0; i < count; i++) {
						WorldControlEvent event_ = _instance.Events[start + i];
						if (event_.Type == WorldControlEvent.WorldEventType.Move
						    || event_.Type == WorldControlEvent.WorldEventType.ChangeHeight) {
							// Constant speed over the whole event: distance = WorldSpeed * speed *
							// EventTime.
							width += event_.WorldSpeed * speed * event_.EventTime;
							continue;
						}
						if (event_.Type == WorldControlEvent.WorldEventType.ChangeSpeed) {
							//This logic is brutally copied from WorldControlEvent logic cascade.
							float previousSpeed = (start + i > 0) ? _instance.Events[start + i - 1].WorldSpeed : _instance.SpeedModifier;
							//This is flat out slope:
							float k = (event_.WorldSpeed - previousSpeed) / event_.EventTime;
							//Integrate the slope:
							width += (previousSpeed * event_.EventTime + (k * event_.EventTime * event_.EventTime) / 2f) * speed;
							continue;
						}
					}
					width += e.StopDuration * speed;
					Debug.Log(width);
				}
			}
		}
		
		return width;
	}

}
