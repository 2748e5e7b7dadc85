/*
 * Tallies what a level's board contains and looks up threat weights by ID. GetLevelDataOverview
 * scans the cell grid, then tile decorations, grid decorations and special entities. It adds up
 * hit points per asset name in a LevelDataCrawlerResult and also counts random and fillable cells.
 * PopulateThreatData turns a threat list into a map from name to weight, which callers match
 * against the result's names.
 */
using System;
using System.Collections.Generic;
using Fentaza.Dreamscapes;
using UnityEngine;

namespace Fentaza.Dreamscapes.Utility
{
    public class LevelDataCrawlerUtility
    {
        /// <summary>
        /// Cells are indexed [column, row], so TilePropertiesArray must be at least Column by Row.
        /// Hit points from all four sources go under the asset's name, so a piece and a decoration
        /// with the same name share one entry.
        /// </summary>
        public static LevelDataCrawlerResult GetLevelDataOverview(LevelData levelData)
        {
            string emptyData = "None";
            LevelDataCrawlerResult levelDataOverview = new LevelDataCrawlerResult();

            IHealth healthData = null;

            int columnCount = levelData.Column;
            int rowCount = levelData.Row;

            TileEntityData tileData = null;
            for (int x = 0; x < columnCount; x++)
            {
                for (int y = 0; y < rowCount; y++)
                {
                    // Random cells are only counted, and their entity is never read. A non-random
                    // cell counts as a piece only when it holds tile data whose name isn't "None"
                    // on a moveable grid; every other non-random cell counts as fillable. For
                    // example, a 2x2 board with one random cell, one moveable cell holding a piece
                    // of health 3, and two empty cells gives randomCount 1, fillableCount 2 and an
                    // entry of 3 for that piece.
                    if (levelData.TilePropertiesArray[x, y].IsRandom == false)
                    {
                        tileData = levelData.TilePropertiesArray[x, y].TileEntityData;

                        if (tileData != null && tileData.TileData.dataName.Equals(emptyData) == false && levelData.TilePropertiesArray[x, y].GridData.moveable == true)
                        {
                            int hpCount = 0;
                            if (tileData != null)
                            {
                                // The tile entity is read through IHealth, so its Health is the
                                // weight added for the piece.
                                healthData = tileData;
                                hpCount = healthData.Health;
                            }
                            else
                            {
                                hpCount = 1;
                            }

                            levelDataOverview.Add(tileData.TileData, hpCount);
                        }
                        else
                        {
                            // HP of fillable = 1
                            levelDataOverview.fillableCount++;
                        }
                    }
                    else
                    {
                        levelDataOverview.randomCount ++;
                    }
                }
            }

            TileDecorationEntityData decor = null;
            for (int x = 0; x < columnCount; x++)
            {
                for (int y = 0; y < rowCount; y++)
                {
                    // Every decoration on every cell adds its own Health, whether the cell is
                    // random or fillable, so two decorations of health 2 with one name make that
                    // entry 4.
                    int decorCount = levelData.TilePropertiesArray[x, y].TileDecorationDatas.Count;
                    for (int s = 0; s < decorCount; s++)
                    {
                        decor = levelData.TilePropertiesArray[x, y].TileDecorationDatas[s];
                        int hpCount = 0;
                        if (decor != null)
                        {
                            healthData = decor;
                            hpCount = healthData.Health;
                        }
                        else
                        {
                            hpCount = 1;
                        }

                        levelDataOverview.Add(decor.entityData, hpCount);
                    }
                }
            }

            GridDecorationEntityData gridDecor = null;
            for (int x = 0; x < columnCount; x++)
            {
                for (int y = 0; y < rowCount; y++)
                {
                    // Grid decorations are tallied the same way, under their entityData name.
                    int decorCount = levelData.TilePropertiesArray[x, y].GridDecorationDatas.Count;
                    for (int s = 0; s < decorCount; s++)
                    {
                        gridDecor = levelData.TilePropertiesArray[x, y].GridDecorationDatas[s];
                        int hpCount = 0;
                        if (gridDecor != null)
                        {
                            healthData = gridDecor;
                            hpCount = healthData.Health;
                        }
                        else
                        {
                            hpCount = 1;
                        }

                        levelDataOverview.Add(gridDecor.entityData, hpCount);
                    }
                }
            }

            int specialEntityCount = levelData.specialEntities.Count;
            EntityBehaviourData specialEntity = null;
            for (int s = 0; s < specialEntityCount; s++)
            {
                specialEntity = levelData.specialEntities[s];

                int hpCount = 0;
                // A special entity that doesn't implement IHealth counts as one hit point.
                if (specialEntity is IHealth)
                {
                    healthData = (IHealth)specialEntity;
                    hpCount = healthData.Health;
                }
                else
                {
                    hpCount = 1;
                }

                levelDataOverview.Add(specialEntity.entityData, hpCount);
            }

            string str = string.Empty;
            str += string.Format("Random : {0:0}\n", levelDataOverview.randomCount);
            str += string.Format("Fillable : {0:0}\n", levelDataOverview.fillableCount);
            foreach (var item in levelDataOverview.levelDataBoardData)
            {
                str += string.Format("{0} : {1:0}\n", item.Key, item.Value);
            }

            return levelDataOverview;
        }

        /// <summary>
        /// Keeps the first threat value seen for each ID and ignores later entries with the same
        /// ID, so a list with Crate=5 followed by Crate=9 maps Crate to 5.
        /// </summary>
        public static Dictionary<string, int> PopulateThreatData(List<ThreatData> threatData)
        {
            Dictionary<string, int> dataCollection = new Dictionary<string, int>();
            int count = threatData.Count;
            for (int i = 0; i < count; i++)
            {
                if (dataCollection.ContainsKey(threatData[i].ID) == false)
                {
                    dataCollection.Add(threatData[i].ID, threatData[i].threat);
                }
            }

            return dataCollection;
        }
    }

    /// <summary>
    /// Holds the result of one board scan: hit points per asset name, plus counts of random and
    /// fillable cells.
    /// </summary>
    public class LevelDataCrawlerResult
    {
        public int randomCount;
        public int fillableCount;

        public LevelDataCrawlerResult()
        {
            this.levelDataBoardData = new Dictionary<string, int>();
        }

        public Dictionary<string, int> levelDataBoardData{ get; private set; }

        public bool ContainData(AbstractAssetData data)
        {
            return this.levelDataBoardData.ContainsKey(data.dataName);
        }

        /// <summary>
        /// A new name starts at zero before hpCount is added, so repeated calls add up; with no
        /// hpCount given, the call adds 1.
        /// </summary>
        public void Add(AbstractAssetData data, int hpCount = 1)
        {
            if (this.ContainData(data) == false)
            {
                this.levelDataBoardData.Add(data.dataName, 0);
            }

            this.levelDataBoardData[data.dataName]+= hpCount;
        }

        /// <summary>
        /// Sums every named entry, then adds each random and fillable cell as one point; entries of
        /// 4 and 3 with 1 random and 2 fillable cells give 10.
        /// </summary>
        public int TotalHP
        {
            get 
            {
                int totalHP = 0;
                foreach (var item in this.levelDataBoardData)
                {
                    totalHP += item.Value;
                }

                totalHP += this.randomCount;
                totalHP += this.fillableCount;

                return totalHP;
            }
        }
    }
}
