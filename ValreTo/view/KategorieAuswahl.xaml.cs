/*
 * Runs the same selection flow as HerstellerAuswahl, but for categories matched by kKategorie. The
 * list is kept in a private field and reaches the view only through an anonymous DataContext
 * object.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace ValreTo.view
{
    public partial class KategorieAuswahl : Window
    {
        private ObservableCollection<Kategorie> _kategorieList;
        public ObservableCollection<Kategorie> SelectedKategorie { get; private set; }

        public KategorieAuswahl(ObservableCollection<object> kategorieList, ObservableCollection<object> previouslySelected)
        {
            InitializeComponent();
            
            // The ObservableCollection constructor enumerates the query at once, so the items are
            // a fixed snapshot. A null previouslySelected leaves all items unchecked, and an
            // element without kKategorie or cName throws when the dynamic cast runs.
            _kategorieList = new ObservableCollection<Kategorie>(
                kategorieList.Select(k => new Kategorie
                {
                    kKategorie = (int)((dynamic)k).kKategorie,
                    cName = (string)((dynamic)k).cName,
                    IsSelected = previouslySelected?.Any(p => (int)((dynamic)p).kKategorie == (int)((dynamic)k).kKategorie) ?? false
                }));

            SelectedKategorie = new ObservableCollection<Kategorie>();
            // Through the DataContext, bindings can reach only KategorieList, not
            // SelectedKategorie.
            DataContext = new { KategorieList = _kategorieList };
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Cleared first so a repeated OK cannot keep entries that are no longer checked.
            SelectedKategorie.Clear();
            foreach (var item in _kategorieList)
            {
                if (item.IsSelected)
                {
                    SelectedKategorie.Add(item);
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
