/*
 * Thread helpers that get or set a thread's name, get its OS thread id and read the kernel name.
 * They call libpthread, libc or kernel32 through P/Invoke. Those native calls act only on the
 * calling thread (pthread_self, gettid, GetCurrentThreadId), so each native branch first checks
 * that th is Thread.CurrentThread. Every other case falls back to the managed Name or
 * ManagedThreadId.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Zenbeto.HappyHome20
{
    public static class ThreadExtensions
    {
        [DllImport("libpthread.so.0")]
        private static extern int pthread_getname_np(uint pth, StringBuilder name, uint len);

        [DllImport("libpthread.so.0")]
        private static extern int pthread_setname_np(uint pth, string name);

        [DllImport("libpthread.so.0")]
        private static extern uint pthread_self();

        /// <summary>
        /// gettid has a different syscall number on each architecture: 186 on x64, 178 on arm64,
        /// and SYSCALL_GETTID for any 32-bit process.
        /// </summary>
        private const int SYSCALL_GETTID = 224;
        private const int SYSCALL_GETTID_X64 = 186;
        private const int SYSCALL_GETTID_ARM64 = 178;
        [DllImport("libc.so.6")]
        private static extern int syscall(int num);


        /// <summary>
        /// Matches the Linux utsname layout of six 65-byte ANSI fields, so uname can fill it in
        /// place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private struct utsname
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
            public string sysname;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
            public string nodename;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
            public string release;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
            public string version;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
            public string machine;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
            public string domainname;
        }
        [DllImport("libc.so.6")]
        private static extern int uname(ref utsname sysname);
        public static string Uname
        {
            get
            {
                utsname utf8_buf = new utsname();
                // The uname result code is not checked; only the sysname field is returned.
                uname(ref utf8_buf);
                return utf8_buf.sysname;
            }
        }

        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();


        public static void SetName(this Thread th, string newName)
        {
            // The native path runs only for the calling thread in a 32-bit Unix process.
            // Otherwise, Name is assigned only while it is still null, so an existing managed name
            // is kept.
            if (Environment.OSVersion.Platform == PlatformID.Unix && !Environment.Is64BitProcess && th == Thread.CurrentThread)
                // mono thread getname/setname works
                // on 64bit, significant overhead (accessing PInvoke slower?)
                pthread_setname_np(pthread_self(), newName);
            else if (th.Name == null)
                th.Name = newName;
        }

        public static string GetName(this Thread th)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix && !Environment.Is64BitProcess && th == Thread.CurrentThread)
            {
                // The buffer holds 256 characters, and its Capacity is passed as the length limit.
                StringBuilder name = new StringBuilder(256);
                pthread_getname_np(pthread_self(), name, (uint)name.Capacity);
                return name.ToString();
            }
            return th.Name;
        }

        public static int GetTid(this Thread th)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix && th == Thread.CurrentThread)
            {
                Architecture arch = RuntimeInformation.ProcessArchitecture;
                if (arch == Architecture.X64)
                    return syscall(SYSCALL_GETTID_X64);
                if (arch == Architecture.Arm64)
                    return syscall(SYSCALL_GETTID_ARM64);
                // A 64-bit process on any other architecture skips these branches and reaches
                // ManagedThreadId.
                if (!Environment.Is64BitProcess)
                    return syscall(SYSCALL_GETTID);
            }
            else if (Environment.OSVersion.Platform == PlatformID.Win32NT && th == Thread.CurrentThread)
                return (int)GetCurrentThreadId();
            // Other threads and other platforms get the managed id, which is not an OS thread id.
            return th.ManagedThreadId;
        }





    }
}
