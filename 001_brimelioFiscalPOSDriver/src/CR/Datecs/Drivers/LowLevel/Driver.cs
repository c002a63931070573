/*
 * Drives a fiscal cash register through a numbered command protocol in which parameters and reply
 * fields are separated by tabs. Each public operation hands a lambda to the inherited command
 * wrapper. The lambda issues one or more commands through CommandExec, which joins the parameters
 * with tabs and sends them over the protocol object that Connect created. CommandExec then splits
 * the reply on tabs and turns a nonzero leading status into LastErrorCode, a Romanian message from
 * the error table and, unless the caller opts out, a DatecsExecutionException. Many settings are
 * read and written one at a time through command 255, keyed by a parameter name and an index,
 * while uploads and downloads depend on call order: a select or START command, repeated data
 * commands, then STOPP or an end-of-data status. Connect must succeed before any command runs, and
 * the last ECR mode read and the print column count are kept in fields that later receipt calls
 * reuse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using brimeLio.Utilities;
using brimeLio.Utilities.Extensions;
using brimelio.FiscalPOS.Driver.Common;
using brimelio.FiscalPOS.Driver.Exceptions;

namespace brimelio.FiscalPOS.Driver.CR.Datecs.Drivers.LowLevel
{
    /// <summary>
    /// Most command methods follow one pattern: they pass an operation name to the wrapper, run
    /// CommandExec inside the lambda and map reply fields by position. A change in the device's
    /// field order therefore has to be mirrored in the indexes used here. Methods that must treat
    /// some status codes as normal outcomes call CommandExec with throwing turned off, inspect
    /// LastErrorCode themselves, and usually also pass the same codes in the int array given to the
    /// wrapper.
    /// </summary>
    public class Driver : DatecsDriver
    {
        #region variables

        /// <summary>
        /// Created in Connect from the configured communication type and set back to null in
        /// OnUnload. CommandExec and DatecsFlag both dereference it without a null check, so both
        /// need a prior successful Connect.
        /// </summary>
        private Protocol _protocol;
        /// <summary>
        /// Holds the same module that was passed to the base constructor, typed as this namespace's
        /// FiscalModule. Connect reads Config.Communication from it, and ConfigSetDateTime edits
        /// its Conflicts list.
        /// </summary>
        private FiscalModule _fiscalModule;
        /// <summary>
        /// Holds the last mode read by InfoGetEcrMode. ReceiptFiscalOpen refreshes it on every
        /// call. ReceiptFiscalClose reads it instead of querying the device, and queries afresh
        /// only while it is still null.
        /// </summary>
        private FiscalModule.CRMode? _infoGetEcrMode;
        /// <summary>
        /// Static, so one value is shared by every Driver instance in the process.
        /// ServiceActivatePassword stores the password here when activation is requested, and the
        /// close-journal and factory-reset subcommands later send this stored value, even when they
        /// run on another instance.
        /// </summary>
        private static string _servicePassword = "";
        /// <summary>
        /// Separates parameters in requests and fields in replies. CommandExec joins on it and
        /// splits on it, so a parameter containing a tab would be read by the device as two
        /// separate fields.
        /// </summary>
        private const string BlockDelimitator = "\t";

        private readonly Lazy<Dictionary<int, string>> _protocolErrorsENG = new Lazy<Dictionary<int, string>>(() => new Dictionary<int, string>()
        {
            {-100001, "General error in fiscal device: In - out error( cannot read or write )"},
            {-100002, "General error in fiscal device: Wrong checksum"},
            {-100003, "General error in fiscal device: No more data"},
            {-100004, "General error in fiscal device: The element is not found"},
            {-100005, "General error in fiscal device: There are no records found"},
            {-100006, "General error in fiscal device: The operation is aborted"},
            {-100007, "Wrong mode( standart training...)  is selected."},

            {-100100, "Fiscal memory error: Fiscal memory is busy"},
            {-100101, "Fiscal memory error: Fiscal memory failure. Could not read or write"},
            {-100102, "Fiscal memory error: Forbidden write in fiscal memory"},
            {-100103, "Fiscal memory error: Wrong address in fiscal memory"},
            {-100104, "Fiscal memory error: Wrong size in fiscal memory"},
            {-100105, "Fiscal memory error: Fiscal memory is not connected"},
            {-100106, "Fiscal memory error: Wrong checksum in fiscal memory( invalid data )"},
            {-100107, "Fiscal memory error: Empty block in fiscal memory"},
            {-100108, "Fiscal memory error: Maximum number of block  in fiscal memory"},
            {-100109, "Fiscal memory error: Wrong range in fiscal memory"},
            {-100110, "Fiscal memory error: Empty range in fiscal memory"},
            {-100111, "Fiscal memory error: New module in fiscal memory"},
            {-100112, "Fiscal memory error: Fiscal memory is not empty"},
            {-100113, "Fiscal memory error: Fiscal memory is not equal"},
            {-100114, "Fiscal memory error: Fiscal memory is full"},
            {-100115, "Fiscal memory error: Fiscal memory needs update"},
            {-100116, "Fiscal memory error: Fiscal memory is blocked"},

            {-100400, "Line thermal printer mechanism error: Power supply error ( 3V )"},
            {-100401, "Line thermal printer mechanism error: Power supply error ( 24V or 8V )"},
            {-100402, "Line thermal printer mechanism error: Head overheating"},
            {-100403, "Line thermal printer mechanism error: Paper end"},
            {-100404, "Line thermal printer mechanism error: Cover is open"},
            {-100405, "Line thermal printer mechanism error: Near paper end"},
            {-100406, "Line thermal printer mechanism error: Mark sensor - not used"},
            {-100407, "Line thermal printer mechanism error: Cutter error"},
            {-100408, "Line thermal printer mechanism error: Not used"},
            {-100409, "Line thermal printer mechanism error: Not used"},
            {-100410, "Line thermal printer mechanism error: Not used"},
            {-100411, "Line thermal printer mechanism error: Not used"},
            {-100412, "Line thermal printer mechanism error: Not used"},
            {-100413, "Line thermal printer mechanism error: Not used"},
            {-100414, "Printer on time is overrun."},

            {-100500, "System error: Memory structure error"},
            {-100501, "System error: Error in RAM"},
            {-100502, "System error: Flash memory error"},
            {-100503, "System error: SD card error"},
            {-100504, "System error: Invalid message file"},
            {-100505, "System error: Fiscal memory error( could not write or read )"},
            {-100506, "System error: No RAM battery"},
            {-100507, "System error: SAM module error"},
            {-100508, "System error: Real time clock error"},
            {-100509, "System error: Memory error"},

            {-101000, "Common logical error: No heap memory( cannot allocate memory for operation )"},
            {-101001, "Common logical error: File manipulate error"},
            {-101003, "Common logical error: Operation is rejected"},
            {-101004, "Common logical error: Bad input. Some of the data or parameters are incorrect"},
            {-101005, "Common logical error: In Application Programming error"},
            {-101006, "Common logical error: The execution of the operation is not possible"},
            {-101007, "Common logical error: Timeout. The time for waiting execution is out"},
            {-101008, "Common logical error: Invalid time"},
            {-101009, "Common logical error: The operation is cancelled"},
            {-101010, "Common logical error: Invalid format"},
            {-101011, "Common logical error: Invalid data"},
            {-101012, "Common logical error: Data parsing error"},
            {-101013, "Common logical error: Hardware configuration error"},
            {-101014, "ERR_ACCESS_DENIED"},

            {-101500, "Update error: No update. The device is up to date"},

            {-102000, "Battery error: Low battery"},
            {-102001, "Battery error: Low battery warning"},
            {-102002, "Operator error: Wrong operator password"},
            {-102003, "ECR error: ID number is empty"},
            {-102004, "Bluetooth error: Bluetooth is not found"},
            {-102005, "Display error: Display is not connected"},
            {-102006, "Printer error: Printer is not connected"},
            {-102007, "SD card error: SD card not present"},
            {-102008, "SD card error: SD2 card not present"},
            {-102009, "ECR error: VAT rates is not set."},
            {-102010, "ECR error: Header lines are empty."},

            {-103000, "PLU database error: PLU database is not found"},
            {-103001, "PLU database error: PLU code already exists"},
            {-103002, "PLU database error: Barcode already exists"},
            {-103003, "PLU database error: PLU database is full"},
            {-103004, "PLU database error: PLU has turnover"},
            {-103005, "PLU database error: In the PLU base has an article with same name."},
            {-103006, "PLU database error: PLU name is not unique."},
            {-103007, "PLU database error: Database format is not compatible."},
            {-103008, "Can't open the PLU database file"},

            {-104000, "Service operation error: Z report is needed for this operation"},
            {-104001, "Service operation error: Service jumper is needed for this operation"},
            {-104002, "Service operation error: Service password is needed for this operation"},
            {-104003, "Service operation error: The operation is forbidden"},
            {-104004, "Service operation error: Service intervention is needed"},
            {-104005, "Service operation error: All clearing report is needed."},
            {-104006, "Service operation error: Z report closed."},
            {-104007, "Service operation error: Montly report needed."},
            {-104008, "Service operation error: Year report needed."},
            {-104009, "Service operation error: Backup needed."},
            {-104010, "ERR_NEED_ALL_PAIDOUT"},

            {-105000, "EJ error: No records in EJ"},
            {-105001, "EJ error: Cannot add to EJ"},
            {-105002, "EJ error: SAM module signature error"},
            {-105003, "EJ error: Signature key version is changed -> impossible check"},
            {-105004, "EJ error: Bad record in EJ"},
            {-105005, "EJ error: Generate signature error( cannoct generate signature )"},
            {-105006, "EJ error: Wrong type of document to sign"},
            {-105007, "EJ error: Document is already signed"},
            {-105008, "EJ error: EJ is not from this device"},
            {-105009, "EJ error: EJ is almost full"},
            {-105010, "EJ error: EJ is full"},
            {-105011, "EJ error: Wrong format of EJ"},
            {-105012, "The electronic journal is not ready."},
            {-105013, "Error in EJ structure. Create new one."},
            {-105014, "Cannot create file"},
            {-105015, "Cannot verify data in EJ"},
            {-105016, "Cannot open a file"},
            {-105017, "Cannot close file"},
            {-105018, "Cannot read data from a file"},
            {-105019, "Cannot write data in file"},

            {-106000, "Client database error: Firm does not exist"},
            {-106001, "Client database error: Firmcode already exists"},
            {-106002, "Client database error: EIK already exists"},
            {-106003, "Client database error: Firm database is full"},
            {-106004, "Client database error: Firm database is not found"},

            {-107001, "Invalid certificate."},
            {-107002, "Certificate exist."},
            {-107003, "Certificate unpack failed."},
            {-107004, "Wrong certificate password."},
            {-107005, "File write error."},
            {-107006, "File read error."},
            {-107007, "Certificate not found."},

            {-107500, "The current account has expired!"},
            {-107501, "Invalid profile file!"},
            {-107502, "Profile start date is invalid!"},
            {-107503, "Profile verification fail!"},
            {-107504, "Wrong profile struct format."},

            {-109981, "Smartcard error: No card in the holder."},
            {-109982, "Smartcard error: Configuration failed"},
            {-109983, "Smartcard error: SmartCard communication error."},
            {-109984, "Smartcard error: Supply voltage drop a VCC over-current detection or overheating."},
            {-109985, "Smartcard error: Unexpected response from the applet."},
            {-109986, "The ID of the smart card does not match the ID stored in the fiscal memory."},

            {-110000, "SAM module error: SAM init error"},
            {-110001, "SAM module error: Error while trying to open SAM module with programmed serial number"},
            {-110002, "SAM module error: Opening SAM with empty ID"},
            {-110003, "SAM module error: SAM select file error"},
            {-110004, "SAM module error: SAM init telegram error"},
            {-110005, "SAM module error: SAM is already open"},
            {-110006, "SAM module error: SAM communication error"},
            {-110010, "SAM module error: Operation execution in SAM module is unsuccessful"},
            {-110011, "SAM module error: Cannot get last transaction from SAM"},
            {-110012, "SAM module error: Cannot register current transaction in SAM"},
            {-110013, "SAM module error: Cannot get Z-report from SAM"},
            {-110014, "SAM module error: Cannot register Z-report in SAM"},
            {-110021, "SAM module error: Transaction is closed in SAM -> 'closing needed'"},
            {-110022, "SAM module error: Z-report already closed in SAM -> 'Z needed'"},
            {-110023, "SAM module error: Unsent Z-reports -> 'communication needed'"},
            {-110024, "SAM module error: Overflow in reg -> 'Z needed'"},
            {-110025, "SAM module error: Not opened( empty ) Z - report -> 'Z impossible'"},

            {-110100, "Device error: Communication error"},
            {-110101, "Device error: Wrong struct format"},
            {-110102, "\tDevice error: ST flag is active"},
            {-110103, "\tDevice error: Invalid data"},
            {-110104, "\tDevice error: Device is not fiscalized"},
            {-110105, "\tDevice error: Device is already fiscalized"},
            {-110106, "\tDevice error: Device is in service mode"},
            {-110107, "\tDevice error: Service date is passed"},
            {-110108, "\tDevice error: Day(shift ) is open"},
            {-110109, "\tDevice error: Day(shift ) is closed"},
            {-110110, "\tDevice error: Z-report number and shift number are not equal"},
            {-110111, "\tDevice error: Only admin has permition"},

            {-110200, "\tNAP server error: Error open session"},
            {-110201, "\tNAP server error: Error preparing data for server"},
            {-110202, "\tNAP server error: There is unsent data"},
            {-110203, "\tNAP server error: Receiving data error"},
            {-110204, "\tNAP server error: Empty data"},
            {-110205, "\tNAP server error: Server negative answer"},
            {-110206, "\tNAP server error: Wrong answer format"},
            {-110207, "\tNAP server error: Server HOSTDI is zerro"},
            {-110208, "\tNAP server error: Server exception"},
            {-110209, "\tNAP server error: Not registered on server"},
            {-110210, "\tNAP server error: Communication with NAP server is blocked"},
            {-110211, "\tNAP server error: Modem error"},
            {-110212, "\tNAP server error: NAP is busy"},
            {-110213, "\tNAP server error: Already registered"},
            {-110214, "\tNAP server error: Wrong PS type"},
            {-110215, "\tNAP server error: Deregistered in NAP"},
            {-110216, "\tNAP server error: Wrong IMSI number"},
            {-110217, "\tNAP server error: Device is blocked(maximum Z-reports )"},
            {-110218, "\tNAP server error: Wrong FD(Fiscal device) type"},
            {-110219, "\tNAP server error: The ECR is blocked by server"},
            {-110220, "\tNAP server error: The ECR is blocked - server error"},
            {-110221, "\tNAP server error: No server address"},
            {-110222, "\tNAP server error: Max.registrations reached."},
            {-110223, "\tInvalid INN of the cashier"},
            {-110224, "\tInvalid INN of the server"},

            {-110300, "\tWorking error: Invalid file"},
            {-110301, "\tWorking error: Invalid parameters"},

            {-110400, "\tConnection error: Connection init error"},
            {-110401, "\tNRA connection error: Wrong parameteres"},
            {-110402, "\tNRA connection error: No GPRS"},

            {-110500, "\tModem error: error in communication between device and modem"},
            {-110501, "\tModem error: No SIM card"},
            {-110502, "\tModem error: Wrong PIN of SIM"},
            {-110503, "\tModem error: Cannot register to mobile network"},
            {-110504, "\tModem error: No PPP connection(cannot connect )"},
            {-110505, "\tModem error: Wrong modem configuration( for example - no programmed apn )"},
            {-110506, "\tModem error: Modem initializing"},
            {-110507, "\tModem error: Modem is not ready"},
            {-110508, "\tModem error: Remove SIM card"},
            {-110509, "\tModem error: Modem found a cell"},
            {-110510, "\tModem error: Modem does not find a cell"},
            {-110511, "\tModem error: Failed lot days"},
            {-110601, "\tModem error: Device is not connected to AP(access point)"},

            {-110700, "\tNetwork error: Cannot resolve address"},
            {-110701, "\tNetwork error: Cannot open socket for communication with server"},
            {-110702, "\tNetwork error: Connection error(cannot connect to a server )"},
            {-110703, "\tNetwork error: Config error( for example: no server address )"},
            {-110704, "\tNetwork error: Connection socket is already opened"},
            {-110705, "\tNetwork error: SSL communication error(something went wrong in cryptographic protocol)"},
            {-110706, "\tNetwork error: HTTP communication error(something went wrong in http protocol)"},

            {-110800, "\tTax terminal error: No error"},
            {-110801, "\tTax terminal error: Unknown ID"},
            {-110802, "\tTax terminal error: Invalid token(key from the server)"},
            {-110803, "\tTax terminal error: Protocol error"},
            {-110804, "\tTax terminal error: The command is unknown"},
            {-110805, "\tTax terminal error: The command is not supported"},
            {-110806, "\tTax terminal error: Invalid configuration"},
            {-110807, "\tTax terminal error: SSL is not allowed"},
            {-110808, "\tTax terminal error: Invalid request number"},
            {-110809, "\tTax terminal error: Invalid retry request"},
            {-110810, "\tTax terminal error: Cannot cancel ticket"},
            {-110811, "\tTax terminal error: More than 24 hours from shift opening"},
            {-110812, "\tTax terminal error: Invalid login name or password"},
            {-110813, "\tTax terminal error: Incorrect request data"},
            {-110814, "\tTax terminal error: Not enough cash"},
            {-110815, "\tTax terminal error: Blocked from server"},
            {-110854, "\tTax terminal error: Service temporarily unavailable"},
            {-110855, "\tTax terminal error: Unknown error"},

            {-111000, "\tRegistration mode error: Common error followed by deliting all data for the command"},
            {-111001, "\tRegistration mode error: Common error followed by partly deliting data for the command"},
            {-111002, "\tRegistration mode error: Syntax error.Check the parameters of the command"},
            {-111003, "\tRegistration mode error: Cannot do operation"},
            {-111004, "\tRegistration mode error: PLU code was not found"},
            {-111005, "\tRegistration mode error: Forbidden VAT"},
            {-111006, "\tRegistration mode error: Overflow in multiplication of quantity and price"},
            {-111007, "\tRegistration mode error: PLU has no price"},
            {-111008, "\tRegistration mode error: Group is not in range"},
            {-111009, "\tRegistration mode error: Department is not in range"},
            {-111010, "\tRegistration mode error: BAR code does not exist"},
            {-111011, "\tRegistration mode error: Overflow of the PLU turnover"},
            {-111012, "\tRegistration mode error: Overflow of the PLU quantity"},
            {-111013, "\tRegistration mode error: ECR daily registers overflow"},
            {-111014, "\tRegistration mode error: Bill total register overflow"},
            {-111015, "\tRegistration mode error: Receipt is opened"},
            {-111016, "\tRegistration mode error: Receipt is closed"},
            {-111017, "\tRegistration mode error: No cash in ECR"},
            {-111018, "\tRegistration mode error: Payment is initiated"},
            {-111019, "\tRegistration mode error: Maximum number of sales in receipt"},
            {-111020, "\tRegistration mode error: No transactions"},
            {-111021, "\tRegistration mode error: Possible negative turnover"},
            {-111022, "\tRegistration mode error: Foreign payment has change"},
            {-111023, "\tRegistration mode error: Transaction is not found in the receipt"},
            {-111024, "\tRegistration mode error: End of 24 hour blocking"},
            {-111025, "\tRegistration mode error: Invalid invoice range"},
            {-111026, "\tRegistration mode error: Operation is cancelled by operator"},
            {-111027, "\tRegistration mode error: Operation approved by POS"},
            {-111028, "\tRegistration mode error: Operation is not approved by POS"},
            {-111029, "\tRegistration mode error: POS terminal communication error"},
            {-111030, "\tRegistration mode error: Multiplication of quantity and price is 0"},
            {-111031, "\tRegistration mode error: Value is too big"},
            {-111032, "\tRegistration mode error: Value is bad"},
            {-111033, "\tRegistration mode error: Price is too big"},
            {-111034, "\tRegistration mode error: Price is bad"},
            {-111035, "\tRegistration mode error: Operation all void is selected to be executed"},
            {-111036, "\tRegistration mode error: Only all void operation is permitted"},
            {-111040, "\tRegistration mode error: Restaurant: There is no free space for other purchases"},
            {-111041, "\tRegistration mode error: Restaurant: There is no free space for new acount"},
            {-111042, "\tRegistration mode error: Restaurant: Account is already opened"},
            {-111043, "\tRegistration mode error: Restaurant: Wrong index"},
            {-111044, "\tRegistration mode error: Restaurant: Account is not found"},
            {-111045, "\tRegistration mode error: Restaurant: Not permitted(only for admins )"},
            {-111046, "\tRegistration mode error: non-fiscal receipt is opened"},
            {-111047, "\tRegistration mode error: fiscal receipt is opened"},
            {-111048, "\tRegistration mode error: Buyers TIN is already entered"},
            {-111049, "\tRegistration mode error: Buyers TIN is not entered"},
            {-111050, "\tRegistration mode error: Payment is not initiated"},
            {-111051, "\tRegistration mode error: Reeipt type mismatch"},
            {-111052, "\tRegistration mode error: Receipt total limit is reached"},
            {-111053, "\tRegistration mode error: Sum cannot be divided by the minimum coin"},
            {-111054, "\tRegistration mode error: Sum must be <= payment amount"},
            {-111055, "\tRegistration mode error: Sum of voucher must be entered when paying with voucher"},
            {-111056, "\tRegistration mode error: Value surcharge of the difference between voucher sum and total must be done when paying with voucher and sum > total"},
            {-111057, "\tRegistration mode error: Payment with foreign currency is disabled"},
            {-111058, "\tRegistration mode error: Payment with foreign currency is impossible"},
            {-111059, "\tRegistration mode error: Sum must be bigger or equal to payment amount"},
            {-111060, "\tRegistration mode error: Safe opening is disabled"},
            {-111061, "\tRegistration mode error: Forbidden payment"},
            {-111062, "\tRegistration mode error: Forbidden key for surcharge/discount"},
            {-111063, "\tRegistration mode error: Entered sum is bigger than receipt sum"},
            {-111064, "\tRegistration mode error: Entered sum is smaller than receipt sum"},
            {-111065, "\tRegistration mode error: Fiscal printer: Sum of receipt is 0. Operation 'void' is needed"},
            {-111066, "\tRegistration mode error: Fiscal printer: Operation 'void' is executed.Close receipt is needed"},
            {-111067, "\tRegistration mode error: Storno receipt is opened"},
            {-111068, "\tRegistration mode error: Sum is not entered"},
            {-111069, "\tRegistration mode error: Price type is invalid"},
            {-111070, "\tRegistration mode error: Linked surcharge is forbidden"},
            {-111071, "\tRegistration mode error: Negative price is forbidden"},
            {-111072, "\tRegistration mode error: More than 1 VAT in one receipt is not allowed"},
            {-111073, "\tRegistration mode error: Pinpad error"},
            {-111074, "\tRegistration mode error: Buyer data is wrong"},
            {-111075, "\tRegistration mode error: Vat system disable."},
            {-111076, "\tOperator not logged in."},
            {-111080, "\tRegistration mode error: Registration mode error: Out of stock"},
            {-111081, "\tRegistration mode error: Must pushing of the STL before TL."},
            {-111082, "\tPackage does not exist"},
            {-111083, "\tMeasuring unit not found"},
            {-111084, "\tCategory not found in the data base"},
            {-111085, "\tInvalid department name"},
            {-111086, "\tBank terminal not configured"},
            {-111089, "\tEntered price is bigger than the programmed"},
            {-111090, "\tFix PLU's price"},

            {-111500, "\tPinpad error: No error from pinpad"},
            {-111501, "\tPinpad error: General unicreditbulbank icon error"},
            {-111502, "\tPinpad error: Not valid command or sub command code"},
            {-111503, "\tPinpad error: Invalid parameter"},
            {-111504, "\tPinpad error: The address is outside limits"},
            {-111505, "\tPinpad error: The value is outside limits"},
            {-111506, "\tPinpad error: The length is outside limits"},
            {-111507, "\tPinpad error: The action is not permited in current state"},
            {-111508, "\tPinpad error: There is no data to be returned"},
            {-111509, "\tPinpad error: Timeout occurs"},
            {-111510, "\tPinpad error: Invalid key number"},
            {-111511, "\tPinpad error: Invalid key attributes(usage)"},
            {-111512, "\tPinpad error: Calling of non-existing device"},
            {-111513, "\tPinpad error: (Not used in this FW version)"},
            {-111514, "\tPinpad error: Pin entering limit exceed"},
            {-111515, "\tPinpad error: General error in flash commands"},
            {-111516, "\tPinpad error: General hardware unicreditbulbank error"},
            {-111517, "\tPinpad error: Invalid code check(Not used in this FW version)"},
            {-111518, "\tPinpad error: The button 'CANCEL' is pressed"},
            {-111519, "\tPinpad error: Invalid signature"},
            {-111520, "\tPinpad error: Invalid data in header"},
            {-111521, "\tPinpad error: Incorrect password"},
            {-111522, "\tPinpad error: Invalid key format"},
            {-111523, "\tPinpad error: General unicreditbulbank error in smart card reader"},
            {-111524, "\tPinpad error: Error code returned from HAL functions"},
            {-111525, "\tPinpad error: Invalid key(may not be present)"},
            {-111526, "\tPinpad error: The PIN length is less than 4 or bigger than 12"},
            {-111527, "\tPinpad error: Issuer or ICC key invalid remainder length"},
            {-111528, "\tPinpad error: Not initialized(Not used in this FW version)"},
            {-111529, "\tPinpad error: Limit is reached(Not used in this FW version)"},
            {-111530, "\tPinpad error: Invalid sequence(Not used in this FW version)"},
            {-111531, "\tPinpad error: The action is not permitted"},
            {-111532, "\tPinpad error: TMK is not loaded.The action cannot be executed"},
            {-111533, "\tPinpad error: Wrong key format"},
            {-111534, "\tPinpad error: Duplicated key"},
            {-111535, "\tPinpad error: General keyboard error"},
            {-111536, "\tPinpad error: The keyboard is no calibrated."},
            {-111537, "\tPinpad error: Keyboard bug detected."},
            {-111538, "\tPinpad error: The device is busy try again"},
            {-111539, "\tPinpad error: Device is tampered"},
            {-111540, "\tPinpad error: Error in encrypted head"},
            {-111541, "\tPinpad error: The button 'OK' is pressed"},
            {-111542, "\tPinpad error: Wrong PAN"},
            {-111543, "\tPinpad error: Out of memory"},
            {-111544, "\tPinpad error: EMV error"},
            {-111545, "\tPinpad error: Cryptographic error"},
            {-111546, "\tPinpad error: Communication error"},
            {-111547, "\tPinpad error: Invalid firmware version"},
            {-111548, "\tPinpad error: Printer is out of paper"},
            {-111549, "\tPinpad error: Printer is overheated"},
            {-111550, "\tPinpad error: Device is not connected"},
            {-111551, "\tPinpad error: Use the chip reader"},
            {-111552, "\tPinpad error: End the day first"},
            {-111554, "\tPinpad error: Error from Borica"},
            {-111555, "\tPinpad error: No connection with pinpad"},
            {-111556, "\tPinpad error: Success in pinpad unsuccess in ECR"},
            {-111557, "\tPinpad error: Not configured connection between fiscal device and PinPad"},
            {-111558, "\tPinpad error: The last transactions are equals or connection is interrupted - try again."},
            {-111559, "\tPinpad error: Payment type: debit/credit card via PinPad. In the fiscal receipt is allowed only one payment with such type."},
            {-111560, "\tPinpad error: Unknown result of the transaction between fiscal device and PinPad"},
            {-111561, "\tPinpad error: Pinpad type not configured"},

            {-111700, "\tPinpad error: Invalid ammount."},
            {-111701, "\tPinpad error: Transaction not found."},
            {-111702, "\tPinpad error: The file is empty."},

            {-111800, "\tERR_SCALE_NOT_RESPOND"},
            {-111801, "\tERR_SCALE_NOT_CALCULATED"},
            {-111802, "\tERR_SCALE_WRONG_RESPONSE"},
            {-111803, "\tERR_SCALE_ZERO_WEIGHT"},
            {-111804, "\tERR_SCALE_NEGATIVE_WEIGHT"},
            {-111805, "\tERR_SCALE_T_WRONG_INTF"},
            {-111806, "\tERR_SCALE_T_CONNECT"},
            {-111807, "\tERR_SCALE_SEND"},
            {-111808, "\tERR_SCALE_RECEIVE"},
            {-111809, "\tERR_SCALE_FILE_GENERATE"},
            {-111810, "\tERR_SCALE_NOT_CONFIG"},

            {-112000, "\tFiscal printer error: Fiscal printer invalid command"},
            {-112001, "\tFiscal printer error: Fiscal printer command invalid syntax"},
            {-112002, "\tFiscal printer error: Command is not permitted"},
            {-112003, "\tFiscal printer error: Register overflow"},
            {-112004, "\tFiscal printer error: Wrong date/time"},
            {-112005, "\tFiscal printer error: PC mode is needed"},
            {-112006, "\tFiscal printer error: No paper"},
            {-112007, "\tFiscal printer error: Cover is open"},
            {-112008, "\tFiscal printer error: Printing mechanism error"},

            {-112100, "\t_ERR_FP_SYNTAX_PARAM_BEGIN"},
            {-112101, "\tInvalid syntax of parameter 1."},
            {-112102, "\tInvalid syntax of parameter 2."},
            {-112103, "\tInvalid syntax of parameter 3."},
            {-112104, "\tInvalid syntax of parameter 4."},
            {-112105, "\tInvalid syntax of parameter 5."},
            {-112106, "\tInvalid syntax of parameter 6."},
            {-112107, "\tInvalid syntax of parameter 7."},
            {-112108, "\tInvalid syntax of parameter 8."},
            {-112109, "\tInvalid syntax of parameter 9."},
            {-112110, "\tInvalid syntax of parameter 10."},
            {-112111, "\tInvalid syntax of parameter 11."},
            {-112112, "\tInvalid syntax of parameter 12."},
            {-112113, "\tInvalid syntax of parameter 13."},
            {-112114, "\tInvalid syntax of parameter 14."},
            {-112115, "\tInvalid syntax of parameter 15."},
            {-112116, "\tInvalid syntax of parameter 16."},
            {-112199, "\t_ERR_FP_SYNTAX_PARAM_END"},

            {-112200, "\t_ERR_FP_BAD_PARAM_BEGIN"},
            {-112202, "\tBad value of parameter 2."},
            {-112203, "\tBad value of parameter 3."},
            {-112204, "\tBad value of parameter 4."},
            {-112205, "\tBad value of parameter 5."},
            {-112206, "\tBad value of parameter 6."},
            {-112207, "\tBad value of parameter 7."},
            {-112208, "\tBad value of parameter 8."},
            {-112209, "\tBad value of parameter 9."},
            {-112210, "\tBad value of parameter 10."},
            {-112211, "\tBad value of parameter 11."},
            {-112212, "\tBad value of parameter 12."},
            {-112213, "\tBad value of parameter 13."},
            {-112214, "\tBad value of parameter 14."},
            {-112215, "\tBad value of parameter 15."},
            {-112216, "\tBad value of parameter 16."},
            {-112299, "\t_ERR_FP_BAD_PARAM_END"},

            {-112900, "\t_ERR_RANGE_EM_BEGIN"},
            {-112999, "\t_ERR_RANGE_EM_END"},

            {-113000, "\tFlash memory error: Reading ID error"},
            {-113001, "\tFlash memory error: Sector size error"},

            {-114000, "\tPOS- terminal error: Communication channel is closed"},

            {-114998, "\tCrypto module error: Wrong ID numbers"},
            {-114999, "\tCrypto module ŚūūÓū: Unexpected response"},
            {-115000, "\tCrypto module ŚūūÓū: CM is disconnected"},
            {-115001, "\tCrypto module ŚūūÓū: Communication error"},
            {-115002, "\tCrypto module ŚūūÓū: Timeout"},
            {-116000, "\tCrypto module ŚūūÓū: Crypto module errors range begin."},
            {-117999, "\tCrypto module ŚūūÓū: Crypto module errors range end."},

            {-118000, "\tECR server error: The connection socket is not open"},
            {-118001, "\tECR server error: The set for this command is not opened"},
            {-118002, "\tECR server error: Wrong parameter"},
            {-118003, "\tECR server error: Socket send error.Could not send data to server"},
            {-118004, "\tECR server error: Receiving timeout. No data is receivec on time"},
            {-118005, "\tECR server error: Socket is closed"},
            {-118006, "\tECR server error: Unknown state"},
            {-118007, "\tECR server error: Forbidden operation"},

            {-170000, "\tUSB error: Host init error"},
            {-170001, "\tUSB error: No device"},
            {-170002, "\tUSB error: No filesystem"},
            {-170003, "\tUSB error: File open error"},
            {-170004, "\tUSB error: File copy error"},
            {-170005, "\tUSB error: File unpack error"}
        });

        /// <summary>
        /// Maps negative device status codes to Romanian text and is the only table ErrorMessage
        /// reads. Lazy builds the dictionary on the first lookup, once per Driver instance, so an
        /// instance that never sees an error never allocates it. Codes are grouped in ranges by
        /// subsystem: for example, the -111000 range holds registration-mode errors, and the
        /// -112100 and -112200 ranges hold syntax errors and bad values for a numbered parameter.
        /// </summary>
        private readonly Lazy<Dictionary<int, string>> _protocolErrorsRO = new Lazy<Dictionary<int, string>>(() => new Dictionary<int, string>() { 
            {-100001, "Eroare generala AMEF: eroare in - out (nu poate citi sau scrie)"}, 
            {-100002, "Eroare generala AMEF: Suma de control gresita"}, 
            {-100003, "Eroare generala AMEF: Lipsa informatii"}, 
            {-100004, "Eroare generala AMEF: Element inexistent"}, 
            {-100005, "Eroare generala AMEF: Nu sunt inregistrari"}, 
            {-100006, "Eroare generala AMEF: Operatie abandonata"}, 
            {-100007, "Selectare Mod Gresit (standard training)"}, 
            {-100100, "Eroare memorie fiscala: Memorie fiscala ocupata"}, 
            {-100101, "Eroare memorie fiscala: Esuare Memorie Fiscala. nu poate citi sau scrie"}, 
            {-100102, "Eroare memorie fiscala: Scriere interzisa in MF"}, 
            {-100103, "Eroare memorie fiscala: Adresa gresita in MF"}, 
            {-100104, "Eroare memorie fiscala: Marime gresita in MF"}, 
            {-100105, "Eroare memorie fiscala: MF nu e conectata"}, 
            {-100106, "Eroare memorie fiscala: Suma de control gresita in MF( invalid data)"}, 
            {-100107, "Eroare memorie fiscala: Bloc de memorie gol in MF"}, 
            {-100108, "Eroare memorie fiscala: Numar maxim de blocuri in MF"}, 
            {-100109, "Eroare memorie fiscala: Zona de memorie gresita in MF"}, 
            {-100110, "Eroare memorie fiscala:zona de memorie goala in MF"}, 
            {-100111, "Eroare memorie fiscala: Modul nou MF"}, 
            {-100112, "Eroare memorie fiscala: MF nu e goala"}, 
            {-100113, "Eroare memorie fiscala: MF nu e egala"}, 
            {-100114, "Eroare memorie fiscala: MF plina"}, 
            {-100115, "Eroare memorie fiscala: MF necesita update"}, 
            {-100116, "Eroare memorie fiscala: MF blocata"}, 
            {-100400, "Eroare imprimanta termica: Eroare alimentare ( 3V)"}, 
            {-100401, "Eroare imprimanta termica: Eroare alimentare ( 24V sau 8V )"}, 
            {-100402, "Eroare imprimanta termica: Cap imprimare supraincalzit"}, 
            {-100403, "Eroare imprimanta termica: Lipsa hartie"}, 
            {-100404, "Eroare imprimanta termica: Capac deschis"}, 
            {-100405, "Eroare imprimanta termica: Atentie! Se termina hartia"}, 
            {-100406, "Eroare imprimanta termica: Mark sensor - not used"}, 
            {-100407, "Eroare imprimanta termica: Eroare Cutter"}, 
            {-100408, "Eroare imprimanta termica: Not used"}, 
            {-100409, "Eroare imprimanta termica: Not used"}, 
            {-100410, "Eroare imprimanta termica: Not used"}, 
            {-100411, "Eroare imprimanta termica: Not used"}, 
            {-100412, "Eroare imprimanta termica: Not used"}, 
            {-100413, "Eroare imprimanta termica: Not used"}, 
            {-100414, "Tiparire desincronizata."}, 
            {-100500, "Eroare sistem: Eroare structura memorie"}, 
            {-100501, "Eroare sistem: Eroare RAM"}, 
            {-100502, "Eroare sistem: Eroare memorie flash"}, 
            {-100503, "Eroare sistem: Eroare card SD"}, 
            {-100504, "Eroare sistem: Fisier mesaje invalid"}, 
            {-100505, "Eroare sistem: Eroare memorie fiscala( nu poate scrie sau citi)"}, 
            {-100506, "Eroare sistem: Lipsa baterie RAM"}, 
            {-100507, "Eroare sistem: eroare modul SAM"}, 
            {-100508, "Eroare sistem: eroare ceas timp real"}, 
            {-100509, "Eroare sistem: eroare de memorie"}, 
            {-101000, "Eroare logica : memorie insuficienta"}, 
            {-101001, "Eroare logica : fisier eronat"}, 
            {-101003, "Eroare logica : operatie respinsa"}, 
            {-101004, "Eroare logica :Introducere gresita. Parametri incorecti"}, 
            {-101005, "Eroare logica : programare aplicatie gresita"}, 
            {-101006, "Eroare logica : operatiunea nu poate fi executata"}, 
            {-101007, "Eroare logica : Timp de executie depasit"}, 
            {-101008, "Eroare logica : data invalida"}, 
            {-101009, "Eroare logica : Operatiune abandonata"}, 
            {-101010, "Eroare logica : format invalid "}, 
            {-101011, "Eroare logica : informatie invalida"}, 
            {-101012, "Eroare logica : eroare analiza informatie"}, 
            {-101013, "Eroare logica : eroare configurare hw"}, 
            {-101014, "ERR_ACCESS_DENIED"}, 
            {-101500, "eroare actualizare: Nu necesita actualizare. Aparatul este actualizat deja."}, 
            {-102000, "eroare acumulator: Nivel scazut acumulator"}, 
            {-102001, "eroare acumulator: Atentie, nivel scazut acumulator"}, 
            {-102002, "eroare operator: parola operator gresita"}, 
            {-102003, "Eroare AMEF: Numar ID necompletat"}, 
            {-102004, "Eroare Bluetooth: Nu exista Bluetooth"}, 
            {-102005, "Eroare ecran: Afisaj client deconectat"}, 
            {-102006, "Eroare printer: Printer deconectat"}, 
            {-102007, "Eroare card SD: Nu exista card SD"}, 
            {-102008, "Eroare card SD: Nu exista card SD2"}, 
            {-102009, "Eroare AMEF: Cota TVA ne-setata."}, 
            {-102010, "Eroare AMEF: Linii antet goale"}, 
            {-103000, "Eroare baza PLU:  Baza de date PLU inexistenta"}, 
            {-103001, "Eroare baza PLU:  codul PLU existent"}, 
            {-103002, "Eroare baza PLU:  Cod bare existent"}, 
            {-103003, "Eroare baza PLU:  Baza date PLU plina"}, 
            {-103004, "Eroare baza PLU:  PLU are rulaj"}, 
            {-103005, "Eroare baza PLU:  Nume PLU existent."}, 
            {-103006, "Eroare baza PLU:  Nume PLU duplicat"}, 
            {-103007, "Eroare baza PLU:  Formatul bazei de date nu e compatibil."}, 
            {-103008, "Baza date PLU nu poate fi deschisa"}, 
            {-104000, "Eroare operare service: Rulati Raport Z inaintea acestei operatiuni"}, 
            {-104001, "Eroare operare service: Service jumper este necesar pentru aceasta operatiune"}, 
            {-104002, "Eroare operare service: Parola Service este necesara pentru aceasta operatiune"}, 
            {-104003, "Eroare operare service: Operatiune interzisa"}, 
            {-104004, "Eroare operare service: Interventie Service"}, 
            {-104005, "Eroare operare service: Rulati toate rapoartele de golire inaintea acestei operatiuni"}, 
            {-104006, "Eroare operare service: Raport  inchis"}, 
            {-104007, "Eroare operare service: Introduceti luna de raportare."}, 
            {-104008, "Eroare operare service:Introduceti anul de raportare"}, 
            {-104009, "Eroare operare service: Efectuati Backup."}, 
            {-104010, "ERR_NEED_ALL_PAIDOUT"}, 
            {-105000, "Eroare JE: Nu sunt inregistrari in JE"}, 
            {-105001, "Eroare JE: Nu se poate adauga in JE"}, 
            {-105002, "Eroare JE: Eroare semnatura SAM in JE"}, 
            {-105003, "Eroare JE: Versiune cheie semnatura schimbata ->Verificare imposibila"}, 
            {-105004, "Eroare JE: Inregistrare gresita in JE"}, 
            {-105005, "Eroare JE: eroare generare semnatura"}, 
            {-105006, "Eroare JE: Tip document gresit pt semnare"}, 
            {-105007, "Eroare JE: Document deja semnat"}, 
            {-105008, "Eroare JE: JE nu apartine AMEF"}, 
            {-105009, "Eroare JE: JE la limita"}, 
            {-105010, "Eroare JE: JE plin"}, 
            {-105011, "Eroare JE: Format gresit JE"}, 
            {-105012, "JE nu e pregatit."}, 
            {-105013, "Eroare in structura JE. Creaza unul nou."}, 
            {-105014, "Nu pot crea fisierul"}, 
            {-105015, "Nu pot verifica datele din JE"}, 
            {-105016, "Nu pot deschide un fisier"}, 
            {-105017, "Nu pot inchide fisierul"}, 
            {-105018, "Nu pot citi datele dintr-un fisier"}, 
            {-105019, "NU pot scrie datele in fisier"}, 
            {-106000, "Eroare baza de date client: Firma inexistenta"}, 
            {-106001, "Eroare baza de date client: Cod firma existent"}, 
            {-106002, "Eroare baza de date client: CUI existent"}, 
            {-106003, "Eroare baza de date client: Baza date firme plina"}, 
            {-106004, "Eroare baza de date client: Baza date firme inexistenta"}, 
            {-107001, "Certificat invalid."}, 
            {-107002, "Certificat existent."}, 
            {-107003, "Dezarhivare certificat esuata."}, 
            {-107004, "Parola certificat gresita."}, 
            {-107005, "Eroare scriere fisier."}, 
            {-107006, "Eroare citire fisier."}, 
            {-107007, "Certificatul nu a fost gasit."}, 
            {-107500, "Profilul curent a expirat!"}, 
            {-107501, "Fisier profil invalid!"}, 
            {-107502, "Data de start a profilului este invalida!"}, 
            {-107503, "Verificarea profilului a esuat!"}, 
            {-107504, "Eroare format fisier de profil."}, 
            {-109981, "Eroare smartcard: Lipsa card."}, 
            {-109982, "Eroare smartcard: Configurare esuata"}, 
            {-109983, "Eroare smartcard: Eroare comunicare SmartCard."}, 
            {-109984, "Eroare smartcard: Soc tensiune de alimentare sau supraincalzire."}, 
            {-109985, "Eroare smartcard: Raspuns necunoscut."}, 
            {-109986, "ID Smart Card diferit fata de cel salvat in Memoria Fiscala."}, 
            {-110000, "Eroare modul SAM: Eroare initializare SAM"}, 
            {-110001, "Eroare modul SAM: Eroare la dechiderea modulului SAM cu ID programat."}, 
            {-110002, "Eroare modul SAM: Deschidere SAM cu ID nul"}, 
            {-110003, "Eroare modul SAM: Eroare fisier selectare SAM"}, 
            {-110004, "Eroare modul SAM: SAM init telegram error"}, 
            {-110005, "Eroare modul SAM: SAM deschis"}, 
            {-110006, "Eroare modul SAM: Eroare comunicare SAM"}, 
            {-110010, "Eroare modul SAM: Executare operatiune esuata in SAM"}, 
            {-110011, "Eroare modul SAM: Nu se poate obtine ultima tranzactie de la SAM"}, 
            {-110012, "Eroare modul SAM: Nu se poate inregistra operatiunea in SAM"}, 
            {-110013, "Eroare modul SAM: Nu se poate obtine rap.Z din SAM"}, 
            {-110014, "Eroare modul SAM: Nu se poate inregistra rap.Z in SAM"}, 
            {-110021, "Eroare modul SAM: Tranzactia e inchisa in SAM -> Inchideti'"}, 
            {-110022, "Eroare modul SAM: Rap.Z deja inchis in SAM -> 'Rulati Z'"}, 
            {-110023, "Eroare modul SAM: Rap. Z netrimis-> 'Porniti comunicatia'"}, 
            {-110024, "Eroare modul SAM: Registri plini -> 'Rulati Z'"}, 
            {-110025, "Eroare modul SAM: Nu exista rap. Z deschis-> 'Rulare Z imposibila'"}, 
            {-110100, "Eroare aparat: Eroare comunicatie"}, 
            {-110101, "Eroare aparat: Format structura eronat"}, 
            {-110102, "Eroare aparat: Indicator ST activ"}, 
            {-110103, "Eroare aparat: Informatie invalida"}, 
            {-110104, "Eroare aparat: Aparatul nu e fiscalizat"}, 
            {-110105, "Eroare aparat: Aparat deja fiscalizat"}, 
            {-110106, "Eroare aparat: Aparat in mod service"}, 
            {-110107, "Eroare aparat:Data Service depasita"}, 
            {-110108, "Eroare aparat: Tura este deschisa"}, 
            {-110109, "Eroare aparat: Tura este inchisa"}, 
            {-110110, "Eroare aparat: Numar rap. Z si numarul turei nu sunt egale"}, 
            {-110111, "Eroare aparat: Permis doar pt. admin"}, 
            {-110200, "Eroare server retea: Eroare deschidere sesiune"}, 
            {-110201, "Eroare server retea: Eroare pregatire date pt. server"}, 
            {-110202, "Eroare server retea: Exista date netrimise"}, 
            {-110203, "Eroare server retea: Eroare primire date"}, 
            {-110204, "Eroare server retea: Lipsa date"}, 
            {-110205, "Eroare server retea: Raspuns negativ de la server"}, 
            {-110206, "Eroare server retea:Raspuns cu format eronat"}, 
            {-110207, "Eroare server retea: Identificator server este zero"}, 
            {-110208, "Eroare server retea: Exceptie server"}, 
            {-110209, "Eroare server retea: Neinregistrat la server"}, 
            {-110210, "Eroare server retea: Comunicarea cu serverul  blocata"}, 
            {-110211, "Eroare server retea: Eroare modem"}, 
            {-110212, "Eroare server retea: Retea ocupata"}, 
            {-110213, "Eroare server retea: Deja inregistrat"}, 
            {-110214, "Eroare server retea: Tip PS eronat"}, 
            {-110215, "Eroare server retea: Delogare de la retea"}, 
            {-110216, "Eroare server retea: Numar IMSI eronat"}, 
            {-110217, "Eroare server retea: Aparatul e blocat( numar maxim rap. Z)"}, 
            {-110218, "Eroare server retea: Tip eronat de aparat fiscal "}, 
            {-110219, "Eroare server retea: Aparat fiscal blocat de server"}, 
            {-110220, "Eroare server retea: Aparatul fiscal e blocat - Eroare server"}, 
            {-110221, "Eroare server retea: Adresa server lipsa"}, 
            {-110222, "Eroare server retea: S-a atins numarul maxim de inregistrari."}, 
            {-110223, "Invalid INN (id retea) pentru casier"}, 
            {-110224, "Invalid INN (id retea) pentru server"}, 
            {-110300, "Eroare operare: Fisier invalid"}, 
            {-110301, "Eroare operare: Parametru invalid"}, 
            {-110400, "Eroare conectare: Eroare la initiere conectare"}, 
            {-110401, "NRA Eroare conectare: Parametri invalizi"}, 
            {-110402, "NRA Eroare conectare:Lipsa GPRS"}, 
            {-110500, "Eroare modem: Eroare comunicare intre modem si AMEF"}, 
            {-110501, "Eroare modem: Lipsa SIM card"}, 
            {-110502, "Eroare modem: PIN invalid pt. SIM"}, 
            {-110503, "Eroare modem: Nu se poate conecta la reteaua mobila"}, 
            {-110504, "Eroare modem: lipsa conexiune PPP ( nu se poate conecta )"}, 
            {-110505, "Eroare modem: Configurare eronata modem( ex.APN ne-programat )"}, 
            {-110506, "Eroare modem: Modemul se initializeaza"}, 
            {-110507, "Eroare modem: Modemul nu e pregatit"}, 
            {-110508, "Eroare modem: Scoateti cardul SIM"}, 
            {-110509, "Eroare modem: Modemul a localizat o celula"}, 
            {-110510, "Eroare modem: Modemul nu a localizat o celula"}, 
            {-110511, "Eroare modem: Failed lot days"}, 
            {-110601, "Eroare modem: Aparat neconectat la AP( access point )"}, 
            {-110700, "Eroare retea: Adresa nu a putut fi identificata"}, 
            {-110701, "Eroare retea: Nu se poate deschide conexiune (socket) cu serverul"}, 
            {-110702, "Eroare retea: Eroare conexiune ( nu se poate conecta la server )"}, 
            {-110703, "Eroare retea: Eroare configurare ( ex.: lipsa adresa server )"}, 
            {-110704, "Eroare retea: Conexiune (socket) deja deschisa"}, 
            {-110705, "Eroare retea: Eroare comunicare SSL( eroare in protocolul criptografic )"}, 
            {-110706, "Eroare retea: Eroare comunicare HTTP (eroare in protocolul  http )"}, 
            {-110800, "Eroare conexiune ANAF: Fara erori"}, 
            {-110801, "Eroare conexiune ANAF: ID necunoscut"}, 
            {-110802, "Eroare conexiune ANAF: Token invalid ( cheia serverului )"}, 
            {-110803, "Eroare conexiune ANAF: Eroare protocol"}, 
            {-110804, "Eroare conexiune ANAF: Comanda necunoscuta"}, 
            {-110805, "Eroare conexiune ANAF: Comanda nu e suportata"}, 
            {-110806, "Eroare conexiune ANAF: Configuratie invalida"}, 
            {-110807, "Eroare conexiune ANAF: SSL nu e permis"}, 
            {-110808, "Eroare conexiune ANAF: Numar cerere invalid"}, 
            {-110809, "Eroare conexiune ANAF: Repetare cerere invalida"}, 
            {-110810, "Eroare conexiune ANAF: Tichetul nu poate fi anulat"}, 
            {-110811, "Eroare conexiune ANAF: S-au depasit 24 ore de la deschiderea turei"}, 
            {-110812, "Eroare conexiune ANAF: Nume sau parola de conectare, invalide"}, 
            {-110813, "Eroare conexiune ANAF: Continutul cererii e incorect"}, 
            {-110814, "Eroare conexiune ANAF: Numerar insuficient"}, 
            {-110815, "Eroare conexiune ANAF: Blocat de server"}, 
            {-110854, "Eroare conexiune ANAF: Serviciu temporar indisponibil"}, 
            {-110855, "Eroare conexiune ANAF: Eroare necunoscuta"}, 
            {-111000, "Eroare in mod Inregistrare: Eroare - stergeti toate datele comenzii"}, 
            {-111001, "Eroare in mod Inregistrare: Eroare - stergeti componentele gresite din comanda"}, 
            {-111002, "Eroare in mod Inregistrare: Eroare sintaxa. Verificati parametrii comenzii"}, 
            {-111003, "Eroare in mod Inregistrare: Operatiunea nu poate fi executata"}, 
            {-111004, "Eroare in mod Inregistrare: Codul PLU nu a fost gasit"}, 
            {-111005, "Eroare in mod Inregistrare: TVA interzis"}, 
            {-111006, "Eroare in mod Inregistrare: Depasire in produsul dintre cantitate si pret"}, 
            {-111007, "Eroare in mod Inregistrare: PLU nu are pret"}, 
            {-111008, "Eroare in mod Inregistrare: Grup in afara domeniului"}, 
            {-111009, "Eroare in mod Inregistrare: Departament in afara domeniului"}, 
            {-111010, "Eroare in mod Inregistrare: Codul de bare nu exista"}, 
            {-111011, "Eroare in mod Inregistrare: Depasire rulaj PLU"}, 
            {-111012, "Eroare in mod Inregistrare: Depasire cantitate PLU"}, 
            {-111013, "Eroare in mod Inregistrare: Depasire registri zilnici AMEF"}, 
            {-111014, "Eroare in mod Inregistrare: Depasire registrii total"}, 
            {-111015, "Eroare in mod Inregistrare: Bon dechis"}, 
            {-111016, "Eroare in mod Inregistrare: Bon inchis"}, 
            {-111017, "Eroare in mod Inregistrare: AMEF fara numerar"}, 
            {-111018, "Eroare in mod Inregistrare: Plata e initiata"}, 
            {-111019, "Eroare in mod Inregistrare: Numar maxim de vanzari in bon"}, 
            {-111020, "Eroare in mod Inregistrare: Fara tranzactii"}, 
            {-111021, "Eroare in mod Inregistrare: Posibil rulaj negativ"}, 
            {-111022, "Eroare in mod Inregistrare: Rest pentru plata in valuta"}, 
            {-111023, "Eroare in mod Inregistrare: Tranzactia nu este inregistrata in bon"}, 
            {-111024, "Eroare in mod Inregistrare: Au trecut 24 ore fara Raport Z!"}, 
            {-111025, "Eroare in mod Inregistrare: Nr factura in afara domeniului"}, 
            {-111026, "Eroare in mod Inregistrare: Operatiune anulata de operator"}, 
            {-111027, "Eroare in mod Inregistrare: Operatiune aprobata la POS"}, 
            {-111028, "Eroare in mod Inregistrare: Operatiune  respinsa la POS"}, 
            {-111029, "Eroare in mod Inregistrare: Eroare comunicatie POS"}, 
            {-111030, "Eroare in mod Inregistrare: Produsul cantitate x pret este 0"}, 
            {-111031, "Eroare in mod Inregistrare: Valoare prea mare"}, 
            {-111032, "Eroare in mod Inregistrare: Valoare gresita"}, 
            {-111033, "Eroare in mod Inregistrare: Pret prea mare"}, 
            {-111034, "Eroare in mod Inregistrare: Pret gresit"}, 
            {-111035, "Eroare in mod Inregistrare: Operatiunea de stergere totala a fost selectata pentru executie"}, 
            {-111036, "Eroare in mod Inregistrare: Doar stergerea totala e permisa"}, 
            {-111040, "Eroare in mod Inregistrare: Restaurant: Nu mai este spatiu pentru alte vanzari"}, 
            {-111041, "Eroare in mod Inregistrare: Restaurant: Nu mai este spatiu pentru nota noua"}, 
            {-111042, "Eroare in mod Inregistrare: Restaurant: Nota deja deschisa"}, 
            {-111043, "Eroare in mod Inregistrare: Restaurant: Index  gresit"}, 
            {-111044, "Eroare in mod Inregistrare: Restaurant: Nota nu e gasita"}, 
            {-111045, "Eroare in mod Inregistrare: Restaurant: Nu e permis (doar pt.  admin )"}, 
            {-111046, "Eroare in mod Inregistrare: Bon nefiscal deschis"}, 
            {-111047, "Eroare in mod Inregistrare: Bon fiscal deschis"}, 
            {-111048, "Eroare in mod Inregistrare: CIF cumparator deja introdus"}, 
            {-111049, "Eroare in mod Inregistrare: CIF cumparator nu a fost introdus"}, 
            {-111050, "Eroare in mod Inregistrare: Plata nu a fost initiata"}, 
            {-111051, "Eroare in mod Inregistrare: Tip bon gresit"}, 
            {-111052, "Eroare in mod Inregistrare: Limita total bon atinsa"}, 
            {-111053, "Eroare in mod Inregistrare: Suma nu poate fi data in monede"}, 
            {-111054, "Eroare in mod Inregistrare: Suma trebuie sa fie <= decat valoarea platii"}, 
            {-111055, "Eroare in mod Inregistrare: Suma pe vouchere se introduce doar la plata cu voucher"}, 
            {-111056, "Eroare in mod Inregistrare: Valoarea majorarii este diferenta dintre suma voucherelor si total atunci cand: se plateste cu vouchere si suma lor e mai mare decat totalul"}, 
            {-111057, "Eroare in mod Inregistrare: Plata cu valuta este dezactivata"}, 
            {-111058, "Eroare in mod Inregistrare: Plata cu valuta nu este posibila"}, 
            {-111059, "Eroare in mod Inregistrare: Suma in valuta trebuie sa fie mai mare sau egala decat  valoarea de plata"}, 
            {-111060, "Eroare in mod Inregistrare: Deschidere sertar dezactivata"}, 
            {-111061, "Eroare in mod Inregistrare: Plata interzisa"}, 
            {-111062, "Eroare in mod Inregistrare: Tasta majorare/reducere interzisa"}, 
            {-111063, "Eroare in mod Inregistrare: Suma introdusa este mai mare decat suma bonului"}, 
            {-111064, "Eroare in mod Inregistrare: Suma introdusa este mai mica decat suma bonului"}, 
            {-111065, "Eroare in mod Inregistrare: Fiscal printer: Suma bonului este 0. Executati operatiunea de anulare 'void'"}, 
            {-111066, "Eroare in mod Inregistrare: Fiscal printer: Operatiunea 'void' este executata. Inchideti bonul"}, 
            {-111067, "Eroare in mod Inregistrare: Bon Storno este deschis"}, 
            {-111068, "Eroare in mod Inregistrare: Suma nu a fost introdusa"}, 
            {-111069, "Eroare in mod Inregistrare: Tip pret invalid"}, 
            {-111070, "Eroare in mod Inregistrare: Majorarea asociata este interzisa"}, 
            {-111071, "Eroare in mod Inregistrare: Pretul negativ este interzis"}, 
            {-111072, "Eroare in mod Inregistrare: Este permisa o singura cota TVA pe bon"}, 
            {-111073, "Eroare in mod Inregistrare: Eroare Pinpad"}, 
            {-111074, "Eroare in mod Inregistrare: Datele cumparatorului sunt gresite"}, 
            {-111075, "Eroare in mod Inregistrare: Sistem TVA deconectat."}, 
            {-111076, "Eroare in mod Inregistrare: Operatorul nu s-a logat"}, 
            {-111080, "Eroare in mod Inregistrare: Depasire stoc"}, 
            {-111081, "Eroare in mod Inregistrare: Apasati  STL inaintea TL."}, 
            {-111082, "Arhiva nu exista"}, 
            {-111083, "Unitatea de masura nu e gasita"}, 
            {-111084, "Categoria nu e gasita in baza de date"}, 
            {-111085, "Nume departament incorect"}, 
            {-111086, "Terminal bancar neconfigurat"}, 
            {-111089, "Pretul introdus e mai mare decat cel programat"}, 
            {-111090, "Pret PLU fix"}, 
            {-111500, "Eroare PinPad: Fara eroare pinpad"}, 
            {-111501, "Eroare PinPad: Eroare generala"}, 
            {-111502, "Eroare PinPad: comanda sau cod comanda invalide"}, 
            {-111503, "Eroare PinPad: parametru invalid"}, 
            {-111504, "Eroare PinPad: Adresare in afara domeniului"}, 
            {-111505, "Eroare PinPad: Valoare peste limite"}, 
            {-111506, "Eroare PinPad: Lungime depasita"}, 
            {-111507, "Eroare PinPad: Actiune nepermisa"}, 
            {-111508, "Eroare PinPad: Nu sunt date de transmis"}, 
            {-111509, "Eroare PinPad: Timeout"}, 
            {-111510, "Eroare PinPad: Numar cheie invalid"}, 
            {-111511, "Eroare PinPad: Atribut cheie invalid (usage)"}, 
            {-111512, "Eroare PinPad: Apel la aparat inexistent"}, 
            {-111513, "Eroare PinPad: (Not used in this FW version)"}, 
            {-111514, "Eroare PinPad: Depasire numar incercari PIN"}, 
            {-111515, "Eroare PinPad: Eroare generala - flash command"}, 
            {-111516, "Eroare PinPad: Eroare hardware generala"}, 
            {-111517, "Eroare PinPad: Cod cautare invalid (Not used in this FW version)"}, 
            {-111518, "Eroare PinPad: Tasta 'CANCEL' este apasata"}, 
            {-111519, "Eroare PinPad: Semnatura invalida"}, 
            {-111520, "Eroare PinPad: Informatie eronata in antet"}, 
            {-111521, "Eroare PinPad: Parola incorecta"}, 
            {-111522, "Eroare PinPad: Format cheie invalid"}, 
            {-111523, "Eroare PinPad: Eroare generala cititor cip"}, 
            {-111524, "Eroare PinPad: Cod eroare returnat de functii HAL"}, 
            {-111525, "Eroare PinPad: Cheie invalida "}, 
            {-111526, "Eroare PinPad: Lungimea PIN este mai mica de 4 sau mai mare de 12"}, 
            {-111527, "Eroare PinPad: Cheia emitent sau ICC are o lungime invalida"}, 
            {-111528, "Eroare PinPad: Ne-initializat (Not used in this FW version)"}, 
            {-111529, "Eroare PinPad: Limita atinsa (Not used in this FW version)"}, 
            {-111530, "Eroare PinPad: Secventa invalida (Not used in this FW version)"}, 
            {-111531, "Eroare PinPad: Actiunea nu e permisa"}, 
            {-111532, "Eroare PinPad: Cheia TMK nu e incarcata. Actiunea nu poate fi executata"}, 
            {-111533, "Eroare PinPad: Format cheie invalid"}, 
            {-111534, "Eroare PinPad: Cheie duplicata"}, 
            {-111535, "Eroare PinPad: Eroare generala tastatura"}, 
            {-111536, "Eroare PinPad: Tastatura nu e calibrata."}, 
            {-111537, "Eroare PinPad: Eroare tastatura detectata."}, 
            {-111538, "Eroare PinPad: Aparatul este ocupat"}, 
            {-111539, "Eroare PinPad: Aparatul este corupt"}, 
            {-111540, "Eroare PinPad: Eroare in antetul incriptat"}, 
            {-111541, "Eroare PinPad: Tasta 'OK' este apasata"}, 
            {-111542, "Eroare PinPad: Numar card incorect"}, 
            {-111543, "Eroare PinPad: Depasire memorie"}, 
            {-111544, "Eroare PinPad: Eroare EMV"}, 
            {-111545, "Eroare PinPad: Eroare criptografica"}, 
            {-111546, "Eroare PinPad: Eroare de comunicatie"}, 
            {-111547, "Eroare PinPad: Versiune firmware invalida"}, 
            {-111548, "Eroare PinPad: Lipsa hartie la imprimanta"}, 
            {-111549, "Eroare PinPad: Imprimanta supraincalzita"}, 
            {-111550, "Eroare PinPad: Aparatul nu e conectat"}, 
            {-111551, "Eroare PinPad: Folositi cititorul cip"}, 
            {-111552, "Eroare PinPad: Intai, inchideti ziua"}, 
            {-111554, "Eroare PinPad: Eroare de la host"}, 
            {-111555, "Eroare PinPad: Nu exista conexiune cu PinPad"}, 
            {-111556, "Eroare PinPad: Conectare cu succes la PinPad - esuata la AMEF"}, 
            {-111557, "Eroare PinPad: Conectare neconfigurata intre AMEF si PinPad"}, 
            {-111558, "Eroare PinPad:Ultimele tranzactii sunt egale sau conexiunea e intrerupta- Incercati inca odata ."}, 
            {-111559, "Eroare PinPad: Tip de plata: card debit/credit via PinPad. In AMEF e permisa doar o tranzactie de acest tip."}, 
            {-111560, "Eroare PinPad: Nu s-a receptionat raspuns la tranzactie"}, 
            {-111561, "Eroare PinPad: Tipul PinPad nu e configurat"}, 
            {-111700, "Eroare PinPad: Suma incorecta."}, 
            {-111701, "Eroare PinPad: Tranzactia nu exista."}, 
            {-111702, "Eroare PinPad: Fisier gol."}, 
            {-111800, "ERR_CANTARUL_NU_RASPUNDE"}, 
            {-111801, "ERR_CANTARUL_NU_CALCULEAZA"}, 
            {-111802, "ERR_CANTAR_RASPUNS_INCORECT"}, 
            {-111803, "ERR_CANTAR_ZERO_GREUTATE"}, 
            {-111804, "ERR_CANTAR_GREUTATE_NEGATIVA"}, 
            {-111805, "ERR_CANTAR_INTERFATA_INCORECTA"}, 
            {-111806, "ERR_CANTAR_T_CONEXIUNE"}, 
            {-111807, "ERR_CANTAR_CERERE"}, 
            {-111808, "ERR_CANTAR_RASPUNS"}, 
            {-111809, "ERR_CANTAR_GENERARE_FISIER"}, 
            {-111810, "ERR_CANTAR_NU_E_CONFIG"}, 
            {-112000, "Eroare imprimanta fiscala: Comanda gresita imprimanta fiscala"}, 
            {-112001, "Eroare imprimanta fiscala: Sintaxa gresita in comanda imprimanta fiscala"}, 
            {-112002, "Eroare imprimanta fiscala: Comanda nu e permisa"}, 
            {-112003, "Eroare imprimanta fiscala: Depasire registri"}, 
            {-112004, "Eroare imprimanta fiscala: Data/ora gresita"}, 
            {-112005, "Eroare imprimanta fiscala: Treceti in mod PC"}, 
            {-112006, "Eroare imprimanta fiscala: Lipsa hartie"}, 
            {-112007, "Eroare imprimanta fiscala: Capac deschis"}, 
            {-112008, "Eroare imprimanta fiscala: Eroare mecanism imprimare"}, 
            {-112100, "_ERR_FP_SYNTAX_PARAM_BEGIN"}, 
            {-112101, "Sintaxa gresita a parametrului 1."}, 
            {-112102, "Sintaxa gresita a parametrului 2."}, 
            {-112103, "Sintaxa gresita a parametrului 3."}, 
            {-112104, "Sintaxa gresita a parametrului 4."}, 
            {-112105, "Sintaxa gresita a parametrului 5."}, 
            {-112106, "Sintaxa gresita a parametrului 6."}, 
            {-112107, "Sintaxa gresita a parametrului 7."}, 
            {-112108, "Sintaxa gresita a parametrului 8."}, 
            {-112109, "Sintaxa gresita a parametrului 9."}, 
            {-112110, "Sintaxa gresita a parametrului 10."}, 
            {-112111, "Sintaxa gresita a parametrului 11."}, 
            {-112112, "Sintaxa gresita a parametrului 12."}, 
            {-112113, "Sintaxa gresita a parametrului 13."}, 
            {-112114, "Sintaxa gresita a parametrului 14."}, 
            {-112115, "Sintaxa gresita a parametrului 15."}, 
            {-112116, "Sintaxa gresita a parametrului 16."}, 
            {-112199, "_ERR_FP_SYNTAX_PARAM_END"}, 
            {-112200, "_ERR_FP_BAD_PARAM_BEGIN"}, 
            {-112202, "Valoare incorecta a parametrului 2."}, 
            {-112203, "Valoare incorecta a parametrului 3."}, 
            {-112204, "Valoare incorecta a parametrului 4."}, 
            {-112205, "Valoare incorecta a parametrului 5."}, 
            {-112206, "Valoare incorecta a parametrului 6."}, 
            {-112207, "Valoare incorecta a parametrului 7."}, 
            {-112208, "Valoare incorecta a parametrului 8."}, 
            {-112209, "Valoare incorecta a parametrului 9."}, 
            {-112210, "Valoare incorecta a parametrului 10."}, 
            {-112211, "Valoare incorecta a parametrului 11."}, 
            {-112212, "Valoare incorecta a parametrului 12."}, 
            {-112213, "Valoare incorecta a parametrului 13."}, 
            {-112214, "Valoare incorecta a parametrului 14."}, 
            {-112215, "Valoare incorecta a parametrului 15."}, 
            {-112216, "Valoare incorecta a parametrului 16."}, 
            {-112299, "_ERR_FP_BAD_PARAM_END"}, 
            {-112900, "_ERR_RANGE_EM_BEGIN"}, 
            {-112999, "_ERR_RANGE_EM_END"}, 
            {-113000, "Eroare memorie flash: Eroare citire ID"}, 
            {-113001, "Eroare memorie flash: Eroare marime sector"}, 
            {-114000, "Eroare terminal POS: Canal de comunicatie inchis"}, 
            {-114998, "Eroare modul criptografic: Numar ID gresit"}, 
            {-114999, "Eroare modul criptografic:: Raspuns neconform"}, 
            {-115000, "Eroare modul criptografic: Modul Cripto deconectat"}, 
            {-115001, "Eroare modul criptografic: Eroare comunicatie"}, 
            {-115002, "Eroare modul criptografic: Timeout"}, 
            {-116000, "Eroare modul criptografic: Eroare inceput domeniu Modul Cripto."}, 
            {-117999, "Eroare modul criptografic: Eroare sfarsit domeniu Modul Cripto."}, 
            {-118000, "Eroare server AMEF: Conexiunea nu e deschisa"}, 
            {-118001, "Eroare server AMEF: Setul pentru aceasta comanda nu este deschis"}, 
            {-118002, "Eroare server AMEF: Parametru incorect"}, 
            {-118003, "Eroare server AMEF: Eroare transmitere date. Nu se pot trimite date la server"}, 
            {-118004, "Eroare server AMEF: Receptie date intarziata. Nu se primesc date de la server"}, 
            {-118005, "Eroare server AMEF: Conexiune inchisa"}, 
            {-118006, "Eroare server AMEF: Status necunoscut"}, 
            {-118007, "Eroare server AMEF: Operatiune interzisa"}, 
            {-170000, "Eroare USB: Eroare initializare Host"}, 
            {-170001, "Eroare USB: Lipsa aparat"}, 
            {-170002, "Eroare USB: Lipsa fisier sistem"}, 
            {-170003, "Eroare USB: Eroare la deschidere fisier"}, 
            {-170004, "Eroare USB: Eroare la copiere fisier"}, 
            {-170005, "Eroare USB: Eroare la dezarhivare fisier"} });

        #endregion variables

        /// <summary>
        /// The argument is cast to this namespace's FiscalModule, both for the base constructor and
        /// for _fiscalModule. A module of any other concrete type fails the cast with
        /// InvalidCastException before the driver is usable.
        /// </summary>
        public Driver(brimelio.FiscalPOS.Driver.CR.FiscalModule fiscalModule) : base((FiscalModule)fiscalModule)
        {
            // The base module type is cast down to this namespace's FiscalModule.
            _fiscalModule = (FiscalModule)fiscalModule;
        }

        #region private methods

        /// <summary>
        /// Shorthand used by most callers. The status field is parsed, any nonzero status throws,
        /// and the returned list holds only the data fields.
        /// </summary>
        private List<string> CommandExec(int commandNumber, params string[] commandParams)
        {
            return CommandExec(commandNumber, commandParams, true, true);
        }

        /// <summary>
        /// Sends one numbered command and returns its reply fields. LastErrorCode and
        /// LastErrorMessage are cleared first, so afterwards they describe only this command. With
        /// errorCodeValidation off, the whole split reply comes back untouched, status field
        /// included. With validation on and throwError off, nothing is thrown for a device status
        /// and the caller must read LastErrorCode. That is how callers accept end-of-data, no-data
        /// or not-found codes as ordinary results.
        /// </summary>
        private List<string> CommandExec(int commandNumber, string[] commandParams, bool errorCodeValidation, bool throwError)
        {
            //reset Last Error Code
            LastErrorCode = 0;
            LastErrorMessage = "";

            string commandParamText;

            // Example: the parameters W, 3 and Shop become W<tab>3<tab>Shop<tab>, so every
            // parameter, the last one included, is followed by a tab.
            if (commandParams.Count() > 0)
            {
                commandParamText = string.Join(BlockDelimitator, commandParams);
                // The trailing delimiter closes the last field. An empty parameter list sends an
                // empty string rather than a lone tab.
                commandParamText += BlockDelimitator;
            }
            else
            {
                // Commands such as 33, 56 or 76 take no parameters and reach the protocol with
                // this empty text.
                commandParamText = "";
            }
            // The reply bytes are converted to text and split with StringSplitOptions.None, so
            // empty fields keep their positions. Example: a reply text of 0<tab>12<tab> splits
            // into three fields: 0, 12 and an empty string.
            var result = ConvertEx.ToText(_protocol.CommandExec(commandNumber, commandParamText)).Split(new string[] { BlockDelimitator }, StringSplitOptions.None).ToList();

            if (result.Count == 0)
            {
                LastErrorCode = -1;
                LastErrorMessage = "invalid ECR response";
                throw new DatecsExecutionException(LastErrorCode);
            }
            // On this path the first field is the status: zero means success, and negative values
            // are the codes listed in the error tables.
            if (errorCodeValidation)
            {
                int statusCode = -1;
                // A first field that is not an integer is recorded as -1. With throwError off,
                // execution continues, and because -1 is nonzero the message set here is replaced
                // below by the table text for -1.
                if (!Int32.TryParse(result.First(), out statusCode))
                {
                    LastErrorCode = -1;
                    LastErrorMessage = string.Format("cannot parse ECR response code [{0}]", result.First());
                    // Only with throwError on does a non-numeric status throw. Otherwise the list
                    // is still returned, with its first field dropped below like a real status.
                    if (throwError)
                    {
                        throw new DatecsExecutionException(LastErrorCode);
                    }
                }
                else
                {
                    LastErrorCode = statusCode;
                }

                // Any nonzero status, parsed or -1, gets its table text before the optional throw.
                // Callers that suppress the throw can therefore still show LastErrorMessage.
                if (LastErrorCode != 0)
                {
                    LastErrorMessage = ErrorMessage(LastErrorCode);
                    if (throwError)
                    {
                        // statusCode equals LastErrorCode here, because a parse failure with
                        // throwError on has already thrown above.
                        throw new DatecsExecutionException(statusCode);
                    }
                }
                // The status field is removed only on this validating path, so callers index data
                // from 0. With validation off the status stays in the list, which is why
                // InfoGetDevice reads its data from index 1.
                result = result.Skip(1).ToList();
            }
            return result;
        }

        /// <summary>
        /// Prints a FreeText block as one device command per wrapped line: command 54 for fiscal
        /// text, command 42 for non-fiscal text. An exception from any line stops the loop, leaving
        /// the lines already sent printed.
        /// </summary>
        private void PrintFreeText(FreeText text, string commandName, bool isFiscal)
        {
            DatecsCommand(commandName, (cmd) =>
            {
                // Called inside the lambda. On the first print this makes a nested wrapper call to
                // query the column count before any line is sent; later prints reuse the cached
                // value.
                ushort printColumnCount = ReceiptGetPrintColumns();
                int printCommand = isFiscal ? 54 : 42;
                // TextWrap breaks the text into lines no wider than the column count, and every
                // resulting line carries the same style flags.
                var toPrint = text.Text.TextWrap(printColumnCount);

                foreach (var line in toPrint)
                {
                    // The fields after the text are bold, italic, double height and underline,
                    // each as 1 or 0. Alignment follows: Left sends 0, Right sends 2, and every
                    // other AlignType, center included, sends 1. A fixed 0 closes the list.
                    CommandExec(printCommand, line, text.Bold ? "1" : "0", text.Italic ? "1" : "0", text.DoubleHeight ? "1" : "0", text.Underline ? "1" : "0", text.AlignType == AlignType.Left ? "0" : text.AlignType == AlignType.Right ? "2" : "1", "0");
                }
            }, true, null);
        }

        /// <summary>
        /// Looks up only the Romanian table. A code missing from it, including the -1 produced by
        /// an unparseable reply, gets a fixed Romanian unknown-error text instead of an exception.
        /// </summary>
        private String ErrorMessage(int errorCode)
        {
            string errorDescription = "";
            string localErrorDescription = "";

            if (_protocolErrorsRO.Value.TryGetValue(errorCode, out localErrorDescription))
            {
                errorDescription = localErrorDescription;
            }
            else
            {
                // Missing codes fall through to this text, so a failed lookup never replaces the
                // original error with a lookup exception.
                errorDescription = "eroare necunoscuta";
            }

            return errorDescription;
        }

        /// <summary>
        /// Sets LastErrorMessage from the table and throws for the given code. Callers that ran
        /// CommandExec with throwError off use it for every status they do not handle themselves;
        /// LastErrorCode keeps the value CommandExec set.
        /// </summary>
        private void ThrowNewDatecsExecutionException(int errorCode)
        {
            LastErrorMessage = ErrorMessage(errorCode);
            throw new DatecsExecutionException(errorCode);
        }
        #endregion private methods

        /// <summary>
        /// Returns at once when already connected. Otherwise it picks the protocol class for the
        /// configured communication type and opens it with the communication settings. The lambda
        /// returns 0 on success, or -1 with a message when no protocol object exists.
        /// </summary>
        public override void Connect()
        {
            if (IsConnected)
            {
                return;
            }
            DatecsCommand(" Driver.Connect", () =>
            {
                // RS232 and RJ45 are the only handled types. Any other type leaves _protocol as it
                // was, which on a fresh or unloaded driver is null and is reported by the check
                // below.
                switch (_fiscalModule.Config.Communication.CommunicationType)
                {
                    case ECRCommunicationType.RS232:
                        _protocol = new RS232Protocol();
                        break;
                    case ECRCommunicationType.RJ45:
                        _protocol = new RJ45Protocol();
                        break;
                }
                // The failure is returned as -1 through the lambda together with a message that
                // names the unsupported type; nothing is thrown here.
                if (_protocol == null)
                {
                    LastErrorCode = -1;
                    LastErrorMessage = string.Format("not implemented protocol {0}", _fiscalModule.Config.Communication.CommunicationType.ToString());
                    return LastErrorCode;
                }
                // The whole communication section is handed to the protocol, so port and address
                // settings are interpreted by the protocol class, not by this driver.
                _protocol.Connect(_fiscalModule.Config.Communication);
                return 0;
            }, false);
        }

        /// <summary>
        /// Closes the link only when forceDisconnect is true and a connection exists; a call with
        /// false always returns at once and keeps the connection open. _protocol stays assigned
        /// here and is cleared only in OnUnload.
        /// </summary>
        public override void Disconnect(bool forceDisconnect)
        {
            if (!forceDisconnect)
            {
                return;
            }
            if (!IsConnected)
            {
                return;
            }
            DatecsCommand(" Driver.Disconnect", () =>
            {
                _protocol.Disconnect();
                return 0;
            }, false);
        }

        /// <summary>
        /// Runs only on a live connection. It first tries to write MainInterfaceType as 0 and
        /// ignores any failure. It then turns on bold payments and double-height totals, and errors
        /// from that write are not caught and reach the caller.
        /// </summary>
        public override void OnLoad()
        {
            if (!IsConnected)
            {
                return;
            }
            // An exception from the interface setting is swallowed, so the option write below
            // still runs on devices that reject that parameter.
            try
            {
                ConfigSetMainInterfaceTypeToAuto();
            }
            catch
            {
            }
            // Only these two options have values, so ConfigSetOptions sends just two command 255
            // writes and leaves every other option on the device unchanged.
            ConfigSetOptions(new Option() { BoldPayments = true, DoubleHeightForTotal = true });
        }

        /// <summary>
        /// Forces the disconnect, then drops the protocol object. IsConnected then reads false, and
        /// the next Connect builds a new protocol instance.
        /// </summary>
        public override void OnUnload()
        {
            Disconnect(true);
            _protocol = null;
        }

        /// <summary>
        /// False before Connect, after OnUnload, and whenever the protocol reports its own link as
        /// down.
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                return _protocol != null && _protocol.IsConnected;
            }
        }

        /// <summary>
        /// Reads one bit of the last status block the protocol received, and returns false when no
        /// status has been received yet.
        /// </summary>
        public override bool DatecsFlag(byte byteIndex, byte bitIndex)
        {
            if (_protocol.LastECRStatus == null)
            {
                return false;
            }
            // Each status entry is a text of 0 and 1 characters, most significant first, so it is
            // reversed to make bitIndex count from the right. Example: 00100101 reverses to
            // 10100100, and bitIndex 2 picks '1', which matches bit value 4 of 37. A bitIndex at
            // or beyond the text length makes First throw.
            return _protocol.LastECRStatus[byteIndex].Reverse().Skip(bitIndex).Take(1).First() == '1';
        }

        /// <summary>
        /// Downloads device files in two stages. An info file first lists the available files as
        /// XML. Each listed file is then fetched by name and either written under DestinationFolder
        /// or returned as Base64 text. NoData is set only after the loop, so an empty or non-XML
        /// info file returns early and leaves NoData at its initial value.
        /// </summary>
        public override ANAFDataResponse ANAFDownloadFiles(ANAFDataArgument argument)
        {
            return DatecsCommand<ANAFDataResponse>("", (res, cmd) =>
            {
                string destinationFolder = "";
                var base64Data = new List<ANAFBase64Data>();

                // Only File mode uses a destination folder. Base64Text and any other output type
                // leave it empty and collect the content in memory.
                switch (argument.OutputType)
                {
                    case ANAFDataOutputType.File:
                        destinationFolder = argument.DestinationFolder;
                        break;
                    case ANAFDataOutputType.Base64Text:
                        break;
                }

                // Null and empty are both treated as nothing to download. ANAFFileDownload returns
                // null when the device reports no file and an empty string when the read loop
                // produced no lines.
                string infoFile = ANAFXmlInfoFile(argument);
                if (string.IsNullOrEmpty(infoFile))
                {
                    return;
                }
                // The info file arrives as Base64. It is decoded to text and parsed, and a null
                // result means the text could not be used as XML.
                XElement infoXml = ConvertEx.Base64ToText(infoFile).AsXml();
                if (infoXml == null)
                {
                    return;
                }

                int filesCount = 0;
                // Expects a dir element whose children each describe one file with name and saveas
                // attributes. Element returns null when dir is absent, and Attribute returns null
                // when an attribute is missing; the following member access then throws
                // NullReferenceException.
                foreach (XElement file in infoXml.Element("dir").Elements())
                {
                    // Each file gets its own select-then-read sequence. A file that comes back
                    // null or empty is skipped and not counted.
                    string fileData = ANAFXmlDataFile(file.Attribute("name").Value);
                    if (!string.IsNullOrEmpty(fileData))
                    {
                        string saveAs = file.Attribute("saveas").Value;
                        switch (argument.OutputType)
                        {
                            case ANAFDataOutputType.File:
                                // In File mode the Base64 content is decoded to raw bytes and
                                // written under the saveas name. In Base64Text mode the text is
                                // kept exactly as received.
                                Helper.WriteSomeReport(destinationFolder, saveAs, Convert.FromBase64String(fileData));
                                break;
                            case ANAFDataOutputType.Base64Text:
                            default:
                                base64Data.Add(new ANAFBase64Data() { Name = saveAs, Content = fileData });
                                break;
                        }
                        filesCount++;
                    }
                }

                // Example: a listing of three files where one comes back empty gives filesCount 2,
                // so NoData is false and, in Base64Text mode, Base64Data holds two entries.
                res.NoData = filesCount == 0;
                if (!res.NoData)
                {
                    LastErrorCode = 0;
                    LastErrorMessage = "";
                    // In File mode the files are already written to disk, so Base64Data stays
                    // unset.
                    if (argument.OutputType != ANAFDataOutputType.File)
                    {
                        res.Base64Data = base64Data.ToArray();
                    }
                }
            }, false, null, 0);
        }

        /// <summary>
        /// Asks the device, with command 128 and subcommand 0, to prepare the info file for a range
        /// of Z numbers or dates, then reads it with ANAFFileDownload. PeriodType Z needs StartZ
        /// and EndZ; any other period type needs StartDate and EndDate. A missing value throws on
        /// .Value.
        /// </summary>
        private string ANAFXmlInfoFile(ANAFDataArgument argument)
        {
            return DatecsCommand<OneValue<string>>("128_ANAF_Get_FilesInfo", (res, cmd) =>
            {
                switch (argument.PeriodType)
                {
                    case ANAFDataPeriodType.Z:
                        // Z numbers are sent as plain decimal text, start first and end second.
                        CommandExec(128, "0", argument.StartZ.Value.ToString(), argument.EndZ.Value.ToString());
                        break;
                    case ANAFDataPeriodType.Date:
                    default:
                        // Dates use the first format variant of SYSDateToCRDate, the same variant
                        // the journal search uses.
                        CommandExec(128, "0", Helper.SYSDateToCRDate(argument.StartDate.Value, true), Helper.SYSDateToCRDate(argument.EndDate.Value, true));
                        break;
                }
                // The select command and every read run inside the same wrapper call, so the
                // download always follows its own select.
                res.Value = ANAFFileDownload();
            }, false, new int[] { FiscalDeviceEndOfData }, 0).Value;
        }

        /// <summary>
        /// Selects one file by the name taken from the info listing, with the same subcommand 0
        /// used for the info request, then reads its content.
        /// </summary>
        private string ANAFXmlDataFile(string fileName)
        {
            return DatecsCommand<OneValue<string>>("128_ANAF_Get_FileData", (res, cmd) =>
            {
                CommandExec(128, "0", fileName);
                res.Value = ANAFFileDownload();
            }, false, new int[] { FiscalDeviceEndOfData }, 0).Value;
        }

        /// <summary>
        /// Reads the currently selected file. A first call with subcommand 1 is checked only for
        /// its second data field; a 0 there returns null without further reads. Otherwise lines are
        /// read one at a time and concatenated with no separator until the device reports end of
        /// data.
        /// </summary>
        private string ANAFFileDownload()
        {
            var result = CommandExec(128, "1");
            // result[1] is the second field after the status. A reply with fewer fields makes the
            // list indexer throw ArgumentOutOfRangeException.
            if (Tools.Convert<int>(result[1]) == 0)
            {
                return null;
            }
            var content = new StringBuilder();
            // Leaves the loop only when the reading overload reports end of data. Any other
            // nonzero status throws out of the loop and discards the content gathered so far.
            while (true)
            {
                bool endOfData = false;
                string line = ANAFFileDownload(out endOfData);
                if (endOfData)
                {
                    break;
                }
                content.Append(line);
            }
            // A file that returned no lines gives an empty string rather than null; both mean no
            // data to the callers.
            if (content.Length != 0)
            {
                return content.ToString();
            }
            return "";
        }

        /// <summary>
        /// Reads one chunk with command 128 and subcommand 1, accepting end of data as a normal
        /// result. Status 0 returns the first data field, the end-of-data code sets endOfData and
        /// leaves the value unset, and any other status throws with its table text.
        /// </summary>
        private string ANAFFileDownload(out bool endOfData)
        {
            bool eod = false;
            var result = DatecsCommand<OneValue<string>>("128_ANAF_Download_File", (res, cmd) =>
            {
                // Throwing is suppressed so that the end-of-data status can be told apart from a
                // real error.
                var response = CommandExec(128, new string[] { "1" }, true, false);
                if (LastErrorCode == 0)
                {
                    res.Value = response[0];
                    return;
                }
                if (LastErrorCode == FiscalDeviceEndOfData)
                {
                    eod = true;
                    return;
                }
                ThrowNewDatecsExecutionException(LastErrorCode);
            }, false, new int[] { FiscalDeviceEndOfData }, 0);
            // eod is a local captured by the lambda, because C# does not allow an out parameter to
            // be used inside a lambda.
            endOfData = eod;
            return result.Value;
        }

        /// <summary>
        /// Writes the PC's current local time to the device with command 61. It tries one date
        /// format first and, if that command fails for any reason, retries with the other format.
        /// </summary>
        public override void ConfigSetDateTime()
        {
            DatecsCommand("061_config_Set_DateTime", (cmd) =>
            {
                // Read once, so both attempts send the same moment.
                DateTime now = DateTime.Now;
                try
                {
                    CommandExec(61, Helper.SYSDateToCRDate(now, true));
                }
                catch
                {
                    // The catch above takes every exception type, device errors and local
                    // conversion failures alike, before this second attempt.
                    CommandExec(61, Helper.SYSDateToCRDate(now, false));
                }
                // A CRDateTimeFault conflict is removed from the module only after one of the two
                // writes succeeds. If both fail, the exception skips this line.
                _fiscalModule.Conflicts.RemoveAll(p => p.Code == ResponseCodeType.CRDateTimeFault);
            }, false, null);
        }

        /// <summary>
        /// Sends one header line with command 43: subcommand W, the line number and the text,
        /// without truncation. ConfigSetHeaderLineToFM sends the same command with only W.
        /// </summary>
        public override void ConfigSetHeaderLineToBuffer(short lineNo, string lineText)
        {
            DatecsCommand("043_config_Set_HeaderLines_Buffer", (cmd) =>
            {
                CommandExec(43, "W", lineNo.ToString(), lineText);
            }, true, null);
        }

        /// <summary>
        /// Command 43 with W and no further fields. This is the only difference from the per-line
        /// buffer write above.
        /// </summary>
        public override void ConfigSetHeaderLineToFM()
        {
            DatecsCommand("043_config_Set_HeaderLines_FM", (cmd) =>
            {
                CommandExec(43, "W");
            }, true, null);
        }

        /// <summary>
        /// Uploads an image file as Base64 text in chunks of at most 72 characters: START, one
        /// command 202 per chunk, then STOPP and UPDATE. START is sent before the file is read, so
        /// a missing file throws after the device has already received START.
        /// </summary>
        public override void ConfigSetReceiptLogo(string logoPath)
        {
            DatecsCommand("202_config_Set_Logo", (cmd) =>
            {
                CommandExec(202, "START");
                // The whole file is read and encoded in memory first. A file of n bytes gives 4
                // characters for every 3 bytes, rounded up.
                string data = Convert.ToBase64String(File.ReadAllBytes(logoPath));
                string chunk = "";
                bool done = false;
                while (!done)
                {
                    // Example: 200 characters go out as chunks of 72, 72 and 56. Exactly 144
                    // characters give two chunks of 72 and no empty third chunk, because the last
                    // chunk is taken as soon as 72 or fewer characters remain. An empty file sends
                    // a single empty chunk.
                    if (data.Length > 72)
                    {
                        chunk = Tools.TextLeft(data, 72);
                        data = data.Substring(72);
                    }
                    else
                    {
                        chunk = data;
                        done = true;
                    }
                    CommandExec(202, chunk);
                }
                // STOPP ends the chunk stream and UPDATE follows. Both run only if every chunk
                // succeeded, since a failing chunk throws out of the loop.
                CommandExec(202, "STOPP");
                CommandExec(202, "UPDATE");
            }, false, null);
        }

        /// <summary>
        /// Uses the same START, chunks, STOPP sequence as the logo upload, but with command 204,
        /// chunks of 64 characters and no UPDATE step.
        /// </summary>
        public override void ConfigSetCertificate(string certificatePath)
        {
            DatecsCommand("204_config_Set_Certificate", (cmd) =>
            {
                CommandExec(204, "START");
                string data = Convert.ToBase64String(File.ReadAllBytes(certificatePath));
                string chunk = "";
                bool done = false;
                while (!done)
                {
                    // Example: 130 characters are sent as 64, 64 and 2. A 96-byte file encodes to
                    // 128 characters and gives exactly two chunks of 64.
                    if (data.Length > 64)
                    {
                        chunk = Tools.TextLeft(data, 64);
                        data = data.Substring(64);
                    }
                    else
                    {
                        chunk = data;
                        done = true;
                    }
                    CommandExec(204, chunk);
                }
                CommandExec(204, "STOPP");
            }, false, null);
        }

        /// <summary>
        /// Identical to the certificate upload apart from the command number 205: START,
        /// 64-character Base64 chunks, then STOPP.
        /// </summary>
        public override void ConfigSetProfile(string profilePath)
        {
            DatecsCommand("205_config_Set_Profile", (cmd) =>
            {
                CommandExec(205, "START");
                string data = Convert.ToBase64String(File.ReadAllBytes(profilePath));
                string chunk = "";
                bool done = false;
                while (!done)
                {
                    if (data.Length > 64)
                    {
                        chunk = Tools.TextLeft(data, 64);
                        data = data.Substring(64);
                    }
                    else
                    {
                        chunk = data;
                        done = true;
                    }
                    CommandExec(205, chunk);
                }
                CommandExec(205, "STOPP");
            }, false, null);
        }

        /// <summary>
        /// Sends RESTART on command 202, the same command number the logo upload uses for its
        /// steps.
        /// </summary>
        public override void ServiceRestartDevice()
        {
            DatecsCommand("202_service_Restart_Device", (cmd) =>
            {
                CommandExec(202, "RESTART");
            }, false, null);
        }

        /// <summary>
        /// Reads the names of departments 0 to 98 with one command 255 per index, so this costs 99
        /// round trips. Each department's ID equals its device index.
        /// </summary>
        public override Department[] ConfigGetDepartments()
        {
            return DatecsCommand<OneValue<Department[]>>("255_config_Get_Departments", (res, cmd) =>
            {
                var departments = new List<Department>();
                for (uint i = 0; i < 99; i++)
                {
                    var result = CommandExec(255, "Dept_name", i.ToString(), "");
                    // Every index yields an entry, so on success the array has 99 elements, with
                    // ID 0 first. One failing read throws and returns nothing.
                    departments.Add(new Department() { ID = i, Name = result[0] });
                }
                res.Value = departments.ToArray();
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Writes names only for departments whose ID falls in 0 to 98, cut to 32 characters.
        /// Indexes with no matching department are not sent and keep their current names. When IDs
        /// are duplicated, the first one in the array wins.
        /// </summary>
        public override void ConfigSetDepartments(Department[] departments)
        {
            DatecsCommand("043_config_Set_Departments", (cmd) =>
            {
                for (int i = 0; i < 99; i++)
                {
                    // FirstOrDefault scans the whole input once per index, so the input is scanned
                    // 99 times.
                    var department = departments.FirstOrDefault(p => p.ID == i);
                    if (department != null)
                    {
                        CommandExec(255, "Dept_name", i.ToString(), department.Name.TextLeft(32));
                    }
                }
            }, false, null);
        }

        /// <summary>
        /// Reads the names of units 0 to 19 with parameter Unit_name. Each unit's ID equals its
        /// index, giving 20 entries.
        /// </summary>
        public override UnitMeasure[] ConfigGetUnitMeasures()
        {
            return DatecsCommand<OneValue<UnitMeasure[]>>("255_config_Get_UnitMeasures", (res, cmd) =>
            {
                var unitMeasures = new List<UnitMeasure>();
                for (uint i = 0; i < 20; i++)
                {
                    var result = CommandExec(255, "Unit_name", i.ToString(), "");
                    unitMeasures.Add(new UnitMeasure() { ID = i, Name = result[0] });
                }
                res.Value = unitMeasures.ToArray();
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Writes unit names cut to 6 characters for IDs 0 to 98, with one command per matching ID.
        /// Unmatched indexes are left alone, and the first of any duplicate IDs wins.
        /// </summary>
        public override void ConfigSetUnitMeasures(UnitMeasure[] unitMeasures)
        {
            DatecsCommand("043_config_Set_UnitMeasures", (cmd) =>
            {
                for (int i = 0; i < 99; i++)
                {
                    var unitMeasure = unitMeasures.FirstOrDefault(p => p.ID == i);
                    if (unitMeasure != null)
                    {
                        CommandExec(255, "Unit_name", i.ToString(), unitMeasure.Name.TextLeft(6));
                    }
                }
            }, false, null);
        }

        /// <summary>
        /// Reads operator data at a zero-based device index and returns it with ID index + 1, so
        /// index 0 becomes user 1. The name and the password are fetched only when asked for, one
        /// command 255 each.
        /// </summary>
        public override User ConfigGetUser(int index, bool withName, bool withPassword)
        {
            return DatecsCommand<OneValue<User>>("255_config_Get_User", (res, cmd) =>
            {
                res.Value = new User() { ID = index + 1 };
                if (withName)
                {
                    // OperName and OperPasw are separate parameters at the same index. A request
                    // with both flags off makes no device call and returns only the ID.
                    var result = CommandExec(255, "OperName", index.ToString(), "");
                    res.Value.Name = result[0];
                }
                if (withPassword)
                {
                    var result = CommandExec(255, "OperPasw", index.ToString(), "");
                    res.Value.Password = result[0];
                }
            }, false, null, 0).Value;
        }

        public override void ConfigSetUserName(int index, string name)
        {
            DatecsCommand("255_config_Set_User", (cmd) =>
            {
                CommandExec(255, "OperName", index.ToString(), name.TextLeft(20));
            }, false, null);
        }

        /// <summary>
        /// Takes a one-based user ID. It first compares oldPassword with the stored password at
        /// index id - 1 and returns false on a mismatch without sending command 101. Command 101
        /// then receives the one-based ID together with both passwords.
        /// </summary>
        public override bool ConfigSetUserPassword(int id, string oldPassword, string newPassword)
        {
            if (!ConfigGetUserValidPassword(id - 1, oldPassword))
            {
                return false;
            }
            // Both codes mean the device rejected the old password: -112102 is invalid syntax of
            // parameter 2 and -102002 is wrong operator password. Either code returns false
            // instead of throwing; any other nonzero code throws.
            int[] invalidOldPassword = new int[] { -112102, -102002 };
            return DatecsCommand<OneValue<bool>>("101_service_Set_UserPassword", (res, cmd) =>
            {
                CommandExec(101, new string[] { id.ToString(), oldPassword, newPassword }, true, false);
                if (invalidOldPassword.Contains(LastErrorCode))
                {
                    res.Value = false;
                    return;
                }
                if (LastErrorCode != 0)
                {
                    ThrowNewDatecsExecutionException(LastErrorCode);
                }
                res.Value = true;
            }, false, invalidOldPassword, 0).Value;
        }

        /// <summary>
        /// Compares the password read from the device with the given one using ordinal string
        /// equality, so case and surrounding spaces matter. The index is zero-based, which is why
        /// ConfigSetUserPassword subtracts 1.
        /// </summary>
        public override bool ConfigGetUserValidPassword(int index, string password)
        {
            return DatecsCommand<OneValue<bool>>("255_config_Get_ValidUserPasword", (res, cmd) =>
            {
                User user = ConfigGetUser(index, false, true);
                res.Value = user.Password == password;
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Reads category names at device indexes 0 to 98 and numbers them from 1, so index 0
        /// becomes category ID 1 and index 98 becomes 99.
        /// </summary>
        public override PLUCategory[] ConfigGetPLUCategories()
        {
            return DatecsCommand<OneValue<PLUCategory[]>>("255_config_Get_PLUCategories", (res, cmd) =>
            {
                var categories = new List<PLUCategory>();
                for (uint i = 0; i < 99; i++)
                {
                    var result = CommandExec(255, "ItemGroups_name", i.ToString(), "");
                    categories.Add(new PLUCategory() { ID = i + 1, Name = result[0] });
                }
                res.Value = categories.ToArray();
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Inverse of the read mapping: category ID 5 is written at device index 4. IDs outside 1
        /// to 99 are never sent, names are cut to 32 characters, and unmatched indexes are left as
        /// they are.
        /// </summary>
        public override void ConfigSetPLUCategories(PLUCategory[] pluCategories)
        {
            DatecsCommand("043_config_Set_PLUCategories", (cmd) =>
            {
                for (int i = 0; i < 99; i++)
                {
                    var category = pluCategories.FirstOrDefault(p => p.ID == i + 1);
                    if (category != null)
                    {
                        CommandExec(255, "ItemGroups_name", i.ToString(), category.Name.TextLeft(32));
                    }
                }
            }, false, null);
        }

        public override PLUInfos ConfigGetPLUInformations()
        {
            return DatecsCommand<OneValue<PLUInfos>>("107_config_Get_PLUInformations", (res, cmd) =>
            {
                var result = CommandExec(107, "I");
                res.Value = new PLUInfos()
                {
                    ProgrammableItemsCount = Tools.Convert<uint>(result[0]),
                    ProgrammedItemsCount = Tools.Convert<uint>(result[1]),
                    ItemNameLen = Tools.Convert<uint>(result[2])
                };
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Reads each requested PLU with subcommand R. An ID the device reports as not found is
        /// dropped, so the result can be shorter than pluId while keeping its order. Any other
        /// error throws and abandons the remaining IDs.
        /// </summary>
        public override PLUItem[] ConfigGetPLUItems(int[] pluId)
        {
            return DatecsCommand<OneValue<PLUItem[]>>("107_config_Get_PLUItems", (res, cmd) =>
            {
                // ToArray forces the lazy Select to run inside this lambda, so every device call
                // happens within the wrapper.
                res.Value = pluId.Select(id =>
                {
                    // Throwing is off so that the not-found status can drop the entry. Any other
                    // nonzero code is thrown through the helper.
                    var result = CommandExec(107, new string[] { "R", id.ToString() }, true, false);
                    if (LastErrorCode != 0)
                    {
                        if (LastErrorCode == FiscalDevicePLUNotFound)
                        {
                            return null;
                        }
                        ThrowNewDatecsExecutionException(LastErrorCode);
                    }
                    // Reply fields 1 to 3 and 5 to 14 are mapped by position; fields 0 and 4 are
                    // not read. The ID comes from the request, not from the reply.
                    return new PLUItem()
                    {
                        ID = id,
                        VATCategoryID = Tools.Convert<ushort>(result[1]),
                        DepartmentID = Tools.Convert<uint>(result[2]),
                        PLUCategoryID = Tools.Convert<uint>(result[3]),
                        Price = Helper.CRDecimalToSYSDecimal(result[5]),
                        Turnover = Helper.CRDecimalToSYSDecimal(result[6]),
                        SoldQuantity = Helper.CRDecimalToSYSDecimal(result[7]),
                        StockQuantity = Helper.CRDecimalToSYSDecimal(result[8]),
                        BarCode1 = Tools.Convert<string>(result[9]),
                        BarCode2 = Tools.Convert<string>(result[10]),
                        BarCode3 = Tools.Convert<string>(result[11]),
                        BarCode4 = Tools.Convert<string>(result[12]),
                        Name = Tools.Convert<string>(result[13]),
                        UnitMeasureID = Tools.Convert<uint>(result[14])
                    };
                }).Where(p => p != null).ToArray();
            }, false, new int[] { FiscalDevicePLUNotFound }, 0).Value;
        }

        /// <summary>
        /// Subcommand F returns the first programmed PLU number. A not-found status, as with an
        /// empty PLU table, returns 0 instead of throwing.
        /// </summary>
        public override int ConfigGetPLUFirstItem()
        {
            return DatecsCommand<OneValue<int>>("107_config_Get_FirstPLU", (res, cmd) =>
            {
                var result = CommandExec(107, new string[] { "F", "" }, true, false);
                if (LastErrorCode != 0)
                {
                    if (LastErrorCode == FiscalDevicePLUNotFound)
                    {
                        res.Value = 0;
                        return;
                    }
                    ThrowNewDatecsExecutionException(LastErrorCode);
                }
                res.Value = Tools.Convert<int>(result[0]);
            }, false, new int[] { FiscalDevicePLUNotFound }, 0).Value;
        }

        /// <summary>
        /// Subcommand L returns the last PLU number. Unlike the first-item read, every nonzero
        /// status throws here, not-found included.
        /// </summary>
        public override int ConfigGetPLULastItem()
        {
            return DatecsCommand<OneValue<int>>("107_config_Get_LastPLU", (res, cmd) =>
            {
                var result = CommandExec(107, "L", "");
                res.Value = Tools.Convert<int>(result[0]);
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Writes each item with subcommand P, one command per item in array order. An error stops
        /// the loop, and items written before it stay on the device.
        /// </summary>
        public override void ConfigSetPLUItems(PLUItem[] pluItems)
        {
            DatecsCommand("107_config_Set_PLUItems", (cmd) =>
            {
                pluItems.ToList().ForEach(p =>
                {
                    // Field order: ID, VAT category, department, category, a fixed 0, price with 2
                    // decimals, an empty field, stock with 2 decimals, four barcodes cut to 13
                    // characters, the name cut to 72, and the unit ID.
                    CommandExec(107, "P", p.ID.ToString(), p.VATCategoryID.ToString(), p.DepartmentID.ToString(), p.PLUCategoryID.ToString(), "0", p.Price.ToText(2), "", p.StockQuantity.ToText(2), p.BarCode1.TextLeft(13), p.BarCode2.TextLeft(13), p.BarCode3.TextLeft(13), p.BarCode4.TextLeft(13), p.Name.TextLeft(72), p.UnitMeasureID.ToString());
                });
            }, false, null);
        }

        /// <summary>
        /// Deletes PLUs. An array holding exactly one item with ID -1 deletes every item with D and
        /// A. Otherwise each item is deleted on its own, as the range from its ID to the same ID.
        /// An empty array sends nothing.
        /// </summary>
        public override void ConfigDelPLUItems(PLUItem[] pluItems)
        {
            DatecsCommand("107_config_Del_PLUItems", (cmd) =>
            {
                // Only a single-element array triggers the delete-all form. An ID of -1 inside a
                // longer array is sent as an ordinary range of -1 to -1.
                if (pluItems.Count() == 1 && pluItems.First().ID == -1)
                {
                    CommandExec(107, "D", "A", "");
                    return;
                }
                pluItems.ToList().ForEach(p =>
                {
                    CommandExec(107, "D", p.ID.ToString(), p.ID.ToString());
                });
            }, false, null);
        }

        /// <summary>
        /// Writes only the options that have a value, one command 255 per option, so a partly
        /// filled Option leaves the other device settings unchanged. Each flag is sent as 1 or 0
        /// with an empty index field.
        /// </summary>
        public override void ConfigSetOptions(Option options)
        {
            DatecsCommand("255_config_Set_Options", (cmd) =>
            {
                if (options.OnZReportAutoClearPLUTurnovers.HasValue)
                {
                    CommandExec(255, "EcrPluDailyClearing", "", options.OnZReportAutoClearPLUTurnovers.Value ? "1" : "0");
                }
                if (options.PrintBarCode.HasValue)
                {
                    CommandExec(255, "BarcodePrint", "", options.PrintBarCode.Value ? "1" : "0");
                }
                if (options.PrintLogo.HasValue)
                {
                    CommandExec(255, "LogoPrint", "", options.PrintLogo.Value ? "1" : "0");
                }
                if (options.PrintItemsCount.HasValue)
                {
                    CommandExec(255, "ItemsCount", "", options.PrintItemsCount.Value ? "1" : "0");
                }
                if (options.EmptyLineAfterTotal.HasValue)
                {
                    CommandExec(255, "EmptyLineAfterTotal", "", options.EmptyLineAfterTotal.Value ? "1" : "0");
                }
                if (options.DoubleHeightForTotal.HasValue)
                {
                    CommandExec(255, "DblHeigh_totalinreg", "", options.DoubleHeightForTotal.Value ? "1" : "0");
                }
                if (options.BoldPayments.HasValue)
                {
                    CommandExec(255, "Bold_payments", "", options.BoldPayments.Value ? "1" : "0");
                }
                // ForeignPrint is sent only when both foreign-currency flags have values, and it
                // carries the count of those that are true: both true sends 2, one true sends 1,
                // none sends 0.
                if (options.PrintAmountInAlternativeCurrency.HasValue && options.PrintExchangeRate.HasValue)
                {
                    int foreignPrint = 0;
                    if (options.PrintAmountInAlternativeCurrency.GetValueOrDefault())
                    {
                        foreignPrint++;
                    }
                    if (options.PrintExchangeRate.GetValueOrDefault())
                    {
                        foreignPrint++;
                    }
                    CommandExec(255, "ForeignPrint", "", foreignPrint.ToString());
                }
                if (options.OpenDrawerOnEachTotal.HasValue)
                {
                    CommandExec(255, "EcrSafeOpening", "", options.OpenDrawerOnEachTotal.Value ? "1" : "0");
                }
                if (options.OnZReportPrintRelatedECRreport.HasValue)
                {
                    CommandExec(255, "EcrConnectedCashReport", "", options.OnZReportPrintRelatedECRreport.Value ? "1" : "0");
                }
                if (options.OnZReportPrintRelatedReportOnOperators.HasValue)
                {
                    CommandExec(255, "EcrConnectedOperReport", "", options.OnZReportPrintRelatedReportOnOperators.Value ? "1" : "0");
                }
                if (options.OnZReportPrintRelatedReportOnPLUs.HasValue)
                {
                    CommandExec(255, "EcrConnectedPluSalesReport", "", options.OnZReportPrintRelatedReportOnPLUs.Value ? "1" : "0");
                }
                if (options.OnZReportPrintRelatedReportOnDepartments.HasValue)
                {
                    CommandExec(255, "EcrConnectedDeptReport", "", options.OnZReportPrintRelatedReportOnDepartments.Value ? "1" : "0");
                }
                if (options.OnZReportPrintRelatedReportOnStockGroup.HasValue)
                {
                    CommandExec(255, "EcrConnectedGroupsReport", "", options.OnZReportPrintRelatedReportOnStockGroup.Value ? "1" : "0");
                }
                if (options.OnZReportPrintRelatedLogReport.HasValue)
                {
                    CommandExec(255, "EcrLogReport", "", options.OnZReportPrintRelatedLogReport.Value ? "1" : "0");
                }
                if (options.AlteTaxePlus.HasValue)
                {
                    CommandExec(255, "AlteTaxePlus", "", options.AlteTaxePlus.Value ? "1" : "0");
                }
            }, false, null);
        }

        /// <summary>
        /// Reads every option with its own command 255, so the returned Option has every flag set.
        /// A flag is true only when the device returns exactly 1; any other text, including an
        /// empty field, gives false.
        /// </summary>
        public override Option ConfigGetOptions()
        {
            return DatecsCommand<OneValue<Option>>("255_config_Get_Options", (res, cmd) =>
            {
                res.Value = new Option();
                var result = CommandExec(255, "EcrPluDailyClearing", "", "");
                res.Value.OnZReportAutoClearPLUTurnovers = result[0] == "1";
                result = CommandExec(255, "BarcodePrint", "", "");
                res.Value.PrintBarCode = result[0] == "1";
                result = CommandExec(255, "LogoPrint", "", "");
                res.Value.PrintLogo = result[0] == "1";
                result = CommandExec(255, "ItemsCount", "", "");
                res.Value.PrintItemsCount = result[0] == "1";
                result = CommandExec(255, "EmptyLineAfterTotal", "", "");
                res.Value.EmptyLineAfterTotal = result[0] == "1";
                result = CommandExec(255, "DblHeigh_totalinreg", "", "");
                res.Value.DoubleHeightForTotal = result[0] == "1";
                result = CommandExec(255, "Bold_payments", "", "");
                res.Value.BoldPayments = result[0] == "1";
                result = CommandExec(255, "ForeignPrint", "", "");
                // ForeignPrint 2 sets both flags, 1 sets only PrintAmountInAlternativeCurrency,
                // and 0 clears both.
                int foreignPrint = Tools.Convert<int>(result[0]);
                res.Value.PrintExchangeRate = foreignPrint == 2;
                res.Value.PrintAmountInAlternativeCurrency = foreignPrint >= 1;
                result = CommandExec(255, "EcrSafeOpening", "", "");
                res.Value.OpenDrawerOnEachTotal = result[0] == "1";
                result = CommandExec(255, "EcrConnectedCashReport", "", "");
                res.Value.OnZReportPrintRelatedECRreport = result[0] == "1";
                result = CommandExec(255, "EcrConnectedOperReport", "", "");
                res.Value.OnZReportPrintRelatedReportOnOperators = result[0] == "1";
                result = CommandExec(255, "EcrConnectedPluSalesReport", "", "");
                res.Value.OnZReportPrintRelatedReportOnPLUs = result[0] == "1";
                result = CommandExec(255, "EcrConnectedDeptReport", "", "");
                res.Value.OnZReportPrintRelatedReportOnDepartments = result[0] == "1";
                result = CommandExec(255, "EcrConnectedGroupsReport", "", "");
                res.Value.OnZReportPrintRelatedReportOnStockGroup = result[0] == "1";
                result = CommandExec(255, "EcrLogReport", "", "");
                res.Value.OnZReportPrintRelatedLogReport = result[0] == "1";
                result = CommandExec(255, "AlteTaxePlus", "", "");
                res.Value.AlteTaxePlus = result[0] == "1";
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Reads the LAN settings and the two modem APN slots, indexes 0 and 1, with one command
        /// 255 each. LANPort is converted to int, and every other value is kept as text.
        /// </summary>
        public override Network ConfigGetNetworkConfig()
        {
            return DatecsCommand<OneValue<Network>>("255_service_Get_Network", (res, cmd) =>
            {
                var network = new Network();
                // Each value is the first data field of its own command, so a failing read throws
                // and no partial Network is returned.
                network.LANDHCP = CommandExec(255, "DHCPenable", "", "")[0] == "1";
                network.LANDNS1 = CommandExec(255, "LAN_PriDNS", "", "")[0];
                network.LANDNS2 = CommandExec(255, "LAN_SecDNS", "", "")[0];
                network.LANGateway = CommandExec(255, "LAN_Gateway", "", "")[0];
                network.LANIP = CommandExec(255, "LAN_IP", "", "")[0];
                network.LANMAC = CommandExec(255, "LANMAC", "", "")[0];
                network.LANMask = CommandExec(255, "LAN_NetMask", "", "")[0];
                network.LANPort = Tools.Convert<int>(CommandExec(255, "LANport_fpCommands", "", "")[0]);
                network.ModemAPN1 = CommandExec(255, "APN", "0", "")[0];
                network.ModemAPN2 = CommandExec(255, "APN", "1", "")[0];
                network.ModemPassword1 = CommandExec(255, "APN_Pass", "0", "")[0];
                network.ModemPassword2 = CommandExec(255, "APN_Pass", "1", "")[0];
                network.ModemUser1 = CommandExec(255, "APN_User", "0", "")[0];
                network.ModemUser2 = CommandExec(255, "APN_User", "1", "")[0];
                res.Value = network;
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Writes every network field in a fixed order, the LAN port last. The first failing write
        /// throws and leaves the earlier settings already changed on the device. The wrapper also
        /// receives -112203, the code for a bad value of parameter 3.
        /// </summary>
        public override void ConfigSetNetworkConfig(Network network)
        {
            DatecsCommand("255_service_Set_Network", (cmd) =>
            {
                // DHCP is sent as 1 or 0. Address, APN and credential fields are sent exactly as
                // given, without truncation or format checks.
                CommandExec(255, "DHCPenable", "", network.LANDHCP ? "1" : "0");
                CommandExec(255, "LAN_PriDNS", "", network.LANDNS1);
                CommandExec(255, "LAN_SecDNS", "", network.LANDNS2);
                CommandExec(255, "LAN_Gateway", "", network.LANGateway);
                CommandExec(255, "LAN_IP", "", network.LANIP);
                CommandExec(255, "LANMAC", "", network.LANMAC);
                CommandExec(255, "LAN_NetMask", "", network.LANMask);
                CommandExec(255, "APN", "0", network.ModemAPN1);
                CommandExec(255, "APN", "1", network.ModemAPN2);
                CommandExec(255, "APN_Pass", "0", network.ModemPassword1);
                CommandExec(255, "APN_Pass", "1", network.ModemPassword2);
                CommandExec(255, "APN_User", "0", network.ModemUser1);
                CommandExec(255, "APN_User", "1", network.ModemUser2);
                // The port is written last, after every address and APN value has already been
                // accepted.
                CommandExec(255, "LANport_fpCommands", "", network.LANPort.ToString());
            }, false, new int[] { -112203 });
        }

        /// <summary>
        /// Returns true when the device flags the payment code as forbidden, read through
        /// Payment_forbidden with the code as the index.
        /// </summary>
        public override bool ConfigGetIsForbiddenPayment(string paymentCode)
        {
            return DatecsCommand<OneValue<bool>>("255_config_Get_PaymentIsForbidden", (res, cmd) =>
            {
                var result = CommandExec(255, "Payment_forbidden", paymentCode, "");
                res.Value = result[0] == "1";
            }, false, null, 0).Value;
        }

        public override string ConfigGetProgramablePaymentName()
        {
            return DatecsCommand<OneValue<string>>("255_config_Get_ProgramablePaymentName", (res, cmd) =>
            {
                var result = CommandExec(255, "PayNamePgmbl", "", "");
                res.Value = result[0];
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Writes the forbidden flag for every payment, in array order. For code 8 with a non-empty
        /// name, the programmable payment name is also written, cut to 16 characters; the names of
        /// other codes are not sent.
        /// </summary>
        public override void ConfigSetPayments(Payment[] payments)
        {
            DatecsCommand("255_config_Set_PaymentInfos", (cmd) =>
            {
                foreach (Payment payment in payments)
                {
                    CommandExec(255, "Payment_forbidden", payment.Code, payment.IsForbidden ? "1" : "0");
                    if (payment.Code == "8" && !string.IsNullOrEmpty(payment.Name))
                    {
                        CommandExec(255, "PayNamePgmbl", "", payment.Name.TextLeft(16));
                    }
                }
            }, false, null);
        }

        /// <summary>
        /// Reads EcrMode with an empty index and converts the text to the ECRMode enumeration.
        /// </summary>
        public override ECRMode ConfigGetECRMode()
        {
            return DatecsCommand<OneValue<ECRMode>>("255_config_Get_ecrMode", (res, cmd) =>
            {
                var result = CommandExec(255, "EcrMode", "", "");
                res.Value = Tools.Convert<ECRMode>(result[0]);
            }, true, null, 0).Value;
        }

        /// <summary>
        /// Requests the mode change with command 149 and the integer value of the mode. If the
        /// reply's first field is empty, the mode is read back with ConfigGetECRMode; otherwise
        /// that field is taken as the new mode.
        /// </summary>
        public override ECRMode ConfigSetECRMode(ECRMode ecrMode)
        {
            return DatecsCommand<OneValue<ECRMode>>("149_config_Set_ecrMode", (res, cmd) =>
            {
                var result = CommandExec(149, ((int)ecrMode).ToString());
                if (string.IsNullOrEmpty(result[0]))
                {
                    res.Value = ConfigGetECRMode();
                    return;
                }
                res.Value = Tools.Convert<ECRMode>(result[0]);
            }, true, null, 0).Value;
        }

        /// <summary>
        /// Reads the local and foreign currency names and the exchange rate. The device keeps the
        /// rate as a value scaled by 100000, so the converted value is divided by that factor.
        /// </summary>
        public override Currency ConfigGetCurrency()
        {
            return DatecsCommand<OneValue<Currency>>("255_config_Get_Currencies", (res, cmd) =>
            {
                res.Value = new Currency();
                var result = CommandExec(255, "CurrNameLocal", "", "");
                res.Value.Local = result[0];
                result = CommandExec(255, "CurrNameForeign", "", "");
                res.Value.Foreign = result[0];
                result = CommandExec(255, "ExchangeRate", "", "");
                res.Value.ExchangeRate = Helper.CRDecimalToSYSDecimal(result[0]) / 100000m;
            }, true, null, 0).Value;
        }

        /// <summary>
        /// Writes only the parts that are set: each name when it is not empty, cut to 3 characters,
        /// and the rate when it has a value.
        /// </summary>
        public override void ConfigSetCurrency(Currency currency)
        {
            DatecsCommand("255_config_Set_Currencies", (cmd) =>
            {
                if (!string.IsNullOrEmpty(currency.Local))
                {
                    CommandExec(255, "CurrNameLocal", "", currency.Local.TextLeft(3));
                }
                if (!string.IsNullOrEmpty(currency.Foreign))
                {
                    CommandExec(255, "CurrNameForeign", "", currency.Foreign.TextLeft(3));
                }
                if (currency.ExchangeRate.HasValue)
                {
                    // The rate is scaled by 100000 and cast to int, which drops the fraction.
                    // Example: 1.234567 becomes 123456.7 and is sent as 123456.
                    CommandExec(255, "ExchangeRate", "", ((int)(currency.ExchangeRate.Value * 100000m)).ToString());
                }
            }, true, null);
        }

        /// <summary>
        /// Runs command 69 for the current business day with a one-letter report type. Only X and Z
        /// reports copy reply fields into the ref outputs, in order: nRep, totals A to F,
        /// totEXEPTAT, totSInv and vatSInv. Other types leave every ref unchanged. commandName is
        /// not used.
        /// </summary>
        public override void CurrentBusinessDayReportData(CurrentBusinessDayReportArgument argument, string commandName, ref string nRep, ref string totA, ref string totB, ref string totC, ref string totD, ref string totE, ref string totF, ref string totEXEPTAT, ref string totSInv, ref string vatSInv)
        {
            string reportType = "";
            switch (argument.ReportType)
            {
                case CurrentBusinessDayReportType.Z:
                    reportType = "Z";
                    break;
                case CurrentBusinessDayReportType.X:
                    reportType = "X";
                    break;
                case CurrentBusinessDayReportType.ECRReport:
                    reportType = "E";
                    break;
                case CurrentBusinessDayReportType.Department:
                    reportType = "D";
                    break;
                case CurrentBusinessDayReportType.HourlyReport:
                    reportType = "H";
                    break;
                case CurrentBusinessDayReportType.JournalReport:
                    reportType = "J";
                    break;
                case CurrentBusinessDayReportType.PLUCategory:
                    reportType = "P";
                    break;
                case CurrentBusinessDayReportType.VATReport:
                    reportType = "V";
                    break;
                default:
                    // Any report type value not listed above sends G.
                    reportType = "G";
                    break;
            }
            // No wrapper is used here; a nonzero status throws straight from CommandExec.
            var result = CommandExec(69, reportType);
            if (argument.ReportType == CurrentBusinessDayReportType.X || argument.ReportType == CurrentBusinessDayReportType.Z)
            {
                nRep = result[0];
                totA = result[1];
                totB = result[2];
                totC = result[3];
                totD = result[4];
                totE = result[5];
                totF = result[6];
                totEXEPTAT = result[7];
                totSInv = result[8];
                vatSInv = result[9];
            }
        }

        /// <summary>
        /// Command 90 runs without status parsing, so the first reply field is taken as the whole
        /// description text. That text is split on commas into the device name and a firmware part,
        /// and the firmware part is split on spaces into version, date and time.
        /// </summary>
        public override DiagnosticInformation DiagnosticInformation()
        {
            return DatecsCommand<OneValue<DiagnosticInformation>>("090_info_Get_Diagnostic", (res, cmd) =>
            {
                string response = CommandExec(90, new string[0], false, false).FirstOrDefault();
                if (!string.IsNullOrEmpty(response))
                {
                    // Example: a first field of A,B C D gives DeviceName A, version B, date C and
                    // time D. Fewer commas or spaces make the array indexing throw, and an empty
                    // field leaves Value unset.
                    string[] parts = response.Split(',');
                    string[] firmware = parts[1].Split(' ');
                    res.Value = new DiagnosticInformation()
                    {
                        DeviceName = parts[0],
                        FirmwareVersion = firmware[0],
                        FirmwareDate = firmware[1],
                        FirmwareTime = firmware[2]
                    };
                }
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Clears the customer display with command 33, which takes no parameters and so sends an
        /// empty parameter text.
        /// </summary>
        public override void DisplayClear()
        {
            DatecsCommand("033_display_Clear", (cmd) =>
            {
                CommandExec(33);
            }, false, null);
        }

        /// <summary>
        /// Shows text on the lower display line with command 35. The text is sent as given, without
        /// truncation.
        /// </summary>
        public override void DisplayLowerLine(string text)
        {
            DatecsCommand("035_display_LowerLine", (cmd) =>
            {
                CommandExec(35, text);
            }, false, null);
        }

        /// <summary>
        /// The upper display line uses command 47, not a variant of the lower-line command.
        /// </summary>
        public override void DisplayUpperLine(string text)
        {
            DatecsCommand("047_display_UpperLine", (cmd) =>
            {
                CommandExec(47, text);
            }, false, null);
        }

        /// <summary>
        /// Reads the next line of the document selected for reading. Subcommand 11 reads from a log
        /// document and 1 from an ordinary one. Status 0 returns the line, end of data sets
        /// endOfData and leaves the value unset, and any other code throws.
        /// </summary>
        public override string ElectronicJournalGetLineAsText(bool isLogDocument, out bool endOfData)
        {
            endOfData = false;
            bool eod = false;
            var result = DatecsCommand<OneValue<string>>("125_ej_Get_LineAsText", (res, cmd) =>
            {
                var response = CommandExec(125, new string[] { isLogDocument ? "11" : "1", "", "" }, true, false);
                if (LastErrorCode == 0)
                {
                    res.Value = response[0];
                    return;
                }
                if (LastErrorCode == FiscalDeviceEndOfData)
                {
                    eod = true;
                    return;
                }
                ThrowNewDatecsExecutionException(LastErrorCode);
            }, true, new int[] { FiscalDeviceEndOfData }, 0);
            // Copied from the captured local after the wrapper returns, because the out parameter
            // cannot be used inside the lambda.
            endOfData = eod;
            return result.Value;
        }

        /// <summary>
        /// Reads the next line with subcommand 21 of command 125;
        /// ElectronicJournalSetEJFIleForReading selects its range with subcommand 20. End of data
        /// and errors are handled the same way as in the line reader above.
        /// </summary>
        public override string ElectronicJournalGetLineFromEJFile(out bool endOfData)
        {
            endOfData = false;
            bool eod = false;
            var result = DatecsCommand<OneValue<string>>("125_ej_Get_LineFromEJFile", (res, cmd) =>
            {
                var response = CommandExec(125, new string[] { "21", "", "" }, true, false);
                if (LastErrorCode == 0)
                {
                    res.Value = response[0];
                    return;
                }
                if (LastErrorCode == FiscalDeviceEndOfData)
                {
                    eod = true;
                    return;
                }
                ThrowNewDatecsExecutionException(LastErrorCode);
            }, true, new int[] { FiscalDeviceEndOfData }, 0);
            endOfData = eod;
            return result.Value;
        }

        /// <summary>
        /// Searches the journal between two dates for one document type and returns the range it
        /// finds through the ref parameters. Every ref is overwritten after the wrapper returns. On
        /// a no-data status they become default(DateTime) and 0, and the method returns false.
        /// </summary>
        public override bool ElectronicJournalSearchDocumentByDate(ElectronicJournalReportArgument argument, ref DateTime startDate, ref DateTime endDate, ref int firstZ, ref int lastZ, ref int firstDoc, ref int lastDoc)
        {
            DateTime ejStartDate = default(DateTime);
            DateTime ejEndDate = default(DateTime);
            int ejFirstZ = 0;
            int ejLastZ = 0;
            int ejFirstDoc = 0;
            int ejLastDoc = 0;
            var result = DatecsCommand<OneValue<bool>>("124_ej_Search_Documents_ByDate", (res, cmd) =>
            {
                // StartDate and EndDate must have values. The third field comes from
                // ElectronicJournalDocumentTypeParameterOnSearchByDate for the report type.
                var response = CommandExec(124, new string[] { Helper.SYSDateToCRDate(argument.StartDate.Value, true), Helper.SYSDateToCRDate(argument.EndDate.Value, true), Helper.ElectronicJournalDocumentTypeParameterOnSearchByDate(argument.ReportType) }, true, false);
                if (LastErrorCode != 0)
                {
                    if (LastErrorCode == FiscalDeviceNoData)
                    {
                        res.Value = false;
                        return;
                    }
                    ThrowNewDatecsExecutionException(LastErrorCode);
                    return;
                }
                // The reply interleaves Z numbers and document numbers: start date, end date,
                // first Z, first document, last Z, last document.
                ejStartDate = Helper.CRDateToSYSDate(response[0]);
                ejEndDate = Helper.CRDateToSYSDate(response[1]);
                ejFirstZ = Tools.Convert<int>(response[2]);
                ejFirstDoc = Tools.Convert<int>(response[3]);
                ejLastZ = Tools.Convert<int>(response[4]);
                ejLastDoc = Tools.Convert<int>(response[5]);
                res.Value = true;
            }, true, new int[] { FiscalDeviceNoData }, 0);
            // Assigned from locals because ref parameters cannot be captured by a lambda.
            startDate = ejStartDate;
            endDate = ejEndDate;
            firstZ = ejFirstZ;
            lastZ = ejLastZ;
            firstDoc = ejFirstDoc;
            lastDoc = ejLastDoc;
            return result.Value;
        }

        /// <summary>
        /// Selects one document for reading with subcommand 0. On success the document type is read
        /// from reply field 4. On a no-data status the method returns false and ejDocumentType is
        /// AllDocuments.
        /// </summary>
        public override bool ElectronicJournalSetDocumentForReading(int documentNumber, string documentType, out EJResponseDocumentType ejDocumentType)
        {
            EJResponseDocumentType outDocumentType = EJResponseDocumentType.AllDocuments;
            var result = DatecsCommand<OneValue<bool>>("125_ej_Set_Document_For_Reading", (res, cmd) =>
            {
                var response = CommandExec(125, new string[] { "0", documentNumber.ToString(), documentType }, true, false);
                if (LastErrorCode != 0)
                {
                    if (LastErrorCode == FiscalDeviceNoData)
                    {
                        res.Value = false;
                        return;
                    }
                    ThrowNewDatecsExecutionException(LastErrorCode);
                    return;
                }
                outDocumentType = Tools.Convert<EJResponseDocumentType>(response[4]);
                res.Value = true;
            }, true, new int[] { FiscalDeviceNoData }, 0);
            ejDocumentType = outDocumentType;
            return result.Value;
        }

        /// <summary>
        /// Selects journal file data for a document range with subcommand 20. A lastDocumentNumber
        /// of 0 or less is sent as an empty field. Returns false on a no-data status and throws on
        /// any other error.
        /// </summary>
        public override bool ElectronicJournalSetEJFIleForReading(int firstDocumentNumber, int lastDocumentNumber)
        {
            return DatecsCommand<OneValue<bool>>("125_ej_Set_EJFiles_For_Reading", (res, cmd) =>
            {
                CommandExec(125, new string[] { "20", firstDocumentNumber.ToString(), lastDocumentNumber > 0 ? lastDocumentNumber.ToString() : "" }, true, false);
                if (LastErrorCode != 0)
                {
                    if (LastErrorCode == FiscalDeviceNoData)
                    {
                        res.Value = false;
                        return;
                    }
                    ThrowNewDatecsExecutionException(LastErrorCode);
                    return;
                }
                res.Value = true;
            }, true, new int[] { FiscalDeviceNoData }, 0).Value;
        }

        /// <summary>
        /// Selects a Z log by number with subcommand 10 of command 125. Every nonzero status
        /// throws.
        /// </summary>
        public override void ElectronicJournalSetZLogForReading(int documentNumber)
        {
            DatecsCommand("125_ej_Set_ZLog_For_Reading", (cmd) =>
            {
                CommandExec(125, "10", documentNumber.ToString(), "");
            }, false, null);
        }

        /// <summary>
        /// Prints one journal document with subcommand 3. A no-data status is accepted silently;
        /// any other code throws.
        /// </summary>
        public override void ElectronicJournalPrintDocument(int documentNumber, string documentType)
        {
            DatecsCommand("125_ej_Print_Document", (cmd) =>
            {
                CommandExec(125, new string[] { "3", documentNumber.ToString(), documentType }, true, false);
                if (LastErrorCode != 0 && LastErrorCode != FiscalDeviceNoData)
                {
                    ThrowNewDatecsExecutionException(LastErrorCode);
                }
            }, true, new int[] { FiscalDeviceNoData });
        }

        /// <summary>
        /// Prints log files for a document range with subcommand 13 and accepts a no-data status.
        /// It then sends command 46 with no parameters, even when the range had no data.
        /// </summary>
        public override void LogFilePrintDocument(int firstDocumentNumber, int lastDocumentNumber)
        {
            DatecsCommand("125_ej_Print_LogFiles", (cmd) =>
            {
                CommandExec(125, new string[] { "13", firstDocumentNumber.ToString(), lastDocumentNumber.ToString() }, true, false);
                if (LastErrorCode != 0 && LastErrorCode != FiscalDeviceNoData)
                {
                    ThrowNewDatecsExecutionException(LastErrorCode);
                }
                // Throwing is off for command 46 and LastErrorCode is not checked afterwards, so
                // its status never raises an exception here.
                CommandExec(46, new string[0], true, false);
            }, true, new int[] { FiscalDeviceNoData });
        }

        /// <summary>
        /// Prints a PLU report with command 111, sending the integer value of the report type and
        /// the first and last PLU numbers.
        /// </summary>
        public override void PLUReportPrint(PLUReportArgument argument)
        {
            DatecsCommand("111_PLU_Print_Document", (cmd) =>
            {
                CommandExec(111, ((int)argument.ReportType).ToString(), argument.StartPLU.ToString(), argument.EndPLU.ToString());
            }, true, null);
        }

        /// <summary>
        /// Prints an operator report for a range of users with command 105. The third field is 1
        /// when WithClearRegisters is set and 0 otherwise.
        /// </summary>
        public override void UserReportPrint(UserReportArgument argument)
        {
            DatecsCommand("105_User_Print_Document", (cmd) =>
            {
                CommandExec(105, argument.StartUser.ToString(), argument.EndUser.ToString(), argument.WithClearRegisters ? "1" : "0");
            }, true, null);
        }

        /// <summary>
        /// Starts a fiscal memory report by dates with command 94. It returns true when the device
        /// accepts the request and false on a no-data status, and throws on other codes.
        /// FiscalMemoryReportByDateNextLine reads lines with subcommand 3 of the same command.
        /// </summary>
        public override bool FiscalMemoryReportByDate(FiscalMemoryReportArgument argument)
        {
            return DatecsCommand<OneValue<bool>>("094_report_FM_ByDates", (res, cmd) =>
            {
                // Dates use the custom format dd-MM-yy, two digits each for day, month and year.
                // The hyphen is a literal in .NET custom formats, so the text does not depend on
                // the culture's date separator.
                CommandExec(94, new string[] { Helper.FiscalMemoryReportTypeParameter(argument), argument.StartDate.Value.ToString("dd-MM-yy"), argument.EndDate.Value.ToString("dd-MM-yy") }, true, false);
                if (LastErrorCode == 0)
                {
                    res.Value = true;
                    return;
                }
                if (LastErrorCode == FiscalDeviceNoData)
                {
                    res.Value = false;
                    return;
                }
                ThrowNewDatecsExecutionException(LastErrorCode);
            }, true, new int[] { FiscalDeviceNoData }, 0).Value;
        }

        /// <summary>
        /// Reads one report line with subcommand 3 of command 94. Status 0 returns the line, end of
        /// data sets endOfData, and any other code throws.
        /// </summary>
        public override string FiscalMemoryReportByDateNextLine(out bool endOfData)
        {
            endOfData = false;
            bool eod = false;
            var result = DatecsCommand<OneValue<string>>("094_report_FM_ByDates_NextLine", (res, cmd) =>
            {
                var response = CommandExec(94, new string[] { "3", "", "" }, true, false);
                if (LastErrorCode == 0)
                {
                    res.Value = response[0];
                    return;
                }
                if (LastErrorCode == FiscalDeviceEndOfData)
                {
                    eod = true;
                    return;
                }
                ThrowNewDatecsExecutionException(LastErrorCode);
            }, true, new int[] { FiscalDeviceEndOfData }, 0);
            endOfData = eod;
            return result.Value;
        }

        /// <summary>
        /// Same as the report by dates, but uses command 95 with StartZ and EndZ, both of which
        /// must have values.
        /// </summary>
        public override bool FiscalMemoryReportByZ(FiscalMemoryReportArgument argument)
        {
            return DatecsCommand<OneValue<bool>>("095_report_FM_ByZReports", (res, cmd) =>
            {
                CommandExec(95, new string[] { Helper.FiscalMemoryReportTypeParameter(argument), argument.StartZ.Value.ToString(), argument.EndZ.Value.ToString() }, true, false);
                if (LastErrorCode == 0)
                {
                    res.Value = true;
                    return;
                }
                if (LastErrorCode == FiscalDeviceNoData)
                {
                    res.Value = false;
                    return;
                }
                ThrowNewDatecsExecutionException(LastErrorCode);
            }, true, new int[] { FiscalDeviceNoData }, 0).Value;
        }

        /// <summary>
        /// Line reader for the Z-range report: subcommand 3 of command 95, with the same outcome
        /// handling as the date-range reader.
        /// </summary>
        public override string FiscalMemoryReportByZNextLine(out bool endOfData)
        {
            endOfData = false;
            bool eod = false;
            var result = DatecsCommand<OneValue<string>>("095_report_FM_ByZReports_NextLine", (res, cmd) =>
            {
                var response = CommandExec(95, new string[] { "3", "", "" }, true, false);
                if (LastErrorCode == 0)
                {
                    res.Value = response[0];
                    return;
                }
                if (LastErrorCode == FiscalDeviceEndOfData)
                {
                    eod = true;
                    return;
                }
                ThrowNewDatecsExecutionException(LastErrorCode);
            }, true, new int[] { FiscalDeviceEndOfData }, 0);
            endOfData = eod;
            return result.Value;
        }

        /// <summary>
        /// Returns the first data field of command 62 directly, outside the wrapper. commandName is
        /// not used, and any nonzero status throws from CommandExec.
        /// </summary>
        public override string InfoGetDateTimeData(string commandName)
        {
            return CommandExec(62).First();
        }

        /// <summary>
        /// Reads the device identity with command 123, then reads nIDnumberChanges to learn whether
        /// the serial number is programmed.
        /// </summary>
        public override FiscalizationResponse InfoGetDevice()
        {
            return DatecsCommand<OneValue<FiscalizationResponse>>("123_info_Get_Device", (res, cmd) =>
            {
                // Status parsing is off here, so field 0 stays in the list unparsed and the data
                // starts at field 1: serial number, fiscal number, company name, first address
                // line and tax number.
                var result = CommandExec(123, new string[] { "1" }, false, false);
                res.Value = new FiscalizationResponse()
                {
                    SerialNumber = result[1],
                    FiscalNumber = result[2],
                    CompanyName = result[3],
                    CompanyAddress1 = result[4],
                    TaxNumber = result[5]
                };
                // IsSerialNumberProgrammed is true only when the device returns exactly 1.
                result = CommandExec(255, "nIDnumberChanges", "", "");
                res.Value.IsSerialNumberProgrammed = result[0] == "1";
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Reads the state of the open receipt with command 76. Field 0 is 1 when a receipt is open
        /// and field 1 is skipped. Fields 2 to 6 are the Z number, receipt number, item count, sale
        /// amount and paid amount.
        /// </summary>
        public override ReceiptInfo InfoGetFiscalTransaction()
        {
            return DatecsCommand<OneValue<ReceiptInfo>>("076_info_Get_FiscalTransaction", (res, cmd) =>
            {
                res.Value = new ReceiptInfo();
                var result = CommandExec(76);
                res.Value.IsOpen = result[0] == "1";
                res.Value.ZNumber = Tools.Convert<uint>(result[2]);
                res.Value.ReceiptNumber = Tools.Convert<uint>(result[3]);
                res.Value.ItemsCount = Tools.Convert<uint>(result[4]);
                res.Value.SaleAmount = Helper.CRDecimalToSYSDecimal(result[5]);
                res.Value.PaidAmount = Helper.CRDecimalToSYSDecimal(result[6]);
            }, true, null, 0).Value;
        }

        public override OneValue<string> InfoGetHeaderLine(short lineNo)
        {
            return DatecsCommand<OneValue<string>>("255_receipt_Get_Header", (res, cmd) =>
            {
                // lineNo is a value parameter captured by the lambda, so the decrement changes
                // only this method's copy and never the caller's variable.
                lineNo--;
                var result = CommandExec(255, "Header", lineNo.ToString(), "");
                res.Value = result.First();
            }, false, null, 0);
        }

        /// <summary>
        /// Reads UserIsVatRegistered at index 0. The result is true only for the text 1.
        /// </summary>
        public override OneValue<bool> InfoGetUserIsVatRegistered()
        {
            return DatecsCommand<OneValue<bool>>("255_info_Get_UserIsVatRegistered", (res, cmd) =>
            {
                var result = CommandExec(255, "UserIsVatRegistered", "0", "");
                res.Value = result[0] == "1";
            }, false, null, 0);
        }

        /// <summary>
        /// Returns the raw text of the VAT rate at the given index, read through command 255
        /// outside the wrapper. commandName is not used.
        /// </summary>
        public override string InfoGetVatValueText(string commandName, string index)
        {
            return CommandExec(255, "valVat", index, "")[0];
        }

        /// <summary>
        /// Reads nZreport at index 0 and converts it to uint.
        /// </summary>
        public override uint InfoGetZReportNumber()
        {
            return DatecsCommand<OneValue<uint>>("255_info_Get_nZreport", (res, cmd) =>
            {
                var result = CommandExec(255, "nZreport", "0", "");
                res.Value = Tools.Convert<uint>(result[0]);
            }, true, null, 0).Value;
        }

        /// <summary>
        /// Prints the diagnostic page with command 71 and parameter 0.
        /// </summary>
        public override void InfoPrintDiagnostic()
        {
            DatecsCommand("071_info_Print_Diagnostic", (cmd) =>
            {
                CommandExec(71, "0");
            }, false, null);
        }

        /// <summary>
        /// Records a cash movement with command 70. A positive amount is sent as type 0, and zero
        /// or a negative amount as type 1, followed by the absolute value rounded to two decimals.
        /// The reply gives the cash amount, total cash in and total cash out.
        /// </summary>
        public override CashInCashOutResponse ReceiptCashInCashOut(CashInCashOutArgument argument)
        {
            return DatecsCommand<CashInCashOutResponse>("070_receipt_CashIn_CashOut", (res, cmd) =>
            {
                // Math.Round uses banker's rounding by default. Example: -10.125 is sent as type 1
                // with 10.12, while 10.135 becomes 10.14.
                var result = CommandExec(70, argument.Amount > 0 ? "0" : "1", Math.Round(Math.Abs(argument.Amount), 2).ToText(2));
                res.CashAmount = Helper.CRDecimalToSYSDecimal(result[0]);
                res.CashIn = Helper.CRDecimalToSYSDecimal(result[1]);
                res.CashOut = Helper.CRDecimalToSYSDecimal(result[2]);
            }, true, null, 0);
        }

        public override void ReceiptDrawerKickOut()
        {
            DatecsCommand("106_receipt_Drawer_KickOut", (cmd) =>
            {
                CommandExec(106, 1000.ToString());
            }, true, null);
        }

        /// <summary>
        /// Closes the fiscal receipt with command 56. Field 0 is the slip number. Fields 1 and 2,
        /// the Z number and the fiscal receipts count, are read only in Normal mode.
        /// </summary>
        public override FiscalReceiptResponse ReceiptFiscalClose()
        {
            return DatecsCommand<FiscalReceiptResponse>("056_receipt_Fiscal_Close", (res, cmd) =>
            {
                var result = CommandExec(56);
                res.SlipNumber = Tools.Convert<uint>(result[0]);
                // The mode read at the last InfoGetEcrMode call is reused here. Z number and count
                // are read only in Normal (fiscal) mode, which suggests the reply carries them only then.
                if ((_infoGetEcrMode ?? InfoGetEcrMode()) == FiscalModule.CRMode.Normal)
                {
                    res.ZNumber = Tools.Convert<uint>(result[1]);
                    res.ZFiscalReceiptsCount = Tools.Convert<uint>(result[2]);
                }
            }, true, null, 0);
        }

        /// <summary>
        /// Cancels the open fiscal receipt with command 60; no reply field is used.
        /// </summary>
        public override void ReceiptFiscalCancel()
        {
            DatecsCommand("060_receipt_Fiscal_Cancel", (cmd) =>
            {
                CommandExec(60);
            }, false, null);
        }

        public override FiscalReceiptResponse ReceiptFiscalOpen(Receipt receipt)
        {
            return DatecsCommand<FiscalReceiptResponse>("048_receipt_Fiscal_Open", (res, cmd) =>
            {
                var result = CommandExec(48, receipt.User.ID.ToString(), receipt.User.Password, "1", string.IsNullOrEmpty(receipt.ClientTAXNumber) ? "" : "I", string.IsNullOrEmpty(receipt.ClientTAXNumber) ? "" : receipt.ClientTAXNumber);
                res.SlipNumber = Tools.Convert<uint>(result[0]);
                // The mode is queried afresh on every open, which also updates _infoGetEcrMode for
                // the matching ReceiptFiscalClose. In any other mode the Z fields are not read and
                // keep their defaults.
                if (InfoGetEcrMode() == FiscalModule.CRMode.Normal)
                {
                    res.ZNumber = Tools.Convert<uint>(result[1]);
                    res.ZFiscalReceiptsCount = Tools.Convert<uint>(result[2]);
                }
            }, true, null, 0);
        }

        /// <summary>
        /// Reads EcrMode at index 0, converts it to CRMode and stores it in _infoGetEcrMode before
        /// returning, so every call refreshes the cached mode. The wrapper receives 10 here, where
        /// most reads pass 0.
        /// </summary>
        public override FiscalModule.CRMode InfoGetEcrMode()
        {
            OneValue<FiscalModule.CRMode> result = DatecsCommand<OneValue<FiscalModule.CRMode>>("255_info_Get_EcrMode", (res, cmd) =>
            {
                var response = CommandExec(255, "EcrMode", "0", "");
                res.Value = Tools.Convert<FiscalModule.CRMode>(response[0]);
            }, true, null, 10);
            _infoGetEcrMode = result.Value;
            return _infoGetEcrMode.Value;
        }

        /// <summary>
        /// Sells a free-text item with command 49. A negative SaleAmount is sent as a minus sign in
        /// front of the absolute price, while quantity and discount are always sent as absolute
        /// values, so the sign travels only in the price field.
        /// </summary>
        public override void ReceiptFiscalSale(Order order)
        {
            DatecsCommand("049_receipt_Fiscal_Sale", (cmd) =>
            {
                bool isNegative = order.SaleAmount() < 0;
                bool hasDiscount = order.Discount != null && order.Discount.IsValid();
                // A negative sale gets a trailing space on the name, which is then cut to the
                // printer's column count, so a name already at full width simply loses the added
                // space. Without a valid discount, type 0 and a zero value with two decimals are
                // sent. Department is formatted with n0, which adds the culture's group separator
                // from 1000 upward. A null unit becomes N/A, and the unit is cut to 6 characters.
                CommandExec(49,
                    Tools.TextLeft(order.ProductName + (isNegative ? " " : ""), ReceiptGetPrintColumns()),
                    order.VATCategoryIndex.ToString(),
                    (isNegative ? "-" : "") + Math.Abs(order.SalePriceWithVAT).ToText(2),
                    Math.Abs(order.Quantity).ToText(3),
                    hasDiscount ? ((short)order.Discount.DiscountType).ToString() : "0",
                    hasDiscount ? Math.Abs(order.Discount.DiscountValue).ToText(2) : 0m.ToText(2),
                    order.Department.ToString("n0"),
                    Tools.TextLeft(order.UnitMeasure ?? "N/A", 6));
            }, true, null);
        }

        /// <summary>
        /// Sells a programmed PLU with command 58. The sign of a negative sale goes in front of the
        /// PLU ID, and quantity and discount are sent as absolute values. The third field is always
        /// empty, and without a valid discount the type field is empty rather than 0.
        /// </summary>
        public override void ReceiptFiscalPLUSale(Order order)
        {
            DatecsCommand("058_receipt_Fiscal_PLUSale", (cmd) =>
            {
                bool isNegative = order.SaleAmount() < 0;
                bool hasDiscount = order.Discount != null && order.Discount.IsValid();
                var result = CommandExec(58,
                    (isNegative ? "-" : "") + order.PLUId.ToString(),
                    Math.Abs(order.Quantity).ToText(3),
                    "",
                    hasDiscount ? ((short)order.Discount.DiscountType).ToString() : "",
                    hasDiscount ? Math.Abs(order.Discount.DiscountValue).ToText(2) : 0m.ToText(2));
                // Writes the number of reply fields to the console; no reply field is read.
                if (result != null)
                {
                    Console.WriteLine(result.Count().ToString());
                }
            }, true, null);
        }

        /// <summary>
        /// Prints the subtotal with command 51 and two fixed 1 fields. A discount is applied only
        /// when the argument is a Discount that passes IsValid; null or an object of any other type
        /// sends empty discount fields.
        /// </summary>
        public override void ReceiptFiscalSubtotal(object argument)
        {
            DatecsCommand("051_receipt_Fiscal_Subtotal", (cmd) =>
            {
                string discountType = "";
                string discountValue = "";
                if (argument != null)
                {
                    var discount = argument as Discount;
                    if (discount != null && discount.IsValid())
                    {
                        discountType = ((short)discount.DiscountType).ToString();
                        discountValue = Math.Abs(discount.DiscountValue).ToText(2);
                    }
                }
                CommandExec(51, "1", "1", discountType, discountValue);
            }, true, null);
        }

        /// <summary>
        /// Fiscal text goes through PrintFreeText with command 54 and is wrapped to the print
        /// width.
        /// </summary>
        public override void ReceiptFiscalText(FreeText text)
        {
            PrintFreeText(text, "054_receipt_Print_Fiscal_Text", true);
        }

        /// <summary>
        /// Sends a payment with command 53 and returns reply fields 0 and 1 through the refs. The
        /// refs are assigned from locals after the wrapper returns, because a lambda cannot capture
        /// ref parameters.
        /// </summary>
        public override void ReceiptFiscalTotal(Payment payment, ref string status, ref decimal amount)
        {
            decimal crAmount = 0;
            string crStatus = "";
            DatecsCommand("053_receipt_Fiscal_Total", (cmd) =>
            {
                List<string> result;
                // An amount of exactly 0 sends empty code and amount fields, so the payment code
                // is left out. Any other amount sends the code and the amount with two decimals.
                if (payment.Amount == 0)
                {
                    result = CommandExec(53, "", "");
                }
                else
                {
                    result = CommandExec(53, payment.Code, payment.Amount.ToText(2));
                }
                crStatus = result[0];
                crAmount = Helper.CRDecimalToSYSDecimal(result[1]);
            }, true, null);
            status = crStatus;
            amount = crAmount;
        }

        /// <summary>
        /// Returns the print column count. PrintColumns is queried at index 0 only while the
        /// inherited _receiptGetPrintColumns field has no value, and later calls reuse the stored
        /// count without a device call.
        /// </summary>
        public override ushort ReceiptGetPrintColumns()
        {
            if (_receiptGetPrintColumns.HasValue)
            {
                return _receiptGetPrintColumns.Value;
            }
            _receiptGetPrintColumns = DatecsCommand<OneValue<ushort?>>("255_receipt_Get_PrintColumns", (res, cmd) =>
            {
                var result = CommandExec(255, "PrintColumns", "0", "");
                res.Value = Tools.Convert<ushort?>(result.First());
            }, false, null, 0).Value;
            // If the conversion produced no value, .Value throws InvalidOperationException and the
            // field stays empty, so the next call queries the device again.
            return _receiptGetPrintColumns.Value;
        }

        /// <summary>
        /// Closes the non-fiscal receipt with command 39 and returns reply field 0 converted to
        /// int.
        /// </summary>
        public override OneValue<int> ReceiptNonFiscalClose()
        {
            return DatecsCommand<OneValue<int>>("039_receipt_NonFiscal_Close", (res, cmd) =>
            {
                var result = CommandExec(39);
                res.Value = Tools.Convert<int>(result[0]);
            }, true, null, 0);
        }

        /// <summary>
        /// Opens a non-fiscal receipt with command 38 and returns field 0 as an int.
        /// </summary>
        public override OneValue<int> ReceiptNonFiscalOpen()
        {
            return DatecsCommand<OneValue<int>>("038_receipt_NonFiscal_Open", (res, cmd) =>
            {
                var result = CommandExec(38);
                res.Value = Tools.Convert<int>(result[0]);
            }, true, null, 0);
        }

        /// <summary>
        /// Non-fiscal text goes through PrintFreeText with command 42.
        /// </summary>
        public override void ReceiptNonFiscalText(FreeText text)
        {
            PrintFreeText(text, "042_receipt_Print_NonFiscal_Text", false);
        }

        /// <summary>
        /// Feeds the given number of lines with command 44.
        /// </summary>
        public override void ReceiptPaperFeed(int lines)
        {
            DatecsCommand("044_receipt_Paper_Feed", (cmd) =>
            {
                CommandExec(44, lines.ToString());
            }, true, null);
        }

        /// <summary>
        /// Uses the same feed command, taking the count from the delimiter's Lines.
        /// </summary>
        public override void ReceiptPaperFeed(Delimitator delimitator)
        {
            DatecsCommand("044_receipt_Paper_Feed", (cmd) =>
            {
                CommandExec(44, delimitator.Lines.ToString());
            }, true, null);
        }

        /// <summary>
        /// Prints a barcode with command 84, sending the numeric value of the barcode type and the
        /// data.
        /// </summary>
        public override void ReceiptPrintBarCode(BarCode barCode)
        {
            DatecsCommand("084_receipt_Print_Barcode", (cmd) =>
            {
                CommandExec(84, ((short)barCode.BarCodeType).ToString(), barCode.Data);
            }, true, null);
        }

        /// <summary>
        /// QR codes use the same command 84 with a third field for QRSize.
        /// </summary>
        public override void ReceiptPrintQRBarCode(BarCode barCode)
        {
            DatecsCommand("084_receipt_Print_QRBarcode", (cmd) =>
            {
                CommandExec(84, ((short)barCode.BarCodeType).ToString(), barCode.Data, barCode.QRSize.ToString());
            }, true, null);
        }

        /// <summary>
        /// Prints Lines separator lines, one command 92 per line, each carrying the integer value
        /// of the delimiter type. Lines of 0 or less prints nothing.
        /// </summary>
        public override void ReceiptPrintSeparatingLine(Delimitator delimitator)
        {
            DatecsCommand("092_receipt_Print_SeparatingLine", (cmd) =>
            {
                for (int i = 0; i < delimitator.Lines; i++)
                {
                    CommandExec(92, ((int)delimitator.DelimitatorType).ToString());
                }
            }, true, null);
        }

        /// <summary>
        /// Programs the serial number with command 91 and returns reply field 0.
        /// </summary>
        public override string ServiceSetSerialNumber(string serialNumber)
        {
            return DatecsCommand<OneValue<string>>("091_service_Set_SerialNumber", (res, cmd) =>
            {
                var result = CommandExec(91, serialNumber);
                res.Value = result[0];
            }, true, null, 0).Value;
        }

        /// <summary>
        /// Fiscalizes the device with command 72, sending fmNumber, the tax number, and 1 or 0 for
        /// VAT registration.
        /// </summary>
        public override void ServiceFiscalization(string fmNumber, string taxNumber, bool vatRegistered)
        {
            DatecsCommand("072_service_Fiscalization", (cmd) =>
            {
                CommandExec(72, fmNumber, taxNumber, vatRegistered ? "1" : "0");
            }, true, null);
        }

        /// <summary>
        /// Writes all VAT rates in one command 83, one field per rate. A Z-report-required status
        /// becomes a CRErrorException with CRZReportRequired, other nonzero codes throw the usual
        /// exception, and on success reply field 0 is returned as an int.
        /// </summary>
        public override int ServiceSetVATValues(VATCategory[] vatCategories)
        {
            return DatecsCommand<OneValue<int>>("083_service_Set_VATRates", (res, cmd) =>
            {
                // Rates are sorted by category Index before sending. Example: categories with
                // Index 2, 0 and 1 send their rates in the order 0, 1, 2, each formatted with two
                // decimals.
                string[] rates = InfoGetVatValuesToBeWrite(vatCategories).Value
                    .OrderBy(p => p.Index)
                    .Select(p => p.Rate.ToText(2))
                    .ToArray();
                var result = CommandExec(83, rates, true, false);
                if (LastErrorCode == FiscalDeviceZReportRequiredForThisOperation)
                {
                    throw new CRErrorException(ResponseCodeType.CRZReportRequired, LastErrorCode, ErrorMessage(LastErrorCode));
                }
                if (LastErrorCode != 0)
                {
                    ThrowNewDatecsExecutionException(LastErrorCode);
                }
                res.Value = Tools.Convert<int>(result[0]);
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Runs up to three service steps in a fixed order: activate the service password, close
        /// the current journal, then factory reset. Each step runs only when its flag is true.
        /// Activation stores the password before the later steps run, so a request with all three
        /// flags set uses the new password for all of them.
        /// </summary>
        public override void ServiceActivatePassword(Service service)
        {
            DatecsCommand("253_service_ActivatePassword", (cmd) =>
            {
                if (service.ActivateServicePassword.GetValueOrDefault())
                {
                    _servicePassword = service.ServicePassword;
                    CommandExec(253, "0", service.ServicePassword);
                }
                // Sends the stored static password, not service.ServicePassword. Without
                // activation in this call, the value from an earlier activation is used, possibly
                // one made by another instance.
                if (service.CloseCurrentEJ.GetValueOrDefault())
                {
                    CommandExec(253, "2", _servicePassword);
                }
                if (service.FactoryReset.GetValueOrDefault())
                {
                    CommandExec(253, "3", _servicePassword);
                }
            }, true, null);
        }

        /// <summary>
        /// Changes the service password with subcommand 1, sending the old and new passwords. The
        /// stored _servicePassword is not updated here.
        /// </summary>
        public override void ServiceChangePassword(Service service)
        {
            DatecsCommand("253_service_ChangePassword", (cmd) =>
            {
                CommandExec(253, "1", service.OldServicePassword, service.NewServicePassword);
            }, true, null);
        }

        /// <summary>
        /// Reads the service date and ten service message lines at indexes 0 to 9. An empty or
        /// unparseable date leaves ServiceDate unset.
        /// </summary>
        public override Service ServiceGetServiceDate()
        {
            return DatecsCommand<OneValue<Service>>("255_service_Get_ServiceDate", (res, cmd) =>
            {
                res.Value = new Service();
                DateTime? serviceDate;
                var result = CommandExec(255, "ServiceDate", "", "");
                if (result[0].Length > 0 && Helper.TryCRDateToSYSDate(result[0], out serviceDate))
                {
                    res.Value.ServiceDate = serviceDate;
                }
                var message = new StringBuilder();
                // Each line is trimmed and ended with Environment.NewLine, so the message always
                // has ten lines, even when some are empty.
                for (int i = 0; i <= 9; i++)
                {
                    string line = CommandExec(255, "ServMessage", i.ToString(), "")[0];
                    message.AppendLine(line.Trim());
                }
                res.Value.ServiceMessage = message.ToString();
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Writes the service date and exactly ten message lines. ServiceDate must have a value and
        /// ServiceMessage must not be null.
        /// </summary>
        public override void ServiceSetServiceDate(Service service)
        {
            DatecsCommand("255_service_Set_ServiceDate", (cmd) =>
            {
                CommandExec(255, "ServiceDate", "", Helper.SYSDateToCRDate(service.ServiceDate.Value, true));
                // Lines are split on CR LF only, so text with bare LF stays one line and is then
                // cut to 51 characters. Lines after the tenth are dropped.
                string[] lines = service.ServiceMessage.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                for (int i = 0; i <= 9; i++)
                {
                    string line;
                    if (lines.Count() > i)
                    {
                        line = lines[i].TextLeft(51);
                    }
                    else
                    {
                        line = "";
                    }
                    // Every line is padded with spaces and cut to exactly 51 characters. Example:
                    // Hi becomes Hi followed by 49 spaces, and a missing line becomes 51 spaces.
                    line = (line + new string(' ', 51)).TextLeft(51);
                    CommandExec(255, "ServMessage", i.ToString(), line);
                }
            }, false, null);
        }

        public override SystemConfigResponse ConfigGetHeaderInfo()
        {
            return DatecsCommand<OneValue<SystemConfigResponse>>("43_config_Get_HeaderTextInfo", (res, cmd) =>
            {
                var result = CommandExec(43, "I");
                res.Value = new SystemConfigResponse()
                {
                    HeaderChangesCount = Tools.Convert<uint>(result[0]),
                    HeaderMaxChangesCount = Tools.Convert<uint>(result[1]),
                    MaxHeaderLines = Tools.Convert<uint>(result[2])
                };
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Reads header text at the device index as given, with no one-based adjustment.
        /// </summary>
        public override string ConfigGetHeaderText(uint index)
        {
            return DatecsCommand<OneValue<string>>("255_config_Get_HeaderText", (res, cmd) =>
            {
                var result = CommandExec(255, "Header", index.ToString(), "");
                res.Value = result[0];
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Reads footer text at the device index as given.
        /// </summary>
        public override string ConfigGetFooterText(uint index)
        {
            return DatecsCommand<OneValue<string>>("255_config_Get_FooterText", (res, cmd) =>
            {
                var result = CommandExec(255, "Footer", index.ToString(), "");
                res.Value = result[0];
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Writes footer text at an index. The text is sent without truncation.
        /// </summary>
        public override void ConfigSetFooterText(uint index, string text)
        {
            DatecsCommand("255_config_Set_FooterText", (cmd) =>
            {
                CommandExec(255, "Footer", index.ToString(), text);
            }, false, null);
        }

        /// <summary>
        /// Writes 0 to MainInterfaceType. OnLoad calls this method and ignores its failures.
        /// </summary>
        private void ConfigSetMainInterfaceTypeToAuto()
        {
            DatecsCommand("255_config_Set_MainInterfaceType", (cmd) =>
            {
                CommandExec(255, "MainInterfaceType", "", "0");
            }, false, null);
        }

        /// <summary>
        /// Reads the profile type, then the start and end dates. Each date is set only when the
        /// device returns non-empty text that parses.
        /// </summary>
        public override ProfileInfo ConfigGetProfileInfo()
        {
            return DatecsCommand<OneValue<ProfileInfo>>("255_config_Get_ProfileInfo", (res, cmd) =>
            {
                res.Value = new ProfileInfo();
                var result = CommandExec(255, "ProfileType", "", "");
                res.Value.ProfileType = Tools.Convert<int>(result[0]);
                result = CommandExec(255, "Profile_startDate", "", "");
                DateTime? date;
                if (result[0].Length > 0 && Helper.TryCRDateToSYSDate(result[0], out date))
                {
                    res.Value.StartDate = date;
                }
                result = CommandExec(255, "Profile_endDate", "", "");
                if (result[0].Length > 0 && Helper.TryCRDateToSYSDate(result[0], out date))
                {
                    res.Value.EndDate = date;
                }
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Returns the Block24h date, or null when the device returns empty or unparseable text.
        /// </summary>
        public override DateTime? ConfigGetBusinessDayBlockOn()
        {
            return DatecsCommand<OneValue<DateTime?>>("255_config_Get_Block24h", (res, cmd) =>
            {
                DateTime? blockDate;
                var result = CommandExec(255, "Block24h", "", "");
                if (result[0].Length > 0 && Helper.TryCRDateToSYSDate(result[0], out blockDate))
                {
                    res.Value = blockDate.Value;
                }
            }, false, null, 0).Value;
        }

        /// <summary>
        /// Reads NetInterfaceToUse and converts it to uint.
        /// </summary>
        public override OneValue<uint> ConfigGetNetInterfaceToUse()
        {
            return DatecsCommand<OneValue<uint>>("255_info_Get_NetInterfaceToUse", (res, cmd) =>
            {
                var result = CommandExec(255, "NetInterfaceToUse", "", "");
                res.Value = Tools.Convert<uint>(result[0]);
            }, false, null, 0);
        }

        /// <summary>
        /// Writes NetInterfaceToUse as decimal text.
        /// </summary>
        public override void ConfigSetNetInterfaceToUse(uint value)
        {
            DatecsCommand("255_config_Set_NetInterfaceToUse", (cmd) =>
            {
                CommandExec(255, "NetInterfaceToUse", "", value.ToString());
            }, false, null);
        }

        /// <summary>
        /// Reads AlteTaxePlus through Tools.Convert&lt;bool&gt;, whereas ConfigGetOptions reads the
        /// same parameter by comparing its text with 1.
        /// </summary>
        public override OneValue<bool> ConfigGetAlteTaxePlus()
        {
            return DatecsCommand<OneValue<bool>>("255_info_Get_AlteTaxePlus", (res, cmd) =>
            {
                var result = CommandExec(255, "AlteTaxePlus", "", "");
                res.Value = Tools.Convert<bool>(result[0]);
            }, false, null, 0);
        }

        /// <summary>
        /// Writes AlteTaxePlus as 1 or 0, the same encoding ConfigSetOptions uses.
        /// </summary>
        public override void ConfigSetAlteTaxePlus(bool value)
        {
            DatecsCommand("255_config_Set_AlteTaxePlus", (cmd) =>
            {
                CommandExec(255, "AlteTaxePlus", "", value ? "1" : "0");
            }, false, null);
        }
    }
}
