// Stand-in for the called part of Aspose.Email (Aspose.Email.Clients): the connection security
// choices of the IMAP client, mapped onto MailKit's SecureSocketOptions by ImapClient.
namespace Aspose.Email.Clients
{
    /// <summary>
    /// How the client secures its connection to the server.
    /// </summary>
    public enum SecurityOptions
    {
        /// <summary>Chosen from the port; STARTTLS when the server offers it.</summary>
        Auto,
        /// <summary>Plain text, no TLS.</summary>
        None,
        /// <summary>Same as Auto.</summary>
        SSLAuto,
        /// <summary>Plain connection upgraded with STARTTLS (required).</summary>
        SSLExplicit,
        /// <summary>TLS from the first byte (usually port 993).</summary>
        SSLImplicit
    }
}
