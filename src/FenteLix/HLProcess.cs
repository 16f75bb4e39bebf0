#pragma warning disable SA1633 // File should have header
#pragma warning restore SA1633 // File should have header

namespace FenteLix
{
    using System;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    public class HLProcess
    {
        [DllImport("ntdll.dll")]
        private static extern int NtQueryInformationProcess(IntPtr processHandle, int processInformationClass,
            ref PROCESS_BASIC_INFORMATION processInformation, int processInformationLength, out int returnLength);

        [StructLayout(LayoutKind.Sequential)]
        internal struct PROCESS_BASIC_INFORMATION
        {
            public IntPtr ExitStatus;
            public IntPtr PebBaseAddress;
            public IntPtr AffinityMask;
            public IntPtr BasePriority;
            public IntPtr UniqueProcessId;
            public IntPtr InheritedFromUniqueProcessId;
        }

        public static int? GetParentProcessId()

        {
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                PROCESS_BASIC_INFORMATION info = new PROCESS_BASIC_INFORMATION();
                int returnLength;

                int status = NtQueryInformationProcess(
                    currentProcess.Handle,
                    0, // ProcessBasicInformation
                    ref info,
                    Marshal.SizeOf(info),
                    out returnLength);

                if (status == 0)
                {
                    int parentPid = info.InheritedFromUniqueProcessId.ToInt32();
                    return parentPid;
                }
            }
            catch
            {
                // 忽略异常，返回 null
            }

            return null;
        }
    }
}
