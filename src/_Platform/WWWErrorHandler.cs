/*
 * Turns raw web request error text into a user-facing message by substring match. The checks run
 * in order, so the first match wins. Text matching none of them is returned unchanged, and both
 * the input and the result are logged.
 */
using UnityEngine;

namespace _Platform {
    public static class WWWErrorHandler {
        #region Public Static Methods
        public static string ConvertError(string inError) {
            Debug.LogError("inError:" + inError);

            string outError = string.Empty;
            // Matches only the exact 0 milliseconds wording, so other timeout texts pass through
            // unchanged.
            if (inError.Contains("Operation timed out after 0 milliseconds")) {
                outError = "The server is not responding.\r\nPlease, retry again later.";
            } else if (inError.Contains("couldn't connect to host")) {
                outError = "Fail to connect to host.\r\nPlease, retry again later.";
            } else if (inError.Contains("500 Internal Server Error")) {
                outError = "Fail to connect to host.\r\nPlease, retry again later.";
            } else if (inError.Contains("404 Not Found")) {
                outError = "The server is not stable.\r\nPlease, retry again later.";
            } else {
                outError = inError;
            }

            Debug.Log("outError:" + outError);
            return outError;
        }
        #endregion
    }
}
