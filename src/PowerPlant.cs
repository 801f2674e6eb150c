/// <summary>
/// A building whose repair runs entirely as AbstractStateSwitcher does it.
/// </summary>
public class PowerPlant : AbstractStateSwitcher
{
}
