/*
 * Encrypts and decrypts strings through the Windows CryptoAPI by deriving an RC2 key from a hash
 * of the password, and converts strings to and from base-32 or hex text. The constructor makes
 * sure the key container holds both user key pairs, using a short-lived context of its own. A
 * second, lasting provider handle in hPH is acquired on the first encrypt or decrypt call and
 * released by the finalizer. Strings map to bytes one character per byte, so cipher text comes
 * back as characters 0–255 and goes back in the same way. The Password setter must run before
 * either crypt method, because both read sPassword's length first.
 */
using System;
using System.Linq;
using System.Text;
using brimeLio.Utilities.CryptoVB;

namespace brimeLio.Utilities.CryptoVB
{
    /// <summary>
    /// Each instance holds one provider handle and one password, while the error source and
    /// description fields are static and so shared by every instance.
    /// </summary>
    public class CCryptoAPI
    {
        /// <summary>
        /// Runs initUserKeys at once, so construction throws when no context for the container can
        /// be acquired or a missing key pair cannot be generated.
        /// </summary>
        public CCryptoAPI()
        {
            initUserKeys();
        }

        /// <summary>
        /// Destroys handles to the signature and exchange keys and releases hPH, doing nothing when
        /// no crypt call ever acquired hPH.
        /// </summary>
        ~CCryptoAPI()
        {
            //Destroy created keys and release handle
            bool Err;
            IntPtr Key;

            // Without a provider handle there is no key to destroy; where advapi32 is missing
            // (Mono on Linux) the calls below would throw from the finalizer and end the process.
            if (hPH == (IntPtr)0)
                return;

            // signature key (AT_SIGNATURE)
            Err = Crypto.CryptGetUserKey(hPH, 2, out Key);
            if (Err)
            {
                Err = Crypto.CryptDestroyKey(Key);
            }

            // key exchange key (AT_KEYEXCHANGE)
            Err = Crypto.CryptGetUserKey(hPH, 1, out Key);
            if (Err)
            {
                Err = Crypto.CryptDestroyKey(Key);
            }

            // Release the default provider handle.
            if (hPH != (IntPtr)0)
            {
                Err = Crypto.CryptReleaseContext(hPH, 0);
                // Zeroing the field keeps any later check on hPH from treating the released handle
                // as live.
                hPH = (IntPtr)0;
            }
        }

        //Try to create default provider context, if OK nothing happens, else create exception
        void initProviderHandle()
        {
            // Opens the existing container into hPH with provider type 1 and no flags; unlike
            // initUserKeys it makes no attempt to create the container.
            bool err = Crypto.CryptAcquireContext(
            out hPH,
            "catch22",
            "Microsoft Base Cryptographic Provider v1.0",
            1,
            0);

            // This failure propagates out of CryptDecryptString too, so decryption can throw here
            // even though its own later failures return an empty string.
            if (err == false)
            {
                sErrSource = "CCryptoAPI";
                sErrDescription = "Cannot get default CSP!";

                throw new System.Exception(string.Format("{0}: {1}", sErrSource, sErrDescription));

            }
        }

        //Password property
        public string Password
        {
            // Write-only; each character becomes one byte of key material, so characters above 255
            // make Convert.ToByte throw OverflowException during encryption or decryption.
            set { sPassword = value; }
        }

