/*
 * Wrappers over C runtime and Win32 calls for time conversion, wide and narrow string conversion,
 * file status, directory creation and shared memory views. Also holds read and write callbacks
 * that use a C FILE stream as archive storage, SHA-256 round-term arithmetic, and key comparers
 * that return -1, 0 or 1. Many TransferContext, WrapupDrives and file system handlers return fixed
 * values or do nothing. Register* helpers queue a static method with _atexit_m, and every Run*
 * helper calls rye. The only state changed here is the static flags ily and pme.
 */
using System;
using cutie;
using grpcrypto;
using grpTransfer;

internal partial class Module1
{
    /// <summary>
    /// Queues vwu with _atexit_m so it runs at process exit; taking its address as
    /// delegate*&lt;void&gt; requires vwu to be a static method with no parameters and no return
    /// value.
    /// </summary>
    internal static unsafe void RegisterAtExitCallback()
    {
        _atexit_m((delegate*<void>)(&vwu));
    }

    /// <summary>
    /// Calls rye directly; every Run* helper in this class makes this same call and differs only in
    /// name.
    /// </summary>
    internal static unsafe void RunRuntimeShutdown()
    {
        rye();
    }

    /// <summary>
    /// Sets the shared static flag ily; nothing in this class resets it.
    /// </summary>
    internal static void MarkInitialized()
    {
        ily = true;
    }

    /// <summary>
    /// Allocates nothing: size and the tag argument are ignored and _Where comes back unchanged, so
    /// the caller constructs into memory it already owns; the other PlacementNew overloads below
    /// behave the same way.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong size, void* _Where, ap.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// _mktime64 normalises the fields of *_Tm in place as local time and returns the matching
    /// 64-bit time, or -1 when it cannot be represented.
    /// </summary>
    internal static unsafe long ConvertTmToTime64(tm* _Tm)
    {
        return _mktime64(_Tm);
    }

    /// <summary>
    /// Fills *_Tm from *_Time as UTC; _gmtime64_s returns 0 on success and an errno code otherwise,
    /// so check the result before reading _Tm.
    /// </summary>
    internal static unsafe int ConvertTime64ToUtc(tm* _Tm, long* _Time)
    {
        return _gmtime64_s(_Tm, _Time);
    }

    /// <summary>
    /// Same as the UTC conversion but into local time through _localtime64_s, with the same
    /// zero-on-success result.
    /// </summary>
    internal static unsafe int ConvertTime64ToLocal(tm* _Tm, long* _Time)
    {
        return _localtime64_s(_Tm, _Time);
    }

    /// <summary>
    /// Forwards to xmr; U1 marshalling makes the bool cross the native boundary as a single byte,
    /// as on every bool-returning method here.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool WideStringTryAssign(wstring* @this, char* value)
    {
        return xmr(@this, value);
    }

    /// <summary>
    /// Calls xms with a fixed third argument of 0; WideStringAssignDefault makes the identical
    /// call.
    /// </summary>
    internal static unsafe int WideStringAssign(wstring* @this, char* str)
    {
        return xms(@this, str, 0);
    }

