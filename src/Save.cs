/// <summary>
/// 存储相关的键值
/// </summary>
public class Save
{
    /// <summary>
    /// PlayerPrefs key and value marking the paid unlock. Changing either makes earlier unlocks
    /// read as locked.
    /// </summary>
    public const string PaySaveTag = "IsPay";
    public const string PayValue_Already = "Already";
}
