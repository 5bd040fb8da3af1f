/*
 * Describes one directory record with path, name, a parent directory id for nesting, save date and
 * a deleted flag, and has no behaviour of its own.
 */
using System;

public class BusinessFileDirectory : Disposable
    {
        #region Span Properties"

        public int DirectoryId { get; set; }

        public string DirectoryPath { get; set; }

        public string DirectoryName { get; set; }

        public int ParentDirectoryId { get; set; }

        public DateTime SaveDate { get; set; }

        public bool Deleted { get; set; }

        #endregion
}