        /// <summary>
        /// Gets the user keys (exchange and signature) of the key container, generating them when they are missing.
        /// </summary>
        public void initUserKeys()
        {
            bool err;
            IntPtr ctx;

            // Three attempts run in turn: open the existing container, create it as a new key set,
            // then create it with the machine key set flags named below; only when all three fail
            // is an exception thrown.
            err = Crypto.CryptAcquireContext(
            out ctx,
            "catch22",
            "Microsoft Base Cryptographic Provider v1.0",
            1,
            0);

            if (err == false)
            {
                // try creating a new key set
                err = Crypto.CryptAcquireContext(
                out ctx,
                "catch22",
                "Microsoft Base Cryptographic Provider v1.0",
                1,
                8);

                if (err == false)
                {
                    // try creating a new machine key set
                    err = Crypto.CryptAcquireContext(
                    out ctx,
                    "catch22",
                    "Microsoft Base Cryptographic Provider v1.0",
                    1,
                    40);

                    if (err == false)
                    {
                        sErrSource = "CCryptoAPI";
                        sErrDescription = "Cannot get default CSP!";

                        throw new System.Exception(string.Format("{0}: {1}", sErrSource, sErrDescription));
                    }
                }
            }

            IntPtr key;

            // Key spec 2 is the signature key; when the container has none, one is generated, and
            // a failed generation releases the context before throwing.
            err = Crypto.CryptGetUserKey(ctx, 2, out key);
            if (err == false)
            {
                err = Crypto.CryptGenKey(ctx, 2, 0, out key);

                if (err == false)
                {

                    sErrSource = "CCryptoAPI";
                    sErrDescription = "Cannot generate user keys!";
                    err = Crypto.CryptReleaseContext(ctx, 0);

                    throw new System.Exception(string.Format("{0}: {1}", sErrSource, sErrDescription));
                }
            }
            // Destroying the handle frees only this handle; the key pair stays stored in the
            // container for later CryptGetUserKey calls such as those in the finalizer.
            err = Crypto.CryptDestroyKey(key);

            // The same steps for the exchange key, spec 1.
            err = Crypto.CryptGetUserKey(ctx, 1, out key);
            if (err == false)
            {
                err = Crypto.CryptGenKey(ctx, 1, 0, out key);
                if (err == false)
                {

                    sErrSource = "CCryptoAPI";
                    sErrDescription = "Cannot generate user keys!";
                    err = Crypto.CryptReleaseContext(ctx, 0);

                    throw new System.Exception(string.Format("{0}: {1}", sErrSource, sErrDescription));
                }
            }
            err = Crypto.CryptDestroyKey(key);

            // The local context is released here, so after construction hPH is still zero until a
            // crypt call sets it.
            err = Crypto.CryptReleaseContext(ctx, 0);
        }


        /// <summary>
        /// Derives a key from the password and tip, encrypts s in place and returns the cipher as
        /// one character per byte; errors throw and also leave their text in the static fields.
        /// Decrypt with the same password and tip, since the hash algorithm and the derivation
        /// flags chosen below both feed the key.
        /// </summary>
        public string CryptEncryptString(string s, eTypeOfCrypt tip)
        {
            IntPtr hXHash, hKey;
            bool err;

            int i;
            byte[] A = new byte[sPassword.Length]; //    'password


            //    'buffers
            byte[] buffer;
            UInt32 mLen, mode32;

            UInt32 algid;


            //determine which hash algorithm to use
            algid = 32771; // MD5

            // These defaults serve etcMD5 and any value the switch does not list: MD5 with
            // derivation flags 1. etcMD5_B uses the same algorithm but passes 17, so the two
            // values call CryptDeriveKey differently.
            mode32 = 1;

            switch (tip)
            {

                case eTypeOfCrypt.etcMD2_Z:

                    algid = 32769; // MD2
                    mode32 = 1;

                    break;


                case eTypeOfCrypt.etcMD5_B:

                    algid = 32771; // MD5
                    mode32 = 17;

                    break;


                case eTypeOfCrypt.etcSHA_Y:

                    algid = 32772; // SHA
                    mode32 = 17;

                    break;

            }


            // The lasting provider handle is acquired on first use and kept for later calls until
            // the finalizer releases it.
            if (hPH == (IntPtr)0)
            {
                this.initProviderHandle();
            }

            //' create hash key for encryption key
            err = Crypto.CryptCreateHash(hPH, algid, (IntPtr)0, 0, out hXHash);

            if (err == false)
            {

                sErrSource = "CCryptoAPI";
                sErrDescription = "Cannot create hash key!";

                throw new System.Exception(string.Format("{0}: {1}", sErrSource, sErrDescription));
            }

            //'hash password

            //fill data buffer
            for (i = 0; i <= sPassword.Length - 1; i++)
            {
                // Same one-byte-per-character rule as str2bytearray, so characters above 255 throw
                // OverflowException.
                A[i] = System.Convert.ToByte(sPassword[i]);
            }

            err = Crypto.CryptHashData(hXHash, A, A.Length, 0);

            if (err == false)
            {

                sErrSource = "CCryptoAPI";
                sErrDescription = "Cannot hash data!";
                err = Crypto.CryptDestroyHash(hXHash);

                throw new System.Exception(string.Format("{0}: {1}", sErrSource, sErrDescription));
            }


            //'derive hash into RC2 key for encryption
            err = Crypto.CryptDeriveKey(hPH, 26114, hXHash, mode32, out hKey);

            if (err == false)
            {

                sErrSource = "CCryptoAPI";
                sErrDescription = "Cannot derive key!";
                err = Crypto.CryptDestroyHash(hXHash);

                throw new System.Exception(string.Format("{0}: {1}", sErrSource, sErrDescription));
            }


            // The hash is no longer needed once the key exists; the key handle is destroyed after
            // encryption or on its failure.
            err = Crypto.CryptDestroyHash(hXHash);


            //'Encrypt string
            //'allocate buffer (length of string)
            buffer = new byte[s.Length];
            for (i = 0; i <= s.Length - 1; i++)
            {
                buffer[i] = System.Convert.ToByte(s[i]);
            }

            // mLen starts as the plaintext length; the next call serves only to write the cipher
            // size back into mLen, and only mLen is taken from it.
            mLen = (UInt32)buffer.Length;


            //'get the actual cipher size
            err = Crypto.CryptEncrypt(hKey, (IntPtr)0, true, 0, buffer, ref mLen, 0);


            //'set array size to requested maximum
            byte[] buffer_VB = new byte[(Int64)mLen];

            for (i = 0; i <= buffer.Length - 1; i++)
            {
                buffer_VB[i] = buffer[i];
            }

            // Bytes between the end of the plaintext and the reported size are filled with spaces
            // (32) before encryption writes over the buffer. Example: with RC2's 8-byte blocks, a
            // 5-character string gives mLen 8, so buffer_VB holds the 5 bytes plus 3 spaces.
            for (i = buffer.Length; i <= buffer_VB.Length - 1; i++)
            {
                buffer_VB[i] = 32;
            }


            //'encrypt
            UInt32 mBlock = (UInt32)mLen;
            UInt32 mPlain = (UInt32)buffer.Length;

            // mPlain tells how many bytes to encrypt and mBlock gives the buffer capacity; on
            // return the buffer holds the whole cipher block, padding included, and that full
            // buffer is returned.
            err = Crypto.CryptEncrypt(hKey, (IntPtr)0, true, 0, buffer_VB, ref mPlain, mBlock);


            if (err == false)
            {

                sErrSource = "CCryptoAPI";
                sErrDescription = "Cannot encrypt!";
                err = Crypto.CryptDestroyKey(hKey);

                throw new System.Exception(string.Format("{0}: {1}", sErrSource, sErrDescription));
            }

            //'destroy key
            err = Crypto.CryptDestroyKey(hKey);

            // Each byte becomes the character with the same code, so the result can contain
            // control characters and codes 128–255; it must go back to CryptDecryptString
            // unchanged, and StrToUI can turn it into digits and letters.
            string s_Ret = "";
            for (i = 0; i <= buffer_VB.Length - 1; i++)
            {
                s_Ret += System.Convert.ToChar(buffer_VB[i]);
            }

            return s_Ret;
        }

