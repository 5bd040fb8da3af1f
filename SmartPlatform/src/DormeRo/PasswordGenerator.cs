/*
 * Builds a random password of 12 to 20 characters meant to pass PasswordValidator. It takes one
 * character from each of four sets and fills the rest from their union. It then shuffles the
 * result and checks it with the validator, retrying until the validator accepts it.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Linq;

namespace DormeRo
{
    public static class PasswordGenerator
    {
        private const string Lowercase = "abcdefghijklmnopqrstuvwxyz";
        private const string Uppercase = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string Digits = "0123456789";
        private const string SpecialChars = "!@#$%^&*()_+=[]{}|;:,.<>?/-";
        private const int MinLength = 12;
        private const int MaxLength = 20;

        public static string GeneratePassword()
        {
            // GetInt32 excludes its upper bound, so MaxLength + 1 lets 20 be chosen and lengths
            // run 12 through 20.
            int length = RandomNumberGenerator.GetInt32(MinLength, MaxLength + 1);
            StringBuilder password = new StringBuilder();

            // Ensure at least one character from each required set
            password.Append(Lowercase[RandomNumberGenerator.GetInt32(Lowercase.Length)]);
            password.Append(Uppercase[RandomNumberGenerator.GetInt32(Uppercase.Length)]);
            password.Append(Digits[RandomNumberGenerator.GetInt32(Digits.Length)]);
            password.Append(SpecialChars[RandomNumberGenerator.GetInt32(SpecialChars.Length)]);

            // Fill the rest randomly
            string allChars = Lowercase + Uppercase + Digits + SpecialChars;
            // The loop starts after the four guaranteed characters; for a length of 12 it appends
            // eight more, with i running from 4 to 11.
            for (int i = password.Length; i < length; i++)
            {
                password.Append(allChars[RandomNumberGenerator.GetInt32(allChars.Length)]);
            }

            // Shuffle the string before returning
            string generated = new string(password.ToString().OrderBy(c => RandomNumberGenerator.GetInt32(int.MaxValue)).ToArray());

            // Double-check validation
            if (!PasswordValidator.ValidatePassword(generated).IsValid)
                return GeneratePassword(); // Regenerate if validation fails (rare edge case)

            // Reached only after validation passes. A rejected draw, such as one with three equal
            // characters in a row or containing '123', starts over through the recursive call.
            return generated;
        }
    }

}
