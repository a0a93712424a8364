using System.Windows;
using System.Windows.Media;

namespace ValreTo.theme
{
    class DarkTheme : MaterialDesignThemes.Wpf.MaterialDesignDarkTheme, MaterialDesignThemes.Wpf.IBaseTheme
    {
        /// <summary>
        /// These properties hide the base theme's colours; the class implements IBaseTheme again so
        /// that the interface reads them. They are read as #AARRGGBB strings, so alpha comes first.
        /// </summary>
        public Color MaterialDesignBackground { get; } = (Color)ColorConverter.ConvertFromString("#3322334F");
        public Color MaterialDesignPaper { get; } = (Color)ColorConverter.ConvertFromString("#339abf45");
        public Color MaterialDesignBody { get; } = (Color)ColorConverter.ConvertFromString("#DDFF0000");
    }
}
