/*
 * Saves and restores the chosen watcher as XML. The file names the watcher's assembly file and
 * type, and holds one Property element for each writable property, converted by that property's
 * TypeConverter in the invariant culture. Load loads the assembly from the Watchers folder,
 * creates the type with its parameterless constructor and sets each stored property the type still
 * has.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml;
using Meltatra.Windows.Forms;

namespace Meltatra.FileWatcher.Core
{
    /// <summary>
    /// Where the host and its watcher plug-ins live, and the chosen watcher with its settings,
    /// kept in FileWatcher.xml beside the host.
    /// </summary>
    public static class FileWatcherManager
    {
        public static string StartupPath
        {
            // BaseDirectory usually ends with a separator; trimming it keeps the later
            // Path.Combine results free of doubled separators.
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
        }

        public static string WatcherPath
        {
            get { return Path.Combine(StartupPath, "Watchers"); }
        }

        public static string SettingPath
        {
            get { return Path.Combine(StartupPath, "FileWatcher.xml"); }
        }

        public static void Save(FileWatcherBase watcher)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("FileWatcher");
            // Only the file name is stored, and Load looks for it under WatcherPath, so the
            // watcher's assembly must sit in that folder.
            root.SetAttribute("Assembly", Path.GetFileName(watcher.GetType().Assembly.Location));
            root.SetAttribute("Type", watcher.GetType().FullName);
            doc.AppendChild(root);

            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(watcher))
            {
                // Read-only properties are skipped because Load could not set them.
                if (property.IsReadOnly) continue;

                XmlElement element = doc.CreateElement("Property");
                element.SetAttribute("Name", property.Name);
                // The invariant culture makes a value such as ScanInterval read back the same
                // under any regional settings; a null converts to an empty element.
                element.InnerText = property.Converter.ConvertToInvariantString(property.GetValue(watcher)) ?? "";
                root.AppendChild(element);
            }

            doc.Save(SettingPath);
        }

        /// <summary>
        /// Gives the saved watcher with its settings, or null when none was saved.
        /// </summary>
        public static FileWatcherBase Load()
        {
            if (!File.Exists(SettingPath)) return null;

            XmlDocument doc = new XmlDocument();
            doc.Load(SettingPath);

            Assembly assembly = AssemblyLoader.LoadAssembly(Path.Combine(WatcherPath, doc.DocumentElement.GetAttribute("Assembly")));
            // Passing true makes GetType throw when the type is not found, instead of returning
            // null.
            FileWatcherBase watcher = (FileWatcherBase)Activator.CreateInstance(assembly.GetType(doc.DocumentElement.GetAttribute("Type"), true));
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(watcher);

            foreach (XmlElement element in doc.DocumentElement.SelectNodes("Property"))
            {
                PropertyDescriptor property = properties[element.GetAttribute("Name")];

                // Saved names the type no longer has are skipped, and properties with no element
                // keep their defaults.
                if (property != null)
                {
                    property.SetValue(watcher, property.Converter.ConvertFromInvariantString(element.InnerText));
                }
            }

            return watcher;
        }
    }
}
