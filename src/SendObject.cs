/*
 * Data contract for messages passed to the service: a Command plus optional string, number,
 * date-dictionary and list payloads, serialized by DataContractSerializer. The lists and
 * dictionary default to null and the string to empty. CheckSendSize uses this object's serialized
 * size to estimate how many parts keep each part under 16 KB, and how many list items each part
 * should carry.
 */
using Days.LrdConstant;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Days.LrdUtility
{
    [DataContract]
    public class SendObject
    {
        //文字列送信データ
        private String _str     = String.Empty;
        [DataMember]
        public string SendData
        {
            get { return _str; }
            set { _str = value; }
        }

        //数値送信データ
        private UInt64 _int64 = 0;
        [DataMember]
        public UInt64 SendDataUInt
        {
            get { return _int64; }
            set { _int64 = value; }
        }

        //Dicinary送信データ
        private Dictionary<String, DateTime> _obj = null;
        [DataMember]
        public Dictionary<string, DateTime> SendDataDic
        {
            get { return _obj; }
            set { _obj = value; }
        }
        //リスト送信データ
        private List<String> _list = null;
        [DataMember]
        public List<string> SendList
        {
            get { return _list; }
            set { _list = value; }
        }
        //リスト送信データ UInt64版
        private List<UInt64> _list64 = null;
        [DataMember]
        public List<ulong> SendListUInt
        {
            get { return _list64; }
            set { _list64 = value; }
        }
        //リスト送信データ Tuple版
        private List<Tuple<Int64,UInt64>> _ListTup = null;
        [DataMember]
        public List<Tuple<long,ulong>> SendListTuple
        {
            get { return _ListTup; }
            set { _ListTup = value; }
        }

        //コマンド
        private LrdMessage _command;
        [DataMember]
        public LrdMessage Command
        {
            get { return _command; }
            set { _command = value; }
        }

        public void CheckSendSize<T>(List<T> list ,out int num , out int EachSize)
        {
            //まずはゲスウのデータサイズをはかる
            num = 1;
            EachSize = 0;

            using (MemoryStream stream = new MemoryStream())
            {
                DataContractSerializer dcs = new DataContractSerializer(typeof(SendObject));
                dcs.WriteObject(stream, this);
 
                long lLength = stream.Length;
                long lRem = lLength;

                //16Kごとに分割しよう
                while (true)
                {
                    if (lRem < 16384)
                    {
                        break;
                    }
                    num++;
                    // num grows until the length divided by num falls under 16384. For example,
                    // 40000 bytes gives 20000 at num 2 and 13333 at num 3, so num ends at 3;
                    // anything under 16384 keeps num at 1.
                    lRem = lLength / num;
                }
            }

            EachSize = list.Count;
            if (num > 1)
            {
                int size = list.Count;
                // Items per part are rounded up, e.g. 100 items over 3 parts gives 34. Only
                // list.Count is used, since the byte size comes from serializing this whole
                // object.
                EachSize = (int)(Math.Ceiling((float)size / (float)num));
            }
            return;
        }
    }
}
