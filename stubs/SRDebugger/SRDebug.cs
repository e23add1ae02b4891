// Stand-in for SRDebugger's SRDebug entry point and IDebugService (debug panel; inert); own code written from the game's calls.
using SRDebugger.Services;

namespace SRDebugger.Services
{
    public interface IDebugService
    {
        void ShowDebugPanel(bool requireEntryCode = true);
    }
}

public static class SRDebug
{
    private sealed class DebugService : IDebugService
    {
        public void ShowDebugPanel(bool requireEntryCode = true)
        {
        }
    }

    private static readonly IDebugService s_instance = new DebugService();

    /// <summary>Never null, as the game calls it without Init on some paths.</summary>
    public static IDebugService Instance
    {
        get { return s_instance; }
    }

    public static void Init()
    {
    }
}
