// Stand-in for ADAL (Microsoft.IdentityModel.Clients.ActiveDirectory): directory sign-in cannot run here.
// AcquireTokenAsync signs in the account named by ACCELERATE_USER; the token is that account's name.
// With none set it throws AdalException, as a cancelled sign-in does.
using System;
using System.Threading.Tasks;

namespace Microsoft.IdentityModel.Clients.ActiveDirectory
{
    public interface IPlatformParameters
    {
    }

    public class AdalException : Exception
    {
        public AdalException(string errorCode, string message) : base(message)
        {
        }
    }

    public class AuthenticationResult
    {
        public AuthenticationResult(string accessToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; }
    }

    public class AuthenticationContext
    {
        public AuthenticationContext(string authority)
        {
        }

        public Task<AuthenticationResult> AcquireTokenAsync(string resource, string clientId, Uri redirectUri, IPlatformParameters parameters)
        {
            var account = Environment.GetEnvironmentVariable("ACCELERATE_USER");
            if (string.IsNullOrWhiteSpace(account))
            {
                return Task.FromException<AuthenticationResult>(new AdalException("authentication_canceled", "User canceled authentication."));
            }
            return Task.FromResult(new AuthenticationResult(account.Trim()));
        }
    }
}
