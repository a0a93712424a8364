/*
 * Lets the user tick Hersteller entries. The constructor turns untyped source objects into
 * Hersteller items and pre-checks those whose kHersteller appears in previouslySelected. OK copies
 * the checked items into SelectedHersteller, which the caller reads after a true dialog result.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ValreTo.view
{
    public partial class HerstellerAuswahl : Window
    {
        public ObservableCollection<Hersteller> HerstellerList { get; set; }
        public ObservableCollection<Hersteller> SelectedHersteller { get; private set; }

        public HerstellerAuswahl(ObservableCollection<object> herstellerList, ObservableCollection<object> previouslySelected)
        {
            InitializeComponent();
            // Fields are read through dynamic, so an element without kHersteller or cName fails at
            // runtime. A null previouslySelected leaves every item unchecked, and matching is by
            // key: a previous entry with kHersteller 5 checks the item with 5.
            HerstellerList = new ObservableCollection<Hersteller>(
                herstellerList.Select(h => new Hersteller
                {
                    kHersteller = (int)((dynamic)h).kHersteller,
                    cName = (string)((dynamic)h).cName,
                    IsSelected = previouslySelected?.Any(p => (int)((dynamic)p).kHersteller == (int)((dynamic)h).kHersteller) ?? false
                }));
            SelectedHersteller = new ObservableCollection<Hersteller>();
            DataContext = this;
        }


        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Cleared first so the result holds only what is checked when OK is pressed.
            SelectedHersteller.Clear();
            foreach (var item in HerstellerList)
            {
                if (item.IsSelected)
                {
                    SelectedHersteller.Add(item);
                }
            }
            DialogResult = true;
            Close();
        }

        private void Abbrechen_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling leaves SelectedHersteller as the empty collection created in the
            // constructor.
            DialogResult = false;
            Close();
        }
    }
}
