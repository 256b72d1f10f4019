/*
 * Request payload shapes: every request carries a version and a message type, and transaction
 * requests add a key-to-value data map.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveDex.Plugin.Velnemex.Switch.JsonRequest
{
    public class BaseRequest
    {
        public int version { get; set; }
        public string message_type { get; set; }
    }

    public class TransactionRequest : BaseRequest
    {
        public Dictionary<string, object> data { get; set; }
    }
}
