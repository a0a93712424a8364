/*
 * Holds one category row for KategorieAuswahl: its key, name and checkbox state.
 */
namespace ValreTo.view
{
    public class Kategorie
    {
        public int kKategorie { get; set; }
        public string cName { get; set; }
        public bool IsSelected { get; set; }
    }
}
