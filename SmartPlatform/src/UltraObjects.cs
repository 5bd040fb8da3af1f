/*
 * Holds named page objects in a dictionary keyed by lowercased name with case-insensitive
 * ordering, so enumeration and GetDetail visit them alphabetically regardless of case. Adding an
 * existing name updates the stored item instead of inserting a second one, and GetByCode finds
 * items by ObjectCode through a linear scan. GetDetail turns the items into a JSON list, filtered
 * by the user's view rights on the current program unless the user is in the admin group.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Text.Json.Serialization;

public class UltraObjects : Disposable
{
	#region Attribute
	// Attribute: List Data
	SortedDictionary<string, UltraObjectItem> Items = new SortedDictionary<string, UltraObjectItem>(StringComparer.OrdinalIgnoreCase);
	#endregion

	#region Enumerator
	// Using: Enumerator Handler
	public IEnumerator<UltraObjectItem> GetEnumerator()
	{
		if (Items != null) return Items.Values.GetEnumerator();
		return Enumerable.Empty<UltraObjectItem>().GetEnumerator();
	}
    #endregion

    #region Property

    // Get: Item Count
    [JsonIgnore]
    [LoadIgnore]
    public int Count
    {
        get
        {
            if (Items != null) return Items.Count;
            return 0;
        }
    }

    // Get: Object Item by Name
    public UltraObjectItem this[string Name]
	{
		get
		{
            if (Items.ContainsKey(Name.ToLower()))
            {
                return Items[Name.ToLower()];
            }
            else
            {
                return null;
            }
		}
		set
		{
			// Only an existing entry's ObjectName and ObjectRun change; an unknown name is
			// ignored, and the key stays as it was, so the item is still found under its old name.
			UltraObjectItem item = this[Name.ToLower()];
			if (item != null)
			{
				item.ObjectName = value.ObjectName;
				item.ObjectRun = value.ObjectRun;
			}
		}
	}

    // Get: Object Item by Code
    public UltraObjectItem GetByCode(string ObjectCode)
    {
        foreach (UltraObjectItem objectItem in this.Items.Values)
        {
            // Returns the first match in key order, or null.
            if (string.Equals(objectItem.ObjectCode, ObjectCode, StringComparison.OrdinalIgnoreCase))
            {
                return objectItem;
            }
        }
        return null;        
    }
    #endregion

    #region Handler
    // Remove: Selecte Index
    private ComponentType[] RemoveAt(ComponentType[] arr, int index)
    {
        // Shifts elements left from index and drops the last slot, e.g. [A,B,C] at 1 gives [A,C];
        // the passed array is shifted in place before the resized array is returned.
        for (int i = index; i < arr.Length - 1; i++)
        {
            arr[i] = arr[i + 1];
        }

        Array.Resize(ref arr, arr.Length - 1);

        return arr;
    }

    // Using: Add Item
    public UltraObjectItem Add(UltraObjectItem Base)
	{
        // For an existing name the stored object is kept and takes the name and run from a copy of
        // Base, so the returned Base is not the stored item in that case.
        if (!Items.ContainsKey(Base.ObjectName))
        {
            this.Items.Add(Base.ObjectName.ToLower(), Base);
        }
        else
        {
            this[Base.ObjectName.ToLower()] = new UltraObjectItem(Base);
        }
		return Base;
	}

	// Using: Add Item
	public UltraObjectItem Add(UltraObjectType Type, BaseOnPage ObjectRun, string ObjectCode, int Priority)
	{
		// The enum name becomes the object name, so one item is kept per type.
		return Add(new UltraObjectItem(Type.ToString(), ObjectRun, ObjectCode, Priority));
	}

	// Using: Remove Item
	public void Remove(string ObjectName)
	{
		UltraObjectItem Item = this[ObjectName];
		if (Item != null)
		{
			this.Items.Remove(ObjectName.ToLower(), out Item);
		}
	}

	// Using: Clear Objects
	public void Clear()
	{
		this.Items.Clear();
	}
    #endregion

    #region Load - Get Detail
    //Using: Load Detail
    public JsonList GetDetail(AdvUser User, RunOption RunOption, ComponentType ActType)
	{
		JsonList List = new JsonArray();

		try
		{
			// Code.UserProgram is used when the user has no current program.
			int ProgramId = Code.UserProgram;
			
			if (User.Program(RunOption) != null)
			{
				ProgramId = User.Program(RunOption).ProgramId;
			}

			foreach (UltraObjectItem Item in this.Items.Values)
			{
				// Check Data
				if (!User.IsAdminGroup)
				{
					ActionItem Action = Application.Actions[ProgramId, Item.ObjectName];
					if (Action != null)
					{
						var acs = ProgramAccessHandler.Load(User, RunOption, Action);
						if (acs.CanView == true)
						{
							JsonItem Entry = List.Add(Item.ObjectName, Item.ObjectName);
							Entry.Items = new JsonArray();
							Entry.Items.Add("ObjectName", Item.ObjectName);
							// The title is the user's language string looked up with the object
							// name as key.
							Entry.Items.Add("ObjectTitle", User.Language.GetString(Item.ObjectName));
						}
					}
				}
				else
				{
					JsonItem Entry = List.Add(Item.ObjectName, Item.ObjectName);
					Entry.Items = new JsonArray();
					Entry.Items.Add("ObjectName", Item.ObjectName);
					Entry.Items.Add("ObjectTitle", User.Language.GetString(Item.ObjectName));
				}
			}
		}
		catch (Exception ex)
		{
			// Error: Get Pages
			Application.Savelog(User, RunOption, LogType.Access, ResultType.Exception, "GetDetail", "Error in Get Detail", ex.Message);
		}

		// After an exception the error is logged and the entries gathered so far are returned.
		return List;
	}
    #endregion

    #region Dispose
    protected override void Dispose(bool disposing)
	{
		if (!this.disposed)
		{
			if (disposing)
			{
				if (Items != null && Items.Count > 0)
				{
					// After this Count reads 0 and enumeration yields nothing.
					Items.Clear();
				}

				Items = null;
			}

			this.disposed = true;
		}
	}
	#endregion
}
