/// <summary>
/// One file of the exclude-from-build settings: where it belongs and where it currently is; it
/// counts as excluded while the two paths differ.
/// </summary>
[System.Serializable]
public class ExcludedFile
{
	public string originalSrc;
	public string currentSrc;
}
