/// <summary>
/// Plain data record for one word entry; it holds no behaviour, and the lookup code that fills it
/// is not part of this file.
/// </summary>
public class HiWord

{

    /// <summary>

    /// 单词ID aidWordID

    /// </summary>

    public int Id { get; set; }



    /// <summary>

    /// 单词主体ID

    /// </summary>

    public int WordId { get; set; }



    /// <summary>

    /// 主题ID

    /// </summary>

    public int ThemeId { get; set; }



    /// <summary>

    /// Coca库使用频繁度

    /// </summary>

    public int Coca { get; set; }



    /// <summary>

    /// 单词 chrWord

    /// </summary>

    public string WordStr { get; set; }



    /// <summary>

    /// 级别 intGrade

    /// </summary>

    public int Grade { get; set; }



    /// <summary>

    /// 字母 intLength

    /// </summary>

    public int Length { get; set; }

    /// <summary>

    /// 0=Normal

    /// </summary>

    public int Quality { get; set; }

    /// <summary>

    /// 显示名称

    /// </summary>

    public string DisPlayName { get; set; }

}
