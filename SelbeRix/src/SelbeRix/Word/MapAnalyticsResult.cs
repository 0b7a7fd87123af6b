/*
 * Summary of a map analysis: the analysed clone, route counts, dead-end ratio, a score and every
 * explored route.
 */
using Assets.HiWordSDK.SDK.MapAnalytics;


using System.Collections.Generic;



namespace SelbeRix.Word

{
    public class MapAnalyticsResult

    {

        public MapInfo MapCloneInfo;

        public int NoPathCount;

        public int PathCount;

        public float DeathRate;

        public int HighScore;

        public List<KeyPathRecorder> UseKeyPathRecorderList;

    }

}
