/*
 * Gives a set of native object types small helpers that work directly on raw memory: counters at
 * fixed byte offsets, pointer-slot comparisons and swaps, teardown forwarding, menu command
 * dispatch, and thin wrappers over Win32 menu calls. The ten sections from co to bl share one
 * pattern. Each has a guarded top-level menu update, Lock and Unlock on the int at offset 168, a
 * reinterpret to IUnknown, twelve zero-returning entries, a null description, and an AddRef,
 * Release and Terminate trio. In each section, Release passes the object 8 bytes in to the next
 * section's type, so the chain runs co, cl, ci, ce, cb, bx, bu, br, bo, bl, bg. The bg section has
 * only the first three parts. No method here checks h for null or synchronizes, so callers must
 * pass valid pointers and serialize access. Every command handler ignores its object and sends
 * only the command ID to the application's bootstrapper singleton.
 */
using System.Runtime.InteropServices;
using Zenrovio.Inspire.Host.Common;

internal unsafe partial class Module1
{
    /// <summary>
    /// Byte offset of the int counter that the AddRef overloads for nu, nw, ny, oa, oc, oe, og, oi,
    /// ok and om increment; with h at 0x1000 the counter sits at 0x1004.
    /// </summary>
    private const int RefCountOffset = 4;
    /// <summary>
    /// Byte offset added to h in each Release before the address is reinterpreted as the next
    /// section's type, so the object handed on starts 8 bytes past h.
    /// </summary>
    private const int ContainedObjectOffset = 8;
    /// <summary>
    /// Offset of the int shared by Lock, Unlock and the AddRef overloads for nv, nx, nz, ob, od,
    /// of, oh, oj, ol and oo; 168 is 0xA8, so h at 0x1000 puts it at 0x10A8.
    /// </summary>
    private const int LockCountOffset = 168;
    /// <summary>
    /// Win32 MF_POPUP; MenuModifyPopup ORs it in so that the item's new ID argument is read as a
    /// submenu handle.
    /// </summary>
    private const uint MenuPopupFlag = 0x10u;

    // co

    internal static void UpdateTopLevelMenu(co* h, HMENU__* hTopLevelMenu)
    {
        // IsMenu returns nonzero only for a live menu handle, so a null or destroyed handle skips
        // the update silently; the method returns nothing, so the caller cannot tell which path
        // ran.
        if (IsMenu(hTopLevelMenu) != 0)
        {
            // Hands the object, the menu and true to jvh; each later section repeats this guard
            // with its own three-letter callee.
            jvh(h, hTopLevelMenu, true);
        }
    }

    /// <summary>
    /// Plain decrement of the offset-168 int with no floor: Unlock on a count of 0 leaves -1, and
    /// nothing here reacts when the count reaches 0, so calls must stay balanced with Lock.
    /// </summary>
    internal static void Unlock(co* h)
    {
        *(int*)((byte*)h + LockCountOffset) -= 1;
    }

    /// <summary>
    /// A plain read-modify-write rather than an interlocked increment, so calls on one object must
    /// not overlap across threads; a count of 2 becomes 3.
    /// </summary>
    internal static void Lock(co* h)
    {
        *(int*)((byte*)h + LockCountOffset) += 1;
    }

    /// <summary>
    /// Reinterprets the same address as IUnknown, which is valid only if the object's first field
    /// is its COM vtable pointer; no reference count changes, so the caller gets a borrowed
    /// pointer.
    /// </summary>
    internal static IUnknown* GetUnknown(co* h)
    {
        return (IUnknown*)h;
    }

    /// <summary>
    /// Twelve entries that ignore h and return 0, which read as an HRESULT is S_OK; every later
    /// section repeats this block for its own ATL type.
    /// </summary>
    internal static int Stub01(ATL.fr* h) { return 0; }
    internal static int Stub02(ATL.fr* h) { return 0; }
    internal static int Stub03(ATL.fr* h) { return 0; }
    internal static int Stub04(ATL.fr* h) { return 0; }
    internal static int Stub05(ATL.fr* h) { return 0; }
    internal static int Stub06(ATL.fr* h) { return 0; }
    internal static int Stub07(ATL.fr* h) { return 0; }
    internal static int Stub08(ATL.fr* h) { return 0; }
    internal static int Stub09(ATL.fr* h) { return 0; }
    internal static int Stub10(ATL.fr* h) { return 0; }
    internal static int Stub11(ATL.fr* h) { return 0; }
    internal static int Stub12(ATL.fr* h) { return 0; }

    /// <summary>
    /// Returns a null pointer, so a caller that reads the description must test for null before
    /// using it as a C string.
    /// </summary>
    internal static sbyte* GetObjectDescription1()
    {
        return null;
    }

