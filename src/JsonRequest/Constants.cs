/*
 * String and number constants for requests: a version number, message types sent while a
 * transaction runs, keys for transaction data, and values those keys take.
 */
namespace MelveDex.Plugin.Velnemex.Switch.JsonRequest
{
    public static class Constants
    {
        public const int Version = 1;
    }

    public static class InTransactionMessages
    {
        public const string Abort = "abort";
        public const string AddData = "add_data";
        public const string Amount = "amount";
        public const string AuthCode = "auth_code";
        public const string BypassPin = "bypass_pin";
        public const string Cancel = "cancel";
        public const string ContinueTransaction = "continue";
        public const string DisplayDialog = "display_dialog";
        public const string ForceOnline = "force_online";
        public const string MarkPaymentCard = "mark_payment_card";
        public const string Pong = "pong";
        public const string Proceed = "proceed";
    }

    public static class DataKeys
    {
        /// <summary>
        /// The amount keys here match the keys CreateAmountBreakdown in ResponseBuilder reads back,
        /// where each value is treated as an integer in minor units.
        /// </summary>
        public const string AmountAuthorized = "amount_authorized";
        public const string AmountOther = "amount_other";
        public const string TransactionType = "transaction_type";
        public const string AmountSurcharge = "amount_surcharge";
        public const string TipAmount = "tip_amount";
        /// <summary>
        /// The property is named TaxAmount but the key is vat_amount, the same key ResponseBuilder
        /// maps into AmountBreakdown.TaxAmount.
        /// </summary>
        public const string TaxAmount = "vat_amount";
        public const string AuthorizationCode = "authorization_code";
        public const string Recurring = "recurring";
        public const string PosRef = "posref";
        public const string P62 = "additional_data_p62";
    }

    public static class DataValues
    {
        public const string Purchase = "purchase";
        /// <summary>
        /// ResponseBuilder.GetTransactionType maps a returned reversal to TransactionType.Void, not
        /// to a type named reversal.
        /// </summary>
        public const string Reversal = "reversal";
        public const string Refund = "refund";
        public const string Cancel = "cancel";
        public const string Cashback = "cashback";
        /// <summary>
        /// When a response carries deposit, ResponseBuilder reports it as tender GiftCard, as
        /// TransactionType.Refund, and as GiftCardTransactionType.Deposit.
        /// </summary>
        public const string Deposit = "deposit";
        public const string Activate = "activate";
        public const string Verify = "verify";
        public const string Balance = "balance";
        /// <summary>
        /// The property is Deactivate but the value is void_activate, which
        /// GetGiftCardTransactionType maps back to GiftCardTransactionType.Deactivate.
        /// </summary>
        public const string Deactivate = "void_activate";
    }
}
