/*
 * Holds symbols in a list that is searched in order by SymbolId. Add ignores a symbol whose id is
 * already present, so the first one added for an id wins. The indexer returns null for an unknown
 * id.
 */
using System.Collections.Generic;

public class Symbols
{
    private List<Symbol> Items = new List<Symbol>();
    public Symbol this[int SymbolId]
    {
        get
        {
            return Items.Find(x => x.SymbolId == SymbolId);
        }
    }
    public void Add(Symbol symbol)
    {
        if (Items.Find(x => x.SymbolId == symbol.SymbolId) == null)
            Items.Add(symbol);
    }
    public List<Symbol> GetSymbols
    {
        get => Items;
    }
    public List<Symbol> FindBySymbolTypeId(int symbolTypeId = -1)
    {
        if (symbolTypeId == -1)
        {
            // The default of -1 returns every symbol except the one with SymbolId 6, whatever its
            // type.
            return Items.FindAll(x => x.SymbolId != 6);
        }
        return Items.FindAll(x => x.SymbolTypeId == symbolTypeId && x.SymbolId != 6);
    }
}
