/*
 * Defines the exception raised for scanner errors, pairing an error code from a fixed enum with a
 * text description. Constructors that take a code store it, build errorDescription from either the
 * caller's message or the text MiscHelpers.GetDescription gives for the code, and write an
 * error-level StatusLogger entry tagged with the calling method. The code and description survive
 * serialization because GetObjectData writes them and the protected constructor reads them back
 * under the same keys. A few static helpers sit alongside, wrapping Graphics.FromImage,
 * Parallel.Invoke, string.IsNullOrEmpty and a choice between a point's axes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Threading.Tasks;
using App.DeviceSetup;

namespace Custom.CeScannerAPI
{
    [Serializable]
    public class CeScannerAPIException : Exception
    {
        #region enum_CeScannerAPIError

        /// <summary>
        /// ERR_NO is the first member, so it has the value zero and is what CErrorCode reports when
        /// a constructor never assigns errorCode.
        /// </summary>
        public enum CeScannerAPIError
        {
            [Description("No error")]
            ERR_NO,
            [Description("No Init")]
            ERR_INIT,
            [Description("Scanner Device not available")]
            ERR_DEVICE_NOT_AVAILABLE,
            [Description("Parameter not ok")]
            ERR_PARAM_NOT_OK,
            [Description("Scanner Device not found")]
            ERR_DEVICE_NOT_FOUND,
            [Description("Read File error")]
            ERR_READ_FILE_ERROR,
            [Description("Card Buffer Empty")]
            ERR_CARDS_BUFFER_EMPTY,
            [Description("Error during the parsing of the XML file")]
            ERR_PARSING_XML,
            [Description("Wrong File error")]
            ERR_WRONG_FILE,
            [Description("Card not found or not reconized")]
            ERR_CARDS_NOT_FOUND,
            [Description("Barcodes not found or not reconized")]
            ERR_BARCODES_NOT_FOUND,
            [Description("Barcodes library not found")]
            ERR_BARCODES_LIBRARY_NOT_FOUND,
            [Description("Wrong angle to try read Barcodes")]
            ERR_BARCODES_WRONG_ANGLE_TO_CHECK,
        }

        #endregion

        #region constructors

        public CeScannerAPIException()
            : base()
        {
        }

        public CeScannerAPIException(string message)
            : base(message)
        {
            errorDescription = "Overloading error constructor";
        }

        public CeScannerAPIException(string message, Exception inner)
            : base(message, inner)
        {
            errorDescription = "Overloading error constructor with inner exception";
        }

        public CeScannerAPIException(string message, Exception inner, CeScannerAPIError ceError)
            : base(message, inner)
        {
            errorCode = ceError;
            errorDescription = message;

            // The log line reads "code : message", for example "ERR_PARSING_XML : bad root".
            StatusLogger.WriteEntry(StatusLogger.GetCallerMethodName(), StatusLogger.LevelErrorOnly, String.Format("{0} : {1}", ceError, errorDescription));
        }

        public CeScannerAPIException(CeScannerAPIError ceError)
            : base()
        {
            errorDescription = "Overloading error constructor with inner exception";

            errorDescription = String.Format("{0}", MiscHelpers.GetDescription(ceError), ceError);

            errorCode = ceError;

            StatusLogger.WriteEntry(StatusLogger.GetCallerMethodName(), StatusLogger.LevelErrorOnly, String.Format("{0} : {1}", ceError, MiscHelpers.GetDescription(ceError)));
        }

        public CeScannerAPIException(CeScannerAPIError ceError, string strErrorDescription)
            : base()
        {
            errorDescription = "Overloading constructor with CeScannerAPIError and string error message";
            // If GetDescription returns "Scanner Device not found" for ERR_DEVICE_NOT_FOUND and
            // the caller passes "timeout", the description becomes "timeout(Scanner Device not
            // found)"; the log entry below uses only the code and its description, not the
            // caller's text.
            errorDescription = String.Format("{0}({1})", strErrorDescription, MiscHelpers.GetDescription(ceError), ceError);

            errorCode = ceError;

            StatusLogger.WriteEntry(StatusLogger.GetCallerMethodName(), StatusLogger.LevelErrorOnly, String.Format("{0} : {1}", ceError, MiscHelpers.GetDescription(ceError)));
        }

        /// <summary>
        /// Only the code and description are copied; because base() is called, Message is the
        /// default exception text and InnerException is null.
        /// </summary>
        public CeScannerAPIException(CeScannerAPIException cse)
            : base()
        {
            errorDescription = "Copy constructor";
            errorDescription = cse.errorDescription;
            errorCode = cse.CErrorCode;
        }

        /// <summary>
        /// The key names must match those written in GetObjectData, or GetString and GetValue throw
        /// during deserialization.
        /// </summary>
        protected CeScannerAPIException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            errorDescription = info.GetString("errorDescription");
            errorCode = (CeScannerAPIError)info.GetValue("errorCode", typeof(CeScannerAPIError));
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("errorDescription", errorDescription);
            info.AddValue("errorCode", errorCode);
        }

        #endregion

        #region members

        /// <summary>
        /// Starts empty, so the parameterless constructor leaves it empty.
        /// </summary>
        public string errorDescription = "";

        private CeScannerAPIError errorCode;
        public CeScannerAPIError CErrorCode
        {
            get { return errorCode; }
        }

        #endregion

        #region helpers

        /// <summary>
        /// The returned Graphics wraps the given image and is owned by the caller, which must
        /// dispose it.
        /// </summary>
        internal static Graphics CreateGraphics<T>(Image image, char a, int b)
        {
            return Graphics.FromImage(image);
        }

        internal static int GetPointAxis(ref Point point, char a, int b)
        {
            // Returns X when a and b are equal, since their XOR is then zero; for a 'A' (65) and b
            // 65 it returns X, for b 66 it returns Y.
            return ((a ^ b) == 0) ? point.X : point.Y;
        }

        internal static void RunActionsInParallel(Action[] actions, char a, int b)
        {
            // Blocks until every action has finished; exceptions thrown by the actions come back
            // wrapped in an AggregateException.
            Parallel.Invoke(actions);
        }

        internal static bool IsNullOrEmpty<T>(string text, int a, int b)
        {
            return string.IsNullOrEmpty(text);
        }

        #endregion
    }
}
