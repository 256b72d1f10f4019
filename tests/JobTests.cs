/*
 * Runs every payment job end to end over a real socket. Open builds a new settings service and EFT
 * for each test. It must set the terminal port before opening the connection, and it must do so
 * after EFT's constructor, because SetValue looks the setting up by key and throws for one that
 * was never added. Because each test starts its own terminal, the terminal's last transaction,
 * sequence number and gift card balance begin empty. Pending results such as signature or voice
 * authorization are then finished through a second call on the same EFT.
 */
using MelveDex.Core;
using MelveDex.Domain;
using MelveDex.Domain.EFT;
using MelveDex.Domain.ExternalAccessoryManagement;
using MelveDex.Plugin.Velnemex.Switch;

// Each job through EFT and its DAL against the terminal stand-in, started in-process on a free port.
public class JobTests
{
    private static async Task<EFT> Open(string mode = "")
    {
        SettingsService settingsService = new SettingsService();
        // The logger writes to TextWriter.Null, so log output is discarded.
        EFT eft = new EFT(settingsService, new Logger(TextWriter.Null));
        // Start(0) has the system pick a free port and returns the port it bound.
        settingsService.SetValue(SettingType.VelnemexTerminalPort, new Terminal(mode).Start(0));
        await eft.OpenConnectionAsync();
        return eft;
    }

    private static BaseRequest Request(decimal total, decimal cashback = 0, string transactionId = null)
    {
        return new BaseRequest { AmountBreakdown = new AmountBreakdown { TotalAmount = total, CashbackAmount = cashback }, TransactionId = transactionId };
    }

    /// <summary>
    /// The purchase with a zero total fails validation before anything is sent. The terminal still
    /// has no transaction, so it answers "not_ok" with no transaction_status, which reads as
    /// AuthorizationStatus.Error.
    /// </summary>
    [Fact]
    public async Task PurchaseWithCashbackAfterARefusedOneThatSentNothing()
    {
        EFT eft = await Open();
        List<string> progress = new List<string>();

        await Assert.ThrowsAsync<EFTArgumentException>(() => eft.PurchaseAsync(Request(0), progress.Add));
        Assert.Equal(AuthorizationStatus.Error, (await eft.GetLastTransactionAsync(null)).AuthorizationStatus);
        TransactionResponse response = await eft.PurchaseAsync(Request(12.50m, 2m, "42"), progress.Add);

        // 12.50 with 2 of cashback is sent as 1050 and 200 and echoed back, so the read total is
        // 10.50. The id "42" comes back padded to 12 digits.
        Assert.Equal((AuthorizationStatus.Approved, 10.50m, 2m, "000000000042"), (response.AuthorizationStatus, response.AmountBreakdown.TotalAmount, response.AmountBreakdown.CashbackAmount, response.Ids.TransactionId));
        // Progress gets only the terminal's connection_success event text, not its ping.
        // "CASHBACK" shows that a non-zero cashback makes the plugin send the "cashback"
        // transaction type.
        Assert.Equal(new[] { "PROCESSING CASHBACK" }, progress);
        // This 38-character text stays whole on one line, so the receipt line width from the
        // settings is at least 38.
        Assert.Contains("CASHBACK 10.50 SEK + cashback 2.00 SEK", response.CustomerReceipt.Lines);
    }

    [Fact]
    public async Task Refund()
    {
        // Request(5m) leaves the transaction id null, and the refund still goes through.
        TransactionResponse response = await (await Open()).RefundAsync(Request(5m), null);

        Assert.Equal((AuthorizationStatus.Approved, TransactionType.Refund, 5m), (response.AuthorizationStatus, response.TransactionType, response.AmountBreakdown.TotalAmount));
    }

    [Fact]
    public async Task VoidReversesTheLastTransaction()
    {
        EFT eft = await Open();
        await eft.PurchaseAsync(Request(7m, 0, "9"), null);

        // The VoidRequest carries no amount or id. The terminal reverses its last approved
        // transaction, so the 7 and the padded id "9" in the response come from that purchase.
        TransactionResponse response = await eft.VoidAsync(new VoidRequest(), null);

        Assert.Equal((AuthorizationStatus.Approved, TransactionType.Void, 7m, "000000000009"), (response.AuthorizationStatus, response.TransactionType, response.AmountBreakdown.TotalAmount, response.Ids.TransactionId));
    }

