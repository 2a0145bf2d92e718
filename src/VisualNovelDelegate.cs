/// <summary>
/// Visual novel event listener (e.g. the novel was destroyed, an ending option was chosen); several
/// may be chained with +=.
/// </summary>
public delegate void VisualNovelDelegate();
