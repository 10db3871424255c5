/*
 * Keeps a local token pair as SecureString values and rebuilds a LocalTokenResponse from them on
 * demand.
 */
using System.Net;
using System.Security;

namespace PelbenoAPI.BL
{
    public class LocalTokenStorage
    {
        private readonly SecureString accessToken;
        private readonly SecureString refreshToken;

        public LocalTokenStorage(SecureString accessToken, SecureString refreshToken)
        {
            this.accessToken = accessToken;
            this.refreshToken = refreshToken;
        }

        public LocalTokenStorage(LocalTokenResponse token)
        {
            // NetworkCredential converts each plain token into a SecureString through its
            // SecurePassword property.
            this.accessToken = new NetworkCredential("", token.AccessToken).SecurePassword;
            this.refreshToken = new NetworkCredential("", token.RefreshToken).SecurePassword;
        }

        public LocalTokenResponse ToTokenResponse()
        {
            // Reverses the conversion: the Password property turns each SecureString back into
            // plain text for the internal LocalTokenResponse constructor.
            return new LocalTokenResponse(new NetworkCredential(string.Empty, this.accessToken).Password,
                new NetworkCredential(string.Empty, this.refreshToken).Password);
        }
    }
}
