/*
 * Code-behind for a WPF user control whose layout lives in its XAML. It exposes two dependency
 * properties, Number (text) and RectWidth (a flag), which the XAML and callers can bind to. The
 * constructor only loads the markup.
 */
using Box.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Box.UserControls
{
    /// <summary>
    /// ProgressbarOTP_UserControl.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProgressbarOTP_UserControl : UserControl
    {
        /// <summary>
        /// Registered without metadata, so Number starts as null and RectWidth as false until
        /// something sets or binds them.
        /// </summary>
        public static readonly DependencyProperty NumberProperty = DependencyProperty.Register("Number", typeof(string), typeof(ProgressbarOTP_UserControl));
        public static readonly DependencyProperty RectWidthProperty = DependencyProperty.Register("RectWidth", typeof(bool), typeof(ProgressbarOTP_UserControl));
        public string Number
        {
            get => (string)GetValue(NumberProperty);
            set => SetValue(NumberProperty, value);
        }
        public bool RectWidth
        {
            get => (bool)GetValue(RectWidthProperty);
            set => SetValue(RectWidthProperty, value);
        }
        public ProgressbarOTP_UserControl()
        {
            InitializeComponent();
        }
    }
}
