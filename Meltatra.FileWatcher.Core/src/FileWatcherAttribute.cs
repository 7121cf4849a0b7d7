using System;

namespace Meltatra.FileWatcher.Core
{
    /// <summary>
    /// Names a watcher type in the select dialog.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class FileWatcherAttribute : Attribute
    {
        public string Name { get; private set; }
        public string Description { get; private set; }

        public FileWatcherAttribute(string name, string description)
        {
            Name = name;
            Description = description;
        }
    }

    /// <summary>
    /// Marks an assembly whose types are searched for watchers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class AssemblyFileWatcherAttribute : Attribute
    {
    }
}
