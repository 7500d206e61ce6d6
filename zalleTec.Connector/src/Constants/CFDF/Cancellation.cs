namespace zalleTec.Connector.Constants.CFDF {
    /// <summary>
    /// Constantes relacionadas con el cfdf de tipo cancelación.
    /// </summary>
    public class Cancellation {
        /// <summary>
        /// Field names for a cancellation request.
        /// </summary>
        public class Data {
            /// <summary>
            /// Field that holds the UUIDs of the documents to cancel.
            /// </summary>
            public const string Uuids = "uuids";
        }
    }
}
