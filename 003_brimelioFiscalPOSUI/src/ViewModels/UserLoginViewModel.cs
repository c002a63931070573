/*
 * Backs a user login screen. On load it fetches the user list from the remote service once, then
 * raises an "OnLoad" change notification whether or not the fetch succeeded. ValidateUser sends
 * the chosen ID and password in a blocking SystemConfig call. It returns the server's user record
 * only when that record reports the password as valid, and null otherwise.
 */
using System.Windows.Forms;
using brimelio.FiscalPOS.Model.Contract;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.UI.Helpers;
using System;
using brimelio.FiscalPOS.UI.Services;
using brimelio.FiscalPOS.UI.Views;
using brimelio.FiscalPOS.UI.Models;
using DevExpress.XtraGrid.Views.Base;
namespace brimelio.FiscalPOS.UI.ViewModels
{
        public class UserLoginViewModel :ModelBase
        {
            public User[] Users { get; set; }
            private int selectedUserID;
            public int SelectedUserID
            {
                get { return selectedUserID; }
                set { SetProperty(ref selectedUserID, value); } 
            }
            private string password;
            public string Password
            {
                get { return password; }
                set { SetProperty(ref password, value); } 
            }
            public override void OnLoad()
            {
                LoadData();
            }
            private async void LoadData()
            {
                try
                {
                    // Once Users is set, later loads skip the remote call and only raise the
                    // notification again.
                    if (Users != null)
                        return;
                    SystemConfigResponse response = await RemoteService.Instance.ServiceCallAsync<SystemConfigResponse>(DriverCommandType.SystemConfig, Helpers.Static.SerializeObject(new SystemConfigArgument {  ArgumentType = SystemConfigArgumentType.GetUserName}));
                    // If the response or its Users is null, Users stays null, so the next OnLoad
                    // tries the fetch again.
                    if (response != null)
                    {
                        if (response.Users != null)
                            Users = response.Users;
                    }
                }
                finally
                {
                    // This runs even when the call throws; because LoadData is async void, the
                    // exception still escapes afterwards rather than reaching OnLoad's caller.
                    NotifyPropertyChanged("OnLoad");
                }
            }
            public User ValidateUser(int userID, string password)
            {
                User result = new User
                {
                    ID = userID,
                    Password= password
                };
                SystemConfigResponse userValidate = RemoteService.Instance.
                    ServiceCall<SystemConfigResponse>(DriverCommandType.SystemConfig, Helpers.Static.
                    SerializeObject(new SystemConfigArgument { ArgumentType = SystemConfigArgumentType.GetUserValidPassword, Users= new User[] { result } }
                     ));
                // Only the first returned user is examined; an empty or missing reply counts as
                // invalid.
                if (userValidate != null && userValidate.Users != null && userValidate.Users.Length > 0)
                {
                    if ( userValidate.Users[0].IsValidPassword)
                        result = userValidate.Users[0];
                    else
                        result = null;

                }
                else
                    result = null;
                return result;
            }
        }
}
