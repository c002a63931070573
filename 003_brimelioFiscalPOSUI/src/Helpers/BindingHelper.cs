using System.Windows.Forms;

namespace brimelio.FiscalPOS.UI.Helpers
{
    /// <summary>
    /// Binds a control's property to a member of a source. Each call replaces the binding already on
    /// that property, so a view may bind again whenever its source object changes.
    /// </summary>
    public static class BindingHelper
    {
        /// <summary>
        /// One way: the control shows the source's value.
        /// </summary>
        public static void Bind(Control target, string targetProperty, object source, string sourceMember)
        {
            Replace(target, new Binding(targetProperty, source, sourceMember, true, DataSourceUpdateMode.Never));
        }

        /// <summary>
        /// Two way: an edit in the control is written back to the source.
        /// </summary>
        public static void ClassicBinding(Control target, string targetProperty, object source, string sourceMember)
        {
            Replace(target, new Binding(targetProperty, source, sourceMember, true, DataSourceUpdateMode.OnPropertyChanged));
        }

        private static void Replace(Control target, Binding binding)
        {
            target.InvokeSafe(control =>
            {
                var existing = control.DataBindings[binding.PropertyName];
                if (existing != null)
                    control.DataBindings.Remove(existing);
                control.DataBindings.Add(binding);
            });
        }
    }
}
