/*
 * Registers, replaces and deletes two print tasks in the "Jobs" folder while their records are
 * kept under the folder given as the first argument, then prints the task names and each record
 * file.
 */
using System;
using System.IO;
using JSON.Libraries.TaskService.Core;
using JSON.Libraries.TaskService.Extension;

// Usage: dotnet run --project example -- <existing record folder>
string recordPath = args[0];
var service = new TaskService();
new AutoRecordExcuteInfo(service, recordPath);

var daily = service.NewTask(Guid.NewGuid(), new PrintTask(Guid.NewGuid()));
service.RegisterTask("Jobs", "Daily", daily);
service.RegisterTask("Jobs", "Weekly", service.NewTask(Guid.NewGuid(), new PrintTask(Guid.NewGuid())));

// Re-registering "Daily" with its own ID and definition replaces the task, so the service raises
// ChangedTask rather than AddedTask.
service.RegisterTask("Jobs", "Daily", service.NewTask(Guid.Parse(daily.Properties["ID"]), new PrintTask(Guid.NewGuid()), daily));
service.DeleteTask("Jobs", "Weekly");

foreach (var task in service.GetAllTasks("Jobs", (t, folder) => t.Name.StartsWith("D")))
{
    Console.WriteLine("Filtered: " + task.Name);
}
foreach (var task in service.GetAllTasks("Jobs", null))
{
    Console.WriteLine("All: " + task.Name);
}
// Lists every .txt file in the record folder, each followed by its content.
foreach (string file in Directory.GetFiles(recordPath, "*.txt"))
{
    Console.WriteLine(Path.GetFileName(file));
    Console.Write(File.ReadAllText(file));
}

class PrintTask : ITask
{
    public PrintTask(Guid scheduleId)
    {
        this.ScheduleId = scheduleId;
    }

    public Guid ScheduleId { get; private set; }
}
