/*
 * Holds the company and fiscal-device details shown and edited in the UI, created either empty or
 * from a FiscalizationResponse. Property writes go through the base class SetProperty, while the
 * response constructor assigns the backing fields directly. Validate checks the fields in a fixed
 * order and returns the first message that applies, or null when all pass. Formatted builds a
 * multi-line text block from the same fields.
 */
using System;
using brimelio.FiscalPOS.Model.Request;
using brimeLio.Utilities.Extensions;

namespace brimelio.FiscalPOS.UI.Models
{
    public class FiscalizationInfoModel : ModelBase
    {
        private string companyName;
        private string companyAddress1;
        private string companyAddress2;
        private string companyAddress3;
        private string fiscalNumber;
        private string taxNumber;
        private string serialNumber;
        private bool vatRegistered;
        private bool isFiscalized;

        public string CompanyName {
            get { return companyName; }
            set { SetProperty(ref companyName, value); }
        }
        public string CompanyAddress1 {
            get { return companyAddress1; }
            set { SetProperty(ref companyAddress1, value); }
        }
        public string CompanyAddress2 {
            get { return companyAddress2; }
            set { SetProperty(ref companyAddress2, value); }
        }
        public string CompanyAddress3 {
            get { return companyAddress3; }
            set { SetProperty(ref companyAddress3, value); }
        }
        public string FiscalNumber {
            get { return fiscalNumber; }
            set { SetProperty(ref fiscalNumber, value); }
        }
        public string TaxNumber {
            get { return taxNumber; }
            set { SetProperty(ref taxNumber, value); }
        }
        public string SerialNumber {
            get { return serialNumber; }
            set { SetProperty(ref serialNumber, value); }
        }
        public bool VatRegistered {
            get { return vatRegistered; }
            set { SetProperty(ref vatRegistered, value); }
        }
        public bool IsFiscalized {
            get { return isFiscalized; }
            set { SetProperty(ref isFiscalized, value); }
        }

        public FiscalizationInfoModel()
        {}

        /// <summary>
        /// Copies every value from the response without running the setters. When the response
        /// reports the device as not fiscalized, vatRegistered is forced to true whatever the
        /// response says, so Validate then applies the nine-character tax number rule.
        /// </summary>
        public FiscalizationInfoModel(FiscalizationResponse fiscalizationResponse)
        {
            companyName = fiscalizationResponse.CompanyName;
            companyAddress1 = fiscalizationResponse.CompanyAddress1;
            companyAddress2 = fiscalizationResponse.CompanyAddress2;
            companyAddress3 = fiscalizationResponse.CompanyAddress3;
            fiscalNumber = fiscalizationResponse.FiscalNumber;
            taxNumber = fiscalizationResponse.TaxNumber;
            serialNumber = fiscalizationResponse.SerialNumber;
            vatRegistered = fiscalizationResponse.VATRegistered;
            isFiscalized = fiscalizationResponse.IsFiscalized;

            if (isFiscalized == false)
                vatRegistered = true;
        }

        public string Validate()
        {
            if (string.IsNullOrEmpty(companyName))
                return "Completati numele firmei";

            if (string.IsNullOrEmpty(companyAddress1))
                return "Completati adresa";

            if (string.IsNullOrEmpty(taxNumber))
                return "Completati codul fiscal";

            string taxNumberDigits = string.Empty;

            // The first nine characters (seven when not VAT registered) are skipped, and only the
            // remainder must be a nonzero unsigned integer. For example, a ten-character tax
            // number with vatRegistered set leaves only its last character. One of exactly nine
            // characters leaves an empty string and is rejected below.
            if (vatRegistered)
            {
                if (taxNumber.Length < 9) return "Cod fiscal invalid";
                taxNumberDigits = taxNumber.Substring(9, taxNumber.Length - 9);
            }
            else
            {
                if (taxNumber.Length < 7) return "Cod fiscal invalid";
                taxNumberDigits = taxNumber.Substring(7, taxNumber.Length - 7);
            }

            if (string.IsNullOrEmpty(taxNumberDigits) || !taxNumberDigits.IsUBigInteger() || taxNumberDigits.UBigIntegerValue() == 0)
                return "Cod fiscal invalid";

            // Being numeric and nonzero is checked before length, so a non-numeric ten-character
            // value gets the fill-in message rather than the length message.
            if (string.IsNullOrEmpty(fiscalNumber) || !fiscalNumber.IsUBigInteger() || fiscalNumber.UBigIntegerValue() == 0)
                return "Completati seria fiscala";

            if (fiscalNumber.Length != 10)
                return "Seria fiscala trebuie sa contina 10 cifre";

            return null;
        }
        
        /// <summary>
        /// {0} is the line break. The "CUI" label is followed by TaxNumber, and FiscalNumber sits
        /// on its own line. Each address line is printed on a separate line even when empty.
        /// </summary>
        public string Formatted()
        {
            // Null fields format as empty text, so the output keeps the same number of lines.
            return string.Format("Companie: {1}{0}CUI: {2}{0}{3}{0}Adresa: {4}{0}{5}{0}{6}",
                Environment.NewLine,
                this.companyName,
                this.TaxNumber,
                this.FiscalNumber,
                this.companyAddress1,
                this.companyAddress2 , 
                this.companyAddress3 );
        }
    }
}
