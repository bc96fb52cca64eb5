/*
 * Builds the pieces of the map for the rest of RMScript: each player's start area and town centre,
 * starting mines and forest, rivers and fords, forests, and groups of animals, trees, bushes and
 * fish. The area helpers go through createArea and the object helpers through createObjectDef,
 * which set sizes, locations and constraints, with distances turned from fractions of the side
 * into meters. The loops over players start at 1, past nature, and skip spectators. They read the
 * players' positions, the map size, the class ids and, for the mines,
 * mStartingResourceConstraints, so those have to be set before these run.
 */
using System;
using System.Collections.Generic;

public partial class RMScript
{
    void placeStartingGroupings()
    {
        // Each player's start is an area in the player class, which the huntables find by name, with
        // the player's town centre at it.
        for (int i = 1; i < cNumberPlayers; i++)
        {
            if (IsPlayerSpectator(i))
                continue;

            // Min and max are both 300 tiles, so the size is fixed; on an 800 m square map that is
            // 300 / (400 x 400) = 0.001875 of the map.
            Area playerArea = createArea(null, "Player" + i, AreaTilesToFraction(300), AreaTilesToFraction(300), 1.0f, Players[i].X, Players[i].Z);
            playerArea.AddToClass(mClassPlayer);
            playerArea.Build();
            // The 10 m becomes a fraction here and meters again in createObjectDef, so the town
            // centre goes within 10 m of the start, owned by player i.
            createObjectDef(null, "Town Centre " + i, UtilsCH_GetPlayerCivUnitBySuffix(i, "Bldg_TownCenter"), 1, 0.0f, XMetersToFraction(10.0f))
                .PlaceAtLoc(i, Players[i].X, Players[i].Z, 1);
        }
    }

    void placeStartingResources(int settingMapResources)
    {
        // A gold and a stone mine 20 to 35 m from each player's start.
        for (int i = 1; i < cNumberPlayers; i++)
        {
            if (IsPlayerSpectator(i))
                continue;

            // Both mines take mStartingResourceConstraints, so createStartingResourceConstraints
            // must have set that list first; the distances go in as fractions of the x side.
            createGoldMine(mStartingResourceConstraints, "Starting Gold " + i, 1, XMetersToFraction(20.0f), XMetersToFraction(35.0f),
                           Players[i].X, Players[i].Z, mapMineSizes.eMaxMine);
            createStoneMine(mStartingResourceConstraints, "Starting Stone " + i, 1, XMetersToFraction(20.0f), XMetersToFraction(35.0f),
                            Players[i].X, Players[i].Z, mapMineSizes.eMaxMine);
        }
    }

    void createPlayerForests(int settingMapResources, List<Constraint> constraints)
    {
        // A forest for each player, 60 m from the start at a random bearing.
        for (int i = 1; i < cNumberPlayers; i++)
        {
            if (IsPlayerSpectator(i))
                continue;

            // The offset uses the x side for the cosine and the z side for the sine, so it is 60 m
            // on a map of any shape; at bearing 0 on an 800 m map the centre is 0.075 east of the
            // start.
            float bearing = RandFloat(0.0f, 2.0f * MathF.PI);
            createSingleForest(constraints, "Player Forest " + i, AreaTilesToFraction(150), AreaTilesToFraction(200), forestType, 0.95f,
                               1.0f, 0.0f, 2, 4, 5.0f, 10.0f, 0.5f, 4,
                               Players[i].X + XMetersToFraction(60.0f) * MathF.Cos(bearing), Players[i].Z + ZMetersToFraction(60.0f) * MathF.Sin(bearing));
        }
    }

    void createRiver(List<Constraint> constraints, string name, float minSize, float maxSize, string waterType, float heightBlend,
                     float coherence, int smoothness, float xLocFraction, float zLocFraction, List<InfluenceSegment> segments,
                     List<Constraint> unusedConstraints)
    {
        // Water along the segments; the size is the river's width.
        Area river = createArea(constraints, name, minSize, maxSize, coherence, xLocFraction, zLocFraction);
        river.SetWaterType(waterType);
        river.SetHeightBlend(heightBlend);
        river.SetSmoothness(smoothness);
        foreach (InfluenceSegment segment in segments)
            river.AddInfluenceSegment(segment);
        river.Build();
    }

    void createShallow(string name, float minSize, float maxSize, float coherence, float height, InfluenceSegment segment)
    {
        // A ford: land of the base mix across the river along the segment.
        Area shallow = createArea(null, name, minSize, maxSize, coherence, -1, -1);
        shallow.SetTerrainType(baseMix);
        shallow.SetHeight(height);
        shallow.AddInfluenceSegment(segment);
        shallow.Build();
    }

