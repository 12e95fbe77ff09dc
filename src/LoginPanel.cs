/*
 * Runs one panel as three forms, chosen by LoginScrType: log in, register and password reset. Show
 * switches the fields and texts for the chosen form and stores it, and the confirm button acts on
 * that stored form; Hide sets it back to None, so a confirm then does nothing. Each action shows
 * the loading indicator and calls PlayFabManager. Success hands control back to the parent
 * ScrLogin, and errors open a popup. Registration checks the name's length, characters and wording
 * and the password's length before anything is sent.
 */
using System.Linq;
using PlayFab;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace hqSignIn
{
    // The log in, register and password reset forms of the login screen. A new name is checked
    // here before it is sent; the server checks the rest.
    public class LoginPanel : MonoBehaviour
    {
        /// <summary>
        /// The bounds are inclusive: a 3-character name passes and a 21-character one fails.
        /// </summary>
        private const int MinNameLength = 3;
        private const int MaxNameLength = 20;
        /// <summary>
        /// The password isn't trimmed, so spaces count toward the 6 to 100 characters.
        /// </summary>
        private const int MinPasswordLength = 6;
        private const int MaxPasswordLength = 100;

        [SerializeField] private TextMeshProUGUI _title;
        [SerializeField] private TextMeshProUGUI _nameLabel;
        [SerializeField] private TextMeshProUGUI _emailLabel;
        [SerializeField] private TextMeshProUGUI _passwordLabel;
        [SerializeField] private TMP_InputField _nameField;
        [SerializeField] private TMP_InputField _emailField;
        [SerializeField] private TMP_InputField _passwordField;
        [SerializeField] private TextMeshProUGUI _confirmLabel;
        [SerializeField] private Button _forgotPasswordButton;
        [SerializeField] private TextMeshProUGUI _forgotPasswordLabel;

        private LoginScrType _scrType = LoginScrType.None;

        public void Show(LoginScrType scrType)
        {
            _scrType = scrType;
            gameObject.SetActive(true);

            // Only the password is cleared on a form switch; the name and email keep what was
            // typed.
            _passwordField.text = string.Empty;
            // The name and password show on log in and register, the email on register and reset.
            _nameField.gameObject.SetActive(scrType != LoginScrType.PasswordForgot);
            _nameLabel.gameObject.SetActive(scrType != LoginScrType.PasswordForgot);
            _emailField.gameObject.SetActive(scrType != LoginScrType.Login);
            _emailLabel.gameObject.SetActive(scrType != LoginScrType.Login);
            _passwordField.gameObject.SetActive(scrType != LoginScrType.PasswordForgot);
            _passwordLabel.gameObject.SetActive(scrType != LoginScrType.PasswordForgot);
            _forgotPasswordButton.gameObject.SetActive(scrType == LoginScrType.Login);

            // On the log in form the name field also takes an email.
            _nameLabel.text = scrType == LoginScrType.Login ? UIStrings.NAME_OR_EMAIL_INPUT : UIStrings.NAME_INPUT;
            _emailLabel.text = UIStrings.EMAIL_INPUT;
            _passwordLabel.text = UIStrings.PASSWORD_INPUT;
            _forgotPasswordLabel.text = UIStrings.FORGOT_PASSWORD;

            switch (scrType)
            {
                case LoginScrType.Login:
                    _title.text = UIStrings.LOGIN;
                    _confirmLabel.text = UIStrings.LOGIN;
                    break;
                case LoginScrType.Register:
                    _title.text = UIStrings.REGISTER;
                    _confirmLabel.text = UIStrings.REGISTER;
                    break;
                case LoginScrType.PasswordForgot:
                    _title.text = UIStrings.RESET_PASSWORD;
                    _confirmLabel.text = UIStrings.RESET_PASSWORD;
                    break;
            }
        }

        public void Hide()
        {
            _scrType = LoginScrType.None;
            gameObject.SetActive(false);
        }

        public void OnConfirmClick()
        {
            AudioManager.PlaySound(Sounds.Click);

            // With no form shown (None), confirming does nothing.
            switch (_scrType)
            {
                case LoginScrType.Login:
                    Login();
                    break;
                case LoginScrType.Register:
                    Register();
                    break;
                case LoginScrType.PasswordForgot:
                    SendPasswordReset();
                    break;
            }
        }

        public void OnForgotPasswordClick()
        {
            AudioManager.PlaySound(Sounds.Click);
            Show(LoginScrType.PasswordForgot);
        }

        // From the reset form back to the log in form, from the others back to the choice.
        public void OnBackClick()
        {
            AudioManager.PlaySound(Sounds.Click);
            // The reset form is reached from log in, so Back returns there.
            if (_scrType == LoginScrType.PasswordForgot)
            {
                Show(LoginScrType.Login);
            }
            else
            {
                GetComponentInParent<ScrLogin>().Show();
            }
        }

        private void Login()
        {
            string login = _nameField.text.Trim();
            string password = _passwordField.text;

            if (string.IsNullOrEmpty(login))
            {
                ShowWarning(UIStrings.WRONG_LOGIN);
                return;
            }

            // Compared after trimming and case-sensitively, this blocks logging in again to the
            // account already in use.
            if (login == ProfileManager.GetCurrentProfile().UserName)
            {
                Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.LOGIN, UIStrings.ALREADY_LOGIN_IN);
                return;
            }

            Loader.ShowLoadingIndicator();
            // An input containing @ is treated as an email. Names registered here can't contain @,
            // since only letters and digits pass.
            if (login.Contains("@"))
            {
                Singleton<PlayFabManager>.Instance.LoginWithEmail(login, password, OnLoggedIn, OnError);
            }
            else
            {
                Singleton<PlayFabManager>.Instance.LoginWithPlayFab(login, password, OnLoggedIn, OnError);
            }
        }

        private void Register()
        {
            string name = _nameField.text.Trim();
            string email = _emailField.text.Trim();
            string password = _passwordField.text;

            // Checked after trimming, so "  ab  " counts as 2 characters and fails.
            if (name.Length < MinNameLength || name.Length > MaxNameLength)
            {
                ShowWarning(UIStrings.INVALID_USERNAME);
            }
            else if (!name.All(char.IsLetterOrDigit))
            {
                ShowWarning(UIStrings.INVALID_USERNAME_CHAR);
            }
            else if (BadWordFilter.CheckIfContainBadWord(name))
            {
                ShowWarning(UIStrings.PLEASE_CHANGE_LOGIN);
            }
            else if (password.Length < MinPasswordLength || password.Length > MaxPasswordLength)
            {
                ShowWarning(UIStrings.INVALID_PASSWORD);
            }
            else if (string.IsNullOrEmpty(email))
            {
                // With no email the user is warned first; the account is created with a null email
                // from the popup's callback.
                Singleton<PopUpManager>.Instance.ShowConfirm(UIStrings.WARNING, UIStrings.NO_EMAIL_WARNING, () => CreateAccount(name, password, null));
            }
            else
            {
                CreateAccount(name, password, email);
            }
        }

        // A guest account gets the name and password, keeping its progress; a named account makes
        // a new one and plays on it.
        private void CreateAccount(string name, string password, string email)
        {
            Loader.ShowLoadingIndicator();

            // A profile that already has a user name gets a separate new account, and its player
            // info is loaded before the panel closes.
            if (ProfileManager.GetCurrentProfile().HasUserName())
            {
                Singleton<PlayFabManager>.Instance.CreateNewUser(name, password, email, () =>
                {
                    Singleton<PlayFabManager>.Instance.GetPlayerInfo(OnLoggedIn);
                }, OnError);
            }
            else
            {
                Singleton<PlayFabManager>.Instance.AddUsernamePassword(name, password, email, () =>
                {
                    Singleton<PlayFabManager>.Instance.UpdateUserDisplayName(name, (result) =>
                    {
                        // The local profile takes the name only after the server has accepted the
                        // display name.
                        ProfileManager.GetCurrentProfile().AppendDisplayName(name);
                        OnLoggedIn();
                    }, OnError);
                }, OnError);
            }
        }

        private void SendPasswordReset()
        {
            string email = _emailField.text.Trim();
            // A reset needs an email; an empty field shows a warning and sends nothing.
            if (string.IsNullOrEmpty(email))
            {
                ShowWarning(UIStrings.WRONG_LOGIN);
                return;
            }

            Loader.ShowLoadingIndicator();
            Singleton<PlayFabManager>.Instance.ForgotPassword(email, (result) =>
            {
                Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.RESET_PASSWORD, UIStrings.EMAIL_SEND);
                // After the mail is sent the panel returns to the log in form.
                Show(LoginScrType.Login);
            });
        }

        private void OnLoggedIn()
        {
            // The parent screen is told first, then the panel hides.
            GetComponentInParent<ScrLogin>().OnReturn();
            Hide();
        }

        private void OnError(PlayFabError error)
        {
            Singleton<PopUpManager>.Instance.ShowPlayFabError(error);
        }

        private void ShowWarning(string message)
        {
            Singleton<PopUpManager>.Instance.ShowInfo(UIStrings.LOGIN_ERROR, message);
        }
    }
}
