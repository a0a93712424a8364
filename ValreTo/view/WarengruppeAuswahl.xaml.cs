/*
 * Dialog that maps loosely typed source objects to Warengruppe rows, pre-ticks rows whose
 * kWarengruppe key appears in an earlier selection, and on OK gathers ticked rows into
 * SelectedWarengruppe and closes with a true result; cancelling closes with false.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ValreTo.view
{
    /// <summary>
    /// Plain row with no change notification, so setting IsSelected from code does not refresh
    /// bound controls.
    /// </summary>
    public class Warengruppe
    {
        public int kWarengruppe { get; set; }

        public string cName { get; set; }

        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// Interaction logic for WarengruppeAuswahl.xaml
    /// </summary>
    public partial class WarengruppeAuswahl : Window
    {
        public ObservableCollection<Warengruppe> WarengruppeList { get; set; }

        public ObservableCollection<Warengruppe> SelectedWarengruppe { get; private set; }

        public WarengruppeAuswahl(ObservableCollection<object> warengruppeList, ObservableCollection<object> previouslySelected)
        {
            InitializeComponent();

            // Matching is by key only, e.g. key 7 in both lists ticks that row even if the names
            // differ.
            WarengruppeList = new ObservableCollection<Warengruppe>(warengruppeList.Select(wg => new Warengruppe
            {
                kWarengruppe = (int)((dynamic)wg).kWarengruppe,
                cName = (string)((dynamic)wg).cName,
                IsSelected = previouslySelected?.Any(p => (int)((dynamic)p).kWarengruppe == (int)((dynamic)wg).kWarengruppe) ?? false
            }));

            SelectedWarengruppe = new ObservableCollection<Warengruppe>();
            DataContext = this;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            SelectedWarengruppe.Clear();
            foreach (var warengruppe in WarengruppeList)
            {
                if (warengruppe.IsSelected)
                {
                    SelectedWarengruppe.Add(warengruppe);
                }
            }

            // Setting DialogResult only works when the window was shown with ShowDialog.
            DialogResult = true;
            Close();
        }

        private void Abbrechen_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
