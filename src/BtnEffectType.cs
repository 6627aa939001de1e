/// <summary>
/// Names the two scale effects a button press can use.
/// </summary>
public enum BtnEffectType
{
    SCALE_DOWN,
    SCALE_UP,
}
