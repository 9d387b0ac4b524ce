//取り込みクラス
using System.Text;
using System;
using Days.LrdImageItem;
using System.Runtime.CompilerServices;


namespace Days.LrdUtility
{
    /// <summary>
    /// Holds disk-space figures for the drive of the import folder and for the items chosen for
    /// import. Each figure is kept as a byte count, as formatted text and as a 0-1 rate, and the
    /// text and rates raise PropertyChanged for binding. Rates divide by TotalSizeInt, e.g. 50 GB
    /// selected on a 200 GB disk gives 0.25, so ChangeDrive must have set the total first.
    /// </summary>
    public class ImportInfo : System.ComponentModel.INotifyPropertyChanged
    {
        private ulong       TotalSizeInt = 0;         //総ディスクサイズ
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private LrdImageItem.PhotoList PL = null;     //関連したファイル
        private ulong SelectedItemSizeInt = 0;        //取り込みファイルサイズ
        private ulong UsedSizeInt = 0;                //使用中サイズ
        private string _TotalSize = null;
        private string _UsedSize = null;
        private double _UsedSizeRate = 0;
        private string _SelectedItemSize = null;
        private double _SelectedItemSizeRate = 0;

        public          ulong       BulkItemSizeInt=0;        //取り込みファイルサイズ（バルク）
        private string _BulkItemSize=null;
        private double _BulkItemSizeRate=0;

        public ulong GetTotalSize()
        {
            return TotalSizeInt;
        }

        /// <summary>
        /// Guards only CalcSelectedItemAdd; the other writers of SelectedItemSizeInt do not take
        /// it.
        /// </summary>
        private object lockobj = new object();

        public ImportInfo()
        {
            // Reads the disk figures once at construction; later ChangeDrive calls refresh them.
            ChangeDrive();
        }
        public void ChangeDrive()
        {
            // Turns the current bulk rate back into bytes against the old total before that total
            // changes, so the bulk share can be re-expressed against the new disk. For example,
            // 0.25 of 400 GB is 100 GB, which becomes 0.5 on a 200 GB disk. In the constructor
            // call, both values are zero.
            double dBulkSize    = BulkItemSizeRate * TotalSizeInt;
            //正確なサイズを取得する
            ulong freeSize = 0;
            ulong totalSize = 0;
            // GetDiskUsed reports 0 for both values when its query throws.
            LrdFileOperation.GetDiskUsed(out totalSize, out freeSize);

            ulong usedSize = totalSize - freeSize;
            UsedSizeInt = usedSize;

            StringBuilder sb = new StringBuilder(64);

            NativeMethods.StrFormatByteSize64(totalSize, sb, (uint)sb.Capacity);
            TotalSize = sb.ToString();

            NativeMethods.StrFormatByteSize64(usedSize, sb, (uint)sb.Capacity);
            UsedSize = sb.ToString();

            TotalSizeInt = totalSize;
            UsedSizeRate = (double)(totalSize - freeSize) / (double)totalSize;

            BulkItemSizeRate        = dBulkSize / TotalSizeInt;
            SelectedItemSizeRate    = (double)SelectedItemSizeInt / (double)TotalSizeInt;
        }

