/*
 * Declares UI hooks for asking whether quitting is allowed and for handling the quit.
 */
namespace Melmedex.Prireza.CoreDotNet.Services
{
    public interface IUIServices
    {
        bool IsQuitApplicationAllowed();
        void HandleQuitApplication();
    }
}
