/*
 * Holds a canvas's horizontal and vertical line counts and its wall size as bindable properties.
 * The constructor loads both counts from XmlRWUtil. Running LinageChangedCommand first announces
 * CanvasLinesChanged and then writes the current counts back, so listeners hear of a change before
 * it is saved.
 */
namespace RENVATEC.AuroraV5.ViewModel.Temp {
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;

    using RENVATEC.AuroraV5.Common;
    using RENVATEC.AuroraV5.Messages;

    using System.Windows;

    public class MyCanvasPropertyModel : ViewModelBase {
        private int _Hlinage;
        private int _Vlinage;
        private Size _WallSize;

        public RelayCommand LinageChangedCommand { get; set; }


        public int Hlinage {
            get { return _Hlinage; }
            set {
                // MvvmLight's Set raises PropertyChanged only when the new value differs from the
                // stored one.
                Set(ref (_Hlinage), value);
            }

        }

        public int Vlinage {
            get {
                return _Vlinage;
            }
            set {
                Set(ref (_Vlinage), value);
            }

        }

        public Size WallSize {
            get {
                return _WallSize;
            }
            set {
                Set(ref (_WallSize), value);
            }

        }

        public MyCanvasPropertyModel() {
            this.LinageChangedCommand = new RelayCommand(this.linageChangedExcute);
            // The first item of the tuple becomes Hlinage and the second Vlinage. WriteXml below
            // takes them back as strings in the same order.
            var (x1, x2) = XmlRWUtil.ReadXml();
            this.Hlinage = x1;
            this.Vlinage = x2;


        }

        public void Refresh() {
        }

        private void linageChangedExcute() {

            Messenger.Default.Send("", MessageToken.CanvasLinesChanged);

            XmlRWUtil.WriteXml(Hlinage.ToString(), Vlinage.ToString());


        }



    }
}
