/*
 * Holds one file record: its id, code, name, address, raw content bytes, type and size, file
 * timestamps and attribute flags, and the saving user, web log id, save date and deleted flag. It
 * is a property bag with no logic of its own beyond what Disposable adds.
 */
#pragma warning disable CS8602 // Dereference of a possibly null reference.
using Microsoft.AspNetCore.Http.Features;
using System;
using System.Collections.Specialized;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.Net.Sockets;
using static System.Collections.Specialized.BitVector32;
namespace SmartPlatform.Business.File
{
    /// <summary>
    /// فایل ها
    /// </summary>
    public class BusinessFile : Disposable
    {
        public int FileId { get; set; }
        public string FileCode { get; set; }
        public string FileName { get; set; }
        public string FileAddress { get; set; }
        /// <summary>
        /// The whole file content is held in memory as bytes, not as a stream.
        /// </summary>
        public byte[] FileStream { get; set; }
        public string FileType { get; set; }
        /// <summary>
        /// This is an int, so sizes past int.MaxValue cannot be stored.
        /// </summary>
        public int FileSize { get; set; }
        public DateTime FileCreation { get; set; }
        public DateTime FileLastWrite { get; set; }
        public DateTime FileLastAccess { get; set; }
        public bool FileIsDirectory { get; set; }
        public bool FileIsOffline { get; set; }
        public bool FileIsHidden { get; set; }
        public bool FileIsReadonly { get; set; }
        public bool FileIsArchive { get; set; }
        public bool FileIsSystem { get; set; }
        public bool FileIsTemporary { get; set; }
        public DateTime SaveDate { get; set; }
        public int UserId { get; set; }
        public int WebLogId { get; set; }
        public bool Deleted { get; set; }
    }
}
