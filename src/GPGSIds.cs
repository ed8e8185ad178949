/*
 * Holds the string identifiers of the game's achievements and leaderboards as constants, so
 * calling code names a field instead of repeating the literal; each value is the field name in
 * upper case with an _ID suffix.
 */
using UnityEngine;

/// <summary>
/// Because the members are const, their values are copied into each call site at compile time, so
/// code that uses them must be rebuilt after a value changes.
/// </summary>
public static class GPGSIds {
    /// <summary>
    /// Entries are in no set order; the tiers I, II and III of one family, such as tactician, are
    /// spread through the list, so search by name rather than by position.
    /// </summary>
    public const string achievement_tactician_ii = "ACHIEVEMENT_TACTICIAN_II_ID";
    public const string achievement_persistent_i = "ACHIEVEMENT_PERSISTENT_I_ID";
    public const string achievement_collector_i = "ACHIEVEMENT_COLLECTOR_I_ID";
    /// <summary>
    /// One of only two leaderboard identifiers; the other is leaderboard_kings_of_the_endless_mode,
    /// and every other member is an achievement.
    /// </summary>
    public const string leaderboard_best_star_collectors = "LEADERBOARD_BEST_STAR_COLLECTORS_ID";
    public const string achievement_profitable_ii = "ACHIEVEMENT_PROFITABLE_II_ID";
    public const string achievement_rich_man_i = "ACHIEVEMENT_RICH_MAN_I_ID";
    public const string achievement_tactician_iii = "ACHIEVEMENT_TACTICIAN_III_ID";
    public const string achievement_multiplier_ii = "ACHIEVEMENT_MULTIPLIER_II_ID";
    public const string achievement_highspeed_ii = "ACHIEVEMENT_HIGHSPEED_II_ID";
    public const string achievement_profitable_iii = "ACHIEVEMENT_PROFITABLE_III_ID";
    public const string achievement_multiplier_i = "ACHIEVEMENT_MULTIPLIER_I_ID";
    public const string achievement_tactician_i = "ACHIEVEMENT_TACTICIAN_I_ID";
    public const string achievement_collector_ii = "ACHIEVEMENT_COLLECTOR_II_ID";
    public const string achievement_daredevil_ii = "ACHIEVEMENT_DAREDEVIL_II_ID";
    public const string achievement_traveler_i = "ACHIEVEMENT_TRAVELER_I_ID";
    public const string achievement_rich_man_ii = "ACHIEVEMENT_RICH_MAN_II_ID";
    public const string achievement_daredevil_iii = "ACHIEVEMENT_DAREDEVIL_III_ID";
    public const string achievement_rich_man_iii = "ACHIEVEMENT_RICH_MAN_III_ID";
    public const string achievement_picker_iii = "ACHIEVEMENT_PICKER_III_ID";
    public const string achievement_stargazer_i = "ACHIEVEMENT_STARGAZER_I_ID";
    public const string achievement_daredevil_i = "ACHIEVEMENT_DAREDEVIL_I_ID";
    public const string leaderboard_kings_of_the_endless_mode = "LEADERBOARD_KINGS_OF_THE_ENDLESS_MODE_ID";
    public const string achievement_multiplier_iii = "ACHIEVEMENT_MULTIPLIER_III_ID";
    public const string achievement_stargazer_iii = "ACHIEVEMENT_STARGAZER_III_ID";
    public const string achievement_highspeed_i = "ACHIEVEMENT_HIGHSPEED_I_ID";
    public const string achievement_profitable_i = "ACHIEVEMENT_PROFITABLE_I_ID";
    public const string achievement_picker_i = "ACHIEVEMENT_PICKER_I_ID";
    public const string achievement_improved_i = "ACHIEVEMENT_IMPROVED_I_ID";
    public const string achievement_improved_iii = "ACHIEVEMENT_IMPROVED_III_ID";
    public const string achievement_stargazer_ii = "ACHIEVEMENT_STARGAZER_II_ID";
    public const string achievement_collector_iii = "ACHIEVEMENT_COLLECTOR_III_ID";
    public const string achievement_traveler_iii = "ACHIEVEMENT_TRAVELER_III_ID";
    public const string achievement_picker_ii = "ACHIEVEMENT_PICKER_II_ID";
    public const string achievement_persistent_ii = "ACHIEVEMENT_PERSISTENT_II_ID";
    /// <summary>
    /// The only achievement without a tier suffix.
    /// </summary>
    public const string achievement_beginner = "ACHIEVEMENT_BEGINNER_ID";
    public const string achievement_persistent_iii = "ACHIEVEMENT_PERSISTENT_III_ID";
    public const string achievement_improved_ii = "ACHIEVEMENT_IMPROVED_II_ID";
    public const string achievement_highspeed_iii = "ACHIEVEMENT_HIGHSPEED_III_ID";
    public const string achievement_traveler_ii = "ACHIEVEMENT_TRAVELER_II_ID";
}
