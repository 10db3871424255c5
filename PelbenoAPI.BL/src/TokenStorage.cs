/*
 * Keeps a token response between uses, holding the access and refresh tokens as SecureString and
 * the expiry as an absolute time. Both constructors refuse an already expired token.
 * ToTokenResponse rebuilds a TokenResponse through its expiry-based constructor, which recomputes
 * the seconds left.
 */
using System.Net;
using System.Security;

namespace PelbenoAPI.BL
{
    public class TokenStorage
    {
        private readonly SecureString accessToken;
        private readonly string tokenType;
        private readonly string scope;
        private readonly SecureString refreshToken;
        private readonly DateTime expiresTime;

        public TokenStorage(SecureString accessToken, string tokenType, string scope, SecureString refreshToken,
            DateTime expiresTime)
        {
            if (expiresTime < DateTime.Now)
                throw new ArgumentException("Token expiration date already passed", nameof(expiresTime));
            this.accessToken = accessToken;
            this.tokenType = tokenType;
            this.scope = scope;
            this.refreshToken = refreshToken;
            this.expiresTime = expiresTime;
        }

        public TokenStorage(TokenResponse token)
        {
            if (token.ExpiresTime < DateTime.Now)
                throw new ArgumentException("Token expiration date already passed", nameof(token));
            // NetworkCredential converts each plain token into a SecureString through
            // SecurePassword.
            this.accessToken = new NetworkCredential("", token.AccessToken).SecurePassword;
            this.tokenType = token.TokenType;
            this.scope = token.Scope;
            this.refreshToken = new NetworkCredential("", token.RefreshToken).SecurePassword;
            this.expiresTime = token.ExpiresTime;
        }

        public TokenResponse? ToTokenResponse()
        {
            // Returns null rather than throwing once the stored expiry has passed, so callers must
            // handle a null result.
            if (this.expiresTime < DateTime.Now)
                return null;

            // The Password property turns each SecureString back into plain text.
            return new TokenResponse(new NetworkCredential(string.Empty, this.accessToken).Password,
                this.tokenType,
                this.scope,
                new NetworkCredential(string.Empty, this.refreshToken).Password,
                this.expiresTime);
        }
    }
}