    [Fact]
    public async Task TokenSubscription()
    {
        TransactionResponse response = await (await Open()).SubscriptionAsync(Request(9.99m), null);

        Assert.Equal((AuthorizationStatus.Approved, TransactionType.Subscription, 9.99m), (response.AuthorizationStatus, response.TransactionType, response.AmountBreakdown.TotalAmount));
    }

    [Theory]
    [InlineData(true, AuthorizationStatus.Approved)]
    [InlineData(false, AuthorizationStatus.Cancelled)]
    public async Task SignatureVerification(bool accepted, AuthorizationStatus expected)
    {
        EFT eft = await Open("signature");

        // In signature mode the terminal stops at an intermediate response whose merchant receipt
        // holds the signature line. The purchase therefore returns pending with
        // ResultCode.SignatureVerification.
        TransactionResponse pending = await eft.PurchaseAsync(Request(20m), null);
        Assert.Equal(ResultCode.SignatureVerification, pending.ResultCode);
        Assert.Contains("Signature: ______________", pending.MerchantReceipt.Lines);

        // The terminal approves only when the next message is "proceed". Any other message sets
        // status 5, which reads as Cancelled.
        Assert.Equal(expected, (await eft.SignatureVerificationAsync(accepted, "")).AuthorizationStatus);
    }

    [Fact]
    public async Task VoiceAuthorization()
    {
        EFT eft = await Open("auth_code");

        // In auth_code mode the terminal asks for an authorization code and gives a phone number.
        // The purchase returns pending, and the number ends its EftMessage.
        TransactionResponse pending = await eft.PurchaseAsync(Request(30m), null);
        Assert.Equal(ResultCode.VoiceAuthorization, pending.ResultCode);
        Assert.EndsWith("Phone number: +46 8 555 010 10", pending.EftMessage);

        // The code "4711" is sent as data.authorization_code, and the terminal then approves with
        // it.
        Assert.Equal(AuthorizationStatus.Approved, (await eft.VoiceAuthorizationAsync("4711", "")).AuthorizationStatus);
    }

    [Fact]
    public async Task LastTransaction()
    {
        EFT eft = await Open();
        TransactionResponse purchase = await eft.PurchaseAsync(Request(3m), null);

        // The terminal hands back the answer it stored for the purchase, so the retrieval
        // reference and the amount match.
        TransactionResponse last = await eft.GetLastTransactionAsync(null);

        Assert.Equal((purchase.Ids.EFTTransactionId, 3m), (last.Ids.EFTTransactionId, last.AmountBreakdown.TotalAmount));
    }

    [Fact]
    public async Task TerminalProperties()
    {
        Dictionary<EAMProperties, string> properties = await (await Open()).GetPropertiesAsync(null);

        // The terminal reports the currency as ISO number "752", and the test expects it as the
        // code name "SEK".
        Assert.Equal(("SEK", "100200300", "T0001"), (properties[EAMProperties.CurrencyCode], properties[EAMProperties.MerchantId], properties[EAMProperties.TerminalId]));
    }

    [Fact]
    public async Task GiftCardKeepsItsBalance()
    {
        EFT eft = await Open();

        // The balance lives in the terminal between calls. 50 is activated, 25 deposited for 75, a
        // balance query with no amount reads 75, and void_activate resets it to 0.
        Assert.Equal(50m, (await eft.GiftCardAsync("activate", 50m, null)).AvailableAmount);
        Assert.Equal(75m, (await eft.GiftCardAsync("deposit", 25m, null)).AvailableAmount);
        GiftCardResponse balance = await eft.GiftCardAsync("balance", null, null);
        Assert.Equal((GiftCardTransactionType.Balance, ResultCode.Success, 75m), (balance.TransactionType, balance.ResultCode, balance.AvailableAmount));
        Assert.Equal(0m, (await eft.GiftCardAsync("void_activate", null, null)).AvailableAmount);
    }

    [Fact]
    public async Task TerminalUpdate()
    {
        // The terminal answers tms_update with "ok", which the update call reports as true.
        Assert.True(await (await Open()).UpdateAsync(null));
    }
}
