/*
 * Backs an account dialog: when the window loads it turns the stored user entries into editable
 * rows, lets rows be added or flagged deleted, and on store rebuilds the entries with the
 * signed-in user's password enciphered again. The opener must set users, blowfish and window
 * before the window loads, and afterwards users and chain hold the result. Each entry is a
 * Base64-encoded identifier, a delimiter and an enciphered password, and any delimiter containing
 * ':' shows the admin logo.
 */
using ValreTo.vm;
using VelriVia.command;
using VelriVia.service;
using VelriVia.utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Security;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace VelriVia.viewmodel
{
    public class Account : ViewModel
    {
        internal Blowfish blowfish;
        internal string chain;
        internal List<string> users;
        internal Window window;
        /// <summary>
        /// Delimiter of the signed-in user's row, taken over at load so that a store keeps that
        /// row's admin mark; it stays "." if no row matches User.
        /// </summary>
        private string currentDelimiter = ".";
        private string _user = "";
        private string _userOld = "";
        private SecureString _password = new SecureString();
        /// <summary>
        /// The signed-in user's row found at load, which a store replaces; if no row was found, the
        /// Remove call has nothing to remove.
        /// </summary>
        private AccountItem originalItem;
        private bool _isAdminToggleChecked;
        public ICommand AddAccountCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        public ICommand StoreCommand { get; set; }
        public ICommand WindowLoadedCommand { get; set; }
        public bool IsAdminToggleChecked { get => _isAdminToggleChecked; set => SetProperty(ref _isAdminToggleChecked, value, "IsAdminToggleChecked"); }
        public string User { get => _user; set => SetProperty(ref _user, value, "User"); }
        public SecureString Password { get => _password; set => SetProperty(ref _password, value, "Password"); }
        public ObservableCollection<AccountItem> AccountItemList { get; set; }

        public Account() 
        { 
            // LoadUserData compares this name with each decoded identifier to find the signed-in
            // user's row.
            if(Thread.CurrentPrincipal?.Identity != null)
            {
                User = Thread.CurrentPrincipal.Identity.Name ?? "Unbekannt";
            }

            AccountItemList = new ObservableCollection<AccountItem>();

            CloseCommand = new Command(_ => 
            {
                window.Close();
            });

            StoreCommand = new Command(_ =>
            {
                // Without a cipher nothing is stored and the window stays open.
                if (blowfish != null)
                {
                    // The row is replaced rather than edited, so the new password is enciphered
                    // from the SecureString bound to Password.
                    AccountItemList.Remove(originalItem);

                    // NetworkCredential turns the SecureString into a plain string only for the
                    // Encipher call.
                    var password = new NetworkCredential(User, Password);
                    AccountItem newAccount = new AccountItem
                            {
                                Identifier = User,
                                Password = blowfish.Encipher(password.Password),
                                Delimiter = currentDelimiter
                            };
                    AccountItemList.Add(newAccount);

                    string users = "";
                    List<string> users_list = new List<string>();

                    // Rows flagged by DeleteCommand are dropped here. Each kept row becomes the
                    // encoded identifier, then the delimiter, then the stored password, so a row
                    // with delimiter "*." and password P yields the encoded identifier followed by
                    // "*.P".
                    foreach (AccountItem item in this.AccountItemList)
                    {
                        if (item.IsDeleted)
                        {
                            continue;
                        }
                        string rawUser = Helper.Base64Encode(item.Identifier) + item.Delimiter + item.Password;
                        users_list.Add(rawUser);
                        users += rawUser;
                    }

                    this.users = users_list;
                    // chain enciphers all entries joined without separators, while users keeps
                    // them as separate strings.
                    this.chain = blowfish?.Encipher(users);
                    window.DialogResult = true;
                    window.Close();
                }
            });

            // The new row's user sets the password at the first sign-in.
            AddAccountCommand = new Command(_ =>
            {
                AccountItemList.Add(new AccountItem
                {
                    Identifier = "",
                    Password = "",
                    Delimiter = IsAdminToggleChecked ? "*:" : "*.",
                    ShowAdminLogo = IsAdminToggleChecked ? Visibility.Visible : Visibility.Collapsed
                });
            });

            WindowLoadedCommand = new Command(_ =>
            {
                LoadUserData();
            });
        }

        private void LoadUserData()
        {
            // users must be set before the window loads, because a null list makes this foreach
            // throw.
            foreach (string user in users)
            {
                string delimiter = ".";

                // The order of tests matters: "*:" is tested before ":" because it contains one,
                // and "*." before the "." default. For "QQ==*:xyz" the delimiter is "*:", and the
                // split gives "QQ==" and "xyz".
                if (user.Contains("*:"))
                {
                    delimiter = "*:";
                }
                else if (user.Contains("*."))
                {
                    delimiter = "*.";
                }
                else if (user.Contains(':'))
                {
                    delimiter = ":";
                }

                string[] data = user.Split(delimiter, StringSplitOptions.None);

                // Only delimiters containing ':' show the admin logo, and the signed-in user
                // cannot delete their own row.
                AccountItem item = new AccountItem
                {
                    Identifier = Helper.Base64Decode(data[0]),
                    Password = data[1],
                    Delimiter = delimiter,
                    ShowAdminLogo = delimiter.Contains(':') ? Visibility.Visible : Visibility.Collapsed,
                    EnableDeleteButton = !User.Equals(Helper.Base64Decode(data[0]))
                };

                AccountItemList.Add(item);

                // For the signed-in user's row, the stored password is deciphered into the
                // password box, and the row and its delimiter are kept for StoreCommand.
                if (User.Equals(Helper.Base64Decode(data[0])))
                {
                    var password = new NetworkCredential(User, blowfish.Decipher(data[1]));
                    Password = password.SecurePassword;

                    originalItem = item;
                    currentDelimiter = delimiter;
                }
            }
        }
    }

    /// <summary>
    /// One row of the dialog; Password holds the enciphered text, not the plain password.
    /// </summary>
    public class AccountItem : ViewModel
    {
        private bool _isDeleted;
        private string _delimiter;
        private string _identifier;
        private string _password;
        private Visibility _showAdminLogo = Visibility.Collapsed;
        private bool _enableDeleteButton = true;

        public ICommand DeleteCommand { get; set; }
        public bool IsDeleted { get => _isDeleted; set => SetProperty(ref _isDeleted, value, "IsDeleted"); }
        public string Delimiter { get => _delimiter; set => SetProperty(ref _delimiter, value, "Delimiter"); }
        public string Identifier { get => _identifier; set => SetProperty(ref _identifier, value, "Identifier"); }
        public string Password { get => _password; set => SetProperty(ref _password, value, "Password"); }
        public Visibility ShowAdminLogo { get => _showAdminLogo; set => SetProperty(ref _showAdminLogo, value, "ShowAdminLogo"); }
        public bool EnableDeleteButton { get => _enableDeleteButton; set => SetProperty(ref _enableDeleteButton, value, "EnableDeleteButton"); }

        public AccountItem() 
        {
            // Delete only flags the row, which stays in the list until StoreCommand skips it.
            DeleteCommand = new Command(_ => 
            {
                IsDeleted = true;
            });
        }
    }
}
