namespace Days.LrdImageItem
{
    //取り込み対象の写真リスト
    public class PhotoList
    {
    }

    /// <summary>
    /// A set of asset ids of the content database.
    /// </summary>
    public interface ILrdAssetIDVector
    {
    }

    /// <summary>
    /// The content database, handed in by the caller.
    /// </summary>
    public interface ILrdContentDB
    {
        ulong GetTotalSize(ILrdAssetIDVector vec);
    }
}