    /// <summary>
    /// Bumps the int at offset 4 and returns the new value as uint: a count of 3 becomes 4 and 4 is
    /// returned.
    /// </summary>
    internal static uint AddRef(ATL.nu* h)
    {
        // The pointer is computed once so the increment and the returned value use the same int.
        int* refCount = (int*)((byte*)h + RefCountOffset);
        *refCount += 1;
        // The uint cast reinterprets bits, so a stored -2 would become -1 and be returned as
        // 4294967295.
        return (uint)*refCount;
    }

    /// <summary>
    /// Does not read or change the offset-4 counter that AddRef raised; the result is whatever jcu
    /// returns for the object 8 bytes past h, viewed as cl, the next section's type.
    /// </summary>
    internal static int Release(ATL.nu* h)
    {
        return jcu((cl*)((byte*)h + ContainedObjectOffset));
    }

    /// <summary>
    /// Ignores h and reports 0 without touching either counter.
    /// </summary>
    internal static int Terminate(ATL.nu* h)
    {
        return 0;
    }

    /// <summary>
    /// Increments the offset-168 int, the same one Lock and Unlock use, so for one address these
    /// calls share a single count; after two Lock calls from 0, AddRef returns 3.
    /// </summary>
    internal static uint AddRef(ATL.nv* h)
    {
        int* lockCount = (int*)((byte*)h + LockCountOffset);
        *lockCount += 1;
        return (uint)*lockCount;
    }

    // cl

    internal static void UpdateTopLevelMenu(cl* h, HMENU__* hTopLevelMenu)
    {
        if (IsMenu(hTopLevelMenu) != 0)
        {
            // Same guard as the co overload; the callee here is jvc.
            jvc(h, hTopLevelMenu, true);
        }
    }

    /// <summary>
    /// Same balance rule as the co overload: each Unlock must follow a Lock on the same object.
    /// </summary>
    internal static void Unlock(cl* h)
    {
        *(int*)((byte*)h + LockCountOffset) -= 1;
    }

    internal static void Lock(cl* h)
    {
        *(int*)((byte*)h + LockCountOffset) += 1;
    }

    internal static IUnknown* GetUnknown(cl* h)
    {
        // A borrowed reinterpretation, as with co; no count changes.
        return (IUnknown*)h;
    }

    /// <summary>
    /// The same twelve zero-returning entries, here for ATL.ge.
    /// </summary>
    internal static int Stub01(ATL.ge* h) { return 0; }
    internal static int Stub02(ATL.ge* h) { return 0; }
    internal static int Stub03(ATL.ge* h) { return 0; }
    internal static int Stub04(ATL.ge* h) { return 0; }
    internal static int Stub05(ATL.ge* h) { return 0; }
    internal static int Stub06(ATL.ge* h) { return 0; }
    internal static int Stub07(ATL.ge* h) { return 0; }
    internal static int Stub08(ATL.ge* h) { return 0; }
    internal static int Stub09(ATL.ge* h) { return 0; }
    internal static int Stub10(ATL.ge* h) { return 0; }
    internal static int Stub11(ATL.ge* h) { return 0; }
    internal static int Stub12(ATL.ge* h) { return 0; }

    /// <summary>
    /// Null, like every other GetObjectDescription variant here.
    /// </summary>
    internal static sbyte* GetObjectDescription2()
    {
        return null;
    }

    internal static uint AddRef(ATL.nw* h)
    {
        int* refCount = (int*)((byte*)h + RefCountOffset);
        *refCount += 1;
        return (uint)*refCount;
    }

    internal static int Release(ATL.nw* h)
    {
        // Hands the address 8 bytes past h, viewed as ci, to jec and returns its result; the
        // offset-4 counter stays as AddRef left it.
        return jec((ci*)((byte*)h + ContainedObjectOffset));
    }

    internal static int Terminate(ATL.nw* h)
    {
        return 0;
    }

    /// <summary>
    /// Shares the offset-168 int with Lock and Unlock on the same address, as the nv overload does.
    /// </summary>
    internal static uint AddRef(ATL.nx* h)
    {
        int* lockCount = (int*)((byte*)h + LockCountOffset);
        *lockCount += 1;
        return (uint)*lockCount;
    }

    // ci

    internal static void UpdateTopLevelMenu(ci* h, HMENU__* hTopLevelMenu)
    {
        if (IsMenu(hTopLevelMenu) != 0)
        {
            // Forwards to jux only for a live menu handle.
            jux(h, hTopLevelMenu, true);
        }
    }

    internal static void Unlock(ci* h)
    {
        *(int*)((byte*)h + LockCountOffset) -= 1;
    }

    internal static void Lock(ci* h)
    {
        *(int*)((byte*)h + LockCountOffset) += 1;
    }

    internal static IUnknown* GetUnknown(ci* h)
    {
        return (IUnknown*)h;
    }