        /// <summary>
        ///  * NOTE: decryption is opposite process from encryption
        ///  * - but you need whole cipher block ( no partial string decryption )
        /// </summary>
        public string CryptDecryptString(string s/*'cipher*/, eTypeOfCrypt tip)
        {
            // Unlike encryption, failures after this point set the static error fields and return
            // an empty string rather than throwing.
            if (hPH == (IntPtr)0)
            {
                this.initProviderHandle();
            }

            IntPtr hXHash, hKey;
            bool err;

            int i;
            byte[] A = new byte[sPassword.Length]; //    'password


            //    'buffers

            byte[] buffer;
            UInt32 mLen, mode32;

            UInt32 algid;

            // The password bytes are built before the switch here; the tip mapping below must
            // match CryptEncryptString exactly, or the derived key will not decrypt the cipher.
            for (i = 0; i <= sPassword.Length - 1; i++)
            {
                A[i] = System.Convert.ToByte(sPassword[i]);
            }

            //determine which hash algorithm to use
            algid = 32771; // MD5

            mode32 = 1;

            switch (tip)
            {

                case eTypeOfCrypt.etcMD2_Z:

                    algid = 32769; // MD2
                    mode32 = 1;

                    break;

                case eTypeOfCrypt.etcMD5_B:

                    algid = 32771; // MD5
                    mode32 = 17;

                    break;



                case eTypeOfCrypt.etcSHA_Y:

                    algid = 32772; // SHA
                    mode32 = 17;

                    break;
            }

            //create hash key for encryption key
            err = Crypto.CryptCreateHash(hPH, algid, (IntPtr)0, 0, out hXHash);

            if (err == false)
            {

                sErrSource = "CCryptoAPI";
                sErrDescription = "Cannot create hash key!";

                return string.Empty;
            }

            //'hash password
            err = Crypto.CryptHashData(hXHash, A, A.Length, 0);

            if (err == false)
            {

                sErrSource = "CCryptoAPI";
                sErrDescription = "Cannot hash data!";
                err = Crypto.CryptDestroyHash(hXHash);

                return string.Empty;
            }


            //'derive hash into RC2 key for decryption
            err = Crypto.CryptDeriveKey(hPH, 26114, hXHash, mode32, out hKey);

            if (err == false)
            {

                sErrSource = "CCryptoAPI";
                sErrDescription = "Cannot derive key!";
                err = Crypto.CryptDestroyHash(hXHash);

                return string.Empty;
            }


            err = Crypto.CryptDestroyHash(hXHash);


            //'Decrypt string
            //'allocate buffer (length of string) - cipher length
            buffer = new byte[s.Length];
            for (i = 0; i <= s.Length - 1; i++)
            {
                buffer[i] = System.Convert.ToByte(s[i]);
            }


            // Decryption runs in place over the whole cipher, and on success mLen shrinks to the
            // plaintext length once the final block's padding is removed.
            mLen = (UInt32)buffer.Length;


            //'call on actual data
            err = Crypto.CryptDecrypt(hKey, (IntPtr)0, true, 0, buffer, ref mLen);

            if (err == false)
            {

                sErrSource = "CCryptoAPI";
                sErrDescription = "Cannot decrypt!";
                err = Crypto.CryptDestroyKey(hKey);

                return string.Empty;
            }


            //'destroy key
            err = Crypto.CryptDestroyKey(hKey);

            string s_Ret = "";

            // The loop converts the whole buffer, padding included, and the Substring below keeps
            // only the first mLen characters. Example: the 8-byte cipher of a 5-character string
            // converts 8 bytes and returns the first 5.
            for (i = 0; i <= buffer.Length - 1; i++)
            {
                s_Ret += System.Convert.ToChar(buffer[i]);
            }

            //clear text
            return s_Ret.Substring(0, (int)mLen);
        }


