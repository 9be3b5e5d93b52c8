/*
 * Supplies the support types for a C++ module hosted in .NET: two exception classes whose text
 * describes a module that failed to load, a per-domain unload hook, and a set of opaque fixed-size
 * structs. ModuleUninitializer is a lock-guarded stack of EventHandler delegates that runs all of
 * them when the AppDomain unloads or the process exits. ModuleLoadExceptionHandlerException adds a
 * second, nested exception to the primary one, prints both in one framed report and carries both
 * through serialization. Each struct declares only an explicit byte size and a single field, so
 * managed code sees it as a block of bytes.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;

namespace b
{
    /// <summary>
    /// Together with the protected (SerializationInfo, StreamingContext) constructor, Serializable
    /// lets formatter-based serialization rebuild the exception; this type adds no fields, so only
    /// base exception state is carried.
    /// </summary>
    [Serializable]
    internal class ModuleLoadException : Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ModuleLoadException(string message) : base(message)
        {
        }
    }

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// {0} receives the exception type, {1} the message, {2} the inner exception text and {3}
        /// the nested exception text, with the inner and nested sections each framed by start and
        /// end markers.
        /// </summary>
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private Exception nestedException;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Reads back under the same key that GetObjectData writes. The two key strings must
            // stay identical, since GetValue throws when the key is absent.
            this.NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        public Exception NestedException
        {
            get { return this.nestedException; }
            set { this.nestedException = value; }
        }

        public override string ToString()
        {
            // A missing inner or nested exception becomes an empty string, so its marker section
            // still appears but is blank; for example, with no nested exception the text ends with
            // nothing between the nested start and end markers.
            string inner = this.InnerException != null ? this.InnerException.ToString() : string.Empty;
            string nested = this.NestedException != null ? this.NestedException.ToString() : string.Empty;
            object[] args = new object[]
            {
                this.GetType(),
                this.Message ?? string.Empty,
                inner,
                nested
            };
            return string.Format(formatString, args);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call runs first so the standard exception fields are stored; the nested
            // exception is then added with declared type Exception, so any derived exception type
            // is accepted.
            base.GetObjectData(info, context);
            info.AddValue("NestedException", this.NestedException, typeof(Exception));
        }
    }

    /// <summary>
    /// Derives from Stack so registered handlers are stored as pushed entries; the one instance is
    /// created by the static constructor and held in _ModuleUninitializer.
    /// </summary>
    internal class ModuleUninitializer : Stack
    {
        /// <summary>
        /// The single lock shared by AddHandler and the unload callback, so a push cannot
        /// interleave with the enumeration of handlers.
        /// </summary>
        private static object @lock;

        internal static ModuleUninitializer _ModuleUninitializer;

        [SecurityCritical]
        static ModuleUninitializer()
        {
            // The lock is created before the singleton, so it already exists by the time any
            // caller reaches AddHandler through _ModuleUninitializer.
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // One delegate is attached to both DomainUnload and ProcessExit, so the stored
            // handlers run once for each of those events the runtime raises.
            EventHandler handler = new EventHandler(this.SingletonDomainUnload);
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken = false;
            // Marks the following try as a constrained execution region, so the finally that
            // releases the lock is prepared in advance.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                // This Monitor.Enter overload sets lockTaken only once the lock is held, so the
                // finally exits the monitor only when it was actually entered.
                Monitor.Enter(@lock, ref lockTaken);
                // PrepareDelegate prepares the handler for use inside a constrained region, so it
                // can later run from SingletonDomainUnload without being prepared at that point.
                RuntimeHelpers.PrepareDelegate(handler);
                this.Push(handler);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(@lock);
            }
        }

        /// <summary>
        /// PrePrepareMethod marks this callback so it can be prepared ahead of time for the
        /// constrained region it runs in.
        /// </summary>
        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                Monitor.Enter(@lock, ref lockTaken);
                // Enumerating a Stack yields the most recently pushed entry first, so handlers run
                // in reverse order of registration: after AddHandler(A) then AddHandler(B), B runs
                // before A. Entries are not popped, so all handlers stay registered.
                foreach (EventHandler handler in this)
                {
                    // An exception from a handler leaves the loop, so the remaining handlers are
                    // skipped, while the finally still releases the lock.
                    handler(source, arguments);
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(@lock);
            }
        }
    }
}

/// <summary>
/// Size reserves 26 bytes, but the single long field names only the first eight; the rest has no
/// managed field and is reached only through pointers or native code. NativeCppClass marks the type
/// as a native C++ class, and UnsafeValueType flags it as containing an unmanaged array. Every
/// struct below follows this pattern of one long or int field plus an explicit Size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 26)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock26
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 31)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock31
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock32
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 33)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock33
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 34)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock34
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 35)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock35
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock36
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 37)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock37
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 38)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock38
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 39)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock39
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock40
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 41)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock41
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 42)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock42
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 43)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock43
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 44)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock44
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 45)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock45
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 46)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock46
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 47)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock47
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock48
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 49)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock49
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 50)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock50
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 51)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock51
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 52)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock52
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 55)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock55
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 56)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock56
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 58)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock58
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 60)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock60
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 63)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock63
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 72)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock72
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 73)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock73
{
    private long data;
}

/// <summary>
/// At 22 bytes this is smaller than the blocks declared before it; the order in which these types
/// are declared has no effect on their layout.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 22)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock22
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 76)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock76
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 85)]
[UnsafeValueType]
[NativeCppClass]
internal struct NativeBlock85
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 94)]
[NativeCppClass]
[UnsafeValueType]
internal struct NativeBlock94
{
    private long data;
}

/// <summary>
/// The int-based blocks carry no UnsafeValueType, unlike the long-based ones; here 20 bytes means a
/// 4-byte int followed by 16 unnamed bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct NativeIntBlock20A
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct NativeIntBlock28A
{
    private int data;
}

/// <summary>
/// Same size and field as NativeIntBlock20A but a distinct type, so a value of one cannot be
/// assigned to the other without reinterpreting memory.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct NativeIntBlock20B
{
    private int data;
}

/// <summary>
/// Same layout as NativeIntBlock28A but a separate type, as with the 20-byte pair.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct NativeIntBlock28B
{
    private int data;
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
internal struct NativeIntBlock12
{
    private int data;
}

/// <summary>
/// 208 bytes whose only managed member is the leading long; all other contents are read and written
/// outside this code.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 208)]
[NativeCppClass]
[UnsafeValueType]
internal struct AES
{
    private long data;
}

/// <summary>
/// 64 bytes and, unlike most types here, not marked UnsafeValueType.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 64)]
[NativeCppClass]
internal struct EHExceptionRecord
{
    private long data;
}

/// <summary>
/// Most GSTR structs share their names with operations in GrpClientNetWrapper but declare only a
/// size, from 208 to 288 bytes here; GSTRCreateRevision, GSTRDeleteTagUserInfo and GSTRGetBoxDrives
/// all use 232.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 216)]
[UnsafeValueType]
[NativeCppClass]
internal struct GSTRBackToRevision
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 224)]
[NativeCppClass]
[UnsafeValueType]
internal struct GSTRConvertToServerPath
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 232)]
[NativeCppClass]
[UnsafeValueType]
internal struct GSTRCreateRevision
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 232)]
[NativeCppClass]
[UnsafeValueType]
internal struct GSTRDeleteTagUserInfo
{
    private long data;
}

/// <summary>
/// At 280 bytes this is the second largest GSTR block, behind GSTRGetRevisionInfo.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 280)]
[UnsafeValueType]
[NativeCppClass]
internal struct GSTRGeneralRequest
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 232)]
[NativeCppClass]
[UnsafeValueType]
internal struct GSTRGetBoxDrives
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 224)]
[UnsafeValueType]
[NativeCppClass]
internal struct GSTRGetFirstFileHistory
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 224)]
[NativeCppClass]
[UnsafeValueType]
internal struct GSTRGetFirstFileViewHistory
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 208)]
[UnsafeValueType]
[NativeCppClass]
internal struct GSTRGetNextFileHistory
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 224)]
[NativeCppClass]
[UnsafeValueType]
internal struct GSTRGetOrgFolderProhibition
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 240)]
[UnsafeValueType]
[NativeCppClass]
internal struct GSTRGetRevision
{
    private long data;
}

[StructLayout(LayoutKind.Sequential, Size = 216)]
[UnsafeValueType]
[NativeCppClass]
internal struct GSTRGetRevisionCount
{
    private long data;
}

/// <summary>
/// At 288 bytes this is the largest of the GSTR blocks here.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 288)]
[NativeCppClass]
[UnsafeValueType]
internal struct GSTRGetRevisionInfo
{
    private long data;
}
