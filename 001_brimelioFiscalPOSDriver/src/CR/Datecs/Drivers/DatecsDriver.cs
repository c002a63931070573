/*
 * Base for Datecs fiscal cash-register drivers. Subclasses implement the device commands, and this
 * class supplies the wrappers that run them and turn device answer codes into exceptions, along
 * with a few commands built on lower-level abstract reads. The generic DatecsCommand connects,
 * refuses to run while the fiscal module has conflicts unless told otherwise, resets
 * LastErrorCode, runs the callback, and then takes the error code from a DatecsExecutionException
 * or else from LastErrorCode, treating codes in managedErrors as success. The VAT and clock checks
 * run with the conflict gate off and remove and re-add their own CRVATFault and CRDateTimeFault
 * entries in the shared Conflicts list. Later commands that keep the gate on therefore throw while
 * such a conflict stands. User and payment helpers map 1-based IDs to 0-based device slots.
 */
using brimeLio.Utilities;
using brimeLio.Utilities.Exceptions;
using brimelio.FiscalPOS.Driver.CR;
using brimelio.FiscalPOS.Driver.Exceptions;
using brimelio.FiscalPOS.Model;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using System;
using System.Collections.Generic;
using System.Linq;

namespace brimelio.FiscalPOS.Driver.CR.Datecs.Drivers
{
    /// <summary>
    /// The wrappers here read LastErrorCode and LastErrorMessage after each command, so the codes
    /// and messages they report are whatever the subclass has set in those properties.
    /// </summary>
    public abstract class DatecsDriver : Driver
    {
        /// <summary>
        /// Same module passed to the base constructor; this class reads its Config.VATCategories
        /// and both reads and edits its Conflicts list.
        /// </summary>
        private FiscalModule _fiscalModule;
        public ushort? _receiptGetPrintColumns;
        /// <summary>
        /// Device answer codes kept as named values; a caller can list any of them in managedErrors
        /// so DatecsCommand&lt;T&gt; treats that answer as success instead of throwing.
        /// </summary>
        public const int FiscalDeviceEndOfData = -100003;
        public const int FiscalDeviceNoData = -105000;
        public const int FiscalDeviceZReportRequiredForThisOperation = -104000;
        public const int FiscalDevicePLUNotFound = -111004;