        /// <summary>
        /// Inverse of str2bytearray: each byte becomes the character with the same code (0–255),
        /// and an empty array gives an empty string.
        /// </summary>
        public string bytearray2str(byte[] v)
        {
            string retVal = "";
            for (int i = 0; i <= v.Length - 1; i++)
            {
                retVal += Convert.ToChar(v[i]);
            }
            return retVal;
        }


        /// <summary>
        /// Every character must have a code of 255 or below, or Convert.ToByte throws
        /// OverflowException.
        /// </summary>
        public byte[] str2bytearray(string s)
        {
            byte[] retSet = new byte[s.Length];

            for (int i = 0; i <= s.Length - 1; i++)
            {
                retSet[i] = System.Convert.ToByte(s[i]);
            }

            return retSet;
        }


        /// <summary>
        /// Selects the hash and the derivation flags in both crypt methods; etcMD5 has no case of
        /// its own and takes the defaults.
        /// </summary>
        public enum eTypeOfCrypt
        {
            etcMD5,
            etcMD2_Z,
            etcMD5_B,
            etcSHA_Y
        }

        /// <summary>
        /// ForceUseUI16 picks the hex form with two digits per character, and otherwise the base-32
        /// form is used; UIToStr with the same flag reverses either one.
        /// </summary>
        internal string StrToUI(string s, bool ForceUseUI16)
        {
            string retVal;

            if (ForceUseUI16)
            {
                retVal = StrToUI16(s);
            }
            else
            {

                retVal = StrToUI32(s);
            }
            return retVal;
        }

