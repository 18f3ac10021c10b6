/*
 * Builds the starting terrain. Generate(Game) sets the four corner heights of each tile's first
 * layer from three octaves of Perlin noise, flattens land above sea level, adds a water layer to
 * each tile, and records the land and water layers. PostGenerate then sorts land layers that are
 * not fully below sea level into sand and non-sand lists. GenerateResourcesv2 reads landLayers, so
 * it depends on Generate having filled it; it grows resource patches around random land layers,
 * levels each patch to its lowest corner-0 height and smooths touching corners of neighbouring
 * tiles.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class TerrainGen0 : TerrainGen
{
    /// <summary>
    /// Filled by Generate with the first layer of every tile, and used by GenerateResourcesv2 to
    /// pick patch starts.
    /// </summary>
    private List<FloorTileLayer> landLayers = new List<FloorTileLayer>();

    /// <summary>
    /// Filled by Generate with the water layer made for each tile.
    /// </summary>
    private List<FloorTileLayer> seaLayers;

    // Sand/dunes
    private List<FloorTileLayer> sandLayers = new List<FloorTileLayer>();
    // Land that is not on a dune
    private List<FloorTileLayer> nonSandLayers = new List<FloorTileLayer>();

    public void Generate(FloorData floorData, MapGenerationSettings settings, Game.Mode gameMode)
    {
        
    }

    public void GenerateEntities(FloorData floorData, MapGenerationSettings settings)
    {

    }

    public void Generate(Game game)
    {
        float tmStart = Time.realtimeSinceStartup;

        // Grid step for the loops; a value of 1 visits every tile.
        int df = 1;

        // Final multiplier on the summed noise, so a raw sum of 610 becomes a corner height of 61.
        float heightScale = .1f * 1f;

        FloorTile[,] tiles = game.floorData.tiles;

        // 1st scale divider
        float s1 = 12f;
        // 1st height multiplier
        float h1 = 400f;

        // 2nd scale divider (to add variation)
        float s2 = 7f;
        // 2nd height multiplier
        float h2 = 100f;

        // 3rd scale divider (to add more variation)
        float s3 = 60f;
        // 3rd height multiplier
        float h3 = 50f;

        // Random offsets move the sampling window to a different area of the noise field, so each
        // call yields a different map.
        float xOff = UnityEngine.Random.Range(0f, 999999f);

        float zOff = UnityEngine.Random.Range(0f, 999999f);

        landLayers = new List<FloorTileLayer>();
        seaLayers = new List<FloorTileLayer>();

        int width = game.floorData.width;

        int height = game.floorData.height;

        for (int i = 0; i < width; i += df)
        {
            for (int j = 0; j < height; j += df)
            {
                FloorTile currentFloorTile = tiles[i, j];

                FloorTileLayer landLayer = currentFloorTile.layers[0];

                // Corner k sits at (i + cornerOffsetX[k], j + cornerOffsetZ[k]): corners 0 and 1
                // lie on the j + 1 edge, corners 2 and 3 on the j edge, and corners 1 and 3 at i +
                // 1. Neighbouring tiles sample the same lattice points for the corners they share,
                // so those heights match.
                int[] cornerOffsetX = new int[4]
                {
                    0, 1,
                    0, 1,
                };

                int[] cornerOffsetZ = new int[4]
                {
                    1, 1,
                    0, 0,
                };

                for (int k = 0; k < 4; k++)
                {
                    float offsetX = xOff + i + cornerOffsetX[k];

                    float offsetZ = zOff + j + cornerOffsetZ[k];

                    // PerlinNoise gives about 0 to 1. The first octave adds up to 400, the second
                    // -50 to +50, and the third is squared for up to 2500. For example, samples of
                    // 0.5, 0.6 and 0.4 give 200 + 10 + 400 = 610.
                    int corner = Mathf.RoundToInt(Mathf.PerlinNoise((float)offsetX / s1, (float)offsetZ / s1) * h1);

                    corner += Mathf.RoundToInt((Mathf.PerlinNoise((float)offsetX / s2, (float)offsetZ / s2) - 0.5f) * h2);

                    float noise3 = Mathf.PerlinNoise((float)offsetX / s3, (float)offsetZ / s3) * h3;

                    corner += Mathf.RoundToInt(noise3 * noise3);
                    
                    corner = Mathf.RoundToInt(corner * heightScale);

                    // Example: a corner 41 above sea level ends up floor(41 / 2) = 20 above it;
                    // corners at or below sea level are kept as they are.
                    if (corner > FloorData.seaLevel)
                    {
                        // Halve the height above sea level to flatten terrain on land
                        corner = FloorData.seaLevel + Mathf.FloorToInt((corner - FloorData.seaLevel) / 2f);
                    }

                    // Upper heights are confirmed once, after all four corners are set, rather
                    // than after each corner.
                    landLayer.SetCornerHeight(null, k, corner, false, true, false);
                }

                landLayer.ConfirmUpperHeights(true);

                FloorTileLayer waterLayer = currentFloorTile.InitWaterLayer(FloorData.seaLevel, landLayer);

                seaLayers.Add(waterLayer);

                landLayers.Add(landLayer);

                currentFloorTile.OnGeneration();
            }
            
        }
        // tiles is the same array taken from floorData, so this puts back the array that was
        // edited in place.
        game.floorData.tiles = tiles;
        
        Debug.Log("#TIMERS# Terrain generation took: " + (Time.realtimeSinceStartup - tmStart));
    }

    public void PostGenerate(Game game)
    {
        int width = game.floorData.width;
        int height = game.floorData.height;
        
        float tmStart = Time.realtimeSinceStartup;
        
        // Set up sand layer cache 
        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                List<FloorTileLayer> layers = game.floorData.tiles[i, j].layers;
                
                int layerCount = layers.Count;
                // Walks each tile's layers from last to first, keeping only land layers that are
                // not fully below sea level.
                while (layerCount-- > 0)
                {
                    FloorTileLayer layer = layers[layerCount];
                    if (layer.type == FloorTileLayer.Type.LAND && !layer.IsFullyBelowSeaLevel())
                    {
                        // Layers whose terrainType1 is Sand go to sandLayers; all other qualifying
                        // land goes to nonSandLayers.
                        if (layer.terrainType1 == TerrainId.Sand)
                        {
                            sandLayers.Add(layer);
                        }
                        else
                        {
                            nonSandLayers.Add(layer);
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Each of numPatches patches starts at a random land layer and makes resourceCount placement
    /// attempts. Random.Range with int bounds excludes its upper bound, so the count runs from
    /// minSize to maxSize - 1. startLayer never changes, so placed layers are the start layer, the
    /// top solid layer of an adjacent tile, or a neighbour of such a layer.
    /// </summary>
    private void GenerateResourcesv2(NaturalResourceID resourceTypeId, int numPatches, int minSize, int maxSize)
    {
        for (int i = 0; i < numPatches; i++)
        {
            // Create a centralised lump of resources of certain size
            int lowestResourceHeight = 10000;
            // A set, so a layer chosen more than once is levelled and refreshed only once per pass
            // over it.
            HashSet<FloorTileLayer> layersWithResources = new HashSet<FloorTileLayer>();
            
            FloorTileLayer startLayer = landLayers[UnityEngine.Random.Range(0, landLayers.Count)];
            
            int resourceCount = UnityEngine.Random.Range(minSize, maxSize);

            for (int j = 0; j < resourceCount; j++)
            {
                // Range(0, 5) returns 0 to 4, so four times in five the attempt goes to an
                // adjacent tile, and otherwise to startLayer itself.
                if (UnityEngine.Random.Range(0, 5) > 0)
                {
                    // Pick a random adjacent tile and use its top solid layer
                    FloorIntVector2 dir = FloorIntVector2.CreateFromRotationInt(UnityEngine.Random.Range(0, 4));
                    FloorTile adjacentFloorTile = Game.instance.floorData.GetFloorTile(startLayer.coord + dir);

                    if (adjacentFloorTile != null)
                    {
                        FloorTileLayer adjacentLayer = adjacentFloorTile.GetTopSolidLayer();

                        if (adjacentLayer != null)
                        {
                            // Sometimes move on to a random neighbour of that layer
                            if (UnityEngine.Random.Range(0, 10) > 4)
                            {
                                adjacentLayer = adjacentLayer.GetNeighbour(FloorIntVector2.CreateFromRotationInt(UnityEngine.Random.Range(0, 4)));
                            }

                            if (adjacentLayer != null && adjacentLayer.TryAddNaturalResource(resourceTypeId))
                            {
                                // Every placed layer is set to the lowest corner-0 height seen so
                                // far, and a new low re-levels the earlier layers, so the patch
                                // ends flat at its minimum. Example: layers at 30, 25 and 28
                                // become 30, then 25 and 25, then 25, 25 and 25.
                                if (adjacentLayer.upperHeightData[0] < lowestResourceHeight)
                                {
                                    // The layer that sets the new low is levelled along with the
                                    // previously added layers.
                                    lowestResourceHeight = adjacentLayer.upperHeightData[0];

                                    // We found a new lower resource, so have to update all previously added too
                                    foreach (FloorTileLayer layer in layersWithResources)
                                    {
                                        layer.SetTileHeight(BuildingBaseOffset.AutoAdjustType.DEFAULT, lowestResourceHeight);
                                        layer.ConfirmUpperHeights(true);
                                    }
                                    adjacentLayer.SetTileHeight(BuildingBaseOffset.AutoAdjustType.DEFAULT, lowestResourceHeight);
                                    adjacentLayer.ConfirmUpperHeights(true);
                                }
                                else
                                {
                                    // Just the one layer to sort
                                    adjacentLayer.SetTileHeight(BuildingBaseOffset.AutoAdjustType.DEFAULT, lowestResourceHeight);
                                    adjacentLayer.ConfirmUpperHeights(true);
                                }
                                layersWithResources.Add(adjacentLayer);
                            }
                        }
                    }
                }
                else
                {
                    if (startLayer.TryAddNaturalResource(resourceTypeId))
                    {
                        // Same levelling rule as for adjacent layers, applied to the start layer.
                        if (startLayer.upperHeightData[0] < lowestResourceHeight)
                        {
                            lowestResourceHeight = startLayer.upperHeightData[0];
                            
                            // We found a new lower resource, so have to update all previously added too
                            foreach (FloorTileLayer layer in layersWithResources)
                            {
                                layer.SetTileHeight(BuildingBaseOffset.AutoAdjustType.DEFAULT, lowestResourceHeight);
                                layer.ConfirmUpperHeights(true);
                            }
                            startLayer.SetTileHeight(BuildingBaseOffset.AutoAdjustType.DEFAULT, lowestResourceHeight);
                            startLayer.ConfirmUpperHeights(true);
                        }
                        else
                        {
                            startLayer.SetTileHeight(BuildingBaseOffset.AutoAdjustType.DEFAULT, lowestResourceHeight);
                            startLayer.ConfirmUpperHeights(true);
                        }

                        layersWithResources.Add(startLayer);
                    }
                }
            }

            // A neighbouring corner closer than 5 to the matching corner of a resource layer is
            // pulled level with it; larger steps are left alone. Example: a resource corner at 40
            // pulls a neighbour corner at 43 down to 40, but not one at 46.
            int maxDiff = 5;
            
            // Flatten the terrain out a bit so it doesn't look rugged per resource
            foreach (FloorTileLayer layer in layersWithResources)
            {
                List<FloorIntVector2> directions = FloorIntVector2.GetDirections();
                
                foreach (FloorIntVector2 dir in directions)
                {
                    FloorTile adjacentFloorTile = Game.instance.floorData.GetFloorTile(layer.coord + dir);

                    if (adjacentFloorTile != null)
                    {
                        FloorTileLayer adjacentLayer = adjacentFloorTile.GetTopSolidLayer();

                        // Neighbouring layers that have an occupier are not reshaped.
                        if(adjacentLayer.occupier != null)
                        {
                            continue;
                        }
                        
                        // Each branch pairs the two neighbour corners that touch this layer's
                        // shared edge, using the corner layout from Generate. For instance, the
                        // west neighbour's corners 1 and 3 meet this layer's corners 0 and 2.
                        if (dir == FloorIntVector2.WEST)
                        {
                            if (Mathf.Abs(adjacentLayer.renderUpperHeightData[1] - layer.renderUpperHeightData[0]) < maxDiff)
                            {
                                // Sculp the adjacent corners inline with the layer
                                AdjustResourceCorner(adjacentLayer, 1, layer.renderUpperHeightData[0]);
                            }
                            if (Mathf.Abs(adjacentLayer.renderUpperHeightData[3] - layer.renderUpperHeightData[2]) < maxDiff)
                            {
                                // Sculp the adjacent corners inline with the layer
                                AdjustResourceCorner(adjacentLayer, 3, layer.renderUpperHeightData[2]);
                            }
                        }
                        else if (dir == FloorIntVector2.EAST)
                        {
                            if (Mathf.Abs(adjacentLayer.renderUpperHeightData[0] - layer.renderUpperHeightData[1]) < maxDiff)
                            {
                                AdjustResourceCorner(adjacentLayer, 0, layer.renderUpperHeightData[1]);
                            }
                            if (Mathf.Abs(adjacentLayer.renderUpperHeightData[2] - layer.renderUpperHeightData[3]) < maxDiff)
                            {
                                AdjustResourceCorner(adjacentLayer, 2, layer.renderUpperHeightData[3]);
                            }
                        }
                        else if (dir == FloorIntVector2.NORTH)
                        {
                            if (Mathf.Abs(adjacentLayer.renderUpperHeightData[2] - layer.renderUpperHeightData[0]) < maxDiff)
                            {
                                AdjustResourceCorner(adjacentLayer, 2, layer.renderUpperHeightData[0]);
                            }
                            if (Mathf.Abs(adjacentLayer.renderUpperHeightData[3] - layer.renderUpperHeightData[1]) < maxDiff)
                            {
                                AdjustResourceCorner(adjacentLayer, 3, layer.renderUpperHeightData[1]);
                            }
                        }
                        else if (dir == FloorIntVector2.SOUTH)
                        {
                            if (Mathf.Abs(adjacentLayer.renderUpperHeightData[0] - layer.renderUpperHeightData[2]) < maxDiff)
                            {
                                AdjustResourceCorner(adjacentLayer, 0, layer.renderUpperHeightData[2]);
                            }
                            if (Mathf.Abs(adjacentLayer.renderUpperHeightData[1] - layer.renderUpperHeightData[3]) < maxDiff)
                            {
                                AdjustResourceCorner(adjacentLayer, 1, layer.renderUpperHeightData[3]);
                            }
                        }
                    }
                }
            }

            // Refresh the floor for each resource layer
            foreach(FloorTileLayer layer in layersWithResources)
            {
                layer.occupier.occupierData.RefreshFloor();
            }
        }
    }

    /// <summary>
    /// Moves every layer corner that GetVertexSculptLayers returns for this corner to targetHeight.
    /// Each corner is adjusted by its difference from its current render height, so a corner at 43
    /// with a target of 40 gets -3.
    /// </summary>
    private void AdjustResourceCorner(FloorTileLayer layer, int sculptCornerIndex, int targetHeight)
    {
        List<FloorTileLayerCorner> vertexSculptLayers = InputSculptState.GetVertexSculptLayers(layer, sculptCornerIndex);
        
        for (int i = 0; i < vertexSculptLayers.Count; i++)
        {
            FloorTileLayerCorner flayerCorner = vertexSculptLayers[i];
            
            flayerCorner.layer.AdjustCornerHeight(flayerCorner.cornerIndex, targetHeight - flayerCorner.layer.renderUpperHeightData[flayerCorner.cornerIndex], false, false, false);
            // Heights are confirmed after each corner change, as elsewhere in this file.
            flayerCorner.layer.ConfirmUpperHeights(true);
        }
    }
}
