/*
 * Loads an XML file and removes each of the SystemConf, InputConf and LayoutConf sections whose
 * flag is zero. It saves the result as SysData.xml in the user's application data folder and
 * returns that file's text. A missing input file yields an empty string.
 */
using System;
using System.IO;
using System.Xml;

using System.Xml.Serialization;

namespace RENVATEC.AuroraV5.Common
{
    public class XmlUtil
    {
        /// <summary>
        /// A flag of zero drops its section, and any other value keeps it; for example, is_sys=1,
        /// is_isset=0 and is_layout=0 keep only SystemConf.
        /// </summary>
        public static string RemoveNode(string FileNamePath, byte is_sys, byte is_isset, byte is_layout)
        {
            string NodePathSys = "/Aurora1600_4K/SystemConf";
            string NodePathIs = "/Aurora1600_4K/InputConf";
            string NodePathLayout = "/Aurora1600_4K/LayoutConf";
            XmlDocument xdoc = new XmlDocument();

            if (File.Exists(FileNamePath))
                xdoc.Load(FileNamePath);
            else
                return string.Empty;

            XmlElement root = xdoc.DocumentElement;
            if (is_sys == 0)
            {
                XmlNode selNodeSys = xdoc.SelectSingleNode(NodePathSys);

                root.RemoveChild(selNodeSys);
            }
            if (is_isset == 0)
            {
                XmlNode selNodeIs = xdoc.SelectSingleNode(NodePathIs);

                root.RemoveChild(selNodeIs);
            }
            if (is_layout == 0)
            {
                XmlNode selNodeLayout = xdoc.SelectSingleNode(NodePathLayout);

                root.RemoveChild(selNodeLayout);
            }
            // Each call overwrites this file, and the text read back from it is returned.
            string TempPath=Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\SysData.xml";
            xdoc.Save(TempPath);

                using (StreamReader sr = new StreamReader(TempPath))
                {
                    return sr.ReadToEnd();
                }
            
        
        }
    }
}
