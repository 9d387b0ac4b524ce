/*
 * Reads metadata from a System.Drawing image and turns a fixed set of EXIF tags into display
 * values in a caller's dictionary. ExifReade.GetImteString pairs each output name with its tag id
 * through indextag. GetExifInformation walks that table in order, finds each id in the image's
 * property list and decodes the matching PropertyItem by its EXIF type code. Tag 0x9003 becomes a
 * DateTime, and GPS latitude and longitude become signed decimal-degree strings. A few enumerated
 * SHORT tags become words, and every other value becomes the text of its first number or its ASCII
 * content. Tags the image lacks are not added.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;

namespace Days.LrdUtility
{
    /// <summary>
    /// Pairs the dictionary key in str with the numeric EXIF tag id in tagindex; both are public
    /// fields set by the constructor and read by GetExifInformation.
    /// </summary>
    public class indextag
    {
        public indextag(string s, int i)
        {
            str = s;
            tagindex = i;
        }
        public string str;
        public int tagindex;
    }
    /// <summary>
    /// Holds the tag table and the decoder. The table order is the order in which entries are added
    /// to the dictionary, and each name in it is distinct.
    /// </summary>
    public class ExifReade
    {

        //exifのIDからタグつけするリスト
        public static indextag[] GetImteString =
            {
                new  indextag("DateTimeOriginal",0x9003),
                new  indextag("UniqueID",0xa420),
                new  indextag("Maker",0x010f),
                new  indextag("Model",0x0110),
                new  indextag("GPSTag",0x8825),
                new  indextag("CreateTool",0x0131),
                new  indextag("ImageWidth",0x0100),
                new  indextag("ImageLength",0x0101),
                new  indextag("Latitude",0x0002),
                new  indextag("Longitude",0x0004),
                new  indextag("FNumber",0x829d),
                new  indextag("ShutterSpeedValue",0x9201),
                new  indextag("ApertureValue",0x9202),
                new  indextag("Gamma",0xa500),
                new  indextag("Lens infomation",0xc630),
                new  indextag("Exposure time",0x829a),
                new  indextag("ISO speed ratings",0x8827),
                new  indextag("Exposure bias",0x9204),
                new  indextag("Flash",0x9209),
                new  indextag("Lens focal length",0x920a),
                new  indextag("User comments",0x9286),
                new  indextag("Color space information",0xa001),
                new  indextag("Contrast",0xa408),
                new  indextag("Saturation",0xa409),
                new  indextag("Gain control",0xa407),
                new  indextag("Sharpness",0xa40a),
                new  indextag("White balance",0xa403),
             };



        
        /// <summary>
        /// Adds readable values for the listed tags that img carries. dic must not already hold any
        /// of these names, because Add throws on a duplicate key. Missing tags, unreadable dates,
        /// zero rationals, empty text and unknown codes are left out.
        /// </summary>
        public void GetExifInformation(Image img, ref Dictionary<string,object> dic)
        {
            //取得したイメージが持っているExif情報のIDを取得する
            int[] ids = img.PropertyIdList;


            //Exifのタグの一覧がGetImteStringに入っているので、取得したIdに対応するタグが格納され
            //ているか調べる。
            //取得した値はdicに格納する。

            foreach (indextag tag in GetImteString)
            {

                if (tag.tagindex == 0x9003)
                {
                    // Array.IndexOf gives the position of the id in PropertyIdList, or -1 when the
                    // image lacks the tag. That position then indexes PropertyItems, so the code
                    // relies on both arrays listing the properties in the same order.
                    int x = Array.IndexOf(ids, tag.tagindex);
                    DateTime parsedDate = default(DateTime);
                    if (x != -1)
                    {

                        PropertyItem pro = img.PropertyItems[x];
                        String tempStr = Encoding.ASCII.GetString(pro.Value);
                        // The stored text ends with a NUL terminator, and Trim removes NULs from
                        // both ends so the exact-format parse below sees only the date characters.
                        tempStr = tempStr.Trim(new Char[] { '\0' });

                        // Stored as a DateTime, unlike the other tags. A date in any other
                        // layout, such as a blank field, is left out.
                        if (DateTime.TryParseExact(tempStr, "yyyy:MM:dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out parsedDate))
                        {
                            dic.Add(tag.str, parsedDate);
                        }
                    }
                }
                else
                {

                    // Same lookup as for the date; an absent tag leaves x at -1 and adds nothing.
                    int x = Array.IndexOf(ids, tag.tagindex);

                    // Filled by the type-specific branches below and added at the end. Any branch
                    // that cannot produce a value uses continue, so no key is added with an empty
                    // string.
                    string strBuff = "";

                    if (x != -1)
                    {
                        // Ids 0x0002 and 0x0004 are read as GPS coordinates: three unsigned
                        // rationals (degrees, minutes, seconds), 24 bytes in all, each a 4-byte
                        // numerator followed by a 4-byte denominator. A value shorter than 24
                        // bytes makes BitConverter throw.
                        if (tag.tagindex == 0x0002 || tag.tagindex == 0x0004)
                        {
                            PropertyItem pro = img.PropertyItems[x];

                            UInt32 a = BitConverter.ToUInt32(pro.Value, 0);
                            UInt32 b = BitConverter.ToUInt32(pro.Value, 4);

                            float f = (float)a / (float)b;


                            UInt32 c = BitConverter.ToUInt32(pro.Value, 8);
                            UInt32 d = BitConverter.ToUInt32(pro.Value, 12);

                            float n = (float)c / (float)d;

                            UInt32 e = BitConverter.ToUInt32(pro.Value, 16);
                            UInt32 g = BitConverter.ToUInt32(pro.Value, 20);

                            float h = (float)e / (float)g;

                            // Combines the three parts into decimal degrees; e.g. 35/1, 40/1 and
                            // 3000/100 give 35 + 40/60 + 30/3600 = 35.675.
                            float k = f + (n / 60) + (h / 3600);

                            //緯度経度はその前のタグに方向が入っているので方向を取り出す
                            int y = Array.IndexOf(ids, tag.tagindex - 1);
                            // The tag one id below holds the hemisphere letter. Only S and W make
                            // the value negative; without that tag it stays positive.
                            if (y != -1)
                            {
                                PropertyItem pro2 = img.PropertyItems[y];
                                // Only the first byte of the reference tag is decoded, which is
                                // enough for the single letters N, S, E or W.
                                String NS = Encoding.ASCII.GetString(new byte[] { pro2.Value[0] });

                                if (NS == "S" || NS == "W")
                                {
                                    k = -k;

                                }
                            }
                            // Stored as a string, not a number. The custom format drops trailing
                            // zeros and has no required integer digit, so 35.675 gives "35.675",
                            // -35.675 gives "-35.675" and 0.5 would give ".5".
                            dic.Add(tag.str, k.ToString("####.#######"));
                        }
                        else
                        {

                            PropertyItem pro = img.PropertyItems[x];
                                                       
                            // The codes are the EXIF/TIFF field types: 1 BYTE, 2 ASCII, 3 SHORT, 4
                            // LONG, 5 RATIONAL, 7 UNDEFINED, 9 SLONG, 10 SRATIONAL. Any other type
                            // is skipped at the final else.
                            if (pro.Type == 1)  //byte[]
                            {
                                // Only the first value is read, as for the other number types.
                                strBuff = pro.Value[0].ToString();
                            }
                            else if (pro.Type == 3) //Short
                            {

                  
                                // The first 16-bit value decides the text. The tags tested below
                                // map known codes to words, and any SHORT tag not listed falls
                                // through to its plain number.
                                UInt16 val = BitConverter.ToUInt16(pro.Value, 0);
                                if (tag.tagindex == 0xa001)
                                {
                                    // Colour space: 1 is reported as sRGB and every other value as
                                    // Uncalibrated.
                                    if (val == 1)
                                    {
                                        strBuff = "sRGB";
                                    }
                                    else
                                    {
                                        strBuff = "Uncalibrated";
                                    }
                                }
                                else if (tag.tagindex == 0x9209)//Flash
                                {
                                    // Only bit 0 (flash fired) is tested, so 0x19 gives On and
                                    // 0x10 gives Off; the return and mode bits are ignored.
                                    int r = val & 0x0001;
                                    if (r == 1)
                                    {
                                        strBuff = "On";
                                    }
                                    else
                                    {
                                        strBuff = "Off"; 

                                    }
                                }
                                else if (tag.tagindex == 0xa403)//White Balance
                                {
                                    if (val == 0)
                                    {
                                        strBuff = "Auto";
                                    }
                                    else
                                    {
                                        strBuff = "Manual";
                                    }

                                }
                                else if (tag.tagindex == 0xa407)//Gain Control
                                {
                                    if (val == 0)
                                    {
                                        strBuff = "None";
                                    }
                                    else if (val == 1)
                                    {
                                        strBuff = "Low gain up";
                                    }
                                    else if (val == 2)
                                    {
                                        strBuff = "High gain up";
                                    }
                                    else if (val == 3)
                                    {
                                        strBuff = "Low gain down";
                                    }
                                    else if (val == 4)
                                    {
                                        strBuff = "High gain down";
                                    }
                                    else
                                    {
                                        // An out-of-range gain code skips the tag entirely:
                                        // continue moves to the next table entry before dic.Add is
                                        // reached.
                                        continue;
                                    }



                                }
                                else if (tag.tagindex == 0xa408)//Contrast
                                {
                                    // Contrast and Sharpness share the same three labels, while
                                    // Saturation has its own. Values above 2 are skipped the same
                                    // way as an unknown gain code.
                                    if (val == 0)
                                    {
                                        strBuff = "Normal";
                                    }
                                    else if (val == 1)
                                    {
                                        strBuff = "Soft";
                                    }
                                    else if (val == 2)
                                    {
                                        strBuff = "Hard";
                                    }
                                    else
                                    {
                                        continue;
                                    }


                                }
                                else if (tag.tagindex == 0xa409)//Saturation
                                {
                                    if (val == 0)
                                    {
                                        strBuff = "Normal";
                                    }
                                    else if (val == 1)
                                    {
                                        strBuff = "Low saturation";
                                    }
                                    else if (val == 2)
                                    {
                                        strBuff = "High saturation";
                                    }
                                    else
                                    {
                                        continue;
                                    }


                                }
                                else if (tag.tagindex == 0xa40a)//Sharpness
                                {

                                    if (val == 0)
                                    {
                                        strBuff = "Normal";
                                    }
                                    else if (val == 1)
                                    {
                                        strBuff = "Soft";
                                    }
                                    else if (val == 2)
                                    {
                                        strBuff = "Hard";
                                    }
                                    else
                                    {
                                        continue;
                                    }

                                }
                                else
                                {
                                    // Width, length, ISO and any other SHORT tag become the
                                    // decimal value, e.g. 3000 gives "3000".
                                    strBuff = val.ToString();
                                }


                            }
                            else if (pro.Type == 4) //uint32
                            {
                                // Only the first 4-byte value is read: unsigned here for type 4,
                                // signed in the next branch for type 9.
                                strBuff = BitConverter.ToUInt32(pro.Value, 0).ToString();
                            }
                            else if (pro.Type == 9) //int32
                            {
                                strBuff = BitConverter.ToInt32(pro.Value, 0).ToString();
                            }
                            else if (pro.Type == 2 || pro.Type == 7)
                            {

                                // ASCII (2) and UNDEFINED (7) bytes are both decoded as ASCII, so
                                // any byte above 127 becomes '?'.
                                strBuff = Encoding.ASCII.GetString(pro.Value);

                                // Every NUL is removed, not just the terminator, so padding inside
                                // the value disappears too. A value made only of NULs ends up
                                // empty and is skipped.
                                strBuff = strBuff.Replace("\0", string.Empty);
                                if (strBuff == "")
                                {
                                    continue;
                                }
                            }
                            else if (pro.Type == 5)
                            {
                                UInt32 a = BitConverter.ToUInt32(pro.Value, 0);
                                UInt32 b = BitConverter.ToUInt32(pro.Value, 4);

                                // Unsigned rational, e.g. 28/10 gives "2.8". A zero result, or
                                // 0/0 for an unknown value, is skipped.
                                float f = (float)a / (float)b;

                                if (f == 0 || float.IsNaN(f)) 
                                {
                                    continue;
                                }
                                // Shows up to ten decimals with trailing zeros dropped, e.g. 1/2
                                // gives "0.5".
                                strBuff = f.ToString("0.##########");

                            }
                            else if (pro.Type == 10)
                            {
                                // SRATIONAL is handled like type 5 but with signed parts, e.g.
                                // -1/2 gives "-0.5".
                                Int32 a = BitConverter.ToInt32(pro.Value, 0);
                                Int32 b = BitConverter.ToInt32(pro.Value, 4);

                                float f = (float)a / (float)b;

                                if (f == 0 || float.IsNaN(f))
                                {
                                    continue;
                                }
                                strBuff = f.ToString("0.##########");


                            }
                            else
                            {
                                // Any other type code adds nothing for this tag.
                                continue;
                            }


                            // Reached only by BYTE, SHORT, LONG, SLONG, text and rational values
                            // that passed their checks; the GPS branch adds its own entry above.
                            dic.Add(tag.str, strBuff);


                        }
                    }

                }

            }

        }

 

    }
}
