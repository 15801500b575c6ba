/// <summary>
/// Scenes pushed through SScenesManager. Each scene is registered under its member name, e.g.
/// SN_INTRO (the menu) is the scene "SN_INTRO".
/// </summary>
public enum SceneNames
{
    SN_INTRO,
    SN_LOADING,
    SN_PLAYSCREEN,
    SN_SCORE,
    SN_WORKSHOP,
    SN_MARKET,
    SN_CHEST,
    SN_CREDITS
}
