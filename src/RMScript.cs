/*
 * Builds the Swamp Pass random map and supplies the helpers it uses. setSwampMapSizeArray fills
 * mapSizeArray from the team size, and setSwampPassMapTerrain picks the terrain and elevation.
 * createSwampPassMap then works through a fixed sequence: players and starting resources, a river
 * with shallows, and swamp forests on both sides of the diagonal between two corner forests. After
 * that it places mines, huntables, predators, trees, berries, fish and nuggets, and PvP game modes
 * use fixed layouts instead of jittered ones. PlaceResourceInQuadrants splits a per-player total
 * into four quadrant callbacks, and UtilsEC_AddMarketManager builds timed triggers that trade a
 * player's surplus resource for a scarce one while the player owns a market.
 */
using System;
using System.Collections.Generic;

public partial class RMScript
{
    /// <summary>
    /// Ids of the trade pairs handled by UtilsEC_AddMarketManager. Its loop starts after None (0)
    /// and stops before eNumberResChecks, so ids 1 to 5 each get one trigger.
    /// </summary>
    const int eResCheck_None = 0;
    const int eResCheck_FoodToGold = 1;
    const int eResCheck_WoodToGold = 2;
    const int eResCheck_StoneToGold = 3;
    const int eResCheck_GoldToFood = 4;
    const int eResCheck_GoldToWood = 5;
    const int eNumberResChecks = 6;

    /// <summary>
    /// Fills mapSizeArray with four size values, small to huge, each multiplied by a factor chosen
    /// by team size. A maxTeam outside 1 to 4 keeps the factor of 1. The cast to int drops the
    /// fraction, so a base of 250 gives 325 with a factor of 1.3 and 312 with 1.25.
    /// createSwampPassMap reads this array by settingMapSize to size the river and count the
    /// swamps.
    /// </summary>
    void setSwampMapSizeArray(int maxTeam)
    {
        float scale = 1.0f;
        switch (maxTeam)
        {
        case 1:
            scale = swampMapSizeScaleTeamOfOne;
            break;
        case 2:
            scale = swampMapSizeScaleTeamOfTwo;
            break;
        case 3:
            scale = swampMapSizeScaleTeamOfThree;
            break;
        case 4:
            scale = swampMapSizeScaleTeamOfFour;
            break;
        }

        mapSizeArray = new int[]{ (int)(swampMapSizeBaseSmall * scale), (int)(swampMapSizeBaseMedium * scale),
                                  (int)(swampMapSizeBaseLarge * scale), (int)(swampMapSizeBaseHuge * scale) };
    }

    void setSwampPassMapTerrain()
    {
        // One of these nine terrain names is picked at random. Elevation then uses fractal noise,
        // the map is filled as land with baseMix, and it is tagged as both grass and land.
        List<string> terrainTypes = new List<string>{"Greek Coast", "Persian Rock", "Minoan Crete", "Greek Isles", "Greek Rocky", "Greek Inland", "Egyptian Rock", "Meso Valley", "Persian Valley"};
        GetRandomTerrain(false, terrainTypes);
        SetMapElevationParameters(ElevationType.eElevFBMNoise, 0.01f, 5, 0.5f, 5.0f);
        InitializeAsLandWithMix(baseMix, 5.0f, 0.0f);
        SetMapType("grass");
        SetMapType("land");
    }

