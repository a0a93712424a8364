/*
 * Shares one Material Design light and one dark base theme as statics.
 */
using MaterialDesignThemes.Wpf;



namespace ValreTo.theme
{
internal class AppTheme : Theme
{
        public static IBaseTheme Light { get; } = new LightTheme();
        
        public static IBaseTheme Dark { get; } = new DarkTheme();
}
}
