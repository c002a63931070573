/*
 * Holds the data for a clickable command: display text, shortcut label, screen rectangle, font
 * size, tooltip and an arbitrary tag, plus two callback slots. A new instance gets a shared no-op
 * Click handler and has its shortcut marked as using CTRL. Dispose clears the callbacks and tag
 * and stops the finalizer from running.
 */
using System;
using System.Drawing;

namespace brimeLio.Utilities
{
    public class CommandBase : IDisposable
    {
        /// <summary>
        /// Shared no-op handler, so Click can be invoked without a null check until Dispose sets it
        /// to null.
        /// </summary>
        private static DelegateBase.GenericArgumentDelegate<CommandBase> dummyClick = (CommandBase s) => { };

        public DelegateBase.GenericNoArgumentDelegate DirectClick { get; set; }
        public DelegateBase.GenericArgumentDelegate<CommandBase> Click { get; set; }
        public string Text { get; set; }
        public string AdditionalText { get; set; }
        public bool Flicker { get; set; }
        public Rectangle Rectangle { get; set; }
        public string ShortcutText { get; set; }
        public bool ShortcutHaveCTRL { get; set; }
        public int? FontSize { get; set; }
        public string Tip { get; set; }

        public CommandBase()
        {
            Click = dummyClick;
            Flicker = false;
            ShortcutHaveCTRL = true;
        }

        public CommandBase(string text)
            : this()
        {
            Text = text;
        }

        public object Tag { get; set; }

        public T TypedTag<T>()
        {
            // If Tag holds a string, TypedTag<int>() returns 0 rather than throwing an invalid
            // cast.
            if (Tag == null || !(Tag is T))
            {
                return default(T);
            }
            return (T)Tag;
        }

        /// <summary>
        /// The finalizer reuses Dispose, which then suppresses any further finalization of this
        /// instance.
        /// </summary>
        ~CommandBase()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            this.DirectClick = null;
            this.Click = null;
            this.Tag = null;
            // Calling Dispose again only re-nulls fields that are already null.
            GC.SuppressFinalize(this);
        }
    }
}
