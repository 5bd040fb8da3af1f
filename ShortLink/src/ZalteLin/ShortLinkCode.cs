/*
 * Produces random link codes from 62 letters and digits. It retries until a code is not held by
 * any non-deleted row, using ShortLinkHandler.Exists for the lookup.
 */
using System;
using System.Linq;
using SmartPlatform;

namespace ZalteLin
{
  public static class ShortLinkCode
  {
    private static string Characters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
    private static Random _random = new Random();

    public static string GenerateRandomCode(int length = 6)
    {
      return new string(Enumerable.Range(0, length)
        .Select(_ => Characters[_random.Next(Characters.Length)]).ToArray());
    }

    public static string GenerateUniqueShortcodeAsync(AdvUser User, RunOption RunOption, int length = 6, int maxAttempts = 10)
    {
      // With the default 10 attempts, ten collisions in a row end in an exception rather than a
      // duplicate code.
      for(int i = 0; i < maxAttempts; i++)
      {
        string shortcode = GenerateRandomCode(length);
        if(!ShortcodeExists(User, RunOption, shortcode))
        {
          return shortcode;
        }
      }
      throw new Exception("Failed to generate a unique shortcode after multiple attempts.");
    }

    public static bool ShortcodeExists(AdvUser User, RunOption RunOption, string code)
    {
      return ShortLinkHandler.Exists(User, RunOption, code);
    }
  }
}
