namespace brimeLio.Utilities.Generics
{
    /// <summary>
    /// The order in which items are taken. LoadingMode below sets how many items load at a time.
    /// </summary>
    public enum AccessMode
    {
        FIFO, // First In First Out
        LIFO, // Last In First Out
        Circular // is used to rotate the items
    }

    public enum LoadingMode
    {
        Eager, // Load all elements at once
        Lazy, // One item at a time
        LazyExpanding // Expanding the size of set at a time
    }
}
