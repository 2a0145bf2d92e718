/// <summary>
/// Called on a pooled object when it is spawned from or returned to its pool.
/// </summary>
public delegate void PoolDelegate();
