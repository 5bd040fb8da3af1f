/*
 * Data operations. There is no zero member, so default(OperationType) is unnamed.
 */
namespace Smart;

public enum OperationType
{
    Get = 1,
    Save = 2,
    Delete = 3
}
