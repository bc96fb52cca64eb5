// The host's part and no more: adds the players, seeds the random numbers, calls the script and
// prints what it made.
string[] civs = { "Greek", "Egyptian", "Persian" };
// RMScript derives from RandomMap, whose constructor makes it RandomMap.Current, the map that
// every Area, ObjectDef and constraint afterwards works on.
var script = new RMScript();

// Two teams of the given size, civs in turn.
void addPlayers(int perTeam)
{
    // Player 0 is already nature, so these take numbers from 1; with perTeam 2, k runs 0 to 3,
    // giving Greek, Egyptian, Persian, Greek on teams 1, 1, 2, 2.
    for (int k = 0; k < 2 * perTeam; k++)
        script.AddPlayer(civs[k % civs.Length], 1 + k / perTeam);
}

if (args.Length == 6 && args[0] == "map")
{
    var gameMode = args[1] switch
    {
        "skirmish" => mapLoaderGameModeTypes.eSkirmish,
        "unranked" => mapLoaderGameModeTypes.eUnrankedPvP,
        "ranked" => mapLoaderGameModeTypes.eRankedPvP,
        _ => throw new ArgumentException("the mode is skirmish, unranked or ranked"),
    };
    addPlayers(int.Parse(args[2]));
    // The seed replaces the shared random generator, so it has to come before GenerateMap for one
    // seed to give the same map again.
    RandomMap.SetSeed(int.Parse(args[5]));
    script.GenerateMap(mapLoaderMapTypes.eSwampPass, 0, int.Parse(args[4]), 0, int.Parse(args[3]), gameMode);

    Console.WriteLine($"Map {script.XMeters} x {script.ZMeters} m, terrain {script.baseMix}");
    foreach (Area area in script.Areas)
        Console.WriteLine(area.Built ? $"Area {area.Name}: {area.Cells.Count} cells" : $"Area {area.Name}: failed");
    foreach (var objects in script.Objects.GroupBy(o => o.Type))
        Console.WriteLine($"{objects.Key}: {objects.Count()}");

    // The map as text, north at the top, a character for 2 x 2 cells: P a player's start, * objects,
    // ~ water, # forest, . land.
    int half = RandomMap.GridSize / 2;
    // Player 0, nature, is skipped; a fraction times half picks the 2 x 2 block, so a start at x
    // 0.7 falls in column 35.
    var starts = script.Players.Skip(1).Select(p => ((int)(p.X * half), (int)(p.Z * half))).ToHashSet();
    var placed = script.Objects.Select(o => ((int)(o.X * half), (int)(o.Z * half))).ToHashSet();
    for (int row = half - 1; row >= 0; row--)
    {
        var line = Enumerable.Range(0, half).Select(col =>
        {
            var cells = new[] { (0, 0), (0, 1), (1, 0), (1, 1) }.Select(d => (i: 2 * col + d.Item1, j: 2 * row + d.Item2));
            // The first match wins, so a start hides objects, objects hide water, and water hides
            // forest in the same block.
            return starts.Contains((col, row)) ? 'P' : placed.Contains((col, row)) ? '*'
                : cells.Any(c => script.Water[c.i, c.j]) ? '~' : cells.Any(c => script.Terrain[c.i, c.j] == script.forestType) ? '#' : '.';
        });
        Console.WriteLine(string.Concat(line));
    }
}
else if (args.Length == 7 && args[0] == "market")
{
    addPlayers(1);
    // Per the usage line, args 2 to 6 are the checks, deltas and base interval, and the player
    // from args 1 goes last.
    script.UtilsEC_AddMarketManager(int.Parse(args[2]), int.Parse(args[3]), int.Parse(args[4]), int.Parse(args[5]), float.Parse(args[6]),
                                    int.Parse(args[1]));
    foreach (Trigger trigger in script.Triggers)
        Console.WriteLine(trigger.Name + string.Concat(trigger.Conditions.Concat(trigger.Effects).Select(line => "\n  " + line)));
}
else
{
    Console.WriteLine("usage: map <skirmish|unranked|ranked> <players a team> <map size 0-3> <resources 0-2> <seed>");
    Console.WriteLine("       market <player> <surplus check> <need check> <surplus delta> <need delta> <base interval>");
    return 1;
}
return 0;
