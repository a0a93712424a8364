/*
 * Dialog that maps loosely typed source objects to Lieferant entries, pre-ticks those whose
 * kLieferant key appears in an earlier selection, and on OK collects the ticked entries into
 * SelectedLieferant before closing with a true result.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ValreTo.view
{
    /// <summary>
    /// Interaction logic for LieferantAuswahl.xaml
    /// </summary>
    public partial class LieferantAuswahl : Window
    {
        public ObservableCollection<Lieferant> LieferantList { get; set; }

        public ObservableCollection<Lieferant> SelectedLieferant { get; private set; }

        public LieferantAuswahl(ObservableCollection<object> lieferantList, ObservableCollection<object> previouslySelected)
        {
            InitializeComponent();

            // Reads members through dynamic binding, so every source object needs kLieferant and
            // cFirma; a null previouslySelected means nothing is pre-ticked.
            LieferantList = new ObservableCollection<Lieferant>(lieferantList.Select(l => new Lieferant
            {
                kLieferant = (int)((dynamic)l).kLieferant,
                cFirma = (string)((dynamic)l).cFirma,
                IsSelected = previouslySelected?.Any(p => (int)((dynamic)p).kLieferant == (int)((dynamic)l).kLieferant) ?? false
            }));


            SelectedLieferant = new ObservableCollection<Lieferant>();
            DataContext = this;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilt from the flags, so the result keeps list order, not tick order.
            SelectedLieferant.Clear();
            foreach (var lieferant in LieferantList)
            {
                if (lieferant.IsSelected)
                {
                    SelectedLieferant.Add(lieferant);
                }
            }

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
