/*
 * Holds the host, port, user, password and SSL flag for sending mail. UseDefaultCredentials is
 * true when the user or the password is blank.
 */
namespace brimeLio.Utilities.Mail
{
    public class Credentials
    {
        public string Host { get; set; }
        public int Port { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public bool EnableSsl { get; set; }

        public bool UseDefaultCredentials()
        {
            return (string.IsNullOrWhiteSpace(this.User) || string.IsNullOrWhiteSpace(this.Password));
        }
    }
}