    internal static int Stub01(ATL.gr* h) { return 0; }
    internal static int Stub02(ATL.gr* h) { return 0; }
    internal static int Stub03(ATL.gr* h) { return 0; }
    internal static int Stub04(ATL.gr* h) { return 0; }
    internal static int Stub05(ATL.gr* h) { return 0; }
    internal static int Stub06(ATL.gr* h) { return 0; }
    internal static int Stub07(ATL.gr* h) { return 0; }
    internal static int Stub08(ATL.gr* h) { return 0; }
    internal static int Stub09(ATL.gr* h) { return 0; }
    internal static int Stub10(ATL.gr* h) { return 0; }
    internal static int Stub11(ATL.gr* h) { return 0; }
    internal static int Stub12(ATL.gr* h) { return 0; }

    internal static sbyte* GetObjectDescription3()
    {
        return null;
    }

    internal static uint AddRef(ATL.ny* h)
    {
        int* refCount = (int*)((byte*)h + RefCountOffset);
        *refCount += 1;
        return (uint)*refCount;
    }

    internal static int Release(ATL.ny* h)
    {
        // Continues the chain from ci's section to ce through jfk, again 8 bytes past h.
        return jfk((ce*)((byte*)h + ContainedObjectOffset));
    }

    internal static int Terminate(ATL.ny* h)
    {
        return 0;
    }

    internal static uint AddRef(ATL.nz* h)
    {
        int* lockCount = (int*)((byte*)h + LockCountOffset);
        *lockCount += 1;
        return (uint)*lockCount;
    }

    // ce

    internal static void UpdateTopLevelMenu(ce* h, HMENU__* hTopLevelMenu)
    {
        if (IsMenu(hTopLevelMenu) != 0)
        {
            // Forwards to jus behind the same IsMenu test.
            jus(h, hTopLevelMenu, true);
        }
    }

    internal static void Unlock(ce* h)
    {
        *(int*)((byte*)h + LockCountOffset) -= 1;
    }

    internal static void Lock(ce* h)
    {
        *(int*)((byte*)h + LockCountOffset) += 1;
    }

    internal static IUnknown* GetUnknown(ce* h)
    {
        return (IUnknown*)h;
    }

    internal static int Stub01(ATL.he* h) { return 0; }
    internal static int Stub02(ATL.he* h) { return 0; }
    internal static int Stub03(ATL.he* h) { return 0; }
    internal static int Stub04(ATL.he* h) { return 0; }
    internal static int Stub05(ATL.he* h) { return 0; }
    internal static int Stub06(ATL.he* h) { return 0; }
    internal static int Stub07(ATL.he* h) { return 0; }
    internal static int Stub08(ATL.he* h) { return 0; }
    internal static int Stub09(ATL.he* h) { return 0; }
    internal static int Stub10(ATL.he* h) { return 0; }
    internal static int Stub11(ATL.he* h) { return 0; }
    internal static int Stub12(ATL.he* h) { return 0; }

    internal static sbyte* GetObjectDescription4()
    {
        return null;
    }

    internal static uint AddRef(ATL.oa* h)
    {
        int* refCount = (int*)((byte*)h + RefCountOffset);
        *refCount += 1;
        return (uint)*refCount;
    }

    internal static int Release(ATL.oa* h)
    {
        // Passes the object 8 bytes in, viewed as cb, to jgs.
        return jgs((cb*)((byte*)h + ContainedObjectOffset));
    }

    internal static int Terminate(ATL.oa* h)
    {
        return 0;
    }

    internal static uint AddRef(ATL.ob* h)
    {
        int* lockCount = (int*)((byte*)h + LockCountOffset);
        *lockCount += 1;
        return (uint)*lockCount;
    }

    // cb

    internal static void UpdateTopLevelMenu(cb* h, HMENU__* hTopLevelMenu)
    {
        if (IsMenu(hTopLevelMenu) != 0)
        {
            // Calls jun only when IsMenu accepts the handle.
            jun(h, hTopLevelMenu, true);
        }
    }

    internal static void Unlock(cb* h)
    {
        *(int*)((byte*)h + LockCountOffset) -= 1;
    }

    internal static void Lock(cb* h)
    {
        *(int*)((byte*)h + LockCountOffset) += 1;
    }

    internal static IUnknown* GetUnknown(cb* h)
    {
        return (IUnknown*)h;
    }

    internal static int Stub01(ATL.hs* h) { return 0; }
    internal static int Stub02(ATL.hs* h) { return 0; }
    internal static int Stub03(ATL.hs* h) { return 0; }
    internal static int Stub04(ATL.hs* h) { return 0; }
    internal static int Stub05(ATL.hs* h) { return 0; }
    internal static int Stub06(ATL.hs* h) { return 0; }
    internal static int Stub07(ATL.hs* h) { return 0; }
    internal static int Stub08(ATL.hs* h) { return 0; }
    internal static int Stub09(ATL.hs* h) { return 0; }
    internal static int Stub10(ATL.hs* h) { return 0; }
    internal static int Stub11(ATL.hs* h) { return 0; }
    internal static int Stub12(ATL.hs* h) { return 0; }

