using System;
using System.IO;
using Microsoft.Win32.TaskScheduler;

namespace ComUtility
{
    /// <summary>
    /// Windows Task Scheduler tasks in the root folder, through the TaskScheduler package.
    /// </summary>
    public class TaskSchedulerHepler
    {
        public bool IsExists(string taskName)
        {
            using (TaskService service = new TaskService())
            {
                return service.GetTask(taskName) != null;
            }
        }

        /// <summary>
        /// Creates or replaces a task that runs exePath with arguments when the user logs on.
        /// </summary>
        public void CreateLogonTaskScheduler(string userName, string taskName, string exePath, string arguments)
        {
            using (TaskService service = new TaskService())
            {
                TaskDefinition definition = service.NewTask();
                definition.RegistrationInfo.Description = taskName;
                definition.Triggers.Add(new LogonTrigger { UserId = userName });
                definition.Actions.Add(new ExecAction(exePath, arguments, Path.GetDirectoryName(exePath)));
                // The program runs for the whole session, also on a laptop's battery.
                definition.Settings.ExecutionTimeLimit = TimeSpan.Zero;
                definition.Settings.DisallowStartIfOnBatteries = false;
                definition.Settings.StopIfGoingOnBatteries = false;
                service.RootFolder.RegisterTaskDefinition(taskName, definition);
            }
        }

        public void DeleteTask(string taskName)
        {
            using (TaskService service = new TaskService())
            {
                service.RootFolder.DeleteTask(taskName, false);
            }
        }
    }
}
