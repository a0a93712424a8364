/*
 * A user control that wraps a PasswordBox so its secure password can be bound. Each
 * PasswordChanged event copies passwordBox.SecurePassword into the Password dependency property,
 * and any binding picks it up from there. ShowHint decides whether the hintIcon element is shown.
 * The constructor applies the starting value, and the static change callback applies later changes
 * by finding the icon by name.
 */
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace VelriVia.controls
{
  /// <summary>
  /// Interaction logic for BindablePasswordBox.xaml
  /// </summary>
  public partial class BindablePasswordBox : UserControl
  {

    public SecureString Password
    {
      get => (SecureString)GetValue(PasswordProperty);
      set => SetValue(PasswordProperty, value);
    }

    public bool ShowHint
    {
      get => (bool)GetValue(ShowHintProperty);
      set => SetValue(ShowHintProperty, value);
    }

    public static readonly DependencyProperty PasswordProperty =
      DependencyProperty.Register("Password", typeof(SecureString), typeof(BindablePasswordBox));

    public static readonly DependencyProperty ShowHintProperty =
      DependencyProperty.Register("ShowHint", typeof(bool), typeof(BindablePasswordBox), new PropertyMetadata(true, ShowHintIconChanged));

    public BindablePasswordBox()
    {
      InitializeComponent();
      // No binding has been applied yet, so ShowHint still holds its metadata default of true and
      // the icon starts visible. Hidden keeps the icon's layout space, unlike Collapsed.
      hintIcon.Visibility = ShowHint ? Visibility.Visible : Visibility.Hidden;
      passwordBox.PasswordChanged += OnPasswordChanged;
    }

    private void OnPasswordChanged(object sender, RoutedEventArgs e)
    {
      // Values only flow outward. PasswordProperty has no change callback, so setting Password
      // from outside leaves the box's content as it is.
      Password = passwordBox.SecurePassword;
    }

    private void OnShowHintIconChanged(object sender, RoutedEventArgs e)
    {
      hintIcon.Visibility = ShowHint ? Visibility.Visible : Visibility.Hidden;
    }

    private static void ShowHintIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = d as BindablePasswordBox;
      var hintIcon = control?.FindName("hintIcon") as MaterialDesignThemes.Wpf.PackIcon;
      // e.NewValue is the new ShowHint value, so the icon follows changes made after construction,
      // for example through a binding.
      hintIcon.Visibility = ((bool)e.NewValue) ? Visibility.Visible: Visibility.Hidden;
    }

  }
}
