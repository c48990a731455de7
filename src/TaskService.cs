using System;
using System.Collections.Generic;

namespace JSON.Libraries.TaskService.Core
{
    /// <summary>
    /// The task service that the extension builds on, held in memory: folders of named tasks,
    /// with an event for each task added, changed or deleted.
    /// </summary>
    public class TaskService
    {
        private readonly Dictionary<string, TaskFolder> folders = new Dictionary<string, TaskFolder>();

        public event EventHandler<AddedTaskEventArgs> AddedTask;

        public event EventHandler<ChangedTaskEventArgs> ChangedTask;

        public event EventHandler<DeletedTaskEventArgs> DeletedTask;

        public TaskDefinition NewTask()
        {
            return new TaskDefinition();
        }

        /// <summary>
        /// The folder is made the first time it is asked for; a null name throws.
        /// </summary>
        public TaskFolder GetFolder(string folderName)
        {
            TaskFolder folder;
            if (!folders.TryGetValue(folderName, out folder))
            {
                folder = new TaskFolder();
                folders.Add(folderName, folder);
            }
            return folder;
        }

        /// <summary>
        /// A task of the same name in the folder is replaced, and ChangedTask is raised instead of AddedTask.
        /// </summary>
        public Task RegisterTask(string folderName, string taskName, TaskDefinition definition)
        {
            TaskFolder folder = GetFolder(folderName);
            Task task = new Task(taskName, definition);
            int index = folder.Tasks.FindIndex(t => t.Name == taskName);
            if (index < 0)
            {
                folder.Tasks.Add(task);
                AddedTask?.Invoke(this, new AddedTaskEventArgs(task));
            }
            else
            {
                folder.Tasks[index] = task;
                ChangedTask?.Invoke(this, new ChangedTaskEventArgs(task));
            }
            return task;
        }

        /// <summary>
        /// A name that isn't in the folder changes nothing and raises nothing.
        /// </summary>
        public void DeleteTask(string folderName, string taskName)
        {
            if (GetFolder(folderName).Tasks.RemoveAll(t => t.Name == taskName) > 0)
            {
                DeletedTask?.Invoke(this, new DeletedTaskEventArgs(taskName));
            }
        }
    }

    public class TaskDefinition
    {
        public TaskDefinition()
        {
            this.Properties = new Dictionary<string, string>();
        }

        public IDictionary<string, string> Properties { get; private set; }
    }

    public class Task
    {
        internal Task(string name, TaskDefinition definition)
        {
            this.Name = name;
            this.Definition = definition;
        }

        public string Name { get; private set; }

        public TaskDefinition Definition { get; private set; }
    }

    public class TaskFolder
    {
        public TaskFolder()
        {
            this.Tasks = new List<Task>();
        }

        public List<Task> Tasks { get; private set; }
    }

    public class AddedTaskEventArgs : EventArgs
    {
        public AddedTaskEventArgs(Task addedTask)
        {
            this.AddedTask = addedTask;
        }

        public Task AddedTask { get; private set; }
    }

    public class ChangedTaskEventArgs : EventArgs
    {
        public ChangedTaskEventArgs(Task changedTask)
        {
            this.ChangedTask = changedTask;
        }

        public Task ChangedTask { get; private set; }
    }

    public class DeletedTaskEventArgs : EventArgs
    {
        public DeletedTaskEventArgs(string deletedTaskName)
        {
            this.DeletedTaskName = deletedTaskName;
        }

        public string DeletedTaskName { get; private set; }
    }
}
