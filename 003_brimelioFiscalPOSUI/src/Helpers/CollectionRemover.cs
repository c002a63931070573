using System.Collections.Generic;

namespace brimelio.FiscalPOS.UI.Helpers
{
    /// <summary>
    /// Collects items, then removes every one of them from a list in one pass.
    /// </summary>
    public class CollectionRemover<T>
    {
        private readonly HashSet<T> items = new HashSet<T>();

        public void Add(T item)
        {
            items.Add(item);
        }

        public void Remove(IList<T> list)
        {
            for (int index = list.Count - 1; index >= 0; index--)
            {
                if (items.Contains(list[index]))
                    list.RemoveAt(index);
            }
        }
    }
}
