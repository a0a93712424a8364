using System.Windows;
using System.Windows.Media;

namespace ValreTo.theme
{
    class DarkTheme : MaterialDesignThemes.Wpf.MaterialDesignDarkTheme
    {
        /// <summary>
        /// These properties hide nothing in the base theme by inheritance; they are plain new
        /// members read as #AARRGGBB strings, so alpha comes first.
        /// </summary>
        public Color MaterialDesignBackground { get; } = (Color)ColorConverter.ConvertFromString("#3322334F");
        public Color MaterialDesignPaper { get; } = (Color)ColorConverter.ConvertFromString("#339abf45");
        public Color MaterialDesignBody { get; } = (Color)ColorConverter.ConvertFromString("#DDFF0000");
    }
}
