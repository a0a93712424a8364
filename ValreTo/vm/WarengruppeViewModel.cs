/*
 * Loads kWarengruppe and cName rows from tWarengruppe, ordered by cName, into WarengruppeList as
 * JSON tokens. LoadWarengruppe checks the connection, runs the query on a thread-pool thread, and
 * swaps the collection's contents on the WPF dispatcher thread. IsLoading is raised for the
 * duration. Connection problems and exceptions are reported through error message boxes rather
 * than thrown.
 */
using VelriVia;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

namespace ValreTo.vm
{
    public class WarengruppeViewModel : ViewModel
    {
        /// <summary>
        /// Readonly and null-checked in the constructor, so every instance holds a Wawi.
        /// </summary>
        private readonly Wawi _wawi;
        private ObservableCollection<object> _warengruppeList;
        private bool _isLoading;

        public ObservableCollection<object> WarengruppeList
        {
            get => _warengruppeList;
            set => SetProperty(ref _warengruppeList, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public WarengruppeViewModel(Wawi wawi)
        {
            // A missing connection fails at construction with ArgumentNullException instead of at
            // load time.
            _wawi = wawi ?? throw new ArgumentNullException(nameof(wawi));
            WarengruppeList = new ObservableCollection<object>();
        }

        public async Task LoadWarengruppe()
        {
            if (_wawi == null)
            {
                MessageBox.Show("Wawi-Verbindung ist nicht initialisiert.", "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Raised before the try so the finally below always lowers it again, whether the query
            // succeeds, cannot connect or throws.
            IsLoading = true;

            try
            {
                string errorMessage = string.Empty;

                if (_wawi.CanConnect(ref errorMessage))
                {
                    // Fetch returns its Result directly, so Task.Run moves the work off the
                    // calling thread; the parameter list is empty because the query has no
                    // placeholders.
                    Result result = await Task.Run(() => _wawi.Fetch("SELECT kWarengruppe, cName FROM tWarengruppe ORDER BY cName", new List<object>()));

                    JArray warengruppen = result?.NextResult();
                    // A null result leaves the previous entries in place.
                    if (warengruppen != null)
                    {
                        // Dispatcher.Invoke runs Clear and the Adds on the UI thread and blocks
                        // until they finish, so the collection is only changed there, whichever
                        // thread resumes after the await.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            WarengruppeList.Clear();
                            foreach (JToken warengruppe in warengruppen)
                            {
                                WarengruppeList.Add(warengruppe);
                            }
                        });
                    }
                }
                else
                {
                    MessageBox.Show("Keine Verbindung zur Datenbank möglich: " + errorMessage, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Laden der Warengruppen: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
