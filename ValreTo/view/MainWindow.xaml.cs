/*
 * The main window keeps one view model per kind of master data, all built on the same Wawi, plus
 * the shared Settings and Blowfish from start-up. Each selection button loads its list, opens the
 * matching choice dialog with that list and the earlier selection, and on confirmation keeps a
 * copy of the dialog's selection and shows its size. The Konten and API buttons edit Settings
 * through their dialogs and save the file only when the dialog confirms.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ValreTo.vm;
using VelriVia;
using VelriVia.utils;
using VelriVia.view;

namespace ValreTo.view
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The same Settings instance that App loaded; each Save here writes it whole to
        /// settings.json.
        /// </summary>
        private readonly Settings settings;
        private readonly Blowfish blowfish;
        private readonly HerstellerViewModel hersteller;
        private readonly KategorieViewModel kategorie;
        private readonly LieferantViewModel lieferant;
        private readonly WarengruppeViewModel warengruppe;
        // WarengruppeViewModel keeps no selection, so the window keeps it.
        private ObservableCollection<object> selectedWarengruppe = new ObservableCollection<object>();

        /// <summary>
        /// InitializeComponent runs first so that the named elements from the XAML, such as the
        /// count text blocks, exist before any click handler uses them.
        /// </summary>
        public MainWindow(Wawi wawi, Settings settings, Blowfish blowfish)
        {
            InitializeComponent();
            this.settings = settings;
            this.blowfish = blowfish;
            hersteller = new HerstellerViewModel(wawi);
            kategorie = new KategorieViewModel(wawi);
            lieferant = new LieferantViewModel(wawi);
            warengruppe = new WarengruppeViewModel(wawi);
        }

        private async void Hersteller_Click(object sender, RoutedEventArgs e)
        {
            // The load is awaited before the dialog is built, because the dialog receives the list
            // as it stands after loading; if the load throws, no dialog opens.
            await hersteller.LoadHersteller();
            var dialog = new HerstellerAuswahl(hersteller.HerstellerList, hersteller.SelectedHersteller);
            if (Confirm(dialog))
            {
                // A cancelled dialog leaves both the stored selection and the shown count as they
                // were.
                hersteller.SelectedHersteller = Keep(dialog.SelectedHersteller, herstellerCount);
            }
        }

        private async void Kategorien_Click(object sender, RoutedEventArgs e)
        {
            await kategorie.LoadKategorie();
            var dialog = new KategorieAuswahl(kategorie.KategorieList, kategorie.SelectedKategorie);
            if (Confirm(dialog))
            {
                kategorie.SelectedKategorie = Keep(dialog.SelectedKategorie, kategorieCount);
            }
        }

        private async void Lieferanten_Click(object sender, RoutedEventArgs e)
        {
            await lieferant.LoadLieferant();
            var dialog = new LieferantAuswahl(lieferant.LieferantList, lieferant.SelectedLieferant);
            if (Confirm(dialog))
            {
                lieferant.SelectedLieferant = Keep(dialog.SelectedLieferant, lieferantCount);
            }
        }

        private async void Warengruppen_Click(object sender, RoutedEventArgs e)
        {
            await warengruppe.LoadWarengruppe();
            // Group selection lives in the window's own field, which is handed in as the earlier
            // selection.
            var dialog = new WarengruppeAuswahl(warengruppe.WarengruppeList, selectedWarengruppe);
            if (Confirm(dialog))
            {
                // Replacing the field means the next opening of the dialog starts from this
                // choice.
                selectedWarengruppe = Keep(dialog.SelectedWarengruppe, warengruppeCount);
            }
        }

        /// <summary>
        /// ShowDialog returns a nullable bool, so only an explicit true counts as confirmed; a
        /// dialog closed without setting DialogResult gives false.
        /// </summary>
        private bool Confirm(Window dialog)
        {
            dialog.Owner = this;
            return dialog.ShowDialog() == true;
        }

        /// <summary>
        /// The dialog's selection as the earlier selection for next time; its count is shown beside
        /// the button.
        /// </summary>
        private static ObservableCollection<object> Keep(IEnumerable<object> selection, TextBlock count)
        {
            // The new collection holds copies of the references, so later changes to the dialog's
            // own collection do not reach the view model; for example, three chosen items give the
            // text "3", and an empty choice gives "0".
            var kept = new ObservableCollection<object>(selection);
            count.Text = kept.Count.ToString();
            return kept;
        }

        private void Konten_Click(object sender, RoutedEventArgs e)
        {
            // Account starts from the current user list and chain; a cancel leaves both Settings
            // and the file unchanged.
            var account = new Account(settings.Users, settings.Chain, blowfish) { Owner = this };
            if (account.ShowDialog() == true)
            {
                settings.Users = account.GetUserList();
                settings.Chain = account.GetUserChain();
                settings.Save();
            }
        }

        private void ApiVerbindung_Click(object sender, RoutedEventArgs e)
        {
            // The dialog starts from the stored token, URL and company id; on confirmation all
            // three are written back together before one Save.
            var api = new WawiApiConnection("ValreTo", settings.ApiToken, settings.ApiUrl, App.Version, settings.CompanyId) { Owner = this };
            if (api.ShowDialog() == true)
            {
                settings.ApiToken = api.GetToken();
                settings.ApiUrl = api.GetUrl();
                settings.CompanyId = api.GetCompanyId();
                settings.Save();
            }
        }
    }
}
