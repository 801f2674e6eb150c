/*
 * Counts the workers sent into the mine, one per AddWorker.
 */
using UnityEngine;

public class Mine : MonoBehaviour
{
    public int workersCount;

    public void AddWorker()
    {
        this.workersCount++;
    }
}
