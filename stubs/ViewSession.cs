// Plain stand-in for Awesome.Iiko.ViewSession, the maker's UI-session library, which no registry serves
// (WPF does not run here): both calls do nothing.
namespace Awesome.Iiko.ViewSession
{
    /// <summary>
    /// Сессия окон плагина.
    /// </summary>
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
