/*
 * Window that hands a JSON object, a number string, a Blowfish instance and itself to its data
 * context, fills the password box with the deciphered "Password" value, and returns the context's
 * JSON as text; a left-button press drags it.
 */
using Blowfish = VelriVia.utils.Blowfish;
using Newtonsoft.Json.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace VelriVia.view
{
    /// <summary>
    /// Interaktionslogik für WawiConnection.xaml
    /// </summary>
    public partial class WawiConnection : Window
    {

        public WawiConnection(JObject wawiData, string wawiNumber, Blowfish blowfish) {
            // Runs first so the named password box exists before the constructor writes to it.
            InitializeComponent();
            ((dynamic)this.DataContext).blowfish = blowfish;
            ((dynamic)this.DataContext).jWawi = wawiData;
            ((dynamic)this.DataContext).WawiNumber = wawiNumber;
            ((dynamic)this.DataContext).window = this;
            if (wawiData != null) {
                // A missing or null "Password" entry becomes an empty string before deciphering.
                string password = (string)wawiData["Password"] ?? "";
                this.bindablePasswordBox.passwordBox.Password = blowfish.Decipher(password);
            }
        }
        public string GetWawi() {
            // Reads jWawi back from the data context, so the text reflects that object as it
            // stands when called.
            return ((dynamic)this.DataContext).jWawi.ToString();
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e) {
            // DragMove is only called while the left button is down.
            if (e.LeftButton == MouseButtonState.Pressed) {
                DragMove();
            }
        }
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e) {

        }
    }
}
