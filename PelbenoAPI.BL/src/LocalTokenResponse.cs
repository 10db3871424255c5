/*
 * Holds an access and refresh token pair set once through the JsonConstructor into read-only
 * fields.
 */
using Newtonsoft.Json;

namespace PelbenoAPI.BL
{
    public class LocalTokenResponse
    {
        [JsonProperty("access_token")]
        public readonly string AccessToken;
        [JsonProperty("refresh_token")]
        public readonly string RefreshToken;

        /// <summary>
        /// Checks only the access token; an empty refresh token still counts as logged in.
        /// </summary>
        [JsonIgnore]
        public bool IsSuccessfullyLoggedIn => !string.IsNullOrWhiteSpace(this.AccessToken);

        [JsonConstructor]
        internal LocalTokenResponse(string accessToken, string refreshToken)
        {
            this.AccessToken = accessToken;
            this.RefreshToken = refreshToken;
        }
    }
}
