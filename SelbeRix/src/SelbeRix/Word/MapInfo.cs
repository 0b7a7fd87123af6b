/*
 * Models a level's grid. Tiles lists every cell coordinate, CurrentMapContentList holds the placed
 * pieces with their own X and Y, and Keys and StepUsedKeyList carry key state. The queries are
 * linear scans that match coordinates, finding a piece or a tile at a distance of some cells up,
 * down, left or right, where Up adds to Y and Right adds to X. NewContentInfoIntoTile and
 * MoveContentInfo change the piece list or a piece's position. GetCutFirstMoveTileList combines
 * CheckTileHasContent and GetTileInfoByDirection to collect the destination cells for a sideways
 * shift.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelbeRix.Word
{
    // 地图
    public class MapInfo : ICloneable
    {
        /// <summary>
        /// One entry per cell, built by the main constructor. The parameterless constructor leaves
        /// it null.
        /// </summary>
        public List<TileInfo> Tiles;
        // 是否使用8字Key
        public bool UseKeyByWay8
        {
            // Constant, no state affects it.
            get { return true; }
        }

        public int MapId { get; set; }
        public int MapX { get; set; }
        public int MapY { get; set; }
        public List<ContentInfo> CurrentMapContentList { get; set; }
        public List<KeyInfo> Keys { get; set; }
        public List<int[]> StepUsedKeyList { get; set; }

        /// <summary>
        /// Integer half of MapX. For MapX 5 the centre column is 2, and for MapX 6 it is 3.
        /// GetCutFirstMoveTileList treats X &lt;= Center as the left half.
        /// </summary>
        public int Center
        {
            get { return MapX / 2; }
        }

        /// <summary>
        /// Stores keys and maps by reference. A null piece list becomes an empty one, so the scans
        /// below never meet null there.
        /// </summary>
        public MapInfo(int mapX, int mapY, int mapId, List<KeyInfo> keys, List<ContentInfo> maps)
        {
            this.MapX = mapX;
            this.MapY = mapY;
            this.MapId = mapId;
            this.Keys = keys;
            this.CurrentMapContentList = maps;
            if (CurrentMapContentList == null)
            {
                CurrentMapContentList = new List<ContentInfo>();
            }

            Tiles = new List<TileInfo>();
            // Builds MapX * MapY tiles, column by column. For example, a 2 x 3 map gives
            // (0,0),(0,1),(0,2),(1,0),(1,1),(1,2). A zero or negative size gives no tiles.
            for (int x = 0; x < mapX; x++)
            {
                for (int y = 0; y < mapY; y++)
                {
                    Tiles.Add(new TileInfo() { X = x, Y = y });
                }
            }

            StepUsedKeyList = new List<int[]>();
        }

        /// <summary>
        /// Leaves every member null. Clone uses it and fills the fields itself.
        /// </summary>
        public MapInfo()
        {
        }

        /// <summary>
        /// The copy shares the same Tiles list as the source. The piece list and the keys are
        /// rebuilt from each item's Clone. Keys stays null when the source has none, while the
        /// copy's piece list is never null.
        /// </summary>
        public object Clone()
        {
            MapInfo mapInfo = new MapInfo();
            mapInfo.Tiles = this.Tiles;
            mapInfo.MapX = this.MapX;
            mapInfo.MapY = this.MapY;
            mapInfo.MapId = this.MapId;
            // A new list holding the same int arrays, so changing an array's contents shows in
            // both copies, while adding or removing entries does not.
            mapInfo.StepUsedKeyList = this.StepUsedKeyList.ToArray().ToList();
            if (Keys != null)
            {
                List<KeyInfo> newKeys = new List<KeyInfo>();
                for (int i = 0; i < this.Keys.Count; i++)
                {
                    newKeys.Add((KeyInfo) this.Keys[i].Clone());
                }

                mapInfo.Keys = newKeys;
            }

            mapInfo.CurrentMapContentList = new List<ContentInfo>();
            if (CurrentMapContentList != null)
            {
                for (int i = 0; i < CurrentMapContentList.Count; i++)
                {
                    mapInfo.CurrentMapContentList.Add((ContentInfo) CurrentMapContentList[i].Clone());
                }
            }

            return mapInfo;
        }


        /// <summary>
        /// Counts the pieces whose X equals the tile's column, ignoring Y. For example, pieces at
        /// (1,0),(1,3),(2,0) give 2 for any tile in column 1. With no pieces it gives 0.
        /// </summary>
        public int GetCurrentHighInCol(TileInfo contentInfo)
        {
            if (CurrentMapContentList != null && CurrentMapContentList.Count > 0)
            {
                int index = 0;
                for (int i = 0; i < CurrentMapContentList.Count; i++)
                {
                    if (CurrentMapContentList[i].X == contentInfo.X)
                    {
                        index += 1;
                    }
                }

                return index;
            }

            return 0;
        }

        // 根据Tile和Direction获取唯一内容
        public ContentInfo GetContentInfoByTileInfoDirection(TileInfo tileInfo, Direction direction,
            int distance = 1)
        {
            // Returns the first piece found at the offset cell. Up adds distance to Y and Down
            // subtracts it, Left subtracts from X and Right adds. For example, tile (2,3) with
            // Left and distance 2 looks for a piece at (0,3). Nothing there, an empty list or
            // another direction value gives null. A null tile throws inside the try, and the catch
            // gives null.
            if (CurrentMapContentList != null && CurrentMapContentList.Count > 0)
            {
                try
                {
                    switch (direction)
                    {
                        case Direction.Up:
                        {
                            for (int i = 0; i < CurrentMapContentList.Count; i++)
                            {
                                if (CurrentMapContentList[i].X == tileInfo.X &&
                                    CurrentMapContentList[i].Y == tileInfo.Y + distance)
                                {
                                    return CurrentMapContentList[i];
                                }
                            }
                        }
                            // A failed scan breaks out of the switch and reaches the final return
                            // null.
                            break;
                        case Direction.Down:
                        {
                            for (int i = 0; i < CurrentMapContentList.Count; i++)
                            {
                                if (CurrentMapContentList[i].X == tileInfo.X &&
                                    CurrentMapContentList[i].Y == tileInfo.Y - distance)
                                {
                                    return CurrentMapContentList[i];
                                }
                            }
                        }
                            break;
                        case Direction.Left:
                        {
                            for (int i = 0; i < CurrentMapContentList.Count; i++)
                            {
                                if (CurrentMapContentList[i].X == tileInfo.X - distance &&
                                    CurrentMapContentList[i].Y == tileInfo.Y)
                                {
                                    return CurrentMapContentList[i];
                                }
                            }
                        }
                            break;
                        case Direction.Right:
                        {
                            for (int i = 0; i < CurrentMapContentList.Count; i++)
                            {
                                if (CurrentMapContentList[i].X == tileInfo.X + distance &&
                                    CurrentMapContentList[i].Y == tileInfo.Y)
                                {
                                    return CurrentMapContentList[i];
                                }
                            }
                        }
                            break;
                        default:
                            return null;
                    }
                }
                catch
                {
                    return null;
                }
            }


            return null;
        }

        // 根据Content和Direction获取唯一内容
        public ContentInfo GetContentInfo(ContentInfo firstContentInfo, Direction direction, int distance = 1)
        {
            // The same offset search as GetContentInfoByTileInfoDirection, measured from a piece
            // instead of a tile. With distance 0 it returns whichever piece at that cell comes
            // first in the list, which may be the starting piece itself.
            if (CurrentMapContentList != null && CurrentMapContentList.Count > 0)
            {
                try
                {
                    switch (direction)
                    {
                        case Direction.Up:
                        {
                            for (int i = 0; i < CurrentMapContentList.Count; i++)
                            {
                                if (CurrentMapContentList[i].X == firstContentInfo.X &&
                                    CurrentMapContentList[i].Y == firstContentInfo.Y + distance)
                                {
                                    return CurrentMapContentList[i];
                                }
                            }
                        }
                            break;
                        case Direction.Down:
                        {
                            for (int i = 0; i < CurrentMapContentList.Count; i++)
                            {
                                if (CurrentMapContentList[i].X == firstContentInfo.X &&
                                    CurrentMapContentList[i].Y == firstContentInfo.Y - distance)
                                {
                                    return CurrentMapContentList[i];
                                }
                            }
                        }
                            break;
                        case Direction.Left:
                        {
                            for (int i = 0; i < CurrentMapContentList.Count; i++)
                            {
                                if (CurrentMapContentList[i].X == firstContentInfo.X - distance &&
                                    CurrentMapContentList[i].Y == firstContentInfo.Y)
                                {
                                    return CurrentMapContentList[i];
                                }
                            }
                        }
                            break;
                        case Direction.Right:
                        {
                            for (int i = 0; i < CurrentMapContentList.Count; i++)
                            {
                                if (CurrentMapContentList[i].X == firstContentInfo.X + distance &&
                                    CurrentMapContentList[i].Y == firstContentInfo.Y)
                                {
                                    return CurrentMapContentList[i];
                                }
                            }
                        }
                            break;
                        default:
                            return null;
                    }
                }
                catch
                {
                    return null;
                }
            }


            return null;
        }

        /// <summary>
        /// Finds the first piece at the offset cell and reports whether its UnitId equals unitId.
        /// Only that first match is tested, so a later piece on the same cell is never consulted.
        /// Distance defaults to 0 here, unlike the lookups above, so by default it tests the
        /// starting piece's own cell. No piece there, an empty list, another direction value or a
        /// null start piece gives false.
        /// </summary>
        public bool CheckContentInfo(ContentInfo firstContentInfo, int unitId, Direction direction,
            int distance = 0)
        {
            if (CurrentMapContentList != null && CurrentMapContentList.Count > 0)
            {
                try
                {
                    switch (direction)
                    {
                        case Direction.Up:
                        {
                            for (int i = 0; i < CurrentMapContentList.Count; i++)
                            {
                                if (CurrentMapContentList[i].X == firstContentInfo.X &&
                                    CurrentMapContentList[i].Y == firstContentInfo.Y + distance)
                                {
                                    if (CurrentMapContentList[i].UnitId == unitId)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                            break;
                        case Direction.Down:
                        {
                            for (int i = 0; i < CurrentMapContentList.Count; i++)
                            {
                                if (CurrentMapContentList[i].X == firstContentInfo.X &&
                                    CurrentMapContentList[i].Y == firstContentInfo.Y - distance)
                                {
                                    if (CurrentMapContentList[i].UnitId == unitId)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                            break;
                        case Direction.Left:
                        {
                            for (int i = 0; i < CurrentMapContentList.Count; i++)
                            {
                                if (CurrentMapContentList[i].X == firstContentInfo.X - distance &&
                                    CurrentMapContentList[i].Y == firstContentInfo.Y)
                                {
                                    if (CurrentMapContentList[i].UnitId == unitId)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                            break;
                        case Direction.Right:
                        {
                            for (int i = 0; i < CurrentMapContentList.Count; i++)
                            {
                                if (CurrentMapContentList[i].X == firstContentInfo.X + distance &&
                                    CurrentMapContentList[i].Y == firstContentInfo.Y)
                                {
                                    if (CurrentMapContentList[i].UnitId == unitId)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                            break;
                        default:
                            return false;
                    }
                }
                catch
                {
                    return false;
                }
            }

            return false;
        }

        // 根据Content寻找Tile
        public TileInfo GetTileInfo(ContentInfo contentInfo)
        {
            // Maps a piece to the tile object at the same coordinates. It gives null when the
            // piece lies outside the grid or Tiles is null or empty.
            if (Tiles != null && Tiles.Count > 0)
            {
                for (int i = 0; i < Tiles.Count; i++)
                {
                    if (Tiles[i].X == contentInfo.X && Tiles[i].Y == contentInfo.Y)
                    {
                        return Tiles[i];
                    }
                }
            }
            else
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Returns the stored TileInfo instance, not a new one, so changes to it show in Tiles.
        /// </summary>
        public TileInfo GetTileInfo(int x, int y)
        {
            if (Tiles != null && Tiles.Count > 0)
            {
                for (int i = 0; i < Tiles.Count; i++)
                {
                    if (Tiles[i].X == x && Tiles[i].Y == y)
                    {
                        return Tiles[i];
                    }
                }
            }
            else
            {
                return null;
            }

            return null;
        }


        /// <summary>
        /// Returns the tile at the offset cell, or null past the grid edge. For example, tile (0,4)
        /// with Left finds nothing at (-1,4) and gives null. Each case returns null itself once its
        /// scan fails. A null tile is caught and also gives null.
        /// </summary>
        public TileInfo GetTileInfoByDirection(TileInfo tileInfo, Direction direction, int distance = 1)
        {
            if (Tiles != null && Tiles.Count > 0)
            {
                try
                {
                    switch (direction)
                    {
                        case Direction.Up:
                        {
                            for (int i = 0; i < Tiles.Count; i++)
                            {
                                if (Tiles[i].X == tileInfo.X && Tiles[i].Y == tileInfo.Y + distance)
                                {
                                    return Tiles[i];
                                }
                            }

                            return null;
                        }
                        case Direction.Down:
                        {
                            for (int i = 0; i < Tiles.Count; i++)
                            {
                                if (Tiles[i].X == tileInfo.X && Tiles[i].Y == tileInfo.Y - distance)
                                {
                                    return Tiles[i];
                                }
                            }

                            return null;
                        }
                        case Direction.Left:
                        {
                            for (int i = 0; i < Tiles.Count; i++)
                            {
                                if (Tiles[i].X == tileInfo.X - distance && Tiles[i].Y == tileInfo.Y)
                                {
                                    return Tiles[i];
                                }
                            }

                            return null;
                        }
                        case Direction.Right:
                        {
                            for (int i = 0; i < Tiles.Count; i++)
                            {
                                if (Tiles[i].X == tileInfo.X + distance && Tiles[i].Y == tileInfo.Y)
                                {
                                    return Tiles[i];
                                }
                            }

                            return null;
                        }
                        default:
                            return null;
                    }
                }
                catch
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// The same tile offset search, measured from a piece's position. This overload has no
        /// catch, so with a non-empty Tiles a null contentInfo throws NullReferenceException
        /// instead of giving null.
        /// </summary>
        public TileInfo GetTileInfoByDirection(ContentInfo contentInfo, Direction direction, int distance = 1)
        {
            if (Tiles != null && Tiles.Count > 0)
            {
                switch (direction)
                {
                    case Direction.Up:
                    {
                        for (int i = 0; i < Tiles.Count; i++)
                        {
                            if (Tiles[i].X == contentInfo.X && Tiles[i].Y == contentInfo.Y + distance)
                            {
                                return Tiles[i];
                            }
                        }

                        return null;
                    }
                    case Direction.Down:
                    {
                        for (int i = 0; i < Tiles.Count; i++)
                        {
                            if (Tiles[i].X == contentInfo.X && Tiles[i].Y == contentInfo.Y - distance)
                            {
                                return Tiles[i];
                            }
                        }

                        return null;
                    }
                    case Direction.Left:
                    {
                        for (int i = 0; i < Tiles.Count; i++)
                        {
                            if (Tiles[i].X == contentInfo.X - distance && Tiles[i].Y == contentInfo.Y)
                            {
                                return Tiles[i];
                            }
                        }

                        return null;
                    }
                    case Direction.Right:
                    {
                        for (int i = 0; i < Tiles.Count; i++)
                        {
                            if (Tiles[i].X == contentInfo.X + distance && Tiles[i].Y == contentInfo.Y)
                            {
                                return Tiles[i];
                            }
                        }

                        return null;
                    }
                    default:
                        return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Picks a side from the starting tile: X &lt;= Center means left, otherwise right. For
        /// each occupied tile in that side's region, it adds the tile one step further toward that
        /// side, beginning with the start tile's own neighbour. The region covers rows at or above
        /// the start's Y. An entry is null when the step leaves the grid. For example, on a 5 x 5
        /// map, start (1,2) with pieces at (1,2) and (0,3) is on the left because 1 &lt;= 2, and
        /// gives tile (0,2), then null for (-1,3).
        /// </summary>
        public List<TileInfo> GetCutFirstMoveTileList(TileInfo targetFirstCutInfo)
        {
            bool isLeft = targetFirstCutInfo.X <= Center;
            List<TileInfo> contentInfoList = new List<TileInfo>();
            if (isLeft)
            {
                // The first tile also meets the loop's range test, so the loop skips it and its
                // neighbour is added once.
                if (CheckTileHasContent(targetFirstCutInfo))
                {
                    TileInfo moveContentInfo = GetTileInfoByDirection(targetFirstCutInfo, Direction.Left);
                    contentInfoList.Add(moveContentInfo);
                }

                // Iterates in Tiles order, which is column by column, so the added entries follow
                // that order rather than distance from the start.
                for (int i = 0; i < Tiles.Count; i++)
                {
                    // The left region is columns 0 through the start's X. The last clause excludes
                    // only the start tile, which was handled above.
                    if (0 <= Tiles[i].X && Tiles[i].X <= targetFirstCutInfo.X && Tiles[i].Y >= targetFirstCutInfo.Y
                        && (Tiles[i].X != targetFirstCutInfo.X || Tiles[i].Y != targetFirstCutInfo.Y))
                    {
                        if (CheckTileHasContent(Tiles[i]))
                        {
                            contentInfoList.Add(GetTileInfoByDirection(Tiles[i], Direction.Left));
                        }
                    }
                }
            }
            else
            {
                // Mirror of the left branch, stepping Right. The region is every column from the
                // start's X upward, since tile X values stop at MapX - 1.
                if (CheckTileHasContent(targetFirstCutInfo))
                {
                    TileInfo moveContentInfo = GetTileInfoByDirection(targetFirstCutInfo, Direction.Right);
                    contentInfoList.Add(moveContentInfo);
                }

                for (int i = 0; i < Tiles.Count; i++)
                {
                    if (targetFirstCutInfo.X <= Tiles[i].X && Tiles[i].Y >= targetFirstCutInfo.Y
                        && (Tiles[i].X != targetFirstCutInfo.X || Tiles[i].Y != targetFirstCutInfo.Y))
                    {
                        if (CheckTileHasContent(Tiles[i]))
                        {
                            contentInfoList.Add(GetTileInfoByDirection(Tiles[i], Direction.Right));
                        }
                    }
                }
            }

            return contentInfoList;
        }

        /// <summary>
        /// Changes the piece's own coordinates in place. It checks neither the grid edge nor
        /// whether the target cell is occupied. For example, (2,0) moved Up by 3 becomes (2,3).
        /// Other direction values leave the piece unchanged.
        /// </summary>
        public void MoveContentInfo(ContentInfo contentInfo, Direction direction, int distance)
        {
            switch (direction)
            {
                case Direction.Up:
                {
                    contentInfo.Y += distance;
                }
                    break;
                case Direction.Down:
                {
                    contentInfo.Y -= distance;
                }
                    break;
                case Direction.Left:
                {
                    contentInfo.X -= distance;
                }
                    break;
                case Direction.Right:
                {
                    contentInfo.X += distance;
                }
                    break;
            }
        }

        /// <summary>
        /// 新建一个Content放入Tile
        /// </summary>
        /// <param name="unitIdInfo"></param>
        /// <param name="wordIndex"></param>
        /// <param name="charIndex"></param>
        /// <param name="tileInfo"></param>
        public void NewContentInfoIntoTile(int unitIdInfo, int wordIndex, int charIndex, TileInfo tileInfo)
        {
            // A null tile, such as a step past the grid edge from GetTileInfoByDirection, adds
            // nothing. An occupied tile also adds nothing, so this path places at most one piece
            // per cell.
            if (tileInfo == null)
            {
                return;
            }

            if (CheckTileHasContent(tileInfo))
            {
                return;
            }

            ContentInfo contentInfo = new ContentInfo();
            contentInfo.X = tileInfo.X;
            contentInfo.Y = tileInfo.Y;
            contentInfo.UnitId = unitIdInfo;
            contentInfo.id = WordMJ.WordMJTools.GetContentId(wordIndex, charIndex);
            // Requires CurrentMapContentList to be non-null. That holds after the main constructor
            // and after Clone, but not after the bare parameterless constructor.
            CurrentMapContentList.Add(contentInfo);
        }

        /// <summary>
        /// True when any piece has the tile's X and Y. A null tile, a null list or an empty list
        /// gives false.
        /// </summary>
        public bool CheckTileHasContent(TileInfo tile)
        {
            if (tile == null)
            {
                return false;
            }

            if (CurrentMapContentList != null && CurrentMapContentList.Count > 0)
            {
                for (int i = 0; i < CurrentMapContentList.Count; i++)
                {
                    if (CurrentMapContentList[i].X == tile.X && CurrentMapContentList[i].Y == tile.Y)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    //格子数据
    public class TileInfo
    {
        /// <summary>
        /// A class, so tiles are shared by reference. GetRotMap and MoveZeroMap change the
        /// instances held in a template's Map, and the lookups above hand out the stored instances.
        /// </summary>
        public int X;
        public int Y;
    }
}
