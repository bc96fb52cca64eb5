/*
 * xUnit tests for RMScript: generated swamp-pass maps, market-manager triggers, map sizing, and
 * splitting resources across quadrants. Tests seed the shared random generator before generating,
 * so each run is repeatable, then check named areas, where resources landed, and the trigger text.
 * Private members are reached by reflection through the helpers and the nested delegate type.
 * Positions on the map are fractions, so helpers scale them by the grid size to get cells, or by
 * the map's meters to get distances.
 */
using System.Reflection;
using Xunit;

// The random numbers are static and shared, so the tests run one at a time, each seeding its own run.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RMScriptTests
{
    // Two teams, civs in turn, as the example's host adds them.
    static RMScript withPlayers(int perTeam)
    {
        // Players are added in order, so perTeam 2 gives teams 1, 1, 2, 2 and civs Greek,
        // Egyptian, Persian, Greek.
        var script = new RMScript();
        string[] civs = { "Greek", "Egyptian", "Persian" };
        for (int k = 0; k < 2 * perTeam; k++)
            script.AddPlayer(civs[k % civs.Length], 1 + k / perTeam);
        return script;
    }

    static RMScript generate(mapLoaderGameModeTypes gameMode, int perTeam, int settingMapResources)
    {
        RMScript map = withPlayers(perTeam);
        // Seeding just before generating means earlier tests cannot shift the random sequence this
        // run sees.
        RandomMap.SetSeed(7);
        map.GenerateMap(mapLoaderMapTypes.eSwampPass, 0, settingMapResources, 0, 1, gameMode);
        return map;
    }

    /// <summary>
    /// Truncates each scaled coordinate to a cell index: on a grid size of 100, X 0.256 falls in
    /// column 25.
    /// </summary>
    static (int, int) cellOf(PlacedObject o) => ((int)(o.X * RandomMap.GridSize), (int)(o.Z * RandomMap.GridSize));

    /// <summary>
    /// X and Z are scaled by their own extents before taking the straight-line distance, so a map
    /// that is not square still measures true meters.
    /// </summary>
    static float metersBetween(RMScript map, PlacedObject o, Player p) =>
        MathF.Sqrt(MathF.Pow((o.X - p.X) * map.XMeters, 2) + MathF.Pow((o.Z - p.Z) * map.ZMeters, 2));

    /// <summary>
    /// Reflection only finds non-public instance methods; a wrong name gives a null method and the
    /// test fails on the call.
    /// </summary>
    static object invoke(RMScript script, string method, params object[] args) =>
        typeof(RMScript).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(script, args);

    [Fact]
    public void SkirmishMapChainsThreeRiversAndKeepsEachQuadrantsGoldInItsCorner()
    {
        RMScript map = generate(mapLoaderGameModeTypes.eSkirmish, 1, 2);

        Assert.All(new[] { "River", "River2", "River3" }, name => Assert.NotNull(map.FindArea(name)));
        // Player forests come only above two players.
        Assert.DoesNotContain(map.Areas, area => area.Name.StartsWith("Player Forest"));
        var golds = map.Objects.Where(o => o.DefName.StartsWith("GoldMine Quad: ")).ToList();
        // The high setting gives 3 gold mines a player.
        Assert.InRange(golds.Count, 1, 3 * 2);
        Assert.All(golds, gold =>
        {
            // Quadrants 1 (1, 1) and 3 (1, -1) lie east: their mines go to the top corner, the others to the bottom.
            int quadrant = int.Parse(gold.DefName.Substring("GoldMine Quad: ".Length));
            Area corner = map.FindArea(quadrant % 2 == 1 ? "Top Area" : "Bottom Area");
            Assert.Contains(cellOf(gold), corner.Cells);
        });
    }

    [Fact]
    public void PvpMapPlacesPlayerForestsGoldRingsAndFishInTheStubRivers()
    {
        // Two a team gives four players, which puts player forests on the map.
        RMScript map = generate(mapLoaderGameModeTypes.eRankedPvP, 2, 1);

        Assert.All(new[] { "River Center", "River West", "River East", "Player Forest 1", "Player Forest 4" },
                   name => Assert.NotNull(map.FindArea(name)));
        // Placed once, not once a quadrant: at most 3 near and 2 further golds for each of the 4 players.
        foreach (var (defName, min, max, perPlayer) in new[] { ("near golds", 60, 85, 3), ("further golds", 115, 135, 2) })
        {
            var golds = map.Objects.Where(o => o.DefName == defName).ToList();
            Assert.InRange(golds.Count, 1, perPlayer * 4);
            // A gold passes if any player after the first entry lies inside the ring: 70 m passes
            // the near range of 60–85 but fails the further range.
            Assert.All(golds, gold => Assert.Contains(map.Players.Skip(1), p => metersBetween(map, gold, p) is var d && d >= min && d <= max));
        }
        var fish = map.Objects.Where(o => o.Type == "Resource_Fish").ToList();
        Assert.NotEmpty(fish);
        // Only the west and east stubs count, so a fish in the center river fails.
        var stubs = map.FindArea("River West").Cells.Union(map.FindArea("River East").Cells);
        Assert.All(fish, f => Assert.Contains(cellOf(f), stubs));
    }

    [Fact]
    public void MarketManagerAddsATriggerForEachResourcePair()
    {
        RMScript script = withPlayers(1);

        script.UtilsEC_AddMarketManager(800, 200, -100, 100, 30, 1);

        // Three pairs sell a surplus for gold and two spend gold on something else, with each
        // trigger named after its player and pair.
        string[] pairs = { "food_TO_gold", "wood_TO_gold", "stone_TO_gold", "gold_TO_food", "gold_TO_wood" };
        Assert.Equal(pairs.Select(pair => "UtilsEC_P1_START_" + pair), script.Triggers.Select(t => t.Name));
        // The market check reads Greek_Bldg_Market because player 1 was added as Greek.
        Assert.Equal(new List<string>{ "Timer 51", "Player 1 count of Greek_Bldg_Market > 0", "Player 1 stone > 800", "Player 1 gold < 200" },
                     script.Triggers[2].Conditions);
        Assert.Equal(new List<string>{ "Grant player 1 -100 stone", "Grant player 1 100 gold" }, script.Triggers[2].Effects);
        // Each trigger's first condition is its timer, and the timers step by 7 seconds in pair
        // order.
        Assert.Equal(new[] { "Timer 37", "Timer 44", "Timer 51", "Timer 58", "Timer 65" }, script.Triggers.Select(t => t.Conditions[0]));
    }

    [Fact]
    public void MarketManagerRefusesAPositiveSurplusDeltaOrANegativeNeedDelta()
    {
        RMScript script = withPlayers(1);

        // A surplus delta of +100 would add to the resource being sold, so the call adds no
        // trigger.
        script.UtilsEC_AddMarketManager(800, 200, 100, 100, 30, 2);
        script.UtilsEC_AddMarketManager(800, 200, -100, -100, 30, 2);

        Assert.Empty(script.Triggers);
    }

    [Fact]
    public void MapSizeScalesWithTheLargestTeamAndStaysAtBaseOutsideOneToFour()
    {
        RMScript script = new RMScript();
        // Team sizes 0 and 5 fall outside one to four and keep the base sizes.
        float[] scales = { 1.0f, 1.0f, 1.1f, 1.2f, 1.3f, 1.0f };
        for (int teamSize = 0; teamSize <= 5; teamSize++)
        {
            invoke(script, "setSwampMapSizeArray", teamSize);
            var sizes = (int[])typeof(RMScript).GetField("mapSizeArray", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(script);
            // Truncated from float, so 1400 x 1.3 gives 1819.
            Assert.Equal(new[] { 800, 1000, 1200, 1400 }.Select(size => size * scales[teamSize]), sizes.Select(size => (float)size),
                         (expected, actual) => Math.Abs(expected - actual) <= 1);
        }
    }

    [Fact]
    public void QuadrantsTakeTheRemainderInOrder()
    {
        var calls = new List<(float, float, int, int)>();
        Action<float, float, int, int> record = (xDir, zDir, index, count) => calls.Add((xDir, zDir, index, count));
        Type placement = typeof(RMScript).GetNestedType("QuadrantPlacement", BindingFlags.NonPublic);

        // CreateDelegate binds the lambda to the private delegate type, which works only if its
        // signature is (float, float, int, int).
        invoke(new RMScript(), "PlaceResourceInQuadrants", 6, Delegate.CreateDelegate(placement, record.Target, record.Method));

        // 6 over four quadrants is 1 each with 2 left over, and the leftover goes to the first two
        // quadrants in order, giving counts of 2, 2, 1, 1.
        Assert.Equal(new[] { (-1f, -1f, 0, 2), (1f, 1f, 1, 2), (-1f, 1f, 2, 1), (1f, -1f, 3, 1) }, calls);
    }
}
