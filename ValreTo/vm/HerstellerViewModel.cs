/*
 * Loads manufacturer rows (kHersteller and cName, sorted by name) from the database through a Wawi
 * connection into a bindable collection for a view. The constructor creates both collections, so
 * bindings see non-null lists before any load happens. LoadHersteller checks the connection, runs
 * the query on a worker thread and refills the list after the await. IsLoading is true for the
 * whole call and is reset in finally, whether the load succeeds, cannot connect or throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using VelriVia;
using Newtonsoft.Json.Linq;

namespace ValreTo.vm
{
    internal class HerstellerViewModel : ViewModel
    {
        private ObservableCollection<object> _herstellerList;
        private ObservableCollection<object> _selectedHersteller;
        /// <summary>
        /// May be null; LoadHersteller then skips the query and shows the connection error box.
        /// </summary>
        private Wawi _wawi;
        private bool _isLoading;

        public ObservableCollection<object> HerstellerList
        {
            get => _herstellerList;
            set => SetProperty(ref _herstellerList, value);
        }

        public ObservableCollection<object> SelectedHersteller
        {
            get => _selectedHersteller;
            set => SetProperty(ref _selectedHersteller, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public HerstellerViewModel(Wawi wawi)
        {
            _wawi = wawi;
            HerstellerList = new ObservableCollection<object>();
            SelectedHersteller = new ObservableCollection<object>();
        }

        public async Task LoadHersteller()
        {
            try
            {
                IsLoading = true;

                // Set by CanConnect through ref; stays empty when _wawi is null, so the message
                // then has nothing after the colon.
                string error = "";
                if (_wawi != null && _wawi.CanConnect(ref error))
                {
                    // The blocking Fetch runs on a thread-pool thread; when this is called from
                    // the UI thread, the code after the await resumes there, where the collection
                    // may be changed.
                    JArray result = (await Task.Run(() =>
                    {
                        return _wawi.Fetch("SELECT kHersteller, cName FROM thersteller ORDER BY cName", new List<object>{});
                    }))?.NextResult();

                    // A null here (Fetch returned null or NextResult gave no set) leaves the
                    // previous list as it was instead of clearing it.
                    if (result != null)
                    {
                        // The contents are replaced in place rather than by assigning a new
                        // collection, so existing bindings keep the same instance.
                        HerstellerList.Clear();
                        foreach (JToken item in result)
                        {
                            HerstellerList.Add(item);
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
                    $"Fehler beim Laden der Hersteller: {ex.Message}",
                    "Fehler",
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Error);
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
