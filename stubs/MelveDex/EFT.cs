// Stands in for the MelveDex host's SDK: the payment requests and responses, their errors and receipts.
using System;
using System.Collections.Generic;

namespace MelveDex.Domain.EFT
{
    public delegate void EFTProgressUpdate(string message);

    public class AmountBreakdown
    {
        public decimal TotalAmount { get; set; }
        public decimal CashbackAmount { get; set; }
        public decimal TipAmount { get; set; }
        public decimal SurchargeAmount { get; set; }
        public decimal TaxAmount { get; set; }
    }

    public class BaseRequest
    {
        public AmountBreakdown AmountBreakdown { get; set; }
        public string TransactionId { get; set; }
    }

    public class VoidRequest : BaseRequest
    {
    }

    public enum ParamName
    {
        AmountBreakdown,
        TotalAmount,
        CashbackAmount,
        TipAmount,
        TransactionId
    }

    public class EFTException : Exception
    {
        public enum EFTErrorCode
        {
            InvalidArgument,
            InvalidResponse
        }

        public EFTException(EFTErrorCode errorCode, string message, Exception innerException = null) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public EFTErrorCode ErrorCode { get; }
    }

    public class EFTArgumentException : EFTException
    {
        public EFTArgumentException(EFTErrorCode errorCode, ParamName paramName, string message) : base(errorCode, message)
        {
            ParamName = paramName;
        }

        public ParamName ParamName { get; }
    }

    // Error comes first: a response that nothing has marked otherwise has not succeeded.
    public enum ResultCode { Error, Success, SignatureVerification, VoiceAuthorization }

    public enum AuthorizationStatus { Error, Approved, Declined, Cancelled, Referral, VerificationNeeded }

    public enum VerificationType { Signature, VoiceAuthorization }

    public enum EFTVerificationMethod { Unknown, NoVerification, Signature, OnlinePin, OfflinePin, OnlinePinAndSignature, OfflinePinAndSignature }

    public enum TenderType { Default, Debit, Credit, GiftCard }

    public enum TransactionType { None, Purchase, Refund, Void, Subscription }

    public enum GiftCardResultCode { Error, Approved, Declined }

    public enum GiftCardTransactionType { Unknown, Activate, Deposit, Balance, Deactivate }

    public enum GiftCardVerificationMethod { NoVerification, Verified }

    public class Verification
    {
        public DataType DataType { get; set; }
        public string DisplayText { get; set; }
        public VerificationType VerificationType { get; set; }
    }

    public class TransactionIds
    {
        public string EFTTransactionId { get; set; }
        public string TransactionId { get; set; }
    }

    public class CardDetails
    {
        public string CardNumber { get; set; }
        public string CardIssuer { get; set; }
    }

    public class TransactionResponse
    {
        public ResultCode ResultCode { get; set; }
        public AuthorizationStatus AuthorizationStatus { get; set; }
        public string EftMessage { get; set; }
        public TransactionType TransactionType { get; set; }
        public TenderType TenderType { get; set; }
        public EFTVerificationMethod VerificationMethod { get; set; }
        public List<Verification> VerificationInfo { get; set; }
        public AmountBreakdown AmountBreakdown { get; set; }
        public TransactionIds Ids { get; } = new TransactionIds();
        public CardDetails CardDetails { get; } = new CardDetails();
        public Receipt CustomerReceipt { get; set; }
        public Receipt MerchantReceipt { get; set; }
    }

    public class GiftCardResponse
    {
        public ResultCode ResultCode { get; set; }
        public GiftCardResultCode ProcessResult { get; set; }
        public string GiftCardMessage { get; set; }
        public GiftCardTransactionType TransactionType { get; set; }
        public TenderType TenderType { get; set; }
        public GiftCardVerificationMethod VerificationMethod { get; set; }
        public string ProcessId { get; set; }
        public string PWCTransactionId { get; set; }
        public string GiftCardTransactionId { get; set; }
        public string MaskedCardNumber { get; set; }
        public decimal AvailableAmount { get; set; }
        public Receipt CustomerReceipt { get; set; }
    }

    public enum ReceiptType { Customer, Merchant }

    public class Receipt
    {
        public ReceiptType ReceiptType { get; set; }
        public List<string> Lines { get; set; }
        public bool MandatoryToPrint { get; set; }
    }

    static public class ReceiptService
    {
        // The customer keeps a receipt of an approved transaction.
        static public bool CheckIfMandatoryToPrintCustomerReceipt(TransactionResponse response)
        {
            return response.AuthorizationStatus == AuthorizationStatus.Approved;
        }

        // The merchant keeps the receipt that the cardholder signs.
        static public bool CheckIfMandatoryToPrintMerchantReceipt(TransactionResponse response)
        {
            return response.AuthorizationStatus == AuthorizationStatus.VerificationNeeded
                || response.VerificationMethod == EFTVerificationMethod.Signature
                || response.VerificationMethod == EFTVerificationMethod.OnlinePinAndSignature
                || response.VerificationMethod == EFTVerificationMethod.OfflinePinAndSignature;
        }
    }
}
