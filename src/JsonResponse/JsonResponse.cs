using System.Collections.Generic;

namespace MelveDex.Plugin.Velnemex.Switch.JsonResponse
{
    // These messages are returned as a response to their corresponding request. 
    // So it is more like a hint for a developer to write his code properly (write down that expecting)

    // These vocabulary defines all posible returned response tokens (responseId) and an indication of responseCode
    // which is also an informative text. If there is no corresponding language description, reponseCode is printed out 
    // on display.

    // Posible messages are (German terminology, responseCode)
    // (IinitalMessageEnd, Informational text)
    // Success: "ok", success
    // Failed: "not_ok", failed
    //
    // (InTransaction inf.text)
    // Receipt saved: "RECEIPT_SAVED", frecSaved
    // Send file failed: "file_send_failure", fsendFileErr
    // Last transaction: "last_transaction", ltactionResp
    // Waiting for fallback dial input: "waiting_for_fallback_dialog_input", onWaitingForFallback
    // Processing card (after entered pin): "waiting_for_card_proc", onWaitingForCardProc
    // Temporaly receipt printing: "veryTmpRec", ?
    // Offline removed: "r_offline", offRemoved
    // Offline receipt saved: "offline_rec_saved", offTrxSaved
    // Waiting for pin: "waiting_for_pin", onWaitingForPin
    // Transaction successful: "trx_success", ?
    // Waiting for amount confirmation: "waiting_for_amount_confirmation", oWaitingForAmountConf
    // Waiting for referenced amount confirmation: "waiting_for_referenced_amount" ("onWaitingForReferencedAmount")
    // Waiting for refund amount confirmation: "waiting_for_refund_amount", ("onWaitingForRefundAmount")
    // Waiting for tracenumber (used for refund , storno): "waiting_for_tracenumber", ("onWaitingForTracenumber")
    // Waiting for admin password: "resWaitingForAdminPasw", rWaitingForPwd
    // Current cashier: "current_cashier", resCurentCashier
    // Change card: "change_to_card_reader", rChangeToCardRead
    // Change chip: "change_to_chip_reader", rChangeToChipRead
    // Waiting for card removal (if transaction fails): "rWaitingForCardRemovalTransFailed", rWaitingCardRem
    // All properties: "properties", rPropeties
    // Eod : "nMFinancialTrxResp"
    // Force auth :"frcAuthResp"
    // Particila storno : pstrnRec, failed terminal : trmFailed
    // Filecontents : file_contents

    // End message
    static public class EndMessages
    {
        // Last message, now only error condition (file not found, or no permissions)
        public const string FileContents = "file_contents";

        // Last message of all properties reqest
        public const string Properties = "properties";

        // Cross token; everything is ok so far; message (eventReq)
        // °NO_CONNECTION
        // °ONLINE
        // °ONLINE_HOST_DEAD
        // °OFFLINE_ADD
        // °LOG_KEY_SENT
        // °RECEIPT_PRINT
        public const string ConnectionSuccess = "connection_success";

