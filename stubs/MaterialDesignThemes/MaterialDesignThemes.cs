// Stand-in for the MaterialDesignThemes package, which is not served here. It holds only what the
// program uses: the XAML namespace, PackIcon with the kinds that the XAML names, and the theme
// types that ValreTo/theme derives from, with the colours that it replaces. It draws
// nothing: an icon is a blank placeholder.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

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
        Color MaterialDesignBackground { get; }
        Color MaterialDesignPaper { get; }
        Color MaterialDesignBody { get; }
    }

    public class Theme
    {
    }

    public class MaterialDesignLightTheme : IBaseTheme
    {
        public Color MaterialDesignBackground { get; } = Colors.White;
        public Color MaterialDesignPaper { get; } = Colors.White;
        public Color MaterialDesignBody { get; } = Colors.Black;
    }

    public class MaterialDesignDarkTheme : IBaseTheme
    {
        public Color MaterialDesignBackground { get; } = Colors.Black;
        public Color MaterialDesignPaper { get; } = Colors.DimGray;
        public Color MaterialDesignBody { get; } = Colors.White;
    }
}
