/// <summary>
/// The name filter for profiles and pets.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Words refused anywhere inside a name. Kept to words that do not sit inside ordinary names
    /// (so "cockatoo" or "pussycat" pass).
    /// </summary>
    private static readonly string[] PROFANITIES =
    {
        "fuck", "shit", "cunt", "asshole", "bastard", "whore", "slut", "wanker",
        "bollocks", "motherf", "twat", "dickhead", "nigger", "nigga", "faggot", "retard"
    };

    /// <summary>
    /// Words that are rude about people but plain words for some animals (a female dog), refused
    /// only when includeAnimalWords is true.
    /// </summary>
    private static readonly string[] ANIMAL_PROFANITIES = { "bitch" };

    /// <summary>
    /// True when the text holds any listed word, in any letter case.
    /// </summary>
    public static bool ContainsProfanity(this string text, bool includeAnimalWords = true)
    {
        string lower = text.ToLowerInvariant();
        for (int i = 0; i < PROFANITIES.Length; i++)
        {
            if (lower.Contains(PROFANITIES[i]))
            {
                return true;
            }
        }

        if (includeAnimalWords)
        {
            for (int i = 0; i < ANIMAL_PROFANITIES.Length; i++)
            {
                if (lower.Contains(ANIMAL_PROFANITIES[i]))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
