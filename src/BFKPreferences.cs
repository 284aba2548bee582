/// <summary>
/// Player settings; each name is its PlayerPrefs key.
/// </summary>
public enum BFKPreferences { PREF_SOUND_ON }
