/*
 * Checks a password against fixed rules and reports every rule it breaks, not just the first, as
 * messages in a PasswordValidationResult. A null, empty or all-whitespace input returns at once
 * with a single message. Only a password that passes every rule gets a strength label from a
 * points score; a failing one keeps the initial label Weak.
 */
using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.Collections.Generic;

namespace DormeRo
{
    /// <summary>
    /// Outcome of one validation; Errors is an empty array, not null, when every rule passes.
    /// </summary>
    public class PasswordValidationResult
    {
        public bool IsValid { get; set; }
        public string[] Errors { get; set; }
        public string Strength { get; set; }
    }

    public static class PasswordValidator
    {
        public static PasswordValidationResult ValidatePassword(string password)
        {
            PasswordValidationResult result = new PasswordValidationResult
            {
                IsValid = true,
                Errors = Array.Empty<string>(),
                Strength = "Weak"
            };

            // IsNullOrWhiteSpace rejects only input made entirely of whitespace; a space inside
            // other text is caught by the later space rule.
            if (string.IsNullOrWhiteSpace(password))
            {
                result.IsValid = false;
                result.Errors = new[] { "Password cannot be empty or whitespace." };
                return result;
            }

            List<string> errors = new List<string>();

            // Define Password Policies
            if (password.Length < 12)
            {
                errors.Add("Password must be at least 12 characters long.");
                result.IsValid = false;
            }

            // char.IsLower, IsUpper and IsDigit use Unicode categories, so letters and digits
            // outside ASCII also satisfy these rules.
            if (!password.Any(char.IsLower))
            {
                errors.Add("Password must contain at least one lowercase letter.");
                result.IsValid = false;
            }

            if (!password.Any(char.IsUpper))
            {
                errors.Add("Password must contain at least one uppercase letter.");
                result.IsValid = false;
            }

            if (!password.Any(char.IsDigit))
            {
                errors.Add("Password must contain at least one number.");
                result.IsValid = false;
            }

            if (!Regex.IsMatch(password, @"[!@#$%^&*()_+=\[{\]};:<>|./?,-]"))
            {
                errors.Add("Password must contain at least one special character.");
                result.IsValid = false;
            }

            // The backreference matches one character followed by two or more copies of itself, so
            // 'aa' passes and 'aaa' fails.
            if (Regex.IsMatch(password, @"(.)\1{2,}")) // No more than 2 identical characters in a row
            {
                errors.Add("Password cannot contain more than two identical consecutive characters.");
                result.IsValid = false;
            }

            // Lowercasing first makes this check ignore case, so 'ABC' and 'Qwe' are rejected
            // anywhere in the password.
            if (Regex.IsMatch(password.ToLower(), @"(123|abc|qwe|asd|zxc)"))
            {
                errors.Add("Password cannot contain common patterns like '123' or 'abc'.");
                result.IsValid = false;
            }

            // Only the plain space character is checked here; tabs and other whitespace are not
            // rejected by this rule.
            if (password.Contains(" "))
            {
                errors.Add("Password cannot contain spaces.");
                result.IsValid = false;
            }

            // Check Password Strength (Rule-based + Complexity)
            if (result.IsValid)
            {
                // Each passed check adds one point, up to eight. A password reaching this block
                // already earns six from length, classes and no repeats. Reaching 16 characters
                // adds one, and reaching 20 characters or having more than two symbols and
                // punctuation marks adds another. A 16-character password with three special
                // characters therefore scores 8 and is Very Strong.
                int strengthScore = 0;

                if (password.Length >= 12) strengthScore++;
                if (password.Length >= 16) strengthScore++;
                if (password.Any(char.IsLower)) strengthScore++;
                if (password.Any(char.IsUpper)) strengthScore++;
                if (password.Any(char.IsDigit)) strengthScore++;
                if (Regex.IsMatch(password, @"[!@#$%^&*()_+=\[{\]};:<>|./?,-]")) strengthScore++;
                if (!Regex.IsMatch(password, @"(.)\1{2,}")) strengthScore++; // No repeated characters
                if (password.Length >= 20 || password.Count(c => char.IsSymbol(c) || char.IsPunctuation(c)) > 2) strengthScore++; // Extra strength if long or many special characters

                result.Strength = strengthScore switch
                {
                    >= 7 => "Very Strong",
                    >= 5 => "Strong",
                    >= 3 => "Medium",
                    _ => "Weak"
                };
            }

            // The collected messages replace the empty initial array and keep the order in which
            // the rules were checked.
            result.Errors = errors.ToArray();
            return result;
        }
    }
}
