/*
 * Mirrors each task definition's string properties into one text file per task under a record
 * folder, and keeps those files in step through handlers on the task service's add, change and
 * delete events. Files are named after the task name plus ".txt", so the writer and the deleter
 * address the same file. The static extensions stamp a definition with properties describing an
 * ITask's runtime type, and list a folder's tasks through an optional filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace JSON.Libraries.TaskService.Extension
{

    /// <summary>
    /// NewTask reads only ScheduleId and stores it as the "ScheduleId" property.
    /// </summary>
    public interface ITask
    {

        Guid ScheduleId { get; }
    }

    public class AutoRecordExcuteInfo
    {
        /// <summary>
        /// Subscribes in the constructor, so tasks added before this instance exists are never
        /// recorded; no handler is ever detached.
        /// </summary>
        public AutoRecordExcuteInfo(JSON.Libraries.TaskService.Core.TaskService taskService, string recordPath)
        {
            this.RecordPath = recordPath;
            taskService.AddedTask += new EventHandler<JSON.Libraries.TaskService.Core.AddedTaskEventArgs>(taskService_AddedTask);
            taskService.ChangedTask += new EventHandler<JSON.Libraries.TaskService.Core.ChangedTaskEventArgs>(taskService_ChangedTask);
            taskService.DeletedTask += new EventHandler<JSON.Libraries.TaskService.Core.DeletedTaskEventArgs>(taskService_DeletedTask);
        }

        void taskService_DeletedTask(object sender, JSON.Libraries.TaskService.Core.DeletedTaskEventArgs e)
        {
            // The path is built exactly as in Saveproperties; a missing file is simply skipped.
            string filepath = Path.Combine(RecordPath, e.DeletedTaskName + ".txt");
            if (File.Exists(filepath))
            {
                File.Delete(filepath);
            }
        }

        void taskService_ChangedTask(object sender, Core.ChangedTaskEventArgs e)
        {
            Saveproperties(e.ChangedTask); 
        }

        public string RecordPath { get; private set; }

        void taskService_AddedTask(object sender, JSON.Libraries.TaskService.Core.AddedTaskEventArgs e)
        {
            Saveproperties(e.AddedTask);
        }

        /// <summary>
        /// Writes one "key:value" line per property, overwriting any earlier file; properties ID=7
        /// and Class=A give the lines "ID:7" and "Class:A". Null Properties writes nothing and
        /// leaves an old file in place. The RecordPath folder must already exist.
        /// </summary>
        private void Saveproperties(JSON.Libraries.TaskService.Core.Task task)
        {
            if (task.Definition.Properties != null)
            {
                string path = Path.Combine(RecordPath, task.Name + ".txt");

                    StringBuilder text = new StringBuilder();
                    foreach (KeyValuePair<string, string> item in task.Definition.Properties)
                    {
                        text.Append(item.Key).Append(":").Append(item.Value);
                        text.Append(Environment.NewLine);
                    }
                    File.WriteAllText(path, text.ToString());

            }
        }
    }


    public static class TaskServiceExtent
    {
        /// <summary>
        ///  新建任务
        /// </summary>
        /// <param name="taskID">自己设置的任务ID 防止重复任务</param>
        /// <param name="oldTaskDef">已有任务定义</param>
        public static JSON.Libraries.TaskService.Core.TaskDefinition NewTask(this JSON.Libraries.TaskService.Core.TaskService taskService, Guid taskID, ITask task, JSON.Libraries.TaskService.Core.TaskDefinition oldTaskDef = null)
        {
            
            JSON.Libraries.TaskService.Core.TaskDefinition def;
            // Passing oldTaskDef edits that definition in place, overwriting these five keys on
            // every call.
            if (oldTaskDef == null)
            {
                def = taskService.NewTask();
            }
            else
            {
                def = oldTaskDef;
            }
            def.Properties["ID"] = taskID.ToString();
            def.Properties["AssemblyFile"] = task.GetType().Assembly.Location;
            // Holds the assembly-qualified type name, while "AssemblyFile" holds the assembly's
            // file location.
            def.Properties["Assembly"] = task.GetType().AssemblyQualifiedName;
            def.Properties["Class"] = task.GetType().FullName;
            def.Properties["ScheduleId"] = task.ScheduleId.ToString();
            
            return def;
        }
            
   

        /// <summary>
        /// Keeps tasks for which taskHand(task, folderName) is true, or all tasks when taskHand is
        /// null; any exception, such as a failed folder lookup, returns null rather than an empty
        /// list.
        /// </summary>
        public static IList<JSON.Libraries.TaskService.Core.Task> GetAllTasks(this JSON.Libraries.TaskService.Core.TaskService taskService, string folderName, Func<Core.Task,string,bool> taskHand)
        {
            try
            {
                IList<Core.Task> tasks = new List<Core.Task>();

                var Folder = taskService.GetFolder(folderName);

                for (int i = 0; i < Folder.Tasks.Count; i++)
                {
                    var task = Folder.Tasks[i];
                    if (taskHand != null)
                    {
                        if (taskHand(task, folderName))
                        {
                            tasks.Add(task);
                        }
                    }
                    else
                    {
                        tasks.Add(task);
                    }
                }
                return tasks;
            }
            catch
            {
                return null;
            }
        }
    }
}
