/*
 * Exposes a native library's analog-output, FRAM, power-on, safe-value and watchdog functions to
 * .NET as static methods keyed by slot and channel. Each public method forwards its arguments
 * unchanged to a private nested class of P/Invoke declarations and passes the native short status
 * straight back, without interpreting it. Results that are not a status come back through ref
 * parameters. The only data reshaping happens in LibDate, which turns a fixed byte buffer into a
 * string. Neither class holds state, so calls may be made in any order the native side accepts.
 */
using System;
using System.Runtime.InteropServices;

namespace pac9028WNet
{
	/*-----------------------------------------

	  Exported function declarations

	-----------------------------------------*/
	public class pac9028W
	{
		/// <summary>
		/// Both classes' DllImport attributes read this constant, so the native file name is
		/// changed in one place; the runtime resolves it on the first call into the library, not
		/// when the class loads.
		/// </summary>
		const string lib =  "pac_i9028W.dll";
		
        [DllImport(lib)]
        public static extern short In(int slot, ushort address);
        [DllImport(lib)]
        public static extern void Ou(int slot, ushort address, short val);

		/*GENERAL FUNCTIONS*/
		
		public static short LibVersion()
		{
			return LANNOTRA.pac_i9028W_GetLibVersion();
		}
		
		public static short FirmwareVersion(int slot, ref short firmware)
		{
			return LANNOTRA.pac_i9028W_GetFirmwareVersion(slot, ref firmware);
		}
		
		public static string LibDate()
		{
			// The native call is given no length, so the buffer size is fixed here at 32 bytes.
			byte[] libDate = new byte[32];
			LANNOTRA.pac_i9028W_GetLibDate(libDate);
			// The full 32-byte buffer is decoded, so bytes the native side left as zero remain in
			// the string as trailing NUL characters.
			return AscArr2Str(libDate);
		}
		
		public static short Init(int slot)
		{
			return LANNOTRA.pac_i9028W_Init(slot);
		}
		
		public static short GetOutputModeStatus(int slot)
		{
			return LANNOTRA.pac_i9028W_GetOutputModeStatus(slot);
		}
		
		public static short WriteAOHex(int slot, int ch, int gain, short aoHex)
		{
			return LANNOTRA.pac_i9028W_WriteAOHex(slot, ch, gain, aoHex);
		}
		
		public static short FRAM_WriteByte(int slot, int block, int address, byte data)
		{
			return LANNOTRA.pac_i9028W_FRAM_WriteByte(slot, block, address, data);
		}

		public static short FRAM_ReadByte(int slot, int block, int address, ref byte data)
		{
			return LANNOTRA.pac_i9028W_FRAM_ReadByte(slot, block, address, ref data);
		}

		public static short GetPowerOnType(int slot)
		{
			return LANNOTRA.pac_i9028W_GetPowerONType(slot);
		}
		
		public static short SetPowerOnType(int slot, short powerType)
		{
			return LANNOTRA.pac_i9028W_SetPowerONType(slot, powerType);
		}
		
		public static short WritePowerOnHex(int slot, int ch, short gain, short hVal)
		{
			return LANNOTRA.pac_i9028W_WritePowerOnHex(slot, ch, gain, hVal);
		}
		
		/// <summary>
		/// Neither this nor the native routine returns a status, so the ref values are the only
		/// output and keep whatever the caller set if the native side writes nothing.
		/// </summary>
		public static void ReadAOHex(int slot, int ch, ref short gain, ref short aoHex)
		{
			LANNOTRA.pac_i9028W_ReadAOHex(slot, ch, ref gain, ref aoHex);
		}
		
		public static void Set_ChannelGain(int slot, int ch, short gain)
		{
			LANNOTRA.pac_i9028W_Set_ChannelGain(slot, ch, gain);
		}
		
		/// <summary>
		/// Unlike its neighbours, this public name keeps the native prefix; it returns the native
		/// value directly.
		/// </summary>
		public static short pac_i9028W_Get_ChannelGain(int slot, int ch)
		{
			return LANNOTRA.pac_i9028W_Get_ChannelGain(slot, ch);
		}
		
		public static short ReadPowerOnHex(int slot, int ch, ref short gain, ref short hVal)
		{
			return LANNOTRA.pac_i9028W_ReadPowerOnHex(slot, ch, ref gain, ref hVal);
		}
		
