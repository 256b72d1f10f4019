/*
 * Turns JSON text returned by the device into the domain's transaction results, gift-card results
 * and device property maps. All public Process methods except ProcessLastTransactionResponse
 * deserialize with Newtonsoft and wrap a JsonReaderException in an EFTException of code
 * InvalidResponse. The parsed object then goes to a private mapper, which branches on message_type
 * and translates coded fields through small switch helpers. Amounts arrive as integer strings in
 * minor units and are divided by 100. Receipt width and user field are read from the shared static
 * settingsService every time a mapper runs, so that field must be assigned before any response is
 * processed.
 */
using MelveDex.Core;
using MelveDex.Domain;
using MelveDex.Domain.EFT;
using MelveDex.Domain.ExternalAccessoryManagement;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveDex.Plugin.Velnemex.Switch.JsonResponse
{
    static class ResponseBuilder
    {
        /// <summary>
        /// Shared by every call and dereferenced by the two properties below, so it must be set
        /// before any mapper runs.
        /// </summary>
        public static ISettingsService settingsService;

        /// <summary>
        /// Read afresh on each access, so a changed setting takes effect on the next response
        /// mapped.
        /// </summary>
        public static int ReceiptLineWidth { get { return settingsService.GetValueInt(SettingType.ReceiptLineWidth); } }

        public static string ReceiptUserField { get { return settingsService.GetValueString(SettingType.UserFieldOnReceipt); } }

        /// <summary>
        /// Parses the text, maps it using transactionId as the fallback id, then makes sure
        /// AmountBreakdown is non-null.
        /// </summary>
        static public TransactionResponse ProcessPaymentResponse(string rawResponse, string transactionId)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.ProcessPaymentResponse");
            JsonTransactionResponse jsonResponse = null;
            try
            {
                jsonResponse = JsonConvert.DeserializeObject<JsonTransactionResponse>(rawResponse);
            }
            catch (JsonReaderException e)
            {
                PluginLogger.Log(LoggingLevel.Error, "Could not convert the answer from the device to json");
                throw new EFTException(EFTException.EFTErrorCode.InvalidResponse, "Could not parse the response from the terminal", e);
            }

            TransactionResponse response = new TransactionResponse();
            JsonResponseToTransactionResponse(ref response, jsonResponse, transactionId);
            // The get_auth_code branch and the error path never set AmountBreakdown, so callers
            // get an empty breakdown instead of null.
            if (response.AmountBreakdown == null)
                response.AmountBreakdown = new AmountBreakdown();
            return response;
        }

        /// <summary>
        /// Same steps as ProcessPaymentResponse. Whether the result reads as refund or void comes
        /// from the response's own transaction_type, not from which method was called.
        /// </summary>
        static public TransactionResponse ProcessRefundResponse(string rawResponse, string transactionId)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.ProcessRefundResponse");
            JsonTransactionResponse jsonResponse = null;
            try
            {
                jsonResponse = JsonConvert.DeserializeObject<JsonTransactionResponse>(rawResponse);
            }
            catch (JsonReaderException e)
            {
                PluginLogger.Log(LoggingLevel.Error, "Could not convert the answer from the device to json");
                throw new EFTException(EFTException.EFTErrorCode.InvalidResponse, "Could not parse the response from the terminal", e);
            }

            TransactionResponse response = new TransactionResponse();
            JsonResponseToTransactionResponse(ref response, jsonResponse, transactionId);
            if (response.AmountBreakdown == null)
                response.AmountBreakdown = new AmountBreakdown();
            return response;
        }

        /// <summary>
        /// Same steps as ProcessPaymentResponse.
        /// </summary>
        static public TransactionResponse ProcessVoidResponse(string rawResponse, string transactionId, CurrencyCode terminalCurrency)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.ProcessVoidResponse");
            JsonTransactionResponse jsonResponse = null;
            try
            {
                jsonResponse = JsonConvert.DeserializeObject<JsonTransactionResponse>(rawResponse);
            }
            catch (JsonReaderException e)
            {
                PluginLogger.Log(LoggingLevel.Error, "Could not convert the answer from the device to json");
                throw new EFTException(EFTException.EFTErrorCode.InvalidResponse, "Could not parse the response from the terminal", e);
            }

            TransactionResponse response = new TransactionResponse();
            JsonResponseToTransactionResponse(ref response, jsonResponse, transactionId);
            if (response.AmountBreakdown == null)
                response.AmountBreakdown = new AmountBreakdown();
            return response;
        }

        /// <summary>
        /// Unlike the other Process methods, a parse failure here surfaces as Newtonsoft's own
        /// exception rather than EFTException, and AmountBreakdown is left as the mapper set it.
        /// </summary>
        static public TransactionResponse ProcessLastTransactionResponse(string rawResponse)
        {
            JsonTransactionResponse jsonResponse = JsonConvert.DeserializeObject<JsonTransactionResponse>(rawResponse);
            TransactionResponse response = new TransactionResponse();
            // With an empty fallback, Ids.TransactionId stays empty unless the response carries a
            // posref.
            JsonResponseToTransactionResponse(ref response, jsonResponse, "");
            return response;
        }

        static public TransactionResponse ProcessSubscriptionRespone(string rawResponse, string transactionId)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.ProcessPaymentResponse");
            JsonTransactionResponse jsonResponse = null;
            try
            {
                jsonResponse = JsonConvert.DeserializeObject<JsonTransactionResponse>(rawResponse);
            }
            catch (JsonReaderException e)
            {
                PluginLogger.Log(LoggingLevel.Error, "Could not convert the answer from the device to json");
                throw new EFTException(EFTException.EFTErrorCode.InvalidResponse, "Could not parse the response from the terminal", e);
            }

            TransactionResponse response = new TransactionResponse();
            JsonResponseToTransactionResponse(ref response, jsonResponse, transactionId);
            // Overwrites whatever transaction_type mapped to, so even an error or verification
            // result is reported as Subscription.
            response.TransactionType = TransactionType.Subscription;
            if (response.AmountBreakdown == null)
                response.AmountBreakdown = new AmountBreakdown();
            return response;
        }

        /// <summary>
        /// Builds a fixed six-entry map from the data section. Each property is added once, so Add
        /// never meets a duplicate key. Only a JSON reader failure is converted to EFTException.
        /// </summary>
        static public Dictionary<EAMProperties, string> ProcessGetPropertiesResponse(string rawResponse)
        {
            Dictionary<EAMProperties, string> properties = new Dictionary<EAMProperties, string>();
            try
            {
                JsonBaseResponse jsonResponse = JsonConvert.DeserializeObject<JsonBaseResponse>(rawResponse);
                string value = string.Empty;

                // The currency entry stores the string form of what CurrencyCodeService returns
                // for currency_code, not the raw value.
                jsonResponse.data.TryGetValue("currency_code", out value);
                properties.Add(EAMProperties.CurrencyCode, CurrencyCodeService.Instance.GetCurrencyCode(value).ToString());

                // TryGetValue sets value to null when a key is absent, so a missing field is added
                // as a null entry rather than skipped.
                jsonResponse.data.TryGetValue("merchant_id", out value);
                properties.Add(EAMProperties.MerchantId, value);

                jsonResponse.data.TryGetValue("model", out value);
                properties.Add(EAMProperties.Model, value);

                jsonResponse.data.TryGetValue("serial", out value);
                properties.Add(EAMProperties.SerialNumber, value);

                jsonResponse.data.TryGetValue("software_version_name", out value);
                properties.Add(EAMProperties.SoftwareVersion, value);

                jsonResponse.data.TryGetValue("terminal_id", out value);
                properties.Add(EAMProperties.TerminalId, value);

                return properties;
            }
            catch (JsonReaderException e)
            {
                PluginLogger.Log(LoggingLevel.Error, "Could not convert the answer from the device to json");
                throw new EFTException(EFTException.EFTErrorCode.InvalidResponse, "Could not parse the response from the terminal", e);
            }
        }

        /// <summary>
        /// Unlike the transaction parsers, this one has no message_type branching. The whole
        /// response is mapped as a completed gift-card operation.
        /// </summary>
        static public GiftCardResponse ProcessGiftCardResponse(string rawResponse)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.ProcessGiftCardResponse");
            GiftCardResponse response = new GiftCardResponse();
            JsonTransactionResponse jsonResponse = null;
            try
            {
                jsonResponse = JsonConvert.DeserializeObject<JsonTransactionResponse>(rawResponse);
            }
            catch (JsonReaderException e)
            {
                PluginLogger.Log(LoggingLevel.Error, "Could not convert the answer from the device to json");
                throw new EFTException(EFTException.EFTErrorCode.InvalidResponse, "Could not parse the response from the terminal", e);
            }

            JsonResponseToGiftCardResponse(ref response, jsonResponse);
            return response;
        }

        /// <summary>
        /// Fills response according to message_type. ok and not_ok produce a final result with
        /// amounts and both receipts. intermediate_response asks for a signature, and get_auth_code
        /// asks for voice authorisation. An event, any other type, or a null response ends as an
        /// Error status.
        /// </summary>
        static private void JsonResponseToTransactionResponse(ref TransactionResponse response, JsonTransactionResponse jsonResponse, string transactionId)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.JsonResponseToTransactionResponse");
            string message = string.Empty;
            // Created on every call, so both settings are read even on paths that build no
            // receipt.
            ReceiptBuilder receiptBuilder = new ReceiptBuilder { LineWidth = ReceiptLineWidth, UserFieldOnReceipt = ReceiptUserField };

            // A null response or a missing message_type skips every branch and reaches the Unknown
            // error assignment at the end.
            if (jsonResponse != null && jsonResponse.message_type != null)
            {
                // ok and not_ok share one path. Approval or decline is decided by
                // transaction_status, not by the message type.
                if (jsonResponse.message_type.Equals("ok") || jsonResponse.message_type.Equals("not_ok"))
                {
                    response.AuthorizationStatus = GetAuthorizationStatus(GetDictionaryValue(jsonResponse.data, "transaction_status"));
                    // For example, status 6 with merchant text DECLINED gives "(6) DECLINED". A
                    // missing status formats as null, giving "() ".
                    response.EftMessage = string.Format("({0}) ", GetDictionaryValue(jsonResponse.data, "transaction_status"));
                    response.EftMessage += GetDictionaryValue(jsonResponse.receipt, "trx_status_merchant");
                    response.Ids.EFTTransactionId = GetDictionaryValue(jsonResponse.data, "retrieval_reference_number");
                    response.VerificationMethod = GetVerificationMethod(GetDictionaryValue(jsonResponse.data, "id_method"));
                    // transaction_type is passed as well because a deposit overrides
                    // account_option and is always tendered as GiftCard.
                    response.TenderType = GetTenderType(GetDictionaryValue(jsonResponse.data, "account_option"), GetDictionaryValue(jsonResponse.data, "transaction_type"));
                    response.TransactionType = GetTransactionType(GetDictionaryValue(jsonResponse.data, "transaction_type"));
                    response.CardDetails.CardNumber = GetDictionaryValue(jsonResponse.data, "pan");
                    response.CardDetails.CardIssuer = GetDictionaryValue(jsonResponse.data, "issuer_card_name");
                    // A posref echoed by the device wins; the caller's id is used only when posref
                    // is absent or empty.
                    response.Ids.TransactionId = GetDictionaryValue(jsonResponse.data, "posref");
                    if (string.IsNullOrEmpty(response.Ids.TransactionId))
                        response.Ids.TransactionId = transactionId;

                    // Declined, cancelled and referral outcomes still count as Success, meaning
                    // the exchange completed. Only an unrecognised or missing status gives
                    // ResultCode.Error.
                    if (response.AuthorizationStatus == AuthorizationStatus.Error)
                        response.ResultCode = ResultCode.Error;
                    else
                        response.ResultCode = ResultCode.Success;

                    response.AmountBreakdown = CreateAmountBreakdown(jsonResponse);
                    // The receipt checks receive the response after status, tender, type and
                    // amounts are filled in, so those values are set when the mandatory-print
                    // decision is made.
                    response.CustomerReceipt = receiptBuilder.CreateReceipt(ReceiptType.Customer, jsonResponse.receipt, ReceiptService.CheckIfMandatoryToPrintCustomerReceipt(response));
                    response.MerchantReceipt = receiptBuilder.CreateReceipt(ReceiptType.Merchant, jsonResponse.receipt, ReceiptService.CheckIfMandatoryToPrintMerchantReceipt(response));
                    return;
                }

                // A signature prompt partway through a transaction. Only the merchant receipt is
                // built, alongside the amounts, while the caller handles verification.
                if (jsonResponse.message_type.Equals("intermediate_response"))
                {
                    response.TransactionType = GetTransactionType(GetDictionaryValue(jsonResponse.data, "transaction_type"));
                    response.AuthorizationStatus = AuthorizationStatus.VerificationNeeded;
                    response.ResultCode = ResultCode.SignatureVerification;
                    response.EftMessage = "Signature Verification Needed";
                    response.VerificationInfo = new List<Verification>
                    {
                        new Verification
                        {
                            DataType = DataType.Signature,
                            DisplayText = "Signature needed",
                            VerificationType = VerificationType.Signature
                        }
                    };
                    response.AmountBreakdown = CreateAmountBreakdown(jsonResponse);
                    response.MerchantReceipt = receiptBuilder.CreateReceipt(ReceiptType.Merchant, jsonResponse.receipt, ReceiptService.CheckIfMandatoryToPrintMerchantReceipt(response));
                    return;
                }

                // A request for a voice authorisation code. No amounts or receipts are set, so the
                // caller's Process method supplies the empty breakdown.
                if (jsonResponse.message_type.Equals("get_auth_code"))
                {
                    response.AuthorizationStatus = AuthorizationStatus.VerificationNeeded;
                    response.ResultCode = ResultCode.VoiceAuthorization;
                    response.EftMessage = "Voice Authentication Needed";
                    response.VerificationInfo = new List<Verification>
                    {
                        new Verification
                        {
                            DataType = DataType.Text,
                            DisplayText = "Voice authentication needed for card",
                            VerificationType = VerificationType.VoiceAuthorization
                        }
                    };
                    // With phone_number 12345 the message becomes "Voice Authentication Needed
                    // Phone number: 12345". An empty or absent number adds nothing.
                    string phoneNumber = GetDictionaryValue(jsonResponse.data, "phone_number");
                    if (!string.IsNullOrEmpty(phoneNumber))
                        response.EftMessage += string.Format(" {0}: {1}", "Phone number", phoneNumber);
                    return;
                }

                // An event's text becomes the error message. Every other unmatched type leaves
                // message empty.
                if (jsonResponse.message_type.Equals("event"))
                    message = jsonResponse.data["event_text"];
            }

            // Whitespace-only text counts as empty, so the caller always gets a non-blank message.
            if (string.IsNullOrWhiteSpace(message))
                message = "Unknown error";

            // Only AuthorizationStatus and EftMessage are set on this path. ResultCode keeps
            // whatever value TransactionResponse starts with.
            response.AuthorizationStatus = AuthorizationStatus.Error;
            response.EftMessage = message;
        }

        /// <summary>
        /// Maps a gift-card response regardless of message_type. The same status codes as
        /// transactions are used, but Referral and Cancelled collapse into Declined.
        /// </summary>
        static private void JsonResponseToGiftCardResponse(ref GiftCardResponse response, JsonTransactionResponse jsonResponse)
        {
            response.GiftCardMessage = string.Format("({0}) ", GetDictionaryValue(jsonResponse.data, "transaction_status"));
            response.GiftCardMessage += GetDictionaryValue(jsonResponse.receipt, "trx_status_merchant");
            response.ProcessResult = GetGiftCardResultCode(GetDictionaryValue(jsonResponse.data, "transaction_status"));

            // Declined still yields ResultCode.Success. Only an unrecognised or missing status
            // gives Error.
            if (response.ProcessResult == GiftCardResultCode.Error)
                response.ResultCode = ResultCode.Error;
            else
                response.ResultCode = ResultCode.Success;

            response.TransactionType = GetGiftCardTransactionType(GetDictionaryValue(jsonResponse.data, "transaction_type"));
            response.ProcessId = GetDictionaryValue(jsonResponse.data, "authorization_code");
            response.PWCTransactionId = GetDictionaryValue(jsonResponse.data, "stan");
            response.GiftCardTransactionId = GetDictionaryValue(jsonResponse.data, "retrieval_reference_number");
            response.TenderType = TenderType.GiftCard;
            response.MaskedCardNumber = GetDictionaryValue(jsonResponse.data, "pan");
            response.VerificationMethod = GetGiftCardVerificationMethod(GetDictionaryValue(jsonResponse.data, "id_method"));

            // Stays 0 when the key is absent or the text does not parse. For example, "5000"
            // becomes 50.00.
            decimal availableAmount = 0;
            string amountValue;
            if (GetDictionaryValue(jsonResponse.data, "amount_authorized", out amountValue))
            {
                decimal.TryParse(amountValue, out availableAmount);
                availableAmount /= 100;
            }
            response.AvailableAmount = availableAmount;

            ReceiptBuilder receiptBuilder = new ReceiptBuilder { LineWidth = ReceiptLineWidth, UserFieldOnReceipt = ReceiptUserField };
            // A receipt failure is logged and swallowed, so the result still returns with
            // CustomerReceipt unset. false is passed where the transaction paths pass the
            // mandatory-print check.
            try
            {
                response.CustomerReceipt = receiptBuilder.CreateReceipt(ReceiptType.Customer, jsonResponse.receipt, false);
            }
            catch (Exception e)
            {
                PluginLogger.Log(LoggingLevel.Error, "Error creating customer receipt: e=" + e);
            }
        }

        /// <summary>
        /// Each amount is set only when its key is present, and an unparsable value becomes 0. For
        /// example, amount_authorized "1250" gives TotalAmount 12.50 and amount_other "500" gives
        /// CashbackAmount 5.00.
        /// </summary>
        static private AmountBreakdown CreateAmountBreakdown(JsonTransactionResponse jsonResponse)
        {
            AmountBreakdown amounts = new AmountBreakdown();
            string value = string.Empty;

            // Only this key goes through the helper; the others call TryGetValue directly, with
            // the same effect.
            if (GetDictionaryValue(jsonResponse.data, "amount_authorized", out value))
            {
                decimal totalAmount;
                decimal.TryParse(value, out totalAmount);
                amounts.TotalAmount = totalAmount / 100;
            }
            if (jsonResponse.data.TryGetValue("amount_other", out value))
            {
                decimal cashbackAmount;
                decimal.TryParse(value, out cashbackAmount);
                amounts.CashbackAmount = cashbackAmount / 100;
            }
            if (jsonResponse.data.TryGetValue("amount_surcharge", out value))
            {
                decimal surchargeAmount;
                decimal.TryParse(value, out surchargeAmount);
                amounts.SurchargeAmount = surchargeAmount / 100;
            }
            if (jsonResponse.data.TryGetValue("vat_amount", out value))
            {
                decimal taxAmount;
                decimal.TryParse(value, out taxAmount);
                amounts.TaxAmount = taxAmount / 100;
            }
            if (jsonResponse.data.TryGetValue("tip_amount", out value))
            {
                decimal tipAmount;
                decimal.TryParse(value, out tipAmount);
                amounts.TipAmount = tipAmount / 100;
            }
            return amounts;
        }

        /// <summary>
        /// Codes 6, 7 and 8 all mean Declined. Any other code, or null for a missing key, gives
        /// Error, which JsonResponseToTransactionResponse turns into ResultCode.Error.
        /// </summary>
        static private AuthorizationStatus GetAuthorizationStatus(string status)
        {
            switch (status)
            {
                case "0":
                    return AuthorizationStatus.Approved;
                case "3":
                    return AuthorizationStatus.Referral;
                case "5":
                    return AuthorizationStatus.Cancelled;
                case "6":
                    return AuthorizationStatus.Declined;
                case "7":
                    return AuthorizationStatus.Declined;
                case "8":
                    return AuthorizationStatus.Declined;
                default:
                    return AuthorizationStatus.Error;
            }
        }

        /// <summary>
        /// Only 0 approves. Codes 3, 5, 6, 7 and 8 decline, and anything else, including null, is
        /// Error.
        /// </summary>
        static private GiftCardResultCode GetGiftCardResultCode(string status)
        {
            switch (status)
            {
                case "0":
                    return GiftCardResultCode.Approved;
                case "3":
                    return GiftCardResultCode.Declined;
                case "5":
                    return GiftCardResultCode.Declined;
                case "6":
                    return GiftCardResultCode.Declined;
                case "7":
                    return GiftCardResultCode.Declined;
                case "8":
                    return GiftCardResultCode.Declined;
                default:
                    return GiftCardResultCode.Error;
            }
        }

        /// <summary>
        /// Any value outside the six listed, including null, gives Unknown rather than failing.
        /// </summary>
        static private EFTVerificationMethod GetVerificationMethod(string method)
        {
            switch (method)
            {
                case "signature":
                    return EFTVerificationMethod.Signature;
                case "pin_online":
                    return EFTVerificationMethod.OnlinePin;
                case "pin_offline":
                    return EFTVerificationMethod.OfflinePin;
                case "pin_offline_and_signature":
                    return EFTVerificationMethod.OfflinePinAndSignature;
                case "pin_online_and_signature":
                    return EFTVerificationMethod.OnlinePinAndSignature;
                case "no_cvm":
                    return EFTVerificationMethod.NoVerification;
                default:
                    return EFTVerificationMethod.Unknown;
            }
        }

        /// <summary>
        /// Collapses every PIN or signature method into Verified. no_cvm and any unrecognised value
        /// give NoVerification.
        /// </summary>
        static private GiftCardVerificationMethod GetGiftCardVerificationMethod(string method)
        {
            switch (method)
            {
                case "signature":
                    return GiftCardVerificationMethod.Verified;
                case "pin_online":
                    return GiftCardVerificationMethod.Verified;
                case "pin_offline":
                    return GiftCardVerificationMethod.Verified;
                case "pin_offline_and_signature":
                    return GiftCardVerificationMethod.Verified;
                case "pin_online_and_signature":
                    return GiftCardVerificationMethod.Verified;
                case "no_cvm":
                    return GiftCardVerificationMethod.NoVerification;
                default:
                    return GiftCardVerificationMethod.NoVerification;
            }
        }

        /// <summary>
        /// Checks transactionType first, so account_option "3" together with transaction_type
        /// deposit yields GiftCard, not Credit.
        /// </summary>
        static private TenderType GetTenderType(string tenderType, string transactionType)
        {
            if (transactionType == "deposit")
                return TenderType.GiftCard;

            // 0 and any unlisted code, including null, fall back to Default.
            switch (tenderType)
            {
                case "0":
                    return TenderType.Default;
                case "2":
                    return TenderType.Debit;
                case "3":
                    return TenderType.Credit;
                case "8":
                    return TenderType.GiftCard;
                default:
                    return TenderType.Default;
            }
        }

        /// <summary>
        /// A reversal is reported as Void, and a deposit as Refund. Unmatched values give None.
        /// </summary>
        static private TransactionType GetTransactionType(string transactionType)
        {
            switch (transactionType)
            {
                case "purchase":
                    return TransactionType.Purchase;
                case "reversal":
                    return TransactionType.Void;
                case "refund":
                    return TransactionType.Refund;
                case "deposit":
                    return TransactionType.Refund;
                default:
                    return TransactionType.None;
            }
        }

        /// <summary>
        /// Covers only the gift-card operations. purchase or refund here give Unknown.
        /// </summary>
        static private GiftCardTransactionType GetGiftCardTransactionType(string transactionType)
        {
            switch (transactionType)
            {
                case "balance":
                    return GiftCardTransactionType.Balance;
                case "deposit":
                    return GiftCardTransactionType.Deposit;
                case "activate":
                    return GiftCardTransactionType.Activate;
                case "void_activate":
                    return GiftCardTransactionType.Deactivate;
                default:
                    return GiftCardTransactionType.Unknown;
            }
        }

        /// <summary>
        /// Returns whether the key exists. When it does not, the out value ends up null, not empty.
        /// </summary>
        static private bool GetDictionaryValue(Dictionary<string, string> data, string key, out string stringValue)
        {
            // Overwritten by TryGetValue, which assigns null when the key is absent.
            stringValue = string.Empty;
            return data.TryGetValue(key, out stringValue);
        }

        /// <summary>
        /// Returns null for a missing key, so callers that format or compare the result treat
        /// absent fields as null.
        /// </summary>
        static private string GetDictionaryValue(Dictionary<string, string> data, string key)
        {
            string value = string.Empty;
            data.TryGetValue(key, out value);
            return value;
        }
    }
}
