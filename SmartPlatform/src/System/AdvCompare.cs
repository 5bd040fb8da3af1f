/*
 * Compares two objects property by property and collects each difference as a named item holding
 * both values. The AdvCompare constructor reads Base's public properties tagged with
 * EqualAttribute. For each property whose values differ, it adds an AdvCompareItem to Modifies.
 * Deficits and Extras are filled only through Deficit, Extra or Append. AdvCompareItems wraps a
 * disposable list of such items, and AdvCompares keeps several comparisons under case-insensitive
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace System
{
    /// <summary>
    /// Field-level differences between two objects, split into Modifies, Deficits and Extras.
    /// </summary>
    public class AdvCompare : Disposable
    {
        #region Constructors
        /// <summary>
        /// Leaves all three lists empty, so the instance can be filled afterwards through Append,
        /// Deficit and Extra.
        /// </summary>
        public AdvCompare() { }
        /// <summary>
        /// Only properties marked with EqualAttribute are compared. Strings, colors, booleans, ints
        /// and dates are compared by their text ignoring case, so "ABC" and "abc" count as equal.
        /// Enums are compared by value.
        /// </summary>
        public AdvCompare(object Base, object Desc)
        {
            // Properties are read from Base's runtime type, so Desc must expose the same
            // properties or GetValue throws.
            var Properties = Base.GetType().GetProperties().Where(q => q.GetCustomAttributes<EqualAttribute>().Any());
            // Each property is read through GetValue again for every test and for the recorded
            // item, so a getter runs several times per property.
            foreach (var Property in Properties)
            {
                // When both values are present, a comparison is picked by the property type's
                // name; a null on either side goes to the last else branch.
                if (Property.GetValue(Base) != null && Property.GetValue(Desc) != null)
                {
                    // PropertyType.Name is "String" for string properties, and the
                    // case-insensitive match lets the lowercase literal hit it.
                    if (string.Equals(Property.PropertyType.Name, "string", StringComparison.OrdinalIgnoreCase))
                    {
                        if (!string.Equals(Property.GetValue(Base).ToString(), Property.GetValue(Desc).ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            this.Modifies.Add(new AdvCompareItem(Property.Name, Property.GetValue(Base), Property.GetValue(Desc)));
                        }
                    }
                    else if (string.Equals(Property.PropertyType.Name, "Color", StringComparison.OrdinalIgnoreCase))
                    {
                        // Two colors count as equal when their ToString texts match, ignoring
                        // case.
                        if (!string.Equals(Property.GetValue(Base).ToString(), Property.GetValue(Desc).ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            this.Modifies.Add(new AdvCompareItem(Property.Name, Property.GetValue(Base), Property.GetValue(Desc)));
                        }
                    }

                    else if (string.Equals(Property.PropertyType.Name, "Boolean", StringComparison.OrdinalIgnoreCase))
                    {
                        if (!string.Equals(Property.GetValue(Base).ToString(), Property.GetValue(Desc).ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            this.Modifies.Add(new AdvCompareItem(Property.Name, Property.GetValue(Base), Property.GetValue(Desc)));
                        }
                    }
                    else if (string.Equals(Property.PropertyType.Name, "Int32", StringComparison.OrdinalIgnoreCase))
                    {
                        if (!string.Equals(Property.GetValue(Base).ToString(), Property.GetValue(Desc).ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            this.Modifies.Add(new AdvCompareItem(Property.Name, Property.GetValue(Base), Property.GetValue(Desc)));
                        }
                    }
                    else if (string.Equals(Property.PropertyType.Name, "DateTime", StringComparison.OrdinalIgnoreCase))
                    {
                        // DateTime.ToString uses the current culture's general format, which has
                        // no fractional seconds, so two times that differ only below one second
                        // compare as equal.
                        if (!string.Equals(Property.GetValue(Base).ToString(), Property.GetValue(Desc).ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            this.Modifies.Add(new AdvCompareItem(Property.Name, Property.GetValue(Base), Property.GetValue(Desc)));
                        }
                    }
                    else if (Property.PropertyType.IsEnum)
                    {
                        // Boxed enum values compare by type and underlying value, so equal members
                        // match without reading their names.
                        if (!Property.GetValue(Base).Equals(Property.GetValue(Desc)))
                        {
                            this.Modifies.Add(new AdvCompareItem(Property.Name, Property.GetValue(Base), Property.GetValue(Desc)));
                        }
                    }
                    else if (!Property.GetValue(Base).Equals(Property.GetValue(Desc)))
                    {
                        this.Modifies.Add(new AdvCompareItem(Property.Name, Property.GetValue(Base), Property.GetValue(Desc)));
                    }
                }
                else if (Property.GetValue(Base) != Property.GetValue(Desc))
                {
                    this.Modifies.Add(new AdvCompareItem(Property.Name, Property.GetValue(Base), Property.GetValue(Desc)));
                }
            }
        }

        #endregion

        #region Properties

        public string Message { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Looks only at Modifies, so missing or extra items still count as equal.
        /// </summary>
        internal bool HasEqual()
        {
            return this.Modifies.Count == 0;
        }
        public AdvCompareItems Modifies = new AdvCompareItems();
        public AdvCompareItems Deficits = new AdvCompareItems();
        public AdvCompareItems Extras = new AdvCompareItems();
        /// <summary>
        /// Adds another comparison's items after this one's existing items, list by list and in
        /// their order; a null Compare or null list is skipped, and duplicates are kept.
        /// </summary>
        public void Append(AdvCompare Compare)
        {
            if (Compare != null)
            {
                if (Compare.Modifies != null)
                {
                    foreach (AdvCompareItem Item in Compare.Modifies)
                        this.Modifies.Add(Item);
                }
                if (Compare.Deficits != null)
                {
                    foreach (AdvCompareItem Item in Compare.Deficits)
                        this.Deficits.Add(Item);
                }
                if (Compare.Extras != null)
                {
                    foreach (AdvCompareItem Item in Compare.Extras)
                        this.Extras.Add(Item);
                }
            }
        }
        /// <summary>
        /// Null items are dropped; apart from Append, this is the only way Deficits receives
        /// entries.
        /// </summary>
        public void Deficit(AdvCompareItem Item)
        {
            if (Item != null)
                this.Deficits.Add(Item);
        }
        /// <summary>
        /// Null items are dropped; apart from Append, this is the only way Extras receives entries.
        /// </summary>
        public void Extra(AdvCompareItem Item)
        {
            if (Item != null)
                this.Extras.Add(Item);
        }
        #endregion
    }

    public interface ICopyable<T>
    {
        void Equals(T Other)
        {

        }
    }

    public class AdvCompareItem : Disposable
    {
        #region Constructors
        /// <summary>
        /// BaseValue holds the first object's value and DescValue the second's, stored as given.
        /// </summary>
        public AdvCompareItem(string FieldName, object BaseValue, object DescValue)
        {
            this.FieldName = FieldName;
            this.BaseValue = BaseValue;
            this.DescValue = DescValue;
        }
        #endregion
        #region Properties

        public string FieldName { get; set; }
        public object BaseValue { get; set; }
        public object DescValue { get; set; }

        #endregion

    }
    /// <summary>
    /// Thin wrapper over a disposable list, with Count and enumeration that tolerate a null list.
    /// </summary>
    public class AdvCompareItems : Disposable
    {
        /// <summary>
        /// Returns 0 instead of throwing when the inner list has been set to null.
        /// </summary>
        public int Count
        {
            get
            {
                if (this.Modifies != null)
                    return Modifies.Count;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Needs the inner list to be non-null; unlike Count and GetEnumerator, it has no guard.
        /// </summary>
        internal void Add(AdvCompareItem advCompareItem)
        {
            this.Modifies.Add(advCompareItem);

        }
        /// <summary>
        /// A public GetEnumerator is enough for foreach, as used in AdvCompare.Append, without
        /// implementing IEnumerable.
        /// </summary>
        public IEnumerator<AdvCompareItem> GetEnumerator()
        {
            if (this.Modifies != null)
                return this.Modifies.GetEnumerator();
            else
                return Enumerable.Empty<AdvCompareItem>().GetEnumerator();
        }

        /// <summary>
        /// Hands the conversion for the given user and run option to the inner list.
        /// </summary>
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            return this.Modifies.ToData(User, RunOption);
        }

        /// <summary>
        /// Holds the items of whichever list owns this wrapper, whether that is Modifies, Deficits
        /// or Extras.
        /// </summary>
        public DisposableList<AdvCompareItem> Modifies = new DisposableList<AdvCompareItem>();
    }
    public class AdvCompareList : AdvCompare
    {
        public AdvCompareList(IEnumerator<object> Base, IEnumerator<object> Desc, Type Type)
        {

        }
    }
    /// <summary>
    /// Collection of comparisons, one per key.
    /// </summary>
    public class AdvCompares : Disposable
    {
        public int Count
        {
            get
            {
                if (Items != null)
                    return Items.Count;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Keys ignore case, and a repeated key keeps the first comparison.
        /// </summary>
        Dictionary<string, AdvCompare> Items = new Dictionary<string, AdvCompare>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Yields the stored comparisons in the dictionary's value order, or nothing once the
        /// dictionary is gone.
        /// </summary>
        public IEnumerator<AdvCompare> GetEnumerator()
        {
            if (this.Items != null)
                return this.Items.Values.GetEnumerator();
            else
                return Enumerable.Empty<AdvCompare>().GetEnumerator();
        }
        /// <summary>
        /// A null Compare is ignored, and a null Key makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public void Add(string Key, AdvCompare Compare)
        {
            if (Compare != null)
            {
                if (!this.Items.ContainsKey(Key))
                    this.Items.Add(Key, Compare);
            }
        }
        public override string ToString()
        {
            // Starts from a success result and appends one entry per stored comparison.
            var Result = new ActionResult(ResultType.Success);
            foreach (AdvCompare Compare in this.Items.Values)
            {
                // AdvCompare does not override ToString, so each entry adds only its type name.
                Result.Append(Compare.ToString());
            }
            return Result.ToString();

        }
        /// <summary>
        /// Clears and drops the dictionary once, guarded by the disposed flag; afterwards Count
        /// returns 0 and GetEnumerator yields nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (this.Items != null)
                    {
                        this.Items.Clear();
                        this.Items = null;
                    }
                }
                disposed = true;
            }
            base.Dispose(true);
        }
    }
    /// <summary>
    /// Marker attribute with no members; the AdvCompare constructor compares only properties that
    /// carry it.
    /// </summary>
    class EqualAttribute : Attribute
    {
    }

}
