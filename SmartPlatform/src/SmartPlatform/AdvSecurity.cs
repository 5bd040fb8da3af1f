/*
 * Issues and verifies six-digit codes derived from a user id and the current local hour and date,
 * and formats licence-style security errors as HTML. Calculate and Check rebuild the same digits
 * from the clock, so a code verifies only within the hour and day it was issued. SecurityResult
 * holds an error kind and note for Message to render.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

namespace SmartPlatform
{
    public static class SecurityCode
    {
        public static String Calculate(Int64 UserId)
        {
            // Hour 0 is raised to 1 so the product below is never zero, which would leave
            // R.ToString() too short for the four-digit slice.
            int H = Math.Max(DateTime.Now.Hour, 1);
            Int64 R;
            // The result is a ten-digit number made of the hour, year, month and day (HHyyyyMMdd).
            if (Int64.TryParse(DateTime.Now.Hour.ToString("00")
                + DateTime.Now.Year.ToString()
                + DateTime.Now.Month.ToString("00")
                + DateTime.Now.Day.ToString("00"), out R))
            {
                R = R * H * UserId;
                // L is a random digit 0–9 and I = L/2 is an offset 0–4. For example, L = 7 takes
                // four digits of R starting at index 3.
                int L = RandomNumberGenerator.GetInt32(10);
                int I = Convert.ToInt32(L / 2);
                String Code = L.ToString() + R.ToString().Substring(I, 4);
                int C = 0;
                for (int i = 0; i < Code.Length; i++)
                {
                    // The last digit is the digit sum mod 10; for example, "71234" sums to 17,
                    // giving "712347".
                    C += Convert.ToInt16(Code.Substring(i, 1));
                }
                return Code + (C % 10).ToString();
            }
            return "ERROR";
        }

        public static Boolean Check(Int64 UserId, String Code)
        {
            if (!string.IsNullOrEmpty(Code))
            {
                // Only exactly six ASCII-range digits pass; the first five are summed and compared
                // with the sixth before any clock work.
                if (Code.Length == 6 && Code.All(char.IsDigit))
                {
                    int C = 0;
                    for (int i = 0; i < Code.Length - 1; i++)
                    {
                        C += Convert.ToInt16(Code.Substring(i, 1));
                    }
                    int B = Convert.ToInt16(Code.Substring(5));
                    if (C % 10 != B)
                        return false;

                    int H = Math.Max(DateTime.Now.Hour, 1);
                    Int64 R;
                    if (Int64.TryParse(DateTime.Now.Hour.ToString("00")
                        + DateTime.Now.Year.ToString()
                        + DateTime.Now.Month.ToString("00")
                        + DateTime.Now.Day.ToString("00"), out R))
                    {
                        R = R * H * UserId;
                        // The random offset is recovered from the code's first digit, so
                        // regenerating the same code only needs the same hour and date.
                        int L = Convert.ToInt16(Code.Substring(0, 1));
                        int I = Convert.ToInt32(L / 2);
                        String Code2 = L.ToString() + R.ToString().Substring(I, 4);
                        C = 0;
                        for (int i = 0; i < Code2.Length; i++)
                        {
                            C += Convert.ToInt16(Code2.Substring(i, 1));
                        }
                        Code2 = Code2 + (C % 10).ToString();

                        return (Code == Code2);
                    }
                    return false;
                }
                return false;
            }
            return false;
        }
    }

    public class SecurityResult : Disposable
    {
        public SecurityError Error;
        public String Note;

        public SecurityResult(SecurityError Error)
        {
            this.Error = Error;
        }

        public SecurityResult(SecurityError Error, string Note)
        {
            this.Error = Error;
            this.Note = Note;
        }

        public string Message(AdvUser User, RunOption RunOption)
        {
            ActionResult Result = new ActionResult(ResultType.Normal);
            if (Error == SecurityError.KeyError)
            {
                // Only KeyError and KeyLock produce text; any other error returns the empty
                // ActionResult's string.
                Result.Append(Application.AppHost + ":is Not Register <br/>" +
                              "<a href=\"/user/Logout/\">LogOut</a>|" +
                              "<a href=\"/platform/Restart/\">Restart</a>");
            }
            else if (this.Error == SecurityError.KeyLock)
            {
                Result.Append("Software is Lock <br/>" +
                             "<a href=\"/user/Logout/\">LogOut</a>|" +
                             "<a href=\"/platform/Restart/\">Restart</a>");
            }
            return Result.ToString();
        }

        /// <summary>
        /// Marks this instance disposed once, then always delegates to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
