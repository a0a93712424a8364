using daldabex;
using Newtonsoft.Json.Linq;
using System;
using System.Reflection;
using System.Threading;
using System.Windows;
using VelriVia;
using VelriVia.utils;
using VelriVia.view;

namespace ValreTo
{
    /// <summary>
    /// The start: settings, licence, sign-in and database, then the main window. ShutdownMode is
    /// OnExplicitShutdown until then, so the dialogs before it do not end the program.
    /// </summary>
    public partial class App : Application
    {
        private const string BlowfishKey = "ValreTo.Benutzer";

        internal static string Version => Assembly.GetExecutingAssembly().GetName().Version!.ToString();

        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Settings settings = Settings.Load();

            Licence licence = new Licence("ValreTo", Version, settings.Customer);
            licence.SetPath(Settings.Folder);
            if (!await licence.canRun())
            {
                MessageBox.Show("Keine gültige Lizenz. Das Programm wird beendet.", "Lizenz", MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown();
                return;
            }

            Blowfish blowfish = new Blowfish(BlowfishKey);

            Login login = new Login(settings.Users, settings.Chain, blowfish);
            if (login.ShowDialog() != true || login.IsClosed)
            {
                Shutdown();
                return;
            }
            settings.Users = login.GetUserList();
            settings.Chain = login.GetUserChain();
            settings.Save();
            // The principal that the login set lasts only as long as this start-up call; as the
            // default it reaches the Account window opened later.
            AppDomain.CurrentDomain.SetThreadPrincipal(Thread.CurrentPrincipal!);

            string error = "";
            if (settings.Wawi == null || !new Wawi(settings.Wawi, blowfish).CanConnect(ref error))
            {
                WawiConnection connection = new WawiConnection(settings.Wawi!, "1", blowfish);
                if (connection.ShowDialog() == true)
                {
                    settings.Wawi = JObject.Parse(connection.GetWawi());
                    settings.Save();
                }
            }
            if (settings.Wawi == null)
            {
                // No database was ever stored: there is nothing to work on.
                Shutdown();
                return;
            }

            MainWindow = new view.MainWindow(new Wawi(settings.Wawi, blowfish), settings, blowfish);
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            MainWindow.Show();
        }
    }
}
