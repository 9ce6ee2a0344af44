using System.Threading.Tasks;
using Microsoft.Exchange.WebServices.Data;
using Microsoft.Identity.Client;

namespace ZenvoTec.Download
{
    /// <summary>
    /// Signs an Office 365 mailbox in again and builds its EWS service from the new token.
    /// </summary>
    public class LoginOffice365Interface
    {
        /// <summary>
        /// Renews the sign-in of p (interactively when it holds no token yet, else silently) and
        /// returns a new service on the same Url as p.exservices with the new token and an
        /// X-AnchorMailbox header naming the account; the service is also kept in p.exservices.
        /// </summary>
        public async Task<ExchangeService> LoginAgain(AccessParameters p)
        {
            AuthenticationResult result = p.authResult == null
                ? await p.GetAccessToken(p).ConfigureAwait(false)
                : await p.RefreshAccessToken(p.authResult, p).ConfigureAwait(false);

            ExchangeService service = new ExchangeService();
            service.Url = p.exservices?.Url;
            service.Credentials = new OAuthCredentials(result.AccessToken);
            service.HttpHeaders.Add("X-AnchorMailbox", result.Account.Username);
            p.exservices = service;
            return service;
        }
    }
}
