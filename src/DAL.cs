/*
 * Carries the plug-in's requests to the terminal over a single TCP connection and reads its
 * replies. OpenConnection must run before any send or receive, because it creates the client,
 * reader and writer, and SetLogger must run first as well, because the logger is used without a
 * null check. ProcessTransactionAsync stores the progress callback, sends one line and waits for
 * the closing reply. WaitForReceivedMessage can also be called on its own after an in-transaction
 * send; it then reports to the callback stored by the last ProcessTransactionAsync.
 */
using MelveDex.Core;
using MelveDex.Domain;
using MelveDex.Domain.EFT;
using MelveDex.Plugin.Velnemex.Switch.JsonResponse;
using Newtonsoft.Json;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace MelveDex.Plugin.Velnemex.Switch
{
    // The plug-in's link to the terminal: TCP, one JSON message a line each way.
    public class DAL : IDAL
    {
        private TcpClient client;
        private StreamReader reader;
        private StreamWriter writer;
        private Logger logger;
        /// <summary>
        /// Kept in a field so that later waits within the same transaction still reach the callback
        /// that started it.
        /// </summary>
        private EFTProgressUpdate progressUpdate;

        public void SetLogger(Logger logger)
        {
            this.logger = logger;
        }

        public void OpenConnection(ISettingsService settingsService)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.OpenConnection");
            // Address and port are read once here, so changing the settings later has no effect
            // until the connection is reopened.
            client = new TcpClient(settingsService.GetValueString(SettingType.VelnemexTerminalAddress), settingsService.GetValueInt(SettingType.VelnemexTerminalPort));
            reader = new StreamReader(client.GetStream());
            // AutoFlush pushes each WriteLineAsync straight to the socket. NewLine ends every
            // message with a bare line feed, whatever the platform.
            writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
        }

        public void CloseConnection()
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.CloseConnection");
            client.Close();
        }

        public async Task<string> ProcessTransactionAsync(string request, EFTProgressUpdate progressUpdate)
        {
            this.progressUpdate = progressUpdate;
            await SendInTransactionMessage(request);
            return await WaitForReceivedMessage();
        }

        // Answers ping with pong and hands connection_success to the progress callback; any other message ends the wait.
        public async Task<string> WaitForReceivedMessage()
        {
            while (true)
            {
                string message = await reader.ReadLineAsync();
                logger.Log(LoggingLevel.Trace, "Received: " + message);
                JsonBaseResponse response;
                try
                {
                    response = JsonConvert.DeserializeObject<JsonBaseResponse>(message);
                }
                catch (JsonReaderException)
                {
                    // A line that is not JSON is returned unchanged, so interpreting it is left to
                    // the caller.
                    return message;
                }
                // Ping and connection_success are handled without leaving the loop, so the wait
                // continues until some other message type arrives.
                if (response.message_type == InTransactionMessages.Ping)
                    await SendInTransactionMessage(JsonConvert.SerializeObject(new JsonRequest.BaseRequest { version = JsonRequest.Constants.Version, message_type = JsonRequest.InTransactionMessages.Pong }));
                else if (response.message_type == EndMessages.ConnectionSuccess)
                    progressUpdate?.Invoke(response.data["event_text"]);
                else
                    return message;
            }
        }

        public async Task SendInTransactionMessage(string message)
        {
            logger.Log(LoggingLevel.Trace, "Sent: " + message);
            await writer.WriteLineAsync(message);
        }
    }
}