    /// <summary>
    /// Calls xmt with a trailing 0, the same call WideStringTryAppendDefault makes.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool WideStringTryAppend(wstring* @this, char* str)
    {
        return xmt(@this, str, 0);
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool WideStringTryAdd(wstring* @this, char* str)
    {
        return xmu(@this, str);
    }

    internal static unsafe void FileOpenPath(FileHandle* file, sbyte* path)
    {
        vxv(file, path);
    }

    /// <summary>
    /// Each Var type getter returns a constant tag and never reads _this, so any pointer, including
    /// null, gives the same answer.
    /// </summary>
    internal static unsafe Var._tagVarType GetVarLongType(VarLong* _this)
    {
        return Var._tagVarType.variantLongType;
    }

    internal static unsafe Var._tagVarType GetVarBinaryType(VarBinary* _this)
    {
        return Var._tagVarType.variantBinary;
    }

    internal static unsafe Var._tagVarType GetVarLongLongType(VarLongLong* _this)
    {
        return Var._tagVarType.variantLongLongType;
    }

    internal static unsafe Var._tagVarType GetVarStructType(VarStruct* _this)
    {
        return Var._tagVarType.variantStructType;
    }

    /// <summary>
    /// mbstowcs_s converts at most count bytes into wcstr, whose capacity sizeInWords is counted in
    /// characters; *pReturnValue receives the converted count including the terminator.
    /// </summary>
    internal static unsafe int MultiByteToWideChars(ulong* pReturnValue, char* wcstr, ulong sizeInWords, sbyte* mbstr, ulong count)
    {
        return mbstowcs_s(pReturnValue, wcstr, sizeInWords, mbstr, count);
    }

    /// <summary>
    /// Reverse of MultiByteToWideChars: sizeInBytes is the capacity of mbstr in bytes, and the
    /// result is 0 or an errno code.
    /// </summary>
    internal static unsafe int WideCharsToMultiByte(ulong* pReturnValue, sbyte* mbstr, ulong sizeInBytes, char* wcstr, ulong count)
    {
        return wcstombs_s(pReturnValue, mbstr, sizeInBytes, wcstr, count);
    }

    internal static void SetErrorNumber(int error)
    {
        _set_errno(error);
    }

    /// <summary>
    /// Rotates x right by n bits. C# masks 32-bit shift counts to 5 bits, so n = 0 gives x &lt;&lt;
    /// 0 | x &gt;&gt; 0 = x; e.g. x = 0x00000001, n = 1 gives 0x80000000 | 0 = 0x80000000.
    /// </summary>
    internal static uint RotateRight32(uint x, int n)
    {
        return x << 32 - n | x >> n;
    }

    /// <summary>
    /// Computes the SHA-256 Σ1(e) + Ch(e, f, g) term: the shift pairs are right rotations by 11, 6
    /// and 25, and (~e &amp; g) ^ (e &amp; f) takes f's bit where e is 1 and g's bit where e is 0.
    /// The sum wraps modulo 2^32 in the default unchecked context.
    /// </summary>
    internal static uint Sha256UpperSigma1Term(uint e, uint f, uint g)
    {
        return ((e << 21 | e >> 11) ^ (e << 26 | e >> 6) ^ (e >> 25 | e << 7)) + (~e & g ^ e & f);
    }

    /// <summary>
    /// Computes Σ0(a) + Maj(a, b, c): right rotations by 13, 22 and 2, plus ((b ^ c) &amp; a) ^ (b
    /// &amp; c), which gives b where b equals c and a where they differ, i.e. the majority bit.
    /// </summary>
    internal static uint Sha256UpperSigma0Term(uint a, uint b, uint c)
    {
        return ((a << 19 | a >> 13) ^ (a >> 22 | a << 10) ^ (a << 30 | a >> 2)) + ((b ^ c) & a ^ b & c);
    }

    /// <summary>
    /// Queues wcc for process exit in the same way as RegisterAtExitCallback.
    /// </summary>
    internal static unsafe void RegisterCompressorCleanup()
    {
        _atexit_m((delegate*<void>)(&wcc));
    }

    internal static unsafe void RunCompressorShutdown()
    {
        rye();
    }

    /// <summary>
    /// Allocation callback with an unused opaque context: the block size is items * size, passed
    /// straight to malloc.
    /// </summary>
    internal static unsafe void* ZlibAlloc(void* opaque, ulong items, ulong size)
    {
        return malloc(items * size);
    }

    /// <summary>
    /// Frees with the C runtime free, so it must only receive blocks from ZlibAlloc or ZlibRealloc.
    /// </summary>
    internal static unsafe void ZlibFree(void* opaque, void* address)
    {
        free(address);
    }

    /// <summary>
    /// Resizes to items * size bytes through realloc, keeping the contents up to the smaller size.
    /// </summary>
    internal static unsafe void* ZlibRealloc(void* opaque, void* address, ulong items, ulong size)
    {
        return realloc(address, items * size);
    }

    /// <summary>
    /// Chooses one of two preparation steps: a nonzero static_block runs wcp, zero runs wco. Both
    /// branches then return the result of wcq, so wcq is the final step in either mode.
    /// </summary>
    internal static unsafe int CompressBlock(tdefl_compressor* d, int static_block)
    {
        int result;
        if (static_block != 0)
        {
            wcp(d);
            result = wcq(d);
        }
        else
        {
            wco(d);
            result = wcq(d);
        }

        return result;
    }

    /// <summary>
    /// Casts utimbuf to __utimbuf64, so the call relies on the two structures sharing one layout.
    /// </summary>
    internal static unsafe int SetFileTimes(sbyte* _FileName, utimbuf* _Time)
    {
        return _utime64(_FileName, (__utimbuf64*)_Time);
    }

    /// <summary>
    /// Converts the narrow path to a wide buffer with wdi, stats it with _wstat64 and frees the
    /// buffer. The result is stored before the free, so releasing the buffer cannot affect what is
    /// returned.
    /// </summary>
    internal static unsafe int GetFileStat64(sbyte* pPath, _stat64* buffer)
    {
        char* array = wdi(pPath);
        int result = _wstat64(array, buffer);
        free(array);
        return result;
    }

    /// <summary>
    /// Same convert, call, free sequence as GetFileStat64, here for _wmkdir; the buffer is released
    /// whether or not the directory was created.
    /// </summary>
    internal static unsafe int CreateDirectoryWide(sbyte* pDirname)
    {
        char* array = wdi(pDirname);
        int result = _wmkdir(array);
        free(array);
        return result;
    }

    /// <summary>
    /// Calls wea with a fixed second argument of 1; ZipFinalizeReader passes the same constant to
    /// wer.
    /// </summary>
    internal static unsafe int ZipReaderInitialize(mz_zip_archive* pZip)
    {
        return wea(pZip, 1);
    }

    /// <summary>
    /// Calls wee with both trailing 64-bit arguments set to 0.
    /// </summary>
    internal static unsafe int ZipAddFileFromPath(mz_zip_archive* pZip, sbyte* pFilename, uint flags)
    {
        return wee(pZip, pFilename, flags, 0uL, 0uL);
    }

    /// <summary>
    /// Write callback whose pOpaque must be a C FILE stream. ofs is not read, so bytes go to the
    /// stream's current position and the result is fwrite's count, which is below n when writing
    /// stops early.
    /// </summary>
    internal static unsafe ulong WriteFileCallback(void* pOpaque, ulong ofs, void* pBuf, ulong n)
    {
        return fwrite(pBuf, 1uL, n, (_iobuf*)pOpaque);
    }

    /// <summary>
    /// Passes the reserve size through to wev with a trailing value of 0.
    /// </summary>
    internal static unsafe int ZipAddFileReserve(mz_zip_archive* pZip, sbyte* pFilename, ulong size_to_reserve_at_beginning)
    {
        return wev(pZip, pFilename, size_to_reserve_at_beginning, 0u);
    }

    /// <summary>
    /// Examines only the first byte: it returns 0 when that byte equals 47 and 1 otherwise. An
    /// empty name, whose first byte is 0, gives 1.
    /// </summary>
    internal static unsafe int IsRelativeArchivePath(sbyte* pArchive_name)
    {
        return (*pArchive_name - 47) switch
        {
            0 => 0, 
            _ => 1, 
        };
    }

    /// <summary>
    /// Positions the stream before reading, seeking only when file_ofs differs from the current
    /// _ftelli64 position, so sequential reads skip the seek. A file_ofs above long.MaxValue turns
    /// negative in the cast and, like a failed _fseeki64, gives 0 bytes read. Origin 0 is SEEK_SET,
    /// so offsets are absolute.
    /// </summary>
    internal static unsafe ulong ReadFileCallback(void* pOpaque, ulong file_ofs, void* pBuf, ulong n)
    {
        long currentOffset = _ftelli64((_iobuf*)pOpaque);
        long offset = (long)file_ofs;
        if (offset < 0 || (currentOffset != offset && _fseeki64((_iobuf*)pOpaque, offset, 0) != 0))
        {
            return 0uL;
        }

        return fread(pBuf, 1uL, n, (_iobuf*)pOpaque);
    }

    internal static unsafe int ZipFinalizeReader(mz_zip_archive* pZip)
    {
        return wer(pZip, 1);
    }

    /// <summary>
    /// Mount and unmount notifications take no action.
    /// </summary>
    internal static unsafe void OnMountCallback(BaseDriveHandler* handler, CallbackFileSystem* fileSystem)
    {
    }

    internal static unsafe void OnUnmountCallback(BaseDriveHandler* handler, CallbackFileSystem* fileSystem)
    {
    }

    /// <summary>
    /// PathFileExistsW returns nonzero for an existing path; the ternary reduces any nonzero value
    /// to exactly true.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool FileExists(char* file)
    {
        return ((PathFileExistsW(file) != 0) ? 1 : 0) != 0;
    }

    /// <summary>
    /// GetFileAttributesW returns uint.MaxValue (INVALID_FILE_ATTRIBUTES) when the path cannot be
    /// queried, which is reported as not a directory. Otherwise bit 4 (FILE_ATTRIBUTE_DIRECTORY,
    /// 0x10) decides: attributes 0x30 give (0x30 &gt;&gt; 4) &amp; 1 = 1, so true.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsDirectory(char* file)
    {
        uint fileAttributesW = GetFileAttributesW(file);
        if (fileAttributesW == uint.MaxValue)
        {
            return false;
        }

        return (fileAttributesW >> 4 & 1) != 0;
    }

    /// <summary>
    /// Returns _Val unchanged and ignores _ExtraArgument, like the Sha512 and Aes passthroughs.
    /// </summary>
    internal static unsafe Sha256Context* Sha256Passthrough(Sha256Context* _Val, Sha256Context* _ExtraArgument)
    {
        return _Val;
    }

    /// <summary>
    /// Runs aayc unconditionally, then releases the memory with delete only when bit 0 of flags is
    /// set. The pointer is returned either way; after a delete the caller must treat it as freed.
    /// </summary>
    internal static unsafe void* DestroySha256(Sha256Context* _this, uint flags)
    {
        aayc(_this);
        if ((flags & 1u) != 0u)
        {
            delete((void*)_this, 8ul);
        }

        return _this;
    }

    internal static unsafe Sha512Context* Sha512Passthrough(Sha512Context* _Val, Sha512Context* _ExtraArgument)
    {
        return _Val;
    }

    /// <summary>
    /// Same pattern as DestroySha256, running aayb before the optional delete.
    /// </summary>
    internal static unsafe void* DestroySha512(Sha512Context* _this, uint flags)
    {
        aayb(_this);
        if ((flags & 1u) != 0u)
        {
            delete((void*)_this, 8ul);
        }

        return _this;
    }

    /// <summary>
    /// Reinterprets the packet as cutie_strpacket.STR and hands buf to vvf, so each GSTR packet
    /// type passed to these setters must begin with that layout.
    /// </summary>
    internal static unsafe void SetRevisionCommentString(GSTRSetRevisionComment* packet, sbyte* buf)
    {
        vvf((cutie_strpacket.STR*)packet, buf);
    }

    /// <summary>
    /// Calls vuo on the packet first and then returns vvg's pointer; the other two packet getters
    /// repeat this two-step order.
    /// </summary>
    internal static unsafe sbyte* GetRevisionCommentString(GSTRSetRevisionComment* packet)
    {
        vuo((cutie_strpacket.STR*)packet);
        return vvg((cutie_strpacket.STR*)packet);
    }

    internal static unsafe void SetMountedDrivesString(GSTRGetMountedDrives* packet, sbyte* buf)
    {
        vvf((cutie_strpacket.STR*)packet, buf);
    }

    internal static unsafe sbyte* GetMountedDrivesString(GSTRGetMountedDrives* packet)
    {
        vuo((cutie_strpacket.STR*)packet);
        return vvg((cutie_strpacket.STR*)packet);
    }

    internal static unsafe void SetNextFileHistoryString(GSTRGetNextFileHistory* packet, sbyte* buf)
    {
        vvf((cutie_strpacket.STR*)packet, buf);
    }

    internal static unsafe sbyte* GetNextFileHistoryString(GSTRGetNextFileHistory* packet)
    {
        vuo((cutie_strpacket.STR*)packet);
        return vvg((cutie_strpacket.STR*)packet);
    }

    /// <summary>
    /// The bridge argument is not read; the handler is aaxp's result on cbfs, cast to
    /// BaseDriveHandler.
    /// </summary>
    internal static unsafe BaseDriveHandler* GetDriveHandleFromCallbackFs(Bridge* bridge, CallbackFileSystem* cbfs)
    {
        return (BaseDriveHandler*)aaxp(cbfs);
    }

    /// <summary>
    /// Returns false for every reviewID, so no review is reported as pending through this call.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsReviewPending(TransferContext* context, long reviewID)
    {
        return false;
    }

    /// <summary>
    /// Returns false without writing reviewID, outputPath or outputPathSize, so callers must not
    /// read those outputs afterward.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryGetReviewOutput(TransferContext* context, sbyte* path, int seq, long* reviewID, byte* outputPath, int* outputPathSize)
    {
        return false;
    }

    /// <summary>
    /// Same as TryGetReviewOutput: false, with no output written.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryGetTakeoutReview(TransferContext* context, long takeoutId, long hash, long* reviewID, byte* outputPath, int* outputPathSize)
    {
        return false;
    }

    /// <summary>
    /// Returns null for every index; with GetEntryCount returning 0, the entry list always reads as
    /// empty.
    /// </summary>
    internal static unsafe sbyte* GetEntryNameByIndex(TransferContext* context, uint index)
    {
        return null;
    }

    internal static unsafe uint GetEntryCount(TransferContext* context)
    {
        return 0u;
    }

    /// <summary>
    /// Takes no action.
    /// </summary>
    internal static unsafe void ResetEntries(TransferContext* context)
    {
    }

    /// <summary>
    /// Reports failure for every drive command and leaves all arguments untouched.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SendDriveCommand(TransferContext* context, sbyte* driveLetter, sbyte* destDriveLetter, BaseDriveHandler* destDriveHandler, sbyte* command, sbyte* instanceId, sbyte* @params, int flag)
    {
        return false;
    }

    /// <summary>
    /// Returns false without writing mappedDriveLetter.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryMapDriveLetter(TransferContext* context, sbyte* driveLetter, sbyte* mappedDriveLetter)
    {
        return false;
    }

    /// <summary>
    /// Returns null for every drive letter, so the result must be checked before use, as must every
    /// other null-returning getter here.
    /// </summary>
    internal static unsafe sbyte* GetDriveLetterMapping(TransferContext* context, sbyte* driveLetter)
    {
        return null;
    }

    internal static unsafe sbyte* GetDefaultDrivePath(TransferContext* context)
    {
        return null;
    }

    /// <summary>
    /// HasFileRevision, IsFileRevisionValid and GetFileRevisionCount agree that no file has
    /// revisions: false, false and 0.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasFileRevision(TransferContext* context, sbyte* file, int seq)
    {
        return false;
    }

    internal static unsafe sbyte* GetFileRevisionNote(TransferContext* context, sbyte* file, int seq)
    {
        return null;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsFileRevisionValid(TransferContext* context, sbyte* file, int seq)
    {
        return false;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TrySetFileComment(TransferContext* context, sbyte* file, int seq, sbyte* comment)
    {
        return false;
    }

    /// <summary>
    /// Returns false and fills none of the size, date, user or comment outputs.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryGetFileDetails(TransferContext* context, sbyte* file, int seq, long* outSize, datetime* outCreated, cutie.@string* userId, cutie.@string* userName, cutie.@string* comment)
    {
        return false;
    }

    internal static unsafe int GetFileRevisionCount(TransferContext* context, sbyte* file)
    {
        return 0;
    }

    /// <summary>
    /// Returns 0 and stores nothing.
    /// </summary>
    internal static unsafe int AddFileRevisionComment(TransferContext* context, sbyte* file, sbyte* comment)
    {
        return 0;
    }

    internal static unsafe sbyte* GetServerPathForSource(TransferContext* context, sbyte* sourcePath)
    {
        return null;
    }

    /// <summary>
    /// Returns false, so no rename is ever reported as done.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryRenameServerPath(TransferContext* context, sbyte* sourceServerPath, sbyte* destServerPath)
    {
        return false;
    }

    internal static unsafe sbyte* GetServerRootPath(TransferContext* context)
    {
        return null;
    }

    internal static unsafe sbyte* GetFileOwnerName(TransferContext* context, sbyte* file)
    {
        return null;
    }

    /// <summary>
    /// The user name, author id and session id getters all return null.
    /// </summary>
    internal static unsafe sbyte* GetCurrentUserName(TransferContext* context)
    {
        return null;
    }

    internal static unsafe sbyte* GetFileAuthorId(TransferContext* context, sbyte* file)
    {
        return null;
    }

    internal static unsafe sbyte* GetSessionId(TransferContext* context)
    {
        return null;
    }

    /// <summary>
    /// includeInstantLock is not read; the result is null.
    /// </summary>
    internal static unsafe sbyte* GetFolderPathForLock(TransferContext* context, sbyte* folder, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool includeInstantLock)
    {
        return null;
    }

    /// <summary>
    /// Lock and unlock requests both return false for any path list.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryLockPaths(TransferContext* context, StringList* paths)
    {
        return false;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryUnlockPaths(TransferContext* context, StringList* paths)
    {
        return false;
    }

    internal static unsafe sbyte* GetFileLockOwner(TransferContext* context, sbyte* file)
    {
        return null;
    }

    /// <summary>
    /// Reports that no file is locked by another party.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsFileLockedByOther(TransferContext* context, sbyte* file)
    {
        return false;
    }

    /// <summary>
    /// Setting and applying a secure level both return false.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TrySetFileSecureLevel(TransferContext* context, sbyte* file, int secureLevel, sbyte* extra)
    {
        return false;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryApplyFileSecureLevel(TransferContext* context, sbyte* file, int secureLevel, sbyte* extra)
    {
        return false;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryRemoveFileProtection(TransferContext* context, sbyte* file)
    {
        return false;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TrySetFilePassword(TransferContext* context, sbyte* file, sbyte* password)
    {
        return false;
    }

    /// <summary>
    /// Unlike the checks around it this returns true, so every file counts as supported.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsFileSupportedForTransfer(TransferContext* context, sbyte* file)
    {
        return true;
    }

    /// <summary>
    /// The kill, close, release and request-release calls all return false.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryKillProcessForFile(TransferContext* context, sbyte* processName, sbyte* file)
    {
        return false;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryCloseProcessHandle(TransferContext* context, sbyte* procesName, sbyte* file, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool autoRelease)
    {
        return false;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryReleaseFileHandle(TransferContext* context, sbyte* file)
    {
        return false;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryRequestFileRelease(TransferContext* context, sbyte* file)
    {
        return false;
    }

    /// <summary>
    /// Recovery is never reported as pending.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsRecoveryPending(TransferContext* context)
    {
        return false;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryForceUnlockFile(TransferContext* context, sbyte* file, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool forcedUnlock)
    {
        return false;
    }

    /// <summary>
    /// Returns the fixed limit 2 for any context.
    /// </summary>
    internal static unsafe int GetRetryLimit(TransferContext* context)
    {
        return 2;
    }

    internal static unsafe Var._tagVarType GetVarBstrTypeLq(lq* _this)
    {
        return Var._tagVarType.variantStringType;
    }

    /// <summary>
    /// Reads the first pointer-sized field at _p as a string pointer; _this is not read, so _p must
    /// point at an item whose first field is that pointer.
    /// </summary>
    internal static unsafe sbyte* ReadVectorItemPointer(StringList* _this, vectoritem* _p)
    {
        return *(sbyte**)_p;
    }

    internal static unsafe int WideStringAssignDefault(wstring* file_wpath, char* filename)
    {
        return xms(file_wpath, filename, 0);
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool WideStringTryAppendDefault(wstring* file_wpath, char* str)
    {
        return xmt(file_wpath, str, 0);
    }

    /// <summary>
    /// The int exponent widens to double exactly for every int; e.g. (2.0, -1) gives 0.5.
    /// </summary>
    internal static double PowDoubleInt(double _Left, int _Right)
    {
        return System.Math.Pow(_Left, _Right);
    }

    /// <summary>
    /// Takes no action.
    /// </summary>
    internal static unsafe void OnFileEvent(TransferContext* context, CbFsFileInfo* fileInfo, long value)
    {
    }

    /// <summary>
    /// Reports success by writing 1 through success, which must therefore point to writable memory.
    /// </summary>
    internal static unsafe void OnHandleOpened(TransferContext* context, CbFsFileInfo* fileInfo, CbFsHandleInfo* handleInfo, int* success)
    {
        *success = 1;
    }

    internal static unsafe void OnCleanup(TransferContext* context)
    {
    }

    internal static unsafe void OnDeviceControl(TransferContext* context, CbFsFileInfo* FileInfo, uint Code, void* InputBuffer, uint InputBufferLength, void* OutputBuffer, uint OutputBufferLength, uint* BytesReturned)
    {
    }

    /// <summary>
    /// Passes two default-valued ik tags along with data to xqt; every Raise*Event helper in this
    /// class follows this shape with one or two default tags.
    /// </summary>
    internal static unsafe void RaiseLfEvent(lf* _this, lf.lg* data)
    {
        ik first = default;
        ik second = default;
        xqt(_this, first, second, data);
    }

    internal static unsafe void RaiseLhEvent(lh* _this, lh.li* data)
    {
        ik first = default;
        ik second = default;
        xqw(_this, first, second, data);
    }

    internal static unsafe void RaiseLjEvent(lj* _this, lj.lk* data)
    {
        ik first = default;
        ik second = default;
        xqz(_this, first, second, data);
    }

    /// <summary>
    /// Runs aavz, then frees the object with delete only when bit 0 of flags is set, returning the
    /// pointer either way.
    /// </summary>
    internal static unsafe void* DestroyCallbackFileSystem(CallbackFileSystem* _this, uint flags)
    {
        aavz(_this);
        if ((flags & 1u) != 0u)
        {
            delete((void*)_this, 520ul);
        }

        return _this;
    }

    internal static unsafe void RaiseQfEvent(qf* _this)
    {
        ij tag = default;
        xsb(_this, tag);
    }

    internal static unsafe void RaiseSfEvent(sf* _this)
    {
        ik tag = default;
        xrz(_this, tag);
    }

    internal static unsafe void RaiseSiEvent(si* _this)
    {
        ik tag = default;
        xry(_this, tag);
    }

    internal static unsafe void RaiseAxqEvent(axq* _this)
    {
        ik tag = default;
        xrx(_this, tag);
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, ai.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// Queues xtz for process exit.
    /// </summary>
    internal static unsafe void RegisterTeardownCallback()
    {
        _atexit_m((delegate*<void>)(&xtz));
    }

    internal static unsafe void RunTeardownSequence()
    {
        rye();
    }

    /// <summary>
    /// Returns ToLowerTransform(value) as is; nothing else happens here.
    /// </summary>
    internal static unsafe sbyte* DuplicateString(sbyte* value)
    {
        return ToLowerTransform(value);
    }

    /// <summary>
    /// The a pointer is not used; only b and a default ik tag reach xwr.
    /// </summary>
    internal static unsafe int ResolveOsHandle(os* b, void* a)
    {
        ik tag = default;
        return xwr(b, tag);
    }

    /// <summary>
    /// Both OnMiEvent overloads ignore their arguments.
    /// </summary>
    internal static unsafe void OnMiEvent(mi* _this, mi.mj* data)
    {
    }

    internal static unsafe void RaiseMkEvent(mk* _this, mk.ml* data)
    {
        ik first = default;
        ik second = default;
        xxv(_this, first, second, data);
    }

    internal static unsafe void OnMiEvent(mi* _this, ij first, ij second, mi.mj* data)
    {
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, cm.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// Forwards to vnw, the narrow string counterpart of the wide assign helpers.
    /// </summary>
    internal static unsafe int AnsiStringAssign(cutie.@string* _this, sbyte* str)
    {
        return vnw(_this, str);
    }

    internal static unsafe void RegisterExitHook()
    {
        _atexit_m((delegate*<void>)(&xzk));
    }

    internal static unsafe void RunExitHookSequence()
    {
        rye();
    }

    /// <summary>
    /// Returns 1 for any handler, including null.
    /// </summary>
    internal static unsafe int IsDriveReady(DriveHandler* _this)
    {
        return 1;
    }

    internal static unsafe Var._tagVarType GetVarBstrTypeLn(ln* _this)
    {
        return Var._tagVarType.variantStringType;
    }

    internal static unsafe Var._tagVarType GetVarBstrTypeLo(lo* _this)
    {
        return Var._tagVarType.variantStringType;
    }

    internal static unsafe void RaiseSgEvent(sg* _this)
    {
        ik tag = default;
        yrq(_this, tag);
    }

    internal static unsafe void RaiseShEvent(sh* _this)
    {
        ik tag = default;
        yrp(_this, tag);
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, bw.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// ANSI Win32 call: returns the characters written, the required size when nBufferLength is too
    /// small, or 0 on failure.
    /// </summary>
    internal static unsafe uint GetCurrentDirectory(uint nBufferLength, sbyte* lpBuffer)
    {
        return GetCurrentDirectoryA(nBufferLength, lpBuffer);
    }

    /// <summary>
    /// CreateDirectoryA returns nonzero on success; a null lpSecurityAttributes gives default
    /// security.
    /// </summary>
    internal static unsafe int CreateDirectory(sbyte* lpPathName, _SECURITY_ATTRIBUTES* lpSecurityAttributes)
    {
        return CreateDirectoryA(lpPathName, lpSecurityAttributes);
    }

    /// <summary>
    /// Casts stat to _stat64i32, so the two structures must share a layout.
    /// </summary>
    internal static unsafe int GetFileStat32(sbyte* path, stat* buffer)
    {
        return _stat64i32(path, (_stat64i32*)buffer);
    }

    internal static unsafe void RegisterProcessExitHook()
    {
        _atexit_m((delegate*<void>)(&ytl));
    }

    internal static unsafe void RunProcessExitHook()
    {
        rye();
    }

    internal static unsafe AesContext* AesPassthrough(AesContext* _Val, AesContext* _ExtraArgument)
    {
        return _Val;
    }

    internal static unsafe void* DestroyAesContext(AesContext* _this, uint flags)
    {
        aaym(_this);
        if ((flags & 1u) != 0u)
        {
            delete((void*)_this, 8ul);
        }

        return _this;
    }

    /// <summary>
    /// dwArgc is cast to int, so a count above int.MaxValue would reach stub as a negative number.
    /// </summary>
    internal static unsafe int ServiceStart(uint dwArgc, sbyte** lpszArgv)
    {
        return stub((int)dwArgc, lpszArgv);
    }

    internal static unsafe void RaiseAsiEvent(asi* _this)
    {
        ik tag = default;
        ywj(_this, tag);
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, bs.__clr_placement_new_t placement)
    {
        return _Where;
    }

    internal static unsafe void RegisterShutdownHook()
    {
        _atexit_m((delegate*<void>)(&yyb));
    }

    internal static unsafe void RunShutdownHook()
    {
        rye();
    }

    /// <summary>
    /// The directory walk and temp folder callbacks return 0 for every path.
    /// </summary>
    internal static unsafe int OnRecursiveDirectoryEntry(recdir* @this, sbyte* path)
    {
        return 0;
    }

    internal static unsafe int OnRecursiveDirectoryExit(recdir* @this, sbyte* path)
    {
        return 0;
    }

    internal static unsafe int OnTempFolderEntry(CleansingTempFolder* _this, sbyte* path)
    {
        return 0;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, aq.__clr_placement_new_t placement)
    {
        return _Where;
    }

    internal static unsafe void RegisterCleanupHook()
    {
        _atexit_m((delegate*<void>)(&zhw));
    }

    internal static unsafe void RunCleanupHook()
    {
        rye();
    }

    /// <summary>
    /// Clears the static flag pme; the flag is shared by every LockHandler because _this is never
    /// read.
    /// </summary>
    internal static unsafe void ReleaseLockHandle(LockHandler* _this)
    {
        pme = false;
    }

    /// <summary>
    /// Sets pme. The two lock calls only set and clear the flag without counting, so two acquires
    /// followed by one release leave it false.
    /// </summary>
    internal static unsafe void AcquireLockHandle(LockHandler* _this)
    {
        pme = true;
    }

    /// <summary>
    /// Keys are carried in the pointer values themselves and truncated to their low 8 bits as
    /// signed bytes. Equal values give 0, a larger key1 gives 1, otherwise -1; e.g. key1 = 0x1FF
    /// becomes -1 and key2 = 0x02 becomes 2, so the result is -1.
    /// </summary>
    internal static unsafe int CompareSByteKeys(kr* @this, hi tag, void* key1, void* key2)
    {
        sbyte first = (sbyte)(int)(nint)key1;
        sbyte second = (sbyte)(int)(nint)key2;
        if (first == second)
        {
            return 0;
        }

        int result = 1;
        if (first <= second)
        {
            result = -result;
        }

        return result;
    }

    /// <summary>
    /// Same ordering with the low 32 bits read as int. Returning -1, 0 or 1 rather than a
    /// difference cannot overflow; e.g. key1 = int.MinValue, key2 = 1 gives -1.
    /// </summary>
    internal static unsafe int CompareIntKeys(ku* @this, hj tag, void* key1, void* key2)
    {
        int first = (int)(nint)key1;
        int second = (int)(nint)key2;
        if (first == second)
        {
            return 0;
        }

        int result = 1;
        if (first <= second)
        {
            result = -result;
        }

        return result;
    }

    /// <summary>
    /// Identical to CompareSByteKeys apart from the ky receiver type.
    /// </summary>
    internal static unsafe int CompareSByteKeysKy(ky* @this, hi tag, void* key1, void* key2)
    {
        sbyte first = (sbyte)(int)(nint)key1;
        sbyte second = (sbyte)(int)(nint)key2;
        if (first == second)
        {
            return 0;
        }

        int result = 1;
        if (first <= second)
        {
            result = -result;
        }

        return result;
    }

    internal static unsafe void RaiseSjEvent(sj* _this)
    {
        ik tag = default;
        zns(_this, tag);
    }

    /// <summary>
    /// Calls znh with a trailing 0, like the wide append helpers.
    /// </summary>
    internal static unsafe int AnsiStringAppend(cutie.@string* _this, sbyte* str)
    {
        return znh(_this, str, 0);
    }

    /// <summary>
    /// The kr and ku handlers take no action in either overload.
    /// </summary>
    internal static unsafe void OnKrEvent(kr* _this, kr.kt* data)
    {
    }

    internal static unsafe void OnKuEvent(ku* _this, ku.kv* data)
    {
    }

    internal static unsafe void OnKrEvent(kr* _this, ij first, ij second, kr.kt* data)
    {
    }

    internal static unsafe void OnKuEvent(ku* _this, ij first, ij second, ku.kv* data)
    {
    }

    internal static unsafe void RaiseSkEvent(sk* _this)
    {
        ik tag = default;
        zor(_this, tag);
    }

    internal static unsafe void RaiseBabEvent(bab* _this)
    {
        ij tag = default;
        zoq(_this, tag);
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, bi.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// Queues zqn for process exit; RegisterPostBootHook does the same with zqr.
    /// </summary>
    internal static unsafe void RegisterBootHook()
    {
        _atexit_m((delegate*<void>)(&zqn));
    }

    internal static unsafe void RunBootHook()
    {
        rye();
    }

    internal static unsafe void RegisterPostBootHook()
    {
        _atexit_m((delegate*<void>)(&zqr));
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, az.__clr_placement_new_t placement)
    {
        return _Where;
    }

    internal static unsafe void RegisterWorkerHook()
    {
        _atexit_m((delegate*<void>)(&zuj));
    }

    internal static unsafe void RunWorkerHook()
    {
        rye();
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, bt.__clr_placement_new_t placement)
    {
        return _Where;
    }

    internal static unsafe void RegisterRecoveryHook()
    {
        _atexit_m((delegate*<void>)(&zwq));
    }

    internal static unsafe void RunRecoveryHook()
    {
        rye();
    }

    /// <summary>
    /// Subtracts the constant 11644473600; e.g. 11644473600 becomes 0. UnixTimeToFileTime adds the
    /// same constant, so the pair round-trips whenever the sum fits in a long.
    /// </summary>
    internal static long FileTimeToUnixTime(long time)
    {
        return time - 11644473600L;
    }

    internal static long UnixTimeToFileTime(long time)
    {
        return time + 11644473600L;
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, z.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// Performs no release.
    /// </summary>
    internal static unsafe void ReleaseNamedMutex(__named_mutex* _this)
    {
    }

    internal static unsafe void RegisterRestartHook()
    {
        _atexit_m((delegate*<void>)(&zys));
    }

    internal static unsafe void RunRestartHook()
    {
        rye();
    }

    /// <summary>
    /// Flushes the view before unmapping it; the flush result is discarded and only
    /// UnmapViewOfFile's result is returned. size is cast to ulong, so a negative size becomes a
    /// very large byte count.
    /// </summary>
    internal static unsafe int UnmapSharedMemory(sharedmem* _this, void* mem, int size)
    {
        FlushViewOfFile(mem, (ulong)size);
        return UnmapViewOfFile(mem);
    }

    /// <summary>
    /// Returns FlushViewOfFile's result, nonzero on success, and leaves the view mapped.
    /// </summary>
    internal static unsafe int FlushSharedMemory(sharedmem* _this, void* mem, int size)
    {
        return FlushViewOfFile(mem, (ulong)size);
    }

    /// <summary>
    /// Unmaps mem first, then reads the mapping handle stored at mapInstance and closes it only
    /// when nonzero. The stored value is left as it was, and the result is the unmap result.
    /// </summary>
    internal static unsafe int CloseSharedMemory(sharedmem* _this, void** mapInstance, void* mem)
    {
        int result = UnmapViewOfFile(mem);
        ulong handle = *(ulong*)mapInstance;
        if (handle != 0)
        {
            CloseHandle(handle);
        }

        return result;
    }

    internal static unsafe void WideFileOpenPath(wfile* file, char* path)
    {
        xsj(file, path);
    }

    /// <summary>
    /// Returns 1 when data1 is greater, otherwise starts from -1, which ~ turns into 0 on equality.
    /// E.g. 5 and 5: not greater, result = -1, 5 &gt;= 5 so ~(-1) = 0; 3 and 5 give -1.
    /// </summary>
    internal static unsafe int CompareIntPointers(void* data1, void* data2)
    {
        int first = (int)(nint)data1;
        int second = (int)(nint)data2;
        if (first > second)
        {
            return 1;
        }

        int result = -1;
        if (first >= second)
        {
            result = ~result;
        }

        return result;
    }

    internal static unsafe Var._tagVarType GetVarBstrTypeLt(lt* _this)
    {
        return Var._tagVarType.variantStringType;
    }

    /// <summary>
    /// The destination capacity is fixed at 512 bytes; strcpy_s returns nonzero when the source and
    /// its terminator do not fit or a pointer is null.
    /// </summary>
    internal static unsafe int CopyStringBounded(j.px* _Destination, sbyte* _Source)
    {
        return strcpy_s((sbyte*)_Destination, 512uL, _Source);
    }

    internal static unsafe void RaiseScEvent(sc* _this)
    {
        ik tag = default;
        aacm(_this, tag);
    }

    /// <summary>
    /// ANSI FormatMessageA; returns the number of characters stored, or 0 on failure.
    /// </summary>
    internal static unsafe uint FormatMessage(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, sbyte* lpBuffer, uint nSize, sbyte** Arguments)
    {
        return FormatMessageA(dwFlags, lpSource, dwMessageId, dwLanguageId, lpBuffer, nSize, Arguments);
    }

    internal static unsafe void* PlacementNew(ulong size, void* _Where, m.__clr_placement_new_t placement)
    {
        return _Where;
    }

    internal static unsafe void RegisterCompletionHook()
    {
        _atexit_m((delegate*<void>)(&aaeo));
    }

    internal static unsafe void RunCompletionHook()
    {
        rye();
    }

    /// <summary>
    /// Wrapup review lookups return false without writing their outputs.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryGetWrapupReview(WrapupDrives* _this, long takeoutId, long hash, long* reviewID, byte* outputPath, int* outputPathSize)
    {
        return false;
    }

    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool TryGetWrapupPathReview(WrapupDrives* _this, sbyte* path, int seq, long* reviewID, byte* outputPath, int* outputPathSize)
    {
        return false;
    }

    /// <summary>
    /// Reports no wrapup review as pending.
    /// </summary>
    [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsWrapupReviewPending(WrapupDrives* _this, long reviewID)
    {
        return false;
    }

    /// <summary>
    /// The wrapup file system handlers take no action and leave success, bytesWritten and the other
    /// outputs unwritten.
    /// </summary>
    internal static unsafe void OnWrapupDriveEvent(WrapupDrives* _this, CbFsFileInfo* fileInfo, CbFsNamedStreamsEnumerationInfo* streamsInfo)
    {
    }

    internal static unsafe void OnWrapupHandleEvent(WrapupDrives* _this, CbFsFileInfo* fileInfo, CbFsHandleInfo* handleInfo, CbFsNamedStreamsEnumerationInfo* streamsInfo, char* streamName, uint* streamNameLength, long* streamSize, long* allocationSize, int* success)
    {
    }

    internal static unsafe void OnWrapupReadEvent(WrapupDrives* _this, CbFsFileInfo* fileInfo, CbFsHandleInfo* handleInfo, uint offset, void* buffer, uint length)
    {
    }

    internal static unsafe void OnWrapupWriteEvent(WrapupDrives* _this, CbFsFileInfo* fileInfo, CbFsHandleInfo* handleInfo, uint offset, void* buffer, uint length, uint* bytesWritten)
    {
    }

    internal static unsafe void OnWrapupQueryEvent(WrapupDrives* _this, long id, char* buffer, uint* length)
    {
    }

    internal static unsafe void OnWrapupCleanupEvent(WrapupDrives* _this)
    {
    }

    /// <summary>
    /// Same -1, 0, 1 ordering as CompareIntKeys, here for the axe receiver type.
    /// </summary>
    internal static unsafe int CompareIntKeysAxe(axe* @this, hj tag, void* key1, void* key2)
    {
        int first = (int)(nint)key1;
        int second = (int)(nint)key2;
        if (first == second)
        {
            return 0;
        }

        int result = 1;
        if (first <= second)
        {
            result = -result;
        }

        return result;
    }
}
