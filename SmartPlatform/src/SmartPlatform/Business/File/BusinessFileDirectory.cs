/*
 * Holds one directory record: its id, path, name, the id of its parent directory, a save date and
 * a deleted flag. It has no logic of its own.
 */
using System;
using System.Drawing.Imaging;
using System.ComponentModel.DataAnnotations;
namespace SmartPlatform.Business.File
{
    /// <summary>
    /// پروندۀ های سامانه
    /// </summary>
    public class BusinessFileDirectory : Disposable
    {
        public int DirectoryId { get; set; }
        public string DirectoryPath { get; set; }
        public string DirectoryName { get; set; }
        public int ParentDirectoryId { get; set; }
        public DateTime SaveDate { get; set; }
        public bool Deleted { get; set; }
    }
}
