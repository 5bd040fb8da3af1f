/*
 * Holds a dotted version of up to four integer parts (year, month, day, patch), parsed from text
 * and printed back with two-digit zero padding.
 */
using System;

namespace SmartPlatform
{
    public class AdvVersion
    {
        private int Year;
        private int Month;
        private int Day;
        private int Patched;

        public AdvVersion()
        {
        }

        /// <summary>
        /// Text with no dot leaves every part zero. A non-numeric part makes int.Parse throw
        /// FormatException, and parts past the fourth are ignored.
        /// </summary>
        public AdvVersion(string Text)
        {
            if (!string.IsNullOrEmpty(Text) && Text.Contains('.'))
            {
                String[] Ver = Text.Split('.');
                if (Ver.Length > 0)
                    Year = int.Parse(Ver[0]);
                if (Ver.Length > 1)
                    Month = int.Parse(Ver[1]);
                if (Ver.Length > 2)
                    Day = int.Parse(Ver[2]);
                if (Ver.Length > 3)
                    Patched = int.Parse(Ver[3]);
            }
        }

        public Boolean IsEmpty()
        {
            return (Year == 0 && Month == 0 && Day == 0);
        }

        public void AddPatche()
        {
            Patched += 1;
        }

        public override string ToString()
        {
            System.Text.StringBuilder Build = new System.Text.StringBuilder();
            // For example, parts 5, 3, 7 with patch 0 print as "05.03.07"; a nonzero patch adds a
            // fourth part.
            Build.Append(Year.ToString("D2"));
            Build.Append(".");
            Build.Append(Month.ToString("D2"));
            Build.Append(".");
            Build.Append(Day.ToString("D2"));
            if (Patched != 0)
            {
                Build.Append(".");
                Build.Append(Patched.ToString("D2"));
            }
            return Build.ToString();
        }
    }
}
