internal partial class Module1
{
    /// <summary>
    /// HRESULT returned by every Try* helper below when the exact result does not fit its type. On
    /// that path the output pointer is left unwritten, so callers must check the return value
    /// before reading the result.
    /// </summary>
    private const int ArithmeticOverflow = unchecked((int)0x80070216);

    /// <summary>
    /// Performs no allocation: the caller supplies the storage and receives the same address back
    /// to construct into. Size and tag only select this overload.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong size, void* _Where, PlacementNewTagA.__clr_placement_new_t tag)
    {
        return _Where;
    }

    /// <summary>
    /// Turns a Win32 error code into an HRESULT. Zero and values that are already negative as int
    /// pass through unchanged. Other values keep their low 16 bits and gain the failure bit and
    /// Win32 facility. Example: 5 becomes 0x80070005, and 0x12345 becomes 0x80072345.
    /// </summary>
    internal static int HRESULT_FROM_WIN32(uint x)
    {
        if ((int)x <= 0)
        {
            return (int)x;
        }
        return (int)(x & 0xFFFFu | 0x80070000u);
    }

    /// <summary>
    /// Reinterprets the caller's stat buffer as _stat64i32, so both structures must share one
    /// layout. The result is the _stat64i32 return code.
    /// </summary>
    internal static unsafe int StatFile32(sbyte* _FileName, stat* _Stat)
    {
        return _stat64i32(_FileName, (_stat64i32*)_Stat);
    }

    internal static unsafe void* PlacementNew(ulong _Size, void* _Where)
    {
        return _Where;
    }

    internal static long MaxLongValue()
    {
        return long.MaxValue;
    }

    /// <summary>
    /// Hands the exception_ptr storage to the runtime's destroy routine. The pointer must not be
    /// used as a live exception_ptr afterwards unless it is assigned again.
    /// </summary>
    internal static unsafe void DestroyExceptionPtr(std.exception_ptr* self)
    {
        __ExceptionPtrDestroy((void*)self);
    }

    /// <summary>
    /// Copies the held exception into self and returns self, so assignments can be chained as in
    /// C++.
    /// </summary>
    internal static unsafe std.exception_ptr* AssignExceptionPtr(std.exception_ptr* self, std.exception_ptr* _Rhs)
    {
        __ExceptionPtrCopy((void*)self, (void*)_Rhs);
        return self;
    }

    internal static unsafe void* AllocateBytes(ulong _Bytes)
    {
        return @new(_Bytes);
    }

    internal static unsafe void ResetContainerBase(std._Container_base0* self)
    {
    }

    internal static unsafe void SwapContainerBase(std._Container_base0* self, std._Container_base0* other)
    {
    }

    internal static unsafe void InitContainerAllocator(std._Container_base0* self, std._Fake_allocator* allocator)
    {
    }

    /// <summary>
    /// Copies only the first pointer-sized field of the iterator base, which is all this layout
    /// stores.
    /// </summary>
    internal static unsafe std._Iterator_base12* AssignIteratorBase(std._Iterator_base12* self, std._Iterator_base12* _Right)
    {
        *(void**)self = *(void**)_Right;
        return self;
    }

    internal static unsafe std._Fake_proxy_ptr_impl* InitFakeProxyPtr(std._Fake_proxy_ptr_impl* self, std._Fake_allocator* allocator, std._Container_base0* container)
    {
        return self;
    }

    internal static unsafe void ResetFakeProxyPtr(std._Fake_proxy_ptr_impl* self)
    {
    }

    /// <summary>
    /// Multiplies in 64 bits so the product cannot wrap before the range check. Example: 65536 ×
    /// 65536 = 4294967296 exceeds uint.MaxValue, so the call returns ArithmeticOverflow and leaves
    /// *piResult untouched. 65535 × 65537 = 4294967295 just fits.
    /// </summary>
    internal static unsafe int TryMultiplyUInt32(uint* piResult, uint iLeft, uint iRight)
    {
        ulong product = (ulong)iLeft * iRight;
        if (product > uint.MaxValue)
        {
            return ArithmeticOverflow;
        }
        *piResult = (uint)product;
        return 0;
    }

    /// <summary>
    /// Raises the structured exception with no argument array, so handlers see only the code and
    /// the flags.
    /// </summary>
    internal static unsafe void RaiseSehException(uint dwExceptionCode, uint dwExceptionFlags)
    {
        RaiseException(dwExceptionCode, dwExceptionFlags, 0u, null);
    }

    /// <summary>
    /// Stores the HRESULT in the first int of the exception object and returns it for chaining.
    /// </summary>
    internal static unsafe ATL.CAtlException* SetAtlExceptionHr(ATL.CAtlException* self, int hr)
    {
        *(int*)self = hr;
        return self;
    }

    internal static unsafe void InitCriticalSectionWrapper(ATL.CComCriticalSection* self)
    {
    }

    /// <summary>
    /// A zero result from the core initializer means failure. The thread's last error is then
    /// converted with HRESULT_FROM_WIN32, so callers always get an HRESULT, with 0 meaning success.
    /// </summary>
    internal static unsafe int InitializeCriticalSectionHr(ATL.CComCriticalSection* self)
    {
        if (InitializeCriticalSectionCore((_RTL_CRITICAL_SECTION*)self, 0u, 0u) == 0)
        {
            return HRESULT_FROM_WIN32(GetLastError());
        }
        return 0;
    }

    internal static unsafe int DeleteCriticalSectionWrapper(ATL.CComCriticalSection* self)
    {
        DeleteCriticalSection((_RTL_CRITICAL_SECTION*)self);
        return 0;
    }

    /// <summary>
    /// Returns a new independent copy of the held BSTR, or null when none is held. The copy uses
    /// the byte length rather than scanning for a terminator, so embedded nulls and odd byte counts
    /// survive.
    /// </summary>
    internal static unsafe char* CopyBstr(ATL.CComBSTR* self)
    {
        char* bstr = *(char**)self;
        if (bstr == null)
        {
            return null;
        }
        return SysAllocStringByteLen((sbyte*)bstr, SysStringByteLen(bstr));
    }

