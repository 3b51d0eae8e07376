/*
 * Implements the inline members of ATL wrapper types as static helpers over raw native memory.
 * Each helper takes the wrapper as a pointer h and reads or writes its fields at fixed 4-byte
 * offsets, with pointers kept in 32-bit int slots. The helpers fall into groups: slot holders that
 * are zeroed, read, detached or released; small-buffer allocators that use an inline area at h+4
 * up to a threshold and malloc above it; a growable pair of parallel key and value arrays;
 * registry key calls; BSTR, VARIANT and critical-section wrappers; and overflow-checked size
 * arithmetic. Failures either return HRESULT-style codes or pass them to mod.
 */
using System;
using System.Runtime.InteropServices;

namespace NoahHost
{
    internal partial class Module1
    {
        /// <summary>
        /// Puts a null pointer in the first slot and returns h, so a freshly placed holder starts
        /// empty and the call can be chained.
        /// </summary>
        internal static unsafe ATL.vm* mcs(ATL.vm* h)
        {
            *(int*)h = 0;
            return h;
        }

        /// <summary>
        /// Hands the held pointer to mze, then nulls the slot so a later call hands mze zero
        /// instead of the same pointer again.
        /// </summary>
        internal static unsafe void mct(ATL.vm* h)
        {
            mze((void*)(*(int*)h));
            *(int*)h = 0;
        }

        /// <summary>
        /// Same steps as mct: release through mze, then clear, so calling both on one holder passes
        /// the pointer to mze only once.
        /// </summary>
        internal static unsafe void mcu(ATL.vm* h)
        {
            mze((void*)(*(int*)h));
            *(int*)h = 0;
        }

        /// <summary>
        /// Overwrites the slot without releasing what it held, so the caller must have detached or
        /// released the old pointer first.
        /// </summary>
        internal static unsafe void mcv(ATL.vm* h, sbyte* p)
        {
            *(int*)h = (int)p;
        }

        /// <summary>
        /// Returns the count of UTF-16 units before the terminator. A null pointer gives 0 instead
        /// of reaching wcslen.
        /// </summary>
        internal static unsafe int ocslen(char* x)
        {
            if (x == null)
            {
                return 0;
            }

            return (int)wcslen(x);
        }

        /// <summary>
        /// Wide-string counterpart of mcs: an empty slot, with h returned for chaining.
        /// </summary>
        internal static unsafe ATL.vn* mcw(ATL.vn* h)
        {
            *(int*)h = 0;
            return h;
        }

        /// <summary>
        /// Releases through mze and clears, as mct does for the narrow holder.
        /// </summary>
        internal static unsafe void mcx(ATL.vn* h)
        {
            mze((void*)(*(int*)h));
            *(int*)h = 0;
        }

        internal static unsafe void mcy(ATL.vn* h)
        {
            mze((void*)(*(int*)h));
            *(int*)h = 0;
        }

        /// <summary>
        /// Takes p over without releasing the previous pointer, like mcv.
        /// </summary>
        internal static unsafe void mcz(ATL.vn* h, char* p)
        {
            *(int*)h = (int)p;
        }

        /// <summary>
        /// Ignores the size and returns the given storage, so construction happens in memory the
        /// caller already owns.
        /// </summary>
        internal static unsafe void* mda(uint __unnamed000, sbyte** p)
        {
            return p;
        }

        /// <summary>
        /// Does nothing. mdg calls it when storing a key does not complete.
        /// </summary>
        internal static unsafe void mdb(void* A_0, sbyte** A_1)
        {
        }

        /// <summary>
        /// Copies the pointer value from *_t into the slot. This is a shallow copy, and the
        /// pointed-to string is not duplicated.
        /// </summary>
        internal static unsafe ATL.vj.vk* mdc(ATL.vj.vk* h, sbyte** _t)
        {
            *(int*)h = *(int*)_t;
            return h;
        }

        internal static unsafe void* mdd(uint __unnamed000, char** p)
        {
            return p;
        }

        internal static unsafe void mde(void* A_0, char** A_1)
        {
        }

        internal static unsafe ATL.vj.vl* mdf(ATL.vj.vl* h, char** _t)
        {
            *(int*)h = *(int*)_t;
            return h;
        }

        /// <summary>
        /// Writes one key/value pair at nIndex. Keys live in the array whose pointer is at h+0 and
        /// values in the array at h+4, both with 4-byte elements, so nIndex 3 means byte offset 12
        /// in each. Both arrays must already have room for nIndex, which mdh ensures by growing
        /// them first.
        /// </summary>
        internal static unsafe void mdg(ATL.vj* h, int nIndex, sbyte** key, char** val)
        {
            int offset = nIndex * 4;
            ATL.vj.vk* slot = (ATL.vj.vk*)(offset + *(int*)h);
            // The flag becomes true only after the store finishes, so the finally block calls mdb
            // only when the store raised.
            bool unwindHandler = false;
            try
            {
                if (slot != null)
                {
                    *(int*)slot = *(int*)key;
                }

                unwindHandler = true;
            }
            finally
            {
                if (!unwindHandler)
                {
                    mdb((void*)slot, (sbyte**)(*(int*)h + nIndex * 4));
                }
            }

            // The value slot is found from the second array pointer at h+4, at the same byte
            // offset as the key.
            ATL.vj.vl* val2 = (ATL.vj.vl*)(*(int*)((nint)h + 4) + offset);
            bool unwindHandler2 = false;
            try
            {
                if (val2 != null)
                {
                    *(int*)val2 = *(int*)val;
                }

                unwindHandler2 = true;
            }
            finally
            {
                if (!unwindHandler2)
                {
                    mde((void*)val2, (char**)(*(int*)((nint)h + 4) + nIndex * 4));
                }
            }
        }

