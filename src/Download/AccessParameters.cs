using System;
using System.Threading.Tasks;
using ExchangeService = Microsoft.Exchange.WebServices.Data.ExchangeService;
using Microsoft.Identity.Client;

namespace ZenvoTec.Download
{
    /// <summary>
    /// Sign-in data of one Office 365 mailbox and its MSAL token. GetAccessToken signs in
    /// interactively, RefreshAccessToken renews silently; both act on this object and keep the
    /// result, its expiry and its account here. Neither needs the calling thread to finish, so a
    /// caller may block on them with .Result on the UI thread.
    /// </summary>
    public class AccessParameters
    {
        /// <summary>
        /// Scope of Exchange Web Services for the signed-in user.
        /// </summary>
        public static readonly string[] Scopes = { "https://outlook.office365.com/EWS.AccessAsUser.All" };

        private IPublicClientApplication app;

        /// <summary>
        /// How the mailbox was signed in; "MFA" means through MSAL, so its token is renewed.
        /// </summary>
        public string _login_type { get; set; }
        public string ClientId { get; set; }
        public string TenantId { get; set; }
        public string Tenant_type { get; set; }
        /// <summary>
        /// True when the token must be obtained by a new interactive sign-in rather than renewed.
        /// </summary>
        public bool _delete_action { get; set; }
        /// <summary>
        /// Last token obtained; its Account names the mailbox to renew for.
        /// </summary>
        public AuthenticationResult authResult { get; set; }
        /// <summary>
        /// Account name of the last token.
        /// </summary>
        public string currentmailbox { get; set; }
        public ExchangeService exservices { get; set; }
        /// <summary>
        /// Expiry of the last token.
        /// </summary>
        public DateTimeOffset session_expire_time { get; set; }

        /// <summary>
        /// Signs in interactively for the EWS scope and keeps the result in this object. MSAL is
        /// started off the calling thread, so its sign-in window gets its own thread instead of
        /// being posted to a UI thread that may be blocked on this task.
        /// </summary>
        public async Task<AuthenticationResult> GetAccessToken(AccessParameters p)
        {
            AuthenticationResult result = await Task.Run(() => App().AcquireTokenInteractive(Scopes).ExecuteAsync()).ConfigureAwait(false);
            return Keep(result);
        }

        /// <summary>
        /// Renews the token silently for the account of previous and keeps the result in this
        /// object. Throws MsalUiRequiredException when no silent renewal is possible.
        /// </summary>
        public async Task<AuthenticationResult> RefreshAccessToken(AuthenticationResult previous, AccessParameters p)
        {
            AuthenticationResult result = await App().AcquireTokenSilent(Scopes, previous?.Account).ExecuteAsync().ConfigureAwait(false);
            return Keep(result);
        }

        /// <summary>
        /// The public client for ClientId and TenantId on the common authority of the public
        /// cloud, built once so its token cache lasts as long as this object.
        /// </summary>
        private IPublicClientApplication App()
        {
            if (app == null)
            {
                Tenant_type = "common";
                app = PublicClientApplicationBuilder
                    .CreateWithApplicationOptions(new PublicClientApplicationOptions { ClientId = ClientId, TenantId = TenantId })
                    .WithAuthority(AzureCloudInstance.AzurePublic, Tenant_type, true)
                    .WithDefaultRedirectUri()
                    .Build();
            }
            return app;
        }

        private AuthenticationResult Keep(AuthenticationResult result)
        {
            authResult = result;
            session_expire_time = result.ExpiresOn;
            currentmailbox = result.Account?.Username;
            return result;
        }
    }
}
