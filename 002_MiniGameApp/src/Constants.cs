/// <summary>
/// Holds compile-time settings: developer and analytics toggles, the starting need levels and
/// money, the level-up need target, and the decay rate for each need. Each offline decay rate is
/// derived from its online rate, so changing an online rate also changes the matching offline rate.
/// </summary>
public static class Constants
{
    //Developer Toggles
    public const bool DEBUG_SHOW_FPSCOUNTER = false;

    //Analytics
    public const bool ENABLE_ANALYTICS = true;
    public const bool LOG_SCENE_TIME = true;
    public const bool LOG_SCENE_COUNTS = true;
    public const bool LOG_ITEM_USAGE = true;
    public const bool LOG_ITEM_PURCHASE = true;
    public const bool LOG_PET_CHOICE_INDEX = true;
    public const bool LOG_MINIGAME_RESULTS = true;

    //Initial Game State Info
    public const float NEED_HUNGER_STARTING = 0.75f;
    public const float NEED_HYGIENE_STARTING = 0.75f;
    public const float NEED_FUN_STARTING = 0.75f;
    public const int STARTING_MONEY = 100;

    //Weekly Level Up Needs
    public const float LEVEL_UP_NEED_PERCENTAGE_TARGET = 0.75f;

    //Mood Depletion Rates
    public const float NEED_HUNGER_DECREASE_RATE = 0.0001010101f;
    public const float NEED_HYGIENE_DECREASE_RATE = 0.00006666667f;
    public const float NEED_FUN_DECREASE_RATE = 0.0001190476f;

    //Decay rates when app offline
    public const float NEED_HUNGER_OFFLINE_RATE = NEED_HUNGER_DECREASE_RATE / 3f;
    public const float NEED_HYGIENE_OFFLINE_RATE = NEED_HYGIENE_DECREASE_RATE / 3f;
    public const float NEED_FUN_OFFLINE_RATE = NEED_FUN_DECREASE_RATE / 3f;
}
