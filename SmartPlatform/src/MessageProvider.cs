/*
 * Keeps a registry of named message providers and can turn it into an AdvData table. Each provider
 * pairs a name with a BaseOnRun action. Names are compared without regard to case. The registry
 * holds the providers in a disposable dictionary, so the providers are disposed along with it.
 */
using System;
using System.Linq;




public class MessageProvider : BaseProvider
{
    public MessageProvider(string ProviderName,BaseOnRun ProdiverAction):base()
    {
        this.ProviderName=ProviderName;
        this.ProviderAction=ProdiverAction;
    }
}

public class MessageProviders:Disposable
{
    private DisposableDictionary<string,MessageProvider> Items=new DisposableDictionary<string,MessageProvider>(StringComparer.OrdinalIgnoreCase);
    public MessageProvider this[string ProviderName]
    {
        get{
            // Lookup ignores case, and an unknown name gives null instead of throwing.
            if (Items.ContainsKey(ProviderName))
            {
                return Items[ProviderName];
            }
            return null;
        }
    }

    public MessageProvider Add(string ProviderName, BaseOnRun ProviderAction)
    {
        // A name already present, in any case, is refused: the first registration stays and the
        // caller gets null.
        if (!Items.ContainsKey(ProviderName))
        {
            MessageProvider Message = new MessageProvider(ProviderName, ProviderAction);
            Items.Add(ProviderName, Message);
            return Message;
        }

        return null;
    }

    public MessageProvider First()
    {
        if(Items.Count>0)
        {
            return Items.First().Value;
        }
        return null;
    }
    
    public AdvData ToData(AdvUser User,RunOption RunOption)
    {
        AdvData Data=new AdvData();
        try
        {
            int Row=0;
            // Row numbers run 0, 1, 2 and so on, in the dictionary's enumeration order.
            foreach (MessageProvider Item in Items.Values)
            {
                // Each provider becomes one AdvDataRow built from the provider object and its row
                // number.
                Data.Table.Add(new AdvDataRow(Item,Row++));
            }
            Data.SqlResult.ResultType=ResultType.Success;
        }
        catch (System.Exception ex)
        {
            Application.Savelog(User,RunOption,LogType.Error,ResultType.Failed,"",Application.Message(Messages.ErrorConvertData),ex.Message);
            Data.SqlResult=new SqlResult(ResultType.Error,-1,ex.Message);
        }
        return Data;
    }
}
