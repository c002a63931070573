/*
 * Base class for the cash register transports. It builds a framed command, passes the bytes to the
 * subclass's CommandExec(byte[]) overload, then checks the reply and splits it. Subclasses supply
 * connecting, the raw send and receive, and the CommandExecStatus that the framing method reads
 * after the call. The sequence counter is static, so every instance of either transport shares one
 * series. The port or socket must be connected before the first send, since the transports send
 * through the object that Connect creates.
 */
using brimeLio.Utilities;
using brimelio.FiscalPOS.Driver.Exceptions;
using brimelio.FiscalPOS.Model.Model;
using brimelio.FiscalPOS.Model.Request;
using System;
using System.Collections.Generic;
using System.Linq;

namespace brimelio.FiscalPOS.Driver.CR.Datecs.Drivers.LowLevel
{
    public abstract class Protocol
    {
        public const int NAK = 0x15;
        public const int SYN = 0x16;
        public const int SOH = 0x01;
        public const int ETX = 0x03;
        public const int EOT = 0x04;
        public const int ENQ = 0x05;
        //
        public static int _sequence = 0;
        //
        public Protocol()
        {
            // Default reply budget in milliseconds; each transport copies it into its own
            // countdown at the start of every send.
            TimeOutMilliseconds = 500;
        }
        public abstract bool IsConnected { get; }
        public abstract void Connect(Model.Model.Communication communicationConfig);
        public abstract void Disconnect();
        public abstract byte[] CommandExec(byte[] data, short commandRetry = 3);
        /// <summary>
        /// Set only after a reply passes parsing; it holds the status bytes as 8-character bit
        /// strings.
        /// </summary>
        public string[] LastECRStatus { get; private set; }
        public int TimeOutMilliseconds { get; set; }
        /// <summary>
        /// The transports write this while the reply arrives, and the framing method reads it after
        /// the send to decide whether to parse.
        /// </summary>
        public CommandExecStatusType CommandExecStatus { get; set; }
        //
        public byte[] CommandExec(int commandNumber, string commandText)
        {
            // The static sequence advances before framing. From 0 the first frame carries 1, and
            // after 9 the value 10 is reset to 1, so frames cycle from 1 to 9.
            _sequence++;
            if (_sequence >= 10)
            {
                _sequence = 1;
            }
            var textdata = ConvertEx.ToBytes(commandText);
            var data = new List<byte>();
            data.Add(SOH);
            // Length field: the fixed parts of the frame plus the text length plus the offset from
            // ConvertEx.ToInt("20"), written as four hex digits and converted with
            // ConvertEx.ToBytes(..., 30).
            data.AddRange(ConvertEx.ToBytes((4 + textdata.Count() + 1 + 4 + 1 + ConvertEx.ToInt("20")).ToHex().PadLeft(4, '0'), 30));
            // The sequence byte carries the same offset, and ValidateByte reads it back from the
            // reply with decrement 20.
            data.Add((byte)(_sequence + ConvertEx.ToInt("20")));
            data.AddRange(ConvertEx.ToBytes(commandNumber.ToHex().PadLeft(4, '0'), 30));
            data.AddRange(textdata);
            data.Add(ENQ);
            // The checksum covers everything added so far except the SOH byte, so it must be
            // computed before ETX is appended.
            data.AddRange(Checksum(data));
            data.Add(ETX);
            //
            Core.Instance.ToLogVerbose(() => string.Format(" XFPS -> FP700; CMD {0}{1}{2}", commandNumber.ToString(), Environment.NewLine, BitConverter.ToString(data.ToArray()).Replace("-", " ")));
            //
            var result = CommandExec(data.ToArray());
            //
            if (result != null)
            {
                Core.Instance.ToLogVerbose(() => string.Format(" XFPS <- FP700; CMD {0}{1}{2}", commandNumber.ToString(), Environment.NewLine, BitConverter.ToString(result).Replace("-", " ")));
            }
            //
            if (CommandExecStatus != CommandExecStatusType.Ok)
            {
                // In both transports a null reply comes only with a Nak or TimeOut status, so this
                // throw also keeps the parser below from receiving null.
                throw new CRErrorException(ResponseCodeType.CROffline, 0, CommandExecStatus.ToString());
            }
            //
            var lastSohIndex = 0;
            var SOHFound = false;
            // Finds the last byte of the first run of SOH bytes; lastSohIndex ends up one before
            // the first non-SOH byte, and stays 0 if no such byte follows.
            for (int index = 0; index < result.Length; index++)
            {
                if (result[index] == SOH)
                {
                    SOHFound = true;
                }
                else if (SOHFound)
                {
                    lastSohIndex = index - 1;
                    break;
                }
            }
            // Reads the four length bytes that follow the SOH run, then removes the offset and the
            // fixed byte counts. What remains is the number of answer bytes, taken from position
            // 10.
            var PackageLength = ConvertEx.ToInt(result.Skip(lastSohIndex + 1).Take(4).ToArray(), 30);
            PackageLength -= (ConvertEx.ToInt("20") + 10 + 1 + 8);
            // Fixed offsets are used here and below, so a reply with leading bytes before SOH
            // fails these checks even though lastSohIndex was found.
            ValidateByte(result.Skip(5).Take(1).ToArray(), 20, _sequence, "sequence number");
            ValidateByte(result.Skip(6).Take(4).ToArray(), 30, commandNumber, "command number");
            var Answer = result.Skip(10).Take(PackageLength).ToArray();
            // Skips one byte after the answer, then turns the next eight bytes into bit strings; a
            // status byte of 5 becomes "00000101".
            var ErrorStatus = result.Skip(10 + PackageLength + 1).Take(8).Select(r => Convert.ToString(r, 2).PadLeft(8, '0')).ToArray();
            //
            LastECRStatus = ErrorStatus;
            return Answer;
        }
        //
        private static byte[] Checksum(List<byte> data)
        {
            // Adds every byte whose value is not SOH and writes the sum as at least four hex
            // digits, converted the same way as the length field.
            var result = new List<byte>();
            var sum = 0;
            foreach (var b in data)
            {
                if (b != SOH)
                {
                    sum += b;
                }
            }
            result.AddRange(ConvertEx.ToBytes(sum.ToHex().PadLeft(4, '0'), 30));
            return result.ToArray();
        }
        /// <summary>
        /// Decodes a reply field with the given decrement and throws CRError when it differs from
        /// the value that was sent; the caller ignores the return value.
        /// </summary>
        private static int ValidateByte(byte[] data, int byteDecrement, int inputValue, string variableName)
        {
            var outputValue = ConvertEx.ToInt(data, byteDecrement);
            if (!outputValue.Equals(inputValue))
            {
                throw new CRErrorException(ResponseCodeType.CRError, 0, "ECR: nepotrivire iesire / intrare [{0}]", variableName);
            }
            return outputValue;
        }
    }
}
