/*
 * Base class for the barcode encoders: it holds the raw data to encode, a list of error messages,
 * and a static check that a string is made only of digits, even when the string is too long to fit
 * in a long.
 */
using System;
using System.Collections.Generic;

namespace BarcodeLib
{
    /*Abstract Class: BarcodeCommon
     * 	Provides all common methods and properties that may be needed for barcode class.
     *  There should never be a need to instantiate this class as it is advised that you use the Barcode class in this project.
     */
    abstract class BarcodeCommon
    {
        //Variables
        protected string Raw_Data = "";
        /// <summary>
        /// Error appends here and then throws, so the list keeps every message raised on this
        /// instance.
        /// </summary>
        protected List<string> _Errors = new List<string>();

        /*Property: RawData
         * Returns the data to encode.
         */
        public string RawData
        {
            get
            {
                return Raw_Data;
            }
        }

        /*Property: Errors
         * Returns a List<string> of all errors that may have occurred within this class.
         */
        public List<string> Errors
        {
            get
            {
                return _Errors;
            }
        }

        /// <summary>
        /// Because it always throws after recording the message, a call to Error ends the caller's
        /// current path.
        /// </summary>
        public void Error(string ErrorMessage)
        {
            _Errors.Add(ErrorMessage);
            throw new Exception(ErrorMessage);
        }

        /*Check_Numeric_Only
         * Returns whether the value passed consists of only numeric values or not.
         * */
        internal static bool CheckNumericOnly(string Data)
        {
            long num = 0;
            if (Data != null)
            {
                // Fast path: any string that parses as a long, e.g. "123", counts as numeric, and
                // null returns false.
                if (long.TryParse(Data, out num)) return true;
            }
            else
            {
                return false;
            }

            // Longer strings, such as 20 digits that overflow a long, are split into 18-character
            // chunks that must each parse. For 20 digits that is 20/18 + 1 = 2 chunks, of 18 and 2
            // characters. An empty string fails the fast path, yields zero chunks and so returns
            // true.
            int maxChunkSize = 18; //Largest buffer value of a 64-Bit integer
            string localData = Data;

            string[] chunks = new string[Data.Length / maxChunkSize + ((Data.Length % maxChunkSize == 0) ? 0 : 1)];
            for (int i = 0; i < chunks.Length; )
            {
                if (localData.Length >= maxChunkSize)
                {
                    chunks[i++] = localData.Substring(0, maxChunkSize);
                    localData = localData.Substring(maxChunkSize);
                }
                else
                    chunks[i++] = localData.Substring(0);
            }

            foreach (string chunk in chunks)
            {
                if (!long.TryParse(chunk, out num)) return false;
            }

            return true;
        }
    }
}
