/*
 * Drives single workers through their jobs on small hand-built levels: walking and waiting,
 * clearing blocks, patching holes, joining a mine, opening a box, pausing, ending the level, and
 * route finding with CommonActs.makeWay. Each test calls Level.Build, links waypoints with
 * Level.Point, sends a worker from the base and steps frames until the worker's status changes or
 * the worker is destroyed on coming home. Manager settings such as workerSpeed, distOfTouch and
 * holeCleanTime are set before the worker starts so that the timings checked match them.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WorkerTests
{
    private static bool Near(Worker worker, Waypoint2 wp, float dist)
    {
        return Vector3.Distance(worker.transform.position, wp.transform.position) <= dist;
    }

    public static bool Playing(Worker worker, params string[] anims)
    {
        // True if any one of the named animations on the land model is enabled, because the worker
        // may pick one of several variants.
        return anims.Any(anim => worker.landWorker.animation[anim].enabled);
    }

    private static bool SmoothTurning(Worker worker)
    {
        // Reads the private useSmoothTurning field by reflection; if the field is renamed,
        // GetField returns null and this throws NullReferenceException.
        return (bool)typeof(Worker).GetField("useSmoothTurning", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(worker);
    }

    private static Waypoint2 Block(Waypoint2 road, float x, float z)
    {
        Waypoint2 block = Level.Point("Block", x, z, road);
        block.isBlock = true;
        return block;
    }

    [Fact]
    public void WalksAPlainWayWaitsAndComesHome()
    {
        Level.Build();
        // An L-shaped way: along x to the corner, then 3 units along z.
        Waypoint2 end = Level.Point("End", 4, 3, Level.Point("Corner", 4, 0, Level.baseWP));
        Worker worker = Level.SendWorker(end);
        Frames.Run(0.5f);
        Assert.True(worker.seaWorker.animation["run"].enabled);
        // While running, the sea model is on layer 0 and the land model on layer 8; on arrival the
        // two swap.
        Assert.Equal(new[] { 0, 8 }, new[] { worker.seaWorker.layer, worker.landWorker.layer });

        Assert.True(Frames.Until(() => worker.status == Worker.WorkerStatus.Waiting));
        Assert.True(Near(worker, end, Level.manager.distOfTouch) && SmoothTurning(worker));
        Assert.True(Playing(worker, "wait"));
        Assert.Equal(new[] { 8, 0 }, new[] { worker.seaWorker.layer, worker.landWorker.layer });
        // Just short of workerWaitTime, the worker is still waiting and has not set off home.
        Frames.Run(Level.manager.workerWaitTime - 0.1f);
        Assert.Equal(Worker.WorkerStatus.Waiting, worker.status);

        Assert.True(Frames.Until(() => !worker));
        Assert.Empty(Level.baseWP.GetComponent<Baza>().workersOutside);
    }

    [Fact]
    public void ClearsABlockThenGoesHome()
    {
        Level.Build();
        Waypoint2 block = Block(Level.Point("Road", 3, 0, Level.baseWP), 6, 0);
        Worker worker = Level.SendWorker(block);
        Assert.True(Frames.Until(() => worker.status == Worker.WorkerStatus.Raschistka));
        Assert.True(block.isBeingCleaned && Near(worker, block, Level.manager.distToZaval));
        float start = Frames.Clock;
        Frames.Run(1.5f);
        Assert.True(Playing(worker, "hit1", "hit2", "hit3"));

        Assert.True(Frames.Until(() => worker.status == Worker.WorkerStatus.Waiting));
        // Clearing lasts raschistkaTime, with one 0.1 s frame of tolerance.
        Assert.InRange(Frames.Clock - start, worker.raschistkaTime, worker.raschistkaTime + 0.1f);
        Assert.False(block.isBlock || block.isBeingCleaned);
        Assert.True(Frames.Until(() => !worker));
    }

    [Fact]
    public void PatchesAHoleInTheLevelsTime()
    {
        Level.Build();
        // Setting holeCleanTime to 3 is what makes the 3–3.1 s range below hold.
        Level.manager.holeCleanTime = 3f;
        Waypoint2 hole = Level.Point("Hole", 5, 0, Level.baseWP);
        hole.isDirt = true;
        Worker worker = Level.SendWorker(hole);
        Assert.True(Frames.Until(() => worker.status == Worker.WorkerStatus.DirtrCleaning));
        float start = Frames.Clock;
        Frames.Run(0.5f);
        Assert.True(Playing(worker, "bend"));
        Frames.Run(1f);
        // The patch starts bent over; 1.5 s in, the patchHole animation has taken over.
        Assert.True(Playing(worker, "patchHole"));

        Assert.True(Frames.Until(() => worker.status == Worker.WorkerStatus.Waiting));
        Assert.InRange(Frames.Clock - start, 3f, 3.1f);
        Assert.False(hole.isDirt);
    }

    [Fact]
    public void OnAMazeWalksOnFromTheClearedBlockToTheMonster()
    {
        Level.Build(isMaze: true);
        Waypoint2 block = Block(Level.Point("Road", 3, 0, Level.baseWP), 6, 0);
        Waypoint2 monster = Level.Point("Monster", 9, 3, Level.Point("Beyond", 9, 0, block));
        monster.isMonster = true;
        Worker worker = Level.SendWorker(block);

        // In a maze, the worker walks on past the cleared block to the monster and is still there,
        // not destroyed, 3 s later.
        Assert.True(Frames.Until(() => Near(worker, monster, Level.manager.distOfTouch)));
        Frames.Run(3f);
        Assert.True(worker && Near(worker, monster, Level.manager.distOfTouch));
    }

    [Fact]
    public void JoinsAMine()
    {
        Level.Build();
        Waypoint2 mine = Level.Point("Mine", 4, 0, Level.baseWP);
        mine.isMine = true;
        Mine component = mine.gameObject.AddComponent<Mine>();
        Worker worker = Level.SendWorker(mine);
        Assert.True(Frames.Until(() => !worker));
        // The worker leaves the scene and the Mine's count rises to exactly one.
        Assert.Equal(1, component.workersCount);
        Assert.Empty(Level.baseWP.GetComponent<Baza>().workersOutside);
    }

    [Fact]
    public void OpensABoxStandingStill()
    {
        Level.Build();
        Worker worker = Level.SendWorker(Level.Point("End", 4, 0, Level.baseWP));
        // Forcing the status skips the walk: the worker plays the mask and build animations
        // without leaving the base, at distance 0.
        worker.status = Worker.WorkerStatus.OpeningBox;
        Frames.Run(0.5f);
        Assert.True(Playing(worker, "wearMask"));
        Frames.Run(1f);
        Assert.True(Playing(worker, "build1", "build2", "build3"));
        Assert.Equal(0f, Vector3.Distance(worker.transform.position, Level.baseWP.transform.position));
    }

    [Fact]
    public void StopsAndFreezesWhenPausedAndGoesOnInPlay()
    {
        Level.Build();
        Worker worker = Level.SendWorker(Level.Point("End", 8, 0, Level.baseWP));
        Frames.Run(1f);
        Level.manager.curMode = LevelManager.GameMode.paused;
        // The first 0.1 s lets the pause take effect; after that both position and run animation
        // time must stay fixed.
        Frames.Run(0.1f);
        Vector3 position = worker.transform.position;
        float animTime = worker.seaWorker.animation["run"].time;
        Frames.Run(1f);
        Assert.Equal(position, worker.transform.position);
        Assert.Equal(animTime, worker.seaWorker.animation["run"].time);

        Level.manager.curMode = LevelManager.GameMode.playing;
        Frames.Run(0.5f);
        // Half a second after play resumes, the worker has moved on by more than 0.5 along x and
        // the animation has advanced.
        Assert.True(worker.transform.position.x > position.x + 0.5f);
        Assert.NotEqual(animTime, worker.seaWorker.animation["run"].time);
    }

    [Fact]
    public void GoesHomeWhenTheLevelIsCompletedWhileClearing()
    {
        Level.Build();
        // The long wait time rules out the worker going home because its wait ran out, so the
        // return comes from the level ending.
        Level.manager.workerWaitTime = 100f;
        Waypoint2 block = Block(Level.Point("Road", 3, 0, Level.baseWP), 6, 0);
        Worker worker = Level.SendWorker(block);
        Assert.True(Frames.Until(() => worker.status == Worker.WorkerStatus.Raschistka));
        Level.manager.curMode = LevelManager.GameMode.levelCompleted;
        Frames.Run(0.1f);
        Assert.False(block.isBeingCleaned);
        Assert.Equal(Worker.WorkerStatus.GoBack, worker.status);
        Assert.True(Frames.Until(() => !worker));
        Assert.Empty(Level.baseWP.GetComponent<Baza>().workersOutside);
    }

    //the way left after the next waypoint is 1.2 times the straight distance, or 4.6 times
    [Theory]
    [InlineData(0.3f, "A")]
    [InlineData(4f, "Block")]
    public void StartsClearingInAStraightLineOnlyWhenTheWayAroundIsShort(float detour, string nextWPAtStart)
    {
        Level.Build();
        Waypoint2 a = Level.Point("A", 5, 0, Level.baseWP);
        // Block at (5.6, 0) hangs off D, D off C and C off A, so the way round rises by detour and
        // comes back down; detour is the only thing the two cases change.
        Waypoint2 block = Block(Level.Point("D", 5.6f, detour, Level.Point("C", 5, detour, a)), 5.6f, 0);
        Worker worker = Level.SendWorker(block);
        Assert.True(Frames.Until(() => worker.status == Worker.WorkerStatus.Raschistka));
        // This is the worker's next waypoint at the moment clearing starts: A for the short
        // detour, the block itself for the long one.
        Assert.Equal(nextWPAtStart, worker.nextWP.name);
    }

    [Fact]
    public void MakesTheShortestWayRoundBlocksAndNoneWhenAllIsBlocked()
    {
        Level.Build();
        Waypoint2 block = Block(Level.baseWP, 2, 0);
        Waypoint2 side = Level.Point("Side", 2, 3, Level.baseWP);
        Waypoint2 far = Level.Point("Far", 2, 6, Level.baseWP);
        Waypoint2 end = Level.Point("End", 4, 0, block, side, far);
        // Through the block is not a way, and Side is shorter than Far. Yet the block itself can
        // still be a destination.
        Assert.Equal(new[] { Level.baseWP, side, end }, CommonActs.makeWay(Level.baseWP, end));
        Assert.Equal(new[] { end, block }, CommonActs.makeWay(end, block));
        side.isDirt = true;
        far.isBlock = true;
        // A dirty point blocks the way like a block does, so no route is left and the result is
        // empty.
        Assert.Empty(CommonActs.makeWay(Level.baseWP, end));
    }

    [Fact]
    public void ATooFastWorkerTurnsSharplyAndStillReachesItsWaypoint()
    {
        Level.Build();
        // At speed 10 with a touch distance of 0.15, the worker must give up smooth turning and
        // still reach the end within 5 s.
        Level.manager.workerSpeed = 10f;
        Level.manager.distOfTouch = 0.15f;
        Waypoint2 end = Level.Point("End", 4, 0.5f, Level.Point("Corner", 4, 0, Level.baseWP));
        Worker worker = Level.SendWorker(end);
        Assert.True(Frames.Until(() => worker.status == Worker.WorkerStatus.Waiting, 5f));
        Assert.False(SmoothTurning(worker));
        Assert.True(Near(worker, end, Level.manager.distOfTouch));
    }
}
