/// <summary>
/// Holds a user's credentials. UpdateEmail sets the email only while it is still null or empty and
/// ignores later calls.
/// </summary>
public class User {
    public User(string name, string password, string email) {
        UserName = name;
        Password = password;
        Email = email;
    }

    public string UserName { get; private set; }
    public string Password { get; private set; }
    public string Email { get; private set; }

    public void UpdateEmail(string email) {
        if (string.IsNullOrEmpty(Email)) {
            Email = email;
        }
    }

}
