/*
 * Lists the waypoints that Level.Point registers, and carries the maze flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class WPContainer : MonoBehaviour
{
    public bool isMaze;
    public List<Waypoint2> AllWaypoints = new List<Waypoint2>();
}
