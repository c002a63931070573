/*
 * Drives a Datecs fiscal cash register through a low-level driver object, turning receipt, report
 * and configuration requests into device commands. Requests arrive as JSON strings or argument
 * objects and are checked first (lengths, ranges, file paths, device mode). They are then passed
 * to _datecsDriver, and the results are copied into response objects. Fiscal receipts printed in
 * one call are tracked in a static key-to-batch table. A retried request whose receipt already
 * matches the device's last receipt is then answered from the device data instead of being printed
 * again. Journal and fiscal memory reports are read from the device line by line until the driver
 * signals the end, then returned as text, written to a file or printed, and ReadSysInfo keeps the
 * model name that every receipt trailer prints.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Collections.Generic;
using brimeLio.Utilities.Extensions;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using brimelio.FiscalPOS.Driver.Common;

namespace brimelio.FiscalPOS.Driver.CR.Datecs
{
    /// <summary>
    /// ActiveDriver and _datecsDriver refer to the same low-level driver created in the
    /// constructor. Calls made through the base class use ActiveDriver, while the Datecs-specific
    /// commands go through the typed field.
    /// </summary>
    public class FiscalModule : CR.FiscalModule
    {
        public enum CRMode
        {
            Normal = 0,
            Test = 1,
            Service = 2,
            Training = 3,
        }

        /// <summary>
        /// Shared by every instance: receipt key to batch job, loaded from CR.Helper.GetBatches by
        /// the first constructor that finds it null. TrackReceipt and UntrackReceipt keep it in
        /// step with CR.Helper, so a key is present from the opening of a bulk receipt until that
        /// receipt is closed or recovered.
        /// </summary>
        private static Dictionary<string, BatchJob> _batches;

        /// <summary>
        /// Set once OnLoad has read system info and cleared by OnUnload, so the device is queried
        /// again after the next load.
        /// </summary>
        private bool _sysInfoInitiated;
        /// <summary>
        /// Cached user for receipts that arrive without one; SetUserPassword clears it so the next
        /// receipt reads it from the device again.
        /// </summary>
        private User _defaultFiscalReceiptUser;
        private Drivers.DatecsDriver _datecsDriver;
        /// <summary>
        /// Filled by ReadSysInfo and printed in the receipt trailer; until ReadSysInfo runs it is
        /// null and the trailer shows an empty name.
        /// </summary>
        private string _deviceModelName;

        public FiscalModule()
        {
            // The same driver object also serves as ActiveDriver for the base class; the null
            // check below loads the batch table only for the first instance, and later instances
            // reuse it.
            _datecsDriver = new Drivers.LowLevel.Driver(this);
            ActiveDriver = _datecsDriver;

            if (_batches == null)
            {
                _batches = CR.Helper.GetBatches();
            }
        }

        public override void OnLoad()
        {
            // Connect is tried on every load, but system info is read only on the first successful
            // connection since the last OnUnload. The connection is then released with
            // Disconnect(false), while OnUnload uses Disconnect(true).
            ActiveDriver.Connect();
            if (ActiveDriver.IsConnected)
            {
                if (!_sysInfoInitiated)
                {
                    ActiveDriver.OnLoad();
                    ReadSysInfo();
                    _sysInfoInitiated = true;
                    ActiveDriver.Disconnect(false);
                }
            }
        }

        public override void OnUnload()
        {
            // Releases the connection with Disconnect(true), lets the driver unload and resets
            // _sysInfoInitiated so the next OnLoad reads system info again.
            ActiveDriver.Disconnect(true);
            ActiveDriver.OnUnload();
            _sysInfoInitiated = false;
        }

        public override void Disconnect()
        {
            ActiveDriver.Disconnect(false);
        }

        public override void SetDeviceFlags()
        {
            if (!ActiveDriver.IsConnected || ActiveResponse == null) return;

            List<DeviceStatusCodeType> status = new List<DeviceStatusCodeType>();

            // Adds the status type when the driver reports the given bit of the given status byte
            // as set. Example: flagValid(EndOfPaper, 0, 6) adds EndOfPaper when bit 6 of status
            // byte 0 is on. The calls below cover bytes 0, 1, 2, 4 and 5; byte 3 is not read, and
            // the list keeps the order of the calls.
            Action<DeviceStatusCodeType, byte, byte> flagValid = delegate(DeviceStatusCodeType statusType, byte byteIndex, byte bitIndex)
            {
                if (_datecsDriver.DatecsFlag(byteIndex, bitIndex))
                    status.Add(statusType);
            };

            flagValid(DeviceStatusCodeType.EndOfPaper, 0, 6);
            flagValid(DeviceStatusCodeType.InputEnd, 0, 4);
            flagValid(DeviceStatusCodeType.CoverIsOpen, 0, 3);
            flagValid(DeviceStatusCodeType.CommandCodeIsInvalid, 0, 2);
            flagValid(DeviceStatusCodeType.NotAuthorized, 0, 1);
            flagValid(DeviceStatusCodeType.Blocked, 0, 0);

            flagValid(DeviceStatusCodeType.IDFError, 1, 2);
            flagValid(DeviceStatusCodeType.DFError, 1, 1);
            flagValid(DeviceStatusCodeType.DFOverflow, 1, 0);

            flagValid(DeviceStatusCodeType.NonFiscalReceiptIsOpen, 2, 5);
            flagValid(DeviceStatusCodeType.DFClosed, 2, 4);
            flagValid(DeviceStatusCodeType.FiscalReceiptIsOpen, 2, 3);

            flagValid(DeviceStatusCodeType.MoreThan24HoursAfterDayOpening, 2, 2);
            flagValid(DeviceStatusCodeType.MonthlyReportError, 2, 1);
            flagValid(DeviceStatusCodeType.NotFiscalized, 2, 0);

            flagValid(DeviceStatusCodeType.WrongPrice, 4, 6);
            flagValid(DeviceStatusCodeType.WrongTotal, 4, 4);
            flagValid(DeviceStatusCodeType.WrongSubTotal, 4, 3);

            flagValid(DeviceStatusCodeType.WrongPayment, 4, 2);
            flagValid(DeviceStatusCodeType.WrongDate, 4, 1);
            flagValid(DeviceStatusCodeType.SyntaxError, 4, 0);

            flagValid(DeviceStatusCodeType.FMClosed, 5, 4);
            flagValid(DeviceStatusCodeType.DeviceIsFiscalized, 5, 3);
            flagValid(DeviceStatusCodeType.BuildingDateError, 5, 1);


            // Replaces any earlier status array, so the response holds only the flags found set at
            // this call; without a connection or a response the method returned before reading any
            // flag.
            ActiveResponse.DeviceStatus = status.ToArray();
        }

        private User DefaultFiscalReceiptUser()
        {
            // Read from the device at most once while the cache holds a value; a null result is
            // not cached, so the device is asked again on the next call.
            if (_defaultFiscalReceiptUser == null)
            {
                _defaultFiscalReceiptUser = _datecsDriver.ConfigGetUser(0, false, true);
            }

            return _defaultFiscalReceiptUser;
        }

        private void TrackReceipt(string receiptKey)
        {
            // Receipts without a key are never tracked, so RecoverReceipt can never match them.
            if (string.IsNullOrEmpty(receiptKey)) return;

            BatchJob batch = new BatchJob { Key = receiptKey };
            // Any earlier entry for the same key is first removed from CR.Helper and from the
            // table, because Dictionary.Add below throws on a repeated key. The table stores the
            // batch that CR.Helper.SetBatchJob returns, not the local object.
            UntrackReceipt(receiptKey);
            batch = CR.Helper.SetBatchJob(batch);
            _batches.Add(receiptKey, batch);
        }

        private void UntrackReceipt(string receiptKey)
        {
            if (string.IsNullOrEmpty(receiptKey)) return;

            // Unknown keys are ignored, so a second call for the same key does nothing.
            if (_batches.ContainsKey(receiptKey))
            {
                CR.Helper.DelBatchJob(_batches[receiptKey]);
                _batches.Remove(receiptKey);
            }
        }

        private FiscalReceiptResponse RecoverReceipt(FiscalReceiptArgument systemArgument, ReceiptInfo lastOrCurrentFiscalReceiptInfo)
        {
            // A receipt counts as already printed when its key is still tracked and the device's
            // last or current receipt matches the request. The number of order lines with positive
            // quantity, the sale amount and the paid amount must all match. Example: orders with
            // quantities 1, 2 and -1 count as 2, which must equal the device's ItemsCount. Any
            // mismatch returns null and the caller prints the receipt.
            if (string.IsNullOrEmpty(systemArgument.Key) || !_batches.ContainsKey(systemArgument.Key))
                return null;

            if (systemArgument.Details.Count(P => P.ItemType == ItemType.Order && P.ToValue<Order>().Quantity > 0) != lastOrCurrentFiscalReceiptInfo.ItemsCount)
                return null;

            if (systemArgument.SaleAmount() != lastOrCurrentFiscalReceiptInfo.SaleAmount)
                return null;

            if (systemArgument.PaidAmount() != lastOrCurrentFiscalReceiptInfo.PaidAmount)
                return null;

            FiscalReceiptResponse response = new FiscalReceiptResponse();
            response.ZNumber = lastOrCurrentFiscalReceiptInfo.ZNumber;
            response.SlipNumber = lastOrCurrentFiscalReceiptInfo.ReceiptNumber;
            // A recovered receipt is finished, so its key stops being tracked.
            UntrackReceipt(systemArgument.Key);
            return response;
        }

        public override FiscalReceiptResponse FiscalReceiptBulk(FiscalReceiptArgument argument)
        {
            // Prints a whole fiscal receipt in one call: header, details, subtotal discount,
            // payments, footer and trailer, then closes it.
            FiscalReceiptResponse response = new FiscalReceiptResponse();

            // Device state is read before anything is printed. An open receipt is cancelled and
            // the whole call starts again with a fresh read, so the code below runs only when the
            // device reports no open receipt.
            ReceiptInfo info = _datecsDriver.InfoGetFiscalTransaction();
            decimal saleAmount = argument.SaleAmount();
            if (info.IsOpen)
            {
                _datecsDriver.ReceiptFiscalCancel();
                return FiscalReceiptBulk(argument);
            }

            FiscalReceiptResponse recoveredResponse = RecoverReceipt(argument, info);
            if (recoveredResponse != null)
            {
                return recoveredResponse;
            }

            // After a failed recovery the device values describe another receipt, so the counters
            // are reset. From here, ItemsCount 0 and PaidAmount 0 let the header, details,
            // subtotal discount and every payment print.
            info.ItemsCount = 0;
            info.SaleAmount = 0.0m;
            info.PaidAmount = 0.0m;

            // The argument object is changed in place, so the caller sees the default user in it
            // afterwards.
            if (argument.User == null)
            {
                argument.User = DefaultFiscalReceiptUser();
            }

            // The key is tracked right after opening. If a later step throws, the key stays
            // tracked for RecoverReceipt to compare against on the next attempt.
            response = _datecsDriver.ReceiptFiscalOpen(argument);
            TrackReceipt(argument.Key);

            if (!(info.IsOpen) && info.ItemsCount == 0)
            {
                foreach (Item item in argument.Header)
                {
                    PrintItem(item, info, saleAmount);
                }
            }

            // validItem starts true because ItemsCount is zero here. The dash separator is
            // therefore printed under the header, and the detail lines print in their given order.
            bool validItem = info.ItemsCount == 0;
            if (validItem)
            {
                PrintDelimitator(new Delimitator { DelimitatorType = DelimitatorType.Dash });
            }

            foreach (Item item in argument.Details)
            {
                if (info.ItemsCount == 0)
                {
                    if (!validItem)
                    {
                        validItem = item.ItemType == ItemType.Order;
                    }
                    if (validItem)
                    {
                        PrintItem(item, info, saleAmount);
                    }
                }
                else
                {
                    if (item.ItemType == ItemType.Order)
                        info.ItemsCount--;
                }
            }

            // The subtotal discount goes before the payments; PrintSubtotalDiscount prints it only
            // when it is valid and nothing is recorded as paid.
            PrintSubtotalDiscount(argument.Discount, info, saleAmount);

            // Without a payment list the method returns with the receipt still open on the device
            // and its key still tracked.
            if (argument.Payment == null) return response;

            string total = "";
            decimal totalVal = 0.0m;
            // An empty payment list sends a single total with payment code "0" and amount 0.
            if (argument.Payment.Count() == 0)
            {
                _datecsDriver.ReceiptFiscalTotal(new Payment() { Code = "0", Amount = 0.0m }, ref total, ref totalVal);
            }
            else
            {
                // PaidAmount was reset to zero above, so each payment is sent to the device in its
                // given order.
                foreach (Payment item in argument.Payment)
                {
                    if (info.PaidAmount == 0.0m)
                    {
                        _datecsDriver.ReceiptFiscalTotal(item, ref total, ref totalVal);
                    }
                    else
                    {
                        info.PaidAmount -= item.Amount;
                    }
                }
            }

            // Footer items print after the payments and before the fixed trailer. The trailer is a
            // blank line, the centred bold product line with the device model and application
            // version, and another blank line.
            foreach (Item item in argument.Footer)
            {
                PrintItem(item, info, saleAmount);
            }

            PrintDelimitator(new Delimitator { DelimitatorType = DelimitatorType.BlankLine });
            _datecsDriver.ReceiptFiscalText(new FreeText
            {
                Text = string.Format("(c) Brimelio Fiscal POS {0} v{1}", _deviceModelName, Model.Definition.ApplicationVersion),
                AlignType = AlignType.Center,
                Bold = true
            });
            PrintDelimitator(new Delimitator { DelimitatorType = DelimitatorType.BlankLine });

            // The close produces the response returned to the caller. The key is untracked only
            // after a successful close, because an exception from ReceiptFiscalClose skips the
            // next line.
            response = _datecsDriver.ReceiptFiscalClose();

            UntrackReceipt(argument.Key);

            return response;
        }

        public override FiscalReceiptResponse FiscalReceiptOpen(FiscalReceiptArgument argument)
        {
            FiscalReceiptResponse response = new FiscalReceiptResponse();

            // Unlike FiscalReceiptBulk, an open receipt is continued rather than cancelled: its
            // receipt and Z numbers are returned, and no new receipt is opened.
            ReceiptInfo info = _datecsDriver.InfoGetFiscalTransaction();
            if (info.IsOpen)
            {
                if (info.ItemsCount == 0)
                {
                    info.PaidAmount = 0.0m;
                }
                response.SlipNumber = info.ReceiptNumber;
                response.ZNumber = info.ZNumber;
            }
            else
            {
                if (argument.User == null)
                {
                    argument.User = DefaultFiscalReceiptUser();
                }

                response = _datecsDriver.ReceiptFiscalOpen(argument);
            }

            // The header is printed only for a newly opened receipt, and only when the receipt
            // info read at the start reported zero items.
            if (!(info.IsOpen) && info.ItemsCount == 0)
            {
                foreach (Item item in argument.Header)
                {
                    // Header items print without receipt info, so PrintSubtotalDiscount skips any
                    // SubtotalDiscount header item.
                    PrintItem(item, null, 0.0m);
                }
            }

            return response;
        }

        public override void FiscalReceiptItem(FiscalReceiptArgument argument)
        {
            // Adds each detail to whatever receipt the device has open; it neither opens nor
            // checks one. With no receipt info passed, SubtotalDiscount details are not printed.
            foreach (Item item in argument.Details)
            {
                PrintItem(item, null, 0.0m);
            }
        }

        public override FiscalReceiptResponse FiscalReceiptPay(FiscalReceiptArgument argument)
        {
            FiscalReceiptResponse response = new FiscalReceiptResponse();

            // Payment state comes from the device. When it reports an open receipt with no items,
            // PaidAmount is treated as zero; otherwise the device's paid amount is used below to
            // skip payments it already holds.
            ReceiptInfo info = _datecsDriver.InfoGetFiscalTransaction();
            if (info.IsOpen)
            {
                if (info.ItemsCount == 0)
                {
                    info.PaidAmount = 0.0m;
                }
                response.SlipNumber = info.ReceiptNumber;
                response.ZNumber = info.ZNumber;
            }


            // The discount prints only while nothing is paid, and only when no items were counted
            // or the device's positive sale amount equals the request's. Example: device at 45.50
            // and request at 45.50 prints it; a request at 40.00 skips it.
            PrintSubtotalDiscount(argument.Discount, info, argument.SaleAmount());

            string total = "";
            decimal totalVal = 0.0m;
            if (argument.Payment == null || argument.Payment.Count() == 0)
            {
                _datecsDriver.ReceiptFiscalTotal(new Payment() { Code = "0", Amount = 0.0m }, ref total, ref totalVal);
            }
            else
            {
                // Payments already on the device are matched off in order before any is sent.
                // Example: device PaidAmount 50 with payments 50 and 30: the first brings
                // PaidAmount to 0 without a device call, and the second is sent with
                // ReceiptFiscalTotal.
                foreach (Payment item in argument.Payment)
                {
                    if (info.PaidAmount == 0.0m)
                    {
                        _datecsDriver.ReceiptFiscalTotal(item, ref total, ref totalVal);
                    }
                    else
                    {
                        info.PaidAmount -= item.Amount;
                    }
                }
            }

            // Footer items print with no receipt info, followed by the same blank line, product
            // line and blank line trailer as FiscalReceiptBulk, and then the receipt is closed. No
            // batch tracking is done on this path.
            foreach (Item item in argument.Footer)
            {
                PrintItem(item, null, 0.0m);
            }

            PrintDelimitator(new Delimitator { DelimitatorType = DelimitatorType.BlankLine });
            _datecsDriver.ReceiptFiscalText(new FreeText { Text = "(c) Brimelio Fiscal POS " + _deviceModelName + " v" + Model.Definition.ApplicationVersion, AlignType = AlignType.Center, Bold = true });
            PrintDelimitator(new Delimitator { DelimitatorType = DelimitatorType.BlankLine });

            response = _datecsDriver.ReceiptFiscalClose();
            return response;
        }

        /// <summary>
        /// Every line must hold a value of its type, orders and discounts must stay within the
        /// Definition limits and, when asked, the payments must cover the sales and discounts.
        /// </summary>
        public override void FiscalReceiptValidation(FiscalReceiptArgument argument, bool withReceiptBalanceValidation)
        {
            // The client tax number may be empty and may have up to 18 characters.
            TextFieldError("ClientTAXNumber", argument.ClientTAXNumber, 0, 18, true);

            foreach (Item item in argument.Header.Concat(argument.Details).Concat(argument.Footer))
            {
                // A line whose stored value cannot be read back as its declared type yields no
                // objects from CR.Helper.JsonToObject. That stops validation with the line type in
                // the message.
                if (CR.Helper.JsonToObject(new Item[] { item }, item.ItemType).Length == 0)
                {
                    throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "linie {0} fara valoare", item.ItemType.ToString());
                }
            }

            foreach (Order order in argument.OrderDetails())
            {
                // PLU orders skip the product name check; other orders need a name of at least one
                // character. Price and quantity are limited by absolute value, so negative values
                // beyond the maximum also fail, and a quantity of zero is refused.
                if (!order.IsPLU())
                {
                    TextFieldError("ProductName", order.ProductName, 1, ushort.MaxValue, true);
                }
                if (Math.Abs(order.SalePriceWithVAT) > (decimal)Model.Definition.MaximummSalePrice)
                {
                    throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "pret in afara limitelor: {0}", order.SalePriceWithVAT.ToString());
                }
                if (order.Quantity == 0 || Math.Abs(order.Quantity) > (decimal)Model.Definition.MaximummQuantity)
                {
                    throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "cantitate in afara limitelor: {0}", order.Quantity.ToString());
                }
                // Each order's own discount is checked against the same limits as subtotal
                // discounts.
                DiscountValidation(order.Discount);
            }

            foreach (Discount discount in argument.AllSubtotalDiscountDetails())
            {
                DiscountValidation(discount);
            }

            if (withReceiptBalanceValidation)
            {
                // The receipt amount is the sale amount plus the subtotal discount amount, as
                // those helpers compute them, and it must not exceed MaximumSaleAmount. The
                // payment check runs only when payments were given, so a request without payments
                // passes the balance check.
                decimal receiptAmount = argument.SaleAmount() + argument.SubtotalDiscountAmount();
                if (receiptAmount > (decimal)Model.Definition.MaximumSaleAmount)
                {
                    throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "valoare bon in afara limitelor: {0}", receiptAmount.ToString());
                }
                if (argument.Payment != null && argument.Payment.Count() > 0 && argument.PaidAmount() < receiptAmount)
                {
                    throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "plata {0} mai mica decat valoarea bonului {1}", argument.PaidAmount().ToString(), receiptAmount.ToString());
                }
            }
        }

        private void DiscountValidation(Discount discount)
        {
            // Missing or invalid discounts are not checked here; PrintSubtotalDiscount does not
            // print them either.
            if (discount == null || !discount.IsValid())
            {
                return;
            }
            // Percentage discounts and increases use the percent limit, other types use the value
            // limit, and both are compared by absolute value. Example: a value of -15 against a
            // limit of 10 fails.
            bool isPercent = discount.DiscountType == DiscountType.PercentageDiscount || discount.DiscountType == DiscountType.PercentageIncrease;
            double maximum = isPercent ? Model.Definition.MaximumDiscountPercent : Model.Definition.MaximumDiscountValue;
            if (Math.Abs(discount.DiscountValue) > (decimal)maximum)
            {
                throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "reducere in afara limitelor: {0}", discount.DiscountValue.ToString());
            }
        }

        private void PrintItem(Item item, ReceiptInfo receiptInfo, decimal saleAmount)
        {
            // Chooses the device command by line type. Discount lines print nothing here, and
            // SubtotalDiscount lines go through PrintSubtotalDiscount, which prints only when
            // receipt info is passed.
            switch (item.ItemType)
            {
                case ItemType.Order:
                    Order order = item.ToValue<Order>();

                    // PLU orders use the PLU sale command; all other orders use the plain sale
                    // command.
                    if (order.IsPLU())
                    {
                        _datecsDriver.ReceiptFiscalPLUSale(order);
                        break;
                    }

                    _datecsDriver.ReceiptFiscalSale(order);
                    break;

                case ItemType.BarCode:
                    PrintBarCode(item.ToValue<BarCode>());
                    break;

                case ItemType.Subtotal:
                    // A Subtotal line prints the subtotal with no discount.
                    _datecsDriver.ReceiptFiscalSubtotal(null);
                    break;

                case ItemType.Delimitator:
                    PrintDelimitator(item.ToValue<Delimitator>());
                    break;

                case ItemType.FreeText:
                    FreeText freeText = item.ToValue<FreeText>();

                    // Free text follows the device state: it prints as fiscal text while a fiscal
                    // receipt is open and as non-fiscal text otherwise.
                    if (_datecsDriver.FlagFiscalReceiptIsOpen())
                    {
                        _datecsDriver.ReceiptFiscalText(freeText);
                        break;
                    }

                    _datecsDriver.ReceiptNonFiscalText(freeText);
                    break;

                case ItemType.Discount:
                    break;

                case ItemType.SubtotalDiscount:
                    PrintSubtotalDiscount(item.ToValue<Discount>(), receiptInfo, saleAmount);
                    break;

                default:
                    break;
            }
        }

        private void PrintSubtotalDiscount(Discount discount, ReceiptInfo receiptInfo, decimal saleAmount)
        {
            // Prints nothing when there is no receipt info, when any payment is recorded, or when
            // the discount is missing or invalid. Otherwise it prints when no items are counted,
            // or when the counted sale amount is positive and equal to saleAmount. The discount is
            // then framed by dash separators above and below.
            if (receiptInfo != null && receiptInfo.PaidAmount <= 0.0m && discount != null && discount.IsValid())
            {
                if (receiptInfo.ItemsCount == 0 || (receiptInfo.SaleAmount > 0.0m && receiptInfo.SaleAmount == saleAmount))
                {
                    PrintDelimitator(new Delimitator { DelimitatorType = DelimitatorType.Dash });
                    _datecsDriver.ReceiptFiscalSubtotal(discount);
                    PrintDelimitator(new Delimitator { DelimitatorType = DelimitatorType.Dash });
                }
            }
        }

        private void PrintCustomerDisplay(CustomerDisplay customerDisplay)
        {
            // The display is cleared first, then each line is fitted by
            // CR.Helper.CustomerDisplayReadyText to the configured display line length.
            _datecsDriver.DisplayClear();
            _datecsDriver.DisplayUpperLine(CR.Helper.CustomerDisplayReadyText(customerDisplay.Line1, Model.Definition.CustomerDisplayLineLength));
            _datecsDriver.DisplayLowerLine(CR.Helper.CustomerDisplayReadyText(customerDisplay.Line2, Model.Definition.CustomerDisplayLineLength));
        }

        private void PrintBarCode(BarCode barCode)
        {
            // Each barcode type has its own format check, and EAN8 and EAN13 also need exactly 8
            // or 13 characters. A failure only adds a warning to the active response and returns,
            // so the rest of the receipt keeps printing. Unlisted types return without a warning.
            bool basicConditions = false;
            switch (barCode.BarCodeType)
            {
                case BarCodeType.EAN8:
                    basicConditions = CR.Helper.IsBarCodeEAN(barCode.Data) && barCode.Data.Length == 8;
                    break;
                case BarCodeType.EAN13:
                    basicConditions = CR.Helper.IsBarCodeEAN(barCode.Data) && barCode.Data.Length == 13;
                    break;
                case BarCodeType.Code128:
                    basicConditions = CR.Helper.IsBarCode128(barCode.Data);
                    break;
                case BarCodeType.QR:
                    basicConditions = CR.Helper.IsQRCode(barCode.Data);
                    // A QR size of 0 is written back into the BarCode as 5. Sizes outside 3 to 10
                    // add a warning and nothing is printed.
                    if (barCode.QRSize == 0) barCode.QRSize = 5;

                    if (barCode.QRSize < 3 || barCode.QRSize > 10)
                    {
                        ActiveResponse.NewWarning(ResponseCodeType.ServiceArgumentFault, "invalid qrCode size: {0}, min 3, max 10", barCode.QRSize.ToString());

                        return;
                    }
                    break;
                case BarCodeType.Interleave2of5:
                    basicConditions = CR.Helper.IsInterleave2of5(barCode.Data);
                    break;
                default:
                    return;
            }

            if (!basicConditions)
            {
                ActiveResponse.NewWarning(ResponseCodeType.ServiceArgumentFault, "{0} in format invalid: {1}", barCode.BarCodeType.ToString(), barCode.Data);
                return;
            }

            if (barCode.BarCodeType == BarCodeType.QR)
            {
                _datecsDriver.ReceiptPrintQRBarCode(barCode);
                return;
            }

            _datecsDriver.ReceiptPrintBarCode(barCode);
        }

        private void PrintDelimitator(Delimitator delimitator)
        {
            if (delimitator.Lines <= 0 || delimitator.Lines > 99)
            {
                delimitator.Lines = 1;
            }

            if (delimitator.DelimitatorType == DelimitatorType.BlankLine)
            {
                _datecsDriver.ReceiptPaperFeed(delimitator);
                return;
            }

            _datecsDriver.ReceiptPrintSeparatingLine(delimitator);
        }

        public override ANAFDataResponse ANAFGetData(string arg)
        {
            // The destination folder is checked, and created if missing, before the period is
            // checked, so a refused period can still leave a new empty folder. A Date period needs
            // both dates; any other period type needs a Z range within the last Z on the device.
            ANAFDataArgument argument = Argument<ANAFDataArgument>(arg);

            ReportDestinationFolderValidation(argument.DestinationFolder);
            ReportPeriodValidation(argument.PeriodType == ANAFDataPeriodType.Date, argument);

            return _datecsDriver.ANAFDownloadFiles(argument);
        }

        public override void ANAFSetCertificate(string certificatePath)
        {
            // An empty or null path does nothing. Otherwise the file must exist, and its extension
            // must be exactly ".crt"; the compare is case-sensitive, so ".CRT" is refused. The
            // device must also be in Normal mode before the path is passed on.
            if (!string.IsNullOrEmpty(certificatePath))
            {
                FileInfo certificate = new FileInfo(certificatePath);
                if (!certificate.Exists)
                {
                    throw new Exceptions.CRErrorException(ResponseCodeType.InvalidOperation, 0, "Fisierul specificat nu a fost gasit pe disk [{0}]", certificatePath);
                }

                if (certificate.Extension != ".crt")
                {
                    throw new Exceptions.CRErrorException(ResponseCodeType.InvalidOperation, 0, "Fisierul trebuie sa fie cu extensie \".crt\"");
                }

                if (_datecsDriver.ConfigGetECRMode() != ECRMode.Normal)
                {
                    throw new Exceptions.CRErrorException(ResponseCodeType.InvalidOperation, 0, "Imprimanta trebuie sa fie in mod Normal");
                }

                _datecsDriver.ConfigSetCertificate(certificatePath);
            }
        }

        public override void ANAFSetProfile(string profilePath)
        {
            // Same checks as ANAFSetCertificate, with the extension ".p7b".
            if (!string.IsNullOrEmpty(profilePath))
            {
                FileInfo profile = new FileInfo(profilePath);
                if (!profile.Exists)
                {
                    throw new Exceptions.CRErrorException(ResponseCodeType.InvalidOperation, 0, "Fisierul specificat nu a fost gasit pe disk [{0}]", profilePath);
                }

                if (profile.Extension != ".p7b")
                {
                    throw new Exceptions.CRErrorException(ResponseCodeType.InvalidOperation, 0, "Fisierul trebuie sa fie cu extensie \".p7b\"");
                }

                if (_datecsDriver.ConfigGetECRMode() != ECRMode.Normal)
                {
                    throw new Exceptions.CRErrorException(ResponseCodeType.InvalidOperation, 0, "Imprimanta trebuie sa fie in mod Normal");
                }

                _datecsDriver.ConfigSetProfile(profilePath);
            }
        }

        public override PLUReportResponse PLUReport(string arg)
        {
            PLUReportArgument argument = Argument<PLUReportArgument>(arg);

            // Both ends must lie within 1 to 100000, and the start must not exceed the end.
            // Example: 10 to 5 is refused, while 5 to 5 is accepted.
            if (argument.StartPLU < 1 ||
                argument.StartPLU > 100000 ||
                argument.EndPLU < 1 ||
                argument.EndPLU > 100000 ||
                argument.StartPLU > argument.EndPLU)
            {
                throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Conflict interval PLU; intervalul posibil: 1 - 100 000");
            }

            // The report is sent to the driver, and the response carries no data.
            _datecsDriver.PLUReportPrint(argument);

            return new PLUReportResponse();
        }

        public override UserReportReponse UserReport(string arg)
        {
            UserReportArgument argument = Argument<UserReportArgument>(arg);

            // User IDs run from 1 to 30, and the start must not come after the end.
            if (argument.StartUser < 1 ||
                argument.StartUser > 30 ||
                argument.EndUser < 1 ||
                argument.EndUser > 30 ||
                argument.StartUser > argument.EndUser)
            {
                throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Conflict interval ID utilizator; intervalul posibil: 1 - 30");
            }

            _datecsDriver.UserReportPrint(argument);

            return new UserReportReponse();
        }

        public override ElectronicJournalReportResponse ElectronicJournalReport(string arg)
        {
            ElectronicJournalReportArgument argument = Argument<ElectronicJournalReportArgument>(arg);

            // File output is refused for all documents, non-fiscal receipts and cash drawer
            // movements before any device call.
            if (argument.OutputType == ElectronicJournalOutputType.File)
            {
                switch (argument.ReportType)
                {
                    case ElectronicJournalReportType.AllDocuments:
                    case ElectronicJournalReportType.NonFiscalReceipts:
                    case ElectronicJournalReportType.CashDrawerIO:
                        throw new Exceptions.CRErrorException(ResponseCodeType.NotSupported, 0, "Comanda nu este suportata");
                }
            }

            // For file output the folder is created if missing, even for the Z validation types
            // handled below.
            if (argument.OutputType == ElectronicJournalOutputType.File)
            {
                ReportDestinationFolderValidation(argument.DestinationFolder);
            }

            if (argument.ReportType == ElectronicJournalReportType.ZReportECRValidation)
            {
                return ElectronicJournalZReportECRValidation(argument);
            }

            if (argument.ReportType == ElectronicJournalReportType.ZReportFileValidation)
            {
                return ElectronicJournalZReportFileValidation(argument);
            }

            // Any period type other than DocumentNo is handled as a date range. For document
            // numbers the request is passed twice: the original keeps the report type and naming
            // data, while the clone may be changed, for example by clamping the Z range.
            switch (argument.PeriodType)
            {
                case ElectronicJournalPeriodType.DocumentNo:
                    return ElectronicJournalReportByDocumentNumber(argument, (ElectronicJournalReportArgument)argument.Clone());

                case ElectronicJournalPeriodType.Date:
                default:
                    return ElectronicJournalReportByDate(argument);
            }
        }

        private ElectronicJournalReportResponse ElectronicJournalZReportFileValidation(ElectronicJournalReportArgument argument)
        {
            // Validates a Z report saved earlier on disk; the file name must be given and the file
            // must exist.
            if (string.IsNullOrEmpty(argument.SourceFile))
            {
                throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Nu s-a specificat nume fisier");
            }

            if (!new FileInfo(argument.SourceFile).Exists)
            {
                throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Fisierul '{0}' nu exista sau nu poate fi accesat", argument.SourceFile);
            }

            // The whole file is read as text and checked by ElectronicJournalZReportIsValid before
            // any line breaks are changed.
            string reportText = System.IO.File.ReadAllText(argument.SourceFile);

            ElectronicJournalReportResponse response = new ElectronicJournalReportResponse
            {
                OutputText = reportText,
                IsValid = ElectronicJournalZReportIsValid(reportText)
            };

            // Text with only \n line breaks is returned with \r\n. Text that already contains any
            // \r\n is left as it is.
            if (response.OutputText.IndexOf("\r\n") == -1)
            {
                response.OutputText = response.OutputText.Replace("\n", "\r\n");
            }

            return response;
        }

        private ElectronicJournalReportResponse ElectronicJournalZReportECRValidation(ElectronicJournalReportArgument argument)
        {
            // Null and 0 both count as no Z number, and a Z above the last one on the device is
            // refused. Example: last Z 120 and StartZ 121 give "1 - 120" in the message.
            if (argument.StartZ == null || argument.StartZ == 0)
            {
                throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Nu s-a specificat numar Z");
            }

            StringBuilder reportText = new StringBuilder();

            uint lastZ = _datecsDriver.InfoGetZReportNumber();
            if (lastZ < argument.StartZ)
            {
                throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Conflict numar Z; " +
                    string.Format("intervalul posibil: 1 - {0}", lastZ.ToString()));
            }

            // After the Z log is selected, lines are read one by one until the driver sets done.
            // The line returned together with done is not added, and null lines become empty
            // lines.
            _datecsDriver.ElectronicJournalSetZLogForReading(argument.StartZ.Value);

            string responseText = "";
            bool done;
            while (true)
            {
                done = false;
                responseText = _datecsDriver.ElectronicJournalGetLineAsText(true, out done);
                if (done)
                {
                    break;
                }

                reportText.AppendLine(responseText ?? "");
            }

            // Validity is checked on the text as built with \r\n breaks;
            // ElectronicJournalZReportIsValid turns those into \n first.
            ElectronicJournalReportResponse response = new ElectronicJournalReportResponse
            {
                IsValid = ElectronicJournalZReportIsValid(reportText.ToString())
            };

            switch (argument.OutputType)
            {
                case ElectronicJournalOutputType.File:
                    FiscalizationResponse fiscalization = ServiceFiscalizationRead();
                    // The file name is the fiscal number, "_Z" and the Z number padded to four
                    // digits, with .rtf; StartZ 37 gives a name ending in _Z0037.rtf. The content
                    // is written with \n line breaks.
                    string fileName = string.Format("{0}_Z{1}.rtf", fiscalization.FiscalNumber, argument.StartZ.Value.ToString("0000"));
                    string filePath = Helper.WriteFMReport(fileName, reportText.ToString().Replace("\r\n", "\n"), argument.DestinationFolder);
                    response.OutputFile = filePath;
                    break;

                case ElectronicJournalOutputType.Text:
                default:
                    response.OutputText = reportText.ToString();
                    break;
            }

            return response;
        }

        private static bool ElectronicJournalZReportIsValid(string reportText)
        {
            // Checks that the last two lines of the report hold the SHA-256 of everything before
            // them. Line breaks become \n, then three cuts at the last \n drop the trailing break,
            // the last line and the line before it. Example: "A\nB\nH1\nH2\n" hashes "A\nB\n" and
            // compares the result with "H1H2". The text must end with a line break; otherwise one
            // more line falls into the compared tail.
            if (reportText == null) return false;

            reportText = reportText.Replace("\r\n", "\n");

            int indexOfNewLine;
            // sha256 from last line
            indexOfNewLine = reportText.LastIndexOf('\n');
            if (indexOfNewLine < 0) { return false; }

            string text = reportText.Substring(0, indexOfNewLine);

            // Last line
            indexOfNewLine = text.LastIndexOf('\n');
            if (indexOfNewLine < 0) { return false; }


            text = text.Substring(0, indexOfNewLine);

            // prev line (fm sha256)
            indexOfNewLine = text.LastIndexOf('\n');
            if (indexOfNewLine < 0) { return false; }

            text = text.Substring(0, indexOfNewLine) + '\n';
            // The text is hashed as Encoding.Default bytes, and the report's digest must have been
            // made from the same encoding for the compare to succeed.
            byte[] sha256Text = Encoding.Default.GetBytes(text);

            SHA256Managed cryptoProvider = new SHA256Managed();
            string computedSHA256 = BitConverter.ToString(cryptoProvider.ComputeHash(sha256Text)).Replace("-", string.Empty);

            // BitConverter gives uppercase hex pairs joined by dashes, and the dashes are removed.
            // In the tail, line breaks become spaces and all spaces are dropped, then a
            // case-sensitive compare runs, so a lowercase digest in the report does not match.
            return reportText.Substring(text.Length).Replace('\n', ' ').Replace(" ", "").Equals(computedSHA256);
        }

        private ElectronicJournalReportResponse ElectronicJournalReportByDate(ElectronicJournalReportArgument clientArgument)
        {
            // Both dates are required. The driver finds the Z and document numbers that the dates
            // cover, and a false result is returned as NoData.
            ReportPeriodValidation(true, clientArgument);

            DateTime startDate = default(DateTime), endDate = default(DateTime);
            int startZ = 0, endZ = 0;
            int startDocumentNumber = 0, endDocumentNumber = 0;

            if (!_datecsDriver.ElectronicJournalSearchDocumentByDate(clientArgument, ref startDate, ref endDate, ref startZ, ref endZ, ref startDocumentNumber, ref endDocumentNumber))
            {
                return new ElectronicJournalReportResponse { NoData = true };
            }

            // The client argument stays unchanged; the clone carries the found numbers as a
            // DocumentNo request, while the original still supplies the report type and file name.
            ElectronicJournalReportArgument argument = (ElectronicJournalReportArgument)clientArgument.Clone();

            argument.StartZ = startZ;
            argument.EndZ = endZ;
            argument.DocumentStartNumber = startDocumentNumber;
            argument.DocumentEndNumber = endDocumentNumber;
            argument.PeriodType = ElectronicJournalPeriodType.DocumentNo;

            return ElectronicJournalReportByDocumentNumber(clientArgument, argument);
        }

        private ElectronicJournalReportResponse ElectronicJournalReportByDocumentNumber(ElectronicJournalReportArgument clientArgument, ElectronicJournalReportArgument argument)
        {
            // Fiscal receipts are numbered within each Z, the detailed report reads the journal
            // file, and all other types use plain document numbers.
            if (clientArgument.ReportType == ElectronicJournalReportType.FiscalReceipts)
            {
                return ElectronicJournalReportFiscalReceipts(clientArgument, argument);
            }

            if (clientArgument.ReportType == ElectronicJournalReportType.EJDetailedReport)
            {
                return ElectronicJournalDetailedReport(clientArgument, argument);
            }

            return ElectronicJournalReportOtherReports(clientArgument, argument);
        }

        private ElectronicJournalReportResponse ElectronicJournalReportFiscalReceipts(ElectronicJournalReportArgument clientArgument, ElectronicJournalReportArgument argument)
        {
            // All four numbers are required, and null or 0 is refused. Z numbers above 2500 are
            // lowered to 2500 on the working copy only.
            if (argument.DocumentStartNumber == null || argument.DocumentStartNumber == 0 ||
                argument.DocumentEndNumber == null || argument.DocumentEndNumber == 0 ||
                argument.StartZ == null || argument.StartZ == 0 ||
                argument.EndZ == null || argument.EndZ == 0)
            {
                throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Nu s-a specificat numar document / Z");
            }

            if (argument.StartZ > 2500) argument.StartZ = 2500;
            if (argument.EndZ > 2500) argument.EndZ = 2500;

            ElectronicJournalReportResponse response = new ElectronicJournalReportResponse();
            StringBuilder reportText = new StringBuilder();

            string responseText = "";
            bool haveData = false;
            for (int z = argument.StartZ.Value; z <= argument.EndZ.Value; z++)
            {
                // The range runs from the start number in the first Z to the end number in the last;
                // a Z before the last runs on to the first number that the journal does not hold.
                for (int d = z == argument.StartZ.Value ? argument.DocumentStartNumber.Value : 1; z < argument.EndZ.Value || d <= argument.DocumentEndNumber.Value; d++)
                {
                    // A receipt is addressed as the Z number followed by its receipt number in
                    // four digits. Example: Z 12 and receipt 7 give 120007.
                    string documentNumberForZ = string.Format("{0}{1:0000}", z, d);

                    // On paper, each receipt in a Z before the last is first looked up, and that Z
                    // ends at the first failed lookup. In the last Z every number up to the end
                    // number is printed without a lookup.
                    if (argument.OutputType == ElectronicJournalOutputType.Paper)
                    {
                        if (z < argument.EndZ.Value && !_datecsDriver.ElectronicJournalSetDocumentForReading(int.Parse(documentNumberForZ), Datecs.Helper.ElectronicJournalDocumentTypeParameter(argument.ReportType), out _))
                        {
                            break;
                        }
                        _datecsDriver.ElectronicJournalPrintDocument(int.Parse(documentNumberForZ), Datecs.Helper.ElectronicJournalDocumentTypeParameter(argument.ReportType));
                        haveData = true;
                    }
                    else
                    {
                        // For text or file output, each found receipt is read line by line until
                        // done. A failed lookup ends a Z before the last; in the last Z that
                        // number is skipped and the next one is tried.
                        Drivers.EJResponseDocumentType resultType = Drivers.EJResponseDocumentType.AllDocuments;
                        if (_datecsDriver.ElectronicJournalSetDocumentForReading(int.Parse(documentNumberForZ), Datecs.Helper.ElectronicJournalDocumentTypeParameter(argument.ReportType), out resultType))
                        {
                            haveData = true;
                            while (true)
                            {
                                bool done = false;
                                responseText = _datecsDriver.ElectronicJournalGetLineAsText(false, out done);
                                if (done)
                                {
                                    break;
                                }

                                reportText.AppendLine(responseText ?? "");
                            }
                        }
                        else if (z < argument.EndZ.Value)
                        {
                            break;
                        }
                    }
                }
            }

            // NoData is set when no receipt was printed or found.
            if (!haveData)
            {
                response.NoData = true;
                return response;
            }

            // File output wraps the text in the report header and footer and writes it under the
            // fiscal number with .je. Paper output returns an empty response.
            switch (argument.OutputType)
            {
                case ElectronicJournalOutputType.File:
                    string fileContent = ElectronicJournalReportFileContentHeader(argument) + reportText.ToString() + ElectronicJournalReportFileContentFooter(argument);
                    string filePath = Helper.WriteFMReport(ElectronicJournalReportFileName(clientArgument), fileContent, argument.DestinationFolder);
                    response.OutputFile = filePath;
                    return response;

                case ElectronicJournalOutputType.Text:
                    response.OutputText = reportText.ToString();
                    return response;
            }

            return response;
        }

        private ElectronicJournalReportResponse ElectronicJournalReportOtherReports(ElectronicJournalReportArgument clientArgument, ElectronicJournalReportArgument argument)
        {
            // Both document numbers are required, and the range includes both ends; Z numbers play
            // no part for these report types.
            if (argument.DocumentStartNumber == null || argument.DocumentStartNumber == 0 ||
                argument.DocumentEndNumber == null || argument.DocumentEndNumber == 0)
            {
                throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Nu s-a specificat numar document");
            }

            ElectronicJournalReportResponse response = new ElectronicJournalReportResponse();
            StringBuilder reportText = new StringBuilder();

            string responseText = "";
            bool haveData = false;
            for (int documentNumber = argument.DocumentStartNumber.Value; documentNumber <= argument.DocumentEndNumber; documentNumber++)
            {
                // Paper output of cash drawer movements is refused on the first pass, before
                // anything is printed. Other types print every number in the range without a
                // lookup.
                if (argument.OutputType == ElectronicJournalOutputType.Paper)
                {
                    if (argument.ReportType == ElectronicJournalReportType.CashDrawerIO)
                    {
                        throw new Exceptions.CRErrorException(ResponseCodeType.NotSupported, 0, "Comanda nu este suportata");
                    }

                    _datecsDriver.ElectronicJournalPrintDocument(documentNumber, Datecs.Helper.ElectronicJournalDocumentTypeParameter(argument.ReportType));
                    haveData = true;
                }
                else
                {
                    Drivers.EJResponseDocumentType resultType = Drivers.EJResponseDocumentType.AllDocuments;
                    if (_datecsDriver.ElectronicJournalSetDocumentForReading(documentNumber, Datecs.Helper.ElectronicJournalDocumentTypeParameter(argument.ReportType), out resultType))
                    {
                        // For cash drawer movements, only documents that the driver reports as
                        // PaidoutReceipts are kept. Other documents found are skipped without
                        // setting haveData.
                        if (argument.ReportType == ElectronicJournalReportType.CashDrawerIO && resultType != Drivers.EJResponseDocumentType.PaidoutReceipts)
                        {
                            continue;
                        }

                        haveData = true;
                        while (true)
                        {
                            bool done = false;
                            responseText = _datecsDriver.ElectronicJournalGetLineAsText(false, out done);
                            if (done)
                            {
                                break;
                            }

                            reportText.AppendLine(responseText ?? "");
                        }
                    }
                }
            }

            if (!haveData)
            {
                response.NoData = true;
                return response;
            }

            switch (argument.OutputType)
            {
                case ElectronicJournalOutputType.File:
                    string fileContent = ElectronicJournalReportFileContentHeader(argument) + reportText.ToString() + ElectronicJournalReportFileContentFooter(argument);
                    string filePath = Helper.WriteFMReport(ElectronicJournalReportFileName(clientArgument), fileContent, argument.DestinationFolder);
                    response.OutputFile = filePath;
                    return response;

                case ElectronicJournalOutputType.Text:
                    response.OutputText = reportText.ToString();
                    return response;
            }

            return response;
        }
        
        private ElectronicJournalReportResponse ElectronicJournalDetailedReport(ElectronicJournalReportArgument clientArgument, ElectronicJournalReportArgument argument)
        {
            if (argument.DocumentStartNumber == null || argument.DocumentStartNumber == 0 ||
                argument.DocumentEndNumber == null || argument.DocumentEndNumber == 0)
            {
                throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Nu s-a specificat numar document");
            }

            ElectronicJournalReportResponse response = new ElectronicJournalReportResponse();

            // Paper output prints the whole document range from the log file in one call and
            // returns an empty response.
            if (argument.OutputType == ElectronicJournalOutputType.Paper)
            {
                _datecsDriver.LogFilePrintDocument(argument.DocumentStartNumber.Value, argument.DocumentEndNumber.Value);
                return response;
            }

            StringBuilder reportText = new StringBuilder();

            string responseText = "";
            bool haveData = false;
            // A range the driver cannot open for reading gives NoData.
            if (!_datecsDriver.ElectronicJournalSetEJFIleForReading(argument.DocumentStartNumber.Value, argument.DocumentEndNumber.Value))
            {
                response.NoData = true;
                return response;
            }

            haveData = true;
            bool done;
            while (true)
            {
                responseText = _datecsDriver.ElectronicJournalGetLineFromEJFile(out done) ?? "";

                if (done) break;

                // For file output, each line is converted with Helper.ReplaceUnicodeToRtfCode and
                // ended with the RTF paragraph mark \par. GetEJFileContent then wraps the lines in
                // an RTF document.
                if (argument.OutputType == ElectronicJournalOutputType.File)
                {
                    responseText = Helper.ReplaceUnicodeToRtfCode(responseText) + @"\par";
                }

                reportText.AppendLine(responseText);
            }

            if (!haveData)
            {
                response.NoData = true;
                return response;
            }

            switch (argument.OutputType)
            {
                case ElectronicJournalOutputType.File:
                    string fileContent = GetEJFileContent(reportText.ToString());
                    string filePath = Helper.WriteFMReport(ElectronicJournalReportFileName(clientArgument, false), fileContent, argument.DestinationFolder);
                    response.OutputFile = filePath;
                    break;

                case ElectronicJournalOutputType.Text:
                    response.OutputText = reportText.ToString();
                    break;
            }

            return response;
        }

        private string GetEJFileContent(string content)
        {
            StringBuilder finalContent = new StringBuilder();
            // Wraps the converted lines in an RTF document with code page 1252 and two Consolas
            // font entries (charsets 0 and 238). The font size is 16 half-points, and the final
            // brace closes the document group.
            finalContent.Append(@"{\rtf1\ansi\ansicpg1252\deff0\deflang2057{\fonttbl{\f0\fnil\fcharset0 Consolas;}{\f1\fnil\fcharset238 Consolas;}}" + "\r\n");
            finalContent.Append(@"\viewkind4\uc1\pard\f0\fs16");
            finalContent.Append(content);
            finalContent.Append("}\r\n");

            return finalContent.ToString();
        }

        private string ElectronicJournalReportFileName(ElectronicJournalReportArgument argument, bool addReportType = true)
        {
            // Each journal report file is named after the fiscal number with .je, read from the
            // device on each call.
            return ServiceFiscalizationRead().FiscalNumber + ".je";
        }

        private string ElectronicJournalReportFileContentHeader(ElectronicJournalReportArgument argument)
        {
            StringBuilder header = new StringBuilder();
            FiscalizationResponse fiscalization = ServiceFiscalizationRead();
            ushort lineLength = _datecsDriver.ReceiptGetPrintColumns();

            header.AppendLine(CR.Helper.FreeTextCentered(fiscalization.CompanyName.ToUpper(), lineLength));
            header.AppendLine(CR.Helper.FreeTextCentered(fiscalization.CompanyAddress1.ToUpper(), lineLength));
            if (!string.IsNullOrEmpty(fiscalization.CompanyAddress2))
            {
                header.AppendLine(CR.Helper.FreeTextCentered(fiscalization.CompanyAddress2.ToUpper(), lineLength));
            }
            if (!string.IsNullOrEmpty(fiscalization.CompanyAddress3))
            {
                header.AppendLine(CR.Helper.FreeTextCentered(fiscalization.CompanyAddress3.ToUpper(), lineLength));
            }
            header.AppendLine(CR.Helper.FreeTextCentered(fiscalization.TaxNumber.ToUpper(), lineLength));
            header.AppendLine(ElectronicJournalReportFileContentDelimitator(lineLength));

            header.AppendLine(CR.Helper.FreeTextCentered("RAPORT JE", lineLength));
            header.AppendLine(ElectronicJournalReportFileContentDelimitator(lineLength));

            header.AppendLine(CR.Helper.FreeTextLeftRight("TIP RAPORT", Datecs.Helper.ElectronicJournalDocumentExportReportTypeText(argument.ReportType), lineLength));
            header.AppendLine(CR.Helper.FreeTextLeftRight("CAUTARE DUPA", Datecs.Helper.ElectronicJournalDocumentExportSearchByText(argument.ReportType), lineLength));
            // Fiscal receipts show the Z and receipt number of both ends; other types show only
            // the document numbers. Example: StartZ 5 and DocumentStartNumber 12 give "Z:0005
            // BF:0012".
            switch (argument.ReportType)
            {
                case ElectronicJournalReportType.FiscalReceipts:
                    header.AppendLine(CR.Helper.FreeTextLeftRight("DE LA", string.Format("Z:{0:0000} BF:{1:0000}", argument.StartZ, argument.DocumentStartNumber), lineLength));
                    header.AppendLine(CR.Helper.FreeTextLeftRight("LA", string.Format("Z:{0:0000} BF:{1:0000}", argument.EndZ, argument.DocumentEndNumber), lineLength));
                    break;

                case ElectronicJournalReportType.CashDrawerIO:
                default:
                    header.AppendLine(CR.Helper.FreeTextLeftRight("DE LA", string.Format("{0:0000}", argument.DocumentStartNumber), lineLength));
                    header.AppendLine(CR.Helper.FreeTextLeftRight("LA", string.Format("{0:0000}", argument.DocumentEndNumber), lineLength));
                    break;
            }
            header.AppendLine(ElectronicJournalReportFileContentDelimitator(lineLength));

            return header.ToString();
        }

        private string ElectronicJournalReportFileContentFooter(ElectronicJournalReportArgument argument)
        {
            // The closing banner is two centred lines between delimiter lines, all sized to the
            // printer's column count.
            StringBuilder footer = new StringBuilder();
            ushort lineLength = _datecsDriver.ReceiptGetPrintColumns();

            footer.AppendLine(ElectronicJournalReportFileContentDelimitator(lineLength));
            footer.AppendLine(CR.Helper.FreeTextCentered("SFARSIT RAPORT", lineLength));
            footer.AppendLine(CR.Helper.FreeTextCentered("JURNAL ELECTRONIC", lineLength));
            footer.AppendLine(ElectronicJournalReportFileContentDelimitator(lineLength));

            return footer.ToString();
        }

        private static string ElectronicJournalReportFileContentDelimitator(ushort lineLength)
        {
            // Built by CR.Helper.FreeTextDuplicate from "~ " and the printer's column count.
            return CR.Helper.FreeTextDuplicate("~ ", lineLength);
        }

        public override FiscalMemoryReportResponse FiscalMemoryReport(string arg)
        {
            FiscalMemoryReportArgument argument = Argument<FiscalMemoryReportArgument>(arg);
            FiscalMemoryReportResponse response = new FiscalMemoryReportResponse();

            // Only file output needs a folder. The period is checked before the report is started:
            // a Date period needs both dates, and Z periods must not pass the last Z.
            if (argument.OutputType == FiscalMemoryReportOutputType.File)
            {
                ReportDestinationFolderValidation(argument.DestinationFolder);
            }

            ReportPeriodValidation(argument.PeriodType == FiscalMemoryReportPeriodType.Date, argument);

            switch (argument.PeriodType)
            {
                case FiscalMemoryReportPeriodType.Z:
                    // The driver starts the report and returns false when there is nothing to
                    // report.
                    response.NoData = !_datecsDriver.FiscalMemoryReportByZ(argument);
                    break;

                case FiscalMemoryReportPeriodType.Date:
                    response.NoData = !_datecsDriver.FiscalMemoryReportByDate(argument);
                    break;
            }

            if (response.NoData) return response;

            // For paper output nothing is read back.
            if (argument.OutputType == FiscalMemoryReportOutputType.Paper) return response;

            StringBuilder responseText = new StringBuilder();


            string rowResponse = "";
            // Lines are read until the driver signals the end. The end line is not added, and null
            // lines become empty lines.
            while (true)
            {
                bool receiptEnd = false;
                switch (argument.PeriodType)
                {
                    case FiscalMemoryReportPeriodType.Z:
                        rowResponse = _datecsDriver.FiscalMemoryReportByZNextLine(out receiptEnd);
                        break;

                    case FiscalMemoryReportPeriodType.Date:
                        rowResponse = _datecsDriver.FiscalMemoryReportByDateNextLine(out receiptEnd);
                        break;
                }

                if (receiptEnd)
                {
                    break;
                }

                responseText.AppendLine(rowResponse ?? "");
            }


            switch (argument.OutputType)
            {
                case FiscalMemoryReportOutputType.File:
                    // The file is named after the fiscal number with .mf.
                    string filePath = Helper.WriteFMReport(ServiceFiscalizationRead().FiscalNumber + ".mf", responseText.ToString(), argument.DestinationFolder);
                    response.OutputFile = filePath;
                    break;

                case FiscalMemoryReportOutputType.Text:
                    response.OutputText = responseText.ToString();
                    break;

                case FiscalMemoryReportOutputType.Paper:
                    break;
            }

            return response;
        }

        public override FiscalizationResponse Fiscalization(string arg)
        {
            FiscalizationArgument argument = Argument<FiscalizationArgument>(arg);

            // Write fiscalizes only a device that is not yet fiscalized, then reports the flag.
            // Test prints the company data on a non-fiscal receipt, and SetSerialNumber needs 1 to
            // 12 characters; both return null. Read and any other type return the device data.
            switch (argument.ArgumentType)
            {
                case FiscalizationArgumentType.Write:
                    ServiceFiscalizationWrite(argument);
                    return new FiscalizationResponse { IsFiscalized = _datecsDriver.FlagDeviceIsFiscalized() };

                case FiscalizationArgumentType.Test:
                    ServiceFiscalizationTest(argument);
                    return null;

                case FiscalizationArgumentType.SetSerialNumber:
                    TextFieldError("SerialNumber", argument.SerialNumber, 1, 12, true);
                    _datecsDriver.ServiceSetSerialNumber(argument.SerialNumber);
                    return null;

                case FiscalizationArgumentType.Read:
                default:
                    return ServiceFiscalizationRead(argument);
            }
        }

        private FiscalizationResponse ServiceFiscalizationRead(FiscalizationArgument arg = null)
        {
            FiscalizationResponse response = new FiscalizationResponse { IsFiscalized = _datecsDriver.FlagDeviceIsFiscalized() };

            FiscalizationResponse deviceInfo = _datecsDriver.InfoGetDevice();

            response.SerialNumber = deviceInfo.SerialNumber;
            response.FiscalNumber = deviceInfo.FiscalNumber;
            response.TaxNumber = deviceInfo.TaxNumber;
            response.CompanyName = deviceInfo.CompanyName;
            response.CompanyAddress1 = deviceInfo.CompanyAddress1;
            response.CompanyAddress2 = _datecsDriver.InfoGetHeaderLine(3).Value;
            response.CompanyAddress3 = _datecsDriver.InfoGetHeaderLine(4).Value;
            response.VATRegistered = _datecsDriver.InfoGetUserIsVatRegistered().Value;
            if (arg != null && arg.ReadDiagnosticInformation == true)
            {
                response.DiagnosticInformation = _datecsDriver.DiagnosticInformation();
            }
            
            ActiveFiscalDeviceNumber = deviceInfo.SerialNumber;

            return response;
        }

        private void ServiceFiscalizationWrite(FiscalizationArgument argument)
        {
            // An already fiscalized device is left unchanged, and no error is raised.
            if (_datecsDriver.FlagDeviceIsFiscalized())
            {
                return;
            }

            ServiceFiscalizationValidation(argument);

            // Before fiscalization a Z report is run, the device clock is set and the company
            // header is rewritten. The header read here goes to SystemConfigSetHeader with an
            // empty update list, so exactly these lines are written.
            _datecsDriver.CurrentBusinessDayReport(new CurrentBusinessDayReportArgument { ReportType = CurrentBusinessDayReportType.Z });

            _datecsDriver.ConfigSetDateTime();

            SystemConfigResponse header = SystemConfigGetHeader();
            // The header array is built in ID order from 1, so HeaderText[0] is the line with ID
            // 1. Addresses 2 and 3 keep their current text when the request leaves them empty.
            header.HeaderText[0].Text = argument.CompanyName;
            header.HeaderText[1].Text = argument.CompanyAddress1;
            if (!string.IsNullOrEmpty(argument.CompanyAddress2))
            {
                header.HeaderText[2].Text = argument.CompanyAddress2;
            }
            if (!string.IsNullOrEmpty(argument.CompanyAddress3))
            {
                header.HeaderText[3].Text = argument.CompanyAddress3;
            }

            SystemConfigSetHeader(new SystemConfigArgument { HeaderText = new HeaderFooterText[0] }, header);

            _datecsDriver.ServiceFiscalization(argument.FiscalNumber, argument.TaxNumber, argument.VATRegistered);

            // License registration runs after the device call; an exception from
            // ServiceFiscalization skips it.
            License.Core.Instance.TryRegister(true);
        }

        private void ServiceFiscalizationTest(FiscalizationArgument argument)
        {
            // Checks the same fields as a real fiscalization, then prints them centred between
            // blank lines on a non-fiscal receipt. The header can thus be seen on paper without
            // any device setting being written.
            ServiceFiscalizationValidation(argument);

            List<Item> lines = new List<Item>();
            lines.Add(Item.NewItem(ItemType.Delimitator, new Delimitator { DelimitatorType = DelimitatorType.BlankLine }));

            lines.Add(Item.NewItem(ItemType.FreeText, new FreeText { Text = argument.CompanyName, AlignType = AlignType.Center }));
            lines.Add(Item.NewItem(ItemType.FreeText, new FreeText { Text = argument.CompanyAddress1, AlignType = AlignType.Center }));
            if (!string.IsNullOrEmpty(argument.CompanyAddress2))
            {
                lines.Add(Item.NewItem(ItemType.FreeText, new FreeText { Text = argument.CompanyAddress2, AlignType = AlignType.Center }));
            }
            if (!string.IsNullOrEmpty(argument.CompanyAddress3))
            {
                lines.Add(Item.NewItem(ItemType.FreeText, new FreeText { Text = argument.CompanyAddress3, AlignType = AlignType.Center }));
            }
            lines.Add(Item.NewItem(ItemType.FreeText, new FreeText { Text = argument.TaxNumber, AlignType = AlignType.Center }));

            lines.Add(Item.NewItem(ItemType.Delimitator, new Delimitator { DelimitatorType = DelimitatorType.BlankLine }));

            NonFiscalReceiptArgument receiptArgument = new NonFiscalReceiptArgument { Lines = lines.ToArray() };
            NonFiscalReceipt(receiptArgument);
        }

        private void ServiceFiscalizationValidation(FiscalizationArgument argument)
        {
            // Company name and first address need from 1 character up to the printer's column
            // count, and the other addresses may be empty. The fiscal number must be exactly 10
            // characters and the tax number 1 to 18. These checks pass false as the last argument,
            // and the errors are looked at together afterwards: if any were recorded, CRStackAbort
            // stops the call.
            TextFieldError("CompanyName", argument.CompanyName, 1, _datecsDriver.ReceiptGetPrintColumns(), false);
            TextFieldError("CompanyAddress1", argument.CompanyAddress1, 1, _datecsDriver.ReceiptGetPrintColumns(), false);
            TextFieldError("CompanyAddress2", argument.CompanyAddress2, 0, _datecsDriver.ReceiptGetPrintColumns(), false);
            TextFieldError("CompanyAddress3", argument.CompanyAddress3, 0, _datecsDriver.ReceiptGetPrintColumns(), false);

            TextFieldError("FiscalNumber", argument.FiscalNumber, 10, 10, false);
            TextFieldError("TaxNumber", argument.TaxNumber, 1, 18, false);

            if (ActiveResponse.HaveErros())
            {
                throw new Exceptions.CRStackAbort();
            }
        }

        public override CashInCashOutResponse ReceiptCashInCashOut(string arg)
        {
            CashInCashOutArgument argument = Argument<CashInCashOutArgument>(arg);
            return _datecsDriver.ReceiptCashInCashOut(argument);
        }

        public override CustomerDisplayResponse InfoSetCustomerDisplay(string arg)
        {
            CustomerDisplayArgument argument = Argument<CustomerDisplayArgument>(arg);
            PrintCustomerDisplay(argument);
            return new CustomerDisplayResponse();
        }

        public override CurrentBusinessDayReportResponse CurrentBusinessDayReport(string arg)
        {
            // Flag byte 1 bit 2, which SetDeviceFlags reports as IDFError, is read before the
            // report. When it was set, system info is read again after the report.
            bool validDailyFlag = _datecsDriver.DatecsFlag(1, 2);
            CurrentBusinessDayReportResponse response = _datecsDriver.CurrentBusinessDayReport(Argument<CurrentBusinessDayReportArgument>(arg));
            if (validDailyFlag)
            {
                ReadSysInfo();
            }

            return response;
        }

        public override SystemConfigResponse SystemConfig(string arg)
        {
            SystemConfigArgument argument = Argument<SystemConfigArgument>(arg);
            SystemConfigResponse response = new SystemConfigResponse();

            // One request type is handled per call. Response fields the chosen case does not touch
            // keep their defaults, and several Set cases do nothing when their list is null or
            // empty.
            switch (argument.ArgumentType)
            {
                case SystemConfigArgumentType.GetSysInfo:
                    response = ReadSysInfo();
                    break;

                case SystemConfigArgumentType.GetHeader:
                    response = SystemConfigGetHeader();
                    break;

                case SystemConfigArgumentType.SetHeader:
                    if (argument.HeaderText != null && argument.HeaderText.Count() != 0)
                    {
                        response = SystemConfigSetHeader(argument);
                    }
                    break;

                case SystemConfigArgumentType.GetFooter:
                    response = SystemConfigGetFooter();
                    break;

                case SystemConfigArgumentType.SetFooter:
                    if (argument.FooterText != null && argument.FooterText.Count() != 0)
                    {
                        SystemConfigSetFooter(argument);
                    }
                    break;

                case SystemConfigArgumentType.SetCRDateTimeNow:
                    _datecsDriver.ConfigSetDateTime();
                    break;

                case SystemConfigArgumentType.SetCRVATRates:
                    // Without VAT categories in the request, the ones held in Config are sent to
                    // the device.
                    response = ServiceSetVATRates(argument.CRVATCategories == null ? Config.VATCategories : argument.CRVATCategories);
                    break;

                case SystemConfigArgumentType.SetEnableQueue:
                    // The response echoes the value Core.Instance holds after it is set.
                    Core.Instance.QueueEnabled = argument.QueueEnabled;
                    response.QueueEnabled = Core.Instance.QueueEnabled;
                    break;

                case SystemConfigArgumentType.GetDepartments:
                    response.Departments = _datecsDriver.ConfigGetDepartments();
                    break;

                case SystemConfigArgumentType.SetDepartments:
                    if (argument.Departments != null && argument.Departments.Count() != 0)
                    {
                        _datecsDriver.ConfigSetDepartments(argument.Departments);
                    }
                    break;

                case SystemConfigArgumentType.GetUnitMeasure:
                    response.UnitMeasures = _datecsDriver.ConfigGetUnitMeasures();
                    break;

                case SystemConfigArgumentType.SetUnitMeasure:
                    if (argument.UnitMeasures != null && argument.UnitMeasures.Count() != 0)
                    {
                        _datecsDriver.ConfigSetUnitMeasures(argument.UnitMeasures);
                    }
                    break;

                case SystemConfigArgumentType.GetPLUCategory:
                    response.PLUCategories = _datecsDriver.ConfigGetPLUCategories();
                    break;

                case SystemConfigArgumentType.SetPLUCategory:
                    if (argument.PLUCategories != null && argument.PLUCategories.Count() != 0)
                    {
                        _datecsDriver.ConfigSetPLUCategories(argument.PLUCategories);
                    }
                    break;

                case SystemConfigArgumentType.GetPLUInfos:
                    response.PLUInfos = _datecsDriver.ConfigGetPLUInformations();
                    break;

                case SystemConfigArgumentType.GetPLU:
                    // Explicit PLU IDs are used as given. Without them, the range from the first
                    // to the last programmed PLU is read; first 3 and last 6 give IDs 3, 4, 5 and
                    // 6. A first PLU of 0 returns at once with no PLU items.
                    List<int> pluIds = new List<int>();
                    if (argument.PLUItems != null)
                    {
                        pluIds.AddRange(argument.PLUItems.Select(P => P.ID));
                    }

                    if (pluIds.Count == 0)
                    {
                        int pluStart = _datecsDriver.ConfigGetPLUFirstItem();
                        if (pluStart == 0)
                        {
                            return response;
                        }
                        int pluEnd = _datecsDriver.ConfigGetPLULastItem();

                        for (int i = pluStart; i <= pluEnd; i++)
                        {
                            pluIds.Add(i);
                        }
                    }

                    if (pluIds.Count > 0)
                    {
                        response.PLUItems = _datecsDriver.ConfigGetPLUItems(pluIds.ToArray());
                    }

                    break;

                case SystemConfigArgumentType.SetPLU:
                    if (argument.PLUItems != null && argument.PLUItems.Count() != 0)
                    {
                        _datecsDriver.ConfigSetPLUItems(argument.PLUItems);
                    }
                    break;

                case SystemConfigArgumentType.DelPLU:
                    if (argument.PLUItems != null && argument.PLUItems.Count() != 0)
                    {
                        _datecsDriver.ConfigDelPLUItems(argument.PLUItems);
                    }
                    break;

                case SystemConfigArgumentType.SetOptions:
                    if (argument.Options != null)
                    {
                        _datecsDriver.ConfigSetOptions(argument.Options);

                        // A logo path is checked after the options are sent: the file must exist,
                        // its extension must be exactly ".bmp", and the device must be in Normal
                        // mode.
                        if (!string.IsNullOrEmpty(argument.Options.LogoPath))
                        {
                            FileInfo logo = new FileInfo(argument.Options.LogoPath);
                            if (!logo.Exists)
                            {
                                throw new Exceptions.CRErrorException(ResponseCodeType.InvalidOperation, 0, "Fisierul specificat nu a fost gasit pe disk [{0}]", argument.Options.LogoPath);
                            }

                            if (logo.Extension != ".bmp")
                            {
                                throw new Exceptions.CRErrorException(ResponseCodeType.InvalidOperation, 0, "Fisierul trebuie sa fie cu extensie \".bmp\"");
                            }

                            if (_datecsDriver.ConfigGetECRMode() != ECRMode.Normal)
                            {
                                throw new Exceptions.CRErrorException(ResponseCodeType.InvalidOperation, 0, "Imprimanta trebuie sa fie in mod Normal");
                            }

                            _datecsDriver.ConfigSetReceiptLogo(argument.Options.LogoPath);
                        }
                    }
                    break;

                case SystemConfigArgumentType.GetOptions:
                    response.Options = _datecsDriver.ConfigGetOptions();
                    break;

                case SystemConfigArgumentType.GetPayments:
                    response.Payments = _datecsDriver.ConfigGetPayments(true);
                    break;

                case SystemConfigArgumentType.SetPayments:
                    if (argument.Payments != null)
                    {
                        _datecsDriver.ConfigSetPayments(argument.Payments);
                    }
                    break;

                case SystemConfigArgumentType.GetCommunication:
                    // All serial port names on the machine are listed. Only the section for the
                    // configured connection type is marked active and filled from Config.
                    response.CommunicationRS232 = new RS232Communication
                    {
                        Ports = System.IO.Ports.SerialPort.GetPortNames()
                    };

                    switch (Config.Communication.CommunicationType)
                    {
                        case ECRCommunicationType.RS232:
                            RS232Communication rs232 = Config.Communication as RS232Communication;
                            response.CommunicationRS232.IsActive = true;
                            response.CommunicationRS232.Port = rs232.Port;
                            response.CommunicationRS232.BaudRate = rs232.BaudRate;
                            break;

                        case ECRCommunicationType.RJ45:
                            RJ45Communication rj45 = Config.Communication as RJ45Communication;
                            response.CommunicationRJ45 = new RJ45Communication
                            {
                                IsActive = true,
                                IPAddress = rj45.IPAddress,
                                Port = rj45.Port
                            };
                            break;
                    }

                    break;

                case SystemConfigArgumentType.SetCommunication:
                    // Each active section is checked and saved to Config at once; if both are
                    // active, the RJ45 one is saved last and becomes the configured connection.
                    // Negative RS232 ports are refused, as are baud rates and RJ45 ports of zero
                    // or less and empty IP addresses.
                    if (argument.CommunicationRS232 != null && argument.CommunicationRS232.IsActive)
                    {
                        if (argument.CommunicationRS232.Port < 0)
                        {
                            throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Port invalid");
                        }

                        if (argument.CommunicationRS232.BaudRate <= 0)
                        {
                            throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Viteza port invalida");
                        }

                        Config.Communication = argument.CommunicationRS232;
                        Config.Save(true);
                    }

                    if (argument.CommunicationRJ45 != null && argument.CommunicationRJ45.IsActive)
                    {
                        if (string.IsNullOrEmpty(argument.CommunicationRJ45.IPAddress))
                        {
                            throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Adresa IP invalida");
                        }

                        if (argument.CommunicationRJ45.Port <= 0)
                        {
                            throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Port invalid");
                        }

                        Config.Communication = argument.CommunicationRJ45;
                        Config.Save(true);
                    }
                    break;

                case SystemConfigArgumentType.ServiceActivatePassword:
                    if (argument.Service != null)
                    {
                        _datecsDriver.ServiceActivatePassword(argument.Service);
                    }
                    break;

                case SystemConfigArgumentType.ServiceChangePassword:
                    if (argument.Service != null)
                    {
                        _datecsDriver.ServiceChangePassword(argument.Service);
                    }
                    break;

                case SystemConfigArgumentType.ServiceGetServiceDate:
                    response.Service = _datecsDriver.ServiceGetServiceDate();
                    break;

                case SystemConfigArgumentType.ServiceSetServiceDate:
                    if (argument.Service != null)
                    {
                        // The service date is written only when the request carries a date.
                        if (argument.Service.ServiceDate.HasValue)
                        {
                            _datecsDriver.ServiceSetServiceDate(argument.Service);
                        }
                    }
                    break;

                case SystemConfigArgumentType.GetECRMode:
                    response.ECRMode = _datecsDriver.ConfigGetECRMode();
                    break;

                case SystemConfigArgumentType.SetECRMode:
                    response.ECRMode = _datecsDriver.ConfigSetECRMode(argument.ECRMode);
                    break;

                case SystemConfigArgumentType.GetCurrency:
                    response.Currency = _datecsDriver.ConfigGetCurrency();
                    break;

                case SystemConfigArgumentType.SetCurrency:
                    if (argument.Currency != null)
                    {
                        _datecsDriver.ConfigSetCurrency(argument.Currency);
                    }
                    break;

                case SystemConfigArgumentType.GetLastReceiptInfo:
                    response.ReceiptInfo = _datecsDriver.InfoGetFiscalTransaction();
                    break;

                case SystemConfigArgumentType.CloseCurrentReceipt:
                    // An open fiscal receipt is cancelled and an open non-fiscal receipt is
                    // closed, in that order; when nothing is open, nothing happens.
                    if (_datecsDriver.FlagFiscalReceiptIsOpen())
                    {
                        _datecsDriver.ReceiptFiscalCancel();
                    }

                    if (_datecsDriver.FlagNonfiscalReceiptIsOpen())
                    {
                        _datecsDriver.ReceiptNonFiscalClose();
                    }

                    break;

                case SystemConfigArgumentType.PrintFiscalDiagnostic:
                    _datecsDriver.InfoPrintDiagnostic();
                    break;

                case SystemConfigArgumentType.GetUserName:
                    response.Users = _datecsDriver.ConfigGetUserName();
                    break;

                case SystemConfigArgumentType.SetUserName:
                    if (argument.Users != null)
                    {
                        _datecsDriver.ConfigSetUserName(argument.Users);
                    }
                    break;

                case SystemConfigArgumentType.SetUserPassword:
                    if (argument.Users != null)
                    {
                        // Every new password must be 4 to 8 characters. Each user gets
                        // IsValidPassword from the driver's answer, and the cached default receipt
                        // user is cleared so it is read from the device again.
                        foreach (User item in argument.Users) { TextFieldError("Parola noua", item.NewPassword, 4, 8, true); }

                        User[] users = argument.Users.Select(P => new User { ID = P.ID, IsValidPassword = _datecsDriver.ConfigSetUserPassword(P.ID, P.OldPassword, P.NewPassword) }).ToArray();
                        _defaultFiscalReceiptUser = null;
                        response.Users = users;
                    }
                    break;

                case SystemConfigArgumentType.GetUserValidPassword:
                    if (argument.Users != null)
                    {
                        // The driver is given ID - 1 here, so user ID 1 is checked at index 0,
                        // while SetUserPassword above passes the ID unchanged.
                        User[] users = argument.Users.Select(P => new User { ID = P.ID, IsValidPassword = _datecsDriver.ConfigGetUserValidPassword(P.ID - 1, P.Password) }).ToArray();
                        response.Users = users;
                    }
                    break;

                case SystemConfigArgumentType.GetNetworkConfig:
                    response.Network = _datecsDriver.ConfigGetNetworkConfig();
                    break;

                case SystemConfigArgumentType.SetNetworkConfig:
                    if (argument.Network != null)
                    {
                        _datecsDriver.ConfigSetNetworkConfig(argument.Network);
                    }
                    break;

                case SystemConfigArgumentType.RestartDevice:
                    _datecsDriver.ServiceRestartDevice();
                    break;

                case SystemConfigArgumentType.RegisterPeer:
                    if (argument.Peer != null)
                    {
                        RegisterPeer(argument.Peer);
                    }
                    break;

                case SystemConfigArgumentType.UnregisterPeer:
                    if (argument.Peer != null)
                    {
                        UnregisterPeer(argument.Peer);
                    }
                    break;

                case SystemConfigArgumentType.GetAuditMode:
                    response.AuditMode = Common.Config.AuditMode;
                    break;

                case SystemConfigArgumentType.SetAuditMode:
                    if (argument.AuditMode != null)
                    {
                        // Audit mode is stored in Config and saved with Save(false).
                        Common.Config.AuditMode = argument.AuditMode;
                        Config.Save(false);
                    }
                    break;

                case SystemConfigArgumentType.GetProfileInfo:
                    response.ProfileInfo = _datecsDriver.ConfigGetProfileInfo();
                    break;

                case SystemConfigArgumentType.GetBusinessDayBlockOn:
                    response.BusinessDayBlockOn = _datecsDriver.ConfigGetBusinessDayBlockOn();
                    break;
                
                case SystemConfigArgumentType.SetSYSVATRates:
                    // Null system VAT rates are stored as an empty list; the list is saved with
                    // Save(false).
                    Config.VATCategories = argument.SYSVATCategories == null ? new VATCategory[] { } : argument.SYSVATCategories;
                    Config.Save(false);
                    break;

                case SystemConfigArgumentType.SetCertificate:
                    if (argument.AnafCertificatePath != null)
                    {
                        // Certificate and profile paths go through the same checks as the ANAF
                        // setters. An empty string is passed on and then ignored there.
                        ANAFSetCertificate(argument.AnafCertificatePath);
                    }
                    break;

                case SystemConfigArgumentType.SetProfile:
                    if (argument.AnafProfilePath != null)
                    {
                        ANAFSetProfile(argument.AnafProfilePath);
                    }
                    break;

                case SystemConfigArgumentType.SetNetInterfaceToUse:
                    if (argument.NetInterfaceToUse != null)
                    {
                        SystemConfigSetNetInterfaceToUse(argument);
                    }
                    break;

                case SystemConfigArgumentType.GetNetInterfaceToUse:
                    response = SystemConfigGetNetInterfaceToUse();
                    break;
            }

            return response;
        }

        private SystemConfigResponse SystemConfigGetHeader()
        {
            SystemConfigResponse response = _datecsDriver.ConfigGetHeaderInfo();

            List<HeaderFooterText> headerText = new List<HeaderFooterText>();
            // Header IDs run from 1 to MaxHeaderLines, while the driver reads by index from 0.
            // Example: MaxHeaderLines 6 gives IDs 1 to 6, read from indexes 0 to 5.
            for (uint i = 1; i <= response.MaxHeaderLines; ++i)
            {
                string responseText = _datecsDriver.ConfigGetHeaderText(i - 1);
                headerText.Add(new HeaderFooterText() { ID = i, Text = responseText });
            }
            response.HeaderText = headerText.ToArray();

            return response;
        }

        private SystemConfigResponse SystemConfigSetHeader(SystemConfigArgument argument, SystemConfigResponse header = null)
        {
            // fill missing
            HeaderFooterText[] fullInfo = (header ?? SystemConfigGetHeader()).HeaderText;

            // Every line of the current header is rewritten, using the request's text for a
            // matching ID and the current text otherwise. Empty text becomes one space, and the
            // text is passed through TextLeft with the printer's column count. The lines go to a
            // buffer one by one, then ConfigSetHeaderLineToFM is called once after the loop.
            for (int i = 0; i < fullInfo.Length; i++)
            {
                HeaderFooterText item = fullInfo[i];
                HeaderFooterText newItem = argument.HeaderText.FirstOrDefault(P => P.ID == item.ID);
                string textToPrint;
                if (newItem != null)
                {
                    textToPrint = newItem.Text;
                }
                else
                {
                    textToPrint = item.Text;
                }

                if (string.IsNullOrEmpty(textToPrint)) { textToPrint = " "; }
                // The buffer is addressed by the 1-based ID, not by the 0-based index used for
                // reading.
                _datecsDriver.ConfigSetHeaderLineToBuffer((short)item.ID, textToPrint.TextLeft(_datecsDriver.ReceiptGetPrintColumns()));
            }

            _datecsDriver.ConfigSetHeaderLineToFM();

            return _datecsDriver.ConfigGetHeaderInfo();
        }

        private SystemConfigResponse SystemConfigGetFooter()
        {
            SystemConfigResponse response = new SystemConfigResponse();
            List<HeaderFooterText> footerText = new List<HeaderFooterText>();

            // The footer has a fixed 10 lines, with IDs 1 to 10 read from indexes 0 to 9.
            for (uint i = 1; i <= 10; ++i)
            {
                string responseText = _datecsDriver.ConfigGetFooterText(i - 1);
                footerText.Add(new HeaderFooterText() { ID = i, Text = responseText });
            }
            response.FooterText = footerText.ToArray();

            return response;
        }

        private void SystemConfigSetFooter(SystemConfigArgument argument)
        {
            // Only footer IDs 1 to 10 that are present in the request are written, each at index
            // ID - 1; other IDs are ignored. Empty text becomes one space, and lines missing from
            // the request keep their text.
            for (uint i = 1; i <= 10; ++i)
            {
                HeaderFooterText item = argument.FooterText.FirstOrDefault(P => P.ID == i);
                if (item != null)
                {
                    string textToPrint = item.Text;
                    if (string.IsNullOrEmpty(textToPrint)) { textToPrint = " "; }
                    _datecsDriver.ConfigSetFooterText(i - 1, textToPrint.TextLeft(_datecsDriver.ReceiptGetPrintColumns()));
                }
            }
        }

        private SystemConfigResponse ReadSysInfo()
        {
            // Throws CROffline when no connection can be made. The device clock offset, print
            // column count, fiscalization data, VAT rates, model name, profile and business-day
            // block are gathered into one response.
            SystemConfigResponse response = new SystemConfigResponse { QueueEnabled = Core.Instance.QueueEnabled };

            ActiveDriver.Connect();
            if (!ActiveDriver.IsConnected)
            {
                throw new Exceptions.CRErrorException(ResponseCodeType.CROffline);
            }

            OneValue<double> datetime = _datecsDriver.InfoGetDateTime();
            response.CRDateTimeSecondsAheadSystem = datetime.Value;
            response.PaperColumnsCount = _datecsDriver.ReceiptGetPrintColumns();

            // VAT registration defaults to true and is taken from the device only when the device
            // has a tax number; the flag is then passed to InfoGetVatValues.
            bool vatRegistered = true;
            // Fiscalization data is read through the public JSON entry point, which also refreshes
            // ActiveFiscalDeviceNumber.
            FiscalizationResponse fiscalization = Fiscalization(Newtonsoft.Json.JsonConvert.SerializeObject(new FiscalizationArgument { ArgumentType = FiscalizationArgumentType.Read }));
            if (!string.IsNullOrEmpty(fiscalization.TaxNumber))
            {
                vatRegistered = fiscalization.VATRegistered;
            }

            OneValue<VATCategory[]> crVATCategories = _datecsDriver.InfoGetVatValues(vatRegistered);
            response.SYSVATCategories = Config.VATCategories;
            response.CRVATCategories = crVATCategories.Value;

            // The model name falls back to a fixed text when the diagnostics or the name are
            // missing, and it is kept for the receipt trailer.
            _deviceModelName = (_datecsDriver.DiagnosticInformation()?.DeviceName) ?? "unknown device name";
            response.ModelName = _deviceModelName;
            response.ProfileInfo = _datecsDriver.ConfigGetProfileInfo();
            response.BusinessDayBlockOn = _datecsDriver.ConfigGetBusinessDayBlockOn();

            if (ActiveResponse != null)
            {
                // Conflicts collected by the base class replace the response warnings.
                ActiveResponse.Warnings = Conflicts.ToArray();
            }

            return response;
        }

        private SystemConfigResponse ServiceSetVATRates(VATCategory[] vatCategories)
        {
            // RemainingVATChanges stays -1 when no categories are given. Otherwise it holds the
            // driver's count, and system info is read again afterwards.
            SystemConfigResponse response = new SystemConfigResponse
            {
                RemainingVATChanges = -1
            };

            if (vatCategories != null)
            {
                response.RemainingVATChanges = _datecsDriver.ServiceSetVATValues(vatCategories);
                ReadSysInfo();
            }

            return response;
        }

        public override NonFiscalReceiptResponse NonFiscalReceipt(string arg)
        {
            return NonFiscalReceipt(Argument<NonFiscalReceiptArgument>(arg));
        }

        private NonFiscalReceiptResponse NonFiscalReceipt(NonFiscalReceiptArgument argument)
        {
            // A null argument throws; a request with no lines returns an empty response without
            // touching the device.
            if (argument == null) { throw new ArgumentException(); }

            NonFiscalReceiptResponse response = new NonFiscalReceiptResponse();

            if (argument.Lines == null || argument.Lines.Count() == 0)
                return response;

            // A non-fiscal receipt left open is closed first so that a new one can be opened. Only
            // barcode, delimiter and free text lines print, other line types are dropped, and the
            // slip number comes from the close.
            if (_datecsDriver.FlagNonfiscalReceiptIsOpen())
            {
                _datecsDriver.ReceiptNonFiscalClose();
            }

            _datecsDriver.ReceiptNonFiscalOpen();
            foreach (Item item in argument.Lines.Where(P => P.ItemType == ItemType.BarCode || P.ItemType == ItemType.Delimitator || P.ItemType == ItemType.FreeText))
            {
                PrintItem(item, null, 0.0m);
            }
            OneValue<int> slipNumber = _datecsDriver.ReceiptNonFiscalClose();
            response.SlipNumber = slipNumber.Value;

            return response;
        }

        private SystemConfigResponse SystemConfigGetNetInterfaceToUse()
        {
            return new SystemConfigResponse
            {
                NetInterfaceToUse = _datecsDriver.ConfigGetNetInterfaceToUse().Value
            };
        }

        private void SystemConfigSetNetInterfaceToUse(SystemConfigArgument argument)
        {
            // A null value is ignored.
            if (argument.NetInterfaceToUse != null)
            {
                _datecsDriver.ConfigSetNetInterfaceToUse(argument.NetInterfaceToUse.Value);
            }
        }

        private void ReportPeriodValidation(bool byDate, IPeriodArgument argument)
        {
            // Date periods need both dates; Z periods need both Z numbers at or below the last Z
            // on the device. The start is not compared with the end here. Example: last Z 120 with
            // a range of 100 to 130 is refused with "1 - 120".
            if (byDate)
            {
                if (!argument.StartDate.HasValue || !argument.EndDate.HasValue)
                {
                    throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Nu s-a specificat perioada");
                }
            }
            else
            {
                if (argument.StartZ == null || argument.EndZ == null)
                {
                    throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Nu s-a specificat intervalul Z");
                }

                uint lastZ = _datecsDriver.InfoGetZReportNumber();
                if (lastZ < argument.StartZ || lastZ < argument.EndZ)
                {
                    throw new Exceptions.CRErrorException(ResponseCodeType.ServiceArgumentFault, 0, "Conflict interval Z; " +
                        string.Format("intervalul posibil: 1 - {0}", lastZ.ToString()));
                }
            }
        }

        private void ReportDestinationFolderValidation(string destinationFolder)
        {
            // The folder must be named and is created when missing, including any missing parent
            // folders.
            if (string.IsNullOrEmpty(destinationFolder))
            {
                throw new Exceptions.CRErrorException(ResponseCodeType.InvalidOperation, 0, "Calea de export nu este specificata");
            }

            DirectoryInfo destination = new DirectoryInfo(destinationFolder);
            if (!destination.Exists)
            {
                destination.Create();
            }
        }
    }
}
