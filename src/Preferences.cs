using UnityEngine;

/// <summary>
/// Saved progress, each value under its own PlayerPrefs key. Level is the highest unlocked level and
/// starts at 1, so the first level is open; the others start at 0.
/// </summary>
public class Preferences
{
    public static readonly Preferences Instance = new Preferences();

    public int Coins
    {
        get { return PlayerPrefs.GetInt("Coins"); }
        set { PlayerPrefs.SetInt("Coins", value); }
    }

    public int Level
    {
        get { return PlayerPrefs.GetInt("Level", 1); }
        set { PlayerPrefs.SetInt("Level", value); }
    }

    public int RemoveAds
    {
        get { return PlayerPrefs.GetInt("RemoveAds"); }
        set { PlayerPrefs.SetInt("RemoveAds", value); }
    }

    public int Score
    {
        get { return PlayerPrefs.GetInt("Score"); }
        set { PlayerPrefs.SetInt("Score", value); }
    }
}
