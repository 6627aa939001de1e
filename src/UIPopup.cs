/// <summary>
/// Indices into UIScript.popups; the popups list in the scene follows this order.
/// </summary>
public enum UIPopup
{
    LEVEL_COMPLETE = 0,
    SHOP = 1,
    Quit = 4,
    ExtraWordBook = 7,
    PAUSED = 8,
    RewardAdDone = 11,
    STARTER_KIT = 13,
    RATE = 14,
    LEVEL_UP_PANEL = 15,
    ButterflyHelp = 16,
    SHARE = 17,
    DAILY_COMPLETE = 18,
}
