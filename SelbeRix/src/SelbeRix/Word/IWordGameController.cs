/*
 * Contract for a level's rules: Init builds the map from level data, then hints, key uses, undo
 * and shuffles act on CurrentMapInfo. Keys and ReverseRate describe the words, and GetMapAnalytics
 * reports on the map as it stands.
 */
using System;
using System.Collections.Generic;

namespace SelbeRix.Word
{
    /// <summary>
    /// The rules of one level, driven by LevelData.
    /// </summary>
    public interface IWordGameController
    {
        List<KeyInfo> Keys { get; }

        MapInfo CurrentMapInfo { get; }

        float ReverseRate { get; }

        String Version { get; }

        void Init(int mapX, int mapY, int mapId, int id, int themeId, string themeName, List<KeyInfo> keys, List<ContentInfo> maps);

        List<ContentInfo[]> SuperHint();

        List<ContentInfo[]> Hint();

        bool UseKey(TileInfo[] tiles);

        bool TryUseKey(TileInfo[] tiles);

        bool GoBack();

        void Shuffle(float shuffleNoKeyRateMin, float shuffleNoKeyRateMax, int shuffleCount);

        void ShuffleByTemplate(float shuffleNoKeyRateMin, float shuffleNoKeyRateMax, int shuffleCount);

        MapAnalyticsResult GetMapAnalytics();
    }
}
