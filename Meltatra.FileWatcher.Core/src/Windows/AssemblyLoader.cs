using System.Reflection;

namespace Meltatra.Windows.Forms
{
    public static class AssemblyLoader
    {
        /// <summary>
        /// Loads a plug-in by its path; its references resolve from the host's folder first.
        /// </summary>
        public static Assembly LoadAssembly(string path)
        {
            return Assembly.LoadFrom(path);
        }
    }
}
