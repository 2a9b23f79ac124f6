/*
 * Holds compile-time connection constants for the receiver integration.
 */
namespace TelriZo.TerminalClient.Wpf.Code
{
    using ObvaVan.Reciever;

    public struct IOTRecieverConfig
    {
        public const string UrlRub = @"";
        public const string StringConnection = @"";
    }
}
