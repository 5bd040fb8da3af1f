using System;

/// <summary>
/// Class SystemElement
/// </summary>
/// <seealso cref="Element" />
public abstract class SystemElement : Element
{
        /// <summary>
        /// Returns the element as a JsonList.
        /// </summary>
        /// <param name="User">The user.</param> <param name="RunOption">The Run Option.</param> <param name="ObjectItem">The Item.</param> <param name="DrawOption">The DrawOption.</param> <param name="DataRow">The Data Row.</param> <param name="BaseDetail">The Base Detail.</param>
        /// <returns>JsonList</returns>
        public virtual JsonList ToJson(AdvUser User, RunOption RunOption, ObjectItem ObjectItem, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Derived elements that do not override this return no JSON.
            return null;
        }

        /// <summary>
        /// Returns the specified element as an ActionResult.
        /// </summary>
        /// <param name="User">The user.</param> <param name="RunOption">The Run Option.</param> <param name="Item">The Object Item.</param> <param name="DrawOption">The DraOption.</param> <param name="DataRow">The Data Row.</param> <param name="BaseDetail">The JsonList.</param>
        /// <returns>ActionResult</returns>
        public virtual ActionResult Event(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Elements without their own event handling answer an event by drawing themselves
            // again.
            return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }

} // End Class
