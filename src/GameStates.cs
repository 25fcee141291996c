/// <summary>
/// States GameStateManager holds. AdManager sets AdPending while an ad is on its way and AdPlayed
/// once the ad service reports back.
/// </summary>
public enum GameStates
{
    Menu,
    AdPending,
    AdPlayed
}
