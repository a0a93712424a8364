/*
 * A WPF window that gathers API connection settings through a data context it reaches only by
 * dynamic member access. The constructors fill that context with the app id, token, URL, version,
 * company id and a reference to the window. The getters later read back the token, the URL and the
 * selected company's Id. The other handlers drag the window, open and close popups and open link
 * text.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;

namespace VelriVia.view
{
    /// <summary>
    /// Interaction logic for WawiApiConnection.xaml
    /// </summary>
    public partial class WawiApiConnection : Window
    {




        /// <summary>
        /// The single-argument form passes a null token and empty URL and version, so the company
        /// id stays 0.
        /// </summary>
        public WawiApiConnection(string Appid) : this(Appid, null, "", "")
        {
        }


        public WawiApiConnection(string Appid, string token, string url = "", string Appversion = "", int companyid = 0)
        {
            // This must run before the data context members below are set, since they use the
            // context the markup set up.
            InitializeComponent();
            ((dynamic)this.DataContext).window = this;
            ((dynamic)this.DataContext).Token = token ?? "";
            ((dynamic)this.DataContext).ApiUrl = url ?? "";
            ((dynamic)this.DataContext).Appid = Appid;
            ((dynamic)this.DataContext).Appversion = Appversion;
            ((dynamic)this.DataContext).companyId = companyid;
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is down, so other buttons are ignored.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void OpenInfo_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Öffnet den Info-Popup
            this.InfoPopup.IsOpen = true;
        }

        private void ClosePopup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Schließt den Info-Popup
            this.InfoPopup.IsOpen = false;
        }

        private void OpenLink_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only text that parses as an absolute URI is opened; other text does nothing, and the
            // event is marked handled in both cases.
            if (sender is TextBlock tb &&
                           Uri.TryCreate(tb.Text, UriKind.Absolute, out var uri))
            {
                Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
            }
            e.Handled = true;
        }

        private void CloseRegistrationPopup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Schließt den RegistrationInfo-Popup
            this.RegistrationInfoPopup.IsOpen = false;
        }

        public string GetToken()
        {
            return ((dynamic)this.DataContext).Token;
        }


        public string GetUrl()
        {
            return ((dynamic)this.DataContext).ApiUrl;
        }

        public int GetCompanyId()
        {
            // A company must be selected first; if SelectedCompany is null, this dynamic access
            // throws at runtime.
            return ((dynamic)this.DataContext).SelectedCompany.Id;
        }
    }
}
