/*
 * Spins the loading image by rotating a transform on a dispatcher timer, and shows an optional
 * text label. Both the IsLoading setter and visibility changes call Start or Stop, so whichever
 * runs last wins. Hiding the control halts the spin even while IsLoading is true, and showing it
 * starts the spin even when IsLoading is false. Size, Message and MsgSize write straight through
 * to the named XAML elements.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows;
using GartaNo.Util;

namespace BoxMegaGUI.Controls
{
    /// <summary>
    /// LoadingCtrl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LoadingCtrl : UserControl
    {
        private readonly DispatcherTimer _animationTimer;

        public LoadingCtrl()
        {
            InitializeComponent();

            IsVisibleChanged += OnVisibleChanged;

            // ContextIdle priority lets ticks wait behind layout and input work. The 20 ms
            // interval with a 20-degree step gives 18 ticks, about 360 ms at the nominal rate, per
            // full turn.
            _animationTimer = new DispatcherTimer(DispatcherPriority.ContextIdle, Dispatcher)
            {
                Interval = new TimeSpan(0, 0, 0, 0, 20)
            };
        }

        /// <summary>
        /// Keeps the image square: the setter writes both width and height, but the getter reports
        /// the width alone.
        /// </summary>
        public double Size
        {
            get {
                return LoadImage.Width;
            }
            set
            {
                LoadImage.Width = value;
                LoadImage.Height = value;
            }
        }


        private string msg = string.Empty;
        public string Message
        {
            get { return msg; }
            set
            {
                msg = value;
                // Null or empty collapses the label; its old Content is left in place but hidden.
                if (string.IsNullOrEmpty(msg))
                    LoadingMeg.Visibility = Visibility.Collapsed;
                else
                {
                    LoadingMeg.Content = msg;
                    LoadingMeg.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// The default of 12 is only stored here; the label's font size changes only once the
        /// setter runs.
        /// </summary>
        private double msgSize = 12;
        public double MsgSize
        {
            get { return msgSize; }
            set
            {
                msgSize = value;
                LoadingMeg.FontSize = msgSize;                
            }
        }

        private bool isLoading = false;
        public bool IsLoading
        {
            get { 
                return isLoading; 
            }
            set
            {
                isLoading = value;
                CyraVan.Debug(" #### LoadingCtrl <IsLoading>");
                if (isLoading) Start();
                else Stop();
            }
        }

        private void Start()
        {
            CyraVan.Debug(" #### LoadingCtrl START<Enter> >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            // Detaching first leaves exactly one handler attached when Start runs repeatedly, for
            // example from both IsLoading and a visibility change. Without it, each extra call
            // would add another handler and speed up the spin.
            _animationTimer.Tick -= OnAnimationTick;
            _animationTimer.Tick += OnAnimationTick;
            _animationTimer.Start();
            CyraVan.Debug(" #### LoadingCtrl START<Leave> <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        }

        private void Stop()
        {
            CyraVan.Debug(" #### LoadingCtrl STOP<Enter> >>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>");
            _animationTimer.Stop();
            _animationTimer.Tick -= OnAnimationTick;
            CyraVan.Debug(" #### LoadingCtrl STOP<Leave> <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
        }

        private void OnAnimationTick(object sender, EventArgs e)
        {
            CyraVan.Debug(" #### LoadingCtrl <OnAnimationTick> +++++++++++++++++++++++++++++++++++ ");

            // Modulo keeps the angle within 0 to 359; for example, 340 + 20 = 360 becomes 0.
            _spinnerRotate.Angle = (_spinnerRotate.Angle + 20) % 360;
        }

        private void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            CyraVan.Debug(" #### LoadingCtrl <OnVisibleChanged>");
            var isVisible = (bool)e.NewValue;
            if (isVisible)
            {
                Start();
            }
            else
            {
                Stop();
            }
        }
    }
}
