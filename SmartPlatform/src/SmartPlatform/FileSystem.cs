/*
 * Defines the storage contract for the platform's file handling: abstract, path-based operations
 * for folders, files, reading, writing and saving. The only shared state is a base folder and a
 * root directory string. FileDataBase overrides each abstract member shown here and answers them
 * from stored records.
 */
using System.IO;
using System.Web;

namespace SmartPlatform
{
    public abstract class FileSystem : FileSystemBase
    {
        /// <summary>
        /// BaseAddress is wrapped in a DirectoryInfo, which throws for null or empty text, so both
        /// arguments must be given.
        /// </summary>
        protected FileSystem(string BaseAddress, string RootDirectory)
        {
            this.BaseAddress = new DirectoryInfo(BaseAddress);
            this.RootDirectory = RootDirectory;
        }
        /// <summary>
        /// Visible only to subclasses.
        /// </summary>
        protected DirectoryInfo BaseAddress { get; set; }
        /// <summary>
        /// The constructor always overwrites this "/files/" default with its RootDirectory
        /// argument.
        /// </summary>
        public string RootDirectory { get; set; } = "/files/";
        public BaseOnValidationDirectory OnValidateDirectory { get; set; }

        /// <summary>
        /// The existence checks answer with a plain bool, and FileDataBase returns false both for a
        /// missing item and after a logged error.
        /// </summary>
        public abstract bool DirectoryExists(AdvUser User, RunOption RunOption, string path);
        public abstract bool Exists(AdvUser User, RunOption RunOption, string path);
        public abstract DirectoryInfo CreateDirectory(AdvUser User, RunOption RunOption, string path);
        public abstract AdvDirectories Directories(AdvUser User, RunOption RunOption, string path, string Pattern, int Level = 1);
        public abstract AdvResult CopyDirectory(AdvUser User, RunOption RunOption, string Oldpath, string NewPath);
        public abstract AdvFiles Files(AdvUser User, RunOption RunOption, string path, string FileName, System.IO.SearchOption SearchOption);
        public abstract AdvResult Delete(AdvUser User, RunOption RunOption, string Path);
        public abstract AdvResult Copy(AdvUser User, RunOption RunOption, string OldPath, string NewPath);
        public abstract AdvResult Move(AdvUser User, RunOption RunOption, string OldPath, string NewPath);
        public abstract AdvResult Rename(AdvUser User, RunOption RunOption, string OldPath, string NewPath);
        /// <summary>
        /// Upload reports its outcome as JSON text inside the ActionResult and passes a location
        /// out through FileAddress; FileDataBase puts the target folder there.
        /// </summary>
        public abstract ActionResult Upload(AdvUser User, RunOption RunOption, byte[] Bytes, out string FileAddress, JsonList BaseDetail);

        public abstract AdvFile FileInfo(AdvUser User, RunOption RunOption, string Path);
        public abstract Stream Open(AdvUser User, RunOption RunOption, string Path, FileMode FileMode);

        public abstract string ReadText(AdvUser User, RunOption RunOption, string Path);
        public abstract byte[] ReadBytes(AdvUser User, RunOption RunOption, string Path);
        public abstract AdvResult WriteText(AdvUser User, RunOption RunOption, string Path, string Data);
        public abstract AdvResult Write(AdvUser User, RunOption RunOption, string Path, byte[] Data, bool Append);
        public abstract AdvResult WriteAsync(AdvUser User, RunOption RunOption, string Path, byte[] Data);

        public abstract ActionResult OpenFile(AdvUser User, RunOption RunOption, string PageAddress, ActionCache ActionCache, out ActionMessage Message);

        /// <summary>
        /// The ActionResult overload is the text form; FileDataBase encodes it and forwards it to
        /// the byte overload, which alone handles folder creation, cache clearing and the upload
        /// action.
        /// </summary>
        public abstract AdvResult SaveFile(AdvUser User, RunOption RunOption, ActionResult Contents, string FileAddress, bool CreateDirectory = false, bool ClearCache = false, bool OnUpload = true, bool Append = false);
        public abstract AdvResult SaveFile(AdvUser User, RunOption RunOption, byte[] bytes, string FileAddress, Parameters BaseDetail, bool CreateDirectory = false, bool ClearCache = false, bool OnUpload = true, bool Append = false);
        public abstract AdvResult SaveHistory(AdvUser User, RunOption RunOption, string FileName);

    }
}
