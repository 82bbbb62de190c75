/// <summary>
/// 三方面板类型
/// </summary>
public enum PanelType
{
    PartP,
    BuyP,
    CallP,
    EvaluateP,
    TopToPayP,
    CDKeyP,
    SoundP,
}
