// Namespaces that `using` lines of the game name but no type of the game uses; a namespace exists
// only with a type in it, so each holds one empty placeholder.
namespace Entity.Online
{
    internal static class OnlineNamespace { }
}
namespace Manager
{
    internal static class ManagerNamespace { }
}
namespace HotfixActive.Hotfix
{
    internal static class HotfixNamespace { }
}
namespace Frame.Model
{
    internal static class FrameModelNamespace { }
}
