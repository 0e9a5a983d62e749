/// <summary>
/// Scene names; Map and GameMode equal the literals compared with loadedLevelName.
/// </summary>
public class Scenes
{
    public const string LOADER        = "Loader";
    public const string INITIAL_LOAD  = "InitialLoad";
    public const string SCENE_MAP     = "Map";
    public const string SCENE_GAME    = "GameMode";
}
