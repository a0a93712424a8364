/*
 * Supplies a light base theme whose background and paper colours are both replaced by one
 * translucent shade, read as #AARRGGBB.
 */
using MaterialDesignThemes.Wpf;
using System.Windows;
using System.Windows.Media;

namespace ValreTo.theme
{
    class LightTheme : MaterialDesignLightTheme, IBaseTheme
    {
        public Color MaterialDesignBackground { get; } = (Color)ColorConverter.ConvertFromString("#336FBBBF");
        public Color MaterialDesignPaper { get; } = (Color)ColorConverter.ConvertFromString("#336FBBBF");
    }
}
