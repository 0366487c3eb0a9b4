/*
 * Checks the typed login and password against the user query passed in, and reports failure in a
 * modal dialog. TryLogin first tests the database connection, then looks up an active user by
 * login and verifies the password. IsPopUpNotOn is cleared while an error dialog is open and set
 * again once it closes with Ok.
 */
using Avalonia.Notification;
using CommunityToolkit.Mvvm.ComponentModel;
using MsBox.Avalonia.Enums;
using priveTia.DTO;
using priveTia.Helper;
using System.Linq;
using System.Threading.Tasks;

namespace priveTia.ViewModels
{
    public partial class LoginPageViewModel : ViewModelBase
    {
        [ObservableProperty]
        private bool isPopUpNotOn;
        
        public string? txtLogin { get; set; }
        public string? txtPassword { get; set; }
        public IQueryable<User>? users { get; set; }

        /// <summary>
        /// Set only on success; a later failed attempt does not set it back to false.
        /// </summary>
        public bool authenticated;
        public INotificationMessageManager Manager { get; } = new NotificationMessageManager();
        public LoginPageViewModel(IQueryable<User>? Users)
        {
            users = Users;
            authenticated = false;
            IsPopUpNotOn = true;
        }
        public async Task<bool> TryLogin()
        {
            if (CrudHelper.dbCtx.Database.CanConnect())
            {
                // The database finds the login; the password is checked against its stored hash.
                var user = users.Where(usr => usr.Login == txtLogin && usr.Active == 1).FirstOrDefault();
                // A missing or inactive user and a wrong password take the same path, so the
                // dialog does not say which part failed.
                if (user is not null && new UserHelper().CheckPassword(user, txtPassword))
                {
                    authenticated = true;
                    return true;
                }
                else
                {
                    IsPopUpNotOn = false;
                    var result = await DialogHelper.ShowOkDialog("ErrorLogin", "NoUserPass", Icon.Error);
                    // If the dialog closes any way other than Ok, IsPopUpNotOn stays false.
                    if (result == MsBox.Avalonia.Enums.ButtonResult.Ok)
                    {
                        IsPopUpNotOn = true;
                    }
                    return false;
                }
            }
            else
            {
                IsPopUpNotOn = false;
                var result = await DialogHelper.ShowOkDialog("ErrorDatabase", "NotConnectedDatabase", Icon.Error);
                if (result == MsBox.Avalonia.Enums.ButtonResult.Ok)
                {
                    IsPopUpNotOn = true;
                }
                return false;
            }
        }

    }
}
