/// <summary>
/// Called by a pool with each instance it creates.
/// </summary>
public delegate void PooledObjectDelegate(RGPooledObject instance);
