/// <summary>
/// Boss event listener (wave change, death, arrival on screen); several may be chained with +=.
/// </summary>
public delegate void BossDelegate();