        /// <summary>
        /// Base-32 encodes s with digits 0–9 and letters A–V, reading characters from last to first
        /// and prepending each output digit. Each character adds 8 bits to a bit buffer from which
        /// 5 are emitted at once, and nShift counts the bits left pending. Example: "A" (65) emits
        /// 65 &amp; 31 = 1, leaves nShift at 3 and the buffer at 2, and the final step emits 2,
        /// giving "21".
        /// </summary>
        private string StrToUI32(string s)
        {
            long lTemp, lBits;

            int nShift, iPos;
            long x;
            string retVal;

            // The index is a 5-bit value from 0 to 31, and each entry holds the character code of
            // its digit.
            byte[] B32Dec = new byte[32];

            B32Dec[0] = System.Convert.ToByte('0');
            B32Dec[1] = System.Convert.ToByte('1');
            B32Dec[2] = System.Convert.ToByte('2');
            B32Dec[3] = System.Convert.ToByte('3');
            B32Dec[4] = System.Convert.ToByte('4');
            B32Dec[5] = System.Convert.ToByte('5');
            B32Dec[6] = System.Convert.ToByte('6');
            B32Dec[7] = System.Convert.ToByte('7');
            B32Dec[8] = System.Convert.ToByte('8');
            B32Dec[9] = System.Convert.ToByte('9');
            B32Dec[10] = System.Convert.ToByte('A');
            B32Dec[11] = System.Convert.ToByte('B');
            B32Dec[12] = System.Convert.ToByte('C');
            B32Dec[13] = System.Convert.ToByte('D');
            B32Dec[14] = System.Convert.ToByte('E');
            B32Dec[15] = System.Convert.ToByte('F');
            B32Dec[16] = System.Convert.ToByte('G');
            B32Dec[17] = System.Convert.ToByte('H');
            B32Dec[18] = System.Convert.ToByte('I');
            B32Dec[19] = System.Convert.ToByte('J');
            B32Dec[20] = System.Convert.ToByte('K');
            B32Dec[21] = System.Convert.ToByte('L');
            B32Dec[22] = System.Convert.ToByte('M');
            B32Dec[23] = System.Convert.ToByte('N');
            B32Dec[24] = System.Convert.ToByte('O');
            B32Dec[25] = System.Convert.ToByte('P');
            B32Dec[26] = System.Convert.ToByte('Q');
            B32Dec[27] = System.Convert.ToByte('R');
            B32Dec[28] = System.Convert.ToByte('S');
            B32Dec[29] = System.Convert.ToByte('T');
            B32Dec[30] = System.Convert.ToByte('U');
            B32Dec[31] = System.Convert.ToByte('V');



            retVal = "";
            iPos = s.Length;

            x = 0;
            lTemp = 0;
            lBits = 0; //'declare longs here
            nShift = 0;


            while (iPos > 0)
            {
                //get current character and shift it by nShift bits
                char[] sTmp1 = s.Substring(iPos - 1, 1).ToCharArray();

                // Takes the character's 16-bit code; only codes up to 255 fit the 8 bits per
                // character that the nShift bookkeeping counts.
                x = System.BitConverter.ToUInt16(System.BitConverter.GetBytes(sTmp1[0]), 0);
                //'convert to long
                lTemp = x << nShift;


                //'move current buffer
                lBits |= lTemp;



                //'get 5 bits from buffer
                x = lBits & Convert.ToInt32("0x1F", 16);
                retVal = System.Convert.ToChar(B32Dec[(int)x]) + retVal; //char


                //'update buffer for next iteration
                nShift = nShift + 3;


                // Another digit is emitted whenever 5 or more bits are pending. Example: five
                // characters give 40 bits and exactly 8 digits, with no trailing digit, since
                // nShift returns to 0.
                while (nShift >= 5)
                {
                    lBits = lBits >> 5;

                    //get 5 bits from buffer
                    x = lBits & Convert.ToInt32("0x1F", 16);
                    retVal = System.Convert.ToChar(B32Dec[(int)x]) + retVal; //char


                    nShift = nShift - 5;
                }



                //'Move to next character
                iPos--;
                // Drops the 5 bits just emitted so the pending bits sit at the bottom of the
                // buffer for the next character.
                lBits = lBits >> 5;
            }



            // Emits the leftover bits that did not make a full digit; a single character leaves 3
            // such bits.
            if (nShift > 0)
            {
                //'get 5 bits from buffer
                x = lBits & Convert.ToInt32("0x1F", 16);
                retVal = System.Convert.ToChar(B32Dec[(int)x]) + retVal; //char

            }


            return retVal;

        }

        /// <summary>
        /// Hex form: writes the characters in reverse order, each as its uppercase hex code padded
        /// to at least two digits, so "AB" gives "4241". Codes above 255 take three or four digits,
        /// which UIToStr16's fixed pairs cannot split back.
        /// </summary>
        private string StrToUI16(string s)
        {
            int sLen = s.Length - 1;

            int v;
            string retVal = "";

            for (; sLen >= 0; sLen--)
            {
                v = Convert.ToInt32(Convert.ToChar(s[sLen]));


                string hex = v.ToString("X");
                if (hex.Length == 1)
                {
                    retVal = retVal + "0" + hex;
                }
                else
                {
                    retVal = retVal + hex;
                }
            }

            return retVal;
        }


