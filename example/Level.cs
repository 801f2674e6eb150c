/*
 * Builds a level in code: Build clears the engine, then creates the manager with fixed worker
 * tuning, the audio system, the waypoint container and the base waypoint at the origin. Its
 * results sit in the static fields container and baseWP, which Point, Building and SendWorker
 * read, so Build must run before any of them. Point makes graph nodes with two-way links. Building
 * hangs construction positions off a building node. SendWorker puts a worker at the base with a
 * path found by makeWay and records it as outside.
 */
using UnityEngine;

//lays out a level in code, as a scene would: the manager, the audio system, the waypoints, the workers
public static class Level
{
    /// <summary>
    /// Step that Program passes to each Engine.Frame; its 60 second loop therefore runs about 3000
    /// frames.
    /// </summary>
    public const float FrameTime = 0.02f;
    public static LevelManager manager;
    public static WPContainer container;
    public static Waypoint2 baseWP;

    public static void Build(bool isMaze = false)
    {
        Engine.Clear();
        manager = new GameObject("LevelManager").AddComponent<LevelManager>();
        manager.workerSpeed = 2f;
        manager.workerRunAnimSpeed = 1f;
        manager.workerBuildAnimSpeed = 1.5f;
        manager.workerHitAnimSpeed = 1.5f;
        manager.distOfTouch = 0.2f;
        manager.distToZaval = 1f;
        manager.workerWaitTime = 1f;
        manager.holeCleanTime = 2f;
        new GameObject("Audio").AddComponent<BaseAudioSystem>();
        container = new GameObject("Waypoints").AddComponent<WPContainer>();
        container.isMaze = isMaze;
        // The base gets no neighbors here; later points link to it by naming it as a neighbor.
        baseWP = Point("Base", 0, 0);
        baseWP.isBaza = true;
        baseWP.gameObject.AddComponent<Baza>().wpContGO = container.gameObject;
        manager.BazaGO = baseWP.gameObject;
    }

    /// <summary>
    /// Each neighbor is linked both ways, so a link is given once, from the later point; naming the
    /// same neighbor twice adds it twice on both sides.
    /// </summary>
    public static Waypoint2 Point(string name, float x, float z, params Waypoint2[] neighbors)
    {
        Waypoint2 wp = new GameObject(name).AddComponent<Waypoint2>();
        wp.transform.position = new Vector3(x, 0, z);
        wp.transform.parent = container.transform;
        container.AllWaypoints.Add(wp);
        foreach (Waypoint2 neighbor in neighbors)
        {
            wp.neighbors.Add(neighbor);
            neighbor.neighbors.Add(wp);
        }
        return wp;
    }

    //a broken building by the road, with a construction position at each point given
    public static T Building<T>(string name, float x, float z, Waypoint2 road, params Vector3[] positions) where T : AbstractStateSwitcher
    {
        // The building node is linked to the road, marked broken and given the switcher with a
        // build time of 2 seconds.
        Waypoint2 wp = Point(name, x, z, road);
        wp.status = Waypoint2.WPStatuses.isBrokenBuilding;
        T building = wp.gameObject.AddComponent<T>();
        building.buildTime = 2f;
        foreach (Vector3 position in positions)
        {
            // Each position takes only x and z, with y set to 0, and is linked only to the
            // building node; for example the House at (0,6) with (1,0,7) gets one position, so a
            // single worker completes its team.
            Waypoint2 pos = Point(name + " position", position.x, position.z, wp);
            // Moves the transform from the container to the building; the waypoint stays in
            // AllWaypoints.
            pos.transform.parent = wp.transform;
            pos.status = Waypoint2.WPStatuses.isConstructionPos;
            // The back reference is what AbstractStateSwitcher.GetPositions matches to find this
            // building's positions.
            pos.gameObject.AddComponent<BrokenBuildingPosition>().brBuilding = wp.gameObject;
        }
        return building;
    }

    //a worker at the base with a land and a sea model, sounds and a way to the target
    public static Worker SendWorker(Waypoint2 target)
    {
        // The worker starts at the base position and is named after its target, which makes the
        // printed log readable.
        GameObject go = new GameObject("Worker to " + target.name);
        go.transform.position = baseWP.transform.position;
        Worker worker = go.AddComponent<Worker>();
        worker.landWorker = Model("Land model", go);
        worker.seaWorker = Model("Sea model", go);
        // Each set holds one clip, so PlaySound's random pick always gives it; the name carries
        // the worker's name, so a logged sound shows whose it is.
        worker.WorkerRepairSounds.ZavalRepair = new[] { Sound("ZavalRepair of " + go.name) };
        worker.WorkerRepairSounds.HoleRepair = new[] { Sound("HoleRepair of " + go.name) };
        worker.WorkerRepairSounds.HouseRepair = new[] { Sound("HouseRepair of " + go.name) };
        worker.raschistkaTime = 2f;
        // The target may itself be a blockage or hole, so Base → Road → Blockage is found; an
        // unreachable target gives an empty way.
        worker.way = CommonActs.makeWay(baseWP, target);
        worker.baseWP = baseWP;
        // Baza.WorkerIsBack removes the worker from this list again.
        baseWP.GetComponent<Baza>().workersOutside.Add(go);
        return worker;
    }

    /// <summary>
    /// Adds the eleven clip names listed, each on its own new clip, so a lookup by any of these
    /// names finds a state.
    /// </summary>
    private static GameObject Model(string name, GameObject worker)
    {
        GameObject model = new GameObject(name);
        model.transform.parent = worker.transform;
        Animation animation = model.AddComponent<Animation>();
        foreach (string clip in new[] { "run", "wait", "wearMask", "hit1", "hit2", "hit3", "build1", "build2", "build3", "bend", "patchHole" })
        {
            animation.AddClip(new AnimationClip(), clip);
        }
        return model;
    }

    private static BaseAudioSystem.SoundSamples Sound(string name)
    {
        // One clip at the default volume of 1.
        return new BaseAudioSystem.SoundSamples { clips = new[] { new AudioClip { name = name } } };
    }
}
