/*
 * Drives the login screen's register and log-in forms by typed commands and checks the profile,
 * the popups and the loading indicator that follow. Register and LogIn both open the form from the
 * top panel, fill it, confirm, wait one second and return the screen text. The tests cover
 * registering, switching accounts, refused and taken names, a wrong password, password recovery,
 * Facebook, and a second log-in while named.
 */
using Xunit;

public class LoginTests
{
    // The login screen's register form, filled and sent.
    internal static string Register(string name, string email, string password)
    {
        // For a named player the login click first raises the already-logged-in prompt, which the
        // accept click answers before the register tab is chosen.
        Play.Do("click TopPanel.OnLoginClick", "click InfoPopup.OnAccept", "click ScrLogin.OnRegisterClick",
            "type LoginPanel._nameField " + name, "type LoginPanel._emailField " + email,
            "type LoginPanel._passwordField " + password, "click LoginPanel.OnConfirmClick", "wait 1");
        return Play.Screen();
    }

    private static string LogIn(string login, string password)
    {
        Play.Do("click TopPanel.OnLoginClick", "click InfoPopup.OnAccept", "click ScrLogin.OnLoginClick",
            "type LoginPanel._nameField " + login, "type LoginPanel._passwordField " + password,
            "click LoginPanel.OnConfirmClick", "wait 1");
        return Play.Screen();
    }

    [Fact]
    public void ARegisteredNameLogsInAgainFromAnotherAccount()
    {
        Play.StartAtMenu();
        string screen = Register("Alice7", "alice@example.com", "secret123");
        Assert.Contains("screen: Main", screen);
        Assert.Contains("AvatarMiniButton/Text: Alice7", screen);

        Register("Bob8", "bob@example.com", "secret456");
        // The later registration becomes the current profile.
        Assert.Equal("Bob8", ProfileManager.GetCurrentProfile().UserName);

        // Logging in by name with the first account's password switches the profile back to it.
        screen = LogIn("Alice7", "secret123");
        Assert.Equal("Alice7", ProfileManager.GetCurrentProfile().UserName);
        Assert.Contains("AvatarMiniButton/Text: Alice7", screen);
    }

    [Fact]
    public void AWrongPasswordShowsTheErrorAndKeepsTheAccount()
    {
        Play.StartAtMenu();
        Register("Alice7", "alice@example.com", "secret123");
        Register("Bob8", "bob@example.com", "secret456");

        // This is the second account's password, so the log-in fails. The current profile stays
        // the second account and no loading indicator is left on.
        string screen = LogIn("Alice7", "secret456");
        Assert.Contains("popup: Info", screen);
        Assert.Contains("_body: Wrong password.", screen);
        Assert.Equal("Bob8", ProfileManager.GetCurrentProfile().UserName);
        Assert.False(Loader.IsLoadingIndicatorActive());

        Play.Do("click InfoPopup.OnAccept");
        // The e-mail address is also accepted in the name field and gets the same error.
        Assert.Contains("_body: Wrong password.", LogIn("alice@example.com", "secret456"));
    }

    [Fact]
    public void ARefusedNameLeavesTheGuestUnnamed()
    {
        Play.StartAtMenu();
        string screen = Register("Shithead", "x@example.com", "secret123");
        Assert.Contains("_body: This name is not allowed.", screen);

        // After the refusal the form stays open. "abc" has 3 characters, under the minimum of 6,
        // so the retry is refused too.
        Play.Do("click InfoPopup.OnAccept", "type LoginPanel._nameField Ann", "type LoginPanel._passwordField abc",
            "click LoginPanel.OnConfirmClick");
        Assert.Contains("_body: The password must be 6 to 100 characters long.", Play.Screen());
        // Neither refused attempt gives the guest a name.
        Assert.False(ProfileManager.GetCurrentProfile().HasUserName());
    }

    [Fact]
    public void ATakenNameIsRefusedByTheServer()
    {
        Play.StartAtMenu();
        Register("Alice7", "alice@example.com", "secret123");

        // A name that differs only in letter case counts as taken.
        string screen = Register("alice7", "other@example.com", "secret456");
        Assert.Contains("_body: This name is already taken.", screen);
        Assert.Equal("Alice7", ProfileManager.GetCurrentProfile().UserName);
        Assert.False(Loader.IsLoadingIndicatorActive());
    }

    [Fact]
    public void PasswordRecoverySendsTheMailAndReturnsToTheLoginForm()
    {
        Play.StartAtMenu();
        Register("Alice7", "alice@example.com", "secret123");

        Play.Do("click TopPanel.OnLoginClick", "click InfoPopup.OnAccept", "click ScrLogin.OnLoginClick",
            "click LoginPanel._forgotPasswordButton");
        // The forgot-password button replaces the form, so its own label is no longer shown.
        Assert.DoesNotContain(UIStrings.FORGOT_PASSWORD, Play.Screen());
        Play.Do("type LoginPanel._emailField alice@example.com", "click LoginPanel.OnConfirmClick", "wait 1");
        // The log records the mail to the address given, for the account registered with it.
        Assert.Contains("recovery e-mail sent to alice@example.com for Alice7", Play.Log);
        string screen = Play.Screen();
        Assert.Contains("_body: We have sent you an e-mail", screen);
        // After sending, the login form's title is back.
        Assert.Contains("_loginPanel/_title: Log in", screen);
    }

    [Fact]
    public void FacebookNeverSignsInSoTheProfileStaysUnlinked()
    {
        Play.StartAtMenu();
        Play.Do("click TopPanel.OnLoginClick", "click ScrLogin.OnFbClick", "wait 2");
        string screen = Play.Screen();
        Assert.DoesNotContain("loading indicator", screen);
        Assert.Contains("_fbLabel: Link Facebook", screen);
        // No loading indicator is left, and the Facebook button still offers to link.
        Assert.False(ProfileManager.GetCurrentProfile().FacebookLinked);
    }

    [Fact]
    public void ALoggedInPlayerIsAskedToLogOutFirst()
    {
        Play.StartAtMenu();
        Register("Alice7", "alice@example.com", "secret123");

        Play.Do("click TopPanel.OnLoginClick");
        string screen = Play.Screen();
        Assert.Contains("screen: Main", screen);
        // The prompt appears over the main screen; accepting it goes on to the login screen.
        Assert.Contains("_body: You are already logged in.", screen);
        Play.Do("click InfoPopup.OnAccept", "wait 1");
        Assert.Contains("screen: Login", Play.Screen());
    }
}