        // Cross token; report error to pos; message (eventRequest)
        // °PIN_WRONG_TRYAGAIN
        // °PIN_WRONG_TRYAGAIN_PINBLOCK
        // °PIN_WRONG_CLEARSCREEN
        // °SWIPE
        // °SWIPE_FALLBACK
        // °SWIPE_WRONG
        // °ECC_READ_ERROR
        // °NO_MONEY
        // °SWIPED_CHIP_CARD
        // °SWITCHED_CARD_TYPE
        // °INSERT_CARD
        // °PIN_WRONG
        // °PIN_INTERFACE_FAIL
        // °TRANSFER_TERMINATED
        // °CARD_ALREADY_IN
        // °MORE_THEN_ONE_CARD
        // °NO_CARD_IN
        // °CARD_PULLED_OUT
        // °TERMINATED_NO_TRANS_ALOWED
        // °TERMINATED_CARD_BLOCKED
        // °TERMINATED_TOO_MANY_PIN_TRY
        // °TERMINATED_CARD_NOT_SUPPORTED
        // °TERMINATED_WRONG_CARD
        // °TERMINATED_WRONG_CARD_TYPE
        // °TERMINATED_NO_CARD_RECOGNIZED
        // °TERMINATED_TERMINAL_ERROR
        // °TERMINATED_TERMINAL_ERROR_OFFLINE
        // °TERMINATED_EXP_DATE_NOT_REACHED
        // °TERMINATED_EXP_DATE_OVERRUN
        // °TERMINATED_DATA_PROCESSING_ERROR
        // °TERMINATED_ANTWORT_KRYPTO_FALSCH
        // °TERMINATED_KARTE_MOEGLICHERW_KLONE
        // °TERMINATED_AUF_KARTE_MARKIERTE_UNREGELMAESSG
        // °TERMINATED_KARTE_GESPERRT_BEARBEITUNG_BEENDET
        // °TERMINATED_KARTE_NICHT_EINSETZBAR
        // °TERMINATED_KARTE_MOMENTAN_NICHT_NUTZBAR
        // °SWITCHED_CARD_TYPE_INT_EMV
        // °TERMINATED_WRONG_CARD_MSD
        // °SENDING_SIGNATURE_FAILED
        // °UPDATE_IN_PROGRESS
        // °PRINTING_FAILED_PRINTER_PROBLEM
        // °PRINTING_FAILED_PAPER_PROBLEM
        // °SWITCHED_CARD_TYPE_CTLS
        // °PIN_CHECK_NOT_POSSIBLE
        // °RETRY_LATER_TIME_LIMIT
        // °PIN_KEY_FAILURE_TRY_AGAIN
        // °BATTERY_LOW_INSERT_POWER_CABLE
        // °FILE_RECEPTION_FAIL
        // °CARD_TECHNOLOGY_MISSMATCH_REMOVE_CARD
        // °FAILED_CONTINUE_OFFLINE
        // °FALLBACK_FAILED
        // °PRINTER_OFFLINE
        // °AID_LIMIT
        // °PRINT_CANCELED
        // °CLISS_CHECK_STATUS_ERROR
        // °CVM_RECEIPT_WARNING
        // °TERMINATED_ECC_NOT_ACTIVE
        // °TERMINATED_DEVICE_MALFUNCTION_CARD_RETAINED
        // °TERMINATED_NO_REFUND_SUPPORT
        // °CFG_FILE_CA_NOT_PREPARED
        // °MULTIPLE_CONTACTLESS_INTERFACES_NOT_SUPPORTED
        public const string ConnectionFailure = "connection_failure";

        /// <summary>
        /// This is grouped with the end messages, but unlike its neighbours it has no status texts
        /// listed here.
        /// </summary>
        public const string SystemUpdateStatus = "system_update_status";

        // Report error on top/any tokens being sent
        // °CONNECTION_TIME_OUT
        // °CONNECTION_FAILED
        // °SEND_RECV_ONLINE_FAILED
        // °SEND_RECV_ONLINE_MISSING_CLISS
        // °SSL_CONNECTION_FAILED
        // °SSL_CONFIGURATION_FAILED
        // °SENDING_VERIFY_MSG_FAILED
        // °INIT_FAILED
        // °WRITER_FAILED
        // °FINDING_ENDPOINT_FAILED
        // °PARSER_GET_INSTALLED_EXTENSION_FAILED
        // °GET_EXTERNAL_PROPERTIES_FAILED
        // °GET_EXTERNAL_DIR_FAILED
        // °COPY_FILE_FAILED
        // °GET_LAST_RECORD_FAILED
        // °GET_PROPERTIES_FAILED
        // °SET_PROPERTIES_FAILED
        // °PRINTING_FAILED_USER_BREAKS
        // °PRINTING_FAILED_UNKNOWN
        // °PRINT_DATA_RECEIVE_FAIL
        // °PRINTER_INIT_ERROR
        // °PRINTER_PROCESSING_ERROR
        // °PRINTER_INIT_ERROR
        // °PRINTER_PROCESSING_ERROR
        // °POS_REQUIREMENTS_NOT_SATISFIED
        // °NON_COMM_CALL_ERROR
        // °TMS_LOAD_FAILED
        public const string NotOk = "not_ok";

        // Anything not listed above is success
        public const string Ok = "ok";
    }

