/*
 * Tests the request and response builders and the receipt layout, with no terminal involved. The
 * constructor builds the settings through Settings.CreateSettings and puts them into static fields
 * of RequestBuilder and ResponseBuilder. Every test relies on those fields being set before it
 * calls a builder. The response tests feed terminal answers as JSON text and check how statuses,
 * amounts in cents, ids, tender, verification and receipts are mapped. The request tests check
 * amount conversion, posref padding and argument validation. The last test traces ReceiptBuilder's
 * line breaking and its split of texts between the customer and merchant receipts.
 */
using MelveDex.Core;
using MelveDex.Domain.EFT;
using MelveDex.Plugin.Velnemex;
using MelveDex.Plugin.Velnemex.Switch;
using MelveDex.Plugin.Velnemex.Switch.JsonRequest;
using MelveDex.Plugin.Velnemex.Switch.JsonResponse;
using Newtonsoft.Json.Linq;
using BaseRequest = MelveDex.Domain.EFT.BaseRequest;

public class BuilderTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this runs before every test. The builders
    /// read their settings from static fields, so the fields must be assigned before any builder
    /// call, and every test shares what was last assigned.
    /// </summary>
    public BuilderTests()
    {
        ISettingsService settingsService = Settings.CreateSettings(new SettingsService());
        RequestBuilder.settingsService = settingsService;
        ResponseBuilder.settingsService = settingsService;
    }

    [Fact]
    public void ReadsAnApprovedAnswer()
    {
        // The JSON uses single quotes, which Newtonsoft's parser accepts. Amounts are in cents:
        // amount_authorized 1050 becomes a TotalAmount of 10.50 and amount_other 200 a
        // CashbackAmount of 2, so the cashback is not added into the total. The second argument,
        // "42", comes back as Ids.TransactionId, while retrieval_reference_number becomes
        // EFTTransactionId.
        TransactionResponse response = ResponseBuilder.ProcessPaymentResponse(
            "{'message_type':'ok','data':{'transaction_status':0,'transaction_type':'purchase','amount_authorized':1050,'amount_other':200,'retrieval_reference_number':'77','pan':'4761**10','issuer_card_name':'VISA','account_option':'3','id_method':'signature'},"
            + "'receipt':{'trx_status_customer':'APPROVED','trx_status_merchant':'SIGNED'}}", "42");

        // For an approved answer the message is the status number in parentheses, followed by the
        // merchant's status text.
        Assert.Equal((ResultCode.Success, AuthorizationStatus.Approved, "(0) SIGNED"), (response.ResultCode, response.AuthorizationStatus, response.EftMessage));
        Assert.Equal((10.50m, 2m), (response.AmountBreakdown.TotalAmount, response.AmountBreakdown.CashbackAmount));
        Assert.Equal(("77", "42", "4761**10"), (response.Ids.EFTTransactionId, response.Ids.TransactionId, response.CardDetails.CardNumber));
        // The test expects account_option "3" to map to TenderType.Credit and id_method
        // "signature" to the Signature verification method.
        Assert.Equal((TransactionType.Purchase, TenderType.Credit, EFTVerificationMethod.Signature), (response.TransactionType, response.TenderType, response.VerificationMethod));
        // The first line of each receipt comes from the UserFieldOnReceipt setting that
        // Settings.CreateSettings provides. Each receipt then gets only its own status text.
        Assert.Equal(new[] { "Northfield", "APPROVED" }, response.CustomerReceipt.Lines);
        Assert.Equal(new[] { "Northfield", "SIGNED" }, response.MerchantReceipt.Lines);
        // ReceiptService makes the merchant receipt mandatory because the verification method is
        // Signature.
        Assert.True(response.MerchantReceipt.MandatoryToPrint);
    }

    /// <summary>
    /// A declined or cancelled answer was still read, so ResultCode stays Success. Only a status
    /// with no mapping, such as 99, gives Error for both results.
    /// </summary>
    [Theory]
    [InlineData("6", AuthorizationStatus.Declined)]
    [InlineData("5", AuthorizationStatus.Cancelled)]
    [InlineData("99", AuthorizationStatus.Error)]
    public void ReadsTheTransactionStatus(string status, AuthorizationStatus expected)
    {
        // Here the status is sent as a JSON string, whereas ReadsAnApprovedAnswer sends it as a
        // number, and both forms are read.
        TransactionResponse response = ResponseBuilder.ProcessPaymentResponse("{'message_type':'not_ok','data':{'transaction_status':'" + status + "'},'receipt':{}}", "");

        Assert.Equal(expected, response.AuthorizationStatus);
        Assert.Equal(expected == AuthorizationStatus.Error ? ResultCode.Error : ResultCode.Success, response.ResultCode);
    }

    [Fact]
    public void GivesAnEventsTextAsTheError()
    {
        // An "event" message has no receipt. Its event_text becomes the EftMessage.
        TransactionResponse response = ResponseBuilder.ProcessRefundResponse("{'message_type':'event','data':{'event_text':'CARD_PULLED_OUT'}}", "");

        Assert.Equal((ResultCode.Error, AuthorizationStatus.Error, "CARD_PULLED_OUT"), (response.ResultCode, response.AuthorizationStatus, response.EftMessage));
    }

    [Fact]
    public void RefusesAnUnparsableAnswer()
    {
        // "ok}" is not JSON. Assert.Throws checks the exact type, so the parse failure must
        // surface as an EFTException itself, not as a subclass or as the JSON library's exception.
        EFTException e = Assert.Throws<EFTException>(() => ResponseBuilder.ProcessPaymentResponse("ok}", ""));

        Assert.Equal(EFTException.EFTErrorCode.InvalidResponse, e.ErrorCode);
    }

    [Fact]
    public void SendsAmountsInCentsWithTheCashbackApart()
    {
        BaseRequest request = new BaseRequest { AmountBreakdown = new AmountBreakdown { TotalAmount = 12.50m, CashbackAmount = 2m, TipAmount = 1.25m }, TransactionId = "42" };

        // Trace: the total of 12.50 less the cashback of 2 gives amount_authorized 1050. The
        // cashback is sent apart as 200, and the tip as 125 without being taken off the total.
        JObject data = (JObject)JObject.Parse(RequestBuilder.CreateTransactionRequest(request, DataValues.Cashback, "M1"))["data"];

        Assert.Equal((1050, 200, 125), ((int)data["amount_authorized"], (int)data["amount_other"], (int)data["tip_amount"]));
        // posref is the transaction id "42" left-padded with zeros to 12 digits. merchant_id is
        // the third argument passed to CreateTransactionRequest.
        Assert.Equal(("000000000042", "M1", "MelveDex"), ((string)data["posref"], (string)data["merchant_id"], (string)data["additional_data_p62"]));
    }

    [Theory]
    [InlineData("1234567890123")]
    [InlineData("12a")]
    public void RefusesATransactionIdThatIsNotANumberOfAtMost12Digits(string transactionId)
    {
        BaseRequest request = new BaseRequest { AmountBreakdown = new AmountBreakdown { TotalAmount = 1m }, TransactionId = transactionId };

        EFTArgumentException e = Assert.Throws<EFTArgumentException>(() => RequestBuilder.CreateTransactionRequest(request, DataValues.Purchase, ""));

        Assert.Equal(ParamName.TransactionId, e.ParamName);
    }

    /// <summary>
    /// The last case sits at an edge. On its own, 21474836 in cents is 2147483600, which still fits
    /// in an int. With the total of 10 added, 2147484600 would exceed int.MaxValue, 2147483647. The
    /// test only fixes that the cashback is the parameter named.
    /// </summary>
    [Theory]
    [InlineData(0, 0, ParamName.TotalAmount)]
    [InlineData(-1, 0, ParamName.TotalAmount)]
    [InlineData(10, 21474836, ParamName.CashbackAmount)]
    public void RefusesAZeroNegativeOrTooLargeAmount(int total, int cashback, ParamName expected)
    {
        BaseRequest request = new BaseRequest { AmountBreakdown = new AmountBreakdown { TotalAmount = total, CashbackAmount = cashback } };

        // VerifyRequestData is called directly, so no transaction id is needed for these cases.
        Assert.Equal(expected, Assert.Throws<EFTArgumentException>(() => DataValidation.VerifyRequestData(request)).ParamName);
    }

    [Fact]
    public void LaysOutEachReceiptsTextsToTheLineWidth()
    {
        ReceiptBuilder receiptBuilder = new ReceiptBuilder { LineWidth = 10, UserFieldOnReceipt = "Northfield" };
        Dictionary<string, string> texts = new Dictionary<string, string> { ["header"] = "one two three\nfour", ["status_customer"] = "abcdefghijklm", ["status_merchant"] = "merchant" };

        // With a width of 10, "one two three" is cut at the last space at or before index 10,
        // which is index 7, giving "one two" and "three". "abcdefghijklm" has no space, so it is
        // cut hard at 10 characters. "status_merchant" ends in "_merchant", so it is left off the
        // customer receipt, while "header" goes on both receipts.
        Assert.Equal(new[] { "Northfield", "one two", "three", "four", "abcdefghij", "klm" }, receiptBuilder.CreateReceipt(ReceiptType.Customer, texts, false).Lines);
        Assert.Equal(new[] { "Northfield", "one two", "three", "four", "merchant" }, receiptBuilder.CreateReceipt(ReceiptType.Merchant, texts, false).Lines);
    }
}
