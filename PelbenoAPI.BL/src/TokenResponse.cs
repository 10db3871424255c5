/*
 * Holds a token response in read-only fields with an absolute expiry time. The JSON constructor
 * turns the relative expires_in seconds into ExpiresTime using the local clock. The internal
 * constructor works the other way, from a stored expiry back to the seconds left.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class TokenResponse
    {
        [JsonProperty("access_token")]
        public readonly string AccessToken;
        [JsonProperty("token_type")]
        public readonly string TokenType;
        [JsonProperty("expires_in")]
        public readonly int ExpiresIn;
        [JsonProperty("scope")]
        public readonly string Scope;
        [JsonProperty("refresh_token")]
        public readonly string RefreshToken;
        [JsonIgnore]
        public readonly DateTime ExpiresTime;

        /// <summary>
        /// Requires text in token type, access token, refresh token and scope and an ExpiresIn
        /// above zero; it does not compare ExpiresTime with the current time.
        /// </summary>
        [JsonIgnore]
        public bool IsSuccessfullyLoggedIn => !string.IsNullOrWhiteSpace(this.TokenType) &&
                                              !string.IsNullOrWhiteSpace(this.AccessToken) &&
                                              !string.IsNullOrWhiteSpace(this.RefreshToken) &&
                                              this.ExpiresIn > 0 &&
                                              !string.IsNullOrWhiteSpace(this.Scope);

        [JsonConstructor]
        internal TokenResponse(string accessToken, string tokenType, int expiresIn, string scope,
            string refreshToken)
        {
            this.AccessToken = accessToken;
            this.TokenType = tokenType;
            this.ExpiresIn = expiresIn;
            this.Scope = scope;
            this.RefreshToken = refreshToken;
            // Uses local DateTime.Now at deserialization, so expires_in 3600 read at 10:00 gives
            // an ExpiresTime of 11:00.
            this.ExpiresTime = DateTime.Now.AddSeconds(expiresIn);
        }

        internal TokenResponse(string accessToken, string tokenType, string scope, string refreshToken,
            DateTime expiresTime)
        {
            // Rejects a stored expiry already in the past with ArgumentException.
            if (expiresTime < DateTime.Now)
                throw new ArgumentException("Token expiration date already passed", nameof(expiresTime));
            this.AccessToken = accessToken;
            this.TokenType = tokenType;
            // Floors the time left, so 90.7 seconds remaining gives ExpiresIn 90.
            this.ExpiresIn = (int) Math.Floor((expiresTime - DateTime.Now).TotalSeconds);
            this.Scope = scope;
            this.RefreshToken = refreshToken;
            this.ExpiresTime = expiresTime;
        }
    }
}