        void NotifyChanged(string prop) 
        {
            if(PropertyChanged!=null) 
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(prop));
            }
        }

        //取り込みアイテムの容量の取得
        public ulong GetSelectedItemSize()
        {
            return SelectedItemSizeInt;
        }
        //取り込みアイテム容量のクリア
        public void ClearSelectedItemSize()
        {
            SelectedItemSizeInt   = 0;
            // Zero is written as "0 " plus the byte unit from resources instead of going through
            // the native formatter; the same text is used wherever a size is zero.
            SelectedItemSize = ("0 " + LrdGlobalData.Properties.Resource.RES_strB);
            SelectedItemSizeRate = 0;
        }
        //取り込みアイテム容量のクリア
        public void ClearBulkImportSize()
        {
            BulkItemSizeInt = 0;
            BulkItemSize    = ("0 " + LrdGlobalData.Properties.Resource.RES_strB);
            BulkItemSizeRate = 0;
        }
        public void SetList(ref PhotoList pl)
        {
            // Only keeps the reference; the ref parameter is not reassigned here.
            PL = pl;
        }
        //指定サイズのフォーマット
        public string GetSizeString(double size)
        {
            // Besides formatting, this sets BulkItemSizeRate from size as a fraction of the disk
            // total, but it leaves BulkItemSizeInt and BulkItemSize unchanged.
            BulkItemSizeRate = size / TotalSizeInt;

            StringBuilder sb = new StringBuilder(64);
            // The double is truncated to whole bytes before formatting.
            NativeMethods.StrFormatByteSize64((ulong)size, sb, ((uint)sb.Capacity));
            return sb.ToString();
        }

        //取り込み対象アイテム全体の容量
        public void CalcSelectedItemAdd(Int64 itemSize)
        {
            //10月24日モーダルでないからリエントラントで呼び出されているっぽいので
            lock (lockobj) 
            {

                //Add（＋－両方ありうる）
                if (itemSize < 0 && (ulong)(-itemSize) > SelectedItemSizeInt)
                {
                    // A negative delta larger than the current total clamps to 0 instead of going
                    // below zero; e.g. 100 with -150 gives 0.
                    SelectedItemSizeInt = 0;
                }
                else
                {
                    // In an unchecked context, a negative delta cast to ulong wraps to 2^64 minus
                    // its size, and the unsigned addition wraps back. So 100 with -40 gives 60.
                    SelectedItemSizeInt += (ulong)(itemSize);
                }

                if (SelectedItemSizeInt != 0)
                {
                    StringBuilder sb = new StringBuilder(64);
                    NativeMethods.StrFormatByteSize64(SelectedItemSizeInt, sb, ((uint)sb.Capacity));
                    SelectedItemSize = sb.ToString();
                }
                else
                {
                    SelectedItemSize = ("0 " + LrdGlobalData.Properties.Resource.RES_strB);
                }
                
                SelectedItemSizeRate = (double)SelectedItemSizeInt / (double)TotalSizeInt;
            }
        }

        public bool GetTotalAssetSize(ILrdContentDB db , ILrdAssetIDVector vec)
        {
            if (db == null)
            { return false; }
            // Replaces the selected total with the database's figure for vec rather than adding to
            // it, and does so without taking lockobj.
            SelectedItemSizeInt = db.GetTotalSize(vec);
            if (SelectedItemSizeInt != 0)
            {
                StringBuilder sb = new StringBuilder(64);
                NativeMethods.StrFormatByteSize64(SelectedItemSizeInt, sb, ((uint)sb.Capacity));
                SelectedItemSize     = sb.ToString();
            }
            else
            {
                SelectedItemSize    = ("0 " + LrdGlobalData.Properties.Resource.RES_strB);
            }
            
            SelectedItemSizeRate    = (double)SelectedItemSizeInt / (double)TotalSizeInt;

            //取り込みデータが全く無い時
            if (SelectedItemSizeInt == 0)
            {
               return false;
            }

            //空き容量以上のサイズの場合は取り込めない
            if ((SelectedItemSizeInt + UsedSizeInt) > TotalSizeInt)
            {
                // Selected plus used must fit in the total; e.g. a 500 GB disk with 450 GB used
                // cannot take 60 GB, since 510 exceeds 500. Both false results still leave the new
                // size and rate set.
                return false;
            }
            return true;
        }

        public ulong GetUsedSize()
        {
            return UsedSizeInt;
        }

        /// <summary>
        /// Each setter in this group raises PropertyChanged with its property name on every
        /// assignment, even when the value is unchanged.
        /// </summary>
        public string TotalSize
        {
            get { return _TotalSize; }
            set
            {
                _TotalSize = value;
                NotifyChanged("TotalSize");
            }
        }

        public string UsedSize
        {
            get { return _UsedSize; }
            set
            {
                _UsedSize = value;
                NotifyChanged("UsedSize");
            }
        }

        public double UsedSizeRate
        {
            get { return _UsedSizeRate; }
            set
            {
                _UsedSizeRate = value;
                NotifyChanged("UsedSizeRate");
            }
        }

        public string SelectedItemSize
        {
            get { return _SelectedItemSize; }
            set
            {
                _SelectedItemSize = value;
                NotifyChanged("SelectedItemSize");
            }
        }

        public double SelectedItemSizeRate
        {
            get { return _SelectedItemSizeRate; }
            set
            {
                _SelectedItemSizeRate = value;
                NotifyChanged("SelectedItemSizeRate");
            }
        }
        public string BulkItemSize
        {
            get { return  _BulkItemSize; }
            set
            {
                _BulkItemSize = value;
                NotifyChanged("BulkItemSize");
            }
        }
        public double BulkItemSizeRate
        {
            get { return _BulkItemSizeRate; }
            set
            {
                _BulkItemSizeRate = value;
                NotifyChanged("BulkItemSizeRate");
            }
        }
    }  //end of ImportInfo
}