		public static short WriteSafeHex(int slot, int ch, short gain, short fVal)
		{
			return LANNOTRA.pac_i9028W_WriteSafeHex(slot, ch, gain, fVal);
		}
		
		public static short ReadSafeHex(int slot, int ch, ref short gain, ref short fVal)
		{
			return LANNOTRA.pac_i9028W_ReadSafeHex(slot, ch, ref gain, ref fVal);
		}


		// WDT
		public static short SetModuleWDTConfig(int slot, short enStatus, uint wdtTimeout, short ifWDT_Overwrite)	
		{
			return LANNOTRA.pac_i9028W_SetModuleWDTConfig(slot, enStatus, wdtTimeout, ifWDT_Overwrite);
		}
		/// <summary>
		/// All three settings are returned through ref parameters, while the return value carries
		/// only the native status.
		/// </summary>
		public static short GetModuleWDTConfig(int slot, ref short enStatus, ref uint wdtTimeout, ref short ifWDT_Overwrite)	
		{
			return LANNOTRA.pac_i9028W_GetModuleWDTConfig(slot, ref enStatus, ref wdtTimeout, ref ifWDT_Overwrite);
		}
		public static short IsWDTTimeout(int slot)
		{
			return LANNOTRA.pac_i9028W_IsWDTTimeout(slot);
		}
		public static void RefreshWDT(int slot)		// Reset WDT timer
		{
			LANNOTRA.pac_i9028W_RefreshWDT(slot);
		}

		/*Convert 8-bit char string into 16-bit char string*/
		private static string AscArr2Str(byte[] b)
		{
			return System.Text.Encoding.Unicode.GetString(
				System.Text.Encoding.Convert(
						System.Text.Encoding.ASCII,
						System.Text.Encoding.Unicode,
						b),0,b.Length * 2);
		}
		/// <summary>
		/// Treats the whole buffer as little-endian UTF-16, so every two bytes form one character;
		/// a 10-byte buffer gives 5 characters.
		/// </summary>
		public static string Arr2Str(byte[] buffer)
		{
			return new System.Text.UnicodeEncoding().GetString(buffer, 0, buffer.Length);
		}

		/// <summary>
		/// With no EntryPoint set, each declaration's method name is used as the exported symbol
		/// name, so renaming a method here changes which native function it binds to.
		/// </summary>
		private class LANNOTRA
		{
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_GetLibVersion();
			[DllImport(pac9028W.lib)]
			public static extern void pac_i9028W_GetLibDate(byte[] libDate);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_GetFirmwareVersion(int slot, ref short firmware);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_Init(int slot);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_GetOutputModeStatus(int slot);
			[DllImport(pac9028W.lib)]
			public static extern void pac_i9028W_Set_ChannelGain(int slot, int ch, short gain);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_Get_ChannelGain(int slot, int ch);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_WriteAOHex(int slot, int ch, int gain, short aoHex);
			[DllImport(pac9028W.lib)]
			public static extern void pac_i9028W_ReadAOHex(int slot, int ch, ref short gain, ref short aoHex);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_FRAM_WriteByte(int slot, int block, int address, byte data);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_FRAM_ReadByte(int slot, int block, int address, ref byte data);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_GetPowerONType(int slot);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_SetPowerONType(int slot, short powerType);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_WritePowerOnHex(int slot, int ch, short gain, short hVal);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_ReadPowerOnHex(int slot, int ch, ref short gain, ref short hVal);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_WriteSafeHex(int slot, int ch, short gain, short hVal);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_ReadSafeHex(int slot, int ch, ref short gain, ref short hVal);

			// WDT function prototypes
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_SetModuleWDTConfig(int slot, short enStatus, uint wdtTimeout, short ifWDT_Overwrite);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_GetModuleWDTConfig(int slot, ref short enStatus, ref uint wdtTimeout, ref short ifWDT_Overwrite);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_IsWDTTimeout(int slot);
			[DllImport(pac9028W.lib)]
			public static extern void pac_i9028W_RefreshWDT(int slot);

			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_WriteLastOutput(int slot, int ch, short gain, short hVal);
			[DllImport(pac9028W.lib)]
			public static extern short pac_i9028W_ReadLastOutput(int slot, int ch, ref short gain, ref short hVal);
		}
	}
}
