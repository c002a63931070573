/*
 * Read-only order line values a customer-facing display can show.
 */
namespace brimelio.FiscalPOS.UI.ViewModels
{
    public interface IOrderCustomeDisplayData
    {
        string Name { get; }
        decimal Quantity { get;}
        decimal SalePrice { get; }
        decimal SaleAmount { get;}
        Model.Model.UnitMeasure UM { get; }
    }
}