        #region Constructor
        /// <summary>
        /// The module is kept locally as well because the conflict gate, the VAT comparison and the
        /// report totals all need its Config and Conflicts.
        /// </summary>
        public DatecsDriver(FiscalModule fiscalModule) : base(fiscalModule)
        {
            _fiscalModule = fiscalModule;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The generic DatecsCommand falls back to LastErrorCode when the callback threw no
        /// DatecsExecutionException, and both wrappers take LastErrorMessage as the text for the
        /// log and the exception.
        /// </summary>
        public virtual int LastErrorCode { get; set; }
        public virtual string LastErrorMessage { get; set; }
        #endregion

        #region API
        /// <summary>
        /// Wrapper for callbacks that return the device code directly, with zero meaning success.
        /// Unlike DatecsCommand&lt;T&gt;, it neither connects nor checks conflicts. With
        /// abortStackOnError false, any error is only logged and the method returns normally.
        /// </summary>
        public void DatecsCommand(string methodName, Func<int> callback, bool abortStackOnError= true)
        {
            int datecsErrorCode = 0;
            String datecsErrorMessage="";
            try
            {
                Core.Instance.ToLogVerbose(()=> { return string.Format("{0}", methodName); });
                datecsErrorCode = callback();
            }
            catch (ManagedException ex)
            {
                Core.Instance.ToLog(AuditMode.Error, "Datecs operation conflict: method '{0}', exception: {1}", methodName, ex.Message);
                // int.MinValue marks failure by exception, so the finally block can tell it apart
                // from a code returned by the device and skip the answer-code log line that the
                // catch has already replaced.
                datecsErrorCode = int.MinValue;
                datecsErrorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                Core.Instance.ToLog(AuditMode.Error, "Datecs operation conflict: method '{0}', exception: {1}", methodName, ex.ToString());
                datecsErrorCode = int.MinValue;
                datecsErrorMessage = ex.Message;
            }
            finally
            {
                if (datecsErrorCode != 0)
                {
                    if (datecsErrorCode != int.MinValue)
                    {
                        // A returned code carries no text of its own, so the message is taken from
                        // LastErrorMessage as the subclass left it.
                        datecsErrorMessage = LastErrorMessage;
                        Core.Instance.ToLog(AuditMode.Error, "Datecs operation conflict: method '{0}', answer code '{1}', answer message '{2}' ", methodName, datecsErrorCode.ToString(), datecsErrorMessage);
                    }

                    if(abortStackOnError)
                    {
                        // Thrown from finally after the original exception was caught, so callers
                        // see only a new ManagedException without a message; the original details
                        // remain only in the log.
                        throw new ManagedException();
                    }
                }
            }
        }

        /// <summary>
        /// T is created fresh for each attempt and filled by the callback, which also receives
        /// commandName. Example: with managedErrors holding FiscalDeviceEndOfData, a callback that
        /// leaves LastErrorCode at that value makes commandResult 0, so the partly filled response
        /// is returned instead of an exception.
        /// </summary>
        public T DatecsCommand<T> (string commandName, Action<T, string> callback, Boolean addBaseConflicts = true, int[] managedErrors = null, ushort retryCount = 0) where T : class, new()
        {
            String serviceErrorMessage = "";
            T serviceResponse = new T();
            if (managedErrors == null)
                managedErrors= new int[] { };

            // Connect runs on every call, including each retry. A failed connect is reported as
            // CROffline and the callback never runs.
            Connect();
            if(!IsConnected)
            {
                throw new CRErrorException(ResponseCodeType.CROffline);
            }

            // With addBaseConflicts true, any outstanding conflict, such as CRVATFault or
            // CRDateTimeFault added by the checks below, stops the command before the callback
            // runs. Those checks pass false so they can run and clear their own conflicts.
            if(addBaseConflicts && _fiscalModule.Conflicts.Count > 0)
            {
                    throw new CRErrorException(_fiscalModule.Conflicts.ToArray());
            }

            int commandResult = 0;
            // A callback that sends no command must not report the code left by an earlier one.
            LastErrorCode = 0;
            try
            {
                callback.Invoke(serviceResponse, commandName);
            }
            catch (DatecsExecutionException ex)
            {
                // A code carried by the exception takes precedence over LastErrorCode; a carried
                // code of 0 falls through to LastErrorCode below, and this exception is never
                // retried.
                commandResult = ex.DatecsExceptionCode;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                // Other exceptions are retried recursively with retryCount one lower, so a count
                // of 2 allows three attempts in all. Each attempt reconnects and starts with a new
                // T, dropping whatever the failed attempt filled in. Once the count is used up,
                // the exception is rethrown unchanged.
                if(retryCount == 0)
                {
                    throw;
                }
                retryCount--;
                return DatecsCommand<T>(commandName, callback,addBaseConflicts, managedErrors, retryCount);
            }

            if(commandResult == 0)
            {
                commandResult = LastErrorCode;
            }

            // The check applies to the final code, whichever source it came from; listing 0 has no
            // effect because 0 already means success.
            if(managedErrors.Contains(commandResult))
            {
                commandResult = 0;
            }

            if (commandResult != 0)
            {
                serviceErrorMessage = LastErrorMessage;
                Core.Instance.ToLog(AuditMode.Error, "Datecs operation conflict: method '{0}', answer code '{1}', answer message '{2}' ", commandName, commandResult.ToString(), serviceErrorMessage);
                // The exception carries CRError, the numeric device code and LastErrorMessage, so
                // callers can read the raw code.
                throw new CRErrorException(ResponseCodeType.CRError, commandResult, serviceErrorMessage);
            }

            return serviceResponse;
        }

        /// <summary>
        /// Overload for commands with no result. The callback gets only the command name, the
        /// OneValue&lt;bool&gt; result is discarded, and retryCount stays 0, so any non-Datecs
        /// exception is rethrown at once.
        /// </summary>
        public void DatecsCommand(string commandName,Action<string> callback, Boolean addBaseConflicts = true, int[] managedErrors= null)
        {
            DatecsCommand<OneValue<bool>>(
                commandName,
                (res,cmd) => { callback(cmd); },
                addBaseConflicts,
                managedErrors);
        }

        /// <summary>
        /// A subclass reads one status bit, given as a byte position and a bit within that byte.
        /// </summary>
        public abstract bool DatecsFlag(byte byteIndex, byte bitIndex);

        /// <summary>
        /// The three flag helpers differ only in the fixed pair they pass to DatecsFlag: (2,3),
        /// (2,5) and (5,3).
        /// </summary>
        public bool FlagFiscalReceiptIsOpen()
        {
            return DatecsFlag(2, 3);
        }

        public bool FlagNonfiscalReceiptIsOpen()
        {
            return DatecsFlag(2, 5);
        }

        public bool FlagDeviceIsFiscalized()
        {
            return DatecsFlag(5, 3);
        }
        #endregion

        #region Receipt Commands
        /// <summary>
        /// None of the receipt commands is called from this class; each concrete driver implements
        /// them.
        /// </summary>
        public abstract FiscalReceiptResponse ReceiptFiscalOpen(Receipt receipt);
        public abstract void ReceiptFiscalText(FreeText text);
        public abstract void ReceiptFiscalSubtotal(object argument);
        public abstract void ReceiptFiscalTotal(Payment payment, ref string status, ref decimal amount);
        public abstract FiscalReceiptResponse ReceiptFiscalClose();
        public abstract void ReceiptFiscalCancel();
        public abstract void ReceiptDrawerKickOut();
        public abstract void ReceiptFiscalSale(Order order);
        public abstract void ReceiptFiscalPLUSale(Order order);
        public abstract void ReceiptNonFiscalText(FreeText text);
        public abstract void ReceiptPrintQRBarCode(BarCode barCode);
        public abstract void ReceiptPrintBarCode(BarCode barCode);
        public abstract void ReceiptPaperFeed(int lines);
        public abstract void ReceiptPaperFeed(Delimitator delimitator);
        public abstract void ReceiptPrintSeparatingLine(Delimitator delimitator);
        public abstract ushort ReceiptGetPrintColumns();
        public abstract CashInCashOutResponse ReceiptCashInCashOut(CashInCashOutArgument argument);
        public abstract OneValue<int> ReceiptNonFiscalClose();
        public abstract OneValue<int> ReceiptNonFiscalOpen();
        #endregion

        #region Display Commands
        public abstract void DisplayClear();
        public abstract void DisplayUpperLine(string text);
        public abstract void DisplayLowerLine(string text);
        #endregion

        #region Report Commands
        public abstract ANAFDataResponse ANAFDownloadFiles(ANAFDataArgument argument);
        public abstract bool ElectronicJournalSearchDocumentByDate(ElectronicJournalReportArgument argument, ref DateTime startDate, ref DateTime endDate, ref int firstZ, ref int lastZ, ref int firstDoc, ref int lastDoc);
        public abstract bool ElectronicJournalSetDocumentForReading(int documentNumber, string documentType, out EJResponseDocumentType outDocumentType);
        public abstract void ElectronicJournalSetZLogForReading(int documentNumber);
        public abstract bool ElectronicJournalSetEJFIleForReading(int firstDocumentNumber, int lastDocumentNumber = 0);
        public abstract string ElectronicJournalGetLineAsText(bool isLogDocument, out bool endOfData);
        public abstract string ElectronicJournalGetLineFromEJFile(out bool endOfData);
        public abstract void ElectronicJournalPrintDocument(int documentNumber, string documentType);
        public abstract void LogFilePrintDocument(int firstDocumentNumber, int lastDocumentNumber);
        public abstract bool FiscalMemoryReportByZ(FiscalMemoryReportArgument argument);
        public abstract bool FiscalMemoryReportByDate(FiscalMemoryReportArgument argument);
        public abstract string FiscalMemoryReportByZNextLine(out bool endOfData);
        public abstract string FiscalMemoryReportByDateNextLine(out bool endOfData);
        public abstract void PLUReportPrint(PLUReportArgument argument);
        public abstract void UserReportPrint(UserReportArgument argument);
        #endregion

        #region Info Commands
        public abstract ReceiptInfo InfoGetFiscalTransaction();
        public abstract FiscalizationResponse InfoGetDevice();
        public abstract OneValue<string> InfoGetHeaderLine(short lineNo);
        public abstract OneValue<bool> InfoGetUserIsVatRegistered();
        public abstract DiagnosticInformation DiagnosticInformation();
        public abstract void InfoPrintDiagnostic();
        public abstract FiscalModule.CRMode InfoGetEcrMode();

        /// <summary>
        /// Runs with addBaseConflicts false, so a daily report can be taken while VAT or clock
        /// conflicts stand. The subclass fills ten text fields by ref. For X and Z reports these
        /// become seven VAT totals plus the sale and VAT totals; for any other report type the
        /// response stays as new T left it.
        /// </summary>
        public CurrentBusinessDayReportResponse CurrentBusinessDayReport(CurrentBusinessDayReportArgument argument)
        {
            return DatecsCommand<CurrentBusinessDayReportResponse>(
                "069_report_Daily_Closure",
                    (res, cmd) =>
                    {
                        String nRep = "";
                        String totA = "";
                        String totB = "";
                        String totC = "";
                        String totD = "";
                        String totE = "";
                        String totF = "";
                        String totEXEPTAT = "";
                        String totSInv = "";
                        String vatSInv = "";

                        CurrentBusinessDayReportData(argument, cmd, ref nRep, ref totA, ref totB, ref totC, ref totD, ref totE, ref totF, ref totEXEPTAT, ref totSInv, ref vatSInv);

                        if (argument.ReportType == CurrentBusinessDayReportType.X || argument.ReportType == CurrentBusinessDayReportType.Z)
                        {
                            
                            List<VATCategory> vat = new List<VATCategory>();
                            Action<ushort, string> RegisterVAT = (index,total) => {
                                // A configured entry is cloned before Amount is set so the
                                // configuration itself is not altered. With no entry for the
                                // index, a bare category holding only Index and Amount is used.
                                VATCategory vatCategory = _fiscalModule.Config.VATCategories.FirstOrDefault(P => P.Index == index);
                                if (vatCategory == null)
                                {
                                    vatCategory = new VATCategory() { Index = index };
                                }
                                else
                                {
                                    vatCategory = vatCategory.Clone() as VATCategory;
                                }
                                vatCategory.Amount = Helper.CRDecimalToSYSDecimal(total);
                                vat.Add(vatCategory);
                            };

                            // Slots 1 to 6 take totA to totF in order and slot 7 takes totEXEPTAT.
                            // A slot without configuration still gets an entry, so VATAmounts
                            // always holds seven items in this order.
                            RegisterVAT(1, totA);
                            RegisterVAT(2, totB);
                            RegisterVAT(3, totC);
                            RegisterVAT(4, totD);
                            RegisterVAT(5, totE);
                            RegisterVAT(6, totF);
                            RegisterVAT(7, totEXEPTAT);

                            res.DailyClosureNumber = Tools.Convert<uint>(nRep);
                            res.VATAmounts = vat.ToArray();

                            res.TotalSaleAmount = Helper.CRDecimalToSYSDecimal(totSInv);
                            res.TotalVATAmount = Helper.CRDecimalToSYSDecimal(vatSInv);
                        }
             
                    },
                    addBaseConflicts: false);
        }

        /// <summary>
        /// The subclass fills every ref field as device text; CurrentBusinessDayReport passes its
        /// own command name and converts the totals only for X and Z reports.
        /// </summary>
        public abstract void CurrentBusinessDayReportData(CurrentBusinessDayReportArgument argument, string commandName,
               ref String nRep, ref String totA, ref String totB, ref String totC, ref String totD, ref String totE, ref String totF, ref String totEXEPTAT, ref String totSInv, ref String vatSInv);

        /// <summary>
        /// Each call allocates seven new categories with indexes 1 to 7 and nothing else set, so
        /// InfoGetVatValues can fill rate and state on them without touching the configuration.
        /// </summary>
        public VATCategory[] InfoGetVatCategories()
        {
            return new List<VATCategory>()
            {
                new VATCategory(){Index=1 },
                new VATCategory(){Index=2 },
                new VATCategory(){Index=3 },
                new VATCategory(){Index=4 },
                new VATCategory(){Index=5 },
                new VATCategory(){Index=6 },
                new VATCategory(){Index=7 },
            }.ToArray();
        }

        /// <summary>
        /// Reads the device VAT rates and compares them with the configured ones. A mismatch raises
        /// conflict CRVATFault only for VAT-registered organisations; otherwise any existing CRVATFault is
        /// cleared.
        /// </summary>
        public OneValue<VATCategory[]> InfoGetVatValues(Boolean isVATRegisteredOrganisation)
        {
            return DatecsCommand<OneValue<VATCategory[]>>(
                "255_info_Get_valVat",
                (res, cmd) => {
                    Boolean isConflict = false;
                    var vatData = InfoGetVatCategories();
                    foreach (var vatECR in vatData)
                    {
                        // Device slots are zero-based, so category Index 1 is read as "0" and
                        // Index 7 as "6".
                        var vatResult = InfoGetVatValue(cmd, (vatECR.Index- 1).ToString());
                        vatECR.Rate = vatResult.Rate;
                        vatECR.State = vatResult.State;
                        // Exempt and NonTaxable slots carry no real rate, so they are never
                        // compared. After the first mismatch, later slots are still read but no
                        // longer compared.
                        if(!isConflict && vatECR.State != VATCategoryState.Exempt && vatECR.State!= VATCategoryState.NonTaxable)
                        {
                            // A device slot with no configured category is never compared, so it
                            // cannot raise the conflict.
                            var vatRegistered = _fiscalModule.Config.VATCategories.FirstOrDefault(P => P.Index == vatECR.Index);
                            if(vatRegistered!=null)
                            {
                                isConflict = (vatRegistered.Rate != vatECR.Rate);
                            }
                        } 
                    }
                    res.Value = vatData.ToArray();
                    // The old CRVATFault is removed first so that a fresh read that matches clears the
                    // conflict.
                    _fiscalModule.Conflicts.RemoveAll(P=>P.Code== ResponseCodeType.CRVATFault);
                    // Example: configured rate 19 and device slot rate 20 set isConflict. For an
                    // organisation that is not VAT-registered the conflict stays cleared, but the
                    // device rates are still returned.
                    if (isConflict & isVATRegisteredOrganisation )
                    {
                        ResponseCode conflict = new ResponseCode()
                        {
                            Code = ResponseCodeType.CRVATFault,
                        };
                        _fiscalModule.Conflicts.Add(conflict);
                    }


                },
                addBaseConflicts: false);
        }

        /// <summary>
        /// The device reports the rate times 100, and values at or above 100 act as markers. For
        /// example, a raw value worth 1900 gives a rate of 19. The marker values are 100.02 for
        /// Disabled, 100.01 for Exempt and 100 for NonTaxable.
        /// </summary>
        private VATCategory InfoGetVatValue(string commandName, string index, VATCategory model = null)
        {
            String response = InfoGetVatValueText(commandName, index);
            VATCategory vatResponse = new VATCategory();
            vatResponse.Rate = (Helper.CRDecimalToSYSDecimal(response) / 100);
            if (vatResponse.Rate == 100.02m)
            {
                vatResponse.State =  VATCategoryState.Disabled;
            }
            else if (vatResponse.Rate == 100.01m)
            {
                vatResponse.State = VATCategoryState.Exempt;
            }
            else if (vatResponse.Rate == 100m)
            {
                vatResponse.State = VATCategoryState.NonTaxable;
            }
            else
            {
                vatResponse.State = VATCategoryState.Enabled;
            }

            // When a model is given, for writing, its wanted rate replaces the device rate unless
            // the device slot is NonTaxable or Exempt. A Disabled model sets the marker again,
            // and a rate of 100 or more is ignored.
            if(vatResponse.State!= VATCategoryState.NonTaxable && vatResponse.State!= VATCategoryState.Exempt && model != null)
            {
                // Math.Abs is written back into the model, so the caller's own category changes as
                // well: a model rate of -9 becomes 9 there and in the result. A model rate of 150
                // leaves the device rate in place, and the returned State stays the device's
                // unless the model is Disabled.
                model.Rate = Math.Abs(model.Rate);
                if (model.State == VATCategoryState.Disabled)
                {
                    vatResponse.Rate = 100.02m;
                    vatResponse.State = model.State;
                }
                else
                {
                    if(model.Rate < 100m)
                    {
                        vatResponse.Rate = model.Rate;
                    }
                }
            }
            return vatResponse;
        }
        
        /// <summary>
        /// Returns the raw device text for a zero-based slot index; InfoGetVatValue divides it by
        /// 100 and reads the marker states from the result.
        /// </summary>
        public abstract string InfoGetVatValueText(string commandName, string index);

        public abstract uint InfoGetZReportNumber();

        /// <summary>
        /// Returns the device clock minus the PC clock in seconds; a positive value means the
        /// device is ahead. A drift over 3900 s, about 65 minutes, raises conflict CRDateTimeFault, and
        /// anything smaller clears it.
        /// </summary>
        public OneValue<double> InfoGetDateTime()
        {
            return DatecsCommand<OneValue<double>>(
                "062_info_Get_DateTime",
                (res, cmd) => {
                    // The raw device text is parsed by Helper.CRDateToSYSDate and compared with
                    // the local DateTime.Now. Example: device 10:00:00 and PC 11:10:00 give -4200
                    // s; the absolute value exceeds 3900, so the conflict is added.
                    DateTime ecrDate = Helper.CRDateToSYSDate(InfoGetDateTimeData(cmd));
                    res.Value = ecrDate.Subtract(DateTime.Now).TotalSeconds;
                    _fiscalModule.Conflicts.RemoveAll(P => P.Code == ResponseCodeType.CRDateTimeFault);
                    if (System.Math.Abs(res.Value) > 3900d)
                    {
                        ResponseCode conflict = new ResponseCode()
                        {
                            Code = ResponseCodeType.CRDateTimeFault,
                        };
                        _fiscalModule.Conflicts.Add(conflict);
                    }
                },
                addBaseConflicts: false);
        }

        /// <summary>
        /// The subclass returns the device date and time as text in the form Helper.CRDateToSYSDate
        /// parses.
        /// </summary>
        public abstract string InfoGetDateTimeData(string commandName);

        public OneValue<List<VATCategory>> InfoGetVatValuesToBeWrite(VATCategory[] vatCategories)
        {
            return DatecsCommand<OneValue<List<VATCategory>>>(
                "255_info_Get_valVat",
                (res, cmd) => {
                    res.Value = new List<VATCategory>();
                    // Only slots 1 to 5 are read here, not the seven read by InfoGetVatValues. A
                    // slot with no matching category passes a null model, so it comes back with
                    // the device's own rate and state.
                    for (var index = 1; index <= 5; index++)
                    {
                        var vatCategory = vatCategories.FirstOrDefault(P => P.Index == index);
                        var vatResult = InfoGetVatValue(cmd, (index - 1).ToString(), vatCategory);
                        res.Value.Add(vatResult);
                    }
                },
                addBaseConflicts: false);
        }

        #endregion

        #region Config Commands
        public abstract void ConfigSetDateTime();
        public abstract void ConfigSetHeaderLineToBuffer(short lineNo, string lineText);
        public abstract void ConfigSetHeaderLineToFM();
        public abstract void ConfigSetReceiptLogo(string logoPath);
        public abstract void ConfigSetCertificate(string certificatePath);
        public abstract void ConfigSetProfile(string profilePath);
        public abstract Department[] ConfigGetDepartments();
        public abstract void ConfigSetDepartments(Department[] departments);
        public abstract PLUCategory[] ConfigGetPLUCategories();
        public abstract void ConfigSetPLUCategories(PLUCategory[] pluCategories);
        public abstract PLUInfos ConfigGetPLUInformations();
        public abstract PLUItem[] ConfigGetPLUItems(int[] pluId);
        public abstract int ConfigGetPLUFirstItem();
        public abstract int ConfigGetPLULastItem();
        public abstract void ConfigSetPLUItems(PLUItem[] pluItems);
        public abstract void ConfigDelPLUItems(PLUItem[] pluItems);
        public abstract UnitMeasure[] ConfigGetUnitMeasures();
        public abstract void ConfigSetUnitMeasures(UnitMeasure[] unitMeasures);
        public abstract void ConfigSetOptions(Option options);
        public abstract Option ConfigGetOptions();
        public abstract bool ConfigGetIsForbiddenPayment(string paymentCode);
        public abstract string ConfigGetProgramablePaymentName();
        public abstract void ConfigSetPayments(Payment[] payments);
        public abstract ECRMode ConfigGetECRMode();
        public abstract ECRMode ConfigSetECRMode(ECRMode ecrMode);
        public abstract Currency ConfigGetCurrency();
        public abstract void ConfigSetCurrency(Currency currency);
        public abstract User ConfigGetUser(int index, bool withName, bool withPassword);
        public abstract void ConfigSetUserName(int index, string name);
        public abstract bool ConfigSetUserPassword(int index, string oldPassword, string newPassword);
        public abstract bool ConfigGetUserValidPassword(int index, string password);
        public abstract Network ConfigGetNetworkConfig();
        public abstract void ConfigSetNetworkConfig(Network network);
        public abstract SystemConfigResponse ConfigGetHeaderInfo();
        public abstract string ConfigGetHeaderText(uint index);
        public abstract string ConfigGetFooterText(uint index);
        public abstract void ConfigSetFooterText(uint index, string text);
        public abstract ProfileInfo ConfigGetProfileInfo();
        public abstract DateTime? ConfigGetBusinessDayBlockOn();
        public abstract OneValue<uint> ConfigGetNetInterfaceToUse();
        public abstract void ConfigSetNetInterfaceToUse(uint value);
        public abstract OneValue<bool> ConfigGetAlteTaxePlus();
        public abstract void ConfigSetAlteTaxePlus(bool value);

        public Payment[] ConfigGetPayments(Boolean fullInfo)
        {
            // Nine fixed payment codes, "0" to "8", with fixed names; code "8" has an empty name
            // until the device is asked.
            var payments = new Payment[] {
                                            new Payment(){ Code="0",Name="Numerar", },
                                            new Payment(){ Code="1",Name="Card", },
                                            new Payment(){ Code="2",Name="Credit", },
                                            new Payment(){ Code="3",Name="Tichete masa", },
                                            new Payment(){ Code="4",Name="Tichete valorice", },
                                            new Payment(){ Code="5",Name="Voucher", },
                                            new Payment(){ Code="6",Name="Plata moderna", },
                                            new Payment(){ Code="7",Name="Card + Avans numerar", },
                                            new Payment(){ Code="8",Name="", },
                                        };
            // The device is queried only with fullInfo, once per code for IsForbidden. Code "8"
            // also takes its name from the device and is the only payment marked programmable;
            // without fullInfo these fields keep their defaults.
            if (fullInfo)
            {
                foreach (var paymentInfo in payments)
                {
                    paymentInfo.IsForbidden = ConfigGetIsForbiddenPayment(paymentInfo.Code);
                    paymentInfo.IsProgramable = false;
                    if (paymentInfo.Code == "8")
                    {
                        paymentInfo.Name = ConfigGetProgramablePaymentName();
                        paymentInfo.IsProgramable = true;
                    }
                }
            }
            return payments;
        }

        /// <summary>
        /// Always returns 30 users with IDs 1 to 30, making one device read per user at slot ID -
        /// 1. Only the name is requested, with withName true and withPassword false.
        /// </summary>
        public User[] ConfigGetUserName()
        {
            List<User> users = new List<User>();
            for(int index=1;index<=30;index++)
            {
                User user = new User(){
                    ID = index,
                    Name = ConfigGetUser(index-1, true,false).Name
                };
                users.Add(user);
            }
            return users.ToArray();
        }

        /// <summary>
        /// Names are written only for IDs 1 to 30; other IDs are ignored, slots without a matching
        /// user keep their device name, and for a duplicate ID only the first user is written.
        /// </summary>
        public void ConfigSetUserName(User[] users)
        {
            for (int index = 1; index <= 30; index++)
            {
                User user = users.FirstOrDefault(P => P.ID == index);
                if (user != null)
                {
                    ConfigSetUserName(index - 1, user.Name);
                }
            }
        }

        #endregion

        #region Service Commands
        public abstract void ServiceFiscalization(string fmNumber, string taxNumber, bool vatRegistered);
        public abstract string ServiceSetSerialNumber(string serialNumber);
        public abstract int ServiceSetVATValues(VATCategory[] vatCategories);
        public abstract void ServiceRestartDevice();
        public abstract void ServiceActivatePassword(Service service);
        public abstract void ServiceChangePassword(Service service);
        public abstract Service ServiceGetServiceDate();
        public abstract void ServiceSetServiceDate(Service service);
        #endregion
    }

    /// <summary>
    /// A callback passed to DatecsCommand&lt;T&gt; can throw this to report a device answer code.
    /// The wrapper uses that code instead of LastErrorCode and does not retry.
    /// </summary>
    public class DatecsExecutionException : System.ApplicationException
    {
        public int DatecsExceptionCode { get; private set; }
        public DatecsExecutionException(int datecsExceptionCode)
        {
            this.DatecsExceptionCode = datecsExceptionCode;
        }
    }
}
