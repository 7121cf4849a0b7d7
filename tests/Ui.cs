/*
 * Drives Windows Forms under test through reflection: Get reads a field by name, Call runs a
 * method found anywhere up the class chain, Dismissing closes message boxes raised during an
 * action, and Pump keeps the message loop running while Wait.Until polls. Dismissing's timer ticks
 * only while a message loop runs, such as the one a modal box starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Reaches a form's designer fields and handlers, as a user's clicks would.
    /// </summary>
    static class Ui
    {
        public static T Get<T>(object owner, string name)
        {
            // Finds non-public fields only when the owner's own class declares them; a missing
            // name makes GetValue fail on null.
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static object Call(object owner, string name, params object[] args)
        {
            // DeclaredOnly sees each level's own methods, so walking base types finds private
            // parent handlers; the most derived match wins.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (method != null)
                {
                    try
                    {
                        return method.Invoke(owner, args);
                    }
                    catch (TargetInvocationException ex)
                    {
                        // Rethrows the method's own exception instead of the reflection wrapper.
                        throw ex.InnerException;
                    }
                }
            }
            throw new MissingMethodException(owner.GetType().Name, name);
        }

        /// <summary>
        /// Runs the action, closing each message box it shows; gives their captions.
        /// </summary>
        public static List<string> Dismissing(Action action)
        {
            List<string> shown = new List<string>();
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    // ToArray copies the matches first because Close changes OpenForms during the
                    // loop.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
                    {
                        shown.Add(box.Text);
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            return shown;
        }

        /// <summary>
        /// Lets the form's message loop run (invokes, timers) while waiting for the condition.
        /// </summary>
        public static bool Pump(Func<bool> condition, int milliseconds = 10000)
        {
            // DoEvents runs before each check, so pending invokes and ticks are handled between
            // polls.
            return Wait.Until(() => { Application.DoEvents(); return condition(); }, milliseconds);
        }
    }
}
