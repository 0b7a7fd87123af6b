namespace SelbeRix.Word.WordMJ
{
    /// <summary>
    /// Lays one key's letters on the map along the template slots from addIndexTemplate on.
    /// </summary>
    public interface IAddContentPolicy
    {
        void AddContent(MapInfo mapInfo, KeyInfo key, int addIndexTemplate, TileInfo[] mapTemplate);
    }
}
