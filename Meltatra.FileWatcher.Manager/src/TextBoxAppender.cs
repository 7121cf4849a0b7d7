namespace Meltatra.FileWatcher.Manager
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using log4net.Appender;
    using log4net.Core;

    /// <summary>
    /// log4net appender that writes rendered events into a WinForms TextBox. It can be called from
    /// any thread.
    /// </summary>
    public class TextBoxAppender : AppenderSkeleton
    {
        private TextBox _TextBox;

        public int MaxLine { get; set; }
        public bool AppendToTop { get; set; }

        private object _SyncRoot = new object();

        public TextBoxAppender(TextBox textBox)
        {
            _TextBox = textBox;
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        protected override void Append(LoggingEvent loggingEvent)
        {
            var log = RenderLoggingEvent(loggingEvent);

            Append(log);
        }

        private void Append(string log)
        {
            // Controls may only be touched on their owning thread. Calls from other threads are
            // posted to the UI thread and re-enter this method there.
            if (_TextBox.InvokeRequired)
            {
                _TextBox.BeginInvoke(new Action(() =>
                {
                    Append(log);
                }));
                return;
            }

            // Appends are serialised so the append-then-trim sequence stays whole. With
            // AppendToTop the newest text goes first, so trimming from the end drops the oldest.
            lock (_SyncRoot)
            {
                _TextBox.Text = AppendToTop ? log + _TextBox.Text : _TextBox.Text + log;

                List<string> lines = _TextBox.Lines.ToList();

                // MaxLine of zero or less turns trimming off. Because the test is >=, trimming
                // leaves MaxLine - 1 lines. For example, with MaxLine 100 and 100 lines, one line
                // is removed, leaving 99.
                while (MaxLine > 0 && lines.Count >= MaxLine)
                {
                    if (AppendToTop)
                    {
                        lines.RemoveAt(lines.Count - 1);
                    }
                    else
                    {
                        lines.RemoveAt(0);
                    }
                }

                // Joined as the Lines setter does on Windows; Mono's setter drops a trailing empty
                // line, which would run the next entry onto the last one.
                _TextBox.Text = string.Join(Environment.NewLine, lines);

                if (!AppendToTop)
                {
                    // Moves the caret to the end so the newest text stays in view.
                    _TextBox.SelectionStart = _TextBox.TextLength;
                    _TextBox.ScrollToCaret();
                }
            }
        }
    }
}
