/// <summary>
/// Summarizes the differnet variants of custom authentication services supported by Photon that can be selected by the clients (as an option). </summary>
/// <remarks>
/// The Photon Server SDK includes token authentication options. Each requires a setup for Photon Cloud (in the Dashboard) and the Server.<br />
/// The server side has to verify and decode the tokens in CustomAuthenticationService.cs (see PhotonServerSdk.../Auth/).<br />
/// </remarks>
public enum CustomAuthenticationType : byte
{
    /// <summary>Use a custom authentification service. Currently the only alternative to Photon's own (via AppId).</summary>
    Custom = 0,

    /// <summary>Authenticates users by their Steam Account. Set Steam's ticket as Token. The Photon Server SDK includes a Steam token verification (with a demo Steam server key).</summary>
    /// <remarks>Register your Steam Game and Publisher Webkey at https://partner.steamgames.com/ and configure this on your Dashboard.</remarks>
    Steam = 1,

    /// <summary>Authenticates users by their Facebook Account. Set Facebook's token as Token.</summary>
    /// <remarks>The Photon Server SDK includes a Facebook token verification (using Facebook API v2.2).
    /// To allow Photon checking for validity, create an app for it at Facebook developers.
    /// See: https://developers.facebook.com/docs/apps/register .
    /// Configure your Photon Dashboard with the App Id and App Token (obtained from the Facebook App).</remarks>
    Facebook = 2,

    /// <summary>Disables custom authentification. Same as not providing any AuthenticationValues for connect (more precisely for OpAuthenticate).</summary>
    None = byte.MaxValue
}
