/*
 * A tank sprite holding movement, health, ammo and key-binding state. It raises PropertyChanged
 * for values that bindings watch, such as the stats panel's TankBrush binding. Movement flags,
 * keys and bullets are plain fields with no notification, set and read from outside. There are two
 * colour paths: TankBrush stores the brush, repaints the button and notifies, while the TankColor
 * dependency property only repaints the button through its callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.ComponentModel;

namespace Tanks
{
    public partial class Tank : SpriteBase, INotifyPropertyChanged
    {
        /// <summary>
        /// No default value is given, so the callback runs only when a value is set. It never
        /// updates _tankBrush, so TankBrush can differ from what is shown.
        /// </summary>
        public static readonly DependencyProperty TankColorProperty =
            DependencyProperty.Register("TankColor",
            typeof(Brush),
            typeof(Tank),
            new PropertyMetadata(new PropertyChangedCallback(ChangeTankColor)));

        public event PropertyChangedEventHandler PropertyChanged;
        private double _angleSpeed;
        private double _currentHealth;
        private double _currentMaxHealth;
        private int _currentMaxBullets;
        private string _tankName;
        private Brush _tankBrush;
        private UserStats _userStats;

        private double tankSpeed;
        private double tankOffsetX;
        private double tankOffsetY;
        /// <summary>
        /// The array is supplied from outside and stays null until it is assigned.
        /// </summary>
        private BulletFire[] blt_fires;
        private int fire_pauser;

        /// <summary>
        /// Input state flags start false. Setting them raises no notification.
        /// </summary>
        private bool is_firing = false;
        private bool is_mov_forward = false;
        private bool is_mov_backward = false;
        private bool is_turn_left = false;
        private bool is_turn_right = false;

        /// <summary>
        /// Keys stay Key.None until assigned.
        /// </summary>
        private Key fireKey;
        private Key keyForward;
        private Key keyBackward;
        private Key keyLeft;
        private Key keyRight;

        public Tank()
        {
            // InitializeComponent must run first, because the TankBrush setter writes
            // buttonTank.Background and buttonTank is null until the XAML loads.
            InitializeComponent();
            TankBrush = new SolidColorBrush(Colors.LightGray);
            // UserStats reads buttonTank.Template and binds to TankBrush, so it is created after
            // both exist.
            _userStats = new UserStats(this);
        }

        public double TankSpeed { get => tankSpeed; set => tankSpeed = value; }
        public double TankOffsetX { get => tankOffsetX; set => tankOffsetX = value; }
        public double TankOffsetY { get => tankOffsetY; set => tankOffsetY = value; }
        public string TankName
        {
            get { return _tankName; }
            set { _tankName = value; NotifyPropertyChanged("TankName"); }
        }
        public double Angle
        {
            // Reads and writes the XAML rotation transform directly, so changes raise no
            // PropertyChanged.
            get { return rotateTank.Angle; }
            set { rotateTank.Angle = value; }
        }
        public double AngleSpeed
        {
            get { return _angleSpeed; }
            set { _angleSpeed = value; NotifyPropertyChanged("AngleSpeed"); }
        }
        public double CurrentHealth
        {
            // Stored as given, with no clamp between zero and MaximumHealth.
            get { return _currentHealth; }
            set { _currentHealth = value; NotifyPropertyChanged("CurrentHealth"); }
        }
        public double MaximumHealth
        {
            get { return _currentMaxHealth; }
            set { _currentMaxHealth = value; NotifyPropertyChanged("MaximumHealth"); }
        }
        public int NumberOfBullets
        {
            get { return _currentMaxBullets; }
            set { _currentMaxBullets = value; NotifyPropertyChanged("NumberOfBullets"); }
        }
        public Brush TankBrush
        {
            get { return _tankBrush; }
            set
            {
                // Painting the button here and then notifying keeps the stats panel's bound copy
                // in step with the tank.
                _tankBrush = value;
                buttonTank.Background = _tankBrush;
                NotifyPropertyChanged("TankBrush");
            }
        }
        public UserStats UsrStat
        {
            get { return _userStats; }
            set { _userStats = value; NotifyPropertyChanged("UsrStat"); }
        }
        public BulletFire[] BltFire { get => blt_fires; set => blt_fires = value; }
        public int FirePauser { get => fire_pauser; set => fire_pauser = value; }
        public bool IsFiring { get => is_firing; set => is_firing = value; }
        public bool IsMovForward { get => is_mov_forward; set => is_mov_forward = value; }
        public bool IsMovBackward { get => is_mov_backward; set => is_mov_backward = value; }
        public bool IsTurnLeft { get => is_turn_left; set => is_turn_left = value; }
        public bool IsTurnRight { get => is_turn_right; set => is_turn_right = value; }
        public Key FireKey { get => fireKey; set => fireKey = value; }
        public Key ForwardKey { get => keyForward; set => keyForward = value; }
        public Key BackwardKey { get => keyBackward; set => keyBackward = value; }
        public Key LeftKey { get => keyLeft; set => keyLeft = value; }
        public Key RightKey { get => keyRight; set => keyRight = value; }

        private static void ChangeTankColor(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as Tank).buttonTank.Background = args.NewValue as Brush;
        }
        public Brush TankColor
        {
            get { return (Brush)GetValue(TankColorProperty); }
            set { SetValue(TankColorProperty, value); }
        }
        public override double getWidth
        {
            get { return Width; }
            set { Width = value; }
        }
        public override double getHeight
        {
            get { return Height; }
            set { Height = value; }
        }
        public override bool IsActive
        {
            get
            {
                return base.IsActive;
            }
            set
            {
                base.IsActive = value;
                // The base setter changes Visibility first, then bindings on IsActive are told, so
                // they read the new state.
                NotifyPropertyChanged("IsActive");
            }
        }

        private void NotifyPropertyChanged(String info)
        {
            // Does nothing when no binding has subscribed. The info string must match the property
            // name that bindings use.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
