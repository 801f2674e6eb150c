/*
 * A node of the walking graph. It holds flags for blockage, hole, base, mine and monster, a status
 * and its neighbor list. makeWay routes around isBlock and isDirt points except as the target, and
 * OnCleaningEnd clears both so the point becomes passable.
 */
using UnityEngine;
using System.Collections.Generic;

public class Waypoint2 : MonoBehaviour
{
    public enum WPStatuses
    {
        isNormal, isBrokenBuilding, isBuildArea, isConstructionPos, isBuildAreaPos
    }

    public bool isBlock;
    public bool isDirt;
    public bool isBaza;
    public bool isMine;
    public bool isMonster;
    public WPStatuses status = WPStatuses.isNormal;
    public List<Waypoint2> neighbors = new List<Waypoint2>();
    public bool isBeingCleaned;

    public void OnCleaningStart()
    {
        this.isBeingCleaned = true;
    }

    //the waypoint is passable from now on
    public void OnCleaningEnd()
    {
        this.isBeingCleaned = false;
        this.isBlock = false;
        this.isDirt = false;
    }
}
