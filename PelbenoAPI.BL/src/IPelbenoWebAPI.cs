using System.Security;

namespace PelbenoAPI.BL;

/// <summary>
/// For cloud printing, the cloud projects works, with this Api, but the user is advised to use PreForm and stop his using this dll
/// </summary>
public interface IPelbenoWebAPI: IDisposable
{
    /// <summary>
    /// Whther Login was called and token storage is either created or handed into the api
    /// </summary>
    bool IsLoggedIn { get; }

    /// <summary>
    /// If you are logged in, you cann access the stroage for later use, with cloud projects
    /// </summary>
    /// <returns></returns>
    TokenStorage GetTokenStorage();

    /// <summary>
    /// lists all printers
    /// <see cref="LoginAsync(System.Security.SecureString,System.Security.SecureString,System.Security.SecureString,System.Security.SecureString)"/>
    /// </summary>
    /// <returns></returns>
    Task<List<Printer>> GetPrintersAsync();

    /// <summary>
    /// Login from scratch with your username password and ClientId/Secret
    /// </summary>
    /// <param name="clientId"></param>
    /// <param name="clientSecret"></param>
    /// <param name="username"></param>
    /// <param name="password"></param>
    Task LoginAsync(SecureString clientId, SecureString clientSecret, SecureString username, SecureString password);

    /// <summary>
    /// If you have been logged in and have a refresh token, you can jump between sessions freely, you need access to some source code, to be able to store these things
    /// </summary>
    /// <param name="tokenStorage"></param>
    Task LoginAsync(TokenStorage tokenStorage);
}