        /// <summary>
        /// Appends a pair. Using the count at h+8, each array is grown by _recalloc to count+1
        /// elements, and the new pointer is stored back before the next step. The pair is then
        /// written at index count, and the count is incremented. For example, with count 2 both
        /// arrays grow to 3 elements, the pair lands at index 2, and the count becomes 3.
        /// </summary>
        internal static unsafe int mdh(ATL.vj* h, sbyte** key, char** val)
        {
            sbyte** keys = (sbyte**)_recalloc((void*)(*(int*)h), (uint)(*(int*)((nint)h + 8) + 1), 4u);
            if (keys == null)
            {
                return 0;
            }

            *(int*)h = (int)keys;
            // If this second growth fails, the key array has already grown but the count is
            // unchanged, so the extra key slot is not counted.
            char** values = (char**)_recalloc((void*)(*(int*)((nint)h + 4)), (uint)(*(int*)((nint)h + 8) + 1), 4u);
            if (values == null)
            {
                return 0;
            }

            *(int*)((nint)h + 4) = (int)values;
            mdg(h, *(int*)((nint)h + 8), key, val);
            *(int*)((nint)h + 8) = *(int*)((nint)h + 8) + 1;
            return 1;
        }

        /// <summary>
        /// Detaches: it returns the pointer and nulls the slot, so the holder no longer refers to
        /// it and the caller now owns it.
        /// </summary>
        internal static unsafe sbyte* mdi(ATL.vm* h)
        {
            int result = *(int*)h;
            *(int*)h = 0;
            return (sbyte*)result;
        }

        internal static unsafe char* mdj(ATL.vn* h)
        {
            int result = *(int*)h;
            *(int*)h = 0;
            return (char*)result;
        }

