/*
 * Holds the cinematic target lists by id and can seed that list from a JSON quest file, keyed by
 * quest id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using Com.LuisPedroFonseca.ProCamera2D;
using Dreamscapes.Quest;
using Newtonsoft.Json;
using UnityEngine;

namespace Fentaza.Dreamscapes.Environment
{
    public class CinematicsModel : MonoBehaviour
    {
        [SerializeField] TextAsset jsonData;
        [SerializeField] List<CinematicsData> cinematicsDatas;

        /// <summary>
        /// Returns null when no entry has the id.
        /// </summary>
        public CinematicsData GetData(string id)
        {
            return cinematicsDatas.Find((d) => d.Id == id);
        }

        [Inspect]
        public void FetchData()
        {
            string jsonString = jsonData.text;
            List<global::Dreamscapes.Quest.Quest> fetchedDatas = JsonConvert.DeserializeObject<List<global::Dreamscapes.Quest.Quest>>(jsonString);
            for (int i = 0; i < fetchedDatas.Count; i++)
            {
                global::Dreamscapes.Quest.Quest fetchedData = fetchedDatas[i];
                if (! cinematicsDatas.Exists((d) => fetchedData.questId == d.Id))
                {
                    CinematicsData newData = new CinematicsData()
                    {
                        Id = fetchedDatas[i].questId
                    };
                    cinematicsDatas.Add(newData);
                }
            }

            SortByString();
        }

        [Inspect]
        public void SortByString()
        {
            cinematicsDatas = cinematicsDatas.OrderBy((d) => d.Id).ToList();
        }
    }
}
