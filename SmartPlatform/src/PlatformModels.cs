/*
 * Stores PlatformModel items and looks them up by model name, ignoring case, behind the BaseModels
 * interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PlatformModels : BaseModels
{

    #region PlatformModels

    private DisposableList<PlatformModel> Items = new DisposableList<PlatformModel>();

    public override BaseModel this[int Index]
    {
        // An index out of range returns null instead of throwing.
        get { return (Items != null && Index >= 0 && Index < Items.Count) ? Items[Index] : null; }
    }

    public override BaseModel this[string ModelName]
    {
        get { return GetByName(ModelName); }
    }

    public override int Count
    {
        get { return Items != null ? Items.Count : 0; }
    }

    public PlatformModel GetByName(string ModelName)
    {
        // Null entries are skipped, and with duplicate names the first match wins.
        return Items.FirstOrDefault(x => x != null && string.Equals(x.ModelName, ModelName, StringComparison.OrdinalIgnoreCase));
    }

    public override BaseModel Add(BaseModel Base)
    {
        // The argument is wrapped in a new PlatformModel, so the returned object is not the stored
        // instance. Null is ignored.
        if (Base != null)
            Items.Add(new PlatformModel(Base));
        return Base;
    }

    public PlatformModel Add(PlatformModel Base)
    {
        if (Base != null)
            Items.Add(Base);
        return Base;
    }

    public override BaseModel Add(string ModelSchema, string ModelName, string ModelScript, DataModelType ModelType)
    {
        return Add(new PlatformModel
        {
            ModelSchema = ModelSchema,
            ModelName = ModelName,
            ModelScript = ModelScript,
            ModelType = ModelType
        });
    }

    public override void Clear()
    {
        if (Items != null)
            Items.Clear();
    }

    public override IEnumerator<BaseModel> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();
        // A null list yields an empty enumeration.
        return Enumerable.Empty<BaseModel>().GetEnumerator();
    }

    public override void Remove(string ModelName)
    {
        // Only the first item with a matching name is removed, and an unknown name does nothing.
        PlatformModel Model = GetByName(ModelName);
        if (Model != null)
            Items.Remove(Model);
    }

    #endregion
}
