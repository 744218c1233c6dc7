/*
 * Obtains an access token from the single authority held in _authority, either as a raw string or
 * wrapped in a Bearer Authorization header. Both methods create a new AuthenticationContext per
 * call and pass it the same resource, client id, redirect URI and platform parameters, so they
 * differ only in how the token is returned.
 */
using System;
using System.Threading.Tasks;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System.Net.Http.Headers;

namespace ObmeVo.Mobile.Client.Utilities.Authentication
{
    public static class AuthenticationHelper
    {
        #region Var declaration

        /// <summary>
        /// Shared by both methods, so every token request made through this helper goes to this one
        /// authority.
        /// </summary>
        private static string _authority = $"https://login.windows.net/tenant.example";

        #endregion

        #region Public methods

        public static async Task<string> AcquireTokenAsync(string clientId, string resource, string redirectUrl, IPlatformParameters parameters)
        {
            // A fresh context is built on each call; this class keeps no context or token between
            // calls.
            var authenticationContext = new AuthenticationContext(_authority);
            AuthenticationResult authResult = await authenticationContext.AcquireTokenAsync(
                resource,
                clientId,
                new Uri(redirectUrl),
                parameters
                );
            return authResult.AccessToken;
        }

        public static async Task<AuthenticationHeaderValue> AcquireAuthenticationHeaderAsync(string clientId, string resource, string redirectUrl, IPlatformParameters parameters)
        {
            var authenticationContext = new AuthenticationContext(_authority);
            AuthenticationResult authResult = await authenticationContext.AcquireTokenAsync(
                resource,
                clientId,
                new Uri(redirectUrl),
                parameters
                );
            // Returns the same token as AcquireTokenAsync, wrapped so it can be assigned directly
            // to a request's Authorization header as the Bearer scheme followed by the token.
            return new AuthenticationHeaderValue("Bearer", authResult.AccessToken);
        }

        #endregion
    }
}
