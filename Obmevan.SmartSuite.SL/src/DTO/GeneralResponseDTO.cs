namespace Obmevan.SmartSuite.SL.DTO
{
    /// <summary>
    /// Base response DTO class that carries:
    /// informtion about error,
    /// a payload at Result property,
    /// provides initialization.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class GeneralResponseDTO<T>
    {
        /// <summary>
        /// Runs the empty constructor first, then stores the payload.
        /// </summary>
        public GeneralResponseDTO(T obj) : this()
        {
            Result = obj;
        }

        public GeneralResponseDTO()
        {
        }

        /// <summary>
        /// Builds an error reply with no payload.
        /// </summary>
        public GeneralResponseDTO(int code, string message)
        {
            ErrorCode = code;
            ErrorMessage = message;
        }
        
        public T Result { get; set; }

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
        public string ErrorMessageCode { get; set; }
    }
}