    internal static sbyte* GetObjectDescription5()
    {
        return null;
    }

    internal static uint AddRef(ATL.oc* h)
    {
        int* refCount = (int*)((byte*)h + RefCountOffset);
        *refCount += 1;
        return (uint)*refCount;
    }

    internal static int Release(ATL.oc* h)
    {
        // Passes the object 8 bytes in, viewed as bx, to jia.
        return jia((bx*)((byte*)h + ContainedObjectOffset));
    }

    internal static int Terminate(ATL.oc* h)
    {
        return 0;
    }

    internal static uint AddRef(ATL.od* h)
    {
        int* lockCount = (int*)((byte*)h + LockCountOffset);
        *lockCount += 1;
        return (uint)*lockCount;
    }

    // bx

    internal static void UpdateTopLevelMenu(bx* h, HMENU__* hTopLevelMenu)
    {
        if (IsMenu(hTopLevelMenu) != 0)
        {
            // Calls jui only when IsMenu accepts the handle.
            jui(h, hTopLevelMenu, true);
        }
    }

    internal static void Unlock(bx* h)
    {
        *(int*)((byte*)h + LockCountOffset) -= 1;
    }

    internal static void Lock(bx* h)
    {
        *(int*)((byte*)h + LockCountOffset) += 1;
    }

    internal static IUnknown* GetUnknown(bx* h)
    {
        return (IUnknown*)h;
    }

    internal static int Stub01(ATL.ih* h) { return 0; }
    internal static int Stub02(ATL.ih* h) { return 0; }
    internal static int Stub03(ATL.ih* h) { return 0; }
    internal static int Stub04(ATL.ih* h) { return 0; }
    internal static int Stub05(ATL.ih* h) { return 0; }
    internal static int Stub06(ATL.ih* h) { return 0; }
    internal static int Stub07(ATL.ih* h) { return 0; }
    internal static int Stub08(ATL.ih* h) { return 0; }
    internal static int Stub09(ATL.ih* h) { return 0; }
    internal static int Stub10(ATL.ih* h) { return 0; }
    internal static int Stub11(ATL.ih* h) { return 0; }
    internal static int Stub12(ATL.ih* h) { return 0; }

    internal static sbyte* GetObjectDescription6()
    {
        return null;
    }

    internal static uint AddRef(ATL.oe* h)
    {
        int* refCount = (int*)((byte*)h + RefCountOffset);
        *refCount += 1;
        return (uint)*refCount;
    }

    internal static int Release(ATL.oe* h)
    {
        // Passes the object 8 bytes in, viewed as bu, to jji.
        return jji((bu*)((byte*)h + ContainedObjectOffset));
    }

    internal static int Terminate(ATL.oe* h)
    {
        return 0;
    }

    internal static uint AddRef(ATL.of* h)
    {
        int* lockCount = (int*)((byte*)h + LockCountOffset);
        *lockCount += 1;
        return (uint)*lockCount;
    }

    // bu

    internal static void UpdateTopLevelMenu(bu* h, HMENU__* hTopLevelMenu)
    {
        if (IsMenu(hTopLevelMenu) != 0)
        {
            // Calls jud only when IsMenu accepts the handle.
            jud(h, hTopLevelMenu, true);
        }
    }

    internal static void Unlock(bu* h)
    {
        *(int*)((byte*)h + LockCountOffset) -= 1;
    }

    internal static void Lock(bu* h)
    {
        *(int*)((byte*)h + LockCountOffset) += 1;
    }

    internal static IUnknown* GetUnknown(bu* h)
    {
        return (IUnknown*)h;
    }

    internal static int Stub01(ATL.iw* h) { return 0; }
    internal static int Stub02(ATL.iw* h) { return 0; }
    internal static int Stub03(ATL.iw* h) { return 0; }
    internal static int Stub04(ATL.iw* h) { return 0; }
    internal static int Stub05(ATL.iw* h) { return 0; }
    internal static int Stub06(ATL.iw* h) { return 0; }
    internal static int Stub07(ATL.iw* h) { return 0; }
    internal static int Stub08(ATL.iw* h) { return 0; }
    internal static int Stub09(ATL.iw* h) { return 0; }
    internal static int Stub10(ATL.iw* h) { return 0; }
    internal static int Stub11(ATL.iw* h) { return 0; }
    internal static int Stub12(ATL.iw* h) { return 0; }

    internal static sbyte* GetObjectDescription7()
    {
        return null;
    }

