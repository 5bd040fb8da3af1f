/*
 * Policy record that pairs a user id with a usage flag; both values are set by the constructor and
 * stay publicly settable.
 */
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Text.Json;
using System.Dynamic;

public class PorgramPolicy : BasePolicy
{
    public long UserId { get; set; }
    public bool CanUse { get; set; }

    public PorgramPolicy(long UserId, bool CanUse)
    {
        this.UserId = UserId;
        this.CanUse = CanUse;
    }
}
