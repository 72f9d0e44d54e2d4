/*
 * Sets up the MVVM Light container once and exposes one read-only property per view model. The
 * constructor points CommonServiceLocator at SimpleIoc.Default and registers each view model type,
 * and each property then resolves its type through ServiceLocator.Current. SimpleIoc creates a
 * registered type only on its first request and returns that same instance afterwards, so every
 * view bound to a property shares one object. The constructor must run before any property is
 * read, since the getters rely on the provider it sets.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;
using RENVATEC.AuroraV5.ViewModel.Temp;
using System.Windows;
using RENVATEC.AuroraV5.ViewModel.User;
using RENVATEC.AuroraV5.ViewModel.SystemConf;
using RENVATEC.AuroraV5.ViewModel.InputConf;
using RENVATEC.AuroraV5.ViewModel.Main;
using RENVATEC.AuroraV5.ViewModel.SystemConfViews;

namespace RENVATEC.AuroraV5.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            // Must come before any getter runs: ServiceLocator.Current has no provider until this
            // line, and every property below goes through it.
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);

            // Registration only records the type; no instance is built here, so view model
            // constructors run later, on the first property read.
            SimpleIoc.Default.Register<WinAddDeviceViewModel>();

            // The container is the static SimpleIoc.Default, so a second locator instance
            // registers these types into the same shared container.
            SimpleIoc.Default.Register<InputConfViewModel>();
            SimpleIoc.Default.Register<WinLoginViewModel>();
            SimpleIoc.Default.Register<SystemConfViewModel>();

            SimpleIoc.Default.Register<TempContentViewModel>();
            SimpleIoc.Default.Register<TemListViewModel>();
            SimpleIoc.Default.Register<MyWindowPropertyViewModel>();
            SimpleIoc.Default.Register<MyAnalogClockPropertyViewModel>();
            SimpleIoc.Default.Register<MyDigtalClockPropertyViewModel>();
            SimpleIoc.Default.Register<MyCdownPropertyViewModel>();
            SimpleIoc.Default.Register<WinSaveTempleteViewModel>();
            SimpleIoc.Default.Register<MyTempApplyViewModel>();
            SimpleIoc.Default.Register<DeviceBackupViewModel>();
            SimpleIoc.Default.Register<DeviceImportViewModel>();
            SimpleIoc.Default.Register<FirmwareUpgradeViewModel>();
            SimpleIoc.Default.Register<WinOpreateTempleteViewModel>();
            SimpleIoc.Default.Register<AudioOutputControlModel>();
            SimpleIoc.Default.Register<BottomContentViewModel>();
            SimpleIoc.Default.Register<MyDevicesListViewModel>();
            SimpleIoc.Default.Register<MyDeviceMenuViewModel>();
            SimpleIoc.Default.Register<WinAlarmLogViewModel>();
            SimpleIoc.Default.Register<WinSplitModel>();
            SimpleIoc.Default.Register<MyCanvasModel>();
            SimpleIoc.Default.Register<MyCanvasPropertyModel>();

            SimpleIoc.Default.Register<LanguageConfViewModel>();
            // Registering AboutViewModel does not read the version file; that happens in its
            // constructor, on the first read of AboutViewVM.
            SimpleIoc.Default.Register<AboutViewModel>();


        }

        /// <summary>
        /// Not cached in a field; each read asks the container, which returns the instance created
        /// on the first read.
        /// </summary>
        public WinAddDeviceViewModel WinAddDeviceVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<WinAddDeviceViewModel>();
            }
        }
       

       
        public InputConfViewModel InputConfVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<InputConfViewModel>();
            }
        }

        /// <summary>
        /// The first read of WinLoginVM constructs WinLoginViewModel, so its constructor work runs
        /// at that moment rather than at startup.
        /// </summary>
        public WinLoginViewModel WinLoginVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<WinLoginViewModel>();
            }
        }

        public SystemConfViewModel SystemConfVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<SystemConfViewModel>();
            }
        }

        //Temp
        public TempContentViewModel TempContentVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<TempContentViewModel>();
            }
        }
        public TemListViewModel TemListVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<TemListViewModel>();
            }
        }
        public MyWindowPropertyViewModel MyWindowPropertyVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>();
            }
        }
        public MyAnalogClockPropertyViewModel MyAnalogClockPropertyVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MyAnalogClockPropertyViewModel>();
            }
        }
        public MyDigtalClockPropertyViewModel MyDigtalClockPropertyVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MyDigtalClockPropertyViewModel>();
            }
        }
        public MyCdownPropertyViewModel MyCdownPropertyVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MyCdownPropertyViewModel>();
            }
        }
        /// <summary>
        /// Because the same instance comes back on every read, state left in
        /// WinSaveTempleteViewModel after one save window closes is still there when another window
        /// binds to it.
        /// </summary>
        public WinSaveTempleteViewModel WinSaveTempleteVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<WinSaveTempleteViewModel>();
            }
        }
        public MyTempApplyViewModel MyTempApplyVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
            }
        }
        //unit
        public DeviceBackupViewModel DeviceBackupVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<DeviceBackupViewModel>();
            }
        }
        /// <summary>
        /// Each getter asks for exactly a type registered in the constructor; a getter for a type
        /// left out of that list would fail when first read.
        /// </summary>
        public DeviceImportViewModel DeviceImportVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<DeviceImportViewModel>();
            }
        }
        public FirmwareUpgradeViewModel FirmwareUpgradeVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<FirmwareUpgradeViewModel>();
            }
        }
        public WinOpreateTempleteViewModel WinOpreateTempleteVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<WinOpreateTempleteViewModel>();
            }
        }
        /// <summary>
        /// The property name differs from the type name, so binding paths must use
        /// AudioOutputControlModelVM.
        /// </summary>
        public AudioOutputControlModel AudioOutputControlModelVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AudioOutputControlModel>();
            }
        }

        //main
        public BottomContentViewModel BottomContentVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<BottomContentViewModel>();
            }
        }
        /// <summary>
        /// Every binding to MyDevicesListVM receives the same MyDevicesListViewModel, so changes
        /// made through one view are seen by the others bound to it.
        /// </summary>
        public MyDevicesListViewModel MyDevicesListVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MyDevicesListViewModel>();
            }
        }
        public MyDeviceMenuViewModel MyDeviceMenuVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MyDeviceMenuViewModel>();
            }
        }
        public WinAlarmLogViewModel WinAlarmLogVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<WinAlarmLogViewModel>();
            }
        }

        //Temp2
        public WinSplitModel WinSplitVM
        {
            // Likewise bound as WinSplitVM, although the type is WinSplitModel.
            get
            {
                return ServiceLocator.Current.GetInstance<WinSplitModel>();
            }
        }
        public MyCanvasModel MyCanvasVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MyCanvasModel>();
            }
        }
        public MyCanvasPropertyModel MyCanvasPropertyVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<MyCanvasPropertyModel>();
            }
        }

        //user
        public LanguageConfViewModel LanguageConfVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<LanguageConfViewModel>();
            }
        }

        /// <summary>
        /// Bound as AboutViewVM; its first read builds AboutViewModel, which loads the version text
        /// at that moment.
        /// </summary>
        public AboutViewModel AboutViewVM
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AboutViewModel>();
            }
        }
        public static void Cleanup()
        {
        }
    }
}
