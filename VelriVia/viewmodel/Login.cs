using ValreTo.vm;
using VelriVia.command;
using VelriVia.service;
using VelriVia.utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace VelriVia.viewmodel
{
    /// <summary>
    /// Sign-in view model. Each entry in users is Base64(name) + delimiter + enciphered password;
    /// the delimiter is "." for a user, ":" for an admin, and "*." / "*:" while the password is not
    /// set yet. Chain is the enciphered join of all entries. Each command gets the Login window.
    /// </summary>
    public class Login : ViewModel
    {
        internal Blowfish blowfish;
        internal List<string> users;
        private string _user = "";
        private SecureString _password = new SecureString();
        public ICommand LoginCommand { get; set; }
        public ICommand RegisterCommand { get; set; }
        public ICommand ReregisterCommand { get; set; }
        public string Chain { get; set; }
        public string User { get => _user; set => SetProperty(ref _user, value, "User"); }
        public SecureString Password { get => _password; set => SetProperty(ref _password, value, "Password"); }

        /// <summary>
        /// 1 registers the first account, 2 sets the password of an account that has none yet, 0
        /// signs in.
        /// </summary>
        public int ComeInMode
        {
            get
            {
                if (users == null || users.Count == 0)
                {
                    return 1;
                }
                return FindEntry()?.delimiter.Contains('*') == true ? 2 : 0;
            }
        }

        public Login()
        {
            LoginCommand = new Command(window =>
            {
                if (!InputGiven())
                {
                    return;
                }
                var entry = FindEntry();
                if (entry != null && Deciphers(entry.Value.password, PlainPassword()) && Deciphers(Chain, string.Concat(users)))
                {
                    SignIn((Window)window);
                }
                else
                {
                    MessageBox.Show("Benutzername oder Passwort falsch.", "Anmeldung", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            });

            RegisterCommand = new Command(window =>
            {
                if (InputGiven())
                {
                    Store(new List<string> { Helper.Base64Encode(User) + ":" + blowfish.Encipher(PlainPassword()) }, (Window)window);
                }
            });

            ReregisterCommand = new Command(window =>
            {
                if (!InputGiven())
                {
                    return;
                }
                var entry = FindEntry();
                if (entry != null && Deciphers(Chain, string.Concat(users)))
                {
                    string renewed = Helper.Base64Encode(User) + entry.Value.delimiter.Replace("*", "") + blowfish.Encipher(PlainPassword());
                    Store(users.Select(user => user == entry.Value.raw ? renewed : user).ToList(), (Window)window);
                }
                else
                {
                    MessageBox.Show("Die Benutzerliste ist ungültig.", "Anmeldung", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            });
        }

        private string PlainPassword()
        {
            return new NetworkCredential(string.Empty, Password).Password;
        }

        private bool InputGiven()
        {
            if (User.Length > 0 && Password.Length > 0)
            {
                return true;
            }
            MessageBox.Show("Bitte Benutzername und Passwort eingeben.", "Anmeldung", MessageBoxButton.OK, MessageBoxImage.Warning);
            return false;
        }

        /// <summary>
        /// The entry of the typed name, split at its delimiter; Base64 and the enciphered text hold
        /// none of '.', ':' and '*'.
        /// </summary>
        private (string raw, string delimiter, string password)? FindEntry()
        {
            foreach (string user in users ?? new List<string>())
            {
                int at = user.IndexOfAny(new[] { '.', ':', '*' });
                int length = user[at] == '*' ? 2 : 1;
                if (Helper.Base64Decode(user.Substring(0, at)) == User)
                {
                    return (user, user.Substring(at, length), user.Substring(at + length));
                }
            }
            return null;
        }

        private bool Deciphers(string enciphered, string plain)
        {
            try
            {
                return blowfish.Decipher(enciphered ?? "") == plain;
            }
            catch (Exception)
            {
                // Text that was not enciphered with this key does not match.
                return false;
            }
        }

        /// <summary>
        /// Renews users and Chain as Account's StoreCommand does, then signs in.
        /// </summary>
        private void Store(List<string> entries, Window window)
        {
            users = entries;
            Chain = blowfish.Encipher(string.Concat(entries));
            SignIn(window);
        }

        private void SignIn(Window window)
        {
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(User), null);
            window.DialogResult = true;
            window.Close();
        }
    }
}