    internal static uint AddRef(ATL.og* h)
    {
        int* refCount = (int*)((byte*)h + RefCountOffset);
        *refCount += 1;
        return (uint)*refCount;
    }

    internal static int Release(ATL.og* h)
    {
        // Passes the object 8 bytes in, viewed as br, to jkq.
        return jkq((br*)((byte*)h + ContainedObjectOffset));
    }

    internal static int Terminate(ATL.og* h)
    {
        return 0;
    }

    internal static uint AddRef(ATL.oh* h)
    {
        int* lockCount = (int*)((byte*)h + LockCountOffset);
        *lockCount += 1;
        return (uint)*lockCount;
    }

    // br

    internal static void UpdateTopLevelMenu(br* h, HMENU__* hTopLevelMenu)
    {
        if (IsMenu(hTopLevelMenu) != 0)
        {
            // Calls jty only when IsMenu accepts the handle.
            jty(h, hTopLevelMenu, true);
        }
    }

    internal static void Unlock(br* h)
    {
        *(int*)((byte*)h + LockCountOffset) -= 1;
    }

    internal static void Lock(br* h)
    {
        *(int*)((byte*)h + LockCountOffset) += 1;
    }

    internal static IUnknown* GetUnknown(br* h)
    {
        return (IUnknown*)h;
    }

    internal static int Stub01(ATL.jj* h) { return 0; }
    internal static int Stub02(ATL.jj* h) { return 0; }
    internal static int Stub03(ATL.jj* h) { return 0; }
    internal static int Stub04(ATL.jj* h) { return 0; }
    internal static int Stub05(ATL.jj* h) { return 0; }
    internal static int Stub06(ATL.jj* h) { return 0; }
    internal static int Stub07(ATL.jj* h) { return 0; }
    internal static int Stub08(ATL.jj* h) { return 0; }
    internal static int Stub09(ATL.jj* h) { return 0; }
    internal static int Stub10(ATL.jj* h) { return 0; }
    internal static int Stub11(ATL.jj* h) { return 0; }
    internal static int Stub12(ATL.jj* h) { return 0; }

    internal static sbyte* GetObjectDescription8()
    {
        return null;
    }

    internal static uint AddRef(ATL.oi* h)
    {
        int* refCount = (int*)((byte*)h + RefCountOffset);
        *refCount += 1;
        return (uint)*refCount;
    }

    internal static int Release(ATL.oi* h)
    {
        // Passes the object 8 bytes in, viewed as bo, to jly.
        return jly((bo*)((byte*)h + ContainedObjectOffset));
    }

    internal static int Terminate(ATL.oi* h)
    {
        return 0;
    }

    internal static uint AddRef(ATL.oj* h)
    {
        int* lockCount = (int*)((byte*)h + LockCountOffset);
        *lockCount += 1;
        return (uint)*lockCount;
    }

    // bo

    internal static void UpdateTopLevelMenu(bo* h, HMENU__* hTopLevelMenu)
    {
        if (IsMenu(hTopLevelMenu) != 0)
        {
            // Calls jtt only when IsMenu accepts the handle.
            jtt(h, hTopLevelMenu, true);
        }
    }

    internal static void Unlock(bo* h)
    {
        *(int*)((byte*)h + LockCountOffset) -= 1;
    }

    internal static void Lock(bo* h)
    {
        *(int*)((byte*)h + LockCountOffset) += 1;
    }

    internal static IUnknown* GetUnknown(bo* h)
    {
        return (IUnknown*)h;
    }

    internal static int Stub01(ATL.jw* h) { return 0; }
    internal static int Stub02(ATL.jw* h) { return 0; }
    internal static int Stub03(ATL.jw* h) { return 0; }
    internal static int Stub04(ATL.jw* h) { return 0; }
    internal static int Stub05(ATL.jw* h) { return 0; }
    internal static int Stub06(ATL.jw* h) { return 0; }
    internal static int Stub07(ATL.jw* h) { return 0; }
    internal static int Stub08(ATL.jw* h) { return 0; }
    internal static int Stub09(ATL.jw* h) { return 0; }
    internal static int Stub10(ATL.jw* h) { return 0; }
    internal static int Stub11(ATL.jw* h) { return 0; }
    internal static int Stub12(ATL.jw* h) { return 0; }

    internal static sbyte* GetObjectDescription9()
    {
        return null;
    }

    internal static uint AddRef(ATL.ok* h)
    {
        int* refCount = (int*)((byte*)h + RefCountOffset);
        *refCount += 1;
        return (uint)*refCount;
    }

    internal static int Release(ATL.ok* h)
    {
        // Passes the object 8 bytes in, viewed as bl, to jng.
        return jng((bl*)((byte*)h + ContainedObjectOffset));
    }

