using System.Security;


namespace LanlaZa.MiraVia.Integration.Server.TrayIcon.Authentication
{
    /// <summary>
    /// Represents additional information regarding a login action.
    /// </summary>
    internal class LoginActionFiredEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the client ID of the user, which is required in order to connect the
        /// <see cref="Printer"/> class instance to the server.
        /// </summary>
        public SecureString ClientId { get; }

        /// <summary>
        /// Gets the client secret of the user, which is required in order to connect the
        /// <see cref="Printer"/> class instance to the server.
        /// </summary>
        public SecureString ClientSecret { get; }

        /// <summary>
        /// Gets the username of the user to be logged in with.
        /// </summary>
        public string Username { get; }

        /// <summary>
        /// Gets the password of the user to be logged in with.
        /// </summary>
        public SecureString Password { get; }

        /// <summary>
        /// Callback for the UI to reflect changes regarding the login process.
        /// </summary>
        public Action UiCallback { get; }

        /// <summary>
        /// Constructs a new instance of <see cref="LoginActionFiredEventArgs"/>.
        /// </summary>
        /// <param name="clientId">Client ID of the user.</param>
        /// <param name="clientSecret">Client secret of the user.</param>
        /// <param name="username">Username of the user to be logged in with.</param>
        /// <param name="password">Password of the user to be logged in with.</param>
        /// <param name="uiCallback">Callback for the UI to reflect changes regarding the login process.</param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when any of the constructor supplied variables are <see langword="null"/>.
        /// </exception>
        public LoginActionFiredEventArgs(SecureString clientId, SecureString clientSecret, string username, SecureString password, Action uiCallback)
        {
            // Only null is rejected. Empty secure strings and an empty username are accepted as
            // they are.
            ClientId = clientId ?? throw new ArgumentNullException(nameof(clientId));
            ClientSecret = clientSecret ?? throw new ArgumentNullException(nameof(clientSecret));
            Username = username ?? throw new ArgumentNullException(nameof(username));
            Password = password ?? throw new ArgumentNullException(nameof(password));
            // The callback is required, so any handler may invoke it without a null check.
            UiCallback = uiCallback ?? throw new ArgumentNullException(nameof(uiCallback));
        }
    }
}
