/*
 * Holds an internal AdvForm-derived type that declares no members of its own.
 */
namespace Smartstudio.App_Code
{
    internal class ObjectTransfer : AdvForm
    {
    }
}
