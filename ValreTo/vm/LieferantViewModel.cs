/*
 * Loads kLieferant and cFirma rows from tlieferant, ordered by cFirma, into LieferantList as raw
 * JSON tokens. LoadLieferant checks the connection on the Wawi given to the constructor, runs the
 * query off the calling thread, then replaces the list's contents. IsLoading stays true for the
 * whole load. Connection failures and exceptions are shown as error message boxes instead of being
 * thrown to the caller.
 */
using VelriVia;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json.Linq;

namespace ValreTo.vm
{
    internal class LieferantViewModel : ViewModel
    {
        /// <summary>
        /// Holds the JToken rows exactly as returned by the query, not typed objects.
        /// </summary>
        private ObservableCollection<object> _lieferantList;
        private ObservableCollection<object> _selectedLieferant;
        private Wawi _wawi;
        private bool _isLoading;

        public ObservableCollection<object> LieferantList
        {
            get => _lieferantList;
            set => SetProperty(ref _lieferantList, value);
        }

        public ObservableCollection<object> SelectedLieferant
        {
            get => _selectedLieferant;
            set => SetProperty(ref _selectedLieferant, value);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        public LieferantViewModel(Wawi wawi)
        {
            _wawi = wawi;
            // Both collections start empty, so LoadLieferant can call Clear and Add without a null
            // check.
            LieferantList = new ObservableCollection<object>();
            SelectedLieferant = new ObservableCollection<object>();
        }

        public async Task LoadLieferant()
        {
            try
            {
                // Set before the connection check so the flag covers the whole load; the finally
                // block resets it even after an error.
                IsLoading = true;
                string errorMessage = string.Empty;

                // A null _wawi also lands in the else branch, so the message then shows an empty
                // errorMessage.
                if (_wawi != null && _wawi.CanConnect(ref errorMessage))
                {
                    // Task.Run keeps Fetch off the calling thread. The await resumes on the
                    // caller's synchronization context, so when started from the UI thread the
                    // list below is changed on that thread.
                    Result result = await Task.Run(() => _wawi.Fetch("SELECT kLieferant, cFirma FROM tlieferant ORDER BY cFirma", new List<object>()));

                    JArray records = result?.NextResult();
                    // With no rows returned, the previous entries stay in place rather than being
                    // cleared.
                    if (records != null)
                    {
                        LieferantList.Clear();
                        foreach (JToken record in records)
                        {
                            LieferantList.Add(record);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Keine Verbindung zur Datenbank möglich: " + errorMessage, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Laden der Lieferanten: " + ex.Message, "Fehler", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
