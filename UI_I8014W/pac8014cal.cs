/*
 * Static wrappers over exports of pac_i8014W.dll. The nested LANNOTRA class holds the P/Invoke
 * declarations, and each public static method of pac8014cal passes its arguments straight to one
 * of them, returning the native short status where the export has one. No state is kept here: the
 * slot argument given to each call picks the module. Only LibDate does extra work, turning a
 * native byte buffer into a string through AscArr2Str. Callers also use the ErrorCode enum and the
 * IsrFunction delegate type declared here.
 */
using System;
using System.Text;

namespace LANNOTRA
{
    public class pac8014cal
    {
        /// <summary>
        /// Apart from NoError and MAX_FIFO, every member is negative, so a test of value &lt; 0
        /// separates ID_ERROR through TX_NOTREADY from the other two.
        /// </summary>
        public enum ErrorCode
        {
            NoError = 0,
            ID_ERROR = -1,
            SLOT_ERROR = -2,
            CHANNEL_ERROR = -3,
            GAIN_ERROR = -4,
            FIFO_EMPTY = -5,
            FIFO_LATCHED = -6,
            FIFO_OVERFLOW = -7,
            TX_NOTREADY = -8,
            MAX_FIFO = 4096,
        }

        /// <summary>
        /// Native code calls this back with the slot number. InstallMagicScanISR marshals it as a
        /// function pointer, so the caller must keep its own reference to the delegate until
        /// UnInstallMagicScanISR. Otherwise the garbage collector may reclaim it while native code
        /// can still call it.
        /// </summary>
        public delegate void IsrFunction(int slot);

