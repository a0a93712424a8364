// Stand-in for the MaterialDesignThemes package, which is not served here. It holds only what the
// program uses: the XAML namespace, PackIcon with the kinds that the XAML names, and the theme
// types that 003_ValreTo/src/theme derives from. It draws nothing: an icon is a blank placeholder.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        WindowMinimize,
        Power
    }

    public class PackIcon : Control
    {
        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register("Kind", typeof(PackIconKind), typeof(PackIcon));

        public PackIconKind Kind
        {
            get => (PackIconKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }
    }

    public interface IBaseTheme
    {
    }

    public class Theme
    {
    }

    public class MaterialDesignLightTheme : IBaseTheme
    {
    }

    public class MaterialDesignDarkTheme : IBaseTheme
    {
    }
}
