/// <summary>
/// One state of a state machine: the method called each frame while the state is current, with the
/// frame time already scaled as the owner wants it.
/// </summary>
public delegate void StateMachine(float deltaTime);
