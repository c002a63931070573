/*
 * Defines an order line that can be edited and raises change notifications, plus enums for how a
 * line was entered and whether it was processed.
 */
using System;
using System.ComponentModel;
using brimelio.FiscalPOS.Model.Model;
namespace brimelio.FiscalPOS.UI.ViewModels
{   
    public interface IOrderItem:INotifyPropertyChanged
    {
        int PLU { get; set; }
        string Name { get; set; }
        VATCategory VAT { get; set; }
        decimal SalePrice { get; set; }
        decimal Quantity { get; set; }
        UnitMeasure UM { get; set; }
        decimal DiscountPercent { get; set; }
        decimal DiscountAmount { get; set; }
        Department Department { get; set; }
        /// <summary>
        /// Has only a getter, so implementations work out the total themselves.
        /// </summary>
        decimal TotalAmount { get; }        
        OrderType OrderType { get; }
        bool Canceled { get; set; }
        OrderItemStatusType StatysType { get; set; }
        Guid ItemReference { get; }
    }

    public enum OrderType : short
    { 
        /// <summary>
        /// Stored as short with values 0, 1 and 2 in declaration order, so reordering members
        /// changes their values.
        /// </summary>
        PLU,FreeText ,OpenItem
    }

    public enum OrderItemStatusType : short
    {
        Default, Processed
    }

}
