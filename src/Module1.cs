/*
 * Bridges this managed code with its native C++ runtime and holds shared helpers that other code
 * calls. Module loading counts itself in aan inside a constrained region and keeps an error
 * message in a GCHandle slot; HandleProcessExit and ReleaseAfterFailure drop that count and run
 * the exit callbacks. A nesting counter, with a fresh object handed to bky whenever bkz() yields
 * null, requires paired Enter and Exit calls and runs bla() when it returns to zero. The exit-list
 * initializers keep their list pointers only in encoded form. The remaining methods wrap CRT,
 * Win32, COM and MFC imports with checked arithmetic and error-to-exception mapping, and add
 * numeric helpers for angles, quadratics, easing curves and RGB color conversion.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using ATL;
using ATL._ATL_SAFE_ALLOCA_IMPL;
using g;

internal partial class Module1
{
	/// <summary>
	/// Progress markers that the Reset helpers return to Progress.State.AtStart.
	/// FixedAddressValueType keeps each of these statics at one address for its lifetime, so native
	/// code may hold a pointer to it.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State CurrentProgress;

	/// <summary>
	/// ClearLoadPending sets this to false.
	/// </summary>
	[FixedAddressValueType]
	internal static bool LoadPending;

	/// <summary>
	/// ResetUnloadProgress returns this to AtStart.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State UnloadProgress;

	/// <summary>
	/// ResetRegistrationProgress returns this to AtStart.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State RegistrationProgress;

	/// <summary>
	/// One-shot latch for HandleProcessExit. Interlocked.Exchange flips it from 0 to 1, so only the
	/// first caller runs the exit callback. ResetExitCallbackEntered rearms it.
	/// </summary>
	[FixedAddressValueType]
	internal static int ExitCallbackEntered;

	/// <summary>
	/// Gate read by HandleProcessExit, which does nothing while this is 0. DisarmExitHandler sets
	/// it to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int ExitHandlerArmed;

	/// <summary>
	/// ResetInitializationProgress returns this to AtStart.
	/// </summary>
	[FixedAddressValueType]
	internal static Progress.State InitializationProgress;

	/// <summary>
	/// Capacity of the app-domain exit list, counted in entries. _initatexit_app_domain sets it to
	/// 32 for a 256-byte block, which is 8 bytes per entry.
	/// </summary>
	[FixedAddressValueType]
	internal static ulong __exit_list_size_app_domain;

	/// <summary>
	/// Start of the app-domain exit list, stored in the form returned by _encode_pointer. It has to
	/// go through _decode_pointer before it is dereferenced.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitbegin_app_domain;

	/// <summary>
	/// End of the used part of the app-domain exit list, also encoded. Right after initialization
	/// it equals the start, which means the list is empty.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static delegate*<void>* __onexitend_app_domain;

	/// <summary>
	/// Nesting counter for the scope helpers. It restarts at 0 when bkz() is found null, rises on
	/// every enter and falls on every exit. bla() runs when it comes back to 0.
	/// </summary>
	[FixedAddressValueType]
	internal static int AtexitNestingDepth;

	/// <summary>
	/// Raw GCHandle pointer read by GetManagedState. It is cleared to null before each bky call
	/// that passes in a new value.
	/// </summary>
	[FixedAddressValueType]
	internal unsafe static void* ManagedStateHandle;

	/// <summary>
	/// CRT pointer encoding. The atexit initializers store exit-list addresses through
	/// _encode_pointer, and anything reading those fields needs _decode_pointer to get back a
	/// usable address.
	/// </summary>
	[DllImport("MSVCR80.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encode_pointer")]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* _encode_pointer(void* p0);

	[DllImport("MSVCR80.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_decode_pointer")]
	[SuppressUnmanagedCodeSecurity]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	public unsafe static extern void* _decode_pointer(void* p0);

	/// <summary>
	/// Returns the encoded form of a null pointer. An encoded slot should be compared against this
	/// value, not against plain null.
	/// </summary>
	[DllImport("MSVCR80.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "_encoded_null")]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _encoded_null();

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _getFiberPtrId();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _amsg_exit(int p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void __security_init_cookie();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void Sleep(uint p0);

	/// <summary>
	/// Raises the module-load failure. LoadNativeModule passes the message kept in the handle
	/// together with the caught exception, or null when the thrown object was not an Exception.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowModuleLoadException(string p0, Exception p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowModuleLoadException(string p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void RunNativeRoutine();

	/// <summary>
	/// ReleaseAfterFailure uses this to report a failure during cleanup together with the original
	/// load exception.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void ThrowNestedModuleLoadException(Exception p0, Exception p1);

	/// <summary>
	/// Registers a handler for module teardown. ReportUnloadRegistrationFailure hooks
	/// HandleProcessExit through it.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void AddUninitializerHandler(EventHandler p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void _cexit();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void terminate();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void ExchangePointer(void** p0, void* p1, void* p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern RawBlock8* InitializeString(RawBlock8* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroyString(RawBlock8* p0);

	/// <summary>
	/// This and AfxThrowMemoryException are the two exceptions that the CRT error mappers below
	/// raise. ThrowIfFailed routes its memory-failure value to the memory one.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void AfxThrowInvalidArgException();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint GetVersion();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int wcscpy_s(char* p0, ulong p1, char* p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int CompareStringA(uint p0, uint p1, sbyte* p2, int p3, sbyte* p4, int p5);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int lstrcmpiW(char* p0, char* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint SysStringByteLen(char* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void AfxThrowOleException(int p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* CharUpperA(sbyte* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int lstrcmpiA(sbyte* p0, sbyte* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern uint GetLastError();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern char* CharLowerW(char* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int GetStringTypeExA(uint p0, uint p1, sbyte* p2, int p3, ushort* p4);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int lstrlenW(char* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int CompareStringW(uint p0, uint p1, char* p2, int p3, char* p4, int p5);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint GetEnvironmentVariableA(sbyte* p0, sbyte* p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "__stdcall", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* _recalloc(void* p0, ulong p1, ulong p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int GetStringTypeExW(uint p0, uint p1, char* p2, int p3, ushort* p4);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* CharLowerA(sbyte* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int WideCharToMultiByte(uint p0, uint p1, char* p2, int p3, sbyte* p4, int p5, sbyte* p6, int* p7);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void AfxThrowMemoryException();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern char* CharUpperW(char* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern char* SysAllocStringByteLen(sbyte* p0, uint p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int _resetstkoflw();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int VariantCopy(tagVARIANT* p0, tagVARIANT* p1);

	/// <summary>
	/// malloc and free back AllocateMemory, FreeMemory, AllocateBuffer, FreeBuffer and
	/// FreeIfNotFixedBuffer. A block taken from malloc goes back through free.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* malloc(ulong p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* calloc(ulong p0, ulong p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void free(void* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int lstrlenA(sbyte* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint GetEnvironmentVariableW(char* p0, char* p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern int __CxxQueryExceptionSize();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __CxxDetectRethrow(void* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern void AfxTryCleanup();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?AfxGetCurrentContext@@YGPAUtagAFX_EXCEPTION_LINK@@ZZ", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern AFX_EXCEPTION_LINK* InitializeExceptionLink(AFX_EXCEPTION_LINK* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "?CStdioFile@@SPAV1@PAU_iobuf@@@Z", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CStdioFile* OpenStdioFile(CStdioFile* p0, sbyte* p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestroyStdioFile(CStdioFile* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* GetStringData(cw* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern RawBlock8* InitializeString(RawBlock8* p0, RawBlock8* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern RawBlock8* AssignString(RawBlock8* p0, RawBlock8* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern RawBlock8* AssignString(RawBlock8* p0, sbyte* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int FindCharacter(RawBlock8* p0, sbyte p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern RawBlock8* CopySubstring(RawBlock8* p0, RawBlock8* p1, int p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* @new(ulong p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void SetArrayElement(CObArray* p0, long p1, CObject* p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void delete(void* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CRuntimeClass* GetObjectRuntimeClass(CObject* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void InvokeDumpHandler(void* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern sbyte* ReadStdioLine(CStdioFile* p0, sbyte* p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int _strnicmp(sbyte* p0, sbyte* p1, ulong p2);

	/// <summary>
	/// The CRT math imports are declared here, but the numeric helpers below compute with
	/// System.Math.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double atan2(double p0, double p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double sin(double p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double fabs(double p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double acos(double p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double tan(double p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double cos(double p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern double sqrt(double p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CRuntimeClass* GetPenRuntimeClass(CPen* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CRuntimeClass* GetGdiObjectRuntimeClass(CGdiObject* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int AttachGdiObject(CGdiObject* p0, void* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int DetachGdiObject(CGdiObject* p0);

	[DllImport("user32.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int AfxMessageBox(sbyte* p0, uint p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern HPEN__* CreatePen(int p0, int p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int GetObjectA(void* p0, int p1, void* p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern cw* ConstructString(cw* p0, IAtlStringMgr* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void DestructString(cw* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern RawBlock8* AssignString(RawBlock8* p0, char* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int CompareStringValue(RawBlock8* p0, sbyte* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CObArray* ConstructObArray(CObArray* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void SetArraySize(CObArray* p0, long p1, long p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern IAtlStringMgr* AfxGetStringManager();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* AllocateNative(ulong p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int GetStringLength(cw* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern RawBlock8* InitializeString(RawBlock8* p0, sbyte* p1);

	/// <summary>
	/// Returns the number of bytes actually read. ReadBytesExactly turns any shortfall into an
	/// archive exception.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint ReadArchive(CArchive* p0, void* p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void WriteArchive(CArchive* p0, void* p1, uint p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern ulong ReadCount(CArchive* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void WriteCount(CArchive* p0, ulong p1);

	/// <summary>
	/// Returns an errno-style code, which CopyMemorySafe maps to MFC exceptions.
	/// </summary>
	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int memcpy_s(void* p0, ulong p1, void* p2, ulong p3);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CRuntimeClass* GetBaseRuntimeClass();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void RemoveArrayRange(CObArray* p0, long p1, long p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void FreeObArray(CObArray* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void SerializeObArray(CObArray* p0, CArchive* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern uint SetPixel(HDC__* p0, int p1, int p2, uint p3);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CPoint* MoveToPoint(CDC* p0, CPoint* p1, int p2, int p3);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int LineTo(CDC* p0, int p1, int p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int Ellipse(HDC__* p0, int p1, int p2, int p3, int p4);

	[DllImport("msvcr80.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true, EntryPoint = "log")]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public static extern float logf(float p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void AfxThrowArchiveException(int p0, sbyte* p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CGdiObject* FromHandleGdiObject(void* p0);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern int Polygon(HDC__* p0, tagPOINT* p1, int p2);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern void* GetCurrentObject(HDC__* p0, uint p1);

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CRuntimeClass* GetGraphicsRuntimeClass();

	[DllImport("", CallingConvention = CallingConvention.Cdecl, EntryPoint = "", SetLastError = true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	[SuppressUnmanagedCodeSecurity]
	public unsafe static extern CPen* SelectPen(CDC* p0, CPen* p1);

	/// <summary>
	/// __native_dllmain_reason holds uint.MaxValue when no DllMain reason has been recorded, so any
	/// other value means one is set.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasDllMainReason()
	{
		return __native_dllmain_reason != uint.MaxValue;
	}

	/// <summary>
	/// 1 is the DllMain process-attach reason code.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllProcessAttach()
	{
		return (byte)((__native_dllmain_reason == 1) ? 1 : 0) != 0;
	}

	/// <summary>
	/// 0 is the DllMain process-detach reason code.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsDllProcessDetach()
	{
		return (byte)((__native_dllmain_reason == 0) ? 1 : 0) != 0;
	}

	/// <summary>
	/// Uses the same uint.MaxValue convention as HasDllMainReason, applied to
	/// __native_vcclrit_reason.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasVcclritReason()
	{
		return __native_vcclrit_reason != uint.MaxValue;
	}

	/// <summary>
	/// Returns true in three cases, checked in order: no DllMain reason is recorded; a vcclrit
	/// reason is recorded; or the DllMain reason is neither attach (1) nor detach (0). Example:
	/// reason 2 with no vcclrit reason reaches the last test and returns true, while reason 1
	/// returns false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsOtherDllReason()
	{
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		if (__native_dllmain_reason != 1 && __native_dllmain_reason != 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Calls GC.KeepAlive on a boxed int and returns 0.
	/// </summary>
	internal unsafe static int KeepManagedAlive(void* cookie)
	{
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsStartupInProgress()
	{
		// True when bjq() holds and aaj is false, or when bjr() holds, aam is false and
		// __native_startup_state is 0, its first enum value. The byte round trip only converts the
		// condition to bool.
		return (byte)(((bjq() && !aaj) || (bjr() && !aam && (int)__native_startup_state == 0)) ? 1 : 0) != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsUnloadAllowed()
	{
		// Reports aal unchanged.
		return aal;
	}

	/// <summary>
	/// After this runs, HandleProcessExit returns without acting until ExitHandlerArmed is set
	/// nonzero again.
	/// </summary>
	internal static void DisarmExitHandler()
	{
		ExitHandlerArmed = 0;
	}

	/// <summary>
	/// Rearms the one-shot latch, so a later HandleProcessExit call can run the exit callback
	/// again.
	/// </summary>
	internal static void ResetExitCallbackEntered()
	{
		ExitCallbackEntered = 0;
	}

	internal static void ClearLoadPending()
	{
		LoadPending = false;
	}

	internal static void ResetCurrentProgress()
	{
		CurrentProgress = Progress.State.AtStart;
	}

	internal static void ResetRegistrationProgress()
	{
		RegistrationProgress = Progress.State.AtStart;
	}

	internal static void ResetInitializationProgress()
	{
		InitializationProgress = Progress.State.AtStart;
	}

	internal static void ResetUnloadProgress()
	{
		UnloadProgress = Progress.State.AtStart;
	}

	/// <summary>
	/// Stores the registration-failure text as the target of the GCHandle held in the first slot of
	/// support, then registers HandleProcessExit for teardown. support must already hold a live
	/// handle from AllocateLanguageHandle.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void ReportUnloadRegistrationFailure(LanguageSupport* support)
	{
		IntPtr target = new IntPtr((void*)(*(nint*)support));
		string target2 = "The C++ module failed to load during registration for the unload events.\n";
		GCHandle gCHandle = (GCHandle)target;
		gCHandle.Target = target2;
		AddUninitializerHandler((EventHandler)HandleProcessExit);
	}

	/// <summary>
	/// Runs _app_exit_callback. ReleaseAfterFailure reaches the callback through this method.
	/// </summary>
	internal static void InvokeAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Teardown order: _exit_callback runs first, then aaj is cleared. If aav is set, _cexit runs,
	/// the native startup state goes back to __uninitialized and aav is cleared, so a second call
	/// skips _cexit. aam is cleared last, and the method returns 0.
	/// </summary>
	internal unsafe static int RunExitCallbacks(void* cookie)
	{
		_exit_callback();
		aaj = false;
		if (aav)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			aav = false;
		}
		aam = false;
		return 0;
	}

	/// <summary>
	/// Acts at most once per arming. It runs only when ExitHandlerArmed is nonzero and it wins the
	/// exchange of ExitCallbackEntered from 0 to 1. It then lowers aan, runs _app_exit_callback and
	/// calls bkl() only if that decrement reached 0. Example: with aan at 2, the first call leaves
	/// 1 and skips bkl().
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	internal static void HandleProcessExit(object source, EventArgs arguments)
	{
		if (ExitHandlerArmed != 0 && Interlocked.Exchange(ref ExitCallbackEntered, 1) == 0)
		{
			// The decrement result is captured before the callback runs, so the zero test reflects
			// this call's own decrement even if other code changes aan in the meantime.
			bool lastReference = Interlocked.Decrement(ref aan) == 0;
			_app_exit_callback();
			if ((byte)(lastReference ? 1 : 0) != 0)
			{
				bkl();
			}
		}
	}

	/// <summary>
	/// Undoes the aan increment that LoadNativeModule made before failing. It mirrors
	/// HandleProcessExit but skips the arming checks. An exception thrown during this cleanup is
	/// raised again through ThrowNestedModuleLoadException, paired with innerException, the
	/// original load failure. A thrown object that is not an Exception passes null as the second
	/// argument.
	/// </summary>
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void ReleaseAfterFailure(LanguageSupport* support, Exception innerException)
	{
		try
		{
			bool lastReference = Interlocked.Decrement(ref aan) == 0;
			InvokeAppExitCallback();
			if (lastReference)
			{
				bkl();
			}
		}
		catch (Exception ex)
		{
			ThrowNestedModuleLoadException(innerException, ex);
		}
		catch
		{
			ThrowNestedModuleLoadException(innerException, null);
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void LoadNativeModule(LanguageSupport* support)
	{
		// flag records whether aan was incremented, so the catch blocks roll back only a count
		// that was actually taken.
		bool flag = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			// The message is stored before any other work, so either catch block can read it back
			// with GetMessageTarget. support must already hold a handle from
			// AllocateLanguageHandle.
			SetMessageTarget((k*)support, "The C++ module failed to load.\n");
			// The increment and the flag assignment sit in the finally block of an empty try
			// inside a constrained region. A thread abort does not break into such a finally
			// block, so the count and the flag cannot get out of step.
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref aan);
				flag = true;
			}
			// A failure thrown from bki reaches the catch blocks below with flag already true.
			bki(support);
		}
		catch (Exception innerException)
		{
			// Rolls back the count before raising, then reports with the stored message.
			// ReleaseAfterFailure may itself throw a nested exception first.
			if (flag)
			{
				ReleaseAfterFailure(support, innerException);
			}
			ThrowModuleLoadException(GetMessageTarget((k*)support), innerException);
		}
		catch
		{
			// Same path for thrown objects that are not System.Exception, with no inner exception.
			if (flag)
			{
				ReleaseAfterFailure(support, null);
			}
			ThrowModuleLoadException(GetMessageTarget((k*)support), (Exception)null);
		}
	}

	/// <summary>
	/// Allocates a GCHandle with a null target and writes its pointer into the first pointer-sized
	/// slot of support. Pair with FreeLanguageHandle to release it. Returns the same pointer it was
	/// given.
	/// </summary>
	internal unsafe static LanguageSupport* AllocateLanguageHandle(LanguageSupport* support)
	{
		IntPtr intPtr = (nint)GCHandle.Alloc((object)null);
		*(nint*)support = (nint)intPtr.ToPointer();
		return support;
	}

	/// <summary>
	/// Frees the handle and writes 0 back into the slot.
	/// </summary>
	internal unsafe static void FreeLanguageHandle(LanguageSupport* support)
	{
		IntPtr target = new IntPtr((void*)(*(nint*)support));
		GCHandle gCHandle = (GCHandle)target;
		gCHandle.Free();
		*(nint*)support = 0;
	}

	/// <summary>
	/// Uses the same GCHandle slot scheme as AllocateLanguageHandle, for a k block.
	/// SetMessageTarget and GetMessageTarget need the handle in place.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static k* AllocateMessageHandle(k* handle)
	{
		IntPtr intPtr = (nint)GCHandle.Alloc((object)null);
		*(nint*)handle = (nint)intPtr.ToPointer();
		return handle;
	}

	/// <summary>
	/// Releases the handle from AllocateMessageHandle and writes 0 back into the slot.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void FreeMessageHandle(k* handle)
	{
		IntPtr target = new IntPtr((void*)(*(nint*)handle));
		GCHandle gCHandle = (GCHandle)target;
		gCHandle.Free();
		*(nint*)handle = 0;
	}

	/// <summary>
	/// Replaces the handle's target with message, which stays reachable through the handle until it
	/// is replaced or the handle is freed. Returns handle so calls can be chained.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static k* SetMessageTarget(k* handle, string message)
	{
		IntPtr target = new IntPtr((void*)(*(nint*)handle));
		string target2 = message;
		GCHandle gCHandle = (GCHandle)target;
		gCHandle.Target = target2;
		return handle;
	}

	/// <summary>
	/// Reads the target back as a string. It is null if nothing has been stored since the handle
	/// was allocated.
	/// </summary>
	internal unsafe static string GetMessageTarget(k* handle)
	{
		IntPtr target = new IntPtr((void*)(*(nint*)handle));
		GCHandle gCHandle = (GCHandle)target;
		return (string)gCHandle.Target;
	}

	/// <summary>
	/// Rebuilds a GCHandle from ManagedStateHandle and returns it boxed as a ValueType, or null
	/// when the field is null. The handle itself is returned, not its target.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static ValueType GetManagedState()
	{
		if (ManagedStateHandle != null)
		{
			IntPtr intPtr = new IntPtr(ManagedStateHandle);
			return (ValueType)GCHandle.FromIntPtr(intPtr);
		}
		return null;
	}

	/// <summary>
	/// Clears ManagedStateHandle before passing value to bky, so GetManagedState returns null until
	/// the field is set again.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void SetManagedState(object value)
	{
		ManagedStateHandle = null;
		bky(value);
	}

	/// <summary>
	/// True exactly when bkz() returns a non-null value.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasManagedState()
	{
		return (byte)((bkz() != null) ? 1 : 0) != 0;
	}

	/// <summary>
	/// If bkz() is null, hands a new object to bky and restarts the depth at 0; then counts this
	/// entry. Each call must be matched by ExitNativeScope. Example: two enters give depth 2; the
	/// first exit leaves 1, and the second reaches 0 and calls bla().
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void EnterNativeScope()
	{
		if (bkz() == null)
		{
			object value = new object();
			ManagedStateHandle = null;
			bky(value);
			AtexitNestingDepth = 0;
		}
		AtexitNestingDepth++;
	}

	/// <summary>
	/// Only the exit that brings the depth back to exactly 0 calls bla().
	/// </summary>
	[DebuggerStepThrough]
	internal static void ExitNativeScope()
	{
		AtexitNestingDepth--;
		if (AtexitNestingDepth == 0)
		{
			bla();
		}
	}

	/// <summary>
	/// Calls Monitor.Enter on the object from bkz(). Monitor.Enter throws ArgumentNullException on
	/// null, so use TryLockManagedState when that object may be absent. Pair this call with
	/// UnlockManagedState on the same thread.
	/// </summary>
	[DebuggerStepThrough]
	internal static void LockManagedState()
	{
		Monitor.Enter(bkz());
	}

	/// <summary>
	/// Monitor.Exit requires the calling thread to own the lock, so this must follow
	/// LockManagedState on the same thread.
	/// </summary>
	[DebuggerStepThrough]
	internal static void UnlockManagedState()
	{
		Monitor.Exit(bkz());
	}

	/// <summary>
	/// Locks only when bkz() is non-null and reports whether it did. Call TryUnlockManagedState
	/// only after this has returned true.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryLockManagedState()
	{
		bool result = false;
		if ((byte)((bkz() != null) ? 1 : 0) != 0)
		{
			Monitor.Enter(bkz());
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Mirrors TryLockManagedState: exits the monitor only when bkz() is non-null and reports
	/// whether it did.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryUnlockManagedState()
	{
		bool result = false;
		if ((byte)((bkz() != null) ? 1 : 0) != 0)
		{
			Monitor.Exit(bkz());
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Does the same setup and depth increment as EnterNativeScope, then reports whether bkz() is
	/// non-null afterwards.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EnterNativeScopeChecked()
	{
		if (bkz() == null)
		{
			object value = new object();
			ManagedStateHandle = null;
			bky(value);
			AtexitNestingDepth = 0;
		}
		AtexitNestingDepth++;
		return (byte)((bkz() != null) ? 1 : 0) != 0;
	}

	/// <summary>
	/// Follows the same rule as ExitNativeScope: decrement, and call bla() when the depth reaches
	/// 0.
	/// </summary>
	[DebuggerStepThrough]
	internal static void ExitNativeScopeChecked()
	{
		AtexitNestingDepth--;
		if (AtexitNestingDepth == 0)
		{
			bla();
		}
	}

	/// <summary>
	/// Enters the same nesting scope as EnterNativeScope. If bkz() is then non-null, it allocates a
	/// 256-byte native block for the exit list. ack and acl both receive the block's encoded
	/// address, so the list starts empty, and acj is set to 32 entries. Returns 1 on that path and
	/// 0 otherwise.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		int result = 0;
		if (bkz() == null)
		{
			object value = new object();
			ManagedStateHandle = null;
			bky(value);
			AtexitNestingDepth = 0;
		}
		AtexitNestingDepth++;
		if ((byte)((bkz() != null) ? 1 : 0) != 0)
		{
			// The raw AllocHGlobal address is kept only in encoded form, so anything reading ack
			// or acl must decode it first.
			ack = (delegate*<void>*)_encode_pointer(Marshal.AllocHGlobal(256).ToPointer());
			acl = ack;
			acj = 32uL;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Works like _initatexit_m but fills the app-domain fields. It returns 1 even when bkz() stays
	/// null and no block is allocated.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		if (bkz() == null)
		{
			object value = new object();
			ManagedStateHandle = null;
			bky(value);
			AtexitNestingDepth = 0;
		}
		AtexitNestingDepth++;
		if ((byte)((bkz() != null) ? 1 : 0) != 0)
		{
			__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(Marshal.AllocHGlobal(256).ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32uL;
		}
		return 1;
	}

	/// <summary>
	/// Returns the ModuleHandle of the module that defines ThisModule.
	/// </summary>
	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Treats the pointer's numeric value as a metadata method token and resolves it in the module
	/// of ThisModule. Returns the native entry point of the resolved method. The token is narrowed
	/// to int, so only its low 32 bits count.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveMethodPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = typeof(ThisModule).Module.ModuleHandle;
		RuntimeMethodHandle methodHandle = moduleHandle.ResolveMethodHandle((int)(nint)methodToken);
		IntPtr functionPointer = methodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}

	/// <summary>
	/// Maps errno-style CRT codes. 0 and 80 pass through and are returned unchanged; 12 raises
	/// AfxThrowMemoryException; 22, 34 and every other nonzero value raise
	/// AfxThrowInvalidArgException. Example: 80 returns 80, while 13 throws an invalid-argument
	/// exception.
	/// </summary>
	internal static int AfxCrtErrorCheck(int error)
	{
		if (error != 0)
		{
			switch (error)
			{
			default:
				AfxThrowInvalidArgException();
				break;
			case 22:
			case 34:
				AfxThrowInvalidArgException();
				break;
			case 12:
				AfxThrowMemoryException();
				break;
			case 0:
			case 80:
				break;
			}
		}
		return error;
	}

	/// <summary>
	/// Multiplies in 64 bits and accepts the product only if it fits in an int. Adding 2^31 moves
	/// the int range onto 0..uint.MaxValue, so one unsigned compare checks both ends. Example:
	/// 65536 × 32768 = 2^31 becomes 2^32 after the shift and is rejected, while -65536 × 32768
	/// becomes 0 and is stored. On rejection piResult is left untouched and the method returns
	/// -2147024809, the same failure value the size helpers use.
	/// </summary>
	internal unsafe static int TryMultiplyInt(int* piResult, int iLeft, int iRight)
	{
		long product = (long)iLeft * (long)iRight;
		if ((ulong)(product + 2147483648L) <= uint.MaxValue)
		{
			*piResult = (int)product;
			return 0;
		}
		return -2147024809;
	}

	internal unsafe static void* AllocateMemory(ulong nBytes)
	{
		return malloc(nBytes);
	}

	internal unsafe static void FreeMemory(void* p)
	{
		free(p);
	}

	/// <summary>
	/// The memory-failure value -2147024882 goes to AfxThrowMemoryException. Every other value,
	/// zero included, goes to AfxThrowOleException, so callers invoke this only when hr is already
	/// known to be a failure.
	/// </summary>
	internal static void ThrowIfFailed(int hr)
	{
		if (hr == -2147024882)
		{
			AfxThrowMemoryException();
		}
		AfxThrowOleException(hr);
	}

	/// <summary>
	/// Converts GetLastError into an HRESULT. Values that are zero or negative as an int pass
	/// through unchanged. Positive codes keep their low 16 bits, ORed with 0x80070000. Example: 5
	/// becomes 0x80070005.
	/// </summary>
	internal static void ThrowLastError()
	{
		uint lastError = GetLastError();
		uint hr = ((int)lastError <= 0) ? lastError : ((lastError & 0xFFFF) | 0x80070000);
		ThrowIfFailed((int)hr);
	}

	/// <summary>
	/// Checked wcscpy_s, using the same code mapping as AfxCrtErrorCheck: only 0 and 80 return
	/// normally.
	/// </summary>
	internal unsafe static void CopyWideString(char* _S1, ulong _S1max, char* _S2)
	{
		int errorCode = wcscpy_s(_S1, _S1max, _S2);
		switch (errorCode)
		{
		default:
			AfxThrowInvalidArgException();
			break;
		case 22:
		case 34:
			AfxThrowInvalidArgException();
			break;
		case 12:
			AfxThrowMemoryException();
			break;
		case 0:
		case 80:
			break;
		}
	}

	/// <summary>
	/// A zero BSTR clones to null. Otherwise the copy uses the byte length from SysStringByteLen
	/// instead of scanning for a terminator, so embedded nulls and odd byte counts survive.
	/// </summary>
	internal unsafe static char* CloneBstr(CComBSTR* bstr)
	{
		ulong value = (ulong)(*(nint*)bstr);
		if ((byte)((value == 0) ? 1 : 0) != 0)
		{
			return null;
		}
		return SysAllocStringByteLen(*(sbyte**)bstr, SysStringByteLen((char*)value));
	}

	/// <summary>
	/// True when the CComBSTR's first slot, its string pointer, is zero.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsBstrNull(CComBSTR* bstr)
	{
		return (byte)((*(nint*)bstr == 0) ? 1 : 0) != 0;
	}

	/// <summary>
	/// Reinterprets the CComVariant as its tagVARIANT base and lets VariantCopy clear it and copy
	/// pSrc into it. Returns VariantCopy's HRESULT.
	/// </summary>
	internal unsafe static int CopyVariant(CComVariant* variant, tagVARIANT* pSrc)
	{
		return VariantCopy((tagVARIANT*)variant, pSrc);
	}

	/// <summary>
	/// Copies the 8-byte span value and returns target, so assignments can be chained.
	/// </summary>
	[SpecialName]
	internal unsafe static CFileTimeSpan* AssignFileTimeSpan(CFileTimeSpan* target, CFileTimeSpan* span)
	{
		*(long*)target = *(long*)span;
		return target;
	}

	internal static int _AfxInitManaged()
	{
		return 0;
	}

	[SpecialName]
	internal unsafe static CDumpContext* AssignDumpContext(CDumpContext* target, CDumpContext* dcSrc)
	{
		return target;
	}

	/// <summary>
	/// Zeroes the first 8 bytes of the buffer, which hold its pointer slot, and returns the buffer.
	/// </summary>
	internal unsafe static ck* ResetAllocaBuffer(ck* buffer)
	{
		*(long*)buffer = 0;
		return buffer;
	}

	/// <summary>
	/// Starts the co buffer with a null pointer slot. GetBufferPointer reads that slot and
	/// AllocateBuffer fills it.
	/// </summary>
	internal unsafe static co* InitializeBuffer(co* buffer)
	{
		*(long*)buffer = 0;
		return buffer;
	}

	internal unsafe static sbyte* GetBufferPointer(co* buffer)
	{
		return (sbyte*)(*(nint*)buffer);
	}

	internal unsafe static sbyte* GetVariantBufferPointer(cv* buffer)
	{
		return (sbyte*)(*(nint*)buffer);
	}

	/// <summary>
	/// Passes the stored pointer to free. free accepts null, so a buffer whose slot is still zero
	/// causes no error.
	/// </summary>
	internal unsafe static void FreeBuffer(co* buffer)
	{
		free((void*)(*(nint*)buffer));
	}

	/// <summary>
	/// If malloc fails, ThrowIfFailed raises AfxThrowMemoryException before the slot is written. On
	/// success the slot receives the new block's address.
	/// </summary>
	internal unsafe static void AllocateBuffer(co* buffer, ulong nBytes)
	{
		sbyte* ptr = (sbyte*)malloc(nBytes);
		if (ptr == null)
		{
			ThrowIfFailed(-2147024882);
		}
		*(nint*)buffer = (nint)ptr;
	}

	/// <summary>
	/// Tests for overflow without overflowing: tLeft + tRight exceeds ulong.MaxValue exactly when
	/// ulong.MaxValue - tLeft &lt; tRight. Example: tLeft = ulong.MaxValue - 1 and tRight = 2 gives
	/// 1 &lt; 2, so the method returns -2147024809 and leaves ptResult unwritten.
	/// </summary>
	internal unsafe static int TryAddSizes(ulong* ptResult, ulong tLeft, ulong tRight)
	{
		if (ulong.MaxValue - tLeft < tRight)
		{
			return -2147024809;
		}
		*(long*)ptResult = (long)(tLeft + tRight);
		return 0;
	}

	/// <summary>
	/// Uses the same test as TryAddSizes, but raises a failure through ThrowIfFailed instead of
	/// returning it.
	/// </summary>
	internal static ulong AddSizesChecked(ulong tLeft, ulong tRight)
	{
		ulong result = 0uL;
		if (ulong.MaxValue - tLeft >= tRight)
		{
			result = tLeft + tRight;
		}
		else
		{
			ThrowIfFailed(-2147024809);
		}
		return result;
	}

	/// <summary>
	/// tLeft == 0 is handled first because the product is then 0 and because the overflow test
	/// divides by tLeft. Otherwise tLeft * tRight fits exactly when ulong.MaxValue / tLeft &gt;=
	/// tRight. Example: tLeft = 2^32 and tRight = 2^32 gives 2^32 - 1 &lt; 2^32, so it throws.
	/// </summary>
	internal static ulong MultiplySizesChecked(ulong tLeft, ulong tRight)
	{
		ulong result = 0uL;
		if (tLeft == 0)
		{
			result = 0uL;
		}
		else if (ulong.MaxValue / tLeft >= tRight)
		{
			result = tLeft * tRight;
		}
		else
		{
			ThrowIfFailed(-2147024809);
		}
		return result;
	}

	/// <summary>
	/// Frees pBuff only when it differs from the caller's fixed buffer, so a string that fit in the
	/// fixed storage is never passed to free.
	/// </summary>
	internal unsafe static void FreeIfNotFixedBuffer(sbyte* pBuff, sbyte* pszFixedBuffer, int nFixedBufferLength)
	{
		if ((nint)pBuff != (nint)pszFixedBuffer)
		{
			free(pBuff);
		}
	}

	/// <summary>
	/// Non-throwing twin of MultiplySizesChecked. It writes 0 for a zero tLeft, returns -2147024809
	/// on overflow with ptResult untouched, and returns 0 after storing the product.
	/// </summary>
	internal unsafe static int TryMultiplySizes(ulong* ptResult, ulong tLeft, ulong tRight)
	{
		if (tLeft == 0)
		{
			*(long*)ptResult = 0L;
			return 0;
		}
		if (ulong.MaxValue / tLeft < tRight)
		{
			return -2147024809;
		}
		*(long*)ptResult = (long)(tLeft * tRight);
		return 0;
	}

	internal unsafe static void CleanupExceptionLink(AFX_EXCEPTION_LINK* link)
	{
		AfxTryCleanup();
	}

	internal unsafe static CObject* CastToObject(CObject* obj)
	{
		return obj;
	}

	internal unsafe static void ReleaseObject(CObject* obj)
	{
	}

	internal unsafe static void SerializeObject(CObject* obj, CArchive* ar)
	{
	}

	/// <summary>
	/// Releases memory from AllocateObjectMemory through delete.
	/// </summary>
	internal unsafe static void DeleteMemory(void* p)
	{
		delete(p);
	}

	internal unsafe static void* AllocateObjectMemory(ulong nSize)
	{
		return @new(nSize);
	}

	internal unsafe static void ObjectNoOp(CObject* obj)
	{
	}

	internal unsafe static void DumpObject(CObject* obj, CDumpContext* dc)
	{
	}

	/// <summary>
	/// Searches outward from idealFactor for a divisor of num, testing idealFactor - offset and
	/// then idealFactor + offset at each offset below num / 2. Example: num 12 with idealFactor 5
	/// tests 5 twice at offset 0, then finds 12 % 4 == 0 at offset 1 and returns 4. When num / 2 is
	/// 0 or no divisor turns up, num itself is returned.
	/// </summary>
	internal static int FactorClosestTo(int num, int idealFactor)
	{
		int offset = 0;
		int half = num / 2;
		if (0 < half)
		{
			int candidate = idealFactor;
			do
			{
				if (num % candidate == 0)
				{
					return idealFactor - offset;
				}
				if (num % (offset + idealFactor) == 0)
				{
					return offset + idealFactor;
				}
				offset++;
				candidate--;
			}
			while (offset < half);
		}
		return num;
	}

	/// <summary>
	/// Returns the smallest of a, b, c and d that is strictly greater than lowBound. Any value at
	/// or below lowBound is first replaced by 32767, so 32767 comes back when none qualifies.
	/// Example: lowBound 2 with 1, 5, 3, 9 gives 3.
	/// </summary>
	internal static int minGT(int lowBound, int a, int b, int c, int d)
	{
		a = ((a > lowBound) ? a : 32767);
		b = ((b > lowBound) ? b : 32767);
		c = ((c > lowBound) ? c : 32767);
		d = ((d > lowBound) ? d : 32767);
		return (Math.Min(a, b) < Math.Min(c, d)) ? Math.Min(a, b) : Math.Min(c, d);
	}

	/// <summary>
	/// Exchanges the two values through a temporary and returns 1.
	/// </summary>
	internal unsafe static int SwapDouble(double* a, double* b)
	{
		double temp = *b;
		*b = *a;
		*a = temp;
		return 1;
	}

	/// <summary>
	/// Quadface q owns faces 2q - 1 and 2q. Example: quadface 3 gives odd face 5 and even face 6.
	/// </summary>
	internal unsafe static void FacesForQuadface(int Quadface, int* OddFace, int* EvenFace)
	{
		int evenFace = Quadface * 2;
		*OddFace = evenFace - 1;
		*EvenFace = evenFace;
	}

	/// <summary>
	/// Euclidean distance. Example: (0, 0) to (3, 4) gives 5.
	/// </summary>
	internal static double PointSeparation2D(double x1, double y1, double x2, double y2)
	{
		return Math.Sqrt((y1 - y2) * (y1 - y2) + (x1 - x2) * (x1 - x2));
	}

	internal static double Det2x2(double A, double B, double C, double D)
	{
		return A * D - B * C;
	}

	/// <summary>
	/// Cofactor expansion down the first column, with each 2x2 minor taken by Det2x2 as A·D - B·C.
	/// The middle term is subtracted, as the sign pattern requires.
	/// </summary>
	internal static double Det3x3(double C11, double C12, double C13, double C21, double C22, double C23, double C31, double C32, double C33)
	{
		return Det2x2(C22, C23, C32, C33) * C11 - Det2x2(C12, C13, C32, C33) * C21 + Det2x2(C12, C13, C22, C23) * C31;
	}

	internal static double sqr(double A)
	{
		return A * A;
	}

	/// <summary>
	/// Rounds halves away from zero: the half is subtracted for negatives before the cast truncates
	/// toward zero. Example: 2.5 gives 3 and -2.5 gives -3.
	/// </summary>
	internal static int round(double d)
	{
		if (!(d >= 0.0))
		{
			return (int)(d - 0.5);
		}
		return (int)(d + 0.5);
	}

	/// <summary>
	/// Solves a·u² + b·u + c = 0. When |a| ≤ 0.002 the equation is treated as linear and both
	/// outputs get -c / b; when |b| ≤ 0.002 as well, both outputs are 0. Otherwise a negative
	/// discriminant returns 50 with the outputs untouched, and real roots return 0. Example: a 1, b
	/// -3, c 2 gives discriminant 1, u1 = 2 and u2 = 1.
	/// </summary>
	internal unsafe static int SolveQuadratic(double a, double b, double c, double* u1, double* u2)
	{
		double discriminant = b * b - a * 4.0 * c;
		if (a >= -0.002 && a <= 0.002)
		{
			if (b >= -0.002 && b <= 0.002)
			{
				*u1 = 0.0;
				*u2 = *u1;
			}
			else
			{
				double root = -(c / b);
				*u1 = root;
				*u2 = root;
			}
		}
		else
		{
			if (!(discriminant >= 0.0))
			{
				return 50;
			}
			discriminant = Math.Sqrt(discriminant);
			double denominator = a * 2.0;
			*u1 = (discriminant - b) / denominator;
			*u2 = (-b - discriminant) / denominator;
		}
		return 0;
	}

	/// <summary>
	/// Shifts an angle by whole turns into the window NeutralPoint ± π. C#'s % keeps the sign of
	/// the left operand, so a negative input stays negative after the first step and is lifted by
	/// the first loop. Example: OldTheta -π/2 with NeutralPoint π ends at 3π/2.
	/// </summary>
	internal static double CorrectTheta(double OldTheta, double NeutralPoint)
	{
		OldTheta %= Math.PI * 2.0;
		NeutralPoint %= Math.PI * 2.0;
		double lowerBound = NeutralPoint - Math.PI;
		if (OldTheta < lowerBound)
		{
			do
			{
				OldTheta += Math.PI * 2.0;
			}
			while (OldTheta < lowerBound);
		}
		double upperBound = NeutralPoint + Math.PI;
		if (OldTheta > upperBound)
		{
			do
			{
				OldTheta -= Math.PI * 2.0;
			}
			while (OldTheta > upperBound);
		}
		return OldTheta;
	}

	/// <summary>
	/// Maps x from -1..1 onto t in 0..1, applies the smoothstep 3t² - 2t³, and maps the result back
	/// to -1..1. Example: x 0 gives t 0.5, smoothstep 0.5 and output 0, while x 1 gives 1.
	/// </summary>
	internal static double HalfSingleSCurveFitting(double x)
	{
		double t = x * 0.5 + 0.5;
		return (t * 3.0 * t - t * 2.0 * t * t - 0.5) * 2.0;
	}

	/// <summary>
	/// Smoothstep 3x² - 2x³, which is flat at both ends of 0..1. Example: x 0.25 gives 0.15625.
	/// </summary>
	internal static double SingleSCurveFitting(double x)
	{
		return x * 3.0 * x - x * 2.0 * x * x;
	}

	/// <summary>
	/// Tangent curve through (0, 0), (0.5, 0.5) and (1, 1), with a slope of 2 at the ends and 1 in
	/// the middle. Example: x 0 gives tan(-π/4) · 0.5 + 0.5 = 0.
	/// </summary>
	internal static double ReversedSCurveFitting(double x)
	{
		return Math.Tan((x - 0.5) * Math.PI * 0.5) * 0.5 + 0.5;
	}

	/// <summary>
	/// Computes 1 - (1 - x)², which rises fast near 0 and levels off at 1. Example: x 0.5 gives
	/// 0.75.
	/// </summary>
	internal static double ExpCurveFitting(double x)
	{
		x = 1.0 - x;
		return 1.0 - x * x;
	}

	/// <summary>
	/// Adds 0.5 and then truncates toward zero, so halves round up only for non-negative values.
	/// Example: -1.2 gives 0 here, while round gives -1.
	/// </summary>
	internal static int DoubleToInt(double Value)
	{
		return (int)(Value + 0.5);
	}

	/// <summary>
	/// Color is laid out like a Win32 COLORREF: red in the low byte, then green, then blue. Value
	/// is the largest channel and Saturation is (max - min) / max. Hue, in degrees, depends on
	/// which channel is largest. Example: 0xFF0000 is pure blue, giving hue 4 · 60 = 240 and
	/// saturation 1.
	/// </summary>
	internal unsafe static void RGB_To_HSV(uint Color, double* Hue, double* Saturation, double* Value)
	{
		double red = (double)(Color & 0xFF) / 255.0;
		double green = (double)((Color >> 8) & 0xFF) / 255.0;
		double blue = (double)((Color >> 16) & 0xFF) / 255.0;
		double max = Math.Max(red, Math.Max(green, blue));
		double min = Math.Min(red, Math.Min(green, blue));
		*Value = max;
		double delta = 0.0;
		double saturation;
		if (max != 0.0)
		{
			delta = max - min;
			saturation = delta / max;
			*Saturation = saturation;
		}
		else
		{
			*Saturation = 0.0;
			saturation = 0.0;
		}
		// Hue is undefined for greys, and the code reports that case with 10001.0, a value outside
		// 0..360.
		if (!(saturation == 0.0))
		{
			double range = delta;
			if (red == max)
			{
				*Hue = (green - blue) / range;
			}
			else if (green == max)
			{
				*Hue = (blue - red) / range + 2.0;
			}
			else if (blue == max)
			{
				*Hue = (red - green) / range + 4.0;
			}
			double hue = *Hue * 60.0;
			*Hue = hue;
			// A red-dominant color with more blue than green gives a negative sector, so 360 is
			// added. Example: red 1, green 0, blue 0.5 gives -0.5 · 60 = -30, stored as 330.
			if (hue < 0.0)
			{
				*Hue = hue + 360.0;
			}
		}
		else
		{
			*Hue = 10001.0;
		}
	}

	/// <summary>
	/// HSL lightness on the 0..255 scale: the mean of the largest and smallest channel, truncated.
	/// Example: red 255, green 128, blue 0 gives 127.
	/// </summary>
	internal static int RGB_To_Lightness(uint Color)
	{
		int red = (int)(byte)Color;
		int green = (int)(byte)(Color >> 8);
		int blue = (int)(byte)(Color >> 16);
		int max = (byte)Math.Max(red, Math.Max(green, blue));
		int min = (byte)Math.Min(red, Math.Min(green, blue));
		return (min + max) / 2;
	}

	/// <summary>
	/// Signed shortest turn from Theta1 to Theta2, in -π..π. CorrectTheta first places both angles
	/// in 0..2π around π. A raw difference beyond π in either direction is replaced by the
	/// equivalent turn the other way. Example: Theta1 0.1 and Theta2 6.2 give -(2π - 6.1), about
	/// -0.183.
	/// </summary>
	internal static double DifferenceBetweenAngles(double Theta1, double Theta2)
	{
		Theta1 = CorrectTheta(Theta1, Math.PI);
		Theta2 = CorrectTheta(Theta2, Math.PI);
		double result = Theta2 - Theta1;
		if (result > Math.PI)
		{
			return 0.0 - (Math.PI * 2.0 - Theta2 + Theta1);
		}
		if (Theta1 - Theta2 > Math.PI)
		{
			return Math.PI * 2.0 - Theta1 + Theta2;
		}
		return result;
	}

	internal unsafe static int GetObject(void* h, int c, void* pv)
	{
		return GetObjectA(h, c, pv);
	}

	/// <summary>
	/// Creates the GDI pen, attaches its handle to the CPen wrapper and returns AttachGdiObject's
	/// result.
	/// </summary>
	internal unsafe static int CreatePenObject(CPen* pen, int nPenStyle, int nWidth, uint crColor)
	{
		return AttachGdiObject((CGdiObject*)pen, (void*)CreatePen(nPenStyle, nWidth, crColor));
	}

	internal unsafe static CPoint* IdentityPoint(CPoint* point)
	{
		return point;
	}

	/// <summary>
	/// Passes a size of 0, with -1 as the second argument, to SetArraySize.
	/// </summary>
	internal unsafe static void ResetArraySize(CObArray* array)
	{
		SetArraySize(array, 0L, -1L);
	}

	/// <summary>
	/// Compares str1 with the raw character data of str2, read by viewing str2 as a cw. The strings
	/// count as equal when CompareStringValue returns 0.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool StringsEqual(RawBlock8* str1, RawBlock8* str2)
	{
		return (byte)((CompareStringValue(str1, GetStringData((cw*)str2)) == 0) ? 1 : 0) != 0;
	}

	internal unsafe static IAtlStringMgr* GetStringManager()
	{
		return AfxGetStringManager();
	}

	/// <summary>
	/// Widens to double for Math.Abs and narrows back. Both conversions are exact for every float.
	/// </summary>
	internal static float fabsf(float _X)
	{
		return (float)Math.Abs((double)_X);
	}

	/// <summary>
	/// Placement-style allocation: returns _Where as given and allocates nothing. The memory at
	/// _Where must already be large enough for the object.
	/// </summary>
	internal unsafe static void* AllocateAt(ulong size, void* _Where)
	{
		return _Where;
	}

	/// <summary>
	/// Checked memcpy_s, using the same code mapping as AfxCrtErrorCheck. Only 0 and 80 return
	/// normally; 12 raises a memory exception and any other code an invalid-argument exception.
	/// </summary>
	internal unsafe static void CopyMemorySafe(void* _S1, ulong _S1max, void* _S2, ulong _N)
	{
		int errorCode = memcpy_s(_S1, _S1max, _S2, _N);
		switch (errorCode)
		{
		default:
			AfxThrowInvalidArgException();
			break;
		case 22:
		case 34:
			AfxThrowInvalidArgException();
			break;
		case 12:
			AfxThrowMemoryException();
			break;
		case 0:
		case 80:
			break;
		}
	}

	/// <summary>
	/// Raises an archive exception with code 3 whenever fewer than nCount bytes come back, so
	/// callers never see a partial read.
	/// </summary>
	internal unsafe static void ReadBytesExactly(CArchive* archive, void* lpBuf, uint nCount)
	{
		if (ReadArchive(archive, lpBuf, nCount) != nCount)
		{
			AfxThrowArchiveException(3, null);
		}
	}

	/// <summary>
	/// Integer-exponent overload; RaiseToIntegerPower does the work.
	/// </summary>
	internal static double pow(double _X, int _Y)
	{
		return RaiseToIntegerPower(_X, _Y);
	}

	/// <summary>
	/// Natural logarithm, computed in double and narrowed to float.
	/// </summary>
	internal static float log(float _X)
	{
		return (float)Math.Log((double)_X);
	}

	internal unsafe static CRuntimeClass* GetDefaultRuntimeClass()
	{
		return GetBaseRuntimeClass();
	}

	internal unsafe static CRuntimeClass* GetFallbackRuntimeClass()
	{
		return GetBaseRuntimeClass();
	}

	/// <summary>
	/// Draws a single point by passing pointToDraw and pointToDraw + 1 as the bounds to btr, with
	/// the other arguments forwarded unchanged.
	/// </summary>
	internal unsafe static void DrawVec2Point(CVec2Arr* array, CDC* pDC, int pointToDraw, ushort Mode, int Para, double ZoomScale, double FittingScale)
	{
		btr(array, pDC, pointToDraw, pointToDraw + 1, Mode, Para, ZoomScale, FittingScale);
	}

	/// <summary>
	/// Computes the sine and cosine of Angle once and passes them, sine first, to btt along with
	/// the center.
	/// </summary>
	internal unsafe static void RotateVec2Array(CVec2Arr* array, double Angle, CVec2* Center)
	{
		btt(array, Math.Sin(Angle), Math.Cos(Angle), Center);
	}

	/// <summary>
	/// The argument order is swapped relative to bto, which takes the array first.
	/// </summary>
	internal unsafe static CVec3Arr* AddVec3ToArray(CVec3* v, CVec3Arr* va)
	{
		return bto(va, v);
	}

	internal unsafe static CVec3Arr* ScaleVec3Array(double d, CVec3Arr* v)
	{
		return btp(v, d);
	}

	internal unsafe static void DrawVec3Array(CVec3Arr* array, CDC* pDC, ushort Mode, int Para)
	{
	}

	/// <summary>
	/// Exponentiation by squaring on |_Y|: each set bit of the exponent multiplies the current
	/// square into result, and a negative _Y takes the reciprocal at the end. An exponent of 0
	/// leaves result at 1. Example: 2^5, with exponent bits 101, multiplies by 2 and by 16 to give
	/// 32; 2^-5 then gives 1/32.
	/// </summary>
	internal static double RaiseToIntegerPower(double _X, int _Y)
	{
		uint exponent = (uint)((_Y >= 0) ? _Y : (0 - _Y));
		double result = 1.0;
		while (true)
		{
			if ((exponent & 1) != 0)
			{
				result *= _X;
			}
			exponent >>= 1;
			if (exponent == 0)
			{
				break;
			}
			// This squaring happens only while exponent bits remain, so no extra multiplication
			// follows the last bit.
			_X *= _X;
		}
		return (_Y >= 0) ? result : (1.0 / result);
	}

	/// <summary>
	/// Looks up the CGdiObject wrapper for the handle and casts it to CPen.
	/// </summary>
	internal unsafe static CPen* FromHandlePen(HPEN__* hPen)
	{
		return (CPen*)FromHandleGdiObject((void*)hPen);
	}

	internal unsafe static CRuntimeClass* GetGdiRuntimeClass()
	{
		return GetGraphicsRuntimeClass();
	}

	internal unsafe static CRuntimeClass* GetDcRuntimeClass()
	{
		return GetGraphicsRuntimeClass();
	}

	internal unsafe static CRuntimeClass* GetImageRuntimeClass()
	{
		return GetGraphicsRuntimeClass();
	}

	/// <summary>
	/// Returns the square root of what bxw(c, a, b) gives.
	/// </summary>
	internal unsafe static double ComputeDistance(CVec2* c, CVec2* a, CVec2* b)
	{
		return Math.Sqrt(bxw(c, a, b));
	}
}
