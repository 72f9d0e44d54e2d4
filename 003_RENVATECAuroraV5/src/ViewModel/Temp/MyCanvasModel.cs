/*
 * Turns the Ctrl+C, Ctrl+V and Ctrl+D key commands into messages. Each command, created in the
 * constructor, sends a one-letter string under the CopyAndPaste token on the default MvvmLight
 * messenger, and whoever registers for that token carries out the action.
 */
namespace RENVATEC.AuroraV5.ViewModel.Temp {

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using RENVATEC.AuroraV5.Messages;
    public class MyCanvasModel : ViewModelBase {
        public RelayCommand KeyCtrlCCommand { get; set; }

        public RelayCommand KeyCtrlVCommand { get; set; }

        public RelayCommand KeyCtrlDCommand { get; set; }

        public MyCanvasModel() {

            this.KeyCtrlCCommand = new RelayCommand(this.KeyCtrlCExcute);
            this.KeyCtrlVCommand = new RelayCommand(this.KeyCtrlVExcute);
            this.KeyCtrlDCommand = new RelayCommand(this.KeyCtrlDExcute);

        }


        /// <summary>
        /// All three keys share one token, so receivers can tell them apart only by the string "C",
        /// "V" or "D".
        /// </summary>
        private void KeyCtrlCExcute() {
            Messenger.Default.Send("C", MessageToken.CopyAndPaste);
        }
        private void KeyCtrlVExcute() {
            Messenger.Default.Send("V", MessageToken.CopyAndPaste);
        }

        private void KeyCtrlDExcute() {
            Messenger.Default.Send("D", MessageToken.CopyAndPaste);
        }
    }
}
