// A plain stand-in for the game engine's random-map API, not the engine: the areas, object definitions,
// constraints and influence segments that RMScript builds the map with, on RandomMap's grid of cells.
using System;
using System.Collections.Generic;
using System.Linq;

public class Area
{
    public string Name;
    public bool Built;
    public HashSet<(int i, int j)> Cells = new HashSet<(int i, int j)>();
    public float Coherence, Height, HeightBlend;
    public int Smoothness;
    public (int min, int max, float minDistance, float maxDistance) Blobs;
    float x = -1, z = -1, minSize, maxSize;
    bool warnFailure = true;
    ulong classes;
    string waterType, terrainType;
    List<Constraint> constraints = new List<Constraint>();
    List<InfluenceSegment> segments = new List<InfluenceSegment>();

    public Area(string name)
    {
        Name = name;
    }

    public void SetLocation(float xFraction, float zFraction)
    {
        x = xFraction;
        z = zFraction;
    }

    // A fraction of the map's cells, or with segments a width as a fraction of the side.
    public void SetSize(float min, float max)
    {
        minSize = min;
        maxSize = max;
    }

    public void SetWarnFailure(bool warn) => warnFailure = warn;
    public void AddToClass(int cls) => classes |= 1UL << cls;
    public void AddConstraint(Constraint constraint) => constraints.Add(constraint);
    public void AddInfluenceSegment(InfluenceSegment segment) => segments.Add(segment);
    public void SetWaterType(string type) => waterType = type;
    public void SetTerrainType(string type) => terrainType = type;

    // The shaping values are only kept.
    public void SetCoherence(float coherence) => Coherence = coherence;
    public void SetHeight(float height) => Height = height;
    public void SetHeightBlend(float blend) => HeightBlend = blend;
    public void SetBlobs(int min, int max, float minDistance, float maxDistance) => Blobs = (min, max, minDistance, maxDistance);
    public void SetSmoothness(int smoothness) => Smoothness = smoothness;

    public bool Build()
    {
        RandomMap map = RandomMap.Current;
        map.Areas.Add(this);
        float size = RandomMap.RandFloat(minSize, maxSize);
        bool meets((int i, int j) c) => constraints.All(k => k.IsMet(RandomMap.centre(c.i), RandomMap.centre(c.j)));
        float distance((int i, int j) c, float fromX, float fromZ) => MathF.Sqrt(MathF.Pow(RandomMap.centre(c.i) - fromX, 2) + MathF.Pow(RandomMap.centre(c.j) - fromZ, 2));
        List<(int i, int j)> taken;
        if (segments.Count > 0)
        {
            // The cells within half the width of a segment, and each cell a segment crosses.
            taken = RandomMap.allCells().Where(c => segments.Any(s => s.distanceTo(RandomMap.centre(c.i), RandomMap.centre(c.j)) <= size / 2))
                .Union(segments.SelectMany(s => s.crossedCells())).Where(meets).ToList();
        }
        else
        {
            // With no location, it starts from the first cell in random order that meets the constraints.
            float fromX = x, fromZ = z;
            if (x < 0 || z < 0)
            {
                (int i, int j) first = RandomMap.shuffle(RandomMap.allCells()).FirstOrDefault(meets, (-1, -1));
                (fromX, fromZ) = (RandomMap.centre(first.i), RandomMap.centre(first.j));
            }
            // It looks no farther than twice the radius its size needs, so that a failed build stays cheap.
            int count = Math.Max(1, (int)Math.Round(size * RandomMap.GridSize * RandomMap.GridSize));
            float reach = 2 * MathF.Sqrt(count / MathF.PI) / RandomMap.GridSize;
            taken = RandomMap.allCells().Where(c => distance(c, fromX, fromZ) <= reach).OrderBy(c => distance(c, fromX, fromZ))
                .Where(meets).Take(count).ToList();
        }

        foreach (var (i, j) in taken)
        {
            map.Classes[i, j] |= classes;
            if (waterType != null || terrainType != null)
            {
                map.Water[i, j] = waterType != null;
                map.Terrain[i, j] = waterType ?? terrainType;
            }
        }
        Cells = taken.ToHashSet();
        Built = taken.Count > 0;
        if (!Built && warnFailure)
            RandomMap.Info("Failed to build area " + Name);
        return Built;
    }
}

public class ObjectDef
{
    public string Name;
    List<(string type, int count)> items = new List<(string type, int count)>();
    List<Constraint> constraints = new List<Constraint>();
    float minDistance, maxDistance = float.MaxValue;

    public ObjectDef(string name)
    {
        Name = name;
    }

    public void AddItem(string type, int count, float clusterDistance) => items.Add((type, count));
    public void SetMinDistance(float meters) => minDistance = meters;
    public void SetMaxDistance(float meters) => maxDistance = meters;
    public void AddConstraint(Constraint constraint) => constraints.Add(constraint);

    // Every cell when x or z is negative, else the cells between the min and max distance from (x, z),
    // at points no farther than the max.
    public int PlaceAtLoc(int player, float x, float z, int n)
    {
        RandomMap map = RandomMap.Current;
        bool anywhere = x < 0 || z < 0;
        bool inRing((int i, int j) c)
        {
            float d = map.cellDistance(x, z, c.i, c.j);
            return d >= minDistance && d <= maxDistance;
        }
        return place(player, n, RandomMap.allCells().Where(c => anywhere || inRing(c)),
                     (px, pz) => anywhere || map.metersBetween(x, z, px, pz) <= maxDistance);
    }