    /// <summary>
    /// Tests only whether the BSTR pointer is null, so a non-null string of length zero counts as
    /// not empty.
    /// </summary>
    internal static unsafe bool IsBstrEmpty(ATL.CComBSTR* self)
    {
        return *(void**)self == null;
    }

    internal static unsafe int CopyVariant(ATL.CComVariant* self, tagVARIANT* pSrc)
    {
        return VariantCopy((tagVARIANT*)self, pSrc);
    }

    /// <summary>
    /// Transfers ownership of the handle from h to self. The source is nulled so that only one
    /// wrapper holds the value. Whatever self held before is overwritten as is, so it should
    /// already be empty.
    /// </summary>
    internal static unsafe ATL.CHandle* MoveHandle(ATL.CHandle* self, ATL.CHandle* h)
    {
        void* handle = *(void**)h;
        *(void**)h = null;
        *(void**)self = handle;
        return self;
    }

    /// <summary>
    /// Overwrites the stored handle without closing the previous one.
    /// </summary>
    internal static unsafe void SetHandleValue(ATL.CHandle* self, void* h)
    {
        *(void**)self = h;
    }

    /// <summary>
    /// Gives the handle back to the caller and clears the wrapper, so closing it becomes the
    /// caller's job.
    /// </summary>
    internal static unsafe void* ReleaseHandleValue(ATL.CHandle* self)
    {
        void* handle = *(void**)self;
        *(void**)self = null;
        return handle;
    }

    internal static unsafe ATL.CAtlReleaseManagedClassFactories* AsReleaseFactories(ATL.CAtlReleaseManagedClassFactories* self)
    {
        return self;
    }

    /// <summary>
    /// Registers ReleaseFactoriesOnExit through _atexit_m to run at exit.
    /// </summary>
    internal static unsafe void RegisterAtExitCleanup()
    {
        _atexit_m((delegate*<void>)&ReleaseFactoriesOnExit);
    }

    /// <summary>
    /// Writes the manager pointer into the first field of the nil string data.
    /// </summary>
    internal static unsafe void SetNilStringMgr(ATL.CNilStringData* self, ATL.IAtlStringMgr* pMgr)
    {
        *(ATL.IAtlStringMgr**)self = pMgr;
    }

    internal static unsafe ATL.IAtlStringMgr* AsStringMgr(ATL.CAtlStringMgr* self)
    {
        return (ATL.IAtlStringMgr*)self;
    }

    /// <summary>
    /// Runs InitializeStringManager as a side effect of constructing the initializer object, then
    /// returns the object.
    /// </summary>
    internal static unsafe ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* InitStaticStringMgr(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* self)
    {
        InitializeStringManager();
        return self;
    }

    internal static unsafe void* GetStaticInitializerPtr(ATL.ATLImplementationDetails.CAtlStringMgrStaticInitializer* self)
    {
        return (void*)self;
    }

    internal static unsafe void InitStringMgrStatics()
    {
        InitializeStringManager();
    }

