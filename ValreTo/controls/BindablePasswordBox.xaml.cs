/*
 * Wraps a WPF PasswordBox so its secure password can be data-bound through the Password dependency
 * property, and shows or hides a hint icon through ShowHint. Each edit raises PasswordChanged,
 * whose handler copies SecurePassword into Password, so values flow from the box to the property.
 * ShowHint's change callback finds the icon by name and sets its visibility.
 */
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace ValreTo.controls
{
    /// <summary>
    /// Interaktionslogik für BindablePasswordBox.xaml
    /// </summary>
    public partial class BindablePasswordBox : UserControl
    {
        public static readonly DependencyProperty ShowHintProperty = DependencyProperty.Register("ShowHint", typeof(bool), typeof(BindablePasswordBox), new PropertyMetadata(true, ShowHintIconChanged));
        /// <summary>
        /// No change callback is registered, so setting Password from outside does not alter the
        /// text in the box.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password", typeof(SecureString), typeof(BindablePasswordBox));

        public SecureString Password { 
            get 
            {
                return (SecureString)GetValue(PasswordProperty);
            }
            set
            {
                SetValue(PasswordProperty, value);
            } 
        }

        public bool ShowHint
        {
            get
            {
                return (bool)GetValue(ShowHintProperty);
            }
            set
            {
                SetValue(ShowHintProperty, value);
            }
        }

        public BindablePasswordBox()
        {
            InitializeComponent();
            // The default of true raises no change callback, so the icon's first visibility is set
            // here, once InitializeComponent has created it.
            hintIcon.Visibility = ShowHint ? Visibility.Visible : Visibility.Collapsed;
            passwordBox.PasswordChanged += OnPasswordChanged;
        }

        void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            Password = passwordBox.SecurePassword;
        }

        void OnShowHintIconChanged(object sender, RoutedEventArgs e)
        {
            hintIcon.Visibility = ShowHint ? Visibility.Visible : Visibility.Collapsed;
        }

        static void ShowHintIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The static callback gets the control as d; e.NewValue carries the new bool.
            var hintIcon = (d as BindablePasswordBox).FindName("hintIcon") as MaterialDesignThemes.Wpf.PackIcon;
            hintIcon.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
