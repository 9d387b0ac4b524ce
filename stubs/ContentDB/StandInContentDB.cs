// Stand-in for the product's content database, which isn't here: an asset id vector that holds
// asset files, and a database whose GetTotalSize adds up their sizes as they are on disk.
using System.Collections.Generic;
using System.IO;
using Days.LrdImageItem;

namespace Days.StandIn
{
    public class AssetFileVector : ILrdAssetIDVector
    {
        public List<string> Files = new List<string>();
    }

    public class ContentDB : ILrdContentDB
    {
        public ulong GetTotalSize(ILrdAssetIDVector vec)
        {
            ulong total = 0;
            foreach (string file in ((AssetFileVector)vec).Files)
            {
                total += (ulong)new FileInfo(file).Length;
            }
            return total;
        }
    }
}
