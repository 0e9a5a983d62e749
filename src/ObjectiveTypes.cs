/// <summary>
/// Holds two negative objective codes: NONE is -1 and SCORE is -2.
/// </summary>
public class ObjectiveTypes
{
    public const int NONE               = -1;
    public const int SCORE              = -2;
}
