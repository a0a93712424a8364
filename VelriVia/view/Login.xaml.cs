/*
 * WPF login window that passes a user list, a chain string and a Blowfish instance into its
 * DataContext through dynamic binding, and hands the list and chain back through two getters.
 * Besides custom window chrome for dragging, minimizing and closing, it turns Enter in the
 * password field into one of three commands, chosen by the context's ComeInMode.
 */
using VelriVia.controls;
using VelriVia.utils;
using MaterialDesignThemes.Wpf;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace VelriVia.view
{
    /// <summary>
    /// Interaktionslogik für Login.xaml
    /// </summary>
    public partial class Login : Window
    {                
        public bool IsClosed = false;
        public Login(List<string> users, string userchain, Blowfish blowfish)
        {
            // The DataContext members below are resolved only at runtime, so a context without
            // them throws when this constructor runs rather than at compile time.
            InitializeComponent();
            ((dynamic)DataContext).blowfish = blowfish;
            ((dynamic)DataContext).users = users;
            ((dynamic)DataContext).Chain = userchain;
        }

        public string GetUserChain()
        {
            return ((dynamic)DataContext).Chain;
        }

        public List<string> GetUserList() { return ((dynamic)DataContext).users; }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void ButtonMinimizeClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void ButtonCloseClick(object sender, RoutedEventArgs e)
        {
            // Closing ends the whole application, not only this window, and the flag is set first.
            IsClosed = true;
            Application.Current.Shutdown();
        }

        private void pw_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                dynamic context = DataContext;
                // ComeInMode 2 runs ReregisterCommand, 1 runs RegisterCommand, and any other value
                // runs LoginCommand; each command receives this window as its parameter.
                if (context.ComeInMode == 2)
                {
                    context.ReregisterCommand.Execute(this);
                }
                else
                    if (context.ComeInMode == 1)
                {
                    context.RegisterCommand.Execute(this);
                }
                else
                {

                    context.LoginCommand.Execute(this);
                }
            }
        }
    }
}
