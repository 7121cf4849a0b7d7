using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests
{
    static class Wait
    {
        /// <summary>
        /// Polls the condition until it holds or the time runs out; gives its last answer.
        /// </summary>
        public static bool Until(Func<bool> condition, int milliseconds = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        /// <summary>
        /// Puts a whole file into a watched folder at once, so no scan sees it half written.
        /// </summary>
        public static void Drop(string folder, string name, params string[] lines)
        {
            string temp = Path.GetTempFileName();
            File.WriteAllLines(temp, lines);
            File.Move(temp, Path.Combine(folder, name));
        }

        public static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "t" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