        /// <summary>
        /// Reverses StrToUI when given the same flag.
        /// </summary>
        internal string UIToStr(string s, bool ForceUseUI16)
        {
            string retVal;

            if (ForceUseUI16)
            {
                retVal = UIToStr16(s);
            }
            else
            {
                retVal = UIToStr32(s);
            }

            return retVal;
        }

        /// <summary>
        /// Decodes StrToUI32 output by reading digits from last to first, adding 5 bits each to the
        /// buffer and emitting a prepended character whenever 8 bits are pending. Example: "21"
        /// reads 1 (nShift 5), then 2 shifted by 5 makes the buffer 65 with nShift 10, so 'A' is
        /// emitted and 0 remains.
        /// </summary>
        private string UIToStr32(string s)
        {
            long lTemp, lBits;


            int nShift, iPos;
            long x;

            string retVal = "";
            iPos = s.Length;


            x = 0;
            lTemp = 0;
            lBits = 0;
            nShift = 0;



            while (iPos > 0)
            {
                //'get next character
                string s2 = s.Substring(iPos - 1, 1);



                //'get index in decode table
                if (char.IsNumber(s2, 0) == false)
                {
                    char[] s2v = s2.ToCharArray();

                    x = System.BitConverter.ToUInt16(System.BitConverter.GetBytes(s2v[0]), 0);

                    // Letters map upward from 10 by their distance from 'A', so 'A' is 10 and 'V'
                    // is 31; only uppercase A–V stay within 5 bits.
                    x = 10 + x - 65;  // &H41
                    //'convert character
                }
                else
                {
                    // Decimal digits map to their own values, 0 to 9.
                    x = System.Convert.ToInt16(s2);
                }




                //'added shifted bits
                lTemp = x << nShift;

                lBits |= lTemp;

                nShift = nShift + 5;



                // Each emitted character takes the low 8 bits, and fewer than 8 leftover bits wait
                // for the next digit.
                while (nShift >= 8)
                {
                    //    'get character
                    lTemp = lBits & Convert.ToInt32("0xFF", 16);
                    retVal = System.Convert.ToChar(lTemp) + retVal;


                    //    'move and update buffer


                    lBits = lBits >> 8;
                    nShift = nShift - 8;
                }



                iPos--;
                //'next character



            }


            //'dangling bits
            if (lBits > 0)
            {
                // Nonzero pending bits become one more character, while zero leftover bits add
                // nothing, as for "21" above.
                lTemp = lBits & Convert.ToInt32("0xFF", 16);
                retVal = System.Convert.ToChar(lTemp) + retVal;
            }


            return retVal;
        }

        /// <summary>
        /// Reads two hex digits at a time from the end back to the start, undoing the reversal in
        /// StrToUI16: "4241" gives 'A' from "41" and then 'B' from "42". With an odd length the
        /// first digit is never read.
        /// </summary>
        private string UIToStr16(string s)
        {
            int mLen = s.Length - 2;

            string retVal = "";

            for (; mLen >= 0; mLen -= 2)
            {
                retVal = retVal + Convert.ToChar(Convert.ToInt32(s.Substring(mLen, 2), 16));
            }

            return retVal;
        }
        /// <summary>
        /// Values run upward from 1024000 in declaration order, one per message text that the crypt
        /// and key methods set.
        /// </summary>
        public enum tm_cryptEnumErrNumbers
        {
            /// <summary>
            /// ERROR Cannot get default CSP number
            /// </summary>
            tm_cryptCannotGetDefaultCSP = 1024000,
            /// <summary>
            /// ERROR Cannot generate user keys
            /// </summary>
            tm_cryptCannotGenerateUserKeys,
            /// <summary>
            /// ERROR Cannot create hash key
            /// </summary>
            tm_cryptCannotCreateHash,
            /// <summary>
            /// ERROR Cannot hash data
            /// </summary>
            tm_cryptCannotHashData,
            /// <summary>
            /// ERROR Cannot derive key
            /// </summary>
            tm_cryptCannotDeriveKey,
            /// <summary>
            /// ERROR Cannot encrypt
            /// </summary>
            tm_cryptCannotEncrypt,
            /// <summary>
            /// ERROR Cannot decrypt
            /// </summary>
            tm_cryptCannotDecrypt,
        }
        /// <summary>
        /// Hold the last error source and description, written just before each throw or
        /// empty-string return.
        /// </summary>
        private static String sErrSource;
        private static String sErrDescription;

        //    ' provider handle
        private IntPtr hPH;

        //    ' password
        private String sPassword;
    }
}
