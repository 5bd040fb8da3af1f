/*
 * Declares two empty internal types, one of them deriving from JsonItem.
 */
namespace TaldeVio.ParameterList
{
    internal class TreeList
    {

    }

    internal class TreeNode : JsonItem
    {

    }
}
