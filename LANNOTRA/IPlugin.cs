/*
 * Plugins implement one Execute method taking a CIO and an offline flag.
 */
namespace LANNOTRA
{
    public interface IPlugin
    {
        void Execute(CIO io, bool ifOffline);
    }
}
