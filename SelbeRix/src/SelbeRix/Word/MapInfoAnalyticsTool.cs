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



        public List<KeyPathRecoder> UseKeyPathRecoderList = new List<KeyPathRecoder>();





        public MapInfoAnalyticsTool(MapInfo mapTarget)

        {

            // Analysis runs on a clone, so the explored key uses never change the caller's map.
            MapCloneInfo = (MapInfo)mapTarget.Clone();

            Test();

        }



        private void Test()

        {

            // This hint list is computed but never read, because the root recorder fetches its own
            // hints.
            List<ContentInfo[]> keylist = MapCloneInfo.Hint();

            KeyPathRecoder arg = new KeyPathRecoder(MapCloneInfo, UseKeyPathRecoderList, 0, new List<ContentInfo[]>());



            UseKeyPathRecoderList.Add(arg);

            arg.StartUseKey(MapCloneInfo);           

        }



        public MapAnalyticsResult GetResult()

        {

            MapAnalyticsResult result = new MapAnalyticsResult();



            result.MapCloneInfo = MapCloneInfo;





            result.HighScore = 100;


            //死亡路线计数
            int count = 0;

            for (int i = 0; i < UseKeyPathRecoderList.Count; i++)

            {

                if (UseKeyPathRecoderList[i].isNokey)

                {

                    count++;

                }

            }



            result.NoPathCount = count;

            result.PathCount = UseKeyPathRecoderList.Count;

            //死亡率

            result.DeathRate = (float)count / (float)UseKeyPathRecoderList.Count;



            result.UseKeyPathRecoderList = UseKeyPathRecoderList;





            return result;

        }



    }

}
