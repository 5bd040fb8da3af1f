/*
 * Collects notification data for a user by running every registered action marked as a
 * notification action. Each action's output is parsed as JSON and added to a single array, keyed
 * by the action's name. GetData runs the actions with a copy of the user and keeps going when one
 * action fails, so the result holds whatever the other actions returned.
 */
using System;
using System.Data;
using System.Text.Json.Serialization;
namespace DormeRo
{
    [ClassProperty(Name = "AdvNotification")]
    public class AdvNotification : BaseNotification
    {
        [JsonIgnore]
        public int UserNotificationId { get; set; }

        [JsonIgnore]
        public int UserId { get; set; }

        [JsonIgnore]
        public int BusinessId { get; set; }

        [JsonIgnore]
        public int ProgramId { get; set; }
        public AdvNotification() { }
        /// <summary>
        /// Loads from Base only when one is given; a null leaves every property at its default.
        /// </summary>
        public AdvNotification(JsonList Base) { if (Base != null) Load(Base); }
        public JsonList GetData(AdvUser User, RunOption RunOption, JsonList BaseDetail)
        {
            JsonList Data = new JsonArray();
            try
            {
                using AdvUser LocalUser = new AdvUser(User);
                foreach (ActionItem OnLoadActionItem in Application.Actions)
                {
                    if (OnLoadActionItem.ActType != null && Array.IndexOf(OnLoadActionItem.ActType, ActionType.Notification) > -1)
                    {
                        try
                        {
                            // Falls back to the user program id when no current program is set for
                            // this run option.
                            int PId = Code.UserProgram;
                            if (User.Program(RunOption)!=null) PId = User.Program(RunOption).ProgramId;
                            using RunOption LoadOption = new RunOption(RunOption, PId, OnLoadActionItem.ActAction, ActType.Load);
                            using Parameters Param = new Parameters();
                            // Each action's output is parsed and stored under the action's name; a
                            // failure in one action is logged and the rest still run.
                            JsonList Result = JsonParser.Parser(Application.Run(LocalUser, LoadOption, OnLoadActionItem.ActAction, Param).ToString(), User.NumberFormat(LoadOption), out ActionMessage Message);
                            // An action whose output parses to null adds nothing, so the returned
                            // array may be empty.
                            if (Result != null)
                                Data.Add(OnLoadActionItem.ActAction, "").Items = Result;
                        }
                        catch (Exception ex) { Application.Savelog(User, RunOption, LogType.SystemError, ResultType.None, OnLoadActionItem.ActAction, "Error Get Notification", ex.Message); }
                    }
                }
            }
            catch(Exception ex) { Application.Savelog(User, RunOption, LogType.SystemError, ResultType.NotificationAddcomplete, "notification", "Error Get Notification", ex.Message); }
            return Data;
        }
        /// <summary>
        /// base.Dispose is always called with true, whatever value disposing has.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}