        /// <summary>
        /// This nested class shares the namespace's name. Inside pac8014cal the simple name
        /// LANNOTRA resolves to this class, which is how the wrappers below reach the externs. Each
        /// export is looked up when it is first called, so a missing DLL or entry point shows up as
        /// DllNotFoundException or EntryPointNotFoundException at that call, not at load time.
        /// </summary>
        public class LANNOTRA   //declared as DLL functions
        {
            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_Init(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_GetLibVersion();

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern void pac_i8014W_GetLibDate(byte[] libDate);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_GetFirmwareVer_L1(short slot);
            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_GetFirmwareVer_L2(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_GetSingleEndJumper(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern void pac_i8014W_ReadGainOffset(short slot, short gain, ref ushort gainValue, ref short offsetValue);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_ReadAIHex(short slot, short ch, short gain, ref short hVal);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_ReadAI(short slot, short ch, short gain, ref float fVal);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern void pac_i8014W_ClearFIFO(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern void pac_i8014W_UnLockFIFO(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern void pac_i8014W_ConfigMagicScan(short slot, short[] chArr, short[] gainArr, short scanChCount, float sampleRate, short scanMode, short triggerSource, short triggerState, ref float realSampleRate);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_StartMagicScan(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_StopMagicScan(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_ReadFIFO_BlockMode(short slot, short[] hexData, int readCount, ref int dataCountFromFIFO);
            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_ReadFIFO(short slot, short[] hexData, short readCount, ref short dataCountFromFIFO);
            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_ReadFIFO_InISR(short slot, short[] hexData, short readCount, ref short dataCountFromFIFO);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern void pac_i8014W_CalibrateDataHex(short slot, short iGain, short dataFromFIFO, ref short calibratedAI);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern void pac_i8014W_CalibrateData(short slot, short iGain, short dataFromFIFO, ref float calibratedAI);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_InstallMagicScanISR(short slot, IsrFunction isr, short triggerLevel);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_UnInstallMagicScanISR(short slot);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern void pac_i8014W_ClearInt(short slot);

            /// <summary>
            /// EntryPoint binds the C# name, which lacks the underscore, to the export
            /// pac_i8014W_Set_ChannelGain. The method can be renamed freely, but the EntryPoint
            /// string must keep matching the export.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll", EntryPoint = "pac_i8014W_Set_ChannelGain")]
            public static extern void pac_i8014W_SetChannelGain(short slot, short iCh, short iGain);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_SaveDefaultSetting(short slot, short Gain, ushort GainValue, short OffsetValue, short RegistorType);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_ReadGainOffset_Info(short slot, short Gain, ref ushort GainValue, ref short OffsetValue);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_LoadDefaultSetting(short slot, short Gain, ref ushort GainValue, ref short OffsetValue, short RegistorType);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_RecoverDefaultSetting(short slot, short RegistorType);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_SetGainOffset_Info(short slot, short Gain, ushort GainValue, short offsetValue);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_SaveUserDate(short slot, short year, short month, short day);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_SaveDefaultDate(short slot, short year, short month, short day);

            /// <summary>
            /// The ref parameters marshal as pointers to the caller's variables, and the results
            /// are written into them.
            /// </summary>
            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_LoadDefaultDate(short slot, ref short year, ref short month, ref short day);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_LoadUserDate(short slot, ref short year, ref short month, ref short day);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_ReadADRaw(short slot, short ch, short gain, ref short hVal);

            [System.Runtime.InteropServices.DllImport("pac_i8014W.dll")]
            public static extern short pac_i8014W_DumpEEP(short slot, short block);
        }

        /// <summary>
        /// Returns the native value unchanged; no decoding happens here.
        /// </summary>
        public static short LibVersion()
        {
            return LANNOTRA.pac_i8014W_GetLibVersion();
        }

        /// <summary>
        /// The 32-byte buffer starts zeroed, the library fills it, and AscArr2Str maps each byte to
        /// one character. The result is therefore always 32 characters long, and any tail the
        /// library leaves unwritten shows up as '\0' characters.
        /// </summary>
        public static string LibDate()
        {
            byte[] libDate = new byte[32];
            LANNOTRA.pac_i8014W_GetLibDate(libDate);
            return AscArr2Str(libDate);
        }

        /// <summary>
        /// Passes the slot through and returns the native status as-is, with no check against
        /// ErrorCode.
        /// </summary>
        public static short Init(short slot)
        {
            return LANNOTRA.pac_i8014W_Init(slot);
        }

        public static short FirmwareVer_L1(short slot)
        {
            return LANNOTRA.pac_i8014W_GetFirmwareVer_L1(slot);
        }
        public static short FirmwareVer_L2(short slot)
        {
            return LANNOTRA.pac_i8014W_GetFirmwareVer_L2(slot);
        }

        public static short SingleEndJumper(short slot)
        {
            return LANNOTRA.pac_i8014W_GetSingleEndJumper(slot);
        }

        /// <summary>
        /// The results come back only through gainValue and offsetValue, because the export returns
        /// no status.
        /// </summary>
        public static void ReadGainOffset(short slot, short gain, ref ushort gainValue, ref short offsetValue)
        {
            LANNOTRA.pac_i8014W_ReadGainOffset(slot, gain, ref gainValue, ref offsetValue);
        }

        public static short ReadAIHex(short slot, short ch, short gain, ref short hVal)
        {
            return LANNOTRA.pac_i8014W_ReadAIHex(slot, ch, gain, ref hVal);
        }

        public static short ReadAI(short slot, short ch, short gain, ref float fVal)
        {
            return LANNOTRA.pac_i8014W_ReadAI(slot, ch, gain, ref fVal);
        }

        /// <summary>
        /// This wrapper and UnLockFIFO return nothing, so a failure cannot be seen from the return
        /// value.
        /// </summary>
        public static void ClearFIFO(short slot)
        {
            LANNOTRA.pac_i8014W_ClearFIFO(slot);
        }

        public static void UnLockFIFO(short slot)
        {
            LANNOTRA.pac_i8014W_UnLockFIFO(slot);
        }

        public static void ConfigMagicScan(short slot, short[] chArr, short[] gainArr,
         short scanChCount, float sampleRate, short scanMode, short triggerSource, short triggerState, ref float realSampleRate)
        {
            LANNOTRA.pac_i8014W_ConfigMagicScan(slot, chArr, gainArr, scanChCount, sampleRate, scanMode, triggerSource, triggerState, ref realSampleRate);
        }

        public static short StartMagicScan(short slot)
        {
            return LANNOTRA.pac_i8014W_StartMagicScan(slot);
        }

        public static short StopMagicScan(short slot)
        {
            return LANNOTRA.pac_i8014W_StopMagicScan(slot);
        }

        /// <summary>
        /// readCount is passed through as given, and the native side reports a count back through
        /// dataCountFromFIFO. hexData is marshalled as a pointer, so the array has to be valid for
        /// the whole call.
        /// </summary>
        public static short ReadFIFO(short slot, short[] hexData, short readCount, ref short dataCountFromFIFO)
        {
            return LANNOTRA.pac_i8014W_ReadFIFO(slot, hexData, readCount, ref dataCountFromFIFO);
        }

        /// <summary>
        /// Same shape as ReadFIFO, but bound to the _InISR export.
        /// </summary>
        public static short ReadFIFOInISR(short slot, short[] hexData, short readCount, ref short dataCountFromFIFO)
        {
            return LANNOTRA.pac_i8014W_ReadFIFO_InISR(slot, hexData, readCount, ref dataCountFromFIFO);
        }

        public static short ReadFIFO_BlockMode(short slot, short[] hexData, int readCount, ref int dataCountFromFIFO)
        {
            return LANNOTRA.pac_i8014W_ReadFIFO_BlockMode(slot, hexData, readCount, ref dataCountFromFIFO);
        }

        /// <summary>
        /// Takes one raw sample with its gain index and writes a short result. CalibrateData below
        /// does the same but produces a float.
        /// </summary>
        public static void CalibrateDataHex(short slot, short iGain, short dataFromFIFO, ref short calibratedAI)
        {
            LANNOTRA.pac_i8014W_CalibrateDataHex(slot, iGain, dataFromFIFO, ref calibratedAI);
        }

        public static void CalibrateData(short slot, short iGain, short dataFromFIFO, ref float calibratedAI)
        {
            LANNOTRA.pac_i8014W_CalibrateData(slot, iGain, dataFromFIFO, ref calibratedAI);
        }

        /// <summary>
        /// Returns the native status. See IsrFunction for how long the delegate must stay
        /// referenced.
        /// </summary>
        public static short InstallMagicScanISR(short slot, IsrFunction isr, short triggerLevel)
        {
            return LANNOTRA.pac_i8014W_InstallMagicScanISR(slot, isr, triggerLevel);
        }

        public static short UnInstallMagicScanISR(short slot)
        {
            return LANNOTRA.pac_i8014W_UnInstallMagicScanISR(slot);
        }

        public static void ClearInt(short slot)
        {
            LANNOTRA.pac_i8014W_ClearInt(slot);
        }

        public static void SetChannelGain(short slot, short iCh, short iGain)
        {
            LANNOTRA.pac_i8014W_SetChannelGain(slot, iCh, iGain);
        }

        /// <summary>
        /// Encoding.Convert turns each ASCII byte into one two-byte UTF-16 unit, and bytes above
        /// 0x7F become '?'. Reading b.Length * 2 bytes back then gives exactly one character per
        /// input byte: 32 bytes become 64, which decode to 32 characters.
        /// </summary>
        private static string AscArr2Str(byte[] b)
        {
            return Encoding.Unicode.GetString(Encoding.Convert(Encoding.ASCII, Encoding.Unicode, b), 0, b.Length * 2);
        }

        /// <summary>
        /// Unlike AscArr2Str, this reads the buffer as UTF-16 little-endian, two bytes per
        /// character, so an 8-byte buffer yields 4 characters. A buffer of one-byte ASCII text
        /// would pair its bytes into unrelated characters here.
        /// </summary>
        public static string Arr2Str(byte[] buffer)
        {
            UnicodeEncoding uc = new UnicodeEncoding();
            return uc.GetString(buffer, 0, buffer.Length);
        }
    }
}
