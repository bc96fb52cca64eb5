// A plain stand-in for the game engine's random-map API, not the engine: just what RMScript calls, on a
// grid of 100 x 100 cells, so that the script can run and be read outside the game. Positions are
// fractions 0..1 of the map side (x east, z north); distances are meters.
using System;
using System.Collections.Generic;
using System.Linq;

public enum mapLoaderMapTypes { eSwampPass }
public enum mapLoaderGameModeTypes { eSkirmish, eUnrankedPvP, eRankedPvP }
public enum ElevationType { eElevFBMNoise }
public enum ePlayerFormations { eTFormationNorthToSouth }

// Team 0 is no team: a spectator, and player 0, nature.
public class Player
{
    public string Civ;
    public int Team;
    public float X, Z;
}

public record PlacedObject(string Type, float X, float Z, int Owner, string DefName);

// Triggers are kept and can be read, not run.
public record Trigger(string Name, List<string> Conditions, List<string> Effects);

public class RandomMap
{
    public const int GridSize = 100;
    static Random random = new Random();

    // The map that Area, ObjectDef and the constraints work on: the one made last.
    internal static RandomMap Current;

    public List<Player> Players = new List<Player>{ new Player{ Civ = "Nature" } };
    public List<Area> Areas = new List<Area>();
    public List<PlacedObject> Objects = new List<PlacedObject>();
    public List<Trigger> Triggers = new List<Trigger>();
    public float XMeters, ZMeters;
    public bool[,] Water = new bool[GridSize, GridSize];
    public string[,] Terrain = new string[GridSize, GridSize];
    internal ulong[,] Classes = new ulong[GridSize, GridSize];
    int classCount;

    public string region, baseMix, forestType, waterType, huntableType;
    public string MapType, StatusText;
    public float StatusProgress;
    public object[] ElevationParameters;

    public RandomMap()
    {
        Current = this;
    }

    public static void SetSeed(int seed) => random = new Random(seed);
    public static int RandInt(int min, int max) => random.Next(min, max + 1);
    public static float RandFloat(float min, float max) => min + (float)random.NextDouble() * (max - min);
    public static void Info(string text) => Console.WriteLine(text);

    public void AddPlayer(string civ, int team) => Players.Add(new Player{ Civ = civ, Team = team });
    public int cNumberPlayers => Players.Count;
    internal IEnumerable<Player> playingPlayers => Players.Where(p => p.Team != 0);
    public int cNumberNonSpectatorPlayers => playingPlayers.Count();
    public bool IsPlayerSpectator(int player) => Players[player].Team == 0;

    public void SetMapSize(float xMeters, float zMeters)
    {
        XMeters = xMeters;
        ZMeters = zMeters;
    }

    public float XMetersToFraction(float meters) => meters / XMeters;
    public float ZMetersToFraction(float meters) => meters / ZMeters;
    public float XFractionToMeters(float fraction) => fraction * XMeters;
    // One engine tile is 2 m x 2 m.
    public float AreaTilesToFraction(float tiles) => tiles / (XMeters / 2 * ZMeters / 2);

    public void GetRandomTerrain(bool unused, List<string> names)
    {
        region = baseMix = names[RandInt(0, names.Count - 1)];
        forestType = region + " Forest";
        waterType = region + " Water";
        huntableType = "Deer";
    }

    public void SetMapElevationParameters(params object[] parameters) => ElevationParameters = parameters;
    public void SetMapType(string type) => MapType = type;

    public void SetStatusText(string text, float progress)
    {
        StatusText = text;
        StatusProgress = progress;
    }

    public void InitializeAsLandWithMix(string mix, params float[] shaping)
    {
        foreach (var (i, j) in allCells())
        {
            Water[i, j] = false;
            Terrain[i, j] = mix;
        }
    }

    public int DefineClass(string name) => classCount++;

