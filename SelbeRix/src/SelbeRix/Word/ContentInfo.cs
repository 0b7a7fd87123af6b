using System;



namespace SelbeRix.Word

{

    /// <summary>

    /// 方块地图元素信息

    /// </summary>

    [Serializable]

    public class ContentInfo : ICloneable

    {

        /// <summary>

        /// 单词中这个元素属于 第几个

        /// </summary>

        public int id;



        /// <summary>

        /// X坐标

        /// </summary>

        public int X { get; set; }

        /// <summary>

        /// Y坐标

        /// </summary>

        public int Y { get; set; }



        /// <summary>

        /// 0=type block，1=key block，default=0

        /// </summary>

        public int TypeId { get; set; }



        /// <summary>

        /// 当前中间级单词 在词库中的ID

        /// </summary>

        public int UnitId { get; set; }



        /// <summary>

        /// 内容克隆

        /// </summary>

        /// <returns></returns>

        public object Clone()

        {

            ContentInfo newInfo = new ContentInfo();



            newInfo.id = this.id;

            newInfo.UnitId = this.UnitId;

            newInfo.TypeId = this.TypeId;

            newInfo.X = this.X;

            newInfo.Y = this.Y;



            return newInfo;

        }



        /// <summary>

        /// 内容值相同

        /// </summary>

        /// <param name="another"></param>

        /// <returns></returns>

        public bool EqualsValue(ContentInfo another)

        {

            // Compares only the position-in-word id and ignores coordinates and UnitId. FullEqual
            // is the stricter check.
            return id == another.id;

        }



        /// <summary>

        /// 完全相同的内容

        /// </summary>

        /// <param name="another"></param>

        /// <returns></returns>

        public bool FullEqual(ContentInfo another)

        {



            // TypeId is not part of this comparison.
            if (X == another.X

                && Y == another.Y

                && id == another.id

                && UnitId == another.UnitId)

            {

                return true;

            }



            return false;

        }

    }



}
