using System;

namespace brimelio.FiscalPOS.UI.Helpers
{
    /// <summary>
    /// A view model's command: runs its action, with or without a parameter.
    /// </summary>
    public class XCommand
    {
        private readonly Action<object> execute;

        public XCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public XCommand(Action execute)
        {
            this.execute = parameter => execute();
        }

        public void Execute()
        {
            Execute(null);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
