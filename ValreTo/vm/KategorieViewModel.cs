/*
 * Loads categories (kKategorie and cName, sorted by name) through a Wawi connection into a
 * bindable collection, keeping one entry per category key. The constructor creates both
 * collections so that bindings never start on null. LoadKategorie checks the connection first,
 * runs the query on a worker thread and, once a result arrives, clears the list and adds rows
 * whose key has not yet been seen. IsLoading covers the whole call and is reset in finally, so
 * connection failures and exceptions also end the loading state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using VelriVia;
using Newtonsoft.Json.Linq;

namespace ValreTo.vm
{
    internal class KategorieViewModel : ViewModel
    {
        private ObservableCollection<object> _kategorieList;
        private ObservableCollection<object> _selectedKategorie;
        private Wawi _wawi;
        private bool _isLoading;

        public ObservableCollection<object> KategorieList
        {
            get => _kategorieList;
            set => SetProperty(ref _kategorieList, value);
        }

        public ObservableCollection<object> SelectedKategorie
        {
            get => _selectedKategorie;
            set => SetProperty(ref _selectedKategorie, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public KategorieViewModel(Wawi wawi)
        {
            _wawi = wawi;
            KategorieList = new ObservableCollection<object>();
            SelectedKategorie = new ObservableCollection<object>();
        }

        public async Task LoadKategorie()
        {
            try
            {
                IsLoading = true;

                string error = "";
                // A null _wawi and a failed CanConnect both lead to the same error box; with a
                // null _wawi the error text stays empty.
                if (_wawi != null && _wawi.CanConnect(ref error))
                {
                    JArray result = (await Task.Run(() =>
                    {
                        // tKategorieSprache may hold several rows per kKategorie, one per
                        // language; only the first row of each category is listed below.
                        return _wawi.Fetch("SELECT kKategorie, cName FROM tKategorieSprache ORDER BY cName", new List<object>{});
                    }))?.NextResult();

                    // A null result keeps the previously loaded categories instead of clearing
                    // them.
                    if (result != null)
                    {
                        KategorieList.Clear();
                        // Category keys already listed in this load; it is rebuilt on each call,
                        // so no keys carry over between loads.
                        var seen = new HashSet<string>();
                        foreach (JToken item in result)
                        {
                            // HashSet.Add returns false for a repeat key, so the first row in name
                            // order wins: rows for key 7 named Alpha and Beta keep only Alpha. A
                            // missing kKategorie becomes the empty string, so all such rows share
                            // one entry.
                            if (!seen.Add(item["kKategorie"]?.ToString() ?? "")) continue;
                            KategorieList.Add(item);
                        }
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(
                        $"Keine Verbindung zur Datenbank möglich: {error}",
                        "Fehler",
                        System.Windows.MessageBoxButton.OK,
                        System.Windows.MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(
                    $"Fehler beim Laden der Kategorien: {ex.Message}",
                    "Fehler",
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Error);
            }
            finally
            {
                // Runs after the error boxes are closed as well, so the loading state stays set
                // while a message is shown.
                IsLoading = false;
            }
        }
    }
}
