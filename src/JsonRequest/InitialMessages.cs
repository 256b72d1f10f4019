namespace MelveDex.Plugin.Velnemex.Switch.JsonRequest
{
    /// <summary>
    /// These values are the request tokens, and the constant names are only labels for them. A
    /// constant can be renamed freely, but changing a value changes the token itself. Because they
    /// are const, the values are copied into calling code at compile time. A changed value
    /// therefore reaches other assemblies only after they are rebuilt.
    /// </summary>
    public static class InitialMessages
    {
        // Get Card data message
        public const string  GetCardData = "get_card_data";

        // Get last transaction related to that pos.
        public const string GetLastTransaction = "get_last_transaction";

        // Get properties used for ATP
        public const string GetProperties = "get_properties";

        // Request to load initial key
        public const string LoadInitialKey = "load_initial_key";

        // Send file to EMV kernel
        public const string SendFile = "send_file";

        // Check connection to server
        public const string PingServer = "ping_server";

        // Print last transaction receipt, the one that succeeded
        public const string PrintLastReceipt = "print_last_receipt";

        // Read card in. May be asked only once (until Threshold value is surpassed in TA configuration)
        // without sending a receipt. If ASK pin or offline transaction (immediate send) receipt message is sent.
        public const string ReadCardQuietly = "read_card_quietly";

        // Set properties used for ATP
        public const string SetProperties = "set_properties";

        // Starts TMS and ask for PIN if it is set
        public const string StartTmsWithPpa = "start_tms_with_ppa";

        // Start of the transaction
        public const string InitTransaction = "init_transaction";

        // Stop reading card quietly, may also pull out the card during this call
        public const string StopReadCardQuitely = "stop_read_card_quitely";

        // Request to update terminal software. Worth to use only if there is a new update. 
        // Otherwise terminal will do a dummy update
        public const string SystemUpdate = "system_update";

        // Checks for configuration files update.  
        public const string TmsUpdate = "tms_update";

        // Send offline which were added by logic
        public const string SendOfflines = "send_offlines";

        // Confirm fallback
        public const string AuthCode = "auth_code";
    }
}
