// Stands in for the Velnemex payment terminal: listens on 127.0.0.1, serves one connection after another and
// answers each JSON line from what it is sent. Started with "signature" it asks the cardholder's signature before
// it ends a payment, with "auth_code" a voice authorization.
// dotnet run --project stubs/Terminal -- <port> [signature|auth_code]
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Terminal
{
    private static readonly string[] EchoedKeys = { "transaction_type", "amount_authorized", "amount_other", "amount_surcharge", "tip_amount", "vat_amount", "posref" };
    private static readonly string[] GiftCardTypes = { "activate", "deposit", "balance", "void_activate" };
    private readonly JObject properties = new JObject { ["currency_code"] = "752", ["merchant_id"] = "100200300", ["model"] = "Velnemex V400", ["serial"] = "VX0001234", ["software_version_name"] = "4.2.1", ["terminal_id"] = "T0001" };
    private readonly string mode;
    private int sequence;
    private JObject lastTransaction;
    private JObject lastApproved;
    private long giftCardBalance;

    public Terminal(string mode)
    {
        this.mode = mode;
    }

    static void Main(string[] args)
    {
        int port = new Terminal(args.Length > 1 ? args[1] : "").Start(int.Parse(args[0]));
        Console.WriteLine("Velnemex terminal stand-in listening on 127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }

    // Listens on the port (0 for a free one) and returns it.
    public int Start(int port)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                using TcpClient client = await listener.AcceptTcpClientAsync();
                try
                {
                    await Serve(new StreamReader(client.GetStream()), new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" });
                }
                catch (IOException)
                {
                }
            }
        });
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    private async Task Serve(StreamReader reader, StreamWriter writer)
    {
        string line;
        while ((line = await reader.ReadLineAsync()) != null)
        {
            JObject request = JObject.Parse(line);
            JObject answer = (string)request["message_type"] switch
            {
                "get_properties" => Message("properties", properties),
                "init_transaction" => await Transaction((JObject)request["data"], reader, writer),
                "get_last_transaction" => lastTransaction ?? Message("not_ok", new JObject(), new JObject { ["trx_status_merchant"] = "NO TRANSACTION" }),
                "tms_update" => Message("ok", new JObject()),
                _ => Message("event", new JObject { ["event_text"] = "UNKNOWN MESSAGE " + request["message_type"] })
            };
            await writer.WriteLineAsync(answer.ToString(Formatting.None));
        }
    }

    private async Task<JObject> Transaction(JObject request, StreamReader reader, StreamWriter writer)
    {
        string type = (string)request["transaction_type"];
        bool giftCard = GiftCardTypes.Contains(type);
        await writer.WriteLineAsync(Message("ping", new JObject()).ToString(Formatting.None));
        await reader.ReadLineAsync();
        await writer.WriteLineAsync(Message("connection_success", new JObject { ["event_text"] = "PROCESSING " + type.ToUpper() }).ToString(Formatting.None));

        JObject data = new JObject();
        foreach (string key in EchoedKeys)
        {
            if (request[key] != null)
                data[key] = request[key];
        }
        if (type == "reversal")
        {
            if (lastApproved == null)
                return Message("event", new JObject { ["event_text"] = "NO TRANSACTION TO REVERSE" });
            data = (JObject)lastApproved.DeepClone();
            data["transaction_type"] = "reversal";
            lastApproved = null;
        }
        string status = "0";
        if (giftCard)
        {
            giftCardBalance = type switch
            {
                "activate" => (long)request["amount_authorized"],
                "deposit" => giftCardBalance + (long)request["amount_authorized"],
                "void_activate" => 0,
                _ => giftCardBalance
            };
            data["amount_authorized"] = giftCardBalance;
        }
        else if (type != "reversal" && mode == "signature")
        {
            await writer.WriteLineAsync(Message("intermediate_response", data, Receipt(data, "SIGNATURE REQUIRED", "\n\nSignature: ______________")).ToString(Formatting.None));
            if ((string)JObject.Parse(await reader.ReadLineAsync())["message_type"] != "proceed")
                status = "5";
        }
        else if (type != "reversal" && mode == "auth_code")
        {
            await writer.WriteLineAsync(Message("get_auth_code", new JObject { ["phone_number"] = "+46 8 555 010 10" }).ToString(Formatting.None));
            data["authorization_code"] = JObject.Parse(await reader.ReadLineAsync())["data"]["authorization_code"];
        }

        sequence++;
        data["transaction_status"] = status;
        data["retrieval_reference_number"] = (100000000000 + sequence).ToString();
        data["stan"] = sequence.ToString("D6");
        data["pan"] = giftCard ? "6035******7701" : "4761******0010";
        data["issuer_card_name"] = giftCard ? "GIFT CARD" : "VISA";
        data["account_option"] = giftCard ? "8" : "3";
        data["id_method"] = giftCard ? "no_cvm" : mode == "signature" ? "signature" : "pin_online";
        if (data["authorization_code"] == null)
            data["authorization_code"] = "A" + sequence.ToString("D5");
        lastTransaction = Message(status == "0" ? "ok" : "not_ok", data, status == "0" ? Receipt(data, "APPROVED", mode == "signature" ? "\nSignature verified" : "") : Receipt(data, "CANCELLED", ""));
        if (status == "0" && type != "reversal" && !giftCard)
            lastApproved = data;
        return lastTransaction;
    }

    // The receipt's texts: the transaction for both receipts, its status for each.
    private JObject Receipt(JObject data, string status, string merchantNote)
    {
        return new JObject
        {
            ["header"] = "VELNEMEX  Merchant " + properties["merchant_id"] + "  Terminal " + properties["terminal_id"],
            ["transaction"] = ((string)data["transaction_type"]).ToUpper() + " " + Sek(data["amount_authorized"]) + (data["amount_other"] != null ? " + cashback " + Sek(data["amount_other"]) : ""),
            ["trx_status_customer"] = status + "\nCustomer copy",
            ["trx_status_merchant"] = status + merchantNote + "\nMerchant copy"
        };
    }

    private static string Sek(JToken cents)
    {
        return (((long?)cents ?? 0) / 100m).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " SEK";
    }

    private static JObject Message(string type, JObject data, JObject receipt = null)
    {
        return new JObject { ["version"] = 1, ["message_type"] = type, ["data"] = data, ["receipt"] = receipt ?? new JObject() };
    }
}
