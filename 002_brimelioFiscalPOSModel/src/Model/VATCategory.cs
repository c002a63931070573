#region Using Directives
using System;
using System.Linq;
#endregion

namespace brimelio.FiscalPOS.Model.Model
{
    /// <summary>
    /// One VAT slot on the register, identified by Index. Rate and Amount are decimal, so values
    /// such as 9.00 stay exact.
    /// </summary>
    public class VATCategory : ICloneable
    {
        #region Members

        // Index
        public ushort Index
        {
            // Register slot number. Slot 5 is treated as the non-VAT register; see NonVATRegister.
            get;
            set;
        }

        // Rate
        public decimal Rate
        {
            set;
            get;
        }
        
        // Amount
        public decimal Amount
        {
            set;
            get;
        }

        // State
        public VATCategoryState State
        {
            set;
            get;
        }
        #endregion

        #region IClonable methods

        // Clone
        public object Clone()
        {
            // Copies Index, Rate, Amount and State into a new instance.
            return new VATCategory()
            {
                Index = this.Index,
                Rate = this.Rate,
                Amount = this.Amount,
                State = this.State
            };
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Citeste VATCategory pe index-ul ECR 5 (Non VAT register)
        /// </summary>
        /// <returns>True if Non VAT register, OR</returns>
        public bool NonVATRegister()
        {
            // Only slot 5 counts as the non-VAT register. The Rate and State values play no part.
            return this.Index == 5;
        }

        /// <summary>
        /// Get the formatted string for VAT.
        /// </summary>
        public override string ToString()
        {
            // According to the type of visual representation : Rate
            if(State == VATCategoryState.Enabled)
                return (Rate.ToString("n2"));
            else
                return "";
        }
        #endregion
    }
}
