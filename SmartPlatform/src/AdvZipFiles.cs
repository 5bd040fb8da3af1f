/// Zip file list
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using System.Linq;

public class AdvZipFiles : Disposable
{
    #region "Properties"

    /// <summary>
    /// Holds the files added through Add.
    /// </summary>
    DisposableList<AdvZipFile> Items = new DisposableList<AdvZipFile>();
    /// <summary>
    /// Returns 0 instead of throwing when the list is null.
    /// </summary>
    public int Count
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            return 0;
        }
    }
    #endregion

    #region "Constructors / Destructors"
    public AdvZipFiles()
    {
    }
    #endregion

    #region "Methods"
    /// <summary>
    /// A null file is ignored but still returned, so the caller always gets back what it passed in.
    /// </summary>
    public AdvZipFile Add(AdvZipFile File) {

        if (File != null) { Items.Add(File); }
        return File;
    }
    /// <summary>
    /// Lets foreach walk the files directly. A null list gives an empty sequence instead of an
    /// exception.
    /// </summary>
    public System.Collections.Generic.IEnumerator<AdvZipFile> GetEnumerator()
    {
        if (Items != null) { return Items.GetEnumerator(); }
        return Enumerable.Empty<AdvZipFile>().GetEnumerator();
    }

    #endregion
}
