/*
 * Holds the game mode, the base object and the worker tuning values that Level.Build fills in.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public enum GameMode
    {
        playing, paused, levelCompleted
    }

    public GameMode curMode = GameMode.playing;
    public GameObject BazaGO;

    public float workerSpeed;
    public float workerRunAnimSpeed;
    public float workerBuildAnimSpeed;
    public float workerHitAnimSpeed;
    public float distOfTouch;
    public float distToZaval;
    public float workerWaitTime;
    public float holeCleanTime;
}
