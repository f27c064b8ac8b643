namespace Obmevan.SmartSuite.SL.Responses
{
    /// <summary>
    /// A wrapper round a response containing the result of the request from the server, whether the call was successful and any errors
    /// encountered
    /// </summary>
    public class Response<T>
    {
        /// <summary>
        /// The error code that we've received as a result of the call to the server.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// If there were any errors encountered as a result of the call to the server, this holds the description of the error
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Error message code. Used for localization
        /// </summary>
        public int? ErrorMessageCode { get; set; }

        /// <summary>
        /// The result of the call to the server
        /// </summary>
        public T Result { get; set; }
    }
}