    /// <summary>
    /// Generates the whole map. settingMapSize indexes mapSizeArray and also enlarges forests
    /// directly. settingMapResources picks the row of mapResourcesTable that feeds every per-player
    /// resource count. gameMode chooses between the fixed PvP layout and the jittered default one.
    /// </summary>
    void createSwampPassMap(mapLoaderMapTypes settingMapType, int[,] mapResourcesTable, int settingStartingResources, int settingMapResources,
                            int settingFormation, int settingMapSize, mapLoaderGameModeTypes gameMode)
    {
        createRandomMapClasses();
        createMapConstraints(5.0f, cCliffVsCliffDist, 10.0f, 100.0f, 30.0f, 60f, 10.0f, 30.0f, 25.0f, 60.0f, 21.0f, 20.0f, 20.0f, cAvoidHillDist, 50.0f, 30.0f, 10.0f, cPredatorVsPredatorDist, 5.0f, 2.0f, 60.0f, settingMapSize);

        // Constraints used only on this map: stone keeps 8 m from gold, and PvP herds keep 30 m
        // from the player class and 30 m from other huntables of the same type.
        Constraint TypeDistance_GoldvsStone = new TypeDistanceConstraint("gold v stone", "MineGold", 8.0f);
        Constraint DistanceClass_DeervsPlayer = new ClassDistanceConstraint("deer avoid player", mClassPlayer, 30.0f);
        Constraint TypeDistance_PlayerDeervsDeer = new TypeDistanceConstraint("near player deer v deer", huntableType, 30.0f);

        // The cliff spacing distance, converted to a map fraction on each axis, serves as an edge
        // margin. avoidEdge is the unit box inset by that margin on all sides, so a margin of 0.03
        // leaves 0.03 to 0.97 on both axes. Only the PvP gold rings use it.
        float edgeBufferX=XMetersToFraction(cCliffVsCliffDist);
        float edgeBufferZ=ZMetersToFraction(cCliffVsCliffDist);

	   Constraint avoidEdge = new BoxConstraint("avoid edge", 0.0f+edgeBufferX, 0.0f+edgeBufferZ, 1.0f-edgeBufferX, 1.0f-edgeBufferZ);

        // Shared constraints for every swamp forest scattered on either side of the diagonal, in
        // both game modes.
        var extraForestsConstraints = new List<Constraint>{
            mAvoidAll,
            mForestAvoidWater,
            mMediumPlayerConstraint,
            mForestVsForest,
        };

        List<Constraint> largeRiverConstraint = null;

        List<Constraint> huntableConstraints = new List<Constraint>();
        huntableConstraints.Add(mAvoidHills);
        huntableConstraints.Add(mAvoidWater);
        huntableConstraints.Add(mAvoidForest);
        huntableConstraints.Add(mPlayerConstraint);

        List<Constraint> straggleTreeConstraints = new List<Constraint>();
        straggleTreeConstraints.Add(mAvoidAll);
        straggleTreeConstraints.Add(mCliffAvoidWater);
        straggleTreeConstraints.Add(mCliffPlayerGroupingConstraint);

        List<Constraint> forestConstraints = new List<Constraint>();
        forestConstraints.Add(mAvoidAll);
        forestConstraints.Add(mAvoidCliff);
        forestConstraints.Add(mForestAvoidWater);
        forestConstraints.Add(mForestVsForest);
        forestConstraints.Add(mPlayerConstraint);

        List<Constraint> playerForestConstraints = new List<Constraint>();
        playerForestConstraints.Add(mAvoidAll);
        playerForestConstraints.Add(mOuterForestVsForest);
        playerForestConstraints.Add(mPlayerConstraint);

        // The quadrant callbacks below add and remove corner constraints on the gold, stone and
        // herd lists. The contents of those lists therefore depend on which quadrant was handled
        // last.
        List<Constraint> primaryGoldMineConstraints = new List<Constraint>{mAvoidAll, mMinesAvoidPlayers, mGoldVsGold, mAvoidWater, mAvoidForest};
        List<Constraint> primaryStoneMineConstraints = new List<Constraint>{ mAvoidAll, mMinesAvoidPlayers, TypeDistance_GoldvsStone, mStoneVsStone, mAvoidWater, mAvoidForest};

        List<Constraint> huntableHerdsConstraints = new List<Constraint>{mDeerVsDeer, mDeerVsGold, mDeerVsStone, mDeerVsTree, mAvoidWater, mPlayerConstraint};
        List<Constraint> predatorsConstraints = new List<Constraint>{mAvoidAll, mAvoidWater, mPredatorVsPredator, mFarPlayerConstraint};
        List<Constraint> dangerousHerdablesConstraints = new List<Constraint>{mAvoidAll, mAvoidWater, mDangerousVsDangerous, mFarPlayerConstraint};
        List<Constraint> stragglerTreesConstraints = new List<Constraint>{mAvoidAll, mAvoidWater, mMediumPlayerConstraint};
        List<Constraint> berryBushesConstraints = new List<Constraint>{mAvoidAll, mAvoidWater, mBerryVsBerry, mFarPlayerConstraint};
        List<Constraint> shoreFishConstraints = new List<Constraint>{mFishVsFish, mFishNearShore, mAvoidLand};
        List<Constraint> waterfishConstraints = new List<Constraint>{mFishVsFish, mAvoidLand};
        List<Constraint> primaryGoldMineConstraints_pvp = new List<Constraint>{mAvoidAll, mMinesAvoidPlayers, mGoldVsGold, mAvoidWater, mAvoidForest};
        List<Constraint> outerGoldMineConstraints_pvp = new List<Constraint>{mAvoidAll, mMinesAvoidPlayers, mGoldVsGold, mAvoidWater, mAvoidForest};
        // For each player's own herd, a per-player area constraint is appended to this list and
        // removed again once that herd is placed.
        List<Constraint> huntableHerdsConstraints_pvp = new List<Constraint>{mAvoidAll, TypeDistance_PlayerDeervsDeer, DistanceClass_DeervsPlayer, mAvoidWater, mDeerVsTree};

        // Progress values climb from 0.3 to 0.9 as each stage of generation finishes.
        SetStatusText("", 0.3f);

        createStartingResourceConstraints(7.0f, cStartingResourcesGoldVsStone);
        // Players are placed north to south and then get their groupings and starting resources.
        // Player forests follow only when more than two non-spectator players are present.
        PlacePlayersInFormation(ePlayerFormations.eTFormationNorthToSouth, settingMapSize);
        placeStartingGroupings();
        placeStartingResources(settingMapResources);
        if (cNumberNonSpectatorPlayers > 2)
        {
            createPlayerForests(settingMapResources, playerForestConstraints);
        }




        //Top and Bottom Area
        Area TopArea = new Area("Top Area");
        // Two large, coherent areas sit at opposite corners, (0.95, 0.95) and (0.05, 0.05). They
        // carry no constraints and exist only as targets for the max-distance constraints below.
        TopArea.SetLocation(0.95f,0.95f);
        TopArea.SetSize(0.46f, 0.46f);
        TopArea.SetCoherence(0.8f);
        TopArea.Build();

        Area BottomArea = new Area("Bottom Area");
        BottomArea.SetLocation(0.05f,0.05f);
        BottomArea.SetSize(0.46f, 0.46f);
        BottomArea.SetCoherence(0.8f);
        BottomArea.Build();

        Constraint ReverseTopAreaAvoidance;
        Constraint ReverseBottomAreaAvoidance;

        // Max-distance constraints of 1.0 toward each corner area. The quadrant callbacks swap
        // them onto shared lists according to the quadrant's x direction.
        ReverseTopAreaAvoidance = new AreaMaxDistanceConstraint("Top Circle area", TopArea, 1.0f);
        ReverseBottomAreaAvoidance = new AreaMaxDistanceConstraint("Bottom Circle area", BottomArea, 1.0f);

        primaryGoldMineConstraints_pvp.Add(ReverseTopAreaAvoidance);
        outerGoldMineConstraints_pvp.Add(ReverseBottomAreaAvoidance);

        SetStatusText("", 0.4f);
        // River width as a map fraction. The tile count 4400 + size * (2 + settingMapSize) is
        // converted and then capped at 0.0825. For example, settingMapSize 2 with a size value of
        // 300 gives 4400 + 1200 = 5600 tiles before conversion.
        float riverSize = Math.Min(0.0825f, AreaTilesToFraction(4400+mapSizeArray[settingMapSize]*(2+settingMapSize)));

        // Default river path: from the top edge near x 0.15 it bends near (0.25, 0.70) and (0.75,
        // 0.35) and ends at the bottom edge near x 0.85. Every coordinate except the two edge z
        // values is jittered by up to 0.025.
        float riverStartX = 0.15f+ RandFloat(-0.025f, 0.025f), riverStartY = 1.0f;
        float riverEndX = 0.25f+ RandFloat(-0.025f, 0.025f), riverEndY = 0.70f+ RandFloat(-0.025f, 0.025f);
        float riverEnd2X = 0.75f+ RandFloat(-0.025f, 0.025f), riverEnd2Y = 0.35f+ RandFloat(-0.025f, 0.025f);
        float riverEnd3X=0.85f+ RandFloat(-0.025f, 0.025f), riverEnd3Y=0.0f;

        // PvP uses a fixed layout: one wide river along the diagonal from (0.2, 0.85) to (0.8,
        // 0.15), plus two short, narrow stubs near the far corners. The fish placement later finds
        // the stubs by the names River West and River East.
        if (gameMode == mapLoaderGameModeTypes.eUnrankedPvP || gameMode == mapLoaderGameModeTypes.eRankedPvP)
        {
            List<InfluenceSegment> path = new List<InfluenceSegment>();

            path.Add(new InfluenceSegment(0.2f, 0.85f, 0.8f, 0.15f));
            createRiver(largeRiverConstraint, "River Center", 0.155f, 0.155f, waterType, 2.0f, 0.75f, 10, 0.5f, 0.5f, path, null);

            path.Clear();
            path.Add(new InfluenceSegment(0.2f, 0.9f, 0.2f, 0.88f));
            createRiver(largeRiverConstraint, "River West", 0.032f, 0.036f, waterType, 2.0f, 0.75f, 10, 0.2f, 0.95f, path, null);

            path.Clear();
            path.Add(new InfluenceSegment(0.8f, 0.1f, 0.8f, 0.12f));
            createRiver(largeRiverConstraint, "River East", 0.032f, 0.036f, waterType, 2.0f, 0.75f, 10, 0.8f, 0.05f, path, null);
        }else{

        List<InfluenceSegment> path = new List<InfluenceSegment>();
        path.Add(new InfluenceSegment(riverStartX, riverStartY, riverEndX, riverEndY));
        // The three legs share their endpoints, so the river is continuous. The middle leg is
        // wider than the two edge legs: with riverSize 0.08 the edge legs span 0.065 to 0.075 and
        // the middle leg 0.09 to 0.095.
        createRiver(largeRiverConstraint, "River", riverSize-0.015f, riverSize-0.005f, waterType, 2.0f, 0.75f, 10, riverStartX, riverStartY, path, null);
        path.Clear();
        path.Add(new InfluenceSegment(riverEndX, riverEndY, riverEnd2X, riverEnd2Y));
        createRiver(largeRiverConstraint, "River2", riverSize+0.01f, riverSize+0.015f, waterType, 2.0f, 0.75f, 10, riverEndX, riverEndY, path, null);
        path.Clear();
        path.Add(new InfluenceSegment(riverEnd2X, riverEnd2Y, riverEnd3X, riverEnd3Y));
        createRiver(largeRiverConstraint, "River3", riverSize-0.015f, riverSize-0.005f, waterType, 2.0f, 0.75f, 10, riverEnd2X, riverEnd2Y, path, null);
       }
        SetStatusText("", 0.5f);

        if (gameMode == mapLoaderGameModeTypes.eUnrankedPvP || gameMode == mapLoaderGameModeTypes.eRankedPvP)
        {
            // These shallow segments are fixed: two endpoints along the river centre and at each
            // end stub.
            createShallow("Shallow Center", 0.155f, 0.155f, 0.85f, 3.25f, getShallowInfluenceSegmentpvp(0.26f, 0.78f, 0.74f, 0.22f));
            // The edge shallows run from just inside each stub toward the corner, matching the
            // stub positions set above.
            createShallow("Shallow West Edge", 0.022f,0.022f, 0.85f, 3.25f, getShallowInfluenceSegmentpvp(0.16f, 0.8f, 0.28f, 0.85f));
            createShallow("Shallow East Edge", 0.022f, 0.022f, 0.85f, 3.25f, getShallowInfluenceSegmentpvp(0.84f, 0.2f, 0.72f, 0.15f));
        }
        else
        {
            // Default shallows sit at the first bend, at the midpoint of the middle leg and at the
            // second bend. With unjittered bends (0.25, 0.70) and (0.75, 0.35), the midpoint is
            // (0.50, 0.525).
            createShallow("Shallow1", 0.035f, 0.04f, 0.85f, 2.65f, getShallowInfluenceSegment(riverEndX, riverEndY, 0.125f, 0.05f));
            createShallow("Shallow2", 0.035f, 0.04f, 0.85f, 2.65f, getShallowInfluenceSegment(riverEndX+(riverEnd2X-riverEndX)/2,riverEndY+(riverEnd2Y-riverEndY)/2 , 0.125f, 0.05f));
            createShallow("Shallow3", 0.035f, 0.04f, 0.85f, 2.65f, getShallowInfluenceSegment(riverEnd2X, riverEnd2Y, 0.125f, 0.05f));
        }
        SetStatusText("", 0.6f);

        //Swamp
        int numSwamps = mapSizeArray[settingMapSize] / (24 - settingMapSize);
        float swampX = 1.0f;
        float swampBottomZ = 0.0f, swampTopZ = 1.0f;
        // Counts failed forest attempts on the current side. Once it reaches 100, the loop stops
        // calling createSingleForest and each remaining pass just counts as placed, which keeps
        // the loop finite.
        int swampCount = 0;


        // The fixed corner forests are centred on (1,1) and (0,0). swampX and swampTopZ/swampBottomZ
        // are reused as the x and z position of each swamp below.
        createSingleForest(null, "Forest top corner", AreaTilesToFraction(240 + 30 * settingMapSize),
                                AreaTilesToFraction(280 + 30 * settingMapSize), forestType, 0.95f,
                                1.0f, 0.0f, 2, 4, 5.0f,
                                10.0f, 0.5f, 4, swampX, swampTopZ);

        swampX = 0.0f;

        createSingleForest(null, "Forest bottom corner", AreaTilesToFraction(240 + 30 * settingMapSize),
                AreaTilesToFraction(280 + 30 * settingMapSize), forestType, 0.95f,
                1.0f, 0.0f, 2, 4, 5.0f,
                10.0f, 0.5f, 4, swampX, swampBottomZ);
        if (gameMode == mapLoaderGameModeTypes.eUnrankedPvP || gameMode == mapLoaderGameModeTypes.eRankedPvP)
        {
//===========pvp swamps start==============
            int swampsTop = 0;
            int loopCountTop = 0;
            // PvP places 4 + 2 forests per non-spectator player on each side, for example 8 with
            // two players, regardless of map size.
            while (swampsTop < 4 + (cNumberNonSpectatorPlayers * 2))
            {
                swampX = RandFloat(0.0f, 1.0f);
                // Drawing z from 1 - x up to 1 keeps every centre on or above the line x + z = 1,
                // which is the top-right half of the map.
                swampTopZ = RandFloat(1.0f-swampX, 1.0f);

                if (swampCount < 100)
                {
                    // A failed placement cancels the increment that follows, so the same slot is
                    // retried at a new random point. loopCountTop still advances, which keeps
                    // every area name unique.
                    if (
                        !createSingleForest(extraForestsConstraints, "Forest top " + loopCountTop, AreaTilesToFraction(200 + 20 * settingMapSize),
                                AreaTilesToFraction(220 + 20 * settingMapSize), forestType, 0.95f,
                                1.0f, 0.0f, 2, 4, 5.0f,
                                10.0f, 0.5f, 4, swampX, swampTopZ)
                    )
                    {
                        swampsTop--;
                        swampCount++;
                    }
                }
                swampsTop++;
                loopCountTop++;
            }
                // The failure budget resets, so the bottom side gets its own 100 failed attempts.
                swampCount = 0;
            int swampsBottom = 0;
            int loopCountBottom = 0;
            while (swampsBottom < 4 + (cNumberNonSpectatorPlayers * 2))
            {
                swampX = RandFloat(0, 1f);
                // Drawing z from 0 up to 1 - x keeps every bottom centre on or below the diagonal.
                swampBottomZ = RandFloat(0, 1f-swampX);
                if (swampCount < 100)
                {
                    if (
                        !createSingleForest(extraForestsConstraints, "Forest bottom " + loopCountBottom, AreaTilesToFraction(200 + 20 * settingMapSize),
                                AreaTilesToFraction(220 + 20 * settingMapSize), forestType, 0.95f,
                                1.0f, 0.0f, 2, 4, 5.0f,
                                10.0f, 0.5f, 4, swampX, swampBottomZ)
                    )
                    {
                        swampsBottom--;
                        swampCount++;
                    }
                }
                swampsBottom++;
                loopCountBottom++;
            }
//===========pvp swamps end==============
        }else{
//non pvp start
        int extraSwamps_top = 0;
        int loopCount_top = 0;
        // Default mode places numSwamps / 2 forests on each side. This is integer division, so an
        // odd numSwamps yields one fewer forest than it names.
        while (extraSwamps_top < numSwamps / 2)
        {
            swampX = RandFloat(0.0f, 1.0f);
            swampTopZ = RandFloat(1.0f-swampX, 1.0f);

            if (swampCount < 100)
            {
                // Default swamps are smaller than PvP ones: 140 to 180 tiles plus 20 per size
                // step, against 200 to 220 plus 20.
                if (!createSingleForest(extraForestsConstraints, "Forest top " + loopCount_top, AreaTilesToFraction(140 + 20 * settingMapSize),
                                AreaTilesToFraction(180 + 20 * settingMapSize), forestType, 0.95f,
                                1.0f, 0.0f, 2, 4, 5.0f,
                                10.0f, 0.5f, 4, swampX, swampTopZ)
                )

                {
                    extraSwamps_top--;
                    swampCount++;
                }
            }
                extraSwamps_top++;
                loopCount_top++;
            }

            //X-Bottom corner
            swampCount = 0;
        // The bottom side mirrors the top one, with a fresh failure budget and centres drawn below
        // the diagonal.
        int extraSwamps_bottom = 0;
        int loopCount_bottom = 0;
        while (extraSwamps_bottom < numSwamps / 2)
        {
            swampX = RandFloat(0,1f);
            swampBottomZ = RandFloat(0,1f-swampX);
            if (swampCount < 100)
            {
                if (!createSingleForest(extraForestsConstraints, "Forest bottom " + loopCount_bottom, AreaTilesToFraction(140 + 20 * settingMapSize),
                                AreaTilesToFraction(180 + 20 * settingMapSize), forestType, 0.95f,
                                1.0f, 0.0f, 2, 4, 5.0f,
                                10.0f, 0.5f, 4, swampX, swampBottomZ)
                        )
                {
                    extraSwamps_bottom--;
                    swampCount++;
                }
            }
                extraSwamps_bottom++;
                loopCount_bottom++;
            }
//non pvp  end          
      

        }
        SetStatusText("", 0.75f);
        //Create Main Gold Mines, first argument is # of mines to place.
        PlaceResourceInQuadrants(GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 5), (float xDir, float zDir, int index, int count) => {
            // Quadrants run in x order -1, 1, -1, 1, so each call removes the other corner's
            // constraint before adding its own. Quadrants 1 and 3 (xDir 1) tie mines to the top
            // corner area, and quadrants 0 and 2 tie them to the bottom one.
            if (xDir>0)
            {
                primaryGoldMineConstraints.Remove(ReverseBottomAreaAvoidance);
                primaryGoldMineConstraints.Add(ReverseTopAreaAvoidance);
            }
            if (xDir<0)
            {
                primaryGoldMineConstraints.Remove(ReverseTopAreaAvoidance);
                primaryGoldMineConstraints.Add(ReverseBottomAreaAvoidance);
            }
            // In PvP the per-player golds are placed once, on the first quadrant call; the quadrant
            // direction and count are not used for them.
            if (gameMode == mapLoaderGameModeTypes.eUnrankedPvP || gameMode == mapLoaderGameModeTypes.eRankedPvP)
            {
                if (index == 0)
                {
                    // Mines near each player
                    ObjectDef nearGoldMineDef = new ObjectDef("near golds");
                    // The near ring spans 60 to 85 m and the far ring 115 to 135 m, both kept off
                    // the edge by avoidEdge. PlacePerPlayer is given 3 for the near ring and 2 for
                    // the far one.
                    nearGoldMineDef.AddItem("MineGold", 1, 1.0f);
                    nearGoldMineDef.SetMinDistance(60.0f);
                    nearGoldMineDef.SetMaxDistance(85.0f);
                    nearGoldMineDef.AddConstraint(mAvoidAll);
                    nearGoldMineDef.AddConstraint(mGoldVsGold);
                    nearGoldMineDef.AddConstraint(mAvoidWater);
                    nearGoldMineDef.AddConstraint(mAvoidForest);
                    nearGoldMineDef.AddConstraint(avoidEdge);
                    nearGoldMineDef.PlacePerPlayer(true, 3);

                    ObjectDef furtherGoldMineDef = new ObjectDef("further golds");
                    furtherGoldMineDef.AddItem("MineGold", 1, 1.0f);
                    furtherGoldMineDef.SetMinDistance(115.0f);
                    furtherGoldMineDef.SetMaxDistance(135.0f);
                    furtherGoldMineDef.AddConstraint(mAvoidAll);
                    furtherGoldMineDef.AddConstraint(mGoldVsGold);
                    furtherGoldMineDef.AddConstraint(mAvoidWater);
                    furtherGoldMineDef.AddConstraint(mAvoidForest);
                    furtherGoldMineDef.AddConstraint(avoidEdge);
                    furtherGoldMineDef.PlacePerPlayer(true, 2);
                }
            }
            else
            {
                // Default gold lies within 0.24 of the quadrant centre 0.5 + 0.25 * direction. For
                // example, xDir 1 and zDir -1 give (0.75, 0.25).
                createGoldMine(primaryGoldMineConstraints, "GoldMine Quad: " + index, count, 0.0f, 0.24f, 0.5f + 0.25f * xDir, 0.5f + 0.25f * zDir, mapMineSizes.eMaxMine);
            }
        });

