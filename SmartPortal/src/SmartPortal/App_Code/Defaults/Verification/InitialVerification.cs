/*
 * Fills the application's install task list the first time the portal is initialized. When
 * Application.Tasks is null it creates the list and adds six steps in this order: Start,
 * Verification, Save, InstallApplication, InstallProgram, Restart. Later calls find the list
 * already set and leave it as it is. Both paths report InitialStatus.True, so the caller gets the
 * same result whether or not the list was built now.
 */
using System.Web;

namespace SmartPortal.App_Code.Defaults.Verification
{
    public class InitialVerification
    {
        public static InitialResult InitialPortal(AdvUser User, RunOption RunOption)
        {
            // The null check makes the fill happen once; a list that is already set is never
            // replaced or extended here.
            if (Application.Tasks == null)
            {
                Application.Tasks = new ApplicationTasks();

                // Each step reuses the Task variable for a fresh ApplicationTask. TaskTitle holds
                // a "Language." key and TaskAction names the step's action.
                var Task = new ApplicationTask();
                Task.TaskName = "Start";
                Task.TaskTitle = "Language.Start";
                Task.TaskType = TaskType.ActionButton;
                Task.TaskAction = "Start";
                Application.Tasks.Add(Task);

                Task = new ApplicationTask();
                Task.TaskName = "Verification";
                Task.TaskTitle = "Language.Verification";
                Task.TaskType = TaskType.ActionButton;
                Task.TaskAction = "Verification";
                Application.Tasks.Add(Task);

                Task = new ApplicationTask();
                Task.TaskName = "Save";
                Task.TaskTitle = "Language.Save";
                Task.TaskType = TaskType.ActionButton;
                Task.TaskAction = "Save";
                Application.Tasks.Add(Task);

                // A new database gets its first rows from the install data, as the install page's
                // steps of these names read them.
                Task = new ApplicationTask();
                Task.TaskName = "InstallApplication";
                Task.TaskTitle = "Language.InstallApplication";
                // The two install steps are commands that both run ReadData, unlike the action
                // buttons before and after them.
                Task.TaskType = TaskType.Command;
                Task.TaskAction = "ReadData";
                Application.Tasks.Add(Task);

                Task = new ApplicationTask();
                Task.TaskName = "InstallProgram";
                Task.TaskTitle = "Language.InstallProgram";
                Task.TaskType = TaskType.Command;
                Task.TaskAction = "ReadData";
                Application.Tasks.Add(Task);

                Task = new ApplicationTask();
                Task.TaskName = "Restart";
                Task.TaskTitle = "Language.Restart";
                Task.TaskType = TaskType.ActionButton;
                Task.TaskAction = "Restart";
                Application.Tasks.Add(Task);

                return new InitialResult(InitialStatus.True);
            }
            return new InitialResult(InitialStatus.True);
        }
    }
}
