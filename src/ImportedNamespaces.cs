// These namespaces belong to libraries the scripts once imported (a tween library, a store SDK,
// an asset downloader, a notification package and others). Some files still carry the using
// lines, but nothing from them is used, so each namespace only has to exist. One internal
// placeholder per namespace makes it exist; nothing refers to the placeholders.

namespace Gameplay
{
    internal static class GameplayNamespace
    {
    }
}

namespace Manager
{
    internal static class ManagerNamespace
    {
    }
}

namespace Galrelio
{
    internal static class GalrelioNamespace
    {
    }
}

namespace Notifications.Scripts
{
    internal static class NotificationsScriptsNamespace
    {
    }
}

namespace QRCode
{
    internal static class QRCodeNamespace
    {
    }
}

namespace DG.Tweening
{
    internal static class TweeningNamespace
    {
    }
}

namespace Soomla
{
    internal static class SoomlaNamespace
    {
    }
}

namespace Hellmade.AssetsDownloader
{
    internal static class AssetsDownloaderNamespace
    {
    }
}
