using DormeRo;
using Xunit;

namespace SmartPortal.Tests;

public class PasswordRulesTests
{
    [Fact]
    public void EveryBrokenRuleIsReportedAndAGoodPasswordIsRated()
    {
        var weak = PasswordValidator.ValidatePassword("aaa123");
        Assert.False(weak.IsValid);
        Assert.Contains(weak.Errors, e => e.Contains("12 characters"));
        Assert.Contains(weak.Errors, e => e.Contains("identical consecutive"));
        Assert.Contains(weak.Errors, e => e.Contains("common patterns"));
        Assert.Equal("Weak", weak.Strength);

        var good = PasswordValidator.ValidatePassword("Vx7!mQ2#rT9$");
        Assert.True(good.IsValid, string.Join(";", good.Errors));
        Assert.Equal("Very Strong", good.Strength);
    }
}