    internal static int Terminate(ATL.ok* h)
    {
        return 0;
    }

    internal static uint AddRef(ATL.ol* h)
    {
        int* lockCount = (int*)((byte*)h + LockCountOffset);
        *lockCount += 1;
        return (uint)*lockCount;
    }

    // bl

    internal static void UpdateTopLevelMenu(bl* h, HMENU__* hTopLevelMenu)
    {
        if (IsMenu(hTopLevelMenu) != 0)
        {
            // Calls jto only when IsMenu accepts the handle.
            jto(h, hTopLevelMenu, true);
        }
    }

    internal static void Unlock(bl* h)
    {
        *(int*)((byte*)h + LockCountOffset) -= 1;
    }

    internal static void Lock(bl* h)
    {
        *(int*)((byte*)h + LockCountOffset) += 1;
    }

    internal static IUnknown* GetUnknown(bl* h)
    {
        return (IUnknown*)h;
    }

    internal static int Stub01(ATL.kj* h) { return 0; }
    internal static int Stub02(ATL.kj* h) { return 0; }
    internal static int Stub03(ATL.kj* h) { return 0; }
    internal static int Stub04(ATL.kj* h) { return 0; }
    internal static int Stub05(ATL.kj* h) { return 0; }
    internal static int Stub06(ATL.kj* h) { return 0; }
    internal static int Stub07(ATL.kj* h) { return 0; }
    internal static int Stub08(ATL.kj* h) { return 0; }
    internal static int Stub09(ATL.kj* h) { return 0; }
    internal static int Stub10(ATL.kj* h) { return 0; }
    internal static int Stub11(ATL.kj* h) { return 0; }
    internal static int Stub12(ATL.kj* h) { return 0; }

    internal static sbyte* GetObjectDescription10()
    {
        return null;
    }

    internal static uint AddRef(ATL.om* h)
    {
        int* refCount = (int*)((byte*)h + RefCountOffset);
        *refCount += 1;
        return (uint)*refCount;
    }

    internal static int Release(ATL.om* h)
    {
        // Last link of the chain: the object 8 bytes past h goes to joo, viewed as bg.
        return joo((bg*)((byte*)h + ContainedObjectOffset));
    }

    internal static int Terminate(ATL.om* h)
    {
        return 0;
    }

    internal static uint AddRef(ATL.oo* h)
    {
        int* lockCount = (int*)((byte*)h + LockCountOffset);
        *lockCount += 1;
        return (uint)*lockCount;
    }

    // bg

    internal static void UpdateTopLevelMenu(bg* h, HMENU__* hTopLevelMenu)
    {
        if (IsMenu(hTopLevelMenu) != 0)
        {
            // Calls jtj only when IsMenu accepts the handle.
            jtj(h, hTopLevelMenu, true);
        }
    }

    /// <summary>
    /// Lock and Unlock for bg use the same offset 168 as every other type here, so each of these
    /// types must keep an int at that offset.
    /// </summary>
    internal static void Unlock(bg* h)
    {
        *(int*)((byte*)h + LockCountOffset) -= 1;
    }

    internal static void Lock(bg* h)
    {
        *(int*)((byte*)h + LockCountOffset) += 1;
    }

    internal static IUnknown* GetUnknown(bg* h)
    {
        // The bg section ends here with no stub block, description or AddRef and Release
        // overloads.
        return (IUnknown*)h;
    }

    // Interface pointer helpers

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNotEqual(ATL.kq* h, IOleDocumentSite* pT)
    {
        // Compares the raw pointer stored in the first slot of h with pT; this is address
        // identity, not COM identity, so two different interface pointers to one object compare
        // unequal.
        return *(IOleDocumentSite**)h != pT;
    }

    /// <summary>
    /// Exposes the slot itself so a caller can write an interface pointer into it directly; any
    /// pointer already stored is overwritten without a Release here.
    /// </summary>
    internal static IOleDocumentSite** GetAddress(ATL.kq* h)
    {
        return (IOleDocumentSite**)h;
    }

    /// <summary>
    /// Nulls the slot and returns h so the call can be chained; whatever pointer was stored before
    /// is dropped without a Release.
    /// </summary>
    internal static ATL.kq* Initialize(ATL.kq* h)
    {
        *(IOleDocumentSite**)h = null;
        return h;
    }

    internal static void Swap(ATL.oq* h, ATL.oq* other)
    {
        // Exchanges the two stored pointers through a temporary; no AddRef or Release happens, so
        // each holder takes over the other's reference, and swapping a holder with itself leaves
        // it unchanged.
        IOleInPlaceSiteWindowless* p = *(IOleInPlaceSiteWindowless**)h;
        *(IOleInPlaceSiteWindowless**)h = *(IOleInPlaceSiteWindowless**)other;
        *(IOleInPlaceSiteWindowless**)other = p;
    }

