namespace Obmevan.SmartSuite.Controls {
    
    
    public partial class FooterMenuControl : Xamarin.Forms.ContentView {
        
        public static readonly Xamarin.Forms.BindableProperty IsLockedProperty = Xamarin.Forms.BindableProperty.Create("IsLocked", typeof(bool), typeof(FooterMenuControl), default(bool), Xamarin.Forms.BindingMode.TwoWay, default(Xamarin.Forms.BindableProperty.ValidateValueDelegate), default(Xamarin.Forms.BindableProperty.BindingPropertyChangedDelegate), default(Xamarin.Forms.BindableProperty.BindingPropertyChangingDelegate), default(Xamarin.Forms.BindableProperty.CoerceValueDelegate), default(Xamarin.Forms.BindableProperty.CreateDefaultValueDelegate));
        
        public static readonly Xamarin.Forms.BindableProperty LeftCommandProperty = Xamarin.Forms.BindableProperty.Create("LeftCommand", typeof(System.Windows.Input.ICommand), typeof(FooterMenuControl), default(System.Windows.Input.ICommand), Xamarin.Forms.BindingMode.OneWay, default(Xamarin.Forms.BindableProperty.ValidateValueDelegate), default(Xamarin.Forms.BindableProperty.BindingPropertyChangedDelegate), default(Xamarin.Forms.BindableProperty.BindingPropertyChangingDelegate), default(Xamarin.Forms.BindableProperty.CoerceValueDelegate), default(Xamarin.Forms.BindableProperty.CreateDefaultValueDelegate));
        
        public static readonly Xamarin.Forms.BindableProperty CentralCommandProperty = Xamarin.Forms.BindableProperty.Create("CentralCommand", typeof(System.Windows.Input.ICommand), typeof(FooterMenuControl), default(System.Windows.Input.ICommand), Xamarin.Forms.BindingMode.OneWay, default(Xamarin.Forms.BindableProperty.ValidateValueDelegate), default(Xamarin.Forms.BindableProperty.BindingPropertyChangedDelegate), default(Xamarin.Forms.BindableProperty.BindingPropertyChangingDelegate), default(Xamarin.Forms.BindableProperty.CoerceValueDelegate), default(Xamarin.Forms.BindableProperty.CreateDefaultValueDelegate));
        
        public static readonly Xamarin.Forms.BindableProperty RightCommandProperty = Xamarin.Forms.BindableProperty.Create("RightCommand", typeof(System.Windows.Input.ICommand), typeof(FooterMenuControl), default(System.Windows.Input.ICommand), Xamarin.Forms.BindingMode.OneWay, default(Xamarin.Forms.BindableProperty.ValidateValueDelegate), default(Xamarin.Forms.BindableProperty.BindingPropertyChangedDelegate), default(Xamarin.Forms.BindableProperty.BindingPropertyChangingDelegate), default(Xamarin.Forms.BindableProperty.CoerceValueDelegate), default(Xamarin.Forms.BindableProperty.CreateDefaultValueDelegate));
        
        public bool IsLocked {
            get {
                return ((bool)(this.GetValue(IsLockedProperty)));
            }
            set {
                if ((this.IsLocked == value)) {
                    return;
                }
                this.SetValue(IsLockedProperty, value);
                this.OnPropertyChanged("IsLocked");
            }
        }
        
        public System.Windows.Input.ICommand LeftCommand {
            get {
                return ((System.Windows.Input.ICommand)(this.GetValue(LeftCommandProperty)));
            }
            set {
                if (object.Equals(this.LeftCommand, value)) {
                    return;
                }
                this.SetValue(LeftCommandProperty, value);
                this.OnPropertyChanged("LeftCommand");
            }
        }
        
        public System.Windows.Input.ICommand CentralCommand {
            get {
                return ((System.Windows.Input.ICommand)(this.GetValue(CentralCommandProperty)));
            }
            set {
                if (object.Equals(this.CentralCommand, value)) {
                    return;
                }
                this.SetValue(CentralCommandProperty, value);
                this.OnPropertyChanged("CentralCommand");
            }
        }
        
        public System.Windows.Input.ICommand RightCommand {
            get {
                return ((System.Windows.Input.ICommand)(this.GetValue(RightCommandProperty)));
            }
            set {
                if (object.Equals(this.RightCommand, value)) {
                    return;
                }
                this.SetValue(RightCommandProperty, value);
                this.OnPropertyChanged("RightCommand");
            }
        }
        
        public FooterMenuControl() {
            this.InitializeComponent();
        }
    }
}