    bool createSingleForest(List<Constraint> constraints, string name, float minSize, float maxSize, string forestType, float coherence,
                            float height, float heightBlend, int minBlobs, int maxBlobs, float minBlobDistance, float maxBlobDistance,
                            float unusedValue, int smoothness, float xLocFraction, float zLocFraction)
    {
        Area forest = createArea(constraints, name, minSize, maxSize, coherence, xLocFraction, zLocFraction);
        forest.AddToClass(mClassForest);
        forest.SetTerrainType(forestType);
        forest.SetHeight(height);
        forest.SetHeightBlend(heightBlend);
        forest.SetBlobs(minBlobs, maxBlobs, minBlobDistance, maxBlobDistance);
        forest.SetSmoothness(smoothness);
        // The result tells the caller whether the forest was built; its class is mClassForest, the
        // class that the forest constraints look for.
        return forest.Build();
    }

    void createSkirmishHuntables(List<Constraint> constraints, string name, int desiredHerdCount, int minNumberPerHerd, int maxNumberPerHerd,
                                 float maxDistance, float xLocFraction = -1, float zLocFraction = -1)
    {
        // RandInt runs once a call, so all herds of one call share a size, say 3 when it draws 3
        // from 2 to 4; player 0, nature, owns them.
        createObjectDef(constraints, name, huntableType, RandInt(minNumberPerHerd, maxNumberPerHerd), 0.0f, maxDistance)
            .PlaceAtLoc(0, xLocFraction, zLocFraction, desiredHerdCount);
    }

    void createPredators(List<Constraint> constraints, string name, int desiredCount, int minNumberPerPack, int maxNumberPerPack,
                         float minDistance, float maxDistance, float xLocFraction, float zLocFraction)
    {
        // As with the herds, one pack size is drawn for all packs of a call; Wolf is the type that
        // mPredatorVsPredator keeps apart.
        createObjectDef(constraints, name, "Wolf", RandInt(minNumberPerPack, maxNumberPerPack), minDistance, maxDistance)
            .PlaceAtLoc(0, xLocFraction, zLocFraction, desiredCount);
    }

    void createDangerousOrHerdables(List<Constraint> constraints, string name, int desiredCount, float minDistance, float maxDistance,
                                    float xLocFraction, float zLocFraction)
    {
        // Boar, one to a group, is the type that mDangerousVsDangerous spaces out.
        createObjectDef(constraints, name, "Boar", 1, minDistance, maxDistance).PlaceAtLoc(0, xLocFraction, zLocFraction, desiredCount);
    }

    void createStragglerTrees(List<Constraint> constraints, string name, int desiredCount, float minDistance, float maxDistance,
                              float xLocFraction, float zLocFraction)
    {
        createObjectDef(constraints, name, "Tree", 1, minDistance, maxDistance).PlaceAtLoc(0, xLocFraction, zLocFraction, desiredCount);
    }

    void createBerryTrees(List<Constraint> constraints, string name, int desiredCount, int bushesPerGroup, float minDistance, float maxDistance,
                          float xLocFraction, float zLocFraction)
    {
        // bushesPerGroup becomes the item count, so each placement puts that many BerryBush.
        createObjectDef(constraints, name, "BerryBush", bushesPerGroup, minDistance, maxDistance).PlaceAtLoc(0, xLocFraction, zLocFraction, desiredCount);
    }

    void createShoreFish(List<Constraint> constraints, string name, int desiredCount, float minDistance, float maxDistance,
                         float xLocFraction, float zLocFraction)
    {
        // Shore fish differ from water fish only in the constraints the caller passes.
        createWaterFish(constraints, name, desiredCount, minDistance, maxDistance, xLocFraction, zLocFraction);
    }

    void createWaterFish(List<Constraint> constraints, string name, int desiredCount, float minDistance, float maxDistance,
                         float xLocFraction, float zLocFraction)
    {
        createObjectDef(constraints, name, "Resource_Fish", 1, minDistance, maxDistance).PlaceAtLoc(0, xLocFraction, zLocFraction, desiredCount);
    }

    // The ObjectDef that the placement helpers share: one item type, its distances (fractions of the
    // side) and constraints.
    ObjectDef createObjectDef(List<Constraint> constraints, string name, string type, int itemCount, float minDistance, float maxDistance)
    {
        // Both distances go through XFractionToMeters, so they are measured against the x side:
        // 0.04375 on an 800 m map is 35 m.
        ObjectDef def = new ObjectDef(name);
        def.AddItem(type, itemCount, 0.0f);
        def.SetMinDistance(XFractionToMeters(minDistance));
        def.SetMaxDistance(XFractionToMeters(maxDistance));
        if (constraints != null)
        {
            foreach (Constraint c in constraints)
                def.AddConstraint(c);
        }
        return def;
    }

    // The Area that the river, shallow, forest and player helpers share. A negative fraction on either
    // axis means no fixed location is set.
    Area createArea(List<Constraint> constraints, string name, float minSize, float maxSize, float coherence, float xLocFraction, float zLocFraction)
    {
        Area area = new Area(name);
        area.SetSize(minSize, maxSize);
        area.SetCoherence(coherence);
        // Only negative values skip the location, so 0 is still a valid edge position; callers
        // pass -1 for none.
        if (xLocFraction >= 0 && zLocFraction >= 0)
            area.SetLocation(xLocFraction, zLocFraction);
        if (constraints != null)
        {
            foreach (Constraint c in constraints)
                area.AddConstraint(c);
        }
        return area;
    }
}