    /// <summary>
    /// Success and Failed reuse the values "ok" and "not_ok" from EndMessages.Ok and
    /// EndMessages.NotOk. The message type alone can't tell these pairs apart, so whether one ends
    /// the exchange or arrives during a transaction depends on what was requested. Ping here is
    /// "ping", which is a different string from the request token "ping_server".
    /// </summary>
    static public class InTransactionMessages
    {
        // °RECEIPT_SAVED
        // °PIN_VERIFIED
        // °FALLBACK_CONFIRMED
        // °PSTORNO_CONFIRMED
        // °PRINTER_TEST_OK
        // °AUTOMATIC_UPDATE_SUCCESSFUL
        // °FORCE_AUTH_CONFIRMED
        // °NMFINANCIAL_CONFIRMED  pper continue transaction failures,
        // °OFFLINE_TIMEOUT_RETRY_LATER
        // °ONLINE_TIMEOUT_RETRY_LATER
        // °NO_CONNECTION
        // °CARD_DATA_BUFFERED
        // °CARD_HOLDER_NAME
        // °UPDATED
        // °UPDATES_ARE_NOT_AVAILABLE
        // °UPDATES_AVAILABLE
        // °UPDATES_RUNNING
        // °UPDATE_FAILED
        // °UPDATE_FINISHED_netcomm_IP_OK
        // °TIME_NOT_SET
        // °SYSTEM_RESTART_REQUIRED
        // °PARAMETER_UPDATE_IN_PROGRESS
        // °PARAMETER_UPDATE_FINISHED
        // °CA_UNKNOWN
        // °CA_KEY_FILE_BAD
        // °FINALISE_NOT_SUPPORTED
        // °POWER_CABLE_CONNECTED
        // °AUTHCODE_REQUESTED_CLISS_FAILURE
        // °FILE_SENT_SUCCESSFULLY
        // °FILE_SYNC_NEEDED

        // IMPORTANT: (InTransaction, inf.text)
        // Success
        public const string Success = "ok";

        // Failed
        public const string Failed = "not_ok";

        // Card data requested; beling sent all the time
        public const string CardData = "card_data";

        // Fallback requested; input text (*) needed
        // One must return req 'auth_code' after entered auth code, and ANSWER to this request auth code dialog
        public const string DialogInput = "dialog_input";

        // Inferm of some events during transaction
        // °PSTORNO
        // °FORCE_AUTH
        // °REJECTS_LIMIT_EXCEEDED
        // °CARD_REMOVED
        // °CARD_SWITCHED.
        // °CARD_READY
        // °NMFINANCIAL
        // °PSTORNO_MUST_BE_PROCESSED
        public const string TransactionEvent = "event";

        /// <summary>
        /// This differs from the request token InitialMessages.AuthCode ("auth_code") only by its
        /// get_ prefix. The two are easy to confuse when matching strings.
        /// </summary>
        public const string GetAuthCode = "get_auth_code";

        // Something automatic, send fyi  °APPLICATION_API_CARD_CONFIRMED  °APPLICATION_API_PAYMENT_CONFIRMED  °APPLICATION_API_TRINITY_ENCRYPTED
        public const string IntermediateResponse = "intermediate_response";

        // Check the link is alive
        public const string Ping = "ping";

        // IN dialog; Has choice of three messages; never send (other then to developers; info for them)
        // Message
        //     PLAY_WITH_THE_CARD_ON_TERMINAL (*)
        // °GO_OFFLINE  alternatively will cast appropriate event, so normally code is not processing it.
        // °ONLY_CREDIT  same ...
        // °CARD_BLOCKED  same ...
        public const string WaitingForEcr = "waiting_for_ecr";
    }

    // What the terminal answers: its message type and its data as texts.
    public class JsonBaseResponse
    {
        /// <summary>
        /// The property names are lower-case snake_case so that they match the keys as written, and
        /// a serializer that maps by name reads and writes them as they stand. Renaming this
        /// property changes the key. Its value is compared against the EndMessages and
        /// InTransactionMessages constants, and the same text can appear in both classes.
        /// </summary>
        public string message_type { get; set; }
        /// <summary>
        /// This starts as an empty dictionary, so code reading an object built without data needs
        /// no null check. The public setter can still replace it with null. Values are kept as
        /// text, so numbers or flags must be parsed by the reader. Key lookups use the default
        /// string comparer, which is case-sensitive, so "Amount" and "amount" are different keys.
        /// </summary>
        public Dictionary<string, string> data { get; set; } = new Dictionary<string, string>();
    }

    // The answer to a transaction: its data and the texts of its receipts.
    public class JsonTransactionResponse : JsonBaseResponse
    {
        /// <summary>
        /// This starts empty for the same reason as data, and its setter can likewise make it null.
        /// A response that carries no receipt leaves it with zero entries. Each key holds the whole
        /// text of one receipt, and key lookups are case-sensitive.
        /// </summary>
        public Dictionary<string, string> receipt { get; set; } = new Dictionary<string, string>();
    }
}
