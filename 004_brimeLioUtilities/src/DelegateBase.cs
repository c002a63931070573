namespace brimeLio.Utilities
{
    /// <summary>
    /// The delegate types the library's callbacks are declared with (DelegateInvoke, CommandBase,
    /// the protocols and the task runners).
    /// </summary>
    public static class DelegateBase
    {
        public delegate void GenericNoArgumentDelegate();

        public delegate void GenericArgumentDelegate<T>(T argument);

        public delegate void GenericRefArgumentDelegate<T>(ref T argument);

        public delegate void GenericParamArgumentDelegate(params object[] arguments);

        public delegate void GenericSenderArgumentDelegate<T, A>(T sender, A argument);

        public delegate void GenericSenderRefArgumentDelegate<T, A>(T sender, ref A argument);

        public delegate R GenericSenderRefArgumentWithResultDelegate<T, A, R>(T sender, ref A argument);
    }
}
