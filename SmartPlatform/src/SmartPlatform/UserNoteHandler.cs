/*
 * Stores and pages the free-form notes a user keeps in UserNotes. Loads returns one page of a
 * user's undeleted notes, newest NoteDate first. SaveNote inserts a note for the calling user,
 * stamped with the database server's time.
 */
using System;

using Smart;

namespace SmartPlatform
{
    public static class UserNoteHandler
    {
        public static AdvData Loads(AdvUser User, RunOption RunOption, int UserId, int PageIndex)
        {
            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            using (SqlPaging Paging = new SqlPaging(PageIndex, Application.MaxRowCount))
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, Paging, "Select * From UserNotes where (UserId=" + SqlOption.AddParameter(UserId) + ")and(Deleted=0) Order by NoteDate desc");
        }

        public static SqlResult SaveNote(AdvUser User,RunOption RunOption, UserNoteType NoteType, string NoteCategory, string NoteName, string NoteText,string NoteTag)
        {
            using (JsonList ADetail = new JsonObject())
            {
                ADetail.Add("UserId", User.UserId, FieldType.Number);
                ADetail.Add("NoteType", ((int)NoteType).ToString());
                ADetail.Add("NoteCategory", NoteCategory);
                ADetail.Add("NoteName", NoteName);
                ADetail.Add("NoteText", NoteText);
                ADetail.Add("NoteTag", NoteTag);
                // FieldType.NoQuote passes getdate() as written, so NoteDate takes the database
                // server's clock rather than the application's.
                ADetail.Add("NoteDate", "getdate()", FieldType.NoQuote);
                ADetail.Add("Deleted", false, FieldType.Boolean);
                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                {
                    SqlOption.LogSave = false;
                    // The insert names UserNoteId as its key column, and the resulting SqlResult
                    // is returned unchanged.
                    return Application.Query.ProInsert(User, RunOption, SqlOption, "UserNotes", ADetail, "UserNoteId");
                }
            }
        }
    }
}
