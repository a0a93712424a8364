/*
 * Plain settable data record: integer key, name string, selection flag.
 */
namespace ValreTo.view
{
    public class Hersteller
    {
     
        public int kHersteller { get; set; }
        public string cName { get; set; }
        public bool IsSelected { get; set; }
    }
}
