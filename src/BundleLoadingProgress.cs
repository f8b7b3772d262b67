/// <summary>
/// Receives the share of the bundles downloaded so far, from 0 to 1.
/// </summary>
public delegate void BundleLoadingProgress(float loadedPart);