    /// <summary>
    /// The same raw-address test as the kq overload, for an IAdviseSink slot.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNotEqual(ATL.os* h, IAdviseSink* pT)
    {
        return *(IAdviseSink**)h != pT;
    }

    /// <summary>
    /// The same three-step exchange as the oq overload.
    /// </summary>
    internal static void Swap(ATL.os* h, ATL.os* other)
    {
        IAdviseSink* p = *(IAdviseSink**)h;
        *(IAdviseSink**)h = *(IAdviseSink**)other;
        *(IAdviseSink**)other = p;
    }

    /// <summary>
    /// The MarshalAs U1 attribute makes the bool cross to native code as a single byte, 1 for true
    /// and 0 for false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsEqual(ATL.mt* h, IPersistStreamInit* pT)
    {
        return *(IPersistStreamInit**)h == pT;
    }

    /// <summary>
    /// Raw-address inequality for an IOleInPlaceUIWindow slot.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsNotEqual(ATL.ot* h, IOleInPlaceUIWindow* pT)
    {
        return *(IOleInPlaceUIWindow**)h != pT;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsEqual(ATL.mv* h, IOleInPlaceFrame* pT)
    {
        return *(IOleInPlaceFrame**)h == pT;
    }

    // Object teardown

    internal static void Destroy(ATL.nl* h) { frd((cy*)h); }
    /// <summary>
    /// Like the overload above it, each Destroy reinterprets the ATL pointer as the matching object
    /// type at the same address and hands it to that type's teardown function; unlike Release, no
    /// offset is applied.
    /// </summary>
    internal static void Destroy(ATL.nk* h) { fqy((cv*)h); }
    internal static void Destroy(ATL.nj* h) { fqt((cr*)h); }
    internal static void Destroy(ATL.ni* h) { fqo((co*)h); }
    internal static void Destroy(ATL.nh* h) { fqj((cl*)h); }
    internal static void Destroy(ATL.ng* h) { fqe((ci*)h); }
    internal static void Destroy(ATL.nf* h) { fpz((ce*)h); }
    internal static void Destroy(ATL.ne* h) { fpu((cb*)h); }
    internal static void Destroy(ATL.nd* h) { fpp((bx*)h); }
    internal static void Destroy(ATL.nc* h) { fpk((bu*)h); }
    internal static void Destroy(ATL.nb* h) { fpf((br*)h); }
    internal static void Destroy(ATL.na* h) { fpa((bo*)h); }
    internal static void Destroy(ATL.mz* h) { fov((bl*)h); }
    internal static void Destroy(ATL.my* h) { fon((bg*)h); }

    /// <summary>
    /// IsEqual counterparts of the IsNotEqual checks above; for the same slot and pT, exactly one
    /// of each pair returns true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsEqual(ATL.kq* h, IOleDocumentSite* pT)
    {
        return *(IOleDocumentSite**)h == pT;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsEqual(ATL.os* h, IAdviseSink* pT)
    {
        return *(IAdviseSink**)h == pT;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsEqual(ATL.ot* h, IOleInPlaceUIWindow* pT)
    {
        return *(IOleInPlaceUIWindow**)h == pT;
    }

    /// <summary>
    /// Empty body; calling it has no effect.
    /// </summary>
    internal static void DoNothing()
    {
    }

    // Menu command handlers: every command is forwarded to the application by its ID

    internal static int OnCommand(bg* h, ushort wNotifyCode, ushort nID, HWND__* hWndCtl, int* bHandled)
    {
        // Only nID is used: the notify code, control handle and bHandled are ignored, and bHandled
        // keeps whatever the caller set. The ushort widens to int with no sign change, so 0xFFFF
        // arrives as 65535, not -1.
        InspireBootstrapper.Instance.ExecuteCommandByID((int)nID);
        // Returns 0 whatever the command did; an exception from ExecuteCommandByID is not caught
        // here and propagates to the caller.
        return 0;
    }

    internal static int OnCommand(bl* h, ushort wNotifyCode, ushort nID, HWND__* hWndCtl, int* bHandled)
    {
        // Same forwarding as the bg handler; the object pointer plays no part.
        InspireBootstrapper.Instance.ExecuteCommandByID((int)nID);
        return 0;
    }

    internal static int OnCommand(bo* h, ushort wNotifyCode, ushort nID, HWND__* hWndCtl, int* bHandled)
    {
        InspireBootstrapper.Instance.ExecuteCommandByID((int)nID);
        return 0;
    }

    internal static int OnCommand(br* h, ushort wNotifyCode, ushort nID, HWND__* hWndCtl, int* bHandled)
    {
        InspireBootstrapper.Instance.ExecuteCommandByID((int)nID);
        return 0;
    }

    internal static int OnCommand(bu* h, ushort wNotifyCode, ushort nID, HWND__* hWndCtl, int* bHandled)
    {
        InspireBootstrapper.Instance.ExecuteCommandByID((int)nID);
        return 0;
    }

    internal static int OnCommand(bx* h, ushort wNotifyCode, ushort nID, HWND__* hWndCtl, int* bHandled)
    {
        InspireBootstrapper.Instance.ExecuteCommandByID((int)nID);
        return 0;
    }

    internal static int OnCommand(cb* h, ushort wNotifyCode, ushort nID, HWND__* hWndCtl, int* bHandled)
    {
        InspireBootstrapper.Instance.ExecuteCommandByID((int)nID);
        return 0;
    }

    internal static int OnCommand(ce* h, ushort wNotifyCode, ushort nID, HWND__* hWndCtl, int* bHandled)
    {
        InspireBootstrapper.Instance.ExecuteCommandByID((int)nID);
        return 0;
    }

    internal static int OnCommand(ci* h, ushort wNotifyCode, ushort nID, HWND__* hWndCtl, int* bHandled)
    {
        InspireBootstrapper.Instance.ExecuteCommandByID((int)nID);
        return 0;
    }

    internal static int OnCommand(cl* h, ushort wNotifyCode, ushort nID, HWND__* hWndCtl, int* bHandled)
    {
        InspireBootstrapper.Instance.ExecuteCommandByID((int)nID);
        return 0;
    }

    internal static int OnCommand(co* h, ushort wNotifyCode, ushort nID, HWND__* hWndCtl, int* bHandled)
    {
        InspireBootstrapper.Instance.ExecuteCommandByID((int)nID);
        return 0;
    }

    internal static int OnCommand(cr* h, ushort wNotifyCode, ushort nID, HWND__* hWndCtl, int* bHandled)
    {
        InspireBootstrapper.Instance.ExecuteCommandByID((int)nID);
        return 0;
    }

    internal static int OnCommand(cv* h, ushort wNotifyCode, ushort nID, HWND__* hWndCtl, int* bHandled)
    {
        InspireBootstrapper.Instance.ExecuteCommandByID((int)nID);
        return 0;
    }

    internal static int OnCommand(cy* h, ushort wNotifyCode, ushort nID, HWND__* hWndCtl, int* bHandled)
    {
        InspireBootstrapper.Instance.ExecuteCommandByID((int)nID);
        // Last of the fourteen handlers, one per type from bg to cy, all identical in body.
        return 0;
    }

    // Menu handle wrappers

    internal static int MenuGetItemInfo(WTL.ou* h, uint uItem, int bByPosition, tagMENUITEMINFOA* lpmii)
    {
        // Reads the HMENU from the first pointer-sized field of h. GetMenuItemInfoA needs
        // lpmii->cbSize set beforehand, and a nonzero bByPosition treats uItem as a zero-based
        // position, not an ID.
        return GetMenuItemInfoA(*(HMENU__**)h, uItem, bByPosition, lpmii);
    }

    internal static int MenuRemove(WTL.ou* h, uint nPosition, uint nFlags)
    {
        // Unlike DeleteMenu, RemoveMenu detaches a submenu without destroying it, so the removed
        // submenu handle stays the caller's to free or reuse.
        return RemoveMenu(*(HMENU__**)h, nPosition, nFlags);
    }

    internal static int MenuModifyPopup(WTL.ou* h, uint nPosition, uint nFlags, HMENU__* hSubMenu, sbyte* lpszNewItem)
    {
        // Forces MF_POPUP into the flags, so nFlags 0x400 (MF_BYPOSITION) becomes 0x410, and
        // hSubMenu is then taken as the submenu for the item at nPosition.
        return ModifyMenuA(*(HMENU__**)h, nPosition, nFlags | MenuPopupFlag, hSubMenu, lpszNewItem);
    }

    internal static int MenuInsert(WTL.ou* h, uint nPosition, uint nFlags, uint nIDNewItem, sbyte* lpszNewItem)
    {
        // Passes the flags through unchanged, so nIDNewItem is a command ID unless the caller sets
        // MF_POPUP itself.
        return InsertMenuA(*(HMENU__**)h, nPosition, nFlags, nIDNewItem, lpszNewItem);
    }

    internal static uint MenuGetItemID(WTL.ou* h, int nPos)
    {
        // GetMenuItemID returns 0xFFFFFFFF when the item at nPos opens a submenu or does not
        // exist, so that value is not a usable command ID.
        return GetMenuItemID(*(HMENU__**)h, nPos);
    }

    internal static int MenuGetItemCount(WTL.ou* h)
    {
        // GetMenuItemCount returns -1 on failure, such as an invalid handle, so a loop bound taken
        // from it must be checked first.
        return GetMenuItemCount(*(HMENU__**)h);
    }
}
