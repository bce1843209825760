/*
 * Wraps a native platform library and Windows CE system calls behind one static class that reports
 * the controller's model, slots, timers and this assembly's identity. The private imports are
 * reached through public wrappers that rename them or turn their results into strings. The public
 * imports are called directly by other code. The platform id is a compile-time constant, and the
 * assembly name and version are read once when the class is first used.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;

namespace LANNOTRA
{
    /// <summary>
    /// Members take implicit values 0 to 5 in order, so CE7_arm is 5. Inserting or reordering
    /// members changes the number GetPlatForm hands back.
    /// </summary>
    public enum OSType : int{
        PC , CE5 , CE6, XPE, CE7_x86,  CE7_arm
    }
    public static class Platform
    {
        #region API for picoT20
            [DllImport("CE7_PlatFormBase_arm.dll")]
            private static extern bool GetMCUModelName(ref string name);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            private static extern int QueryCounter(ref Int64 count);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            private static extern int QueryFrequency(ref Int64 frequency);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            private static extern short ChangeSlot(byte slot);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            private static extern int GetMCUSlotCount();
            [DllImport("CE7_PlatFormBase_arm.dll")]
            public static extern uint FloatToHex(float fVal);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            public static extern void i8KWriteDO(short slot, short doCh, uint lVal);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            public static extern uint i8KReadDO(short slot);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            public static extern uint i8KDI(short slot ,short diCh);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            public static extern int IsSlot(short slot);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            public static extern int Read_Digital_Firm_Version(int slot);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            public static extern int Read_DI_LPF(short slot, ref ushort lpf_ms);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            public static extern int Set_DI_LPF(short slot, ushort LPF_value);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            public static extern int Has_DI_LPF(short slot);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            public static extern int Has_DI_Cnt(short slot);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            public static extern int Read_DI_LPF_Switch(short slot, ref short lpf);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            public static extern int Read_DI_Cnt(short slot, int ch, ref uint cnt);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            public static extern int Clear_DI_Cnt(short slot, int ch);
            [DllImport("CE7_PlatFormBase_arm.dll")]
            public static extern int GetCPUType();
        #endregion
        #region Win32 API
            /// <summary>
            /// Fixed when compiling, so GetPlatForm never asks the device which system it runs on.
            /// </summary>
            private const int OSID = (int)OSType.CE7_arm;

            private const string lib = "CE7_PlatFormBase_arm.dll";
            //----------------Win32API--------------------【Begin】
            private const int SW_MINIMIZE = 6;
            private const int SW_NORMAL   = 1;
            private const int SW_HIDE    = 0;
            private const int SW_SHOW     = 5;
       
            [DllImport("coredll.dll")]
            private static extern int ShowWindow(IntPtr hWnd, int nCmdShow);
            [DllImport("coredll.dll")]
            private static extern uint GetTickCount();
            //----------------Win32API--------------------【END】
        #endregion Win32 API

       static public void MiniMize(IntPtr handle)
        {
            // The result of ShowWindow is discarded, so the caller cannot tell whether the window
            // changed state.
            ShowWindow(handle, SW_MINIMIZE); 
        }
        static public uint Ticks()
        {
            // GetTickCount counts milliseconds in a uint and wraps to zero after about 49.7 days.
            // Take differences with unsigned subtraction so an interval across the wrap stays
            // correct.
            return GetTickCount();
        }
        /// <summary>
        /// Static initializers run in textual order. assem must stay above assemN, and assemN must
        /// stay above assemName and assemVer, or they would read a null field.
        /// </summary>
        static private Assembly assem = Assembly.GetExecutingAssembly();
        static private AssemblyName assemN = assem.GetName();
        static public string assemName = assemN.Name;
        static public string assemVer = assemN.Version.ToString();
        static public String GetVersion()
        {
            Assembly assem = Assembly.GetExecutingAssembly();
            AssemblyName assemN = assem.GetName();
            return assemN.Version.ToString();
        }
        static public string GetAppPath()
        {
            // Location is the file path of this library, which sits in the program's folder, so
            // Path.GetDirectoryName gives that folder without the file name.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }
        /// <summary>
        /// Model name of the controller, e.g. one containing "WP9000" or "WP5231".
        /// </summary>
        static public string GetModelName()
        {
            string name = string.Empty;
            // The bool result is ignored. The caller gets whatever the native call left in name,
            // which is string.Empty if it wrote nothing.
            GetMCUModelName(ref name);
            return name;
        }
        public static int GetPlatForm()
        {
            return OSID;
        }
        public static string ChangeToSlot(byte slot)
        {
            // The native code is mapped as follows: -1 gives empty, and 112, 124 and 125 give
            // fixed names. Any value above 8000 becomes its decimal text, so 8055 gives "8055".
            // Every other value, such as 0, 113 or exactly 8000, falls through to empty.
            short ret = ChangeSlot(slot);
            if (ret == -1)
                return string.Empty; 
            if (ret == 112)
                return "8017H";
            if (ret == 124)
                return "8017C";
            if (ret == 125)
                return "8017D";
            if (ret > 8000)
                return ret.ToString();
            return string.Empty;
        }

        public static int GetSlotCount()
        {
            return GetMCUSlotCount();
        }
        public static int QueryPerformanceCounter(ref Int64 count)
        {
            // The native status is returned unchanged, and the counter value arrives through the
            // ref argument.
            return QueryCounter(ref count);
        }
        public static int QueryPerformanceFrequency(ref Int64 frequency)
        {
            return QueryFrequency(ref frequency);
        }
        public static uint TicksCount()
        {
            // Same result as Ticks, with one more call in between.
            return Ticks();
        }
    }
}
