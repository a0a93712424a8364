namespace ValreTo.view
{
    /// <summary>
    /// A supplier row whose IsSelected flag holds a check state. Property names match the
    /// columns.
    /// </summary>
    public class Lieferant
    {
        public int kLieferant { get; set; }
        public string cFirma { get; set; }
        public bool IsSelected { get; set; }
    }
}
