/*
 * XML and zip helpers. The serializers write or read objects with XmlSerializer, to files or byte
 * arrays. They log failures through MyLog and turn them into false, default(T) or an empty array
 * rather than exceptions. ISWindowToXmlDataBytes maps a window list into a nested configuration
 * object. ZipFolder packs a directory into an in-memory zip with the Ionic.Zip library and lets
 * its exceptions reach the caller.
 */
using RENVATEC.Aurora.Core.Entity;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace RENVATEC.Aurora.Core
{
    public class XmlHelper
    {
        public static bool XmlSerialize<T>(T obj, String FilePath)
        {
            try
            {
                // A blank path writes nothing and returns false.
                if (!String.IsNullOrWhiteSpace(FilePath))
                {
                    using (StreamWriter sw = new StreamWriter(FilePath, false, Encoding.UTF8))
                    {
                        // Serializes the runtime type of obj, so a derived instance keeps its own
                        // members. A null obj throws here and the method returns false. An
                        // existing file is overwritten.
                        XmlSerializer xsr = new XmlSerializer(obj.GetType());
                        XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                        // An empty prefix/namespace pair stops the serializer adding its default
                        // xsi and xsd declarations.
                        ns.Add("", "");
                        xsr.Serialize(sw, obj, ns);
                        sw.Close();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.SDK);
            }
            return false;

        }

        public static T XmlDeSerialize<T>(String filePath)
        {
            T model = default(T);
            try
            {
                // A missing file returns default(T) without logging; a parse error is logged under
                // PCClient and also returns default(T).
                if (System.IO.File.Exists(filePath))
                {
                    using (StreamReader reader = new StreamReader(filePath))
                    {
                        XmlSerializer xs = new XmlSerializer(typeof(T));
                        model = (T)xs.Deserialize(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.PCClient);
            }
            return model;

        }

        //xml泛型解析方法
        public static T XmlDeSerialize<T>(Byte[] xmlBytes)
        {
            try
            {
                // Null or malformed bytes end in the catch and return default(T).
                using (MemoryStream ms = new MemoryStream(xmlBytes))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    return (T)serializer.Deserialize(ms);
                }
            }
            catch (Exception ex)
            {
                //序列化异常
                MyLog.Logger_Error(ex, LogType.PCClient);
                return default(T);
            }
        }

        internal static byte[] XmlSerialize<T>(T obj)
        {
            try
            {
                
                    XmlSerializer xsr = new XmlSerializer(obj.GetType());
                    XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                    ns.Add("", "");
                MemoryStream ms = new MemoryStream();
                        xsr.Serialize(ms, obj, ns);
                // ToArray copies the whole stream whatever its position. On failure the catch
                // returns an empty array, not null.
                return ms.ToArray();
                 
                }
            
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.SDK);

                return new byte[] {};
            }

        }

        /// <summary>
        /// Builds exactly one layout holding one canvas (id 0), which holds one template (id 0xFF,
        /// empty name). The template gets one Window1 per input window, in list order. The result
        /// is returned as an object, not as bytes.
        /// </summary>
        internal static Aurora1600_4K ISWindowToXmlDataBytes(List<ISWindow> wins)
        {
            Aurora1600_4K st = new Aurora1600_4K();
            LayoutConf1 conf = new LayoutConf1();
            List<Canvas1> canvases = new List<Canvas1>();
            Canvas1 canvas = new Canvas1();
            canvas.Id = 0;
            List<Template> ts = new List<Template>();
            Template t = new Template();
            t.Id = 0xFF;
            t.Name = String.Empty;
            List<Window1> win1 = new List<Window1>();
            foreach (ISWindow win in wins)
            {
                Window1 w1 = new Window1();
                w1.Id = win.WinID;
                w1.SoueceId = win.ISID;
                w1.DisplayMode = win.DisplayMode;
                w1.Layer = win.Layer;
                w1.Left = win.WinLeft;
                w1.Top = win.WinTop;
                w1.Width = win.WinWidth;
                w1.Height = win.WinHeight;
                w1.Name = win.WinName;//UTF8编码
                w1.OsdMode = win.OsdMode;
                w1.AudioMeter = win.AudioSwitch;
                w1.Border = win.BorderSwitch;
                int bl = win.BorderRelation.LeftTallyState ? 1 : 0;
                int br = win.BorderRelation.RightTallyState ? 1 : 0;
                int ba = win.BorderRelation.AlarmState ? 1 : 0;
                // Packs three flags as bits: left tally bit 0, right tally bit 1, alarm bit 2.
                // Left tally and alarm set gives 1 + 4 = 5.
                int by = bl + (br << 1) + (ba << 2);
                w1.BorderRelation = by;
                w1.LeftTally = win.LeftTally;
                w1.RightTally = win.RightTally;
                w1.Umd = win.UmdSwith;
                int ul = win.UmdRelation.LeftTallyState ? 1 : 0;
                int ur = win.UmdRelation.RightTallyState ? 1 : 0;
                int ua = win.UmdRelation.AlarmState ? 1 : 0;
                // The same bit layout, applied to the UMD relation.
                int uy = ul + (ur << 1) + (ua << 2);
                w1.UmdRelation = uy;
                int vl = win.AlarmSwitch.VideoMissAlarm ? 1 : 0;
                int al = win.AlarmSwitch.AudioMissAlarm ? 1 : 0;
                int vb = win.AlarmSwitch.VideoBlackAlarm ? 1 : 0;
                // Alarm bits: video missing 0, audio missing 1, video black 2.
                int vd = vl + (al << 1) + (vb << 2);
                w1.Alarm = vd;
                w1.FitMode = win.SelfAdaption;
                w1.Marker = win.ScalePlateSwitch;
                win1.Add(w1);

            }
            t.Windows = win1;
            ts.Add(t);
            canvas.Templates = ts;
            canvases.Add(canvas);
            conf.Canvases = canvases;           
            st.Conf = conf;           
            return st;
        }
        
            /// <summary>
        /// 压缩传入路径中的文件
        /// </summary>
        /// <param name="sourceFilePath">要压缩的文件的路径</param>
        /// <returns>压缩包路径</returns>
        public static byte[] ZipFolder(string sourceFilePath,bool isUsePassword)
        {
            try
            {
            // Entry names use the system's default code page.
            using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(Encoding.Default))
            {
                zip.Comment = "time" + DateTime.Now.ToString("G");
                zip.Name = Guid.NewGuid().ToString().ToUpper() + ".zip";
                if (isUsePassword)
                {
                    // When isUsePassword is true, a fixed password set in code protects the
                    // archive.
                    zip.Password = "123";
                }
                zip.BufferSize = 1024;
                zip.CaseSensitiveRetrieval = true;
                zip.CompressionLevel = Ionic.Zlib.CompressionLevel.BestCompression;
                // Adds the directory's files and subfolders, saves the archive to a memory stream
                // only, and returns its bytes.
                zip.AddDirectory(sourceFilePath);
                MemoryStream outP = new MemoryStream();
                zip.Save(outP);
                return outP.ToArray();
            }
            }catch(Exception ex)

            {
                // Exceptions reach the caller, unlike the other helpers in this class.
                throw ex;
            }
        }
    }
}
