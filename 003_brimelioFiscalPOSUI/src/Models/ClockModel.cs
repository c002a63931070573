/*
 * Keeps the system clock and printer clock values with their display strings, storing each one
 * through ModelBase.SetProperty. UpdateSystemClock and UpdatePrinterClock fill the backing
 * DateTime fields. The delay check and the password check read those fields, so they see
 * DateTime.MinValue until the updates have run. The one 180-minute constant is both the allowed
 * drift between the clocks and the divisor for the clock-change code.
 */
using brimelio.FiscalPOS.UI.Controls;
using brimelio.FiscalPOS.UI.Helpers;
using brimelio.FiscalPOS.UI.Views;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace brimelio.FiscalPOS.UI.Models
{
    public class ClockModel : ModelBase
    {
        /// <summary>
        /// Time first, then the date with an abbreviated month name, which follows
        /// Static.CurrentCulture when formatted.
        /// </summary>
        public const string FormatDate = @"HH:mm:ss      dd MMM yyyy";
        private const string DTZ_DATETIME_REFERENCE = "1900/01/01 00:00:00";
        /// <summary>
        /// Minutes; the drift limit in IsToBigDelayBetweenSystemAndPrinter and the divisor in
        /// ValidateSetClockPassword.
        /// </summary>
        private const int DTZ_ACCEPTED_DELAY = 180;
        //--- START System Clock PropertyChanged properties.
        private Color systemClockColor;
        private string systemClockString;
        private DateTime systemClock;
        public Color SystemClockColor
        {
            get { return systemClockColor; }
            set { SetProperty(ref systemClockColor, value); }
        }

        public string SystemClockString
        {
            get { return systemClockString; }
            set {
                SetProperty(ref systemClockString, value);
            }
        }

        public DateTime SystemClock
        {
            get { return systemClock; }
            set { SetProperty(ref systemClock, value); }
        }
        //--- END System Clock PropertyChanged properties

        //--- START Printer Clock PropertyChanged properties.
        private string printerClockString;
        private DateTime printerClock;

        public string PrinterClockString
        {
            get { return printerClockString; }
            set { SetProperty(ref printerClockString, value); }
        }

        public DateTime PrinterClock
        {
            get { return printerClock; }
            set { SetProperty(ref printerClock, value); }
        }
        //--- END Printer Clock PropertyChanged properties

        public void UpdateSystemClock(DateTime systemDateTime)
        {
            SystemClock = systemDateTime;
            SystemClockString = systemDateTime.ToString(FormatDate, Static.CurrentCulture);
        }

        public void UpdatePrinterClock(DateTime printerDateTime)
        {
            PrinterClock = printerDateTime;
            PrinterClockString = printerDateTime.ToString(FormatDate, Static.CurrentCulture);
        }

        /// <summary>
        /// The absolute difference lets either clock lead; exactly 180 minutes still passes, while
        /// a system clock 181 minutes ahead of the printer returns true.
        /// </summary>
        public bool IsToBigDelayBetweenSystemAndPrinter()
        {
            return Math.Abs((systemClock - printerClock).TotalMinutes) > DTZ_ACCEPTED_DELAY;
        }

        public bool ValidateSetClockPassword()
        {
            var result = false;
            var resultDialog = brimelio.FiscalPOS.UI.Views.InputDialogView<string>.ShowView<string>(new TextControl(), "Modificare ceas", "Introduceti codul de validare al datei de pe adresa web ls02.validare-ceas.example", true,true);

            if (resultDialog.DialogResult == DialogResult.OK && !string.IsNullOrEmpty(resultDialog.Result))
            {
                // The cast applies before the division, so the code is whole minutes since the
                // reference instant divided by 180 with the remainder dropped; a system clock 1440
                // minutes after it gives 1440 / 180 = 8, so "8" is accepted, and the expected code
                // changes only every three hours.
                var diff = systemClock - DateTime.Parse(DTZ_DATETIME_REFERENCE);
                int minutes = (int)diff.TotalMinutes / DTZ_ACCEPTED_DELAY;                    
                // A cancelled dialog or an empty entry never reaches this and returns false with
                // no message; a mismatch shows the error box and also returns false.
                if (string.Compare(resultDialog.Result, minutes.ToString()) == 0)
                {
                    result = true;
                }
                else
                {
                    XMessage.Show("Parola invalida", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return result;
        }
    }
}
