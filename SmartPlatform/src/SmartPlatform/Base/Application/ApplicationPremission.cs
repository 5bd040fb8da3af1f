/*
 * Declares an empty ApplicationPremission class that has no members.
 */
namespace SmartPlatform.Base.Application
{
    class ApplicationPremission
    {
    }
}
