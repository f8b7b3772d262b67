/// <summary>
/// Receives whether the bundle download process reached its end.
/// </summary>
public delegate void DownloadProcessResult(bool isSuccess);
