/*
 * Spreads the difference between a target total and the summed item values across items in list
 * order, with each item limited to its own maximum adjustment. Callers supply delegates to read a
 * value, read its maximum adjustment, and add to it, so the class never touches item fields
 * directly. Call Run before Dispose, because Dispose clears the delegates and the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace brimeLio.Utilities.Generics
{
    
    public class DecimalAdjustment<T> : IDisposable
    {
        
        #region Delegados    

        public delegate decimal GetPropertyValueDelegate(T entity);
        public delegate decimal GetPropertyMaximumAdjustmentDelegate(T entity);
        public delegate void IncreasePropertyValueDelegate(T entity, decimal value);

        #endregion

        #region Properties

        public GetPropertyValueDelegate GetPropertyValue { get; private set; }
        public IncreasePropertyValueDelegate IncreasePropertyValue { get; private set; }
        public GetPropertyMaximumAdjustmentDelegate GetPropertyMaximumAdjustment { get; private set; }
        public List<T> ItemList { get; private set; }
        public decimal TotalAmount { get; private set; }       

        #endregion

        /// <summary>
        /// Throws if any delegate or the list is null; totalAmount is accepted as given.
        /// </summary>
        public DecimalAdjustment(GetPropertyValueDelegate getPropertyValue, IncreasePropertyValueDelegate increasePropertyValue, GetPropertyMaximumAdjustmentDelegate getPropertyMaximumAdjustment, List<T> itemList, decimal totalAmount)
        {
            if (getPropertyValue == null)
                throw new Exception("invalid getPropertyValue reference");
            if (increasePropertyValue == null)
                throw new Exception("invalid increasePropertyValue reference");
            if (getPropertyMaximumAdjustment == null)
                throw new Exception("invalid getPropertyMaximumAdjustment reference");

            GetPropertyValue = getPropertyValue;
            IncreasePropertyValue = increasePropertyValue;
            GetPropertyMaximumAdjustment = getPropertyMaximumAdjustment;

            if (itemList == null)
                throw new Exception("invalid entity list");
            ItemList = itemList;
            TotalAmount = totalAmount;
        }

        /// <summary>
        /// Values 10 and 20 with a total of 35 leave 5 to add: an item capped at 3 gets 3, and the
        /// next item, capped at 10, gets the remaining 2. If the caps run out first, the rest stays
        /// unassigned. A negative difference goes entirely to the first item with a positive cap,
        /// because any positive cap exceeds it.
        /// </summary>
        public void Run()
        {
            var acum = ItemList.Sum(P => GetPropertyValue(P));
            var increaseAmount = TotalAmount - acum;

            if (increaseAmount == 0) return;

            foreach(var item in ItemList)
            {
                var maximumAdjustment= GetPropertyMaximumAdjustment(item);
                if (maximumAdjustment == 0) continue;

                // When the cap equals the remainder, the else branch applies the cap, which brings
                // the remainder to zero.
                if (maximumAdjustment > increaseAmount)
                {
                    IncreasePropertyValue(item, increaseAmount);
                    increaseAmount = 0;
                }
                else
                {
                    IncreasePropertyValue(item, maximumAdjustment);
                    increaseAmount -= maximumAdjustment;
                }
                if (increaseAmount == 0) break;
            }
        }

        #region IDisposable

        /// <summary>
        /// Dispose nulls the references and suppresses this finalizer.
        /// </summary>
        ~DecimalAdjustment()
        {
            Dispose();
        }
        public void Dispose()
        {            
            GetPropertyValue = null;
            IncreasePropertyValue = null;
            GetPropertyMaximumAdjustment = null;
            ItemList = null;
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
