/// <summary>
/// What a finished level raises: beauty (makeup) or style (graffiti).
/// </summary>
public enum LevelupType
{
    eBeauty,
    eStyle
}
