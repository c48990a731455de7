/*
 * Checks the extension methods and the recorder against an in-memory service: NewTask must fill a
 * definition from a task's runtime type and reuse a given one, GetAllTasks must filter by task and
 * folder name, and the recorder must write, rewrite and delete a text file as a task is added,
 * changed and deleted.
 */
using System;
using System.IO;
using System.Linq;
using JSON.Libraries.TaskService.Core;
using JSON.Libraries.TaskService.Extension;
using Xunit;

namespace JSON.Libraries.TaskService.Tests
{
    public class TaskServiceExtentTests
    {
        private class SampleTask : ITask
        {
            public Guid ScheduleId { get; set; }
        }

        [Fact]
        public void NewTask_FillsPropertiesFromRuntimeType()
        {
            var service = new Core.TaskService();
            var task = new SampleTask { ScheduleId = Guid.NewGuid() };
            var id = Guid.NewGuid();

            var def = service.NewTask(id, task);
            Assert.Equal(id.ToString(), def.Properties["ID"]);
            Assert.Equal(typeof(SampleTask).Assembly.Location, def.Properties["AssemblyFile"]);
            Assert.Equal(typeof(SampleTask).AssemblyQualifiedName, def.Properties["Assembly"]);
            Assert.Equal(typeof(SampleTask).FullName, def.Properties["Class"]);
            Assert.Equal(task.ScheduleId.ToString(), def.Properties["ScheduleId"]);

            var old = service.NewTask();
            old.Properties["Other"] = "kept";
            // Passing an existing definition must return that same instance, overwriting keys such
            // as ID while leaving others like "Other" in place.
            Assert.Same(old, service.NewTask(id, task, old));
            Assert.Equal("kept", old.Properties["Other"]);
            Assert.Equal(id.ToString(), old.Properties["ID"]);
        }

        [Fact]
        public void GetAllTasks_FiltersListsAllOrGivesNull()
        {
            var service = new Core.TaskService();
            service.RegisterTask("F", "A", service.NewTask());
            service.RegisterTask("F", "B", service.NewTask());

            // The filter gets both the task and its folder name; only B passes.
            var filtered = service.GetAllTasks("F", (t, folder) => t.Name == "B" && folder == "F");
            Assert.Equal(new[] { "B" }, filtered.Select(t => t.Name));
            Assert.Equal(new[] { "A", "B" }, service.GetAllTasks("F", null).Select(t => t.Name));
            // A null folder name yields null rather than an empty sequence.
            Assert.Null(service.GetAllTasks(null, null));
        }

        [Fact]
        public void AutoRecordExcuteInfo_FollowsAddChangeDelete()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                var service = new Core.TaskService();
                new AutoRecordExcuteInfo(service, dir);
                string file = Path.Combine(dir, "Daily.txt");

                var def = service.NewTask();
                def.Properties["ID"] = "1";
                def.Properties["Class"] = "C";
                service.RegisterTask("F", "Daily", def);
                // Each property becomes one "key:value" line in the file named after the task, in
                // the order the keys were added.
                Assert.Equal(new[] { "ID:1", "Class:C" }, File.ReadAllLines(file));

                var changed = service.NewTask();
                changed.Properties["ID"] = "2";
                service.RegisterTask("F", "Daily", changed);
                // A change rewrites the whole file, so the ID:1 and Class:C lines are gone.
                Assert.Equal(new[] { "ID:2" }, File.ReadAllLines(file));

                service.DeleteTask("F", "Daily");
                Assert.False(File.Exists(file));
            }
            finally
            {
                // The temporary folder is removed even when an assertion fails.
                Directory.Delete(dir, true);
            }
        }
    }
}
