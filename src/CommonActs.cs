/*
 * Graph and scene helpers. It sets a layer down a whole hierarchy, finds the level manager by
 * searching the scene, sums the length of a way and finds the shortest way. makeWay is Dijkstra's
 * method over neighbor links, picking the nearest open point by a linear scan.
 */
using UnityEngine;
using System.Collections.Generic;

public static class CommonActs
{
    public static void SetLayerRecursively(GameObject obj, int layer)
    {
        if (obj == null)
        {
            return;
        }
        obj.layer = layer;
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    public static LevelManager GetManager(Component component)
    {
        // A scene-wide search; it gives null when no LevelManager exists.
        return (LevelManager)Object.FindObjectOfType(typeof(LevelManager));
    }

    public static float GetWayDist(List<Waypoint2> way)
    {
        float dist = 0;
        // Sums the segments, so fewer than two points gives 0; Base (0,0) → Road (4,0) → Hole
        // (4,4) gives 8.
        for (int i = 1; i < way.Count; i++)
        {
            dist += Vector3.Distance(way[i - 1].transform.position, way[i].transform.position);
        }
        return dist;
    }

    //the shortest way through neighbors, passing no block or hole but the target
    public static List<Waypoint2> makeWay(Waypoint2 from, Waypoint2 to)
    {
        // dist holds the shortest distance known so far for each point, and previous the point it
        // was reached from.
        Dictionary<Waypoint2, float> dist = new Dictionary<Waypoint2, float> { { from, 0 } };
        Dictionary<Waypoint2, Waypoint2> previous = new Dictionary<Waypoint2, Waypoint2>();
        List<Waypoint2> open = new List<Waypoint2> { from };
        while (open.Count > 0)
        {
            Waypoint2 wp = open[0];
            foreach (Waypoint2 aWP in open)
            {
                // Strictly less, so on a tie the earlier point in open is kept.
                if (dist[aWP] < dist[wp])
                {
                    wp = aWP;
                }
            }
            open.Remove(wp);
            // When the target leaves open, its distance is final.
            if (wp == to)
            {
                List<Waypoint2> way = new List<Waypoint2> { to };
                // Walks back through predecessors; from equal to to gives a way holding only that
                // point.
                while (way[0] != from)
                {
                    way.Insert(0, previous[way[0]]);
                }
                return way;
            }
            foreach (Waypoint2 neighbor in wp.neighbors)
            {
                float newDist = dist[wp] + Vector3.Distance(wp.transform.position, neighbor.transform.position);
                // Blocked or dirty points are entered only as the target, so a way never passes
                // through another blockage or hole; the start itself is not checked.
                if ((neighbor == to || !neighbor.isBlock && !neighbor.isDirt) && (!dist.ContainsKey(neighbor) || newDist < dist[neighbor]))
                {
                    dist[neighbor] = newDist;
                    previous[neighbor] = wp;
                    if (!open.Contains(neighbor))
                    {
                        open.Add(neighbor);
                    }
                }
            }
        }
        // Open ran out without reaching the target.
        return new List<Waypoint2>();
    }
}
