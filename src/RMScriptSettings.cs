/*
 * Sizes the Swamp Pass map and holds the classes and constraints that its building shares.
 * GenerateMap finds the largest team among playing players, lets setSwampMapSizeArray fill
 * mapSizeArray for it, makes the map square at the size setting's entry, sets the terrain and
 * passes the resource table and settings to createSwampPassMap. createRandomMapClasses,
 * createMapConstraints and createStartingResourceConstraints fill the class and constraint fields
 * that the helpers read. Each constraint copies the class id, type name and distance it gets when
 * made, so the classes and huntableType have to be set before the constraints.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// eMaxMine is the size the starting mines are given.
/// </summary>
public enum mapMineSizes { eSmallMine, eMediumMine, eLargeMine, eHugeMine, eMaxMine }

public partial class RMScript : RandomMap
{
    // The map side in meters for each map size, scaled by the largest team's size.
    const int swampMapSizeBaseSmall = 800;
    const int swampMapSizeBaseMedium = 1000;
    const int swampMapSizeBaseLarge = 1200;
    const int swampMapSizeBaseHuge = 1400;
    const float swampMapSizeScaleTeamOfOne = 1.0f;
    const float swampMapSizeScaleTeamOfTwo = 1.1f;
    const float swampMapSizeScaleTeamOfThree = 1.2f;
    const float swampMapSizeScaleTeamOfFour = 1.3f;
    /// <summary>
    /// GenerateMap indexes it with settingMapSize, so that setting has to fall inside the array
    /// that setSwampMapSizeArray builds.
    /// </summary>
    int[] mapSizeArray;

    const float cCliffVsCliffDist = 20.0f;
    const float cAvoidHillDist = 15.0f;
    const float cPredatorVsPredatorDist = 40.0f;
    const float cStartingResourcesGoldVsStone = 12.0f;
    const int suggestedHuntableNum = 4;
    const int suggestedPredatorNum = 2;

    // The Swamp Pass resources for each player. Rows: the map-resources setting, low, standard, high.
    // Columns: 0 straggler trees, 1 berry bushes, 2 huntable herds, 3 predators, 5 gold mines (also read
    // for dangerous animals), 7 stone mines, 9 shore fish, 10 water fish; 4, 6 and 8 are unused.
    static readonly int[,] swampPassMapResources = { {2,1,2,1,0,1,0,1,0,1,1}, {4,2,3,1,0,2,0,1,0,2,2}, {6,3,4,2,0,3,0,2,0,3,3} };

    /// <summary>
    /// Each stays 0 until createRandomMapClasses gives it an id.
    /// </summary>
    int mClassPlayer, mQuestTargetClass, mClassCliff, mClassMineCluster, mClassForest, mClassHill;
    /// <summary>
    /// Each stays null until createMapConstraints runs.
    /// </summary>
    Constraint mAvoidAll, mAvoidCliff, mCliffAvoidWater, mCliffPlayerGroupingConstraint, mPlayerConstraint, mMediumPlayerConstraint,
        mAvoidWater, mForestVsForest, mOuterForestVsForest, mMinesAvoidPlayers, mGoldVsGold, mStoneVsStone, mDeerVsDeer, mAvoidHills,
        mDangerousVsDangerous, mBerryVsBerry, mFishVsFish, mDeerVsGold, mDeerVsStone, mDeerVsTree, mAvoidForest, mForestAvoidWater,
        mPredatorVsPredator, mFishNearShore, mAvoidLand, mFarPlayerConstraint;
    List<Constraint> mStartingResourceConstraints;

    // The start: the engine calls it to build the map.
    public void GenerateMap(mapLoaderMapTypes settingMapType, int settingStartingResources, int settingMapResources, int settingFormation,
                            int settingMapSize, mapLoaderGameModeTypes gameMode)
    {
        // Teams 1, 1 and 2 give groups of 2 and 1, so maxTeam is 2; with no playing players
        // DefaultIfEmpty gives 0, where Max alone would throw.
        int maxTeam = playingPlayers.GroupBy(p => p.Team).Select(team => team.Count()).DefaultIfEmpty(0).Max();
        setSwampMapSizeArray(maxTeam);
        // Both sides take the same entry, so the map is square; the meter and fraction conversions
        // divide by this size, so it comes before the terrain and the building.
        SetMapSize(mapSizeArray[settingMapSize], mapSizeArray[settingMapSize]);
        setSwampPassMapTerrain();
        createSwampPassMap(settingMapType, swampPassMapResources, settingStartingResources, settingMapResources, settingFormation,
                           settingMapSize, gameMode);
    }

    void createRandomMapClasses()
    {
        // The ids come from DefineClass in this order; this must run before createMapConstraints,
        // which copies them.
        mClassPlayer = DefineClass("player");
        mQuestTargetClass = DefineClass("quest target");
        mClassCliff = DefineClass("cliff");
        mClassMineCluster = DefineClass("mine cluster");
        mClassForest = DefineClass("forest");
        mClassHill = DefineClass("hill");
    }

    void createMapConstraints(float avoidAllDist, float cliffVsCliffDist, float cliffAvoidWaterDist, float cliffVsPlayerGroupingDist,
                              float playerDist, float mediumPlayerDist, float avoidWaterDist, float forestVsForestDist,
                              float outerForestVsForestDist, float minesAvoidPlayersDist, float goldVsGoldDist, float stoneVsStoneDist,
                              float deerVsDeerDist, float avoidHillsDist, float dangerousVsDangerousDist, float berryVsBerryDist,
                              float deerVsResourcesDist, float predatorVsPredatorDist, float fishNearShoreDist, float avoidLandDist,
                              float farPlayerDist, int settingMapSize)
    {
        // The type All makes this avoid objects of any type.
        mAvoidAll = new TypeDistanceConstraint("avoid all", "All", avoidAllDist);
        mAvoidCliff = new ClassDistanceConstraint("cliff v cliff", mClassCliff, cliffVsCliffDist);
        mCliffAvoidWater = new TerrainDistanceConstraint("cliff avoid water", "Water", true, cliffAvoidWaterDist);
        mCliffPlayerGroupingConstraint = new ClassDistanceConstraint("cliff v player grouping", mClassPlayer, cliffVsPlayerGroupingDist);
        mPlayerConstraint = new ClassDistanceConstraint("avoid player", mClassPlayer, playerDist);
        mMediumPlayerConstraint = new ClassDistanceConstraint("medium avoid player", mClassPlayer, mediumPlayerDist);
        mAvoidWater = new TerrainDistanceConstraint("avoid water", "Water", true, avoidWaterDist);
        mForestVsForest = new ClassDistanceConstraint("forest v forest", mClassForest, forestVsForestDist);
        mOuterForestVsForest = new ClassDistanceConstraint("outer forest v forest", mClassForest, outerForestVsForestDist);
        mMinesAvoidPlayers = new ClassDistanceConstraint("mines avoid players", mClassPlayer, minesAvoidPlayersDist);
        mGoldVsGold = new TypeDistanceConstraint("gold v gold", "MineGold", goldVsGoldDist);
        mStoneVsStone = new TypeDistanceConstraint("stone v stone", "MineStone", stoneVsStoneDist);
        // huntableType is read here, when the constraint is made, so a later change of it does not
        // reach this constraint.
        mDeerVsDeer = new TypeDistanceConstraint("deer v deer", huntableType, deerVsDeerDist);
        mAvoidHills = new ClassDistanceConstraint("avoid hills", mClassHill, avoidHillsDist);
        mDangerousVsDangerous = new TypeDistanceConstraint("dangerous v dangerous", "Boar", dangerousVsDangerousDist);
        mBerryVsBerry = new TypeDistanceConstraint("berry v berry", "BerryBush", berryVsBerryDist);
        mFishVsFish = new TypeDistanceConstraint("fish v fish", "Resource_Fish", berryVsBerryDist);
        // deerVsResourcesDist sets these five constraints, the forest ones included.
        mDeerVsGold = new TypeDistanceConstraint("deer v gold", "MineGold", deerVsResourcesDist);
        mDeerVsStone = new TypeDistanceConstraint("deer v stone", "MineStone", deerVsResourcesDist);
        mDeerVsTree = new TypeDistanceConstraint("deer v tree", "Tree", deerVsResourcesDist);
        mAvoidForest = new ClassDistanceConstraint("avoid forest", mClassForest, deerVsResourcesDist);
        mForestAvoidWater = new TerrainDistanceConstraint("forest avoid water", "Water", true, deerVsResourcesDist);
        mPredatorVsPredator = new TypeDistanceConstraint("predator v predator", "Wolf", predatorVsPredatorDist);
        // avoid is false, so the point needs land within the distance instead of none; mAvoidLand
        // below asks the opposite.
        mFishNearShore = new TerrainDistanceConstraint("fish near shore", "Land", false, fishNearShoreDist);
        mAvoidLand = new TerrainDistanceConstraint("avoid land", "Land", true, avoidLandDist);
        mFarPlayerConstraint = new ClassDistanceConstraint("far avoid player", mClassPlayer, farPlayerDist);
    }

    void createStartingResourceConstraints(float avoidAllDist, float goldVsStoneDist)
    {
        // Each call replaces the list; the gold-versus-stone entry keeps points goldVsStoneDist
        // meters from gold mines.
        mStartingResourceConstraints = new List<Constraint>{
            new TypeDistanceConstraint("starting avoid all", "All", avoidAllDist),
            new TypeDistanceConstraint("starting gold v stone", "MineGold", goldVsStoneDist),
        };
    }

    string UtilsCH_GetPlayerCivUnitBySuffix(int player, string suffix)
    {
        // Players has nature at 0, so player is the same number as in the player loops; a Greek
        // player with the suffix Bldg_TownCenter gets Greek_Bldg_TownCenter.
        return Players[player].Civ + "_" + suffix;
    }
}
