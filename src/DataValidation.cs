/*
 * Checks the amounts of an EFT request before it goes any further, throwing EFTArgumentException
 * with InvalidArgument for the first rule that is broken. VerifyRequestData requires a breakdown
 * and a non-zero total, then passes the total, cashback and tip to VerifyAmount, which lets zero
 * pass and rejects negatives and values at or above the cap. Each rejection is logged at Error
 * level before the throw.
 */
namespace MelveDex.Plugin.Velnemex.Switch
{
    using MelveDex.Domain;
    using MelveDex.Domain.EFT;

    internal static class DataValidation
    {
        /// <summary>
        /// This is an exclusive upper bound: an amount of exactly 21474836 is rejected, while
        /// 21474835.99 passes.
        /// </summary>
        private const int MaxTransactionAmount = 21474836;

        public static void VerifyRequestData(BaseRequest request)
        {
            PluginLogger.Log(LoggingLevel.Trace, "EFT.VerifyRequestData");
            if (request.AmountBreakdown == null)
            {
                PluginLogger.Log(LoggingLevel.Error, "AmountBreakdown needs to have a value");
                throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, ParamName.AmountBreakdown, "AmountBreakdwn needs to have a value");
            }
            // Zero is checked here because VerifyAmount treats zero as valid, so cashback and tip
            // may be left at zero but the total may not.
            if (request.AmountBreakdown.TotalAmount == decimal.Zero)
            {
                PluginLogger.Log(LoggingLevel.Error, "TotalAmount can't be equal to 0");
                throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, ParamName.TotalAmount, "TotalAmount can't be equal to 0");
            }
            VerifyAmount(request.AmountBreakdown.TotalAmount, ParamName.TotalAmount);
            VerifyAmount(request.AmountBreakdown.CashbackAmount, ParamName.CashbackAmount);
            VerifyAmount(request.AmountBreakdown.TipAmount, ParamName.TipAmount);
        }
       

        public static void VerifyAmount(decimal amount, ParamName paramName)
        {
            if (amount == decimal.Zero)
                return;
            if (amount < decimal.Zero)
            {
                PluginLogger.Log(LoggingLevel.Error, paramName + " can't be less than zero");
                throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, paramName, paramName + " can't be less than zero.");
            }
            if (amount >= MaxTransactionAmount)
            {
                PluginLogger.Log(LoggingLevel.Error, paramName + " can't be larger than " + MaxTransactionAmount);
                throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, paramName, paramName + " can't be larger than " + MaxTransactionAmount);
            }
        }
    }
}
