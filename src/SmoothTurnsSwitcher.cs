/*
 * Counts how often the character gets nearer to its current waypoint and then farther again. Once
 * the count reaches the maximum, smoothTurnsAreOn returns false for good, since nothing resets it.
 * The method must be called every frame to see each approach.
 */
using UnityEngine;

//switches smooth turns off when the character keeps passing its waypoint without touching it
public class SmoothTurnsSwitcher
{
    public Waypoint2 currentWP;
    public Transform charTransform;
    public int smoothTurnsErrorsMaxCount;

    private Waypoint2 lastWP;
    private float lastDist;
    private bool gettingNearer;
    private int errorsCount;

    public bool smoothTurnsAreOn()
    {
        float dist = Vector3.Distance(this.charTransform.position, this.currentWP.transform.position);
        // A new waypoint resets the approach; the first call also lands here, since lastWP starts
        // null.
        if (this.currentWP != this.lastWP)
        {
            this.lastWP = this.currentWP;
            this.gettingNearer = false;
        }
        else if (dist < this.lastDist)
        {
            this.gettingNearer = true;
        }
        else if (dist > this.lastDist && this.gettingNearer)
        {
            // Distances 3, 2, 1.5, 1.7 count one pass.
            this.errorsCount++;
            this.gettingNearer = false;
        }
        this.lastDist = dist;
        // A maximum of 0 gives false from the first call.
        return this.errorsCount < this.smoothTurnsErrorsMaxCount;
    }
}
