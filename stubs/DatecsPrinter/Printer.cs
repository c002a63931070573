// Stand-in for the Datecs fiscal printer that 001's Datecs driver (CR/Datecs/Drivers/LowLevel) drives over
// TCP (RJ45). It listens on 127.0.0.1:PORT, reads the frames the driver writes (01 LEN SEQ CMD DATA 05 BCC 03)
// and answers each command from the state it keeps (clock, VAT rates, parameters, PLUs, receipts, day totals,
// Z reports and the documents it printed). A repeated frame is answered from the last reply without running
// again. Start: mono DatecsPrinter.exe PORT; in-process: new Printer().Start(port) (0 = a free port).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace DatecsPrinter
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var printer = new Printer();
            printer.Start(args.Length > 0 ? int.Parse(args[0]) : 4999);
            Console.WriteLine("Datecs printer stand-in listening on 127.0.0.1:{0}", printer.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>One printed document: a receipt, a report or a cash movement, as the journal keeps it.</summary>
    public class Doc
    {
        public int Slip, Type, Z, NumInZ, Items;
        public DateTime Date;
        public decimal Sale, Paid;
        public decimal[] Vat = new decimal[7];
        public List<string> Lines = new List<string>();
    }

    public class Plu
    {
        public string Vat, Dept, Group, PriceType, Name, Unit;
        public decimal Price, Turnover, Sold, Stock;
        public string[] BarCodes = new string[4];
    }

    public class Printer
    {
        const int EndOfData = -100003, NoData = -105000, ZRequired = -104000, PluNotFound = -111004, ReceiptOpen = -111015,
            ReceiptClosed = -111016, NoCash = -111017, PaymentStarted = -111018, NotPaid = -111050, Forbidden = -111061,
            WrongPassword = -102002, ServicePassword = -104002, Fiscalized_ = -110105, NotPermitted = -112002,
            Syntax = -112001, UnknownCommand = -112000, NotFound = -100004, WrongRange = -100109;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        TcpListener _listener;
        readonly List<TcpClient> _clients = new List<TcpClient>();
        public int Port { get; private set; }

        // State: the device's clock is this machine's plus ClockOffset; VatRates are slots A..G (100 = by norm,
        // 100.01 = exempt, 100.02 = not stored), the first five as the service's shipped config has them.
        public TimeSpan ClockOffset;
        public decimal[] VatRates = { 19m, 9m, 5m, 0m, 0m, 0m, 100.01m };
        public int VatChangesLeft = 30, HeaderChanges;
        public bool Fiscalized = true;
        public string SerialNumber = "DT700001", FiscalNumber = "4400000001", TaxNumber = "RO1234567";
        public readonly Dictionary<string, string> Params = new Dictionary<string, string>();
        public readonly SortedDictionary<int, Plu> Plus = new SortedDictionary<int, Plu>();
        public readonly List<Doc> Docs = new List<Doc>();
        public readonly List<string> Paper = new List<string>();
        public readonly string[] Display = { "", "" };
        public int Slip, ZNumber, ZReceipts;
        public decimal[] DayVat = new decimal[7];
        public decimal Cash, CashIn, CashOut;
        public Doc Receipt, NonFiscal, LastReceipt;
        public string ServicePasswordValue = "", Upload = "";
        public readonly Dictionary<int, byte[]> Uploaded = new Dictionary<int, byte[]>();
        /// <summary>For tests: the next N replies are computed but not sent, as when a reply is lost.</summary>
        public int DropReplies;
        readonly Queue<string[]> _reading = new Queue<string[]>();
        string[] _headerBuffer = new string[10];

        public Printer()
        {
            SeedParams();
        }

        void SeedParams()
        {
            Action<string, int, Func<int, string>> set = (name, count, value) => { for (int i = 0; i < count; i++) Params[name + "|" + i] = value(i); };
            foreach (var name in new[] { "MainInterfaceType", "DblHeigh_totalinreg", "Bold_payments", "EcrPluDailyClearing", "BarcodePrint", "LogoPrint", "ItemsCount",
                "EmptyLineAfterTotal", "ForeignPrint", "EcrSafeOpening", "EcrConnectedCashReport", "EcrConnectedOperReport", "EcrConnectedPluSalesReport",
                "EcrConnectedDeptReport", "EcrConnectedGroupsReport", "EcrLogReport", "AlteTaxePlus", "EcrMode", "ProfileType", "NetInterfaceToUse", "DHCPenable" })
                set(name, 1, i => "0");
            set("PrintColumns", 1, i => "48");
            set("UserIsVatRegistered", 1, i => "1");
            set("nIDnumberChanges", 1, i => "1");
            set("Header", 10, i => i == 0 ? "SC DEMO SRL" : i == 1 ? "STR. EXEMPLU NR. 1" : i == 2 ? "BUCURESTI" : "");
            set("Footer", 10, i => "");
            set("Dept_name", 99, i => "Departament " + (i + 1));
            set("Unit_name", 20, i => i == 0 ? "buc" : i == 1 ? "kg" : i == 2 ? "l" : "");
            set("ItemGroups_name", 99, i => "Grupa " + (i + 1));
            set("OperName", 30, i => "Operator " + (i + 1));
            set("OperPasw", 30, i => "0000");
            set("Payment_forbidden", 9, i => "0");
            set("PayNamePgmbl", 1, i => "");
            set("CurrNameLocal", 1, i => "RON");
            set("CurrNameForeign", 1, i => "EUR");
            set("ExchangeRate", 1, i => "497310");
            set("LAN_PriDNS", 1, i => "192.168.0.1");
            set("LAN_SecDNS", 1, i => "");
            set("LAN_Gateway", 1, i => "192.168.0.1");
            set("LAN_IP", 1, i => "192.168.0.100");
            set("LANMAC", 1, i => "00:16:3E:00:00:01");
            set("LAN_NetMask", 1, i => "255.255.255.0");
            set("LANport_fpCommands", 1, i => "4999");
            set("APN", 2, i => "");
            set("APN_Pass", 2, i => "");
            set("APN_User", 2, i => "");
            set("ServiceDate", 1, i => "");
            set("ServMessage", 10, i => "");
            set("Profile_startDate", 1, i => "");
            set("Profile_endDate", 1, i => "");
            set("Block24h", 1, i => "");
        }

        public void Start(int port)
        {
            // Listens only on the loopback address, so only this machine can connect, whatever
            // LAN_IP holds; a real printer is reached at its own network address.
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
            lock (_clients)
            {
                _clients.ForEach(c => c.Close());
                _clients.Clear();
            }
        }

        void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var client = _listener.AcceptTcpClient();
                    lock (_clients) _clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        /// <summary>Reads frames from one connection and answers each; the connection stays open.</summary>
        void Serve(TcpClient client)
        {
            var buffer = new List<byte>();
            byte[] lastFrame = null, lastReply = null, chunk = new byte[4096];
            try
            {
                var stream = client.GetStream();
                int read;
                while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    buffer.AddRange(chunk.Take(read));
                    while (true)
                    {
                        int start = buffer.IndexOf(0x01);
                        if (start < 0) { buffer.Clear(); break; }
                        buffer.RemoveRange(0, start);
                        if (buffer.Count < 5) break;
                        int total = Nibbles(buffer, 1) - 0x20 + 6;
                        if (buffer.Count < total) break;
                        var frame = buffer.GetRange(0, total).ToArray();
                        buffer.RemoveRange(0, total);
                        byte[] reply;
                        lock (this)
                        {
                            if (lastFrame != null && frame.SequenceEqual(lastFrame))
                            {
                                reply = lastReply;
                            }
                            else
                            {
                                reply = Answer(frame);
                                lastFrame = frame;
                                lastReply = reply;
                            }
                            if (DropReplies > 0)
                            {
                                DropReplies--;
                                continue;
                            }
                        }
                        stream.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (Exception) { }
        }

        static int Nibbles(IList<byte> data, int offset)
        {
            int value = 0;
            for (int i = 0; i < 4; i++) value = value * 16 + (data[offset + i] - 0x30);
            return value;
        }

        static IEnumerable<byte> ToNibbles(int value)
        {
            return value.ToString("X4").Select(c => (byte)(0x30 + Convert.ToInt32(c.ToString(), 16)));
        }

        byte[] Answer(byte[] frame)
        {
            int dataLength = Nibbles(frame, 1) - 0x20 - 10;
            int command = Nibbles(frame, 6);
            var fields = Encoding.Default.GetString(frame, 10, dataLength).Split('\t').ToList();
            if (fields.Count > 0 && fields.Last() == "") fields.RemoveAt(fields.Count - 1);
            string text;
            try
            {
                text = Run(command, fields.ToArray());
            }
            catch (DeviceError e)
            {
                text = e.Code + "\t";
            }
            catch (Exception)
            {
                text = Syntax + "\t";
            }
            var data = Encoding.Default.GetBytes(text);
            var body = new List<byte> { frame[5] };
            body.AddRange(frame.Skip(6).Take(4));
            body.AddRange(data);
            body.Add(0x04);
            body.AddRange(Status());
            body.Add(0x05);
            var packet = new List<byte>(ToNibbles(0x20 + 19 + data.Length));
            packet.AddRange(body);
            int bcc = packet.Sum(b => (int)b);
            var result = new List<byte> { 0x01 };
            result.AddRange(packet);
            result.AddRange(ToNibbles(bcc));
            result.Add(0x03);
            return result.ToArray();
        }

        byte[] Status()
        {
            var status = Enumerable.Repeat((byte)0x80, 8).ToArray();
            if (Receipt != null) status[2] |= 1 << 3;
            if (NonFiscal != null) status[2] |= 1 << 5;
            if (Fiscalized) status[5] |= 1 << 3;
            return status;
        }

        class DeviceError : Exception
        {
            public int Code;
            public DeviceError(int code) { Code = code; }
        }

        static string Ok(params object[] values)
        {
            return "0\t" + string.Concat(values.Select(v => (v is decimal ? ((decimal)v).ToString("0.00", Inv) : Convert.ToString(v, Inv)) + "\t"));
        }

        static decimal Dec(string text)
        {
            return string.IsNullOrEmpty(text) ? 0m : decimal.Parse(text.Replace(',', '.'), Inv);
        }

        static string Arg(string[] f, int i)
        {
            return f.Length > i ? f[i] : "";
        }

        DateTime Now { get { return DateTime.Now + ClockOffset; } }

        static DateTime ParseDate(string text)
        {
            return DateTime.ParseExact(text.Length > 17 ? text.Substring(0, 17) : text, text.Length >= 17 ? "dd-MM-yy HH:mm:ss" : "dd-MM-yy", Inv);
        }

        string Param(string name, int index)
        {
            string value;
            return Params.TryGetValue(name + "|" + index, out value) ? value : "";
        }

        Doc NewDoc(int type)
        {
            var doc = new Doc { Slip = ++Slip, Type = type, Z = ZNumber + 1, Date = Now };
            doc.Lines.AddRange(Enumerable.Range(0, 10).Select(i => Param("Header", i)).Where(l => l != ""));
            doc.Lines.Add("CIF: " + TaxNumber);
            return doc;
        }

        void Finish(Doc doc, string title)
        {
            doc.Lines.Add(doc.Date.ToString("dd-MM-yy HH:mm:ss", Inv));
            doc.Lines.Add(string.Format("{0} {1:0000} Z {2:0000}", title, doc.Slip, doc.Z));
            Docs.Add(doc);
            // Printing here only appends the document's lines to Paper and nothing reaches a
            // printer, unlike a real device, which prints them.
            Paper.AddRange(doc.Lines);
        }

        Doc Current { get { return Receipt ?? NonFiscal; } }

        static decimal VatOf(decimal amount, decimal rate)
        {
            return rate < 100m ? Math.Round(amount * rate / (100m + rate), 2) : 0m;
        }

        string VatLine(int group, decimal amount)
        {
            return string.Format(Inv, "TOTAL {0} {1:0.00}% {2:0.00} TVA {3:0.00}", "ABCDEFG"[group], VatRates[group] < 100m ? VatRates[group] : 0m, amount, VatOf(amount, VatRates[group]));
        }

        void Sell(string name, int group, decimal price, decimal quantity, string discountType, string discountValue, string unit)
        {
            if (Receipt == null) throw new DeviceError(ReceiptClosed);
            if (Receipt.Paid != 0m) throw new DeviceError(PaymentStarted);
            if (group < 0 || group > 6) throw new DeviceError(Syntax);
            decimal amount = Math.Round(price * quantity, 2, MidpointRounding.AwayFromZero);
            Receipt.Lines.Add(string.Format(Inv, "{0:0.000} {1} x {2:0.00}", quantity, unit, price));
            Receipt.Lines.Add(string.Format(Inv, "{0} {1:0.00} {2}", name, amount, "ABCDEFG"[group]));
            decimal adjustment = Adjustment(discountType, discountValue, amount);
            if (adjustment != 0m) Receipt.Lines.Add(string.Format(Inv, "{0} {1:0.00}", adjustment < 0 ? "DISCOUNT" : "MAJORARE", adjustment));
            Receipt.Vat[group] += amount + adjustment;
            Receipt.Sale += amount + adjustment;
            Receipt.Items++;
        }

        static decimal Adjustment(string type, string value, decimal amount)
        {
            decimal v = Math.Abs(Dec(value));
            switch (type)
            {
                case "1": return Math.Round(amount * v / 100m, 2, MidpointRounding.AwayFromZero);
                case "2": return -Math.Round(amount * v / 100m, 2, MidpointRounding.AwayFromZero);
                case "3": return v;
                case "4": return -v;
                default: return 0m;
            }
        }

        /// <summary>Runs one command; the reply text starts with the error code, except for 90 and 123's raw form.</summary>
        string Run(int command, string[] f)
        {
            switch (command)
            {
                case 33: Display[0] = Display[1] = ""; return Ok();
                case 35: Display[1] = Arg(f, 0); return Ok();
                case 47: Display[0] = Arg(f, 0); return Ok();
                case 38:
                    if (Current != null) throw new DeviceError(ReceiptOpen);
                    NonFiscal = NewDoc(4);
                    return Ok(NonFiscal.Slip);
                case 39:
                    {
                        if (NonFiscal == null) throw new DeviceError(ReceiptClosed);
                        var doc = NonFiscal;
                        NonFiscal = null;
                        Finish(doc, "BON NEFISCAL");
                        return Ok(doc.Slip);
                    }
                case 42:
                case 54:
                    if ((command == 54 ? Receipt : NonFiscal) == null) throw new DeviceError(ReceiptClosed);
                    Current.Lines.Add(Arg(f, 0));
                    return Ok();
                case 44:
                    if (Current != null) Current.Lines.AddRange(Enumerable.Repeat("", int.Parse(Arg(f, 0))));
                    return Ok();
                case 46:
                case 106:
                    return Ok();
                case 84:
                    if (Current != null) Current.Lines.Add(string.Format("[COD {0}] {1}", Arg(f, 0), Arg(f, 1)));
                    return Ok();
                case 92:
                    if (Current != null) Current.Lines.Add(new string(Arg(f, 0) == "0" ? ' ' : Arg(f, 0) == "3" ? '=' : '-', int.Parse(Param("PrintColumns", 0))));
                    return Ok();
                case 48:
                    {
                        if (Current != null) throw new DeviceError(ReceiptOpen);
                        int op = int.Parse(Arg(f, 0));
                        if (op < 1 || op > 30 || Param("OperPasw", op - 1) != Arg(f, 1)) throw new DeviceError(WrongPassword);
                        Receipt = NewDoc(Arg(f, 3) == "I" ? 3 : 1);
                        Receipt.NumInZ = ZReceipts + 1;
                        Receipt.Lines.Add(Param("OperName", op - 1));
                        if (Arg(f, 3) == "I") Receipt.Lines.Add("CIF CLIENT: " + Arg(f, 4));
                        return Ok(Receipt.Slip, Receipt.Z, Receipt.NumInZ);
                    }
                case 49:
                    Sell(Arg(f, 0), int.Parse(Arg(f, 1)) - 1, Dec(Arg(f, 2)), Dec(Arg(f, 3)), Arg(f, 4), Arg(f, 5), Arg(f, 7));
                    return Ok();
                case 58:
                    {
                        int id = int.Parse(Arg(f, 0));
                        Plu plu;
                        if (!Plus.TryGetValue(Math.Abs(id), out plu)) throw new DeviceError(PluNotFound);
                        decimal quantity = Dec(Arg(f, 1));
                        Sell(plu.Name, int.Parse(plu.Vat) - 1, id < 0 ? -plu.Price : plu.Price, quantity, Arg(f, 3), Arg(f, 4), plu.Unit);
                        plu.Turnover += Math.Round((id < 0 ? -plu.Price : plu.Price) * quantity, 2);
                        plu.Sold += quantity;
                        plu.Stock -= quantity;
                        return Ok();
                    }
                case 51:
                    {
                        if (Receipt == null) throw new DeviceError(ReceiptClosed);
                        decimal adjustment = Adjustment(Arg(f, 2), Arg(f, 3), Receipt.Sale);
                        Receipt.Lines.Add(string.Format(Inv, "SUBTOTAL {0:0.00}", Receipt.Sale));
                        if (adjustment != 0m && Receipt.Sale != 0m)
                        {
                            decimal left = adjustment, sale = Receipt.Sale;
                            int last = Array.FindLastIndex(Receipt.Vat, v => v != 0m);
                            for (int g = 0; g < 7; g++)
                            {
                                decimal share = g == last ? left : Math.Round(adjustment * Receipt.Vat[g] / sale, 2);
                                Receipt.Vat[g] += share;
                                left -= share;
                            }
                            Receipt.Sale += adjustment;
                            Receipt.Lines.Add(string.Format(Inv, "{0} {1:0.00}", adjustment < 0 ? "DISCOUNT" : "MAJORARE", adjustment));
                        }
                        return Ok(Receipt.Sale);
                    }
                case 53:
                    {
                        if (Receipt == null) throw new DeviceError(ReceiptClosed);
                        string code = Arg(f, 0) == "" ? "0" : Arg(f, 0);
                        if (Param("Payment_forbidden", int.Parse(code)) == "1") throw new DeviceError(Forbidden);
                        decimal amount = Arg(f, 1) == "" ? Math.Max(Receipt.Sale - Receipt.Paid, 0m) : Dec(Arg(f, 1));
                        if (Receipt.Paid == 0m) Receipt.Lines.Add(string.Format(Inv, "TOTAL {0:0.00}", Receipt.Sale));
                        Receipt.Paid += amount;
                        if (code == "0") Cash += amount;
                        Receipt.Lines.Add(string.Format(Inv, "PLATA {0} {1:0.00}", code, amount));
                        decimal rest = Receipt.Sale - Receipt.Paid;
                        if (rest > 0m) return Ok("D", rest);
                        Cash += rest;
                        return Ok("R", -rest);
                    }
                case 56:
                    {
                        if (Receipt == null) throw new DeviceError(ReceiptClosed);
                        if (Receipt.Paid < Receipt.Sale || Receipt.Paid == 0m && Receipt.Items == 0) throw new DeviceError(NotPaid);
                        var doc = Receipt;
                        Receipt = null;
                        for (int g = 0; g < 7; g++)
                        {
                            if (doc.Vat[g] != 0m) doc.Lines.Add(VatLine(g, doc.Vat[g]));
                            DayVat[g] += doc.Vat[g];
                        }
                        ZReceipts = doc.NumInZ;
                        doc.Lines.Add("FM " + FiscalNumber);
                        Finish(doc, "BON FISCAL");
                        LastReceipt = doc;
                        return Ok(doc.Slip, doc.Z, doc.NumInZ);
                    }
                case 60:
                    if (Receipt == null) throw new DeviceError(ReceiptClosed);
                    Cash -= Receipt.Paid;
                    Receipt = null;
                    return Ok();
                case 61:
                    ClockOffset = ParseDate(Arg(f, 0)) - DateTime.Now;
                    return Ok();
                case 62:
                    return Ok(Now.ToString("dd-MM-yy HH:mm:ss", Inv));
                case 69:
                    {
                        if (Current != null) throw new DeviceError(ReceiptOpen);
                        string type = Arg(f, 0);
                        var doc = NewDoc(type == "Z" ? 2 : 4);
                        doc.Lines.Add(type == "Z" ? "RAPORT Z" : "RAPORT " + type);
                        Array.Copy(DayVat, doc.Vat, 7);
                        for (int g = 0; g < 7; g++) doc.Lines.Add(VatLine(g, DayVat[g]));
                        decimal total = DayVat.Sum(), vat = Enumerable.Range(0, 7).Sum(g => VatOf(DayVat[g], VatRates[g]));
                        doc.Sale = total;
                        doc.Lines.Add(string.Format(Inv, "TOTAL {0:0.00} TVA {1:0.00} BONURI {2}", total, vat, ZReceipts));
                        if (type == "Z")
                        {
                            doc.Z = ++ZNumber;
                            doc.NumInZ = ZReceipts;
                            DayVat = new decimal[7];
                            ZReceipts = 0;
                            if (Param("EcrPluDailyClearing", 0) == "1") foreach (var plu in Plus.Values) plu.Turnover = plu.Sold = 0m;
                        }
                        Finish(doc, type == "Z" ? "RAPORT Z" : "RAPORT");
                        var values = new List<object> { doc.Z };
                        values.AddRange(doc.Vat.Select(v => (object)v));
                        values.Add(total);
                        values.Add(vat);
                        return Ok(values.ToArray());
                    }
                case 70:
                    {
                        if (Current != null) throw new DeviceError(ReceiptOpen);
                        decimal amount = Dec(Arg(f, 1));
                        bool cashOut = Arg(f, 0) == "1";
                        if (cashOut && amount > Cash) throw new DeviceError(NoCash);
                        if (amount != 0m)
                        {
                            var doc = NewDoc(5);
                            doc.Lines.Add(string.Format(Inv, "{0} {1:0.00}", cashOut ? "SCOS NUMERAR" : "INTRODUS NUMERAR", amount));
                            Cash += cashOut ? -amount : amount;
                            if (cashOut) CashOut += amount; else CashIn += amount;
                            Finish(doc, "BON NEFISCAL");
                        }
                        return Ok(Cash, CashIn, CashOut);
                    }
                case 71:
                    {
                        var doc = NewDoc(4);
                        doc.Lines.Add("DIAGNOSTIC " + Diagnostic());
                        Finish(doc, "BON NEFISCAL");
                        return Ok();
                    }
                case 72:
                    if (Fiscalized) throw new DeviceError(Fiscalized_);
                    if (DayVat.Any(v => v != 0m)) throw new DeviceError(ZRequired);
                    FiscalNumber = Arg(f, 0);
                    TaxNumber = Arg(f, 1);
                    Params["UserIsVatRegistered|0"] = Arg(f, 2);
                    Fiscalized = true;
                    return Ok();
                case 76:
                    {
                        var doc = Receipt ?? LastReceipt ?? new Doc { Z = ZNumber + 1 };
                        return Ok(Receipt != null ? "1" : "0", doc.NumInZ, doc.Z, doc.Slip, doc.Items, doc.Sale, doc.Paid);
                    }
                case 83:
                    {
                        if (DayVat.Any(v => v != 0m) || ZReceipts > 0) throw new DeviceError(ZRequired);
                        if (VatChangesLeft == 0) throw new DeviceError(NotPermitted);
                        for (int g = 0; g < 5 && g < f.Length; g++) VatRates[g] = Dec(f[g]);
                        return Ok(--VatChangesLeft);
                    }
                case 90:
                    return Diagnostic();
                case 91:
                    if (Param("nIDnumberChanges", 0) == "1" && Fiscalized) throw new DeviceError(NotPermitted);
                    SerialNumber = Arg(f, 0);
                    Params["nIDnumberChanges|0"] = "1";
                    return Ok(SerialNumber);
                case 94:
                case 95:
                    {
                        if (Arg(f, 0) == "3") return Next();
                        if (command == 95 ? int.Parse(Arg(f, 1)) > int.Parse(Arg(f, 2)) : ParseDate(Arg(f, 1)) > ParseDate(Arg(f, 2))) throw new DeviceError(WrongRange);
                        var zs = Docs.Where(d => d.Type == 2 && (command == 95
                            ? d.Z >= int.Parse(Arg(f, 1)) && d.Z <= int.Parse(Arg(f, 2))
                            : d.Date.Date >= ParseDate(Arg(f, 1)) && d.Date.Date <= ParseDate(Arg(f, 2)))).ToList();
                        if (zs.Count == 0) throw new DeviceError(NoData);
                        var lines = new List<string> { "RAPORT MEMORIE FISCALA", "FM " + FiscalNumber };
                        foreach (var z in zs)
                        {
                            lines.Add(string.Format(Inv, "Z {0:0000} {1:dd-MM-yy} TOTAL {2:0.00}", z.Z, z.Date, z.Sale));
                            if (Arg(f, 0).EndsWith("1")) for (int g = 0; g < 7; g++) lines.Add(VatLine(g, z.Vat[g]));
                        }
                        if (Arg(f, 0).Length == 1) Paper.AddRange(lines); else Read(lines);
                        return Ok();
                    }
                case 101:
                    {
                        int op = int.Parse(Arg(f, 0));
                        if (Param("OperPasw", op - 1) != Arg(f, 1)) throw new DeviceError(WrongPassword);
                        Params["OperPasw|" + (op - 1)] = Arg(f, 2);
                        return Ok();
                    }
                case 105:
                case 111:
                    {
                        var doc = NewDoc(4);
                        if (command == 105)
                            for (int op = int.Parse(Arg(f, 0)); op <= int.Parse(Arg(f, 1)); op++) doc.Lines.Add(string.Format("OPERATOR {0} {1}", op, Param("OperName", op - 1)));
                        else
                            foreach (var p in Plus.Where(p => p.Key >= int.Parse(Arg(f, 1)) && p.Key <= int.Parse(Arg(f, 2))))
                                doc.Lines.Add(string.Format(Inv, "PLU {0} {1} {2:0.000} {3:0.00}", p.Key, p.Value.Name, p.Value.Sold, p.Value.Turnover));
                        Finish(doc, command == 105 ? "RAPORT OPERATORI" : "RAPORT PLU");
                        return Ok();
                    }
                case 107:
                    return PluCommand(f);
                case 123:
                    return string.Join("\t", "0", SerialNumber, FiscalNumber, Param("Header", 0), Param("Header", 1), TaxNumber, "");
                case 124:
                    {
                        string type = Arg(f, 2);
                        DateTime from = ParseDate(Arg(f, 0)), to = ParseDate(Arg(f, 1));
                        var docs = Docs.Where(d => d.Date >= from && d.Date <= to && OfType(d, type)).ToList();
                        if (docs.Count == 0) throw new DeviceError(NoData);
                        Doc first = docs.First(), last = docs.Last();
                        return Ok(first.Date.ToString("dd-MM-yy HH:mm:ss", Inv), last.Date.ToString("dd-MM-yy HH:mm:ss", Inv), first.Z, Number(first, type), last.Z, Number(last, type));
                    }
                case 125:
                    return JournalCommand(f);
                case 128:
                    return AnafCommand(f);
                case 149:
                    if (Current != null) throw new DeviceError(ReceiptOpen);
                    Params["EcrMode|0"] = int.Parse(Arg(f, 0)).ToString();
                    return Ok(Params["EcrMode|0"]);
                case 202:
                case 204:
                case 205:
                    switch (Arg(f, 0))
                    {
                        case "START": Upload = ""; break;
                        case "STOPP": Uploaded[command] = Convert.FromBase64String(Upload); break;
                        case "UPDATE": break;
                        case "RESTART": Receipt = NonFiscal = null; break;
                        default: Upload += Arg(f, 0); break;
                    }
                    return Ok();
                case 253:
                    switch (Arg(f, 0))
                    {
                        case "0": ServicePasswordValue = Arg(f, 1); break;
                        case "1":
                            if (ServicePasswordValue != Arg(f, 1)) throw new DeviceError(ServicePassword);
                            ServicePasswordValue = Arg(f, 2);
                            break;
                        default:
                            if (ServicePasswordValue != Arg(f, 1)) throw new DeviceError(ServicePassword);
                            if (Arg(f, 0) == "3") SeedParams();
                            break;
                    }
                    return Ok();
                case 255:
                    {
                        string name = Arg(f, 0), index = Arg(f, 1) == "" ? "0" : Arg(f, 1), value = Arg(f, 2);
                        if (name == "valVat") return Ok(((int)(VatRates[int.Parse(index)] * 100m)).ToString());
                        if (name == "nZreport") return Ok(ZNumber);
                        if (!Params.ContainsKey(name + "|" + index)) throw new DeviceError(NotFound);
                        if (value == "") return Ok(Params[name + "|" + index]);
                        Params[name + "|" + index] = value;
                        return Ok();
                    }
                case 43:
                    switch (Arg(f, 0))
                    {
                        case "I": return Ok(HeaderChanges, 200, 10);
                        case "W":
                            if (f.Length > 1)
                            {
                                _headerBuffer[int.Parse(f[1]) - 1] = Arg(f, 2);
                                return Ok();
                            }
                            for (int i = 0; i < 10; i++) if (_headerBuffer[i] != null) Params["Header|" + i] = _headerBuffer[i].Trim();
                            _headerBuffer = new string[10];
                            HeaderChanges++;
                            return Ok();
                    }
                    throw new DeviceError(Syntax);
                default:
                    throw new DeviceError(UnknownCommand);
            }
        }

        string Diagnostic()
        {
            // The model and firmware text is fixed here, unlike a real printer, which reports its
            // own; only the serial and fiscal numbers come from the current state.
            return string.Format("FP-700MX,1.00RO 05Jan24 1030,{0},{1}", SerialNumber, FiscalNumber);
        }

        /// <summary>Queues lines for the "next line" reads (125 1/11/21, 94/95 3, 128 1).</summary>
        void Read(IEnumerable<string> lines)
        {
            Queue(lines.Select(line => new[] { line }));
        }

        void Queue(IEnumerable<string[]> replies)
        {
            _reading.Clear();
            foreach (var reply in replies) _reading.Enqueue(reply);
        }

        string Next()
        {
            if (_reading.Count == 0) throw new DeviceError(EndOfData);
            return Ok(_reading.Dequeue());
        }

        static bool OfType(Doc doc, string type)
        {
            switch (type)
            {
                case "0": return true;
                case "1": return doc.Type == 1 || doc.Type == 3;
                default: return doc.Type.ToString() == type;
            }
        }

        static int Number(Doc doc, string type)
        {
            return type == "1" ? doc.NumInZ : type == "2" ? doc.Z : doc.Slip;
        }

        Doc FindDoc(int number, string type)
        {
            if (type == "1") return Docs.FirstOrDefault(d => OfType(d, type) && d.Z == number / 10000 && d.NumInZ == number % 10000);
            return Docs.FirstOrDefault(d => OfType(d, type) && Number(d, type) == number);
        }

        string JournalCommand(string[] f)
        {
            switch (Arg(f, 0))
            {
                case "0":
                case "3":
                    {
                        // Type 20 is the whole journal of Z number N; the other types select one document.
                        int number = int.Parse(Arg(f, 1));
                        var docs = Arg(f, 2) == "20" ? Docs.Where(d => d.Z == number).ToList() : new[] { FindDoc(number, Arg(f, 2)) }.Where(d => d != null).ToList();
                        if (docs.Count == 0) throw new DeviceError(NoData);
                        var lines = docs.SelectMany(d => d.Lines).ToList();
                        if (Arg(f, 0) == "3")
                        {
                            Paper.AddRange(lines);
                            return Ok();
                        }
                        Read(lines);
                        return Ok(Arg(f, 1), lines.Count, docs[0].Date.ToString("dd-MM-yy HH:mm:ss", Inv), docs[0].Z, docs.Count == 1 ? docs[0].Type : 0);
                    }
                case "10":
                    {
                        var doc = FindDoc(int.Parse(Arg(f, 1)), "2");
                        if (doc == null) throw new DeviceError(NoData);
                        var lines = Docs.Where(d => d.Z == doc.Z).SelectMany(d => d.Lines).ToList();
                        string sha = BitConverter.ToString(new SHA256Managed().ComputeHash(Encoding.Default.GetBytes(string.Concat(lines.Select(l => l + "\n"))))).Replace("-", "");
                        lines.Add(sha.Substring(0, 32));
                        lines.Add(sha.Substring(32));
                        Read(lines);
                        return Ok();
                    }
                case "13":
                case "20":
                    {
                        int first = int.Parse(Arg(f, 1)), last = Arg(f, 2) == "" ? int.MaxValue : int.Parse(Arg(f, 2));
                        var lines = Docs.Where(d => d.Slip >= first && d.Slip <= last).SelectMany(d => d.Lines).ToList();
                        if (lines.Count == 0) throw new DeviceError(NoData);
                        if (Arg(f, 0) == "13") Paper.AddRange(lines); else Read(lines);
                        return Ok();
                    }
                case "1":
                case "11":
                case "21":
                    return Next();
            }
            throw new DeviceError(Syntax);
        }

        /// <summary>128 0 selects a period (the file list) or one file by name; 128 1 returns its size, then its base64 chunks.</summary>
        string AnafCommand(string[] f)
        {
            if (Arg(f, 0) == "1") return Next();
            string text;
            if (Arg(f, 2) != "")
            {
                int from, to;
                bool byZ = int.TryParse(Arg(f, 1), out from) & int.TryParse(Arg(f, 2), out to);
                var zs = Docs.Where(d => d.Type == 2 && (byZ ? d.Z >= from && d.Z <= to : d.Date >= ParseDate(Arg(f, 1)) && d.Date <= ParseDate(Arg(f, 2))));
                text = "<anaf><dir>" + string.Concat(zs.Select(z => string.Format("<file name=\"Z{0:0000}\" saveas=\"{1}_Z{0:0000}.xml\"/>", z.Z, FiscalNumber))) + "</dir></anaf>";
            }
            else
            {
                var z = Docs.FirstOrDefault(d => d.Type == 2 && "Z" + d.Z.ToString("0000") == Arg(f, 1));
                if (z == null) throw new DeviceError(NoData);
                text = string.Format(Inv, "<z fm=\"{0}\" nr=\"{1}\" date=\"{2:yyyy-MM-ddTHH:mm:ss}\" total=\"{3:0.00}\">", FiscalNumber, z.Z, z.Date, z.Sale)
                    + string.Concat(Enumerable.Range(0, 7).Select(g => string.Format(Inv, "<vat group=\"{0}\" total=\"{1:0.00}\"/>", "ABCDEFG"[g], z.Vat[g]))) + "</z>";
            }
            string data = Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
            var chunks = Enumerable.Range(0, (data.Length + 63) / 64).Select(i => data.Substring(i * 64, Math.Min(64, data.Length - i * 64))).ToList();
            Queue(new[] { new[] { data.Length.ToString(), chunks.Count.ToString() } }.Concat(chunks.Select(c => new[] { c })));
            return Ok();
        }

        string PluCommand(string[] f)
        {
            Plu plu;
            switch (Arg(f, 0))
            {
                case "I": return Ok(100000, Plus.Count, 72);
                case "F":
                case "L":
                    if (Plus.Count == 0) throw new DeviceError(PluNotFound);
                    return Ok(Arg(f, 0) == "F" ? Plus.Keys.First() : Plus.Keys.Last());
                case "R":
                    if (!Plus.TryGetValue(int.Parse(Arg(f, 1)), out plu)) throw new DeviceError(PluNotFound);
                    return Ok(Arg(f, 1), plu.Vat, plu.Dept, plu.Group, plu.PriceType, plu.Price, plu.Turnover, plu.Sold.ToString("0.000", Inv), plu.Stock,
                        plu.BarCodes[0], plu.BarCodes[1], plu.BarCodes[2], plu.BarCodes[3], plu.Name, plu.Unit);
                case "P":
                    {
                        int id = int.Parse(Arg(f, 1));
                        if (!Plus.TryGetValue(id, out plu)) plu = Plus[id] = new Plu();
                        plu.Vat = Arg(f, 2); plu.Dept = Arg(f, 3); plu.Group = Arg(f, 4); plu.PriceType = Arg(f, 5);
                        plu.Price = Dec(Arg(f, 6)); plu.Stock = Dec(Arg(f, 8));
                        for (int i = 0; i < 4; i++) plu.BarCodes[i] = Arg(f, 9 + i);
                        plu.Name = Arg(f, 13); plu.Unit = Arg(f, 14);
                        return Ok();
                    }
                case "D":
                    if (Arg(f, 1) == "A") Plus.Clear();
                    else foreach (var id in Plus.Keys.Where(k => k >= int.Parse(Arg(f, 1)) && k <= int.Parse(Arg(f, 2))).ToList()) Plus.Remove(id);
                    return Ok();
            }
            throw new DeviceError(Syntax);
        }
    }
}
