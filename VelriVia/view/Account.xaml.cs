using VelriVia.utils;
using System.Collections.Generic;
using System.Windows;

namespace VelriVia.view
{
    /// <summary>
    /// Interaktionslogik für Account.xaml
    /// </summary>
    public partial class Account : Window
    {
        public Account(List<string> users, string chain, Blowfish blowfish)
        {
            InitializeComponent();
            ((dynamic)DataContext).users = users;
            ((dynamic)DataContext).chain = chain;
            ((dynamic)DataContext).blowfish = blowfish;
            ((dynamic)DataContext).window = this;
            // No behaviours package is served, so the view model's load command runs from here.
            Loaded += (sender, e) => ((dynamic)DataContext).WindowLoadedCommand.Execute(null);
        }

        public string GetUserChain() { return ((dynamic)DataContext).chain; }

        public List<string> GetUserList() { return ((dynamic)DataContext).users; }
    }
}
