// Stands in for the MelveDex host's SDK: logging, setting and currency types, and the accessory properties.
using System;
using System.Diagnostics;

namespace MelveDex.Domain
{
    public enum LoggingLevel
    {
        Trace,
        Debug,
        Error
    }

    static public class PluginLogger
    {
        static public void Log(LoggingLevel level, string text)
        {
            Trace.WriteLine(text, level.ToString());
        }
    }

    public enum SettingType
    {
        ReceiptLineWidth,
        UserFieldOnReceipt,
        VelnemexClerkIdentificationLastname,
        VelnemexTerminalAddress,
        VelnemexTerminalPort
    }

    public enum DataType
    {
        Numeric,
        Text,
        Signature
    }

    // ISO 4217 numbers.
    public enum CurrencyCode
    {
        Unknown = 0,
        DKK = 208,
        NOK = 578,
        SEK = 752,
        GBP = 826,
        USD = 840,
        EUR = 978
    }

    public class CurrencyCodeService
    {
        static public CurrencyCodeService Instance { get; } = new CurrencyCodeService();

        public CurrencyCode GetCurrencyCode(string isoNumber)
        {
            int number;
            if (int.TryParse(isoNumber, out number) && Enum.IsDefined(typeof(CurrencyCode), number))
                return (CurrencyCode)number;
            return CurrencyCode.Unknown;
        }
    }
}

namespace MelveDex.Domain.ExternalAccessoryManagement
{
    public enum EAMProperties
    {
        CurrencyCode,
        MerchantId,
        Model,
        SerialNumber,
        SoftwareVersion,
        TerminalId
    }
}
