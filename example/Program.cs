// Does the MelveDex host's part, and no more: creates the settings service, a logger and the plug-in's EFT, points
// the terminal setting at this machine's port, runs the one job named on the command line and prints its result.
// dotnet run --project example -- <port> <purchase|refund|void|subscription|last|properties|giftcard|update> [arguments]
using System.Globalization;
using MelveDex.Core;
using MelveDex.Domain;
using MelveDex.Domain.EFT;
using MelveDex.Plugin.Velnemex.Switch;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

SettingsService settingsService = new SettingsService();
EFT eft = new EFT(settingsService, new Logger(Console.Error));
// The port goes into the settings before OpenConnectionAsync, because the connection reads
// VelnemexTerminalPort from the settings only when it is opened.
settingsService.SetValue(SettingType.VelnemexTerminalPort, args[0]);
string job = args[1];
// A purchase takes a cashback at args[3], so its transaction id moves to args[4]. For example,
// "purchase 10.00 2.50 T1" gives total 10.00, cashback 2.50 and id T1, while "refund 10.00 T1"
// gives total 10.00 and id T1.
string transactionId = job == "purchase" ? Argument(4) : Argument(3);
EFTProgressUpdate progressUpdate = text => Console.WriteLine("Terminal: " + text);

// Opened before the try, so if opening fails there is nothing for the finally to close.
await eft.OpenConnectionAsync();
try
{
    // Held as object because the jobs return different types: transaction and gift card responses,
    // a property dictionary, or a bool. An unknown job throws ArgumentException, which the
    // EFTException handler does not catch, but the finally still closes the connection.
    object result = job switch
    {
        "purchase" => await eft.PurchaseAsync(Request(Amount(3) ?? 0), progressUpdate),
        "refund" => await eft.RefundAsync(Request(0), progressUpdate),
        "void" => await eft.VoidAsync(new VoidRequest(), progressUpdate),
        "subscription" => await eft.SubscriptionAsync(Request(0), progressUpdate),
        "last" => await eft.GetLastTransactionAsync(progressUpdate),
        "properties" => await eft.GetPropertiesAsync(progressUpdate),
        "giftcard" => await eft.GiftCardAsync(args[2], Amount(3), progressUpdate),
        "update" => await eft.UpdateAsync(progressUpdate),
        _ => throw new ArgumentException("Unknown job " + job)
    };
    // Loops because each answer goes through payment response processing again, which can ask for
    // another signature or authorization code.
    while (result is TransactionResponse { ResultCode: ResultCode.SignatureVerification or ResultCode.VoiceAuthorization } pending)
    {
        Print(pending);
        if (pending.ResultCode == ResultCode.SignatureVerification)
        {
            Console.Write("Signature accepted? (y/n) ");
            // Only an exact "y" accepts. Any other input, or null at the end of input, declines.
            result = await eft.SignatureVerificationAsync(Console.ReadLine() == "y", transactionId);
        }
        else
        {
            Console.Write(pending.EftMessage + ". Authorization code: ");
            result = await eft.VoiceAuthorizationAsync(Console.ReadLine(), transactionId);
        }
    }
    Print(result);
}
catch (EFTException e)
{
    Console.WriteLine(e.Message);
    Environment.ExitCode = 1;
}
finally
{
    eft.CloseConnection();
}

string Argument(int index)
{
    // A missing argument gives null instead of an index error.
    return args.Length > index ? args[index] : null;
}

decimal? Amount(int index)
{
    // Invariant culture, so "2.50" parses with a dot on any machine locale. Text that is not a
    // number throws FormatException.
    return Argument(index) == null ? null : decimal.Parse(args[index], CultureInfo.InvariantCulture);
}

BaseRequest Request(decimal cashback)
{
    // Amount(2).Value throws InvalidOperationException when no total was given.
    return new BaseRequest { AmountBreakdown = new AmountBreakdown { TotalAmount = Amount(2).Value, CashbackAmount = cashback }, TransactionId = transactionId };
}

void Print(object result)
{
    // StringEnumConverter writes enum values by name rather than by number.
    Console.WriteLine(JsonConvert.SerializeObject(result, Formatting.Indented, new StringEnumConverter()));
}
