/*
 * Analyses a map by cloning it and exploring every key route from the clone in the constructor.
 * GetResult then summarises the routes that were found.
 */
using System.Collections.Generic;

using Assets.HiWordSDK.SDK.MapAnalytics;



namespace SelbeRix.Word

{    

    /// <summary>

    /// 对地图进行解析

    /// </summary>

    public class MapInfoAnalyticsTool

    {

        /// <summary>

        /// 地图模型

        /// </summary>

        public MapInfo MapCloneInfo { get; private set; }



        public List<KeyPathRecorder> UseKeyPathRecorderList = new List<KeyPathRecorder>();





        /// <summary>
        /// All exploration happens here, so constructing the tool runs the full search before it
        /// returns.
        /// </summary>
        public MapInfoAnalyticsTool(MapInfo mapTarget)

        {

            MapCloneInfo = (MapInfo)mapTarget.Clone();

            ExplorePaths();

        }



        private void ExplorePaths()

        {

            // Root route: step 0, an empty path, and the shared list that every branch also uses.
            KeyPathRecorder rootRecorder = new KeyPathRecorder(MapCloneInfo, UseKeyPathRecorderList, 0, new List<ContentInfo[]>());



            UseKeyPathRecorderList.Add(rootRecorder);

            rootRecorder.StartUseKey(MapCloneInfo);           

        }



        public MapAnalyticsResult GetResult()

        {

            MapAnalyticsResult result = new MapAnalyticsResult();



            result.MapCloneInfo = MapCloneInfo;





            // Fixed at 100; nothing here changes it.
            result.HighScore = 100;


            //死亡路线计数
            int count = 0;

            for (int i = 0; i < UseKeyPathRecorderList.Count; i++)

            {

                if (UseKeyPathRecorderList[i].isNokey)

                {

                    count++;

                }

            }



            result.NoPathCount = count;

            // DeathRate is dead ends over all routes; for example, 3 of 12 recorders gives 0.25.
            // The root is always in the list, so the divisor is at least one.
            result.PathCount = UseKeyPathRecorderList.Count;

            //死亡率

            result.DeathRate = (float)count / UseKeyPathRecorderList.Count;



            result.UseKeyPathRecorderList = UseKeyPathRecorderList;





            return result;

        }



    }

}