    public int PlaceInArea(int player, Area area, int n) => place(player, n, area.Cells, (px, pz) => true);

    public void PlacePerPlayer(bool unused, int n)
    {
        foreach (Player p in RandomMap.Current.playingPlayers)
            PlaceAtLoc(0, p.X, p.Z, n);
    }

    // n times, a random point in each cell in random order until one meets every constraint; that
    // point gets every item. Returns how many times it placed.
    int place(int player, int n, IEnumerable<(int i, int j)> cells, Func<float, float, bool> inReach)
    {
        RandomMap map = RandomMap.Current;
        var candidates = cells.ToList();
        int placed = 0;
        for (int k = 0; k < n; k++)
        {
            foreach (var (i, j) in RandomMap.shuffle(candidates))
            {
                float px = (i + RandomMap.RandFloat(0, 1)) / RandomMap.GridSize, pz = (j + RandomMap.RandFloat(0, 1)) / RandomMap.GridSize;
                if (!inReach(px, pz) || !constraints.All(c => c.IsMet(px, pz)))
                    continue;
                foreach (var (type, count) in items)
                    map.Objects.AddRange(Enumerable.Repeat(new PlacedObject(type, px, pz, player, Name), count));
                placed++;
                break;
            }
        }
        return placed;
    }
}

public abstract class Constraint(string name)
{
    public string Name = name;

    // Whether the point, in fractions of the side, meets the constraint.
    public abstract bool IsMet(float x, float z);
}

// No object of the type ("All": any) within the distance.
public class TypeDistanceConstraint(string name, string type, float distance) : Constraint(name)
{
    public override bool IsMet(float x, float z) =>
        !RandomMap.Current.Objects.Any(o => (type == "All" || o.Type == type) && RandomMap.Current.metersBetween(x, z, o.X, o.Z) <= distance);
}

// No cell of the class within the distance.
public class ClassDistanceConstraint(string name, int cls, float distance) : Constraint(name)
{
    public override bool IsMet(float x, float z) =>
        !RandomMap.Current.anyCellWithin(x, z, distance, (i, j) => (RandomMap.Current.Classes[i, j] & (1UL << cls)) != 0);
}

public class BoxConstraint(string name, float x0, float z0, float x1, float z1) : Constraint(name)
{
    public override bool IsMet(float x, float z) => x >= x0 && x <= x1 && z >= z0 && z <= z1;
}

public class AreaMaxDistanceConstraint(string name, Area area, float distance) : Constraint(name)
{
    public override bool IsMet(float x, float z) =>
        area != null && RandomMap.Current.anyCellWithin(x, z, distance, (i, j) => area.Cells.Contains((i, j)));
}

// Inside the area: no farther than 0 m from its cells.
public class AreaConstraint(string name, Area area) : AreaMaxDistanceConstraint(name, area, 0.0f);

// "Water" or "Land": no such cell within the distance when avoid is true, some such cell when it is false.
public class TerrainDistanceConstraint(string name, string terrain, bool avoid, float distance) : Constraint(name)
{
    public override bool IsMet(float x, float z) =>
        RandomMap.Current.anyCellWithin(x, z, distance, (i, j) => RandomMap.Current.Water[i, j] == (terrain == "Water")) != avoid;
}

public record InfluenceSegment(float X1, float Z1, float X2, float Z2)
{
    // The distance from a point to the segment, in fractions of the side.
    internal float distanceTo(float x, float z)
    {
        float dx = X2 - X1, dz = Z2 - Z1, lengthSquared = dx * dx + dz * dz;
        float t = lengthSquared == 0 ? 0 : Math.Clamp(((x - X1) * dx + (z - Z1) * dz) / lengthSquared, 0, 1);
        return MathF.Sqrt(MathF.Pow(x - X1 - t * dx, 2) + MathF.Pow(z - Z1 - t * dz, 2));
    }

    // The cells under points a quarter of a cell apart along the segment.
    internal IEnumerable<(int i, int j)> crossedCells()
    {
        int steps = (int)(4 * RandomMap.GridSize * MathF.Sqrt(MathF.Pow(X2 - X1, 2) + MathF.Pow(Z2 - Z1, 2))) + 1;
        return Enumerable.Range(0, steps + 1).Select(k => (RandomMap.cellOf(X1 + (X2 - X1) * k / steps), RandomMap.cellOf(Z1 + (Z2 - Z1) * k / steps)));
    }
}

public class GenericHuntingArea(string region, string huntableType, int herdSize)
{
    public Area MainArea = new Area(region + " hunting area");

    // Builds the area and puts the herd in it.
    public bool Place()
    {
        MainArea.SetSize(0.0005f, 0.001f);
        ObjectDef herd = new ObjectDef(MainArea.Name);
        herd.AddItem(huntableType, herdSize, 2.0f);
        return MainArea.Build() && herd.PlaceInArea(0, MainArea, 1) == 1;
    }
}
