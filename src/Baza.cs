/*
 * Keeps the objects of workers away from the base; WorkerIsBack removes one.
 */
using UnityEngine;
using System.Collections.Generic;

public class Baza : MonoBehaviour
{
    public GameObject wpContGO;
    public List<GameObject> workersOutside = new List<GameObject>();

    public void WorkerIsBack(Worker worker)
    {
        this.workersOutside.Remove(worker.gameObject);
    }
}
