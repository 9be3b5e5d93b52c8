/*
 * Gathers small native helper routines called from elsewhere in the module. Most of them pass a
 * pointer through unchanged, read the pointer stored at an address, or reinterpret a 24-byte or
 * 8-byte storage block as the allocator, deleter or data pointer it begins with. A few have real
 * logic: they allocate and link regex nodes, compare characters and strings, handle string
 * capacity limits and move node ownership. Others print JSON safely through printf, read typed
 * JSON and SQL values with defaults, search strings from the end, and size base64 output. The AES
 * block routines run a fixed sequence of round steps over state held in the REALAES structure.
 * Static settings such as DetailLevel, SuccessCheck and the SQL environment handle are shared with
 * the rest of the module through this class.
 */
using System.Runtime.InteropServices;

internal partial class Module1 {
	/// <summary>
	/// Allocates a 48-byte block, builds a node in it with no flags, and hands the result to
	/// LinkNode on the builder.
	/// </summary>
	internal unsafe static void AddNode(std.RegexBuilder* builder) {
		std.NativeBlock48* block;
		bool constructed;
		std.NativeBlock48* node;
		// The block is obtained before construction so that a throwing ConstructNode can be undone
		// by the finally below.
		block = (std.NativeBlock48*)@new(48);
		constructed = false;
		try {
			if (block != null) {
				node = ConstructNode(block, std._Node_flags._Fl_none);
			} else {
				node = null;
			}

			// Set only after ConstructNode returns, so the finally can tell a completed
			// construction from an exception.
			constructed = true;
		} finally {
			// Frees the raw block only when construction threw; after success the node owns the
			// memory and LinkNode takes it.
			if (!constructed) {
				delete(block, 48);
			}
		}

		// When @new returned null, node is null here and LinkNode receives a null pointer.
		LinkNode(builder, (std._Node_base*)node);
	}
	/// <summary>
	/// Returns its argument unchanged; this helper and the many one-line helpers below only pass a
	/// pointer through or read one level of indirection, and they do no allocation, checking or
	/// copying of the data pointed to.
	/// </summary>
	internal unsafe static sbyte** AddressOfCharPtr(sbyte** _Val) {
		return _Val;
	}
	/// <summary>
	/// Reads the raw pointer held in the iterator slot; the iterator and the pointer are the same
	/// value here.
	/// </summary>
	internal unsafe static sbyte* UnwrapCharIterator(sbyte** _It) {
		return *_It;
	}
	internal unsafe static sbyte* GetCharIteratorValue(sbyte** _It) {
		return *_It;
	}
	internal unsafe static char** AddressOfWideCharPtr(char** _Val) {
		return _Val;
	}
	internal unsafe static char* UnwrapWideCharIterator(char** _It) {
		return *_It;
	}
	internal unsafe static char* GetWideCharIteratorValue(char** _It) {
		return *_It;
	}
	internal unsafe static std._Loop_vals_t* UnfancyLoopVals(std._Loop_vals_t* _Ptr) {
		return _Ptr;
	}
	internal unsafe static uint* ForwardUInt(uint* _Arg) {
		return _Arg;
	}
	/// <summary>
	/// Copies the value into the target slot; the allocator argument is not used.
	/// </summary>
	internal unsafe static void ConstructUInt(std.UIntAllocator* allocator, uint* _Ptr, uint* value) {
		*_Ptr = *value;
	}
	internal unsafe static std.ForwardedValue* ForwardValue(std.ForwardedValue* _Arg) {
		return _Arg;
	}
	/// <summary>
	/// Has no body, so the range is left untouched and any pair of pointers, even an empty range,
	/// is accepted.
	/// </summary>
	internal unsafe static void DestroyGroupRangeA(std.MatcherA._Grp_t** _First, std.MatcherA._Grp_t** _Last) {
	}
	internal unsafe static void DestroyGroupRangeB(std.MatcherB._Grp_t** _First, std.MatcherB._Grp_t** _Last) {
	}
	internal unsafe static std._Loop_vals_t* ForwardLoopVals(std._Loop_vals_t* _Arg) {
		return _Arg;
	}
	internal unsafe static std._Loop_vals_t* DereferenceLoopVals(std._Loop_vals_t** _Val) {
		return *_Val;
	}
	internal unsafe static void DestroyUIntRange(uint** _First, uint** _Last) {
	}
	internal unsafe static std.UIntAllocator* ForwardUIntAllocator(std.UIntAllocator* _Arg) {
		return _Arg;
	}
	internal unsafe static uint* UnwrapUIntIterator(uint** _It) {
		return *_It;
	}
	/// <summary>
	/// Reinterprets the 24-byte block as its group allocator and forwards to the core move routine,
	/// which returns the position after the last moved element.
	/// </summary>
	internal unsafe static std.MatcherA._Grp_t* UninitializedMoveGroupsA(std.NativeBlock24H* allocator, std.MatcherA._Grp_t* _First, std.MatcherA._Grp_t* _Last, std.MatcherA._Grp_t* _Dest) {
		return UninitializedMoveGroupsCoreA(_First, _Last, _Dest, (std.GroupAllocatorA*)allocator);
	}
	internal unsafe static std.MatcherB._Grp_t* UninitializedMoveGroupsB(std.NativeBlock24G* allocator, std.MatcherB._Grp_t* _First, std.MatcherB._Grp_t* _Last, std.MatcherB._Grp_t* _Dest) {
		return UninitializedMoveGroupsCoreB(_First, _Last, _Dest, (std.GroupAllocatorB*)allocator);
	}
	/// <summary>
	/// Converts an element count into a byte size for 24-byte elements, throwing instead of
	/// wrapping around.
	/// </summary>
	internal static ulong GetByteCount24(ulong _Count) {
		// The limit is the largest count whose product with 24 still fits in a ulong. For example,
		// 10 elements give 240 bytes, and any count above the limit throws before the multiply.
		if (_Count > 768614336404564650) {
			ThrowBadArrayNewLength();
		}

		return _Count * 24;
	}
	internal unsafe static char* UnfancyWideChar(char* _Val) {
		return _Val;
	}
	internal unsafe static sbyte* UnfancyChar(sbyte* _Val) {
		return _Val;
	}
	internal unsafe static std.MatcherA._Grp_t* UnwrapGroupIteratorA(std.MatcherA._Grp_t** _It) {
		return *_It;
	}
	internal unsafe static std.MatcherB._Grp_t* UnwrapGroupIteratorB(std.MatcherB._Grp_t** _It) {
		return *_It;
	}
	internal unsafe static std.NativeBlock24B* UnwrapBlockIteratorB(std.NativeBlock24B** _It) {
		return *_It;
	}
	internal unsafe static std.NativeBlock24A* UnwrapBlockIteratorA(std.NativeBlock24A** _It) {
		return *_It;
	}
	/// <summary>
	/// Compares the two UTF-16 code units directly; the comparer argument is not read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool WideCharsEqual(std.WideCharCompare* comparer, [MarshalAs(UnmanagedType.U2)] char _Ex1, [MarshalAs(UnmanagedType.U2)] char _Ex2) {
		return _Ex1 == _Ex2;
	}
	/// <summary>
	/// Both characters pass through the comparer's traits translation before comparison, so two
	/// characters count as equal whenever they translate to the same value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool WideCharsEqualIgnoringCase(std.WideCharCompareIgnoreCase* comparer, [MarshalAs(UnmanagedType.U2)] char _Ex1, [MarshalAs(UnmanagedType.U2)] char _Ex2) {
		return TranslateWideCharIgnoreCase(comparer->_Traits, _Ex1) == TranslateWideCharIgnoreCase(comparer->_Traits, _Ex2);
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CharsEqual(std.CharCompare* comparer, sbyte _Ex1, sbyte _Ex2) {
		return _Ex1 == _Ex2;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool CharsEqualIgnoringCase(std.CharCompareIgnoreCase* comparer, sbyte _Ex1, sbyte _Ex2) {
		return TranslateCharIgnoreCase(comparer->_Traits, _Ex1) == TranslateCharIgnoreCase(comparer->_Traits, _Ex2);
	}
	/// <summary>
	/// Throws a regex escape error whenever TestParserFlagsA reports any overlap between the
	/// caller's flags and the mask 16.
	/// </summary>
	internal unsafe static void CheckParserFlagA(std.ParserA* parser, int flags) {
		if (TestParserFlagsA(parser, 16, flags) != 0) {
			ThrowRegexError(std.regex_constants.error_type.error_escape);
		}
	}
	/// <summary>
	/// Returns false only when TestParserFlagsA yields exactly 3 for the mask 3 at 8, that is, when
	/// both tested bits are set; in every other case it returns true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ParserModeAllowedA(std.ParserA* parser) {
		return (TestParserFlagsA(parser, 8, 3) == 3) ? false : true;
	}
	/// <summary>
	/// Same check as CheckParserFlagA, applied to the second parser type.
	/// </summary>
	internal unsafe static void CheckParserFlagB(std.ParserB* parser, int flags) {
		if (TestParserFlagsB(parser, 16, flags) != 0) {
			ThrowRegexError(std.regex_constants.error_type.error_escape);
		}
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ParserModeAllowedB(std.ParserB* parser) {
		return TestParserFlagsB(parser, 8, 3) == 3 ? false : true;
	}
	/// <summary>
	/// Swaps the two node pointers through a temporary; the nodes themselves are not touched.
	/// </summary>
	internal unsafe static void SwapNodePointers(std._Node_base** _Left, std._Node_base** _Right) {
		std._Node_base* temp;
		temp = *_Left;
		*_Left = *_Right;
		*_Right = temp;
	}
	/// <summary>
	/// Overwrites the iterator with the unwrapped pointer, so the iterator then points where the
	/// source did.
	/// </summary>
	internal unsafe static void SeekCharIterator(sbyte** _It, sbyte** _UIt) {
		*_It = *_UIt;
	}
	/// <summary>
	/// Delegates to CompareIteratorsA and returns its result unchanged.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorsEqualA(std.IteratorA* _Left, std.IteratorA* _Right) {
		return CompareIteratorsA(_Left, _Right);
	}
	internal unsafe static void SeekWideCharIterator(char** _It, char** _UIt) {
		*_It = *_UIt;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorsEqualB(std.IteratorB* _Left, std.IteratorB* _Right) {
		return CompareIteratorsB(_Left, _Right);
	}
	internal unsafe static void* VoidifyLoopVals(std._Loop_vals_t* _It) {
		return _It;
	}
	internal unsafe static void* VoidifyUInt(uint* _It) {
		return _It;
	}
	internal unsafe static std.MatcherA._Grp_t* UnfancyGroupA(std.MatcherA._Grp_t* _Ptr) {
		return _Ptr;
	}
	internal unsafe static std.MatcherB._Grp_t* UnfancyGroupB(std.MatcherB._Grp_t* _Ptr) {
		return _Ptr;
	}
	internal unsafe static std.NativeBlock24B* UnfancyBlockB(std.NativeBlock24B* _Ptr) {
		return _Ptr;
	}
	internal unsafe static std.NativeBlock24A* UnfancyBlockA(std.NativeBlock24A* _Ptr) {
		return _Ptr;
	}
	internal unsafe static std.MatcherA._Grp_t* DereferenceGroupA(std.MatcherA._Grp_t** _Val) {
		return *_Val;
	}
	internal unsafe static std.MatcherA._Grp_t* AddressOfGroupA(std.MatcherA._Grp_t* _Ptr) {
		return _Ptr;
	}
	internal unsafe static std.MatcherB._Grp_t* DereferenceGroupB(std.MatcherB._Grp_t** _Val) {
		return *_Val;
	}
	internal unsafe static std.MatcherB._Grp_t* AddressOfGroupB(std.MatcherB._Grp_t* _Ptr) {
		return _Ptr;
	}
	internal unsafe static std._Loop_vals_t* AddressOfLoopVals(std._Loop_vals_t* _Arg) {
		return _Arg;
	}
	internal unsafe static uint* UnfancyUInt(uint* _Ptr) {
		return _Ptr;
	}
	internal unsafe static std.GroupAllocatorA* ForwardGroupAllocatorA(std.GroupAllocatorA* _Arg) {
		return _Arg;
	}
	internal unsafe static std.GroupAllocatorB* ForwardGroupAllocatorB(std.GroupAllocatorB* _Arg) {
		return _Arg;
	}
	internal unsafe static std.MatcherA._Grp_t* ForwardGroupA(std.MatcherA._Grp_t* _Arg) {
		return _Arg;
	}
	internal unsafe static std.MatcherB._Grp_t* ForwardGroupB(std.MatcherB._Grp_t* _Arg) {
		return _Arg;
	}
	internal unsafe static std.NativeBlock24B* ForwardBlockB(std.NativeBlock24B* _Arg) {
		return _Arg;
	}
	internal unsafe static std.NativeBlock24A* ForwardBlockA(std.NativeBlock24A* _Arg) {
		return _Arg;
	}
	/// <summary>
	/// The data pointer is read from the first pointer-sized field of the 24-byte storage block.
	/// </summary>
	internal unsafe static char* GetWideStringData(std.NativeBlock24L* storage) {
		return *(char**)storage;
	}
	/// <summary>
	/// Passes the whole storage block to ReleaseWideString; the block must not be used as a string
	/// afterward.
	/// </summary>
	internal unsafe static void DestroyWideStringStorage(std.NativeBlock24L* storage) {
		ReleaseWideString(storage);
	}
	internal unsafe static sbyte* GetStringData(std.NativeBlock24E* storage) {
		return *(sbyte**)storage;
	}
	internal unsafe static void DestroyStringStorage(std.NativeBlock24E* storage) {
		ReleaseString(storage);
	}
	/// <summary>
	/// Stores the traits pointer in the holder's first field and returns the holder, so calls can
	/// be chained.
	/// </summary>
	internal unsafe static std.TraitsHolderA* InitTraitsHolderA(std.TraitsHolderA* holder, std.RegexTraitsA* _Tr) {
		*(std.RegexTraitsA**)holder = _Tr;
		return holder;
	}
	internal unsafe static std.TraitsHolderB* InitTraitsHolderB(std.TraitsHolderB* holder, std.RegexTraitsB* _Tr) {
		*(std.RegexTraitsB**)holder = _Tr;
		return holder;
	}
	/// <summary>
	/// Takes the node out of the holder and clears the holder, so the holder no longer refers to it
	/// and the caller now owns it.
	/// </summary>
	internal unsafe static std._Node_assert* ReleaseNodeAssert(std.NativeBlock8B* holder) {
		std._Node_assert* node;
		node = *(std._Node_assert**)holder;
		*(std._Node_assert**)holder = null;
		return node;
	}
	/// <summary>
	/// The deleter lives at the start of the pair, so the pair pointer itself is returned under the
	/// deleter type.
	/// </summary>
	internal unsafe static std.NodeDeleter* GetNodeDeleter(std.NodePointerPair* pair) {
		return (std.NodeDeleter*)pair;
	}
	internal unsafe static std.WideCharAllocator* GetWideCharAllocator(std.NativeBlock24L* storage) {
		return (std.WideCharAllocator*)storage;
	}
	/// <summary>
	/// Performs no range check; any pointers are accepted.
	/// </summary>
	internal unsafe static void VerifyWideRange(std.NativeBlock24L* storage, char* _First, char* _Last) {
	}
	internal unsafe static std.CharAllocator* GetCharAllocator(std.NativeBlock24E* storage) {
		return (std.CharAllocator*)storage;
	}
	internal unsafe static void VerifyCharRange(std.NativeBlock24E* storage, sbyte* _First, sbyte* _Last) {
	}
	internal unsafe static std.WideCharAllocator* GetWideCoreAllocator(std.WideStringCore* core) {
		return (std.WideCharAllocator*)core;
	}
	internal unsafe static std.CharAllocator* GetCoreAllocator(std.StringCore* core) {
		return (std.CharAllocator*)core;
	}
	/// <summary>
	/// Behaves exactly like SwapNodePointers.
	/// </summary>
	internal unsafe static void ExchangeNodePointers(std._Node_base** _Left, std._Node_base** _Right) {
		std._Node_base* temp;
		temp = *_Left;
		*_Left = *_Right;
		*_Right = temp;
	}
	/// <summary>
	/// Moves the node from _Right into holder and leaves _Right null. Whatever holder held before
	/// is overwritten without being released here.
	/// </summary>
	internal unsafe static std.NativeBlock8B* AssignNodeAssert(std.NativeBlock8B* holder, std.NativeBlock8B* _Right) {
		std._Node_assert* node;
		node = *(std._Node_assert**)_Right;
		*(std._Node_assert**)_Right = null;
		*(std._Node_assert**)holder = node;
		return holder;
	}
	internal unsafe static sbyte** ForwardCharPtr(sbyte** _Arg) {
		return _Arg;
	}
	internal unsafe static sbyte* GetCharIteratorPointer(std.CharIterator* _It) {
		return *(sbyte**)_It;
	}
	internal unsafe static char** ForwardWideCharPtr(char** _Arg) {
		return _Arg;
	}
	internal unsafe static char* GetWideCharIteratorPointer(std.WideCharIterator* _It) {
		return *(char**)_It;
	}
	internal unsafe static void* VoidifyGroupA(std.MatcherA._Grp_t* _It) {
		return _It;
	}
	internal unsafe static void* VoidifyGroupB(std.MatcherB._Grp_t* _It) {
		return _It;
	}
	internal unsafe static void* VoidifyBlockB(std.NativeBlock24B* _It) {
		return _It;
	}
	internal unsafe static void* VoidifyBlockA(std.NativeBlock24A* _It) {
		return _It;
	}
	/// <summary>
	/// Advances the pointer by 16 bytes per element. For example, an offset of 3 moves it 48 bytes
	/// forward, and a negative offset moves it backward.
	/// </summary>
	internal unsafe static void AdvanceGroupIteratorA(std.MatcherA._Grp_t** _Where, long _Off) {
		*_Where = (std.MatcherA._Grp_t*)(*(sbyte**)_Where + _Off * 16);
	}
	internal unsafe static void AdvanceGroupIteratorB(std.MatcherB._Grp_t** _Where, long _Off) {
		*_Where = (std.MatcherB._Grp_t*)(*(sbyte**)_Where + _Off * 16);
	}
	/// <summary>
	/// Advances the pointer by 4 bytes per element, so an offset of 5 moves it 20 bytes.
	/// </summary>
	internal unsafe static void AdvanceUIntIterator(uint** _Where, long _Off) {
		*_Where = (uint*)(*(sbyte**)_Where + _Off * 4);
	}
	internal unsafe static uint* AddressOfUInt(uint* _Arg) {
		return _Arg;
	}
	internal unsafe static void CopyConstructUInt(std.UIntAllocator* allocator, uint* _Ptr, uint* value) {
		*_Ptr = *value;
	}
	internal unsafe static std.MatcherA._Grp_t* PassGroupA(std.MatcherA._Grp_t* _Arg) {
		return _Arg;
	}
	internal unsafe static std.MatcherB._Grp_t* PassGroupB(std.MatcherB._Grp_t* _Arg) {
		return _Arg;
	}
	internal unsafe static std.NativeBlock24B* PassBlockB(std.NativeBlock24B* _Arg) {
		return _Arg;
	}
	internal unsafe static std.NativeBlock24A* PassBlockA(std.NativeBlock24A* _Arg) {
		return _Arg;
	}
	internal unsafe static uint* ForwardUIntValue(uint* _Arg) {
		return _Arg;
	}
	internal unsafe static void MoveConstructUInt(std.UIntAllocator* allocator, uint* _Ptr, uint* value) {
		*_Ptr = *value;
	}
	internal unsafe static char* PassWideChar(char* _Ptr) {
		return _Ptr;
	}
	internal unsafe static sbyte* PassChar(sbyte* _Ptr) {
		return _Ptr;
	}
	/// <summary>
	/// Stores the new node pointer and returns the previous one, leaving disposal of the old node
	/// to the caller.
	/// </summary>
	internal unsafe static std._Node_assert* ExchangeNodeAssert(std._Node_assert** _Val, void** _New_val) {
		std._Node_assert* old;
		old = *_Val;
		*_Val = (std._Node_assert*)*_New_val;
		return old;
	}
	/// <summary>
	/// Sizes are compared first; CompareWideChars runs only when the sizes match, so strings of
	/// different lengths are never scanned.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool WideStringsEqual(char* _Left, ulong _Left_size, char* _Right, ulong _Right_size) {
		return _Left_size == _Right_size && CompareWideChars(_Left, _Right, _Left_size) == 0;
	}
	internal unsafe static void DestroyWideCharRange(char* _First, char* _Last, std.WideCharAllocator* _Al) {
	}
	internal unsafe static void DestroyCharRange(sbyte* _First, sbyte* _Last, std.CharAllocator* _Al) {
	}
	internal unsafe static std.NodeDeleter* GetNodeAssertDeleter(std.NativeBlock8B* holder) {
		return (std.NodeDeleter*)holder;
	}
	internal unsafe static sbyte* ReadCharIterator(std.CharIterator* iterator) {
		return *(sbyte**)iterator;
	}
	internal unsafe static char* ReadWideCharIterator(std.WideCharIterator* iterator) {
		return *(char**)iterator;
	}
	internal unsafe static std._Node_base** ForwardNodePointer(std._Node_base** _Arg) {
		return _Arg;
	}
	internal unsafe static std._Node_type* ForwardNodeType(std._Node_type* _Arg) {
		return _Arg;
	}
	/// <summary>
	/// Puts a raw node pointer into the holder, overwriting the previous value.
	/// </summary>
	internal unsafe static std.NativeBlock8B* AssignNodeAssert(std.NativeBlock8B* holder, std._Node_assert* _Ptr) {
		*(std._Node_assert**)holder = _Ptr;
		return holder;
	}
	internal unsafe static std.NodeDeleter* ForwardNodeDeleter(std.NodeDeleter* _Arg) {
		return _Arg;
	}
	/// <summary>
	/// Only the node pointer is stored, in the pair's first field; the tag and the deleter argument
	/// are ignored.
	/// </summary>
	internal unsafe static std.NodePointerPair* InitNodePointerPair(std.NodePointerPair* pair, std._One_then_variadic_args_t tag, std.NodeDeleter* _Val1, std._Node_assert** node) {
		*(std._Node_assert**)pair = *node;
		return pair;
	}
	/// <summary>
	/// Pointer subtraction returns the distance in characters, not bytes, and is negative when
	/// _Last precedes _First.
	/// </summary>
	internal unsafe static long WideCharDistance(char** _First, char** _Last) {
		return *_Last - *_First;
	}
	/// <summary>
	/// Returns the stored pointer and ignores the offset.
	/// </summary>
	internal unsafe static char* RewrapWideCharIterator(char** _It, long _Off) {
		return *_It;
	}
	internal unsafe static long CharDistance(sbyte** _First, sbyte** _Last) {
		return *_Last - *_First;
	}
	internal unsafe static sbyte* RewrapCharIterator(sbyte** _It, long _Off) {
		return *_It;
	}
	/// <summary>
	/// True for byte values 0 through 0x7F; the state argument is ignored.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsAsciiByte(sbyte** state, byte* _Val) {
		return *_Val <= 0x7F;
	}
	internal unsafe static void DestroyCharIteratorRange(std.CharIterator* _First, std.CharIterator* _Last) {
	}
	internal unsafe static void DestroyWideCharIteratorRange(std.WideCharIterator* _First, std.WideCharIterator* _Last) {
	}
	internal unsafe static std.MatcherA._Grp_t* KeepGroupA(std.MatcherA._Grp_t* _Arg) {
		return _Arg;
	}
	internal unsafe static std.MatcherB._Grp_t* KeepGroupB(std.MatcherB._Grp_t* _Arg) {
		return _Arg;
	}
	internal unsafe static sbyte* KeepChar(sbyte* _Ptr) {
		return _Ptr;
	}
	internal unsafe static char* KeepWideChar(char* _Ptr) {
		return _Ptr;
	}
	/// <summary>
	/// The guard's first 8 bytes hold the buffer value, and zero means nothing is owned, so nothing
	/// is released.
	/// </summary>
	internal unsafe static void ReleaseWideBuffer(std.WideBufferGuard* guard) {
		ulong buffer;
		buffer = *(ulong*)guard;
		if (buffer != 0) {
			ReleaseWideString(buffer);
		}
	}
	internal unsafe static void ReleaseBuffer(std.BufferGuard* guard) {
		ulong buffer;
		buffer = *(ulong*)guard;
		if (buffer != 0) {
			ReleaseString(buffer);
		}
	}
	/// <summary>
	/// Rejects capacities above long.MaxValue before reallocating, matching the value returned by
	/// GetWideStringMaxSize.
	/// </summary>
	internal unsafe static void ReserveWideString(std.NativeBlock24L* storage, ulong _Newcapacity) {
		if (_Newcapacity > 9223372036854775807) {
			ThrowWideStringTooLong();
		}

		ReallocateWideString(storage, _Newcapacity);
	}
	internal unsafe static void ReserveString(std.NativeBlock24E* storage, ulong _Newcapacity) {
		if (_Newcapacity > 9223372036854775807) {
			ThrowStringTooLong();
		}

		ReallocateString(storage, _Newcapacity);
	}
	/// <summary>
	/// A fixed limit of long.MaxValue that does not depend on the storage.
	/// </summary>
	internal unsafe static ulong GetWideStringMaxSize(std.NativeBlock24L* storage) {
		return 9223372036854775807;
	}
	internal unsafe static ulong GetStringMaxSize(std.NativeBlock24E* storage) {
		return 9223372036854775807;
	}
	internal unsafe static std.WideCharAllocator* WideAllocatorOf(std.NativeBlock24L* storage) {
		return (std.WideCharAllocator*)storage;
	}
	internal unsafe static std.CharAllocator* CharAllocatorOf(std.NativeBlock24E* storage) {
		return (std.CharAllocator*)storage;
	}
	internal unsafe static std.WideCharAllocator* WideCoreAllocatorOf(std.WideStringCore* core) {
		return (std.WideCharAllocator*)core;
	}
	internal unsafe static std.CharAllocator* CoreAllocatorOf(std.StringCore* core) {
		return (std.CharAllocator*)core;
	}
	internal unsafe static std.PointerHolderA** AddressOfHolderA(std.PointerHolderA** _Val) {
		return _Val;
	}
	internal unsafe static std.PointerHolderB** AddressOfHolderB(std.PointerHolderB** _Val) {
		return _Val;
	}
	/// <summary>
	/// Overload without a deleter; it stores the node pointer in the same way.
	/// </summary>
	internal unsafe static std.NodePointerPair* InitNodePointerPair(std.NodePointerPair* pair, std._Zero_then_variadic_args_t tag, std._Node_assert** node) {
		*(std._Node_assert**)pair = *node;
		return pair;
	}
	internal unsafe static std._Node_assert** ForwardNodeAssertPtr(std._Node_assert** _Arg) {
		return _Arg;
	}
	/// <summary>
	/// The tag parameters only select this overload; the result depends on the byte alone, with
	/// values up to 0x7F counting as ASCII.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsAsciiValue(byte* _Val, std.OverloadTagA firstTag, std.OverloadTagB secondTag, std.OverloadTagB thirdTag, std.OverloadTagB fourthTag) {
		return *_Val <= 0x7F;
	}
	/// <summary>
	/// Treats the storage block as its allocator and forwards to CopyCharsCore, which returns the
	/// end of the copied range.
	/// </summary>
	internal unsafe static sbyte* CopyChars(std.NativeBlock24E* storage, sbyte* _First, sbyte* _Last, sbyte* _Dest) {
		return CopyCharsCore(_First, _Last, _Dest, (std.CharAllocator*)storage);
	}
	internal unsafe static char* CopyWideChars(std.NativeBlock24L* storage, char* _First, char* _Last, char* _Dest) {
		return CopyWideCharsCore(_First, _Last, _Dest, (std.WideCharAllocator*)storage);
	}
	internal unsafe static std._Node_assert** PassNodeAssertPtr(std._Node_assert** _Arg) {
		return _Arg;
	}
	internal unsafe static sbyte* DereferenceChar(sbyte** _It) {
		return *_It;
	}
	internal unsafe static char* DereferenceWideChar(char** _It) {
		return *_It;
	}
	internal unsafe static void DestroyAllocatorA(std.EmptyAllocatorA* allocator) {
	}
	internal unsafe static void DestroyAllocatorB(std.EmptyAllocatorB* allocator) {
	}
	internal unsafe static sbyte* ReadCharPointer(sbyte** _Val) {
		return *_Val;
	}
	internal unsafe static char* ReadWideCharPointer(char** _Val) {
		return *_Val;
	}
	/// <summary>
	/// Same forwarding pattern as CopyWideChars, using the move routine.
	/// </summary>
	internal unsafe static char* MoveWideChars(std.NativeBlock24L* storage, char* _First, char* _Last, char* _Dest) {
		return MoveWideCharsCore(_First, _Last, _Dest, (std.WideCharAllocator*)storage);
	}
	internal unsafe static sbyte* MoveChars(std.NativeBlock24E* storage, sbyte* _First, sbyte* _Last, sbyte* _Dest) {
		return MoveCharsCore(_First, _Last, _Dest, (std.CharAllocator*)storage);
	}
	internal unsafe static sbyte* ForwardChar(sbyte* _Arg) {
		return _Arg;
	}
	internal unsafe static void ConstructChar(std.CharAllocator* allocator, sbyte* _Ptr, sbyte* value) {
		*_Ptr = *value;
	}
	internal unsafe static char* ForwardWideChar(char* _Arg) {
		return _Arg;
	}
	/// <summary>
	/// Copies the 16-bit code unit as a ushort; the allocator argument is unused.
	/// </summary>
	internal unsafe static void ConstructWideChar(std.WideCharAllocator* allocator, char* _Ptr, char* value) {
		*(ushort*)_Ptr = *(ushort*)value;
	}
	internal unsafe static void* VoidifyChar(sbyte* _It) {
		return _It;
	}
	internal unsafe static void* VoidifyWideChar(char* _It) {
		return _It;
	}
	internal unsafe static char* LoadWideCharPointer(char** _Val) {
		return *_Val;
	}
	internal unsafe static char* ForwardWideCharCopy(char* _Arg) {
		return _Arg;
	}
	internal unsafe static void CopyConstructWideChar(std.WideCharAllocator* allocator, char* _Ptr, char* value) {
		*(ushort*)_Ptr = *(ushort*)value;
	}
	internal unsafe static sbyte* ForwardCharCopy(sbyte* _Arg) {
		return _Arg;
	}
	internal unsafe static void CopyConstructChar(std.CharAllocator* allocator, sbyte* _Ptr, sbyte* value) {
		*_Ptr = *value;
	}
	/// <summary>
	/// Always reports Array, whatever the value points to.
	/// </summary>
	internal unsafe static cutie.jsonObject.joType GetArrayType(cutie.json.array* value) {
		return cutie.jsonObject.joType.Array;
	}
	internal unsafe static cutie.jsonObject.joType GetObjectType(cutie.json* value) {
		return cutie.jsonObject.joType.Object;
	}
	/// <summary>
	/// Looks the key up with FindValue and converts the text with atoi; a missing key returns
	/// defaultValue, while text present but non-numeric converts under atoi's rules.
	/// </summary>
	internal unsafe static int JsonGetInt(cutie.json* obj, sbyte* key, int defaultValue) {
		sbyte* text;
		text = FindValue(obj, key, null);
		if (text != null) {
			return atoi(text);
		}

		return defaultValue;
	}
	/// <summary>
	/// Converts with atol but returns its result as an int.
	/// </summary>
	internal unsafe static int JsonGetLong(cutie.json* obj, sbyte* key, int defaultValue) {
		sbyte* text;
		text = FindValue(obj, key, null);
		if (text != null) {
			return atol(text);
		}

		return defaultValue;
	}
	/// <summary>
	/// Uses the 64-bit _atoi64 conversion, so large values keep their full range.
	/// </summary>
	internal unsafe static long JsonGetInt64(cutie.json* obj, sbyte* key, long defaultValue) {
		sbyte* text;
		text = FindValue(obj, key, null);
		if (text != null) {
			return _atoi64(text);
		}

		return defaultValue;
	}
	internal unsafe static double JsonGetDouble(cutie.json* obj, sbyte* key, double defaultValue) {
		sbyte* text;
		text = FindValue(obj, key, null);
		if (text != null) {
			return atof(text);
		}

		return defaultValue;
	}
	internal unsafe static void JsonPrint(cutie.json* obj, sbyte* prompt) {
		// The text produced is printed literally; any '%' in the JSON is doubled before it reaches
		// printf.
		PrintLiteral(ToText(obj, prompt));
	}
	/// <summary>
	/// Makes a copy of the text in which every '%' is doubled, so printf prints the characters
	/// literally instead of reading them as format directives.
	/// </summary>
	private unsafe static void PrintLiteral(sbyte* text) {
		int length = 0;
		int percents = 0;
		if (text != null) {
			// The first pass counts the length and the '%' characters, which together fix the size
			// of the copy.
			for (sbyte* p = text; *p != 0; p++) {
				length++;
				if (*p == '%') {
					percents++;
				}
			}
		}

		// When there is no '%', the text is passed to printf as it is and no copy is made.
		if (percents == 0) {
			printf(text);
			return;
		}

		// Allocates one extra byte for each '%' plus the terminator. For example, "50%" has length
		// 3 and one percent sign, so 5 bytes hold "50%%" and its null.
		sbyte* copy = (sbyte*)Marshal.AllocHGlobal(length + percents + 1);
		sbyte* d = copy;
		for (sbyte* p = text; *p != 0; p++) {
			*d++ = *p;
			if (*p == '%') {
				*d++ = (sbyte)'%';
			}
		}

		*d = 0;
		// The finally releases the copy even if printf throws.
		try {
			printf(copy);
		} finally {
			Marshal.FreeHGlobal((System.IntPtr)copy);
		}
	}
	/// <summary>
	/// Converts without a prompt by passing null to ToText.
	/// </summary>
	internal unsafe static sbyte* JsonToString(cutie.json* obj) {
		return ToText(obj, null);
	}
	/// <summary>
	/// Stores the value in the shared static that other code in the module reads.
	/// </summary>
	internal static void SetDetailLevel(int detail) {
		DetailLevel = detail;
	}
	/// <summary>
	/// The default tag value only selects which overload of the core release routine runs.
	/// </summary>
	internal unsafe static void ReleaseContainerA(cutie.ContainerA* container) {
		cutie.OverloadTag tag = default(cutie.OverloadTag);
		ReleaseContainerACore(container, tag);
	}
	internal unsafe static void ReleaseContainerB(cutie.ContainerB* container) {
		cutie.AltOverloadTag tag = default(cutie.AltOverloadTag);
		ReleaseContainerBCore(container, tag);
	}
	internal unsafe static void ReleaseContainerBWithTag(cutie.ContainerB* container) {
		cutie.OverloadTag tag = default(cutie.OverloadTag);
		ReleaseContainerBCore(container, tag);
	}
	/// <summary>
	/// Both tags are default values, so their order in the forwarded call makes no difference to
	/// the call.
	/// </summary>
	internal unsafe static void InsertEntry(cutie.Tree* tree, cutie.Tree.Entry* data) {
		cutie.OverloadTag first = default(cutie.OverloadTag);
		cutie.OverloadTag second = default(cutie.OverloadTag);
		InsertEntry(tree, second, first, data);
	}
	internal unsafe static sbyte* PassString(sbyte* str) {
		return str;
	}
	/// <summary>
	/// Returns 0 on success and ~0, which is -1, when CreateDirectoryA reports failure; an existing
	/// directory counts as a failure too.
	/// </summary>
	internal unsafe static int MakeDirectory(sbyte* path) {
		int result;
		result = 0;
		if (CreateDirectoryA(path, null) == 0) {
			result = ~result;
		}

		return result;
	}
	/// <summary>
	/// Wide-character version of the same routine; it returns -1 when CreateDirectoryW fails.
	/// </summary>
	internal unsafe static int MakeDirectory(char* path) {
		int result;
		result = 0;
		if (CreateDirectoryW(path, null) == 0) {
			result = ~result;
		}

		return result;
	}
	/// <summary>
	/// Forwards to FindFirstChar and returns the pointer it finds.
	/// </summary>
	internal unsafe static sbyte* strchr(sbyte* _String, int _Ch) {
		return FindFirstChar(_String, _Ch);
	}
	internal unsafe static void ReleaseProfile(cutie.profile* config) {
		ReleaseProfileCore(config);
	}
	/// <summary>
	/// Returns whatever FindSection yields for the section name.
	/// </summary>
	internal unsafe static cutie.profile* GetSection(cutie.profile* config, sbyte* section) {
		return FindSection(config, section);
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool HasValue(cutie.profile* config, sbyte* valueName) {
		return ContainsValue(config, valueName);
	}
	/// <summary>
	/// Wraps the 64-bit CRT time call; _Time may receive a copy of the result.
	/// </summary>
	internal unsafe static long GetTime(long* _Time) {
		return _time64(_Time);
	}
	/// <summary>
	/// Calls the ANSI variant, so the text and caption are narrow strings.
	/// </summary>
	internal unsafe static int MessageBox(HWND__* hWnd, sbyte* lpText, sbyte* lpCaption, uint uType) {
		return MessageBoxA(hWnd, lpText, lpCaption, uType);
	}
	/// <summary>
	/// String, datetime, date and time columns report true, and the numeric overloads below report
	/// false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsQuoted(cutie.sql.colString* column) {
		return true;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsQuoted(cutie.sql.colDatetime* column) {
		return true;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsQuoted(cutie.sql.colDate* column) {
		return true;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsQuoted(cutie.sql.colTime* column) {
		return true;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsQuoted(cutie.sql.colLong* column) {
		return false;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsQuoted(cutie.sql.colDouble* column) {
		return false;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsQuoted(cutie.sql.colLongLong* column) {
		return false;
	}
	/// <summary>
	/// Returns null for every column.
	/// </summary>
	internal unsafe static cutie.datetime* ColumnDatetime(cutie.sql.col* column) {
		return null;
	}
	/// <summary>
	/// Frees the ODBC environment handle, type 1, only when this module allocated it.
	/// </summary>
	internal unsafe static void FreeEnvironment() {
		if (EnvironmentHandle != null && EnvironmentAllocated) {
			SQLFreeHandle(1, EnvironmentHandle);
		}

		// Both values are reset even when nothing was freed, so a second call does nothing.
		EnvironmentHandle = null;
		EnvironmentAllocated = false;
	}
	/// <summary>
	/// Returns column 1 of the next fetched row; when the query is not open or no row can be
	/// fetched, it returns 0. The other First* helpers follow the same pattern.
	/// </summary>
	internal unsafe static int FirstInt(cutie.sql* query) {
		if (IsOpen(query) && FetchRow(query)) {
			return GetInt(query, 1);
		}

		return 0;
	}
	internal unsafe static long FirstInt64(cutie.sql* query) {
		if (IsOpen(query) && FetchRow(query)) {
			return GetInt64(query, 1);
		}

		return 0L;
	}
	internal unsafe static int FirstLong(cutie.sql* query) {
		if (IsOpen(query) && FetchRow(query)) {
			return GetLong(query, 1);
		}

		return 0;
	}
	internal unsafe static double FirstDouble(cutie.sql* query) {
		if (IsOpen(query) && FetchRow(query)) {
			return GetDouble(query, 1);
		}

		return 0.0;
	}
	/// <summary>
	/// A closed query or a missing row yields null instead of a string.
	/// </summary>
	internal unsafe static sbyte* FirstString(cutie.sql* query) {
		if (IsOpen(query) && FetchRow(query)) {
			return GetString(query, 1);
		}

		return null;
	}
	internal unsafe static cutie.datetime* FirstDatetime(cutie.sql* query) {
		if (IsOpen(query) && FetchRow(query)) {
			return GetDatetime(query, 1);
		}

		return null;
	}
	/// <summary>
	/// Stores the flag in the shared static used by the SQL code.
	/// </summary>
	internal static void SetSuccessCheck([MarshalAs(UnmanagedType.U1)] bool successCheck) {
		SuccessCheck = successCheck;
	}
	internal unsafe static void ReleaseContainerC(cutie.ContainerC* container) {
		cutie.OverloadTag tag = default(cutie.OverloadTag);
		ReleaseContainerCCore(container, tag);
	}
	internal unsafe static void ReleaseContainerD(cutie.ContainerD* container) {
		cutie.OverloadTag tag = default(cutie.OverloadTag);
		ReleaseContainerDCore(container, tag);
	}
	internal unsafe static void ReleaseContainerE(cutie.ContainerE* container) {
		cutie.OverloadTag tag = default(cutie.OverloadTag);
		ReleaseContainerECore(container, tag);
	}
	/// <summary>
	/// Repeatedly searches just past the previous match until none is left. For "a,b,c" and ',',
	/// matches occur at 1 and then 3, start ends at 4, and the result is 3.
	/// </summary>
	internal unsafe static int LastIndexOfChar(cutie.@string* text, sbyte ch) {
		int found;
		int start;
		start = 0;
		found = IndexOfChar(text, ch, 0);
		if (found != -1) {
			do {
				start = found + 1;
				found = IndexOfChar(text, ch, start);
			} while (found != -1);
		}

		// start stays 0 when there is no match, so the result is -1.
		return start - 1;
	}
	internal unsafe static void ReleaseContainerF(cutie.ContainerF* container) {
		cutie.AltOverloadTag tag = default(cutie.AltOverloadTag);
		ReleaseContainerFCore(container, tag);
	}
	internal static double TimeDifference(long _Time1, long _Time2) {
		return _difftime64(_Time1, _Time2);
	}
	internal unsafe static tm* ToLocalTime(long* _Time) {
		return _localtime64(_Time);
	}
	internal unsafe static long MakeTime(tm* _Tm) {
		return _mktime64(_Tm);
	}
	internal unsafe static long CurrentTime(long* _Time) {
		return _time64(_Time);
	}
	internal unsafe static char* wcsstr(char* _String, char* _SubStr) {
		return FindWideSubstring(_String, _SubStr);
	}
	/// <summary>
	/// Keeps the text minus its last count characters. For example, a length of 10 and a count of 3
	/// take the substring from 0 with length 7.
	/// </summary>
	internal unsafe static char* DropLast(cutie.wstring* text, int count) {
		return WideSubstring(text, 0, (int)WideLength(text) - count);
	}
	/// <summary>
	/// Wide-character version of LastIndexOfChar with the same -1 result when the character is
	/// absent.
	/// </summary>
	internal unsafe static int LastIndexOfWideChar(cutie.wstring* text, [MarshalAs(UnmanagedType.U2)] char ch) {
		int found;
		int start;
		start = 0;
		found = IndexOfWideChar(text, ch, 0);
		if (found != -1) {
			do {
				start = found + 1;
				found = IndexOfWideChar(text, ch, start);
			} while (found != -1);
		}

		return start - 1;
	}
	internal unsafe static void ReleaseContainerG(cutie.ContainerG* container) {
		cutie.AltOverloadTag tag = default(cutie.AltOverloadTag);
		ReleaseContainerGCore(container, tag);
	}
	internal unsafe static void ReleaseContainerH(cutie.ContainerH* container) {
		cutie.OverloadTag tag = default(cutie.OverloadTag);
		ReleaseContainerHCore(container, tag);
	}
	internal unsafe static void ReleaseContainerI(cutie.ContainerI* container) {
		cutie.OverloadTag tag = default(cutie.OverloadTag);
		ReleaseContainerICore(container, tag);
	}
	/// <summary>
	/// Reinterprets the signed char as unsigned, so -1 becomes 255.
	/// </summary>
	internal static byte ToByte(sbyte ch) {
		return (byte)ch;
	}
	/// <summary>
	/// Allocates a buffer and base64-encodes the input into it with a terminator. It returns the
	/// encoded length without the terminator and stores the buffer in *out.
	/// </summary>
	internal unsafe static ulong base64_encode_alloc(sbyte* @in, ulong inlen, sbyte** @out) {
		ulong outlen;
		void* buffer;
		// Every 3 input bytes, counting a partial group, produce 4 output characters, plus one
		// byte for the terminator. For example, 5 bytes give 7/3 = 2 groups, 8 characters and 9
		// bytes.
		outlen = (inlen + 2) / 3 * 4 + 1;
		// For lengths where the size calculation wraps, outlen ends up smaller than inlen; *out is
		// then set to null and 0 is returned.
		if (inlen > outlen) {
			*@out = null;
			return 0;
		} else {
			buffer = malloc(outlen);
			*@out = (sbyte*)buffer;
			// When malloc fails, *out is null but the full buffer size is returned, so the caller
			// must check *out, not the return value.
			if (buffer == null) {
				return outlen;
			}

			base64_encode(@in, inlen, (sbyte*)buffer, outlen);
			// Returns the encoded length without the terminator byte.
			return outlen - 1;
		}
	}
	/// <summary>
	/// Zeroes the first int of the context, which gives the decoder a fresh starting state.
	/// </summary>
	internal unsafe static void base64_decode_ctx_init(base64_decode_context* ctx) {
		*(int*)ctx = 0;
	}
	/// <summary>
	/// Adding 191 wraps 'A' (65) to 0 and 'Z' (90) to 25 as a byte, so only uppercase ASCII passes
	/// the check. For example, 'A' becomes 97, 'a', while '[' (91) yields 26 and is returned
	/// unchanged.
	/// </summary>
	internal static sbyte tolower_c(sbyte c) {
		if ((byte)(c + 191) <= 25) {
			return (sbyte)(c + 32);
		}

		return c;
	}
	/// <summary>
	/// AES multiplication by 2 in GF(2^8): shift left and, when the top bit was set, XOR with 0x1B.
	/// For example, 0x57 gives 0xAE and 0x80 gives 0x1B.
	/// </summary>
	internal unsafe static byte XTime(REALAES* aes, byte x) {
		return (byte)(-(byte)(x >> 7 & 1) & 27 ^ x << 1);
	}
	/// <summary>
	/// Runs the AES cipher in place with 10 rounds, the count the standard gives for 128-bit keys,
	/// using the round keys already expanded in aes.
	/// </summary>
	internal unsafe static void EncryptBlock(REALAES* aes) {
		byte round;
		AddRoundKey(aes, 0);
		round = 1;
		// Rounds 1 through 9 are full rounds; the loop stops before round 10.
		do {
			SubBytes(aes);
			ShiftRows(aes);
			MixColumns(aes);
			AddRoundKey(aes, round);
			round += 1;
		} while (round < 10);
		// The last round leaves out MixColumns, as the standard requires.
		SubBytes(aes);
		ShiftRows(aes);
		AddRoundKey(aes, 10);
	}
	/// <summary>
	/// Runs the inverse cipher, applying the round keys from 10 down to 0.
	/// </summary>
	internal unsafe static void DecryptBlock(REALAES* aes) {
		byte round;
		AddRoundKey(aes, 10);
		round = 9;
		do {
			InvShiftRows(aes);
			InvSubBytes(aes);
			// The round key is added before InvMixColumns, which undoes the forward round in
			// reverse order.
			AddRoundKey(aes, round);
			InvMixColumns(aes);
			round -= 1;
		} while (round > 0);
		InvShiftRows(aes);
		InvSubBytes(aes);
		AddRoundKey(aes, 0);
	}
	/// <summary>
	/// Returns the given address unchanged; the size and the tag are ignored.
	/// </summary>
	internal unsafe static void* PlacementNew(ulong size, void* _Where, PlacementScopeA.__clr_placement_new_t tag) {
		return _Where;
	}
	/// <summary>
	/// Forwards to Winsock accept and returns the new socket; the wrapper and the tag are not used.
	/// </summary>
	internal unsafe static ulong Accept(cutie.SocketWrapper* socket, cutie.OverloadTag tag, ulong __sock, sockaddr* _addr, int* addrLen) {
		return accept(__sock, _addr, addrLen);
	}
	/// <summary>
	/// Forwards to setsockopt and discards its return value, so a failure is not reported to the
	/// caller.
	/// </summary>
	internal unsafe static void SetSocketOption(cutie.SocketWrapper* socket, cutie.OverloadTag tag, ulong __sock, int level, int optname, int* optval, int optlen) {
		setsockopt(__sock, level, optname, (sbyte*)optval, optlen);
	}
	internal unsafe static void* PlacementNew(ulong size, void* _Where, PlacementScopeB.__clr_placement_new_t tag) {
		return _Where;
	}
}
