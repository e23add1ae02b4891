/// <summary>
/// Serializable ad settings: a float countdown plus an array of hint strings.
/// </summary>
[System.Serializable]
public struct AdConfig
{
    public float CountDown;
    public string[] Hints;
}
