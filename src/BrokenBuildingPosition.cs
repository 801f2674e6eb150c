/*
 * Marks a construction position with the object of its building.
 */
using UnityEngine;

public class BrokenBuildingPosition : MonoBehaviour
{
    public GameObject brBuilding;
}