    public void PlacePlayersInFormation(ePlayerFormations formation, int size)
    {
        // The first team spreads evenly from (0.55, 0.85) to (0.85, 0.55), the other from (0.15, 0.45)
        // to (0.45, 0.15).
        var playing = playingPlayers.ToList();
        foreach (var team in playing.GroupBy(p => p.Team == playing[0].Team))
        {
            var members = team.ToList();
            for (int k = 0; k < members.Count; k++)
            {
                float t = 0.3f * (k + 0.5f) / members.Count;
                members[k].X = (team.Key ? 0.55f : 0.15f) + t;
                members[k].Z = (team.Key ? 0.85f : 0.45f) - t;
            }
        }
    }

    public Area FindArea(string name) => Areas.LastOrDefault(a => a.Name == name && a.Built);

    public void GenerateNuggets(string set, int avoidClass, int questClass, int cliffClass, bool unused)
    {
        // A few nuggets, two a player, away from the avoid class and off the water.
        ObjectDef nuggets = new ObjectDef("Nuggets " + set);
        nuggets.AddItem("Nugget", 1, 0.0f);
        nuggets.AddConstraint(new ClassDistanceConstraint("nugget avoid class", avoidClass, 40.0f));
        nuggets.AddConstraint(new TerrainDistanceConstraint("nugget avoid water", "Water", true, 5.0f));
        nuggets.PlaceAtLoc(0, -1, -1, 2 * cNumberNonSpectatorPlayers);
    }

    public void CreateTrigger(string name) => Triggers.Add(new Trigger(name, new List<string>(), new List<string>()));
    public void TriggerCondition_Timer(float seconds) => Triggers.Last().Conditions.Add($"Timer {seconds}");
    public void TriggerCondition_PlayerUnitCount(int player, string unit, string op, int count) =>
        Triggers.Last().Conditions.Add($"Player {player} count of {unit} {op} {count}");
    public void TriggerCondition_PlayerResourceCount(int player, string resource, string op, int amount) =>
        Triggers.Last().Conditions.Add($"Player {player} {resource} {op} {amount}");
    public void TriggerEffect_GrantResources(int player, string resource, int amount) =>
        Triggers.Last().Effects.Add($"Grant player {player} {amount} {resource}");

    internal static IEnumerable<(int i, int j)> allCells() =>
        Enumerable.Range(0, GridSize * GridSize).Select(n => (n / GridSize, n % GridSize));

    internal static float centre(int cell) => (cell + 0.5f) / GridSize;
    internal static int cellOf(float fraction) => Math.Clamp((int)(fraction * GridSize), 0, GridSize - 1);

    internal static List<(int i, int j)> shuffle(IEnumerable<(int i, int j)> cells) => cells.OrderBy(c => random.Next()).ToList();

    internal float metersBetween(float x1, float z1, float x2, float z2)
    {
        float dx = (x1 - x2) * XMeters, dz = (z1 - z2) * ZMeters;
        return (float)Math.Sqrt(dx * dx + dz * dz);
    }

    // The distance from a point to cell (i, j)'s nearest edge, 0 inside it.
    internal float cellDistance(float x, float z, int i, int j) =>
        metersBetween(x, z, Math.Clamp(x, (float)i / GridSize, (i + 1f) / GridSize), Math.Clamp(z, (float)j / GridSize, (j + 1f) / GridSize));

    // Whether some cell within d meters of the point passes the test.
    internal bool anyCellWithin(float x, float z, float d, Func<int, int, bool> test)
    {
        int ci = (int)(x * GridSize), cj = (int)(z * GridSize);
        int ri = (int)(d / XMeters * GridSize) + 1, rj = (int)(d / ZMeters * GridSize) + 1;
        for (int i = Math.Max(0, ci - ri); i <= Math.Min(GridSize - 1, ci + ri); i++)
        {
            for (int j = Math.Max(0, cj - rj); j <= Math.Min(GridSize - 1, cj + rj); j++)
            {
                if (cellDistance(x, z, i, j) <= d && test(i, j))
                    return true;
            }
        }
        return false;
    }
}