    /// <summary>
    /// Always runs DestroyCrypto. Bit 0 of flags decides whether the 48-byte block is also freed,
    /// so flags 0 only destroys and leaves the memory with its owner. The returned pointer is self
    /// in both cases.
    /// </summary>
    internal static unsafe void* DeleteCryptoContext(grpcrypto.crypto* self, uint flags)
    {
        DestroyCrypto(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 48ul);
        }
        return (void*)self;
    }

    /// <summary>
    /// Same pattern as DeleteCryptoContext: DestroyRsa always runs, and bit 0 of flags also frees
    /// the 64-byte block.
    /// </summary>
    internal static unsafe void* DeleteRsaContext(grpcrypto.rsa* self, uint flags)
    {
        DestroyRsa(self);
        if ((flags & 1u) != 0u)
        {
            delete((void*)self, 64ul);
        }
        return (void*)self;
    }

    /// <summary>
    /// Converts a null-terminated multibyte string with two MultiByteToWideChar calls. The first
    /// call, with a null buffer, returns the needed count, terminator included, because the input
    /// length is -1. A null input returns null rather than an empty string.
    /// </summary>
    internal static unsafe string Utf8ToString(sbyte* value)
    {
        if (value == null)
        {
            return null;
        }
        // One extra char is added to the reported count before sizing. The count is then doubled
        // into bytes because each char is two bytes: a 5-character input reports 6, so 7 chars or
        // 14 bytes are requested.
        uint length = (uint)(MultiByteToWideChar(65001u, 0u, value, -1, null, 0) + 1);
        char* buffer = (char*)AllocateTemporary(length * 2ul);
        MultiByteToWideChar(65001u, 0u, value, -1, buffer, (int)length);
        // new string(char*) reads up to the terminator that the second conversion wrote.
        return new string(buffer);
    }

    /// <summary>
    /// Both byte strings are converted with Utf8ToString, so a null argument reaches CallReport as
    /// a null string. Only code and the two strings are passed on.
    /// </summary>
    internal static unsafe int CallBridgeReport(uint code, sbyte* param1, sbyte* param2, void* reference)
    {
        return GrpClient.BridgeWrapper.CallReport(code, Utf8ToString(param1), Utf8ToString(param2));
    }

    internal static unsafe void ResetPdBase(std.NarrowStringVal* self)
    {
    }

    internal static unsafe void ResetPhBase(std.NarrowStringData* self)
    {
    }

    internal static unsafe std.CharAllocator* ToPlFromJn(std.NarrowString* self)
    {
        return (std.CharAllocator*)self;
    }

    internal static unsafe std.CharAllocator* ToPlFromJnAlias(std.NarrowString* self)
    {
        return (std.CharAllocator*)self;
    }

    internal static unsafe void ResetBxtyBuffer(std.NarrowStringData._Bxty* self)
    {
    }

    internal static unsafe std.CharAllocator* CopyPlAllocator(std.CharAllocator* self, std.CharAllocator* _Al)
    {
        return self;
    }

    /// <summary>
    /// Returns the pointer to the larger value and prefers _Left on a tie, so equal values give
    /// back the first argument.
    /// </summary>
    internal static unsafe ulong* MaxUInt64Ptr(ulong* _Left, ulong* _Right)
    {
        return *_Left >= *_Right ? _Left : _Right;
    }

    internal static unsafe std.CharAllocator* ToPlFromPd(std.NarrowStringVal* self)
    {
        return (std.CharAllocator*)self;
    }

    internal static unsafe std.CharAllocator* ToPlFromPdAlias(std.NarrowStringVal* self)
    {
        return (std.CharAllocator*)self;
    }

    internal static unsafe void ResetJnPair(std.NarrowString* self, std.NarrowString* _Right)
    {
    }

    /// <summary>
    /// Reports long.MaxValue (9223372036854775807) as the size limit, half the ulong range that
    /// GetPlMaxSize reports.
    /// </summary>
    internal static unsafe ulong GetJnMaxSize(std.NarrowString* self)
    {
        return 9223372036854775807ul;
    }

    internal static unsafe sbyte* AllocateBuffer(std.CharAllocator* self, ulong _Count)
    {
        void* buffer;
        if (_Count >= 4096ul)
        {
            buffer = AllocateLarge(_Count);
        }
        else if (_Count != 0ul)
        {
            buffer = @new(_Count);
        }
        else
        {
            buffer = null;
        }
        return (sbyte*)buffer;
    }

    internal static unsafe void CopyByte(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }

    internal static unsafe ulong GetPlMaxSize(std.CharAllocator* allocator)
    {
        return ulong.MaxValue;
    }

    /// <summary>
    /// Checks headroom before adding, so the test itself cannot wrap. Example: tLeft =
    /// ulong.MaxValue − 1 leaves headroom 1, and tRight = 2 exceeds it, so the call returns
    /// ArithmeticOverflow with no write.
    /// </summary>
    internal static unsafe int TryAddUInt64(ulong* ptResult, ulong tLeft, ulong tRight)
    {
        if (ulong.MaxValue - tLeft < tRight)
        {
            return ArithmeticOverflow;
        }
        *ptResult = tLeft + tRight;
        return 0;
    }

    internal static unsafe ATL.TraceCategoryA* RegisterCategoryQg(ATL.TraceCategoryA* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryB* RegisterCategoryQi(ATL.TraceCategoryB* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryC* RegisterCategoryQk(ATL.TraceCategoryC* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryD* RegisterCategoryQm(ATL.TraceCategoryD* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryE* RegisterCategoryQo(ATL.TraceCategoryE* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryF* RegisterCategoryQq(ATL.TraceCategoryF* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryG* RegisterCategoryQs(ATL.TraceCategoryG* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryH* RegisterCategoryQu(ATL.TraceCategoryH* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryI* RegisterCategoryQw(ATL.TraceCategoryI* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryJ* RegisterCategoryQy(ATL.TraceCategoryJ* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryK* RegisterCategoryRa(ATL.TraceCategoryK* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryL* RegisterCategoryRc(ATL.TraceCategoryL* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryM* RegisterCategoryRe(ATL.TraceCategoryM* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryN* RegisterCategoryRg(ATL.TraceCategoryN* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryO* RegisterCategoryRi(ATL.TraceCategoryO* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryP* RegisterCategoryRk(ATL.TraceCategoryP* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryQ* RegisterCategoryRm(ATL.TraceCategoryQ* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryR* RegisterCategoryRo(ATL.TraceCategoryR* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryS* RegisterCategoryRq(ATL.TraceCategoryS* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryT* RegisterCategoryRs(ATL.TraceCategoryT* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryU* RegisterCategoryRu(ATL.TraceCategoryU* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryV* RegisterCategoryRw(ATL.TraceCategoryV* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe ATL.TraceCategoryW* RegisterCategoryRy(ATL.TraceCategoryW* self, sbyte* pszCategoryName)
    {
        return self;
    }

    internal static unsafe void ReleaseNgBase(ATL.ReleasableBase* self)
    {
        ReleaseManagedBase(self);
    }

    /// <summary>
    /// A zero left operand returns 0 at once, which also keeps the following division from dividing
    /// by zero.
    /// </summary>
    internal static unsafe int TryMultiplyUInt64(ulong* ptResult, ulong tLeft, ulong tRight)
    {
        if (tLeft == 0ul)
        {
            *ptResult = 0ul;
            return 0;
        }
        // Division gives the largest right operand that still fits. Example: tLeft = 2^32 gives
        // ulong.MaxValue / 2^32 = 2^32 − 1, so tRight = 2^32 overflows while 2^32 − 1 fits.
        if (ulong.MaxValue / tLeft < tRight)
        {
            return ArithmeticOverflow;
        }
        *ptResult = tLeft * tRight;
        return 0;
    }

    /// <summary>
    /// The headroom is computed in long, so a negative tLeft cannot wrap the subtraction. The test
    /// catches sums above int.MaxValue: int.MaxValue − 1 plus 2 returns ArithmeticOverflow.
    /// </summary>
    internal static unsafe int TryAddInt32(int* ptResult, int tLeft, int tRight)
    {
        if ((long)int.MaxValue - tLeft < tRight)
        {
            return ArithmeticOverflow;
        }
        *ptResult = tLeft + tRight;
        return 0;
    }

    /// <summary>
    /// Rounds n up to the next multiple of nAlign. The mask trick needs nAlign to be a nonzero
    /// power of two. Example with nAlign 8: 13 becomes 20 &amp; ~7 = 16, while 16 becomes 23 &amp;
    /// ~7 = 16, unchanged.
    /// </summary>
    internal static int AlignUp(int n, uint nAlign)
    {
        return (n + (int)nAlign - 1) & ~((int)nAlign - 1);
    }

    /// <summary>
    /// Same headroom check as TryAddUInt64 at 32 bits: 4294967290 plus 6 returns
    /// ArithmeticOverflow, while plus 5 stores 4294967295.
    /// </summary>
    internal static unsafe int TryAddUInt32(uint* ptResult, uint tLeft, uint tRight)
    {
        if (uint.MaxValue - tLeft < tRight)
        {
            return ArithmeticOverflow;
        }
        *ptResult = tLeft + tRight;
        return 0;
    }

    /// <summary>
    /// Returns _Left whenever *_Right is at least *_Left, so the result points to the smaller
    /// value, or to _Left on a tie. Example: values 3 and 7 return the pointer to 3.
    /// </summary>
    internal static unsafe ulong* MaxUInt64PtrAlt(ulong* _Left, ulong* _Right)
    {
        return *_Right >= *_Left ? _Left : _Right;
    }

    internal static unsafe std.CharAllocator* IdentityPl(std.CharAllocator* _Arg)
    {
        return _Arg;
    }

    internal static unsafe void ResetSbytePtr(sbyte** _Obj)
    {
    }

    /// <summary>
    /// Copies the pointer value itself, not the bytes it points to.
    /// </summary>
    internal static unsafe void CopySbytePtr(sbyte** _Obj, sbyte** source)
    {
        *_Obj = *source;
    }

    internal static unsafe sbyte* IdentitySbytePtr(sbyte* _Ptr)
    {
        return _Ptr;
    }

    internal static unsafe void AssignSbytePtr(sbyte** _Obj, sbyte** source)
    {
        *_Obj = *source;
    }

    internal static unsafe std.NarrowStringData* IdentityPhA(std.NarrowStringData* _Val)
    {
        return _Val;
    }

    internal static unsafe std.NarrowStringData* IdentityPhB(std.NarrowStringData* _Val)
    {
        return _Val;
    }

    internal static ulong IdentityCount(ulong _Count)
    {
        return _Count;
    }

    internal static unsafe void* AllocateAligned(ulong _Bytes)
    {
        if (_Bytes >= 4096ul)
        {
            return AllocateLarge(_Bytes);
        }
        if (_Bytes != 0ul)
        {
            return @new(_Bytes);
        }
        return null;
    }

    /// <summary>
    /// Clears the first pointer-sized field of the buffer union, leaving the rest as is.
    /// </summary>
    internal static unsafe std.NarrowStringData._Bxty* ZeroBxty(std.NarrowStringData._Bxty* self)
    {
        *(void**)self = null;
        return self;
    }

    internal static unsafe std.CharAllocator* IdentityPlAlt(std.CharAllocator* _Arg)
    {
        return _Arg;
    }

    internal static unsafe sbyte** IdentitySbytePtrPtrA(sbyte** _Val)
    {
        return _Val;
    }

    internal static unsafe void* AsVoidPtr(sbyte** _It)
    {
        return (void*)_It;
    }

    internal static unsafe sbyte** IdentitySbytePtrPtrB(sbyte** _Arg)
    {
        return _Arg;
    }

    internal static unsafe sbyte** IdentitySbytePtrPtrC(sbyte** _Arg)
    {
        return _Arg;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, PlacementNewTagB.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static unsafe sbyte* FindSubstring(sbyte* _String, sbyte* _SubString)
    {
        return FindSubstringCore(_String, _SubString);
    }

    /// <summary>
    /// Searches from position 0 through ContainsStringFrom.
    /// </summary>
    internal static unsafe bool ContainsString(cutie.@string* self, sbyte* str)
    {
        return ContainsStringFrom(self, str, 0);
    }

    /// <summary>
    /// Returns a fixed type tag whatever the object holds. The Bool and Int variants below do the
    /// same for their types.
    /// </summary>
    internal static unsafe grpTransfer.Var._tagVarType GetVarTextType(grpTransfer.VarText* self)
    {
        return grpTransfer.Var._tagVarType.Text;
    }

    internal static unsafe grpTransfer.Var._tagVarType GetVarBoolType(grpTransfer.VarBool* self)
    {
        return grpTransfer.Var._tagVarType.Bool;
    }

    internal static unsafe grpTransfer.Var._tagVarType GetVarIntType(grpTransfer.VarInt* self)
    {
        return grpTransfer.Var._tagVarType.Int;
    }

    /// <summary>
    /// Assigns through AssignRegDbValue and returns self for chaining.
    /// </summary>
    internal static unsafe cutie.regdb* SetRegDbValue(cutie.regdb* self, int value)
    {
        AssignRegDbValue(self, value);
        return self;
    }

    internal static unsafe void RegisterAtExitCleanupAlt()
    {
        _atexit_m((delegate*<void>)&CleanupOnExitAlt);
    }

    internal static unsafe void InitStringMgrStaticsAlt()
    {
        InitializeStringManager();
    }

    /// <summary>
    /// Makes at most three connection attempts. After each failure it sleeps 200 ms in alertable
    /// mode, then disconnects so the next attempt starts from a closed state. When all three fail
    /// it returns false after roughly 600 ms of sleep, with the network already disconnected.
    /// </summary>
    internal static unsafe bool RetryNetworkConnect(grpTransfer.TR* tr, grpTransfer.Network* net)
    {
        for (int attempt = 0; attempt < 3; attempt++)
        {
            if (ConnectNetwork(net, tr, false, true))
            {
                return true;
            }
            SleepEx(200u, 1);
            DisconnectNetwork(net);
        }
        return false;
    }

    internal static unsafe void ResetLv(cutie.Handler* self)
    {
    }

    internal static unsafe void ClearLv(cutie.Handler* self)
    {
    }

    internal static unsafe void InitLv(cutie.Handler* self)
    {
    }

    /// <summary>
    /// Ignores context and invokes the handler with a default argument.
    /// </summary>
    internal static unsafe int InvokeLvHandler(cutie.Handler* self, void* context)
    {
        return InvokeHandler(self, new cutie.DefaultArg());
    }

    internal static unsafe cutie.BaseObject* AsIq(cutie.DerivedObject* self)
    {
        return (cutie.BaseObject*)self;
    }

    internal static unsafe bool ContainsStringA(cutie.@string* self, sbyte* str)
    {
        return ContainsStringFrom(self, str, 0);
    }

    /// <summary>
    /// Fills both leading parameters with default arguments and forwards the payload to the
    /// four-argument overload. The other Forward*Event helpers follow the same pattern.
    /// </summary>
    internal static unsafe void ForwardMaEvent(cutie.EventChannelA* self, cutie.EventChannelA.Payload* data)
    {
        ForwardMaEvent(self, new cutie.DefaultArg(), new cutie.DefaultArg(), data);
    }

    internal static unsafe void ForwardMeEvent(cutie.EventChannelB* self, cutie.EventChannelB.Payload* data)
    {
        ForwardMeEvent(self, new cutie.DefaultArg(), new cutie.DefaultArg(), data);
    }

    internal static unsafe void ForwardLyEvent(cutie.EventChannelC* self, cutie.EventChannelC.Payload* data)
    {
        ForwardLyEvent(self, new cutie.DefaultArg(), new cutie.DefaultArg(), data);
    }

    internal static unsafe void ForwardMgEvent(cutie.EventChannelD* self, cutie.EventChannelD.Payload* data)
    {
        ForwardMgEvent(self, new cutie.DefaultArg(), new cutie.DefaultArg(), data);
    }

    internal static unsafe sbyte* ReplaceString(cutie.@string* self, sbyte* pszOld, sbyte* pszNew)
    {
        return ReplaceStringCore(self, pszOld, pszNew);
    }

    internal static unsafe sbyte* GetPropertyValue(cutie.properties* self, sbyte* name)
    {
        return GetPropertyValueCore(self, name);
    }

    internal static unsafe int StatFile32Alt(sbyte* _FileName, stat* _Stat)
    {
        return _stat64i32(_FileName, (_stat64i32*)_Stat);
    }

    /// <summary>
    /// The command goes to the object returned by GetWebServer rather than to self.
    /// </summary>
    internal static unsafe void SendWebDocCommand(cutiesvr.WebDoc* self, long cmd, long param1, void* param2)
    {
        DispatchWebCommand(GetWebServer(), cmd, param1, param2);
    }

    /// <summary>
    /// Starts the search at position 0 of the string.
    /// </summary>
    internal static unsafe int IndexOfString(cutie.@string* self, sbyte* str)
    {
        return IndexOfString(self, str, 0);
    }

    internal static unsafe void ForwardAfcEvent(cutie.EventChannelE* self, cutie.EventChannelE.Payload* data)
    {
        ForwardAfcEvent(self, new cutie.DefaultArg(), new cutie.DefaultArg(), data);
    }

    internal static unsafe bool EqualsString(cutie.@string* self, sbyte* str)
    {
        return EqualsStringCore(self, str);
    }

    internal static unsafe void ForwardAfeEvent(cutie.EventChannelF* self, cutie.EventChannelF.Payload* data)
    {
        ForwardAfeEvent(self, new cutie.DefaultArg(), new cutie.DefaultArg(), data);
    }

    internal static unsafe void ResetWebSession(cutiesvr.WebSession* self)
    {
    }

    internal static unsafe void HandleWebSessionCommand(cutiesvr.WebSession* self, long cmd, long param1, void* param2)
    {
    }

    internal static unsafe void CloseWebSession(cutiesvr.WebSession* self)
    {
    }

    /// <summary>
    /// Runs until checkerStopRequested is set. Each pass waits up to 30 one-second alertable
    /// sleeps, checking the flag every second, then calls CheckWebSessions. Checks therefore happen
    /// about every 30 s, and one last check still runs after a stop request ends the wait early.
    /// </summary>
    internal static unsafe void WaitForCheckerStart(cutiesvr.WebSessionChecker* self)
    {
        while (!checkerStopRequested)
        {
            ulong seconds = 0ul;
            while (!checkerStopRequested)
            {
                SleepEx(1000u, 1);
                seconds = seconds + 1ul;
                if (seconds >= 30ul)
                {
                    break;
                }
            }
            CheckWebSessions(GetWebServer());
        }
        // Publishing checkerStopped is the handshake that lets StopWebSessionChecker return. It is
        // set only after the final session check has finished.
        checkerStopped = true;
    }

    /// <summary>
    /// Requests the stop, then polls every 300 ms until the checker loop reports it has ended. It
    /// returns only after that loop sets checkerStopped, which can take about a second plus one
    /// session check.
    /// </summary>
    internal static unsafe void StopWebSessionChecker(cutiesvr.WebSessionChecker* self)
    {
        checkerStopRequested = true;
        while (!checkerStopped)
        {
            SleepEx(300u, 1);
        }
    }

    internal static unsafe void ResetOs(cutie.LifecycleObject* self)
    {
    }

    internal static unsafe void ClearOs(cutie.LifecycleObject* self)
    {
    }

    internal static unsafe void InitOs(cutie.LifecycleObject* self)
    {
    }

    /// <summary>
    /// Clears the list through ClearStringList with a default argument.
    /// </summary>
    internal static unsafe void ResetPy(cutie.StringList* self)
    {
        ClearStringList(self, new cutie.DefaultArg());
    }

    internal static unsafe bool SetStringValue(cutie.@string* self, sbyte* value)
    {
        return AssignString(self, value);
    }

    /// <summary>
    /// Passes startPos through unchanged. IndexOfStringStart and IndexOfString use 0 instead.
    /// </summary>
    internal static unsafe int IndexOfStringFrom(cutie.@string* self, sbyte* str, int startPos)
    {
        return IndexOfString(self, str, startPos);
    }

    internal static unsafe int IndexOfStringStart(cutie.@string* self, sbyte* str)
    {
        return IndexOfString(self, str, 0);
    }

    internal static unsafe bool HasProperty(cutie.properties* self, sbyte* name)
    {
        return HasPropertyCore(self, name);
    }

    /// <summary>
    /// Returns the static savedValue and does no computation.
    /// </summary>
    internal static int GetDzfValue()
    {
        return savedValue;
    }

    internal static unsafe cutiesvr.WebDocContext* ParseWebTransactionLine(cutiesvr.WebTransaction* self, sbyte* line)
    {
        return ParseTransactionLine(self, line);
    }

    /// <summary>
    /// Searches from position 0 through the three-argument overload.
    /// </summary>
    internal static unsafe bool ContainsStringIgnoreCase(cutie.@string* self, sbyte* str)
    {
        return ContainsStringIgnoreCase(self, str, 0);
    }

    internal static unsafe void ResetQe(cutie.KeyedContainer* self)
    {
        ClearKeyedContainer(self, new cutie.DefaultKey());
    }

    internal static unsafe void HandleAeyEvent(cutie.EventChannelG* self, cutie.EventChannelG.Payload* data)
    {
    }

    internal static unsafe void HandleAeyEventWithKeys(cutie.EventChannelG* self, cutie.DefaultKey first, cutie.DefaultKey second, cutie.EventChannelG.Payload* data)
    {
    }

    internal static unsafe void ResetAhd(cutie.Container* self)
    {
        ClearContainer(self, new cutie.DefaultArg());
    }

    /// <summary>
    /// Doubles x in the AES field. The shift moves the high bit out and cast to byte drops it,
    /// while (x &gt;&gt; 7), 0 or 1, adds the reduction term 27 only when that bit was set.
    /// Example: 0x57 gives 0xAE, and 0x80 gives 0x100 ^ 27, which truncates to 27.
    /// </summary>
    internal static unsafe byte GfMultiplyByte(AES* self, byte x)
    {
        return (byte)(((x >> 7) * 27) ^ (x << 1));
    }

    /// <summary>
    /// Runs in a fixed order: TransferState with 0, the round function, the finishing step, then
    /// TransferState with 1.
    /// </summary>
    internal static unsafe void EncryptAesBlock(AES* self)
    {
        TransferState(self, 0);
        ApplyCipherRounds(self);
        FinishCipher(self);
        TransferState(self, 1);
    }

    /// <summary>
    /// Mirrors EncryptAesBlock with the inverse round steps, and swaps the TransferState arguments,
    /// 1 first and 0 last.
    /// </summary>
    internal static unsafe void DecryptAesBlock(AES* self)
    {
        TransferState(self, 1);
        ApplyInverseCipherRounds(self);
        FinishInverseCipher(self);
        TransferState(self, 0);
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, PlacementNewTagC.__clr_placement_new_t tag)
    {
        return _Where;
    }

    internal static sbyte MaxSByteValue()
    {
        return 127;
    }

    internal static byte MaxByteValue()
    {
        return 255;
    }

    internal static char MaxCharValue()
    {
        return '\uFFFF';
    }

    internal static ushort MaxUInt16Value()
    {
        return 65535;
    }

    internal static unsafe void ResetIteratorBase(std._Iterator_base0* self, void* container)
    {
    }

    /// <summary>
    /// This iterator layout records no container, so the result is always null.
    /// </summary>
    internal static unsafe std._Container_base0* GetIteratorContainer(std._Iterator_base0* self)
    {
        return null;
    }

    internal static sbyte BackslashSByte()
    {
        return 92;
    }

    internal static char BackslashChar()
    {
        return '\\';
    }

    /// <summary>
    /// Returns 0 both when FindNumberText finds no number and when the number is 0, so callers
    /// cannot tell the two apart.
    /// </summary>
    internal static unsafe int ParseIntFromBytes(sbyte* pbtData, ulong nSize)
    {
        sbyte* text = FindNumberText(pbtData, nSize);
        if (text == null)
        {
            return 0;
        }
        return atol(text);
    }

    /// <summary>
    /// Same as ParseIntFromBytes, but the search starts at nOffset within the data.
    /// </summary>
    internal static unsafe int ParseIntFromBytesAt(sbyte* pbtData, int nOffset, ulong nSize)
    {
        sbyte* text = FindNumberText(pbtData, nOffset, nSize);
        if (text == null)
        {
            return 0;
        }
        return atol(text);
    }

    /// <summary>
    /// low is widened through uint so it does not sign-extend over the high half. Example: low −1
    /// and high 1 give 0x1FFFFFFFF, while a signed cast would have filled the upper 32 bits with
    /// ones.
    /// </summary>
    internal static long MakeLong(int low, int high)
    {
        return (long)high << 32 | (uint)low;
    }

    internal static int LowInt32(long value)
    {
        // Truncation keeps the low 32 bits, so LowInt32(MakeLong(a, b)) returns a.
        return (int)value;
    }

    internal static int HighInt32(long value)
    {
        // Arithmetic shift keeps the sign, so HighInt32(MakeLong(a, b)) returns b even when b is
        // negative.
        return (int)(value >> 32);
    }

    internal static void NoOpA()
    {
    }

    internal static void NoOpB()
    {
    }

    /// <summary>
    /// The result of PrepareUpper is passed straight to ApplyUpper, so both steps always run in
    /// that order. ToLowerTransform does the same for lower case.
    /// </summary>
    internal static unsafe sbyte* ToUpperTransform(sbyte* str)
    {
        return ApplyUpper(PrepareUpper(str));
    }

    internal static unsafe sbyte* ToLowerTransform(sbyte* str)
    {
        return ApplyLower(PrepareLower(str));
    }

    internal static unsafe int CompareStrings(sbyte* _First1, sbyte* _Last1, sbyte* _First2, sbyte* _Last2, _Collvec* _Vector)
    {
        return _Strcoll(_First1, _Last1, _First2, _Last2, _Vector);
    }

    internal static unsafe int CompareWideStrings(char* _First1, char* _Last1, char* _First2, char* _Last2, _Collvec* _Vector)
    {
        return _Wcscoll(_First1, _Last1, _First2, _Last2, _Vector);
    }

    internal static unsafe ulong TransformStringCollation(sbyte* _First1, sbyte* _Last1, sbyte* _First2, sbyte* _Last2, _Collvec* _Vector)
    {
        return _Strxfrm(_First1, _Last1, _First2, _Last2, _Vector);
    }

    internal static unsafe ulong TransformWideCollation(char* _First1, char* _Last1, char* _First2, char* _Last2, _Collvec* _Vector)
    {
        return _Wcsxfrm(_First1, _Last1, _First2, _Last2, _Vector);
    }

    internal static std.regex_constants.syntax_option_type AndSyntaxOption(std.regex_constants.syntax_option_type _Left, std.regex_constants.syntax_option_type _Right)
    {
        return _Left & _Right;
    }

    internal static std.regex_constants.match_flag_type AndMatchFlag(std.regex_constants.match_flag_type _Left, std.regex_constants.match_flag_type _Right)
    {
        return _Left & _Right;
    }

    internal static std.regex_constants.match_flag_type OrMatchFlag(std.regex_constants.match_flag_type _Left, std.regex_constants.match_flag_type _Right)
    {
        return _Left | _Right;
    }

    internal static unsafe sbyte* GetClNameText(std._Cl_names* self)
    {
        return *(sbyte**)self;
    }

    /// <summary>
    /// Returns the digit value of one character in the given base, or −1. Base 8 accepts 0 to 7.
    /// Any other base accepts 0 to 9, and base 16 also accepts a–f and A–F. Example: 'a' is 97 − 87
    /// = 10 and 'F' is 70 − 55 = 15, while '8' in base 8 gives −1.
    /// </summary>
    internal static unsafe int ParseDigitSByte(std.NativeBlock32A* self, sbyte _Ch, int _Base)
    {
        if (_Base == 8)
        {
            if (_Ch >= 48 && _Ch <= 55)
            {
                return _Ch - 48;
            }
            return -1;
        }
        if (_Ch >= 48 && _Ch <= 57)
        {
            return _Ch - 48;
        }
        if (_Base != 16)
        {
            return -1;
        }
        if (_Ch >= 97 && _Ch <= 102)
        {
            return _Ch - 87;
        }
        if (_Ch >= 65 && _Ch <= 70)
        {
            return _Ch - 55;
        }
        return -1;
    }

    /// <summary>
    /// Same rules as ParseDigitSByte for wide characters: '7' in base 8 gives 7, and 'b' in base 16
    /// gives 98 − 87 = 11.
    /// </summary>
    internal static unsafe int ParseDigitChar(std.NativeBlock32B* self, char _Ch, int _Base)
    {
        if (_Base == 8)
        {
            if (_Ch >= '0' && _Ch <= '7')
            {
                return _Ch - 48;
            }
            return -1;
        }
        if (_Ch >= '0' && _Ch <= '9')
        {
            return _Ch - 48;
        }
        if (_Base != 16)
        {
            return -1;
        }
        if (_Ch >= 'a' && _Ch <= 'f')
        {
            return _Ch - 87;
        }
        if (_Ch >= 'A' && _Ch <= 'F')
        {
            return _Ch - 55;
        }
        return -1;
    }

    internal static std._Node_flags AndNodeFlags(std._Node_flags _Left, std._Node_flags _Right)
    {
        return _Left & _Right;
    }

    internal static std._Node_flags OrNodeFlags(std._Node_flags _Left, std._Node_flags _Right)
    {
        return _Left | _Right;
    }

    internal static std._Node_flags XorNodeFlags(std._Node_flags _Left, std._Node_flags _Right)
    {
        return _Left ^ _Right;
    }

    /// <summary>
    /// Updates the flags in place and returns the same pointer, like C++ |=. XorAssignNodeFlags
    /// does the same for ^=.
    /// </summary>
    internal static unsafe std._Node_flags* OrAssignNodeFlags(std._Node_flags* _Left, std._Node_flags _Right)
    {
        *_Left = *_Left | _Right;
        return _Left;
    }

    internal static unsafe std._Node_flags* XorAssignNodeFlags(std._Node_flags* _Left, std._Node_flags _Right)
    {
        *_Left = *_Left ^ _Right;
        return _Left;
    }

    internal static unsafe void ClearAjjNodes(std.NativeBlock24J* self)
    {
        ClearNodesJ(self);
    }

    internal static unsafe void ClearAjlNodes(std.NativeBlock24I* self)
    {
        ClearNodesI(self);
    }

    internal static unsafe std.NarrowString* AppendSByte(std.NarrowString* self, sbyte _Ch)
    {
        AppendChar(self, _Ch);
        return self;
    }

    internal static unsafe void ResetPc(std.WideStringVal* self)
    {
    }

    internal static unsafe void ResetPg(std.WideStringData* self)
    {
    }

    /// <summary>
    /// Reports the id of the calling thread, whatever self holds, widened to long.
    /// </summary>
    internal static unsafe long GetCurrentThreadIdValue(cutie.ThreadContext* self)
    {
        return GetCurrentThreadId();
    }

    /// <summary>
    /// Orders the keys by address and ignores mode and the pointed-to data. The result is 0 for the
    /// same pointer, −1 when key1 has the lower address, and 1 otherwise, so equal contents at two
    /// addresses never compare equal.
    /// </summary>
    internal static unsafe int CompareKeys(cutie.KeyComparer* self, cutie.CompareMode mode, void* key1, void* key2)
    {
        if (key1 == key2)
        {
            return 0;
        }
        int result = 1;
        if (key1 <= key2)
        {
            result = -result;
        }
        return result;
    }

    internal static unsafe std.WideCharAllocator* AsPk(std.WideString* self)
    {
        return (std.WideCharAllocator*)self;
    }

    internal static unsafe void ResetPgBxty(std.WideStringData._Bxty* self)
    {
    }

    internal static unsafe std.NodeAllocatorJ* AsAklFromAjj(std.NativeBlock24J* self)
    {
        return (std.NodeAllocatorJ*)self;
    }

    internal static unsafe void AssignAjjRange(std.NativeBlock24J* self, std.NativeBlock24B* _First, std.NativeBlock24B* _Last)
    {
    }

    internal static unsafe std.NodeAllocatorI* AsAkmFromAjl(std.NativeBlock24I* self)
    {
        return (std.NodeAllocatorI*)self;
    }

    internal static unsafe void AssignAjlRange(std.NativeBlock24I* self, std.NativeBlock24A* _First, std.NativeBlock24A* _Last)
    {
    }

    /// <summary>
    /// Compares only the stored pointers, so two iterators are equal exactly when they address the
    /// same element.
    /// </summary>
    internal static unsafe bool NotEqualAim(std.WideStringIterator* self, std.WideStringIterator* _Right)
    {
        return *(void**)self != *(void**)_Right;
    }

    internal static unsafe bool NotEqualAin(std.NarrowStringIterator* self, std.NarrowStringIterator* _Right)
    {
        return *(void**)self != *(void**)_Right;
    }

    internal static unsafe std.WideCharAllocator* AsPkFromPc(std.WideStringVal* self)
    {
        return (std.WideCharAllocator*)self;
    }

    internal static unsafe std.WideCharAllocator* AsPkFromJo(std.WideString* self)
    {
        return (std.WideCharAllocator*)self;
    }

    internal static unsafe void ResetJoPair(std.WideString* self, std.WideString* _Right)
    {
    }

    /// <summary>
    /// Does nothing when assigning to itself, since releasing self first would otherwise run on the
    /// very string that is then copied. Otherwise self is released and then filled with a copy of
    /// _Right.
    /// </summary>
    internal static unsafe std.WideString* AssignJo(std.WideString* self, std.WideString* _Right)
    {
        if (self != _Right)
        {
            ReleaseWideString(self);
            CopyWideString(self, _Right);
        }
        return self;
    }

    internal static unsafe std.WideCharAllocator* IdentityPk(std.WideCharAllocator* self, std.WideCharAllocator* _Al)
    {
        return self;
    }

    /// <summary>
    /// Follows the same self-assignment guard and release-then-copy order as AssignJo, for narrow
    /// strings.
    /// </summary>
    internal static unsafe std.NarrowString* AssignJn(std.NarrowString* self, std.NarrowString* _Right)
    {
        if (self != _Right)
        {
            ReleaseNarrowString(self);
            CopyNarrowString(self, _Right);
        }
        return self;
    }

    /// <summary>
    /// memmove allows the two ranges to overlap. _Count is in bytes and the destination is
    /// returned.
    /// </summary>
    internal static unsafe sbyte* MoveSBytes(sbyte* _First1, sbyte* _First2, ulong _Count)
    {
        memmove((void*)_First1, (void*)_First2, _Count);
        return _First1;
    }

    internal static unsafe void CopyChar(char* _Left, char* _Right)
    {
        *_Left = *_Right;
    }

    /// <summary>
    /// _Count is in chars, so it is doubled to bytes for memmove. Example: 10 chars move 20 bytes,
    /// and overlapping ranges are allowed.
    /// </summary>
    internal static unsafe char* MoveChars(char* _First1, char* _First2, ulong _Count)
    {
        memmove((void*)_First1, (void*)_First2, _Count * 2ul);
        return _First1;
    }

    /// <summary>
    /// Stores only the character pointer. The container argument is not recorded, which matches
    /// GetIteratorContainer returning null.
    /// </summary>
    internal static unsafe std.WideConstIterator* InitAjaFromChars(std.WideConstIterator* self, char* ptr, std._Container_base0* container)
    {
        *(char**)self = ptr;
        return self;
    }

    internal static unsafe std.NarrowConstIterator* InitAizFromSBytes(std.NarrowConstIterator* self, sbyte* ptr, std._Container_base0* container)
    {
        *(sbyte**)self = ptr;
        return self;
    }

    internal static unsafe std.NodeAllocatorJ* AsAklFromAkn(std.NodeListValJ* self)
    {
        return (std.NodeAllocatorJ*)self;
    }

    internal static unsafe std.NodeAllocatorI* AsAkmFromAko(std.NodeListValI* self)
    {
        return (std.NodeAllocatorI*)self;
    }

    internal static unsafe bool EqualAim(std.WideStringIterator* self, std.WideStringIterator* _Right)
    {
        return *(void**)self == *(void**)_Right;
    }

    /// <summary>
    /// Same as InitAjaFromChars: only _Parg is stored, and _Pstring is not kept.
    /// </summary>
    internal static unsafe std.WideStringIterator* InitAimFromChars(std.WideStringIterator* self, char* _Parg, std._Container_base0* _Pstring)
    {
        *(char**)self = _Parg;
        return self;
    }

    internal static unsafe bool EqualAin(std.NarrowStringIterator* self, std.NarrowStringIterator* _Right)
    {
        return *(void**)self == *(void**)_Right;
    }

    internal static unsafe std.NarrowStringIterator* InitAinFromSBytes(std.NarrowStringIterator* self, sbyte* _Parg, std._Container_base0* _Pstring)
    {
        *(sbyte**)self = _Parg;
        return self;
    }

    internal static unsafe std.WideCharAllocator* AsPkFromPcAlt(std.WideStringVal* self)
    {
        return (std.WideCharAllocator*)self;
    }
}
