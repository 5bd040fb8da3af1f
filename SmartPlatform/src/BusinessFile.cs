/*
 * Carries one stored file's metadata and optional content: name, address, type, size, creation,
 * write and access times, attribute flags such as directory, hidden, read-only and system, plus
 * save date, user, web-log reference and a deleted flag. It has no behaviour of its own.
 */
using System;

public class BusinessFile : Disposable
    {
        #region Span Properties"

        public int FileId { get; set; }

        public string FileCode { get; set; }

        public string FileName { get; set; }

        public string FileAddress { get; set; }

        public byte[] FileStream { get; set; }

        public string FileType { get; set; }

        /// <summary>
        /// Size is an int, so it can hold at most 2,147,483,647 bytes.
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

        #endregion
}
