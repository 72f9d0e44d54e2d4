/*
 * Exposes a bindable version string that the constructor fills once from an XML file under the
 * application directory, falling back to "0.0.0".
 */
using System;
using System.Xml;
using System.IO;
using GalaSoft.MvvmLight;

namespace RENVATEC.AuroraV5.ViewModel.User
{
    public class AboutViewModel : ViewModelBase
    {
        private String _VersionNumber;

        public String VersionNumber
        {
            get { return _VersionNumber;}
            set { Set(ref _VersionNumber, value); }
        }

        public AboutViewModel()
        {
            SetVersionNumber();
        }

        //更新版本号
        private void SetVersionNumber()
        {
            try
            {
                String strPath = AppDomain.CurrentDomain.BaseDirectory + "Resources\\Versions\\Version.xml";
                // Set before any check, so a missing file or any failure leaves "0.0.0" shown.
                VersionNumber = "0.0.0";

                if (!File.Exists(strPath)) return;
                
                XmlDocument xDoc = new XmlDocument();
                xDoc.Load(strPath);
                // Scans the children of the root element; if several are named VersionNumber the
                // last wins, and a missing root makes the loop throw, which is caught below.
                foreach(XmlNode node in xDoc.SelectSingleNode("root"))
                {
                    if (node.Name.Equals("VersionNumber"))
                    {
                        VersionNumber= node.InnerText;
                    }
                }
                
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }
    }
}
