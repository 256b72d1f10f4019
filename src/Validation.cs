/*
 * Checks an EFT request's amounts before use and throws EFTArgumentException with InvalidArgument
 * and the parameter name at the first failure, logging it at Error level first. VerifyRequestData
 * requires a breakdown and a nonzero total, then runs total, cashback and tip through
 * VerifyAmount.
 */
using MelveDex.Core;
using MelveDex.Domain;
using MelveDex.Domain.EFT;
using Newtonsoft.Json;

namespace MelveDex.Plugin.Velnemex.Switch
{
    internal static class Validation
    {
        public static void VerifyRequestData(BaseRequest request)
        {
            PluginLogger.Log(LoggingLevel.Debug, "EFT.VerifyRequestData");
            if (request.AmountBreakdown == null)
            {
                PluginLogger.Log(LoggingLevel.Error, "AmountBreakdown needs to have a value");
                throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, ParamName.AmountBreakdown, "Needs to have a value");
            }
            // The total needs its own zero check because VerifyAmount lets zero pass, which keeps
            // a zero cashback or tip valid.
            if (request.AmountBreakdown.TotalAmount == 0)
            {
                PluginLogger.Log(LoggingLevel.Error, "Amount can't be equal to 0");
                throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, ParamName.TotalAmount, "Amount can't be equal to 0");
            }
            // Order matters: the null check above must run first or these property reads would
            // throw.
            VerifyAmount(request.AmountBreakdown.TotalAmount, ParamName.TotalAmount);
            VerifyAmount(request.AmountBreakdown.CashbackAmount, ParamName.CashbackAmount);
            VerifyAmount(request.AmountBreakdown.TipAmount, ParamName.TipAmount);
        }

        public static void VerifyAmount(decimal amount, ParamName paramName)
        {
            // Zero returns early, so 0 passes while -0.01 fails the next check.
            if (amount == 0) return;

            if (amount < 0)
            {
                PluginLogger.Log(LoggingLevel.Error, "Amount can't be less than zero");
                throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, paramName, "Amount can't be less than zero.");
            }
            if (amount >= 21474836m)
            {
                PluginLogger.Log(LoggingLevel.Error, "Amount can't be larger than 21474836");
                throw new EFTArgumentException(EFTException.EFTErrorCode.InvalidArgument, paramName, "Amount can't be larger than 21474836");
            }
        }
    }
}