        //Create Stone Mines
        PlaceResourceInQuadrants(GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 7), (float xDir, float zDir, int index, int count) => {
            if (xDir>0)
            {
                primaryStoneMineConstraints.Remove(ReverseBottomAreaAvoidance);
                primaryStoneMineConstraints.Add(ReverseTopAreaAvoidance);
            }
            if (xDir<0)
            {
                primaryStoneMineConstraints.Remove(ReverseTopAreaAvoidance);
                primaryStoneMineConstraints.Add(ReverseBottomAreaAvoidance);
            }
            createStoneMine(primaryStoneMineConstraints, "StoneMine Quad: " + index, count, 0.0f, 0.24f, 0.5f + 0.25f * xDir, 0.5f + 0.25f * zDir, mapMineSizes.eMaxMine);
        });

        SetStatusText("", 0.8f);
        //Player Huntables
        for (int i = 1; i < cNumberPlayers; i++)
        {
            // Don't create for spectators
            if (IsPlayerSpectator(i))
                continue;

            // The loop starts at 1, so player 0 never gets a herd here. Each herd is held within
            // 40 m of the area named Player plus the index, and it is placed within 40 m converted
            // to an x fraction.
            AreaMaxDistanceConstraint playerHuntableConstraint = new AreaMaxDistanceConstraint("player max"+i.ToString(), FindArea("Player" + i), 40.0f);
            huntableHerdsConstraints_pvp.Add(playerHuntableConstraint);
            createSkirmishHuntables(huntableHerdsConstraints_pvp, "playerhuntables"+i.ToString(), 1, suggestedHuntableNum, suggestedHuntableNum+2, XMetersToFraction(40.0f));
            huntableHerdsConstraints_pvp.Remove(playerHuntableConstraint);
        }

        //Create Other Huntables
        PlaceResourceInQuadrants(GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 2), (float xDir, float zDir, int index, int count) => {
            // Other herds come from column 2. This list starts with neither corner constraint, and
            // List.Remove on an absent item just returns false, so the first call only adds.
            if (xDir>0)
            {
                huntableHerdsConstraints.Remove(ReverseBottomAreaAvoidance);
                huntableHerdsConstraints.Add(ReverseTopAreaAvoidance);
            }
            if (xDir<0)
            {
                huntableHerdsConstraints.Remove(ReverseTopAreaAvoidance);
                huntableHerdsConstraints.Add(ReverseBottomAreaAvoidance);
            }
            createSkirmishHuntables(huntableHerdsConstraints, "Huntables Quad: " + index, count, suggestedHuntableNum, suggestedHuntableNum + 2, 0.24f, 0.5f + 0.25f * xDir, 0.5f + 0.25f * zDir);
        });

        // Predators use column 3, dangerous animals column 5, straggler trees column 0 and berry
        // bushes column 1. All of them are placed within 0.5 of the map centre.
        createPredators(predatorsConstraints, "predator", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 3), 1, suggestedPredatorNum, 0.0f, 0.5f, 0.5f, 0.5f);
        createDangerousOrHerdables(dangerousHerdablesConstraints, "dangerous", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 5), 0.0f, 0.5f, 0.5f, 0.5f);

        SetStatusText("", 0.9f);
        createStragglerTrees(stragglerTreesConstraints, "straggler tree", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 0), 0.0f, 0.5f, 0.5f, 0.5f);
        createBerryTrees(berryBushesConstraints, "BerryBush", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 1), 5, 0.0f, 0.5f, 0.5f, 0.5f);
        if (gameMode == mapLoaderGameModeTypes.eUnrankedPvP || gameMode == mapLoaderGameModeTypes.eRankedPvP)
        {
            // PvP fish go only into the two river stubs. Each stub's area is found by name, and
            // fish keep a 10 m distance from land and 12 m between each other.
            Constraint fishAvoidLand = new TerrainDistanceConstraint("fish avoid shore",  "Land", true, 10.0f);
            Constraint fishAvoidFish=new TypeDistanceConstraint("fish avoid fish", "Resource_Fish", 12.0f);
            var westRiverArea = new AreaConstraint("fish west area", FindArea("River West"));
            var eastRiverArea = new AreaConstraint("fish east area", FindArea("River East"));
            // Each stub gets RandInt(1, 2) plus the non-spectator player count, placed within 0.2
            // of a point beside the stub.
            int howManyFishes=RandInt(1,2)+cNumberNonSpectatorPlayers;

            ObjectDef westFishDef = new ObjectDef("fish west");
            westFishDef.AddItem("Resource_Fish", 1, 0.0f);
            westFishDef.SetMinDistance(XFractionToMeters(0.0f));
            westFishDef.SetMaxDistance(XFractionToMeters(0.2f));
            westFishDef.AddConstraint(fishAvoidLand);
            westFishDef.AddConstraint(fishAvoidFish);
            westFishDef.AddConstraint(westRiverArea);
            westFishDef.PlaceAtLoc(0, 0.2f,0.8f, howManyFishes);

            ObjectDef eastFishDef = new ObjectDef("fish east");
            eastFishDef.AddItem("Resource_Fish", 1, 0.0f);
            eastFishDef.SetMinDistance(XFractionToMeters(0.0f));
            eastFishDef.SetMaxDistance(XFractionToMeters(0.2f));
            eastFishDef.AddConstraint(fishAvoidLand);
            eastFishDef.AddConstraint(fishAvoidFish);
            eastFishDef.AddConstraint(eastRiverArea);
            eastFishDef.PlaceAtLoc(0, 0.8f,0.2f, howManyFishes);
		}else{
        // Default fish counts come from column 9 for shore fish and column 10 for open-water fish.
        createShoreFish(shoreFishConstraints, "shore fish", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 9), 0.0f, 0.40f, 0.45f, 0.45f);
        createWaterFish(waterfishConstraints, "fish", GetResourcePerPlayerFromTable(mapResourcesTable, settingMapResources, 10), 0.0f, 0.5f, 0.5f, 0.45f);
            }
        //Generate nuggets
        GenerateNuggets ("Standard", mClassPlayer, mQuestTargetClass, mClassCliff, true);

        Info("Finished generating Swamp Pass Map");
    }

    /// <summary>
    /// Creates five timed triggers for nPlayer, one per trade pair. Each fires when the player owns
    /// at least one market, holds more than nCheckSurplusAmt of the surplus resource and less than
    /// nCheckNeedAmt of the needed one. Its effect grants nSurplusDelta of the surplus and
    /// nNeedDelta of the need. If either delta has the wrong sign, the method logs it and returns
    /// before any trigger is made.
    /// </summary>
    public void UtilsEC_AddMarketManager(int nCheckSurplusAmt, int nCheckNeedAmt, int nSurplusDelta, int nNeedDelta, float nBaseInterval, int nPlayer)
    {
        if (nSurplusDelta > 0)
        {
            Info("UtilsEC_AddMarketManager: INVALID nSurplusDelta:[" + nSurplusDelta + "] - this should be a negative number.");
            return;
        }

        if (nNeedDelta < 0)
        {
            Info("UtilsEC_AddMarketManager: INVALID nNeedDelta:[" + nNeedDelta + "] - this should be a positive number.");
            return;
        }

        // Pairs 1 to 3 sell food, wood or stone for gold, and pairs 4 and 5 sell gold for food or
        // wood. The initial food and gold values cover pair 1.
        for (int res = eResCheck_None + 1; res < eNumberResChecks; res++)
        {
            string sSurplusRes = "food";
            string sNeedRes = "gold";

            if (res == eResCheck_FoodToGold)
            {
                sSurplusRes = "food";
                sNeedRes = "gold";
            }
            else if (res == eResCheck_WoodToGold)
            {
                sSurplusRes = "wood";
                sNeedRes = "gold";
            }
            else if (res == eResCheck_StoneToGold)
            {
                sSurplusRes = "stone";
                sNeedRes = "gold";
            }
            else if (res == eResCheck_GoldToFood)
            {
                sSurplusRes = "gold";
                sNeedRes = "food";
            }
            else if (res == eResCheck_GoldToWood)
            {
                sSurplusRes = "gold";
                sNeedRes = "wood";
            }

            string sMarketUnitName = UtilsCH_GetPlayerCivUnitBySuffix(nPlayer, "Bldg_Market");

            // The trigger name combines player and pair, for example
            // UtilsEC_P2_START_wood_TO_gold, so each player gets one distinct trigger per pair.
            CreateTrigger("UtilsEC_P" + nPlayer + "_START_" + sSurplusRes + "_TO_" + sNeedRes);
            // Timers are staggered by 7 per pair: a base interval of 60 gives 67, 74, 81, 88 and
            // 95 for pairs 1 to 5.
            TriggerCondition_Timer(nBaseInterval + (res * 7.0f));
            TriggerCondition_PlayerUnitCount(nPlayer, sMarketUnitName, ">", 0);
            TriggerCondition_PlayerResourceCount(nPlayer, sSurplusRes, ">", nCheckSurplusAmt);
            TriggerCondition_PlayerResourceCount(nPlayer, sNeedRes, "<", nCheckNeedAmt);
            TriggerEffect_GrantResources(nPlayer, sSurplusRes, nSurplusDelta);
            TriggerEffect_GrantResources(nPlayer, sNeedRes, nNeedDelta);
        }
    }


    /// <summary>
    /// Builds desiredCount fully coherent areas in the mine cluster class, each named areaName plus
    /// its index. A negative location fraction skips SetLocation, and a failed Build is silent and
    /// skips that cluster. Each built area gets clusterObjects stone mines and one more gold mine,
    /// for example 2 stone and 3 gold.
    /// </summary>
    private void createMineCluster(List<Constraint> constraints, string areaName, int desiredCount,
        float minDistance, float maxDistance, float xLocFraction, float zLocFraction, int clusterObjects, mapMineSizes size)
    {
        for (int i = 0; i < desiredCount; i++)
        {
            Area area = new Area(areaName + i);
            area.SetWarnFailure(false);
            area.SetSize(minDistance, maxDistance);
            area.SetCoherence(1.0f);
            area.AddToClass(mClassMineCluster);

            if (xLocFraction >= 0 && zLocFraction >= 0)
                area.SetLocation(xLocFraction, zLocFraction);

            if (constraints != null)
            {
                foreach (Constraint c in constraints)
                    area.AddConstraint(c);
            }

            bool result = area.Build();
            if (result)
            {
                // add objects
                ObjectDef def = new ObjectDef(areaName + i + " Stone");
                def.AddItem(stoneMineSizeLookup(size), 1, 0.0f);
                def.PlaceInArea(0, area, clusterObjects);

                def = new ObjectDef(areaName + i + " Gold");
                def.AddItem(goldMineSizeLookup(size), 1, 0.0f);
                def.PlaceInArea(0, area, clusterObjects + 1);
            }
        }
    }

    /// <summary>
    /// Maps a mine size to a gold object name. eMaxMine and any unlisted value fall through to the
    /// standard MineGold.
    /// </summary>
    private string goldMineSizeLookup(mapMineSizes size)
    {
        switch (size)
        {
        case mapMineSizes.eSmallMine:
            return "Skirmish_MineGoldSmall_1";
        case mapMineSizes.eMediumMine:
            return "Skirmish_MineGoldSmall_2";
        case mapMineSizes.eLargeMine:
            return "Skirmish_MineGoldSmall_3";
        case mapMineSizes.eHugeMine:
            return "Skirmish_MineGoldSmall_4";
        case mapMineSizes.eMaxMine:
        default: // do regular
            return "MineGold";
        }
    }

    /// <summary>
    /// Same mapping for stone. eMaxMine and any unlisted value give MineStone.
    /// </summary>
    private string stoneMineSizeLookup(mapMineSizes size)
    {
        switch (size)
        {
        case mapMineSizes.eSmallMine:
            return "Skirmish_MineStoneSmall_1";
        case mapMineSizes.eMediumMine:
            return "Skirmish_MineStoneSmall_2";
        case mapMineSizes.eLargeMine:
            return "Skirmish_MineStoneSmall_3";
        case mapMineSizes.eHugeMine:
            return "Skirmish_MineStoneSmall_4";
        case mapMineSizes.eMaxMine:
        default: // do regular
            return "MineStone";
        }
    }

    /// <summary>
    /// Makes four quadrant calls with directions (-1,-1), (1,1), (-1,1), (1,-1) and indices 0 to 3.
    /// Each gets count / 4, and Min(1, remainder / k) gives one extra to each of the first
    /// remainder quadrants. For count 7 the remainder is 3, so the calls get 2, 2, 2 and 1. The
    /// fourth never gets an extra, because the remainder is at most 3.
    /// </summary>
    void PlaceResourceInQuadrants(int count, QuadrantPlacement place) {
        int countPerMap = count / 4;
        int placeAtLastCount = count % 4;
        place(-1, -1, 0, countPerMap + Math.Min(1, placeAtLastCount / 1));
        place(1, 1, 1, countPerMap + Math.Min(1, placeAtLastCount / 2));
        place(-1, 1, 2, countPerMap + Math.Min(1, placeAtLastCount / 3));
        place(1, -1, 3, countPerMap);
    }
    /// <summary>
    /// Reads row settingMapResources and column resourceIndex, then multiplies by the non-spectator
    /// player count. For example, 2 per player with 3 players gives 6.
    /// </summary>
    int GetResourcePerPlayerFromTable(int[,] resourceTable, int settingMapResources, int resourceIndex) {
        return resourceTable[settingMapResources, resourceIndex] * cNumberNonSpectatorPlayers;
    }
    /// <summary>
    /// Places up to desiredGoldMineCount mines within the given distance band around the fraction
    /// point. Only a request for exactly one mine is retried: up to 101 attempts in all, while none
    /// lands. Returns whether any mine was placed.
    /// </summary>
    bool createGoldMine(List<Constraint> constraints, string areaName, int desiredGoldMineCount, float minDistance, float maxDistance, float xLocFraction, float zLocFraction, mapMineSizes mineSize)
    {
        ObjectDef mineDef = createObjectDef(constraints, areaName, goldMineSizeLookup(mineSize), 1, minDistance, maxDistance);

        int placedCount = -1;

        int failedGenerationAttemptIndex = -1;
        do
        {
            placedCount = mineDef.PlaceAtLoc(0, xLocFraction, zLocFraction, desiredGoldMineCount);
            failedGenerationAttemptIndex++;
        }
        while (desiredGoldMineCount == 1 && placedCount == 0 && failedGenerationAttemptIndex < 100);

        return placedCount != 0;
    }

    /// <summary>
    /// Same placement and single-mine retry as createGoldMine, but for stone, and the placed count
    /// is not returned.
    /// </summary>
    void createStoneMine(List<Constraint> constraints, string areaName, int desiredStoneMineCount, float minDistance, float maxDistance, float xLocFraction, float zLocFraction, mapMineSizes mineSize)
    {
        ObjectDef mineDef = createObjectDef(constraints, areaName, stoneMineSizeLookup(mineSize), 1, minDistance, maxDistance);

        int placedCount = -1;

        int failedGenerationAttemptIndex = -1;
        do
        {
            placedCount = mineDef.PlaceAtLoc(0, xLocFraction, zLocFraction, desiredStoneMineCount);
            failedGenerationAttemptIndex++;
        }
        while (desiredStoneMineCount == 1 && placedCount == 0 && failedGenerationAttemptIndex < 100);
    }

    /// <summary>
    /// Draws one herd size and uses it for every herd, then places desiredHuntableCount herds in
    /// this.region with the given constraints. The second failed herd logs a message and returns,
    /// so the remaining herds are never tried.
    /// </summary>
    void createHuntables(List<Constraint> constraints, int desiredHuntableCount, int minNumberPerHerd, int maxNumberPerHerd) {
        int huntablesInHerd = RandomMap.RandInt(minNumberPerHerd, maxNumberPerHerd);
        int failedGenerationAttempt = 0;
        for (int i = 0; i < desiredHuntableCount; i++) {
            GenericHuntingArea huntableArea = new GenericHuntingArea(this.region, this.huntableType, huntablesInHerd);
            if (constraints != null) {
                foreach (Constraint c in constraints)  {
                    huntableArea.MainArea.AddConstraint(c);
                }
            }

            if (!huntableArea.Place())
                failedGenerationAttempt++;

            if (failedGenerationAttempt > 1) {
                RandomMap.Info("Too many Huntables failed to place!");
                return;
            }
        }
    }

    /// <summary>
    /// Wraps exact endpoints in a segment with no jitter, for the fixed PvP shallows.
    /// </summary>
    InfluenceSegment getShallowInfluenceSegmentpvp(float startX, float startZ, float endX, float endZ)
    {
        return(new InfluenceSegment(startX, startZ, endX, endZ));
    }

    /// <summary>
    /// Makes a diagonal segment centred on (x, z) that reaches length / 2 to each side on both
    /// axes, then jitters each endpoint coordinate by up to deviation. With (0.25, 0.70) and length
    /// 0.125, the unjittered ends are (0.1875, 0.6375) and (0.3125, 0.7625).
    /// </summary>
    InfluenceSegment getShallowInfluenceSegment(float x, float z, float length, float deviation)
    {
        float startX, startZ, endX, endZ;
        float len = length / 2;
        startX = x-len;
        startZ = z-len;
        endX = x+len;
        endZ = z+len;
        startX += RandomMap.RandFloat(-deviation, deviation);
        startZ += RandomMap.RandFloat(-deviation, deviation);
        endX += RandomMap.RandFloat(-deviation, deviation);
        endZ += RandomMap.RandFloat(-deviation, deviation);

        return(new InfluenceSegment(startX, startZ, endX, endZ));
    }

    /// <summary>
    /// Callback for PlaceResourceInQuadrants. It receives the quadrant's x and z directions (each
    /// -1 or 1), its index from 0 to 3 and how many items it should place.
    /// </summary>
    delegate void QuadrantPlacement(float xDir, float zDir, int index, int count);
}
