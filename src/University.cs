/// <summary>
/// A building switcher with a second name for the arrival-at-position call.
/// </summary>
public class University : AbstractStateSwitcher
{
    public void OnWorkerArrivedOnBuildingPos(Worker worker)
    {
        this.OnWorkerArrivedToBuildingPosition(worker);
    }
}
