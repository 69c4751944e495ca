namespace Framework
{
    /// <summary>
    /// Event ids for EventSystem, passed as GetHashCode(), the enum's value.
    /// </summary>
    public enum EventDefine
    {
        GAME_START,
        GAME_LEVELUP,
        GAME_PAUSE,
        GAME_CONTINUE,
        GAME_OVER,
        GAME_SUCCESS,
        REFRESH_ROAD
    }
}
