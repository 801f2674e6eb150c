/*
 * Runs a building's repair crew. When a worker arrives, it gets the first free construction
 * position or is told to wait. Each worker that reaches its position is counted, and when the
 * count equals the number of positions the whole team is set Repairing and the timer starts.
 * Update runs the timer. When it reaches buildTime, the waypoint turns normal, the positions are
 * freed and every team member goes back.
 */
using UnityEngine;
using System.Collections.Generic;

//a building's part of the repair: it sends the workers to its construction positions,
//sets them repairing when the team is complete and sends them back when it is done
public abstract class AbstractStateSwitcher : MonoBehaviour
{
    public float buildTime;
    private float buildTimer;
    private bool isConstructing;
    private List<Waypoint2> takenPositions = new List<Waypoint2>();
    private List<Worker> workersOnPositions = new List<Worker>();

    /// <summary>
    /// Positions come in neighbor order, so the first free one is the earliest linked;
    /// Level.Building links them after the road.
    /// </summary>
    private List<Waypoint2> GetPositions()
    {
        return this.GetComponent<Waypoint2>().neighbors.FindAll(wp => wp.GetComponent<BrokenBuildingPosition>()?.brBuilding == this.gameObject);
    }

    public void OnWorkerArrived(Worker worker)
    {
        // Positions are freed only by StopProcessImmediately, so once all are taken each further
        // worker waits.
        Waypoint2 pos = this.GetPositions().Find(wp => !this.takenPositions.Contains(wp));
        if (pos == null)
        {
            worker.Wait();
            return;
        }
        this.takenPositions.Add(pos);
        worker.target = pos;
        worker.nextWP = pos;
        worker.SetStatus(Worker.WorkerStatus.GoingToRepairPosition);
    }

    public void OnWorkerArrivedToBuildingPosition(Worker worker)
    {
        this.workersOnPositions.Add(worker);
        // With the House's one position, the first worker to arrive starts the build.
        if (this.workersOnPositions.Count == this.GetPositions().Count)
        {
            this.isConstructing = true;
            this.buildTimer = 0;
            foreach (Worker aWorker in this.workersOnPositions)
            {
                aWorker.SetStatus(Worker.WorkerStatus.Repairing);
            }
        }
    }

    void Update()
    {
        if (!this.isConstructing)
        {
            return;
        }
        this.buildTimer += Time.deltaTime;
        // A build time of 2 seconds in frames of 0.02 seconds ends after about 100 frames.
        if (this.buildTimer >= this.buildTime)
        {
            this.isConstructing = false;
            this.GetComponent<Waypoint2>().status = Waypoint2.WPStatuses.isNormal;
            // The list is kept before StopProcessImmediately replaces the field with a new list;
            // since that call does not clear it, the loop still reaches the team.
            List<Worker> workers = this.workersOnPositions;
            this.StopProcessImmediately();
            foreach (Worker worker in workers)
            {
                worker.GoBack();
            }
        }
    }

    /// <summary>
    /// Halts the timer but keeps the team and taken positions; only another completed team sets it
    /// going again.
    /// </summary>
    public void StopConstruct()
    {
        this.isConstructing = false;
    }

    public void StopProcessImmediately()
    {
        this.takenPositions.Clear();
        this.workersOnPositions = new List<Worker>();
    }
}
