/*
 * Mirrors the domain User for binding in the UI, with each property written through the base class
 * SetProperty. Conversion works both ways. The constructor copies a User into the backing fields,
 * and the explicit operator builds a new User from the properties, so all six values survive a
 * round trip.
 */
namespace brimelio.FiscalPOS.UI.Models
{
    public class UserModel : ModelBase
    {
        private int id;
        private string name;
        private string password;
        private string oldPassword;
        private string newPassword;
        private bool isValidPassword;

        public int ID { get { return id; } set { SetProperty(ref id, value); } }
        public string Name { get { return name; } set { SetProperty(ref name, value); } }
        public string Password { get { return password; } set { SetProperty(ref password, value); } }
        public string OldPassword { get { return oldPassword; } set { SetProperty(ref oldPassword, value); } }
        public string NewPassword { get { return newPassword; } set { SetProperty(ref newPassword, value); } }
        public bool IsValidPassword { get { return isValidPassword; } set { SetProperty(ref isValidPassword, value); } }

        public UserModel()
        {}

        public UserModel(Model.Model.User user)
        {
            id = user.ID;
            name = user.Name;
            password = user.Password;
            oldPassword = user.OldPassword;
            newPassword = user.NewPassword;
            isValidPassword = user.IsValidPassword;
        }

        /// <summary>
        /// Explicit, so a cast is required. A fresh User is created on each conversion rather than
        /// reusing the one the model was built from.
        /// </summary>
        public static explicit operator Model.Model.User(UserModel userModel)
        {
            return new Model.Model.User()
            {
                ID = userModel.ID,
                Name = userModel.Name,
                Password = userModel.Password,
                OldPassword = userModel.OldPassword,
                NewPassword = userModel.NewPassword,
                IsValidPassword = userModel.IsValidPassword
            };
        }

    }
}
