/*
 * Holds a user's data: an ID, a name and several password fields. Each is an auto-property with no
 * logic, so every value is whatever the caller last assigned.
 */
#region Using Directives


#endregion

namespace brimelio.FiscalPOS.Model.Model
{
    public class User
    {
        #region Members

        // ID
        public int ID
        {
            set;
            get;
        }

        // Name
        public string Name
        {
            set;
            get;
        }

        // Password
        public string Password
        {
            set;
            get;
        }

        // OldPassword
        public string OldPassword
        {
            set;
            get;
        }

        // NewPassword
        public string NewPassword
        {
            set;
            get;
        }

        // IsValidPassword
        public bool IsValidPassword
        {
            // Stored as given; nothing in this class computes it or checks it against the password
            // fields.
            set;
            get;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public User()
        {
        }
        #endregion

    }
}