        /// <summary>
        /// Stores the registry object at h+4 and clears the field at h+0.
        /// </summary>
        internal static unsafe ATL.CRegParser* mdn(ATL.CRegParser* h, ATL.CRegObject* pRegObj)
        {
            *(int*)((nint)h + 4) = (int)pRegObj;
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.vo* mdo(ATL.vo* h)
        {
            *(int*)h = 0;
            return h;
        }

        /// <summary>
        /// Passes the slot to free, which by the C standard does nothing for null.
        /// </summary>
        internal static unsafe void mdp(ATL.vo* h)
        {
            free((void*)(*(int*)h));
        }

        /// <summary>
        /// Frees only when the slot does not point at the inline area at h+4, which mdt hands out
        /// for small requests. Heap pointers from mds are freed; inline storage is left alone.
        /// </summary>
        internal static unsafe void mdq(ATL.vo* h)
        {
            if (!(*(int*)h == (nint)h + 4))
            {
                mdp(h);
            }
        }

        /// <summary>
        /// Turns GetLastError into an HRESULT. A positive code keeps its low 16 bits and is ORed
        /// with 0x80070000, so error 5 becomes 0x80070005. Zero, or a value whose top bit is set
        /// (negative as int), is returned unchanged.
        /// </summary>
        internal static int mdr()
        {
            uint lastError = GetLastError();
            int result;
            if ((int)lastError > 0)
            {
                result = unchecked((int)(lastError & 0xFFFFu | 0x80070000u));
            }
            else
            {
                result = (int)lastError;
            }

            return result;
        }

        /// <summary>
        /// On a null malloc result, mod is called with an out-of-memory style code. The slot still
        /// receives the pointer afterwards.
        /// </summary>
        internal static unsafe void mds(ATL.vo* h, uint nBytes)
        {
            sbyte* ptr = (sbyte*)malloc(nBytes);
            if (ptr == null)
            {
                mod(-2147024882);
            }

            *(int*)h = (int)ptr;
        }

        /// <summary>
        /// Requests over 1024 bytes go to the heap through mds. Requests up to 1024 use the inline
        /// area at h+4, which must therefore span 1024 bytes. For example, 2000 is malloced while
        /// 1024 is inline, and mdq later frees only the heap case.
        /// </summary>
        internal static unsafe sbyte* mdt(ATL.vo* h, uint nBytes)
        {
            if (nBytes > 1024u)
            {
                mds(h, nBytes);
            }
            else
            {
                *(int*)h = (int)((nint)h + 4);
            }

            return (sbyte*)(*(int*)h);
        }

        internal static unsafe sbyte* mdu(ATL.vo* h, uint nElements)
        {
            // The element size is 1, so mfk cannot overflow here and the byte count equals
            // nElements. The threshold logic then matches mdt.
            uint byteCount = mfk(nElements, 1u);
            if (byteCount > 1024u)
            {
                mds(h, byteCount);
            }
            else
            {
                *(int*)h = (int)((nint)h + 4);
            }

            return (sbyte*)(*(int*)h);
        }

        internal static unsafe void* mdv(uint nCount, uint nSize)
        {
            // The product is taken in 64 bits to detect overflow. For example, 0x10000 * 0x10000
            // is 2^32, which exceeds uint.MaxValue, so the method returns null without allocating.
            ulong totalSize = (ulong)nCount * (ulong)nSize;
            uint cb;
            if (totalSize <= uint.MaxValue)
            {
                cb = (uint)totalSize;
            }
            else
            {
                return null;
            }

            return CoTaskMemAlloc(cb);
        }

        /// <summary>
        /// Lays out a parse buffer: the used length at h+0, the capacity at h+4, and a CoTaskMem
        /// buffer at h+8. A requested size below 100 is raised to 1000, so 50 becomes 1000 while
        /// 500 stays 500.
        /// </summary>
        internal static unsafe ATL.CRegParser.CParseBuffer* mdw(ATL.CRegParser.CParseBuffer* h, int nInitial)
        {
            int size = ((nInitial < 100) ? 1000 : nInitial);
            nInitial = size;
            *(int*)h = 0;
            *(int*)((nint)h + 4) = nInitial;
            void* ptr = mdv((uint)nInitial, 1u);
            *(int*)((nint)h + 8) = (int)ptr;
            // Writing a zero first byte makes the new buffer an empty string. On allocation
            // failure the pointer is null but the capacity is still recorded.
            if (ptr != null)
            {
                *(sbyte*)ptr = 0;
            }

            return h;
        }

        internal static unsafe void mdx(ATL.CRegParser.CParseBuffer* h)
        {
            // Frees with CoTaskMemFree, matching the CoTaskMemAlloc in mdv that filled this field.
            CoTaskMemFree((void*)(*(int*)((nint)h + 8)));
        }

        /// <summary>
        /// A null out-pointer returns an error code without writing. Otherwise the method copies
        /// eoi and returns 0.
        /// </summary>
        internal static unsafe int mdy(bool* pbEnabled)
        {
            if (pbEnabled == null)
            {
                return -2147467261;
            }

            *pbEnabled = eoi;
            return 0;
        }

        /// <summary>
        /// Calls _mbsstr, which searches with multibyte-character awareness, so a match cannot
        /// start in the middle of a double-byte character.
        /// </summary>
        internal static unsafe sbyte* _tcsstr(sbyte* _s1, sbyte* _s2)
        {
            return (sbyte*)_mbsstr((byte*)_s1, (byte*)_s2);
        }

        internal static unsafe sbyte* mzy(sbyte* _S, sbyte* _P)
        {
            return (sbyte*)_mbsstr((byte*)_S, (byte*)_P);
        }

        /// <summary>
        /// Returns success without taking any lock.
        /// </summary>
        internal static unsafe int mdz(ATL.CComFakeCriticalSection* h)
        {
            return 0;
        }

        /// <summary>
        /// True when lstrcmpiA finds the strings equal, ignoring case.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool mea(sbyte* k1, sbyte* k2)
        {
            return lstrcmpiA(k1, k2) == 0;
        }

        internal static unsafe void mec(uint dwExceptionCode, uint dwExceptionFlags)
        {
            RaiseException(dwExceptionCode, dwExceptionFlags, 0u, null);
        }

        /// <summary>
        /// Returns the address of the value slot at nIndex after checking 0 &lt;= nIndex &lt; count
        /// (count at h+8). An out-of-range index raises a structured exception instead of returning
        /// a pointer.
        /// </summary>
        internal static unsafe char** med(ATL.vj* h, int nIndex)
        {
            if (nIndex >= 0 && nIndex < *(int*)((nint)h + 8))
            {
                return (char**)(nIndex * 4 + *(int*)((nint)h + 4));
            }

            RaiseException(3221225612u, 1u, 0u, null);
            return null;
        }

        internal static unsafe int mef(ATL.CComFakeCriticalSection* h)
        {
            return 0;
        }

        /// <summary>
        /// Overflow-checked multiply. The result is written only when it fits in 32 bits. For
        /// example, 70000 * 70000 = 4,900,000,000, which exceeds 4,294,967,295, so an error code is
        /// returned and *piResult is left untouched.
        /// </summary>
        internal static unsafe int mei(uint* piResult, uint iLeft, uint iRight)
        {
            if ((ulong)iLeft * (ulong)iRight > uint.MaxValue)
            {
                return -2147024362;
            }

            *piResult = (uint)((ulong)iLeft * (ulong)iRight);
            return 0;
        }

        /// <summary>
        /// Resizes with the same 64-bit overflow check as mdv. On overflow it returns null without
        /// calling CoTaskMemRealloc, so pvMemory remains as it was.
        /// </summary>
        internal static unsafe void* mej(void* pvMemory, uint nCount, uint nSize)
        {
            ulong totalSize = (ulong)nCount * (ulong)nSize;
            uint cb;
            if (totalSize <= uint.MaxValue)
            {
                cb = (uint)totalSize;
            }
            else
            {
                return null;
            }

            return CoTaskMemRealloc(pvMemory, cb);
        }

        internal static unsafe int mel(ATL.CRegParser.CParseBuffer* h, sbyte* pch)
        {
            // The distance to CharNextA is the byte length of the current character: 1 for a
            // single-byte character, 2 for a double-byte one, and 0 at the terminator, where
            // CharNextA returns the same pointer.
            int charLength = (int)((nint)CharNextA(pch) - (nint)pch);
            return mek(h, pch, charLength);
        }

        /// <summary>
        /// Detaches the buffer and zeroes the length and capacity, so the caller owns the CoTaskMem
        /// memory. A later mdx then passes null to CoTaskMemFree, which accepts it.
        /// </summary>
        internal static unsafe sbyte* mem(ATL.CRegParser.CParseBuffer* h)
        {
            int result = *(int*)((nint)h + 8);
            *(int*)((nint)h + 8) = 0;
            *(int*)h = 0;
            *(int*)((nint)h + 4) = 0;
            return (sbyte*)result;
        }

        internal static unsafe int mep(ATL.CRegKey* h, sbyte* lpszValue)
        {
            // Deletes the named value under the key handle stored at h+0 and returns the registry
            // call's status.
            return RegDeleteValueA((HKEY__*)(*(int*)h), lpszValue);
        }

        /// <summary>
        /// Finds the first occurrence of ch, advancing with CharNextA so trail bytes of double-byte
        /// characters are never tested. A null or empty input, or a ch of 0, gives null because the
        /// loop stops at the terminator.
        /// </summary>
        internal static unsafe sbyte* meq(sbyte* lpsz, sbyte ch)
        {
            sbyte* result = null;
            if (lpsz == null)
            {
                return null;
            }

            sbyte b = *lpsz;
            if (b != 0)
            {
                do
                {
                    if (b == ch)
                    {
                        result = lpsz;
                        break;
                    }

                    lpsz = CharNextA(lpsz);
                    b = *lpsz;
                }
                while (b != 0);
            }

            return result;
        }

        internal static unsafe int meu(ATL.CRegKey* h, sbyte* pszValueName, sbyte* pszValue, uint dwType)
        {
            // A null value returns 13 without touching the registry.
            if (pszValue == null)
            {
                return 13;
            }

            // The size is strlen + 1 so the terminator is stored with the string.
            return RegSetValueExA(
                (HKEY__*)(*(int*)h),
                pszValueName,
                0u,
                dwType,
                (byte*)pszValue,
                strlen(pszValue) + 1u);
        }

        internal static unsafe ATL.vs* mev(ATL.vs* h)
        {
            *(int*)h = 0;
            return h;
        }

        /// <summary>
        /// Frees the heap pointer. mex calls it only when the slot is not the inline area.
        /// </summary>
        internal static unsafe void mew(ATL.vs* h)
        {
            free((void*)(*(int*)h));
        }

        /// <summary>
        /// Same inline-versus-heap test as mdq, but for this holder, whose inline threshold is 256
        /// bytes.
        /// </summary>
        internal static unsafe void mex(ATL.vs* h)
        {
            if (!(*(int*)h == (nint)h + 4))
            {
                mew(h);
            }
        }

        internal static unsafe void mey(ATL.vs* h, uint nBytes)
        {
            sbyte* ptr = (sbyte*)malloc(nBytes);
            if (ptr == null)
            {
                mod(-2147024882);
            }

            *(int*)h = (int)ptr;
        }

        /// <summary>
        /// Requests up to 256 bytes use the inline area at h+4, and larger ones are malloced
        /// through mey. For example, 300 goes to the heap.
        /// </summary>
        internal static unsafe sbyte* mez(ATL.vs* h, uint nBytes)
        {
            if (nBytes > 256u)
            {
                mey(h, nBytes);
            }
            else
            {
                *(int*)h = (int)((nint)h + 4);
            }

            return (sbyte*)(*(int*)h);
        }

        internal static unsafe sbyte* mfa(ATL.vs* h, uint nElements)
        {
            uint byteCount = mfk(nElements, 1u);
            if (byteCount > 256u)
            {
                mey(h, byteCount);
            }
            else
            {
                *(int*)h = (int)((nint)h + 4);
            }

            return (sbyte*)(*(int*)h);
        }

        /// <summary>
        /// Stores a list of strings ended by an empty string. The loop adds strlen+1 for each
        /// string and stops after counting the final empty one (length 1). For "ab\0c\0\0" that is
        /// 3 + 2 + 1 = 6 bytes, so the final terminator is included.
        /// </summary>
        internal static unsafe int mfb(ATL.CRegKey* h, sbyte* pszValueName, sbyte* pszValue)
        {
            if (pszValue == null)
            {
                return 13;
            }

            uint totalLength = 0u;
            sbyte* ptr = pszValue;
            uint stringLength;
            do
            {
                stringLength = strlen(ptr) + 1u;
                ptr = (sbyte*)((int)stringLength + (nint)ptr);
                totalLength = stringLength + totalLength;
            }
            while (stringLength != 1u);

            return RegSetValueExA((HKEY__*)(*(int*)h), pszValueName, 0u, 7u, (byte*)pszValue, totalLength);
        }

        /// <summary>
        /// Returns the current buffer without detaching it, so the holder still decides whether to
        /// free it.
        /// </summary>
        internal static unsafe sbyte* mfc(ATL.vs* h)
        {
            return (sbyte*)(*(int*)h);
        }

        internal static unsafe ATL.vu* mfe(ATL.vu* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe void mff(ATL.vu* h)
        {
            free((void*)(*(int*)h));
        }

        /// <summary>
        /// Frees only heap buffers, as mex does; inline storage at h+4 is skipped.
        /// </summary>
        internal static unsafe void mfg(ATL.vu* h)
        {
            if (!(*(int*)h == (nint)h + 4))
            {
                mff(h);
            }
        }

        internal static unsafe void mfh(ATL.vu* h, uint nBytes)
        {
            byte* ptr = (byte*)malloc(nBytes);
            if (ptr == null)
            {
                mod(-2147024882);
            }

            *(int*)h = (int)ptr;
        }

        /// <summary>
        /// Byte-buffer version of mez, with the same 256-byte inline threshold.
        /// </summary>
        internal static unsafe byte* mfi(ATL.vu* h, uint nBytes)
        {
            if (nBytes > 256u)
            {
                mfh(h, nBytes);
            }
            else
            {
                *(int*)h = (int)((nint)h + 4);
            }

            return (byte*)(*(int*)h);
        }

        internal static unsafe int mfj(uint* piResult, uint iLeft, uint iRight)
        {
            if ((ulong)iLeft * (ulong)iRight > uint.MaxValue)
            {
                return -2147024362;
            }

            *piResult = (uint)((ulong)iLeft * (ulong)iRight);
            return 0;
        }

        /// <summary>
        /// Returns the product when it fits in 32 bits. Otherwise it calls mod with an overflow
        /// code and returns 0, which callers then treat as a small inline request.
        /// </summary>
        internal static uint mfk(uint tLeft, uint tRight)
        {
            uint result;
            if ((ulong)tLeft * (ulong)tRight <= uint.MaxValue)
            {
                result = (uint)((ulong)tLeft * (ulong)tRight);
            }
            else
            {
                mod(-2147024362);
                result = 0u;
            }

            return result;
        }

        internal static unsafe byte* mfl(ATL.vu* h, uint nElements)
        {
            uint byteCount = mfk(nElements, 1u);
            if (byteCount > 256u)
            {
                mfh(h, byteCount);
            }
            else
            {
                *(int*)h = (int)((nint)h + 4);
            }

            return (byte*)(*(int*)h);
        }

        /// <summary>
        /// Hex digit value: '7' gives 7, 'C' gives 67 - 55 = 12, and 'c' gives 99 - 87 = 12. Any
        /// other character gives 0, which cannot be told apart from '0'.
        /// </summary>
        internal static byte mfm(sbyte ch)
        {
            if (ch >= '0' && ch <= '9')
            {
                return (byte)(ch - 48);
            }

            if (ch >= 'A' && ch <= 'F')
            {
                return (byte)(ch - 55);
            }

            if (ch >= 'a' && ch <= 'f')
            {
                return (byte)(ch - 87);
            }

            return 0;
        }

        internal static unsafe byte* mfn(ATL.vu* h)
        {
            return (byte*)(*(int*)h);
        }

        internal static unsafe int _tcsncpy_s(sbyte* _Destination, uint _Destination_size_chars, sbyte* _Source, uint _Count)
        {
            return _mbsnbcpy_s((byte*)_Destination, _Destination_size_chars, (byte*)_Source, _Count);
        }

        /// <summary>
        /// Same copy as _tcsncpy_s, but the errno result goes through mgw, which passes nonzero
        /// codes to mod and returns the code unchanged.
        /// </summary>
        internal static unsafe int mfp(sbyte* _Dest, uint _SizeInChars, sbyte* _Source, uint _Count)
        {
            return mgw(_mbsnbcpy_s((byte*)_Dest, _SizeInChars, (byte*)_Source, _Count));
        }

        internal static unsafe HKEY__* mfw(ATL.CRegKey* h)
        {
            return (HKEY__*)(*(int*)h);
        }

        /// <summary>
        /// Registry key layout: the handle at h+0, a field at h+4, and the transaction manager
        /// pointer at h+8.
        /// </summary>
        internal static unsafe ATL.CRegKey* mfx(ATL.CRegKey* h, ATL.CAtlTransactionManager* pTM)
        {
            *(int*)h = 0;
            *(int*)((nint)h + 4) = 0;
            *(int*)((nint)h + 8) = (int)pTM;
            return h;
        }

        /// <summary>
        /// Closes only a nonzero handle, then clears it. It returns RegCloseKey's status, or 0 when
        /// no handle was held. The field at h+4 is cleared in both cases.
        /// </summary>
        internal static unsafe int mfy(ATL.CRegKey* h)
        {
            int result = default(int);
            int value = *(int*)h;
            if (value != 0)
            {
                result = RegCloseKey((HKEY__*)value);
                *(int*)h = 0;
            }

            *(int*)((nint)h + 4) = 0;
            return result;
        }

        /// <summary>
        /// Same close-and-clear as mfy, discarding the status.
        /// </summary>
        internal static unsafe void mfz(ATL.CRegKey* h)
        {
            int value = *(int*)h;
            if (value != 0)
            {
                RegCloseKey((HKEY__*)value);
                *(int*)h = 0;
            }

            *(int*)((nint)h + 4) = 0;
        }

        /// <summary>
        /// Attaches hKey without closing any handle already held, so the caller must close or
        /// detach it first. It also clears the transaction manager pointer.
        /// </summary>
        internal static unsafe void mga(ATL.CRegKey* h, HKEY__* hKey)
        {
            *(int*)h = (int)hKey;
            *(int*)((nint)h + 4) = 0;
            *(int*)((nint)h + 8) = 0;
        }

        /// <summary>
        /// Detaches the handle and zeroes all three fields, so a later mfy or mfz does not close
        /// it.
        /// </summary>
        internal static unsafe HKEY__* mgd(ATL.CRegKey* h)
        {
            int result = *(int*)h;
            *(int*)h = 0;
            *(int*)((nint)h + 4) = 0;
            *(int*)((nint)h + 8) = 0;
            return (HKEY__*)result;
        }

        /// <summary>
        /// Same mapping as mdr, but for a given code. For example, 2 becomes 0x80070002, while 0
        /// and values with the top bit set pass through.
        /// </summary>
        internal static int mge(uint nError)
        {
            if ((int)nError <= 0)
            {
                return (int)nError;
            }

            return unchecked((int)(nError & 0xFFFFu | 0x80070000u));
        }

        internal static unsafe int mgg(ATL.CRegParser* h, uint A_0)
        {
            return -2147352567;
        }

        /// <summary>
        /// Returns 1 for space, tab, line feed and carriage return, and 0 for every other
        /// character.
        /// </summary>
        internal static unsafe int mgj(ATL.CRegParser* h, sbyte ch)
        {
            switch ((int)ch)
            {
                case 32:
                case 0x9:
                case 0xA:
                case 0xD:
                    return 1;
                default:
                    return 0;
            }
        }

        internal static unsafe sbyte* mgm(ATL.vo* h)
        {
            return (sbyte*)(*(int*)h);
        }

        /// <summary>
        /// Moves the VARIANT: pDest is cleared, the 16 bytes of h are copied over it, and then h's
        /// type tag is zeroed so h no longer owns the contents. If clearing pDest fails, that code
        /// is returned and nothing is copied.
        /// </summary>
        internal static unsafe int mgq(ATL.CComVariant* h, tagVARIANT* pDest)
        {
            if (pDest == null)
            {
                return -2147467261;
            }

            int hr = VariantClear(pDest);
            if (hr >= 0)
            {
                mgw(mnq((void*)pDest, 16u, (void*)h, 16u));
                *(short*)h = 0;
                hr = 0;
            }

            return hr;
        }

        /// <summary>
        /// A null source leaves an empty holder. Otherwise SysAllocString copies the string; on
        /// failure the slot stays null and mod is called.
        /// </summary>
        internal static unsafe ATL.CComBSTR* mgr(ATL.CComBSTR* h, char* pSrc)
        {
            if (pSrc == null)
            {
                *(int*)h = 0;
            }
            else
            {
                char* ptr = SysAllocString(pSrc);
                *(int*)h = (int)ptr;
                if (ptr == null)
                {
                    mod(-2147024882);
                }
            }

            return h;
        }

        internal static unsafe void mgs(ATL.CComVariant* h)
        {
            int hr = VariantClear((tagVARIANT*)h);
            if (hr < 0)
            {
                mod(hr);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool mgt(ATL.CComBSTR* h)
        {
            return *(int*)h == 0;
        }

        /// <summary>
        /// Copies the BSTR byte for byte using its stored byte length, so embedded nulls survive.
        /// An empty holder gives null.
        /// </summary>
        internal static unsafe char* mgu(ATL.CComBSTR* h)
        {
            uint bstr = (uint)(*(int*)h);
            if (bstr == 0u)
            {
                return null;
            }

            if (bstr != 0u)
            {
                return SysAllocStringByteLen((sbyte*)(*(int*)h), SysStringByteLen((char*)bstr));
            }

            return SysAllocStringByteLen(null, 0u);
        }

        /// <summary>
        /// Clears h, sets type tag 8 and stores a fresh copy of the source at h+8.
        /// </summary>
        internal static unsafe ATL.CComVariant* mgv(ATL.CComVariant* h, ATL.CComBSTR* bstrSrc)
        {
            int hr = VariantClear((tagVARIANT*)h);
            if (hr < 0)
            {
                mod(hr);
            }

            *(short*)h = 8;
            char* ptr = mgu(bstrSrc);
            *(int*)((nint)h + 8) = (int)ptr;
            // A null copy from a non-null source means allocation failed. The variant is then set
            // to type 10 with the error code as its value before mod is called.
            if (ptr == null && *(int*)bstrSrc != 0)
            {
                *(short*)h = 10;
                *(int*)((nint)h + 8) = -2147024882;
                mod(-2147024882);
            }

            return h;
        }

        /// <summary>
        /// Returns nError unchanged in every case. Codes 0 and 80 call nothing, 12 calls mod once,
        /// 22 and 34 call it twice, and all others three times, each with a different code.
        /// </summary>
        internal static int mgw(int nError)
        {
            switch (nError)
            {
                case 0:
                case 80:
                    return nError;
                case 12:
                    mod(-2147024882);
                    return nError;
                case 22:
                case 34:
                    mod(-2147024809);
                    mod(-2147024882);
                    return nError;
                default:
                    mod(-2147467259);
                    mod(-2147024809);
                    mod(-2147024882);
                    return nError;
            }
        }

        /// <summary>
        /// Copies with mnq and routes its errno result through mgw.
        /// </summary>
        internal static unsafe void mgx(void* _S1, uint _S1max, void* _S2, uint _N)
        {
            mgw(mnq(_S1, _S1max, _S2, _N));
        }

        /// <summary>
        /// Moves pSrc into h. Self-assignment returns 0 without clearing, because clearing h first
        /// would destroy the source. After the copy, pSrc's type tag is zeroed.
        /// </summary>
        internal static unsafe int mgy(ATL.CComVariant* h, tagVARIANT* pSrc)
        {
            if (pSrc == null)
            {
                return -2147024809;
            }

            int result = 0;
            if ((nint)h != (nint)pSrc)
            {
                result = VariantClear((tagVARIANT*)h);
                if (result >= 0)
                {
                    mgw(mnq((void*)h, 16u, (void*)pSrc, 16u));
                    *(short*)pSrc = 0;
                    result = 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns IsWindow's result for the handle at h+0: nonzero while the window exists.
        /// </summary>
        internal static unsafe int mha(ATL.CWindow* h)
        {
            return IsWindow((HWND__*)(*(int*)h));
        }

        /// <summary>
        /// Returns the pointer unchanged, since source and target are both UTF-16.
        /// </summary>
        internal static unsafe char* OLE2CW(char* lp)
        {
            return lp;
        }

        /// <summary>
        /// Stores the rectangle pointer in the one slot that mhc uses for a numeric ID.
        /// </summary>
        internal static unsafe ATL._U_RECT* mhb(ATL._U_RECT* h, tagRECT* rc)
        {
            *(int*)h = (int)rc;
            return h;
        }

        internal static unsafe ATL._U_MENUorID* mhc(ATL._U_MENUorID* h, uint nID)
        {
            *(int*)h = (int)nID;
            return h;
        }

        internal static unsafe IOleObject** mhe(ATL.wa* h)
        {
            return (IOleObject**)h;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool mhf(ATL.wa* h, IOleObject* pT)
        {
            return *(int*)h == (nint)pT;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool mhg(ATL.wa* h, IOleObject* pT)
        {
            return !(*(int*)h == (nint)pT);
        }

        /// <summary>
        /// Compares the two 16-byte GUIDs as four 32-bit words and returns 1 when all four match,
        /// otherwise 0.
        /// </summary>
        internal static unsafe int InlineIsEqualGUID(_GUID* rguid1, _GUID* rguid2)
        {
            int result;
            if (*(int*)rguid1 == *(int*)rguid2 && ((int*)rguid1)[1] == ((int*)rguid2)[1] && ((int*)rguid1)[2] == ((int*)rguid2)[2] && ((int*)rguid1)[3] == ((int*)rguid2)[3])
            {
                result = 1;
            }
            else
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Reads the instance handle kept at h+4.
        /// </summary>
        internal static unsafe HINSTANCE__* mhj(ATL.CAtlBaseModule* h)
        {
            return (HINSTANCE__*)(*(int*)((nint)h + 4));
        }

        internal static unsafe ATL.wc* mhk(ATL.wc* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.wd* mhl(ATL.wd* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ITypeInfo** mhm(ATL.wc* h)
        {
            return (ITypeInfo**)h;
        }

        internal static unsafe ATL.we* mhp(ATL.we* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.wf* mhq(ATL.wf* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.wg* mhu(ATL.wc* h)
        {
            return (ATL.wg*)(*(int*)h);
        }

        internal static unsafe ITypeInfo2** mhv(ATL.we* h)
        {
            return (ITypeInfo2**)h;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool mhw(ATL.vb* h, IUnknown* pT)
        {
            return *(int*)h == (nint)pT;
        }

        internal static unsafe ITypeInfo2* mhy(ATL.we* h)
        {
            return (ITypeInfo2*)(*(int*)h);
        }

        internal static unsafe ITypeInfo* mhz(ATL.wc* h)
        {
            return (ITypeInfo*)(*(int*)h);
        }

        /// <summary>
        /// Detaches the type info pointer so the holder no longer refers to it.
        /// </summary>
        internal static unsafe ITypeInfo* mib(ATL.wc* h)
        {
            int result = *(int*)h;
            *(int*)h = 0;
            return (ITypeInfo*)result;
        }

        /// <summary>
        /// Lock guard: h+0 holds the critical section and the byte at h+4 records whether this
        /// guard holds it. The guard enters at construction only when bInitialLock is true, and
        /// then sets the byte to 1.
        /// </summary>
        internal static unsafe ATL.wh* mic(ATL.wh* h, ATL.CComCriticalSection* cs, [MarshalAs(UnmanagedType.U1)] bool bInitialLock)
        {
            *(int*)h = (int)cs;
            *(sbyte*)((nint)h + 4) = 0;
            if (bInitialLock)
            {
                EnterCriticalSection((_RTL_CRITICAL_SECTION*)cs);
                *(sbyte*)((nint)h + 4) = 1;
            }

            return h;
        }

        internal static unsafe int mid(ATL.CComCriticalSection* h)
        {
            LeaveCriticalSection((_RTL_CRITICAL_SECTION*)h);
            return 0;
        }

        /// <summary>
        /// Leaves the section unconditionally and clears the flag. It must only be called while the
        /// guard holds the lock.
        /// </summary>
        internal static unsafe void mie(ATL.wh* h)
        {
            LeaveCriticalSection((_RTL_CRITICAL_SECTION*)(*(int*)h));
            *(sbyte*)((nint)h + 4) = 0;
        }

        /// <summary>
        /// Leaves only when the flag says the guard holds the lock, so calling it after mie leaves
        /// nothing a second time.
        /// </summary>
        internal static unsafe void mif(ATL.wh* h)
        {
            if (*(byte*)((nint)h + 4) != 0)
            {
                LeaveCriticalSection((_RTL_CRITICAL_SECTION*)(*(int*)h));
                *(sbyte*)((nint)h + 4) = 0;
            }
        }

        internal static unsafe int mig(ATL.CComCriticalSection* h)
        {
            EnterCriticalSection((_RTL_CRITICAL_SECTION*)h);
            return 0;
        }

        /// <summary>
        /// Enters and sets the flag, so a matching mif will leave.
        /// </summary>
        internal static unsafe int mih(ATL.wh* h)
        {
            EnterCriticalSection((_RTL_CRITICAL_SECTION*)(*(int*)h));
            *(sbyte*)((nint)h + 4) = 1;
            return 0;
        }

        internal static unsafe void mim(ATL.CComTypeInfoHolder.stringdispid* h)
        {
            SysFreeString((char*)(*(int*)h));
        }

        internal static unsafe ATL.CComBSTR* mgr(ATL.CComBSTR* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe void mio(ATL.CComBSTR* h)
        {
            SysFreeString((char*)(*(int*)h));
        }

        internal static unsafe char** mip(ATL.CComBSTR* h)
        {
            return (char**)h;
        }

        /// <summary>
        /// Frees the old BSTR and stores src, unless they are the same pointer. Assigning a holder
        /// its own string therefore does not free it.
        /// </summary>
        internal static unsafe void miq(ATL.CComBSTR* h, char* src)
        {
            uint oldBstr = (uint)(*(int*)h);
            if (!((int)oldBstr == (nint)src))
            {
                SysFreeString((char*)oldBstr);
                *(int*)h = (int)src;
            }
        }

        /// <summary>
        /// Detaches the BSTR and returns it, leaving the holder empty so it will not free the
        /// string.
        /// </summary>
        internal static unsafe char* mir(ATL.CComBSTR* h)
        {
            int result = *(int*)h;
            *(int*)h = 0;
            return (char*)result;
        }

        internal static unsafe char* mis(ATL.CComBSTR* h)
        {
            return (char*)(*(int*)h);
        }

        /// <summary>
        /// Only index 0 is accepted; any other index returns a fixed error code before miu is
        /// reached.
        /// </summary>
        internal static unsafe int miv(ATL.CComTypeInfoHolder* h, uint itinfo, uint lcid, ITypeInfo** pptinfo)
        {
            if (itinfo != 0u)
            {
                return -2147352565;
            }

            return miu(h, lcid, pptinfo);
        }

        internal static unsafe ATL.ve* miw(ATL.ve* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.wj* mix(ATL.wj* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe IPersistStream** mja(ATL.ve* h)
        {
            return (IPersistStream**)h;
        }

        internal static unsafe ATL.wk* mjb(ATL.ve* h)
        {
            return (ATL.wk*)(*(int*)h);
        }

        /// <summary>
        /// Detects 64-bit overflow without wrapping. If tLeft = ulong.MaxValue - 1 and tRight = 2,
        /// the headroom 1 is below 2, so an error code is returned and *ptResult is not written.
        /// </summary>
        internal static unsafe int mjc(ulong* ptResult, ulong tLeft, ulong tRight)
        {
            if (ulong.MaxValue - tLeft < tRight)
            {
                return -2147024362;
            }

            *(long*)ptResult = (long)(tLeft + tRight);
            return 0;
        }

        internal static unsafe IDispatch** mje(ATL.wl* h)
        {
            return (IDispatch**)h;
        }

        /// <summary>
        /// Size for a BSTR: 4 for null, otherwise its byte length plus 6. A 10-byte string gives
        /// 16.
        /// </summary>
        internal static unsafe uint mjg(char* bstr)
        {
            int size = 4;
            if (bstr != null)
            {
                size = (int)SysStringByteLen(bstr) + 6;
            }

            return (uint)size;
        }

        internal static unsafe ATL.wl* mjh(ATL.wl* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.vd* mji(ATL.vd* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe IStream* mjj(ATL.wo* h)
        {
            return (IStream*)(*(int*)h);
        }

        internal static unsafe ATL.wp* mjk(ATL.mt* h)
        {
            return (ATL.wp*)(*(int*)h);
        }

        internal static unsafe IStream** mjl(ATL.wo* h)
        {
            return (IStream**)h;
        }

        internal static unsafe ATL.wo* mjn(ATL.wo* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.wm* mjp(ATL.wm* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.mt* mjr(ATL.mt* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.wn* mjt(ATL.wn* h)
        {
            *(int*)h = 0;
            return h;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool mju(ATL.mu* h, IOleClientSite* pT)
        {
            return !(*(int*)h == (nint)pT);
        }

        internal static unsafe IOleAdviseHolder* mjw(ATL.mp* h)
        {
            return (IOleAdviseHolder*)(*(int*)h);
        }

        internal static unsafe ATL.wq* mkb(ATL.wq* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.wr* mkc(ATL.wr* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.ws* mkd(ATL.ws* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.wa* mkh(ATL.wa* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.wb* mki(ATL.wb* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.wt* mkj(ATL.wt* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe IOleClientSite* mko(ATL.mu* h)
        {
            return (IOleClientSite*)(*(int*)h);
        }

        internal static unsafe IOleControlSite* mkq(ATL.mo* h)
        {
            return (IOleControlSite*)(*(int*)h);
        }

        internal static unsafe ATL.vb* mkr(ATL.vb* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.wv* mks(ATL.wv* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe IUnknown** mkv(ATL.vb* h)
        {
            return (IUnknown**)h;
        }

        internal static unsafe ISpecifyPropertyPages* mkx(ATL.wq* h)
        {
            return (ISpecifyPropertyPages*)(*(int*)h);
        }

        internal static unsafe ATL.ww* mky(ATL.wq* h)
        {
            return (ATL.ww*)(*(int*)h);
        }

        internal static unsafe IUnknown* mlb(ATL.vb* h)
        {
            return (IUnknown*)(*(int*)h);
        }

        internal static unsafe IOleObject* mlc(ATL.wa* h)
        {
            return (IOleObject*)(*(int*)h);
        }

        internal static unsafe ATL.wx* mld(ATL.wa* h)
        {
            return (ATL.wx*)(*(int*)h);
        }

        /// <summary>
        /// Zeroes all 16 bytes before VariantInit, so fields beyond the type tag start at zero too.
        /// </summary>
        internal static unsafe ATL.CComVariant* mle(ATL.CComVariant* h)
        {
            memset((void*)h, 0, 16u);
            VariantInit((tagVARIANT*)h);
            return h;
        }

        internal static unsafe int mlf(ATL.CComVariant* h)
        {
            return VariantClear((tagVARIANT*)h);
        }

        internal static unsafe void mlg(ATL.CComVariant* h)
        {
            VariantClear((tagVARIANT*)h);
        }

        internal static unsafe int mlh(ATL.vd* h, int dwDispID, tagVARIANT* pVar)
        {
            return mlh((IDispatch*)(*(int*)h), dwDispID, pVar);
        }

        /// <summary>
        /// The IDispatch pointer is read from offset 24 of the control. When it is zero, a fixed
        /// failure code is returned without any call.
        /// </summary>
        internal static unsafe int mli(ATL.CComControlBase* h, int dispid, tagVARIANT* @var)
        {
            int hr = -2147467259;
            uint dispatch = (uint)(*(int*)((nint)h + 24));
            if (dispatch != 0u)
            {
                hr = mlh((IDispatch*)dispatch, dispid, @var);
            }

            return hr;
        }

        internal static unsafe IDataAdviseHolder* mll(ATL.mq* h)
        {
            return (IDataAdviseHolder*)(*(int*)h);
        }

        internal static unsafe ATL.wy* mlm(ATL.wy* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe ATL.wz* mln(ATL.wz* h)
        {
            *(int*)h = 0;
            return h;
        }

        internal static unsafe IDataObject** mlq(ATL.wy* h)
        {
            return (IDataObject**)h;
        }

        internal static unsafe IDataObject* mlr(ATL.wy* h)
        {
            return (IDataObject*)(*(int*)h);
        }

        internal static unsafe ATL.xa* mlt(ATL.os* h)
        {
            return (ATL.xa*)(*(int*)h);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool mlx(ATL.mp* h, IOleAdviseHolder* pT)
        {
            // Compares the stored pointer with pT by address only.
            return *(int*)h == (nint)pT;
        }

        internal static unsafe IOleAdviseHolder** mly(ATL.mp* h)
        {
            return (IOleAdviseHolder**)h;
        }

        internal static unsafe ATL.xb* mma(ATL.mp* h)
        {
            return (ATL.xb*)(*(int*)h);
        }

        internal static unsafe ATL.xd* mmb(ATL.mo* h)
        {
            return (ATL.xd*)(*(int*)h);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool mmc(ATL.mo* h, IOleControlSite* pT)
        {
            return *(int*)h == (nint)pT;
        }
    }
}
