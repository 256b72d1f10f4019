/*
 * Turns each host job into one exchange with the terminal: it validates the request, builds the
 * JSON with RequestBuilder, sends it through the DAL and waits, then converts the raw reply with
 * ResponseBuilder. OpenConnectionAsync must come before any job, because it opens the DAL and
 * loads the merchant id and currency. The merchant id is sent with purchases and refunds, and the
 * currency is given to void responses. The signature and voice methods start no new exchange; they
 * send a message within the open transaction and wait for its next reply, so they only make sense
 * after a pending result. The builders' settings are static, so they are shared by every EFT
 * instance.
 */
using MelveDex.Core;
using MelveDex.Domain;
using MelveDex.Domain.EFT;
using MelveDex.Domain.ExternalAccessoryManagement;
using MelveDex.Plugin.Velnemex.Switch.JsonResponse;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveDex.Plugin.Velnemex.Switch
{
    // The class that the MelveDex host calls: one method a job, each from the request to the host's response.
    public class EFT
    {
        private readonly ISettingsService settingsService;
        /// <summary>
        /// Each EFT owns its own DAL, and so its own connection.
        /// </summary>
        private readonly IDAL dal = new DAL();
        private string merchantId;
        private CurrencyCode terminalCurrency;

        public EFT(ISettingsService settingsService, Logger logger)
        {
            // The DAL reads the address and port from this wrapped service, while the two builders
            // below receive the service exactly as passed in.
            this.settingsService = Settings.CreateSettings(settingsService);
            // A static assignment, so constructing another EFT replaces the settings for every
            // instance.
            JsonRequest.RequestBuilder.settingsService = settingsService;
            ResponseBuilder.settingsService = settingsService;
            dal.SetLogger(logger);
        }

        public async Task OpenConnectionAsync()
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.OpenConnectionAsync");
            dal.OpenConnection(settingsService);
            // Passing null reports no progress for this query. A missing MerchantId or
            // CurrencyCode key throws KeyNotFoundException.
            Dictionary<EAMProperties, string> properties = await GetPropertiesAsync(null);
            merchantId = properties[EAMProperties.MerchantId];
            // Enum.Parse throws if the terminal's currency text is not a CurrencyCode member.
            terminalCurrency = (CurrencyCode)Enum.Parse(typeof(CurrencyCode), properties[EAMProperties.CurrencyCode]);
        }

        public void CloseConnection()
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.CloseConnection");
            dal.CloseConnection();
        }

        public async Task<TransactionResponse> PurchaseAsync(BaseRequest request, EFTProgressUpdate progressUpdate)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.PurchaseAsync");
            DataValidation.VerifyRequestData(request);
            // Any non-zero cashback selects the cashback type. For example, cashback 2.50 sends
            // Cashback, while 0 sends Purchase.
            string transactionType = request.AmountBreakdown.CashbackAmount != 0 ? JsonRequest.DataValues.Cashback : JsonRequest.DataValues.Purchase;
            string rawResponse = await dal.ProcessTransactionAsync(JsonRequest.RequestBuilder.CreateTransactionRequest(request, transactionType, merchantId), progressUpdate);
            return ResponseBuilder.ProcessPaymentResponse(rawResponse, request.TransactionId);
        }

        public async Task<TransactionResponse> RefundAsync(BaseRequest request, EFTProgressUpdate progressUpdate)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.RefundAsync");
            DataValidation.VerifyRequestData(request);
            string rawResponse = await dal.ProcessTransactionAsync(JsonRequest.RequestBuilder.CreateTransactionRequest(request, JsonRequest.DataValues.Refund, merchantId), progressUpdate);
            return ResponseBuilder.ProcessRefundResponse(rawResponse, request.TransactionId);
        }

        public async Task<TransactionResponse> VoidAsync(VoidRequest request, EFTProgressUpdate progressUpdate)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.VoidAsync");
            string rawResponse = await dal.ProcessTransactionAsync(JsonRequest.RequestBuilder.CreateVoidRequest(request), progressUpdate);
            // Unlike purchase and refund, the void response also receives the terminal currency
            // loaded when the connection was opened.
            return ResponseBuilder.ProcessVoidResponse(rawResponse, request.TransactionId, terminalCurrency);
        }

        public async Task<TransactionResponse> SubscriptionAsync(BaseRequest request, EFTProgressUpdate progressUpdate)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.SubscriptionAsync");
            DataValidation.VerifyRequestData(request);
            // Only the amount breakdown is sent; the transaction id is used only when building the
            // response, and the merchant id is not sent.
            string rawResponse = await dal.ProcessTransactionAsync(JsonRequest.RequestBuilder.CreateTokenSubscriptionRequest(request.AmountBreakdown), progressUpdate);
            return ResponseBuilder.ProcessSubscriptionRespone(rawResponse, request.TransactionId);
        }

        // The host's answer to ResultCode.SignatureVerification, within the transaction.
        public async Task<TransactionResponse> SignatureVerificationAsync(bool accepted, string transactionId)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.SignatureVerificationAsync");
            await dal.SendInTransactionMessage(JsonRequest.RequestBuilder.CreateSignatureVerificationRequest(accepted));
            // The reply goes through payment processing, so it can again ask for a signature or
            // voice authorization; the example's loop depends on this.
            return ResponseBuilder.ProcessPaymentResponse(await dal.WaitForReceivedMessage(), transactionId);
        }

        // The host's answer to ResultCode.VoiceAuthorization, within the transaction.
        public async Task<TransactionResponse> VoiceAuthorizationAsync(string authorizationCode, string transactionId)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.VoiceAuthorizationAsync");
            await dal.SendInTransactionMessage(JsonRequest.RequestBuilder.CreateVoiceAuthorizationRequest(authorizationCode));
            return ResponseBuilder.ProcessPaymentResponse(await dal.WaitForReceivedMessage(), transactionId);
        }

        public async Task<TransactionResponse> GetLastTransactionAsync(EFTProgressUpdate progressUpdate)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.GetLastTransactionAsync");
            // There is no request data, so nothing is validated.
            return ResponseBuilder.ProcessLastTransactionResponse(await dal.ProcessTransactionAsync(JsonRequest.RequestBuilder.CreateGetLastTransactionRequest(), progressUpdate));
        }

        public async Task<Dictionary<EAMProperties, string>> GetPropertiesAsync(EFTProgressUpdate progressUpdate)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.GetPropertiesAsync");
            return ResponseBuilder.ProcessGetPropertiesResponse(await dal.ProcessTransactionAsync(JsonRequest.RequestBuilder.CreateGetProperties(), progressUpdate));
        }

        // Activate and deposit carry an amount; balance and void_activate do not.
        public async Task<GiftCardResponse> GiftCardAsync(string transactionType, decimal? amount, EFTProgressUpdate progressUpdate)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.GiftCardAsync");
            string request;
            // Whether an amount is present decides which builder overload is used, and validation
            // runs only when there is one.
            if (amount.HasValue)
            {
                DataValidation.VerifyAmount(amount.Value, ParamName.TotalAmount);
                request = JsonRequest.RequestBuilder.CreateGiftCardRequest(amount.Value, transactionType);
            }
            else
                request = JsonRequest.RequestBuilder.CreateGiftCardRequest(transactionType);
            return ResponseBuilder.ProcessGiftCardResponse(await dal.ProcessTransactionAsync(request, progressUpdate));
        }

        // Whether the terminal answered ok to the update.
        public async Task<bool> UpdateAsync(EFTProgressUpdate progressUpdate)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.UpdateAsync");
            string rawResponse = await dal.ProcessTransactionAsync(JsonRequest.RequestBuilder.CreateUpdateRequest(), progressUpdate);
            // Any message type other than ok gives false rather than an exception.
            return JsonConvert.DeserializeObject<JsonBaseResponse>(rawResponse).message_type == EndMessages.Ok;
        }
    }
}
