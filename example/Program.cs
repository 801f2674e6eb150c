/*
 * Runs a small level without a scene: it builds a road with a blockage, a hole, a mine and a
 * broken house, and sends one worker to each. It steps the engine in frames of Level.FrameTime.
 * The loop stops at 60 seconds or once no worker tests true. Each frame it prints only changes: a
 * worker's status, whether each audio source plays and whether the dust emitter is enabled. A
 * summary follows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//a small level: four workers go from the base to a blockage, a hole, a mine and a broken house
Level.Build();
// Every route starts Base → Road, 4 units; from the road the blockage lies 4 east, the hole 4
// north, the mine 4 south, and the house sits off the road at (0,6).
Waypoint2 road = Level.Point("Road", 4, 0, Level.baseWP);
Waypoint2 block = Level.Point("Blockage", 8, 0, road);
block.isBlock = true;
Waypoint2 hole = Level.Point("Hole", 4, 4, road);
hole.isDirt = true;
Waypoint2 mine = Level.Point("Mine", 4, -4, road);
mine.isMine = true;
Mine mineComponent = mine.gameObject.AddComponent<Mine>();
HouseStateSwitcher house = Level.Building<HouseStateSwitcher>("House", 0, 6, road, new Vector3(1, 0, 7));
// The fourth worker targets the house's building node, not its position; the switcher directs it
// on from there.
List<Worker> workers = new List<Worker> { Level.SendWorker(block), Level.SendWorker(hole), Level.SendWorker(mine), Level.SendWorker(house.GetComponent<Waypoint2>()) };
GameObject dust = new GameObject("Dust");
// The dust follows the house worker, the one at index 3.
dust.transform.parent = workers[3].transform;
ParticleEmitter emitter = dust.AddComponent<ParticleEmitter>();
dust.AddComponent<WorkerDustSwitcher>();

// Last printed value per worker and per source; a missing entry gives null or false, so every
// worker prints on the first frame, and a source prints only once it starts.
Dictionary<Worker, string> told = new Dictionary<Worker, string>();
Dictionary<AudioSource, bool> heard = new Dictionary<AudioSource, bool>();
// Starts true, so a dust line appears only when the enabled flag first differs from true.
bool dusty = true;
for (float time = 0; time < 60 && workers.Exists(w => w); time += Level.FrameTime)
{
    Engine.Frame(Level.FrameTime);
    foreach (Worker worker in workers)
    {
        // A destroyed worker tests false and reads as gone, which prints once.
        string now = worker ? worker.status.ToString() : "gone from the level";
        if (told.GetValueOrDefault(worker) != now)
        {
            Console.WriteLine($"{time,6:0.00}s  {worker.name}: {now}");
            told[worker] = now;
        }
    }
    // PlaySound adds one source per sound set on the audio object, so this picks up each sound
    // from its first play.
    foreach (AudioSource source in BaseAudioSystem.Instance.gameObject.GetComponents<AudioSource>())
    {
        if (heard.GetValueOrDefault(source) != source.isPlaying)
        {
            Console.WriteLine($"{time,6:0.00}s  sound {source.clip.name}: {(source.isPlaying ? "plays" : "stopped")}");
            heard[source] = source.isPlaying;
        }
    }
    if (emitter.enabled != dusty)
    {
        dusty = emitter.enabled;
        Console.WriteLine($"{time,6:0.00}s  dust: {(dusty ? "on" : "off")}");
    }
}

Console.WriteLine();
// Both flags are cleared only by Waypoint2.OnCleaningEnd.
Console.WriteLine($"Blockage cleared: {!block.isBlock}; hole patched: {!hole.isDirt}");
Console.WriteLine($"House: {house.GetComponent<Waypoint2>().status}");
Console.WriteLine($"Workers in the mine: {mineComponent.workersCount}");
Console.WriteLine($"Workers still outside: {Level.baseWP.GetComponent<Baza>().workersOutside.Count}");
