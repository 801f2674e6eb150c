/*
 * Plays out repair scenarios for broken buildings frame by frame. Each test calls Level.Build,
 * places a building with its repair positions, sends workers from the base and steps the engine
 * with Frames until a worker's status or the building's Waypoint2 status changes. Along the way it
 * checks worker statuses, animations, a dust emitter hung under a worker, and the base's
 * workersOutside list. A worker that has come home reads as a destroyed object, so !worker is the
 * test for its return.
 */
using UnityEngine;
using Xunit;

public class BuildingTests
{
    /// <summary>
    /// The worker is routed to the Waypoint2 on the building's own GameObject, so the building must
    /// carry one.
    /// </summary>
    private static Worker SendTo(AbstractStateSwitcher building)
    {
        return Level.SendWorker(building.GetComponent<Waypoint2>());
    }

    [Fact]
    public void AWorkerRepairsABrokenHouseInDustAndGoesHome()
    {
        Level.Build();
        HouseStateSwitcher house = Level.Building<HouseStateSwitcher>("House", 4, 0, Level.baseWP, new Vector3(4, 0, 1));
        Worker worker = SendTo(house);
        GameObject dust = new GameObject("Dust");
        // The switcher needs a worker above it in the hierarchy; the last test shows it switches
        // itself off without one.
        dust.transform.parent = worker.landWorker.transform;
        ParticleEmitter emitter = dust.AddComponent<ParticleEmitter>();
        WorkerDustSwitcher switcher = dust.AddComponent<WorkerDustSwitcher>();
        Assert.True(Frames.Until(() => worker.status == Worker.WorkerStatus.GoingToRepairPosition));
        // No dust while the worker is only walking to its repair position.
        Assert.False(emitter.enabled);

        Assert.True(Frames.Until(() => worker.status == Worker.WorkerStatus.Repairing));
        // One extra tenth of a second lets the switcher's Update see the Repairing status.
        Frames.Run(0.1f);
        Assert.True(emitter.enabled && WorkerTests.Playing(worker, "wearMask"));
        // Once on, the emitter takes its emission range from the switcher's two fields.
        Assert.Equal(new[] { switcher.minEmission, switcher.maxEmission }, new[] { emitter.minEmission, emitter.maxEmission });
        Frames.Run(1f);
        Assert.True(WorkerTests.Playing(worker, "build1", "build2", "build3"));
        // One second into the repair, the building still counts as broken.
        Assert.Equal(Waypoint2.WPStatuses.isBrokenBuilding, house.GetComponent<Waypoint2>().status);

        Assert.True(Frames.Until(() => worker.status == Worker.WorkerStatus.GoBack));
        Assert.Equal(Waypoint2.WPStatuses.isNormal, house.GetComponent<Waypoint2>().status);
        Frames.Run(0.1f);
        Assert.False(emitter.enabled);
        Assert.True(Frames.Until(() => !worker));
        Assert.Empty(Level.baseWP.GetComponent<Baza>().workersOutside);
    }

    [Fact]
    public void ABuildingWaitsForItsTeamAndTurnsAwayAWorkerWithNoFreePosition()
    {
        Level.Build();
        // Two repair positions mean two workers are needed. The long buildTime keeps the repair
        // running while the third worker arrives.
        BrokenBridge bridge = Level.Building<BrokenBridge>("Bridge", 4, 0, Level.baseWP, new Vector3(3.5f, 0, 1), new Vector3(4.5f, 0, 1));
        bridge.buildTime = 10f;
        Worker first = SendTo(bridge);
        // The two-second head start makes the first worker arrive alone.
        Frames.Run(2f);
        Worker second = SendTo(bridge);
        Assert.True(Frames.Until(() => first.status == Worker.WorkerStatus.WaitingForRepairProcess));
        Frames.Run(1f);
        // One worker alone does not start the repair; it keeps waiting for the second.
        Assert.Equal(Worker.WorkerStatus.WaitingForRepairProcess, first.status);

        Assert.True(Frames.Until(() => second.status == Worker.WorkerStatus.Repairing));
        Assert.Equal(Worker.WorkerStatus.Repairing, first.status);
        Worker third = SendTo(bridge);
        // Both positions are taken, so the third worker only waits and the repair carries on.
        Assert.True(Frames.Until(() => third.status == Worker.WorkerStatus.Waiting));
        Assert.Equal(Worker.WorkerStatus.Repairing, first.status);
    }

    [Fact]
    public void AUniversityIsRepairedThroughItsOwnEntry()
    {
        Level.Build();
        University university = Level.Building<University>("University", 4, 0, Level.baseWP, new Vector3(4, 0, 1));
        Worker worker = SendTo(university);
        Assert.True(Frames.Until(() => !worker));
        Assert.Equal(Waypoint2.WPStatuses.isNormal, university.GetComponent<Waypoint2>().status);
    }

    [Fact]
    public void WhenTheLevelIsCompletedTheConstructionStopsAndTheWorkersGoHome()
    {
        Level.Build();
        PowerPlant plant = Level.Building<PowerPlant>("Plant", 4, 0, Level.baseWP, new Vector3(4, 0, 1));
        plant.buildTime = 5f;
        Worker worker = SendTo(plant);
        Assert.True(Frames.Until(() => worker.status == Worker.WorkerStatus.Repairing));
        Level.manager.curMode = LevelManager.GameMode.levelCompleted;
        Assert.True(Frames.Until(() => !worker));
        // A full buildTime after the level ends still leaves the plant broken, so construction
        // does not go on without the worker.
        Frames.Run(plant.buildTime);
        Assert.Equal(Waypoint2.WPStatuses.isBrokenBuilding, plant.GetComponent<Waypoint2>().status);
        Assert.Empty(Level.baseWP.GetComponent<Baza>().workersOutside);
    }

    [Fact]
    public void ADustSwitcherWithNoWorkerAboveSwitchesItselfOff()
    {
        Level.Build();
        GameObject dust = new GameObject("Dust");
        dust.AddComponent<ParticleEmitter>();
        WorkerDustSwitcher switcher = dust.AddComponent<WorkerDustSwitcher>();
        Frames.Run(0.1f);
        // With no worker above it, the switcher disables itself within its first frames.
        Assert.False(switcher.enabled);
    }
}
