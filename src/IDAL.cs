/*
 * Declares the connection contract: open with settings, close, run a request asynchronously with
 * progress reporting, wait for or send messages during a transaction, and set a logger.
 */
using MelveDex.Core;
using MelveDex.Domain;
using MelveDex.Domain.EFT;
using System.Threading.Tasks;

namespace MelveDex.Plugin.Velnemex.Switch
{
    public delegate void EventOnMessagePort(string message);

    public interface IDAL
    {
        void OpenConnection(ISettingsService settingsService);
        void CloseConnection();
        Task<string> ProcessTransactionAsync(string request, EFTProgressUpdate progressUpdate);
        Task<string> WaitForReceivedMessage();
        Task SendInTransactionMessage(string message);
        void SetLogger(Logger logger);
    }
}
