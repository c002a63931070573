using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace brimelio.FiscalPOS.UI.Helpers
{
    /// <summary>
    /// Lets many items be added or removed while raising a single change notification instead of
    /// one per item.
    /// </summary>
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Θα φτιάξει ένα instance του "ObservableRangeCollection<T>".
        /// </summary>
        public ObservableRangeCollection ()
            : base()
        {
        }

        /// <summary>
        /// Θα φτιάξει ένα instance του "ObservableRangeCollection<T>".
        /// Αρχικοποιώντας το με το δοσμένο "IEnumerable<T> collection", έαν αυτό είναι αναγκαίο.
        /// </summary>
        /// <param name="collection">Το "IEnumerable<T>", που θα προστεθεί στο instance.</param>
        public ObservableRangeCollection (IEnumerable<T> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// Θα προσθέσει το δοσμένο "IEnumerable<T> collection" στο τωρινό instance του  "ObservableRangeCollection<T>".
        /// </summary>
        /// <param name="collection">Το "IEnumerable<T>", που θα προστεθεί στο τωρινό instance του  "ObservableRangeCollection<T>".</param>
        public void AddRange (IEnumerable<T> collection , NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add , bool asClone = false)
        {
            if(collection == null)
            {
                throw new ArgumentNullException("collection");
            }
            // Throws if called from inside a CollectionChanged handler that is still running, as
            // the base class does for single adds.
            CheckReentrancy();
            // Reset mode tells listeners to reload the whole list; ReplaceRange relies on this
            // after clearing Items.
            if(notificationMode == NotifyCollectionChangedAction.Reset)
            {
                foreach(var item in collection)
                {
                    if(asClone)
                    {
                        Items.Add(Static.Clone<T>(item));
                        continue;
                    }
                    Items.Add(item);
                }

                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

                return;
            }

            /* Αλλαγή της συλλογής */
            int index = Count;
            // Ελέγχος αν είναι... List<T>, αν όχι το μετατρέπου σε List<T> και πάμε...  
            var changedItems = (collection is List<T> ? (List<T>) collection : new List<T>(collection));
            foreach (var item in changedItems)
            {
                if(asClone)
                {
                    Items.Add(Static.Clone<T>(item));
                    continue;
                }
                Items.Add(item);
            }

            /* Γεγονόμενα Αλλαγής τιμής ιδιοκτησίας */
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            // The index is the old Count, e.g. adding 3 items to 5 existing gives one Add event
            // starting at index 5; the event carries the items inserted (the clones, if cloned).
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,Items.Skip(index).ToList(), index));
        }

        /// <summary>
        /// Θα αψαιρέσει τα "IEnumerable<T> collection" από την τωρινή συλλογή "ObservableRangeCollection<T>".
        /// </summary>
        /// <param name="collection">Το "IEnumerable<T>", που θα αψαιρέθει από το τωρινό instance του "ObservableRangeCollection<T>".</param>
        public void RemoveRange (IEnumerable<T> collection)
        {
            if(collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // Items.Remove deletes only the first equal element, so each entry removes at most one
            // match and missing items are skipped.
            foreach (T i in collection)
            {
                Items.Remove(i);
            }

            // Unlike AddRange, neither RemoveRange calls CheckReentrancy.
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Θα αψαιρέσει τα "IEnumerable<T> collection" από την τωρινή συλλογή "ObservableRangeCollection<T>".
        /// </summary>
        /// <param name="collection">Το "IEnumerable<T>", που θα αψαιρέθει από το τωρινό instance του "ObservableRangeCollection<T>".</param>
        public void RemoveRange (List<T> collection)
        {
            if(collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            var remover = new CollectionRemover<T>();
            foreach(var item in collection)
            {
                remover.Add(item);
            }
            remover.Remove(Items);
            remover = null;

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Θα αντικαταστήσει τα παλιά περιουσιακά στοιχεία της συλλογής με τα νέα.
        /// Όντας ενεργή η αλλαγή των παλαιών περιουσιακών στοιχείων της συλλογή.
        /// </summary>
        /// <param name="item">Τα νέα περιουσιακά στοιχεία της συλλογής.</param>
        public void Replace (T item)
        {
            ReplaceRange(new T[] { item });
        }

        /// <summary>
        /// Θα αντικαταστήσει τα παλιά περιουσιακά στοιχεία της συλλογής με τα νέα.
        /// </summary>
        /// <param name="collection">Τα νέα περιουσιακά στοιχεία της συλλογής.</param>
        public void ReplaceRange(IEnumerable<T> collection)
        {
            if(collection == null)
            {
                throw new ArgumentNullException("collection");
            }

            // Clearing Items directly raises no event; listeners only hear of the change through
            // the single Reset raised by AddRange.
            Items.Clear();
            AddRange(collection,NotifyCollectionChangedAction.Reset);
        }
    }
}
