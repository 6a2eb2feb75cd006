/// <summary>
/// Parameterless callback delegate with no return value, named for a page-loaded event.
/// </summary>
public delegate void OnPageLoadedDelegate();
