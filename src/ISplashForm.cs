/*
 * Contract for a splash window that shows one line of status.
 */
namespace CumulativePatch
{
    public interface ISplashForm
    {
        void SetStatusInfo(string NewStatusInfo);
    }
}
