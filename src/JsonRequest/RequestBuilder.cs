using MelveDex.Core;
using MelveDex.Domain;
using MelveDex.Domain.EFT;
using MelveDex.Domain.ExternalAccessoryManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace MelveDex.Plugin.Velnemex.Switch.JsonRequest
{
    /// <summary>
    /// Builds the JSON request strings sent to the terminal. settingsService must be assigned
    /// before any builder that reads MelveDexUniqueID, or that property throws
    /// NullReferenceException.
    /// </summary>
    static class RequestBuilder
    {
        public static ISettingsService settingsService;

        /// <summary>
        /// Sent under additional_data_p62. It is read from settings on every call, so a changed
        /// setting applies to the next request.
        /// </summary>
        public static string MelveDexUniqueID { get { return settingsService.GetValueString(SettingType.VelnemexClerkIdentificationLastname); } }

        static public string CreateGetLastTransactionRequest()
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.CreateGetLastTransactionRequest");
            BaseRequest req = new BaseRequest
            {
                version = Constants.Version,
                message_type = "get_last_transaction"
            };
            return JsonConvert.SerializeObject(req);
        }

        /// <summary>
        /// Adds an optional posref and merchant_id, then the amounts in minor units. Surcharge, tip
        /// and tax are only included when nonzero. An invalid TransactionId throws before any JSON
        /// is produced.
        /// </summary>
        static public string CreateTransactionRequest(MelveDex.Domain.EFT.BaseRequest baseRequest, string transactionType, string merchantId)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.CreateTransactionRequest");
            
            TransactionRequest request = new TransactionRequest
            { 
                version = Constants.Version,
                message_type = "init_transaction",
                data = new Dictionary<string, object>
                {
                    { DataKeys.P62, MelveDexUniqueID },
                    { DataKeys.TransactionType, transactionType },
                }
            };

            // May throw EFTArgumentException. The value sent is zero-padded to 12 characters.
            if (!string.IsNullOrEmpty(baseRequest.TransactionId))
                request.data.Add(DataKeys.PosRef, ValidateTransactionId(baseRequest.TransactionId));

            // A failure here is only logged, and the request is still returned without
            // merchant_id.
            try
            {
                if (!string.IsNullOrEmpty(merchantId))
                {
                    request.data.Add("merchant_id", merchantId);
                }
            }
            catch (Exception e)
            {
                PluginLogger.Log(LoggingLevel.Error, string.Format("Error when fetching MerchantId: Exception={0}, Message={1}", e.GetType().ToString(), e));
            }
                        
            // baseRequest.AmountBreakdown must not be null.
            AmountBreakdown amounts = baseRequest.AmountBreakdown;
      
            // With cashback, amount_authorized excludes it. For example, total 120.00 with
            // cashback 20.00 sends amount_authorized 10000 and amount_other 2000.
            if(amounts.CashbackAmount != 0)
            {
                request.data.Add(DataKeys.AmountAuthorized, SendAmountConverter(amounts.TotalAmount-amounts.CashbackAmount));
                request.data.Add(DataKeys.AmountOther, SendAmountConverter(amounts.CashbackAmount));
            }
            else
            {
                request.data.Add(DataKeys.AmountAuthorized, SendAmountConverter(amounts.TotalAmount));
            }

            if (amounts.SurchargeAmount != 0)
                request.data.Add(DataKeys.AmountSurcharge, SendAmountConverter(amounts.SurchargeAmount));
            if (amounts.TipAmount != 0)
                request.data.Add(DataKeys.TipAmount, SendAmountConverter(amounts.TipAmount));
            if (amounts.TaxAmount != 0)
                request.data.Add(DataKeys.TaxAmount, SendAmountConverter(amounts.TaxAmount));

            return JsonConvert.SerializeObject(request);
        }

        static public string CreateVoidRequest(VoidRequest voidData)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.CreateVoidRequest");
            TransactionRequest request = new TransactionRequest
            {
                version = Constants.Version,
                message_type = "init_transaction",
                data = new Dictionary<string, object>
                {
                    { DataKeys.P62, MelveDexUniqueID },
                    { DataKeys.TransactionType, DataValues.Reversal },
                }
            };
            return JsonConvert.SerializeObject(request);
        }

        /// <summary>
        /// Marks the purchase as recurring. Only TotalAmount is sent; cashback, tip, surcharge and
        /// tax are not.
        /// </summary>
        static public string CreateTokenSubscriptionRequest(AmountBreakdown amount)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.CreateTokenSubscriptionRequest");
            TransactionRequest request = new TransactionRequest
            {
                version = Constants.Version,
                message_type = "init_transaction",
                data = new Dictionary<string, object>
                {
                    { DataKeys.P62, MelveDexUniqueID },
                    { DataKeys.AmountAuthorized, SendAmountConverter(amount.TotalAmount) },
                    { DataKeys.TransactionType, DataValues.Purchase },
                    { DataKeys.Recurring, true },
                }
            };
            return JsonConvert.SerializeObject(request);
        }
        /// <summary>
        /// data is never set, so Newtonsoft's default null handling writes "data":null.
        /// </summary>
        static public string CreateUpdateRequest()
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.CreateUpdateRequest");
            TransactionRequest request = new TransactionRequest
            {
                version = Constants.Version,
                message_type = "tms_update"
            };
            return JsonConvert.SerializeObject(request);
        }

        static public string CreateVoiceAuthorizationRequest(string authorizationCode)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.CreateVoiceAuthorizationRequest");
            TransactionRequest request = new TransactionRequest
            {
                version = Constants.Version,
                message_type = "auth_code",
                data = new Dictionary<string, object>
                {
                    { DataKeys.AuthorizationCode, authorizationCode },
                }
            };
            return JsonConvert.SerializeObject(request);
        }

        /// <summary>
        /// accepted sends proceed, otherwise abort. These are the same strings as
        /// InTransactionMessages.Proceed and Abort.
        /// </summary>
        static public string CreateSignatureVerificationRequest(bool accepted)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.CreateSignatureVerificationRequest");
            TransactionRequest request = new TransactionRequest
            {
                version = Constants.Version,
                message_type = accepted? "proceed":"abort",
            };
            return JsonConvert.SerializeObject(request);
        }

        static public string CreateGetProperties()
        {
            BaseRequest req = new BaseRequest
            {
                message_type = "get_properties",
                version = Constants.Version
            };

            return JsonConvert.SerializeObject(req);
        }

        static public string CreateGiftCardRequest(decimal amount, string transactionType)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.CreateActivateGiftCardRequest");

            TransactionRequest request = new TransactionRequest
            {
                version = Constants.Version,
                message_type = "init_transaction",
                data = new Dictionary<string, object>
                {
                    { DataKeys.P62, MelveDexUniqueID },
                    { DataKeys.TransactionType, transactionType },
                    { DataKeys.AmountAuthorized, SendAmountConverter(amount) },
                }
            };
            return JsonConvert.SerializeObject(request);
        }

        /// <summary>
        /// Unlike the other overload, this one carries only the transaction type, with no P62 and
        /// no amount.
        /// </summary>
        static public string CreateGiftCardRequest(string transactionType)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.CreateActivateGiftCardRequest");

            TransactionRequest request = new TransactionRequest
            {
                version = Constants.Version,
                message_type = "init_transaction",
                data = new Dictionary<string, object>
                {
                    { DataKeys.TransactionType, transactionType },
                }
            };
            return JsonConvert.SerializeObject(request);
        }
        
        /// <summary>
        /// The length check runs on the raw string, so leading zeros count towards the 12
        /// characters. For example, "007" parses to 7 and is returned as "000000000007".
        /// </summary>
        static private string ValidateTransactionId(string transactionId)
        {
            //12 numeric expected!
            if (transactionId.Length > 12)
                throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, ParamName.TransactionId, "Unique id cannot be longer than 12 digits");
            long i;
            if (long.TryParse(transactionId, out i))
                return i.ToString().PadLeft(12, '0');

            throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, ParamName.TransactionId, "Unique reference is not a valid number");
        }

        /// <summary>
        /// Converts an amount from decimal to int. VelneMex expects amount in one single number: 500.00 SEK becomes 50000.
        /// </summary>
        static private int SendAmountConverter(decimal amount)
        {
            // The cast truncates toward zero, so 12.345 becomes 1234. Amounts above 21474836.47
            // throw OverflowException.
            return (int)(amount * 100);
        }
    }
}
