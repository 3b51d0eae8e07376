/*
 * Gives native object layouts a managed surface. Identity functions hand typed interface or
 * structure pointers back unchanged, and small helpers read or clear the first field of a
 * structure. Each host type gets the same set of paint, zoom, message and help callbacks. Paint
 * callbacks step back 128 bytes from the pointer they receive to reach the host object, test a
 * flag word at offset 72, and pass the part at offset 4 to lyv with a per-callback code. Zoom
 * callbacks keep width and height at offsets 248 and 252. No managed state is held, so every
 * offset must match the native layout exactly.
 */
using ATL;
using log4net;
using Zenrovio.Inspire.Host.Common;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Returns its argument untouched, so the result is the same address, null included. No
    /// reference count changes and nothing is read through the pointer. Each PassThrough method
    /// below follows this pattern for its own pointer type, so callers get a value of that exact
    /// type without a cast at the call site.
    /// </summary>
    internal static unsafe IViewObject* PassThroughViewObject(IViewObject* methodPointer)
    {
        return methodPointer;
    }
    /// <summary>
    /// Same identity behaviour as above. The pointer is neither dereferenced nor checked, so any
    /// address, valid or not, goes back out exactly as it came in.
    /// </summary>
    internal static unsafe ATL.df* PassThroughDf(ATL.df* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe IOleInPlaceObjectWindowless* PassThroughOleInPlaceObjectWindowless(IOleInPlaceObjectWindowless* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe IOleInPlaceObject* PassThroughOleInPlaceObject(IOleInPlaceObject* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.dd* PassThroughDd(ATL.dd* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe IDataObject* PassThroughDataObject(IDataObject* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ISupportErrorInfo* PassThroughSupportErrorInfo(ISupportErrorInfo* methodPointer)
    {
        return methodPointer;
    }
    /// <summary>
    /// The unqualified parameter type resolves through the using directives at the top. The method
    /// body is the same plain return of the argument.
    /// </summary>
    internal static unsafe dc* PassThroughDc(dc* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe IOleDocument* PassThroughOleDocument(IOleDocument* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe db* PassThroughDb(db* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe IOleDocumentView* PassThroughOleDocumentView(IOleDocumentView* methodPointer)
    {
        return methodPointer;
    }
    /// <summary>
    /// Passing an interface pointer through this way performs no QueryInterface, so the caller gets
    /// the same interface it supplied, not a different one on the same object.
    /// </summary>
    internal static unsafe IPersistFile* PassThroughPersistFile(IPersistFile* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe IMessageFilter* PassThroughMessageFilter(IMessageFilter* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ei* PassThroughEi(ATL.ei* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.eh* PassThroughEh(ATL.eh* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.eg* PassThroughEg(ATL.eg* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ef* PassThroughEf(ATL.ef* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ee* PassThroughEe(ATL.ee* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ed* PassThroughEd(ATL.ed* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ec* PassThroughEc(ATL.ec* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.eb* PassThroughEb(ATL.eb* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ea* PassThroughEa(ATL.ea* methodPointer)
    {
        return methodPointer;
    }
    /// <summary>
    /// The run continues with the same shape. Each method is a pure function of its argument, with
    /// no side effects and no shared state, so calls may happen in any order.
    /// </summary>
    internal static unsafe dz* PassThroughDz(dz* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe dy* PassThroughDy(dy* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ev* PassThroughEv(ATL.ev* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.eu* PassThroughEu(ATL.eu* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.et* PassThroughEt(ATL.et* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.es* PassThroughEs(ATL.es* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.er* PassThroughEr(ATL.er* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.eq* PassThroughEq(ATL.eq* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ep* PassThroughEp(ATL.ep* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.eo* PassThroughEo(ATL.eo* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.en* PassThroughEn(ATL.en* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe em* PassThroughEm(em* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe el* PassThroughEl(el* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fi* PassThroughFi(ATL.fi* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fh* PassThroughFh(ATL.fh* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fg* PassThroughFg(ATL.fg* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ff* PassThroughFf(ATL.ff* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fe* PassThroughFe(ATL.fe* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fd* PassThroughFd(ATL.fd* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fc* PassThroughFc(ATL.fc* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fb* PassThroughFb(ATL.fb* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fa* PassThroughFa(ATL.fa* methodPointer)
    {
        return methodPointer;
    }
    /// <summary>
    /// Another member of the identity run. Removing or reordering these methods changes nothing at
    /// runtime, but callers that name a specific one need it kept under the same signature.
    /// </summary>
    internal static unsafe ez* PassThroughEz(ez* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ey* PassThroughEy(ey* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fv* PassThroughFv(ATL.fv* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fu* PassThroughFu(ATL.fu* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ft* PassThroughFt(ATL.ft* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fs* PassThroughFs(ATL.fs* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fr* PassThroughFr(ATL.fr* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fq* PassThroughFq(ATL.fq* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fp* PassThroughFp(ATL.fp* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fo* PassThroughFo(ATL.fo* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.fn* PassThroughFn(ATL.fn* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe fm* PassThroughFm(fm* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe fl* PassThroughFl(fl* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gi* PassThroughGi(ATL.gi* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gh* PassThroughGh(ATL.gh* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gg* PassThroughGg(ATL.gg* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gf* PassThroughGf(ATL.gf* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ge* PassThroughGe(ATL.ge* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gd* PassThroughGd(ATL.gd* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gc* PassThroughGc(ATL.gc* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gb* PassThroughGb(ATL.gb* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ga* PassThroughGa(ATL.ga* methodPointer)
    {
        return methodPointer;
    }
    /// <summary>
    /// Identity again. A null input yields a null output, so null checks belong to the caller that
    /// later dereferences the result.
    /// </summary>
    internal static unsafe fz* PassThroughFz(fz* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe fy* PassThroughFy(fy* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gv* PassThroughGv(ATL.gv* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gu* PassThroughGu(ATL.gu* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gt* PassThroughGt(ATL.gt* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gs* PassThroughGs(ATL.gs* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gr* PassThroughGr(ATL.gr* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gq* PassThroughGq(ATL.gq* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gp* PassThroughGp(ATL.gp* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.go* PassThroughGo(ATL.go* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.gn* PassThroughGn(ATL.gn* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe gm* PassThroughGm(gm* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe gl* PassThroughGl(gl* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.hi* PassThroughHi(ATL.hi* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.hh* PassThroughHh(ATL.hh* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.hg* PassThroughHg(ATL.hg* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.hf* PassThroughHf(ATL.hf* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.he* PassThroughHe(ATL.he* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.hd* PassThroughHd(ATL.hd* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.hc* PassThroughHc(ATL.hc* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.hb* PassThroughHb(ATL.hb* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ha* PassThroughHa(ATL.ha* methodPointer)
    {
        return methodPointer;
    }
    /// <summary>
    /// Same plain return. No copy of the pointed-to data is made, so writes through the result
    /// affect the caller's object.
    /// </summary>
    internal static unsafe gz* PassThroughGz(gz* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe gy* PassThroughGy(gy* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.hw* PassThroughHw(ATL.hw* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.hv* PassThroughHv(ATL.hv* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.hu* PassThroughHu(ATL.hu* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ht* PassThroughHt(ATL.ht* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.hs* PassThroughHs(ATL.hs* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.hq* PassThroughHq(ATL.hq* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.hp* PassThroughHp(ATL.hp* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ho* PassThroughHo(ATL.ho* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.hn* PassThroughHn(ATL.hn* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe hm* PassThroughHm(hm* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe hl* PassThroughHl(hl* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.il* PassThroughIl(ATL.il* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ik* PassThroughIk(ATL.ik* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ij* PassThroughIj(ATL.ij* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ii* PassThroughIi(ATL.ii* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ih* PassThroughIh(ATL.ih* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ig* PassThroughIg(ATL.ig* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ie* PassThroughIe(ATL.ie* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ic* PassThroughIc(ATL.ic* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ib* PassThroughIb(ATL.ib* methodPointer)
    {
        return methodPointer;
    }
    /// <summary>
    /// Identity for yet another pointer type; the body matches every other PassThrough method in
    /// this run.
    /// </summary>
    internal static unsafe ia* PassThroughIa(ia* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe hz* PassThroughHz(hz* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ja* PassThroughJa(ATL.ja* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.iz* PassThroughIz(ATL.iz* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.iy* PassThroughIy(ATL.iy* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ix* PassThroughIx(ATL.ix* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.iw* PassThroughIw(ATL.iw* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.iv* PassThroughIv(ATL.iv* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.iu* PassThroughIu(ATL.iu* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.it* PassThroughIt(ATL.it* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ir* PassThroughIr(ATL.ir* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe iq* PassThroughIq(iq* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ip* PassThroughIp(ip* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.jn* PassThroughJn(ATL.jn* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.jm* PassThroughJm(ATL.jm* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.jl* PassThroughJl(ATL.jl* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.jk* PassThroughJk(ATL.jk* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.jj* PassThroughJj(ATL.jj* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ji* PassThroughJi(ATL.ji* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.jh* PassThroughJh(ATL.jh* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.jg* PassThroughJg(ATL.jg* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.jf* PassThroughJf(ATL.jf* methodPointer)
    {
        return methodPointer;
    }
    /// <summary>
    /// Still an identity function: the returned value and the argument compare equal as addresses.
    /// </summary>
    internal static unsafe je* PassThroughJe(je* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe jd* PassThroughJd(jd* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ka* PassThroughKa(ATL.ka* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.jz* PassThroughJz(ATL.jz* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.jy* PassThroughJy(ATL.jy* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.jx* PassThroughJx(ATL.jx* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.jw* PassThroughJw(ATL.jw* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.jv* PassThroughJv(ATL.jv* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ju* PassThroughJu(ATL.ju* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.jt* PassThroughJt(ATL.jt* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.js* PassThroughJs(ATL.js* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe jr* PassThroughJr(jr* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe jq* PassThroughJq(jq* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.kn* PassThroughKn(ATL.kn* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.km* PassThroughKm(ATL.km* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.kl* PassThroughKl(ATL.kl* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.kk* PassThroughKk(ATL.kk* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.kj* PassThroughKj(ATL.kj* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.ki* PassThroughKi(ATL.ki* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.kh* PassThroughKh(ATL.kh* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.kg* PassThroughKg(ATL.kg* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe ATL.kf* PassThroughKf(ATL.kf* methodPointer)
    {
        return methodPointer;
    }
    /// <summary>
    /// Last pair of the identity run before the storage helpers, with the same unchanged return.
    /// </summary>
    internal static unsafe ke* PassThroughKe(ke* methodPointer)
    {
        return methodPointer;
    }
    internal static unsafe kd* PassThroughKd(kd* methodPointer)
    {
        return methodPointer;
    }
    /// <summary>
    /// Reinterprets the start of the structure as the address of an IStorage pointer stored in its
    /// first slot, so a caller can write a new interface pointer into that slot. The address itself
    /// is returned without being read, so a null argument simply yields null.
    /// </summary>
    internal static unsafe IStorage** GetStorageAddress(ATL.ku* methodPointer)
    {
        return (IStorage**)methodPointer;
    }
    /// <summary>
    /// Reads the first slot and returns the IStorage pointer it holds. Unlike GetStorageAddress,
    /// this dereferences the argument, so it needs a valid, non-null structure. A value written
    /// through GetStorageAddress is what comes back here.
    /// </summary>
    internal static unsafe IStorage* GetStorage(ATL.ku* methodPointer)
    {
        return *(IStorage**)methodPointer;
    }
    /// <summary>
    /// Zeroes the first 4 bytes of the structure as one 32-bit integer; bytes past those four are
    /// left as they were. Returning the same pointer lets the call be used inline where a kt
    /// pointer is expected.
    /// </summary>
    internal static unsafe ATL.kt* ClearKt(ATL.kt* methodPointer)
    {
        *((int*)methodPointer) = 0;
        return methodPointer;
    }


    /// <summary>
    /// DoDefault
    /// </summary>
    internal unsafe static int CKINDProductOrderNoah3Host_DoDefault(ATL.dj* @pThis, tagRECT* __unnamed000, HWND__* __unnamed001)
    {
        // Reports 0 without touching the rectangle or the window handle, so nothing is drawn or
        // sized on this path.
        return 0;
    }


    /// <summary>
    /// GetZoomedExtentsOrDefault
    /// </summary>
    internal unsafe static int CKINDProductOrderNoah3Host_GetZoomedExtentsOrDefault(ATL.dj* @pThis, tagRECT* __unnamed000, HWND__* __unnamed001)
    {
        // Returns 0 and writes nothing into the rectangle. A caller that expects extents filled in
        // keeps whatever values the rectangle already held.
        return 0;
    }


    /// <summary>
    /// DoPaint
    /// </summary>
    internal unsafe static int CKINDProductOrderNoah3Host_DoPaint(ATL.dj* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // The result starts at 0, so when the flag check below skips drawing the callback still
        // reports success.
        int cComControlBase_DoPaint = 0;
        // pThis points 128 bytes into the host object, and stepping back recovers the object's
        // start. Example: pThis at 0x2080 gives thisRef 0x2000, the flag word at 0x2048, and the
        // part handed to lyv at 0x2004. A null pThis maps to null rather than to an address below
        // zero.
        var thisRef = @pThis != null ? (CKINDProductOrderNoah3Host*)((byte*)@pThis - 128) : null;
        cComControlBase_DoPaint = 0;

        // The bit with value 8 in the 32-bit word at offset 72 gates drawing. When it is set, lyv
        // is not called and 0 is returned. Example: a word of 0x0C has the bit and skips; a word
        // of 0x04 lacks it and draws.
        if ((*((int*)((byte*)thisRef + 72)) & 8) == 0)
        {
            // lyv receives the part at offset 4, the code -4, and the caller's rectangle exactly
            // as given. The window handle parameter is not forwarded.
            cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -4, prcPosRect);
            // Keeps failure codes and folds every non-negative result to 0. Example: lyv returning
            // 1 yields 0, and returning -3 yields -3. Callers therefore only ever see 0 or a
            // negative value from this callback.
            cComControlBase_DoPaint = cComControlBase_DoPaint < 0 ? cComControlBase_DoPaint : 0;
        }

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// DoPaintInvisiblePlaceholder
    /// </summary>
    internal unsafe static int CKINDProductOrderNoah3Host_DoPaintInvisiblePlaceholder(ATL.dj* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // Same 128-byte step back as DoPaint, but no flag test follows, so lyv is reached whatever
        // the word at offset 72 holds.
        var thisRef = @pThis != null ? (CKINDProductOrderNoah3Host*)((byte*)@pThis - 128) : null;

        // Code -5 is passed here, and the sign of the result decides whether the follow-up call to
        // mlv runs.
        int cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -5, prcPosRect);
        // mlv runs only after lyv returns zero or more. On a negative result it is skipped and the
        // failure is returned as is. Example: lyv gives 2, so the result becomes 0 and mlv runs;
        // lyv gives -7, so -7 comes back and mlv does not run.
        if (cComControlBase_DoPaint >= 0)
        {
            cComControlBase_DoPaint = 0;
            mlv((ATL.CComControlBase*)((byte*)thisRef + 4));
        }

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// DoPaintNonVisiblePlaceholder
    /// </summary>
    internal unsafe static int CKINDProductOrderNoah3Host_DoPaintNonVisiblePlaceholder(ATL.dj* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // Same step back, but this variant passes code -1. It has neither a flag test nor a call
        // to mlv, and it clamps non-negative results to 0 just as DoPaint does.
        var thisRef = @pThis != null ? (CKINDProductOrderNoah3Host*)((byte*)@pThis - 128) : null;

        int cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -1, prcPosRect);
        cComControlBase_DoPaint = cComControlBase_DoPaint < 0 ? cComControlBase_DoPaint : 0;

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// Records new zoomed extents at offsets 248 and 252 of the pointer received, with no 128-byte
    /// adjustment. It returns true if width or height differs from what was stored, and the result
    /// is marshalled as a single byte. Example: stored 640 by 480, a call with 640 by 400 returns
    /// true and leaves 640 by 400; repeating that call returns false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CKINDProductOrderNoah3Host_CZoomedControl_OnSetZoomedExtents(cy* @pThis, int nWidth, int nHeight)
    {
        bool hasChanged = false;

        // Either dimension differing counts as a change; both must match for the result to stay
        // false.
        if ((nWidth != *((int*)((byte*)@pThis + 248))) || (nHeight != *((int*)((byte*)@pThis + 252))))
        {
            hasChanged = true;
        }

        *((int*)((byte*)@pThis + 248)) = nWidth;
        *((int*)((byte*)@pThis + 252)) = nHeight;

        // Both fields already hold the latest arguments even when hasChanged is false, so a
        // repeated call with the same size is harmless and reports no change.
        return hasChanged;
    }


    /// <summary>
    /// ATL_ProcessWindowMessage
    /// </summary>
    internal unsafe static int CKINDProductOrderNoah3Host_CZoomedControl_ATL_ProcessWindowMessage(cy* @pThis, uint __unnamed000, uint __unnamed001, int __unnamed002, int* bHandled)
    {
        // Returns 0 and leaves bHandled unwritten, so whatever the caller stored there before the
        // call decides whether the message counts as handled.
        return 0;
    }


    /// <summary>
    /// OnHelp
    /// </summary>
    internal unsafe static int CKINDProductOrderNoah3Host_CZoomedControl_OnHelp(cy* @pThis, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        // Show Noah3 help
        InspireBootstrapper.Instance.DisplayHelp();
        // The message values and bHandled are neither read nor written. The result is 0 once
        // DisplayHelp returns, and any exception it throws is not caught in this callback.
        return 0;
    }


    /// <summary>
    /// Hands back the same address typed as IUnknown*. No QueryInterface or AddRef is made here, so
    /// the returned pointer carries no extra reference.
    /// </summary>
    internal unsafe static IUnknown* CKINDProductOrderNoah3Host_CZoomedControl_GetAmbientPersistence(cy* @pThis)
    {
        return (IUnknown*)@pThis;
    }


    /// <summary>
    /// DoDefault
    /// </summary>
    internal unsafe static int CKINDFittingNoah3Host_DoDefault(ATL.ee* @pThis, tagRECT* __unnamed000, HWND__* __unnamed001)
    {
        // Like the DoDefault further up, this returns 0 and ignores the rectangle and window
        // handle; only the pThis type differs.
        return 0;
    }


    /// <summary>
    /// GetZoomedExtentsOrDefault
    /// </summary>
    internal unsafe static int CKINDFittingNoah3Host_GetZoomedExtentsOrDefault(ATL.ee* @pThis, tagRECT* __unnamed000, HWND__* __unnamed001)
    {
        // Returns 0 with the rectangle left unwritten, matching the earlier extents callback.
        return 0;
    }


    /// <summary>
    /// DoPaint
    /// </summary>
    internal unsafe static int CKINDFittingNoah3Host_DoPaint(ATL.ee* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // Starts at 0 so the skipped-draw branch still returns success.
        int cComControlBase_DoPaint = 0;
        // The host object begins 128 bytes before pThis here too. Example: pThis at 0x5180 gives
        // thisRef 0x5100, so the flag word sits at 0x5148 and the lyv target at 0x5104.
        var thisRef = @pThis != null ? (CKINDFittingNoah3Host*)((byte*)@pThis - 128) : null;
        cComControlBase_DoPaint = 0;

        // Drawing is skipped when the bit with value 8 at offset 72 is set. Example: a flag word
        // of 9 contains that bit, so lyv is bypassed; a word of 1 does not, so lyv runs.
        if ((*((int*)((byte*)thisRef + 72)) & 8) == 0)
        {
            // Code -4, as in the other DoPaint callbacks, with the rectangle forwarded unchanged.
            cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -4, prcPosRect);
            // Negative codes pass through and anything else becomes 0. Example: a result of 0
            // stays 0, and a result of 5 also becomes 0.
            cComControlBase_DoPaint = cComControlBase_DoPaint < 0 ? cComControlBase_DoPaint : 0;
        }

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// DoPaintInvisiblePlaceholder
    /// </summary>
    internal unsafe static int CKINDFittingNoah3Host_DoPaintInvisiblePlaceholder(ATL.ee* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // No flag check in this variant: the 128-byte step back is followed directly by the lyv
        // call.
        var thisRef = @pThis != null ? (CKINDFittingNoah3Host*)((byte*)@pThis - 128) : null;

        // Passes code -5, the same code the other invisible-placeholder callbacks use.
        int cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -5, prcPosRect);
        // Success, meaning zero or more, resets the result to 0 and then calls mlv on the same
        // part at offset 4. A failure returns the lyv code and leaves mlv uncalled.
        if (cComControlBase_DoPaint >= 0)
        {
            cComControlBase_DoPaint = 0;
            mlv((ATL.CComControlBase*)((byte*)thisRef + 4));
        }

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// DoPaintNonVisiblePlaceholder
    /// </summary>
    internal unsafe static int CKINDFittingNoah3Host_DoPaintNonVisiblePlaceholder(ATL.ee* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // Code -1 variant: only the call and the clamp, with no flag check and no mlv.
        var thisRef = @pThis != null ? (CKINDFittingNoah3Host*)((byte*)@pThis - 128) : null;

        // lyv is called with code -1 and the caller's rectangle. Example of the clamp below: a
        // result of 3 becomes 0, and a result of -1 is returned unchanged.
        int cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -1, prcPosRect);
        cComControlBase_DoPaint = cComControlBase_DoPaint < 0 ? cComControlBase_DoPaint : 0;

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// Same extents bookkeeping as the earlier OnSetZoomedExtents: the fields at 248 and 252 of the
    /// received pointer are compared, then overwritten, and the result is a one-byte bool. Example:
    /// stored 0 by 0 and a call with 300 by 200 returns true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CKINDFittingNoah3Host_CZoomedControl_OnSetZoomedExtents(cv* @pThis, int nWidth, int nHeight)
    {
        bool hasChanged = false;

        // A change in only the height, such as 300 by 200 to 300 by 150, is enough to return true.
        if ((nWidth != *((int*)((byte*)@pThis + 248))) || (nHeight != *((int*)((byte*)@pThis + 252))))
        {
            hasChanged = true;
        }

        *((int*)((byte*)@pThis + 248)) = nWidth;
        *((int*)((byte*)@pThis + 252)) = nHeight;

        // The stored pair now equals the arguments whatever the comparison found.
        return hasChanged;
    }


    /// <summary>
    /// ATL_ProcessWindowMessage
    /// </summary>
    internal unsafe static int CKINDFittingNoah3Host_CZoomedControl_ATL_ProcessWindowMessage(cv* @pThis, uint __unnamed000, uint __unnamed001, int __unnamed002, int* bHandled)
    {
        // Returns 0 without setting bHandled, like the other message callbacks.
        return 0;
    }


    /// <summary>
    /// OnHelp
    /// </summary>
    internal unsafe static int CKINDFittingNoah3Host_CZoomedControl_OnHelp(cv* @pThis, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        // Parameters and bHandled are ignored; 0 follows the DisplayHelp call.
        InspireBootstrapper.Instance.DisplayHelp();

        return 0;
    }


    internal unsafe static IUnknown* CKINDFittingNoah3Host_CZoomedControl_GetAmbientPersistence(cv* @pThis)
    {
        // Returns the incoming address cast to IUnknown*, with no interface query and no reference
        // change.
        return (IUnknown*)@pThis;
    }


    /// <summary>
    /// DoDefault
    /// </summary>
    internal unsafe static int CPrinovanGroupProductOrderNoah3Host_DoDefault(ATL.er* @pThis, tagRECT* __unnamed000, HWND__* __unnamed001)
    {
        // Returns 0 and ignores its rectangle and window arguments, mirroring the earlier
        // DoDefault callbacks.
        return 0;
    }


    /// <summary>
    /// GetZoomedExtentsOrDefault
    /// </summary>
    internal unsafe static int CPrinovanGroupProductOrderNoah3Host_GetZoomedExtentsOrDefault(ATL.er* @pThis, tagRECT* __unnamed000, HWND__* __unnamed001)
    {
        // Returns 0 and fills in no extents, leaving the rectangle as the caller passed it.
        return 0;
    }


    /// <summary>
    /// DoPaint
    /// </summary>
    internal unsafe static int CPrinovanGroupProductOrderNoah3Host_DoPaint(ATL.er* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // Default of 0 is what a skipped draw returns.
        int cComControlBase_DoPaint = 0;
        // Steps back 128 bytes from pThis to the host object; null stays null.
        var thisRef = @pThis != null ? (CPrinovanGroupProductOrderNoah3Host*)((byte*)@pThis - 128) : null;
        cComControlBase_DoPaint = 0;

        // Tests the bit with value 8 in the word at offset 72. If it is set, the callback returns
        // 0 without drawing.
        if ((*((int*)((byte*)thisRef + 72)) & 8) == 0)
        {
            // lyv gets the part at offset 4, code -4 and the rectangle.
            cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -4, prcPosRect);
            // Clamp: non-negative results collapse to 0, while failures keep their code.
            cComControlBase_DoPaint = cComControlBase_DoPaint < 0 ? cComControlBase_DoPaint : 0;
        }

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// DoPaintInvisiblePlaceholder
    /// </summary>
    internal unsafe static int CPrinovanGroupProductOrderNoah3Host_DoPaintInvisiblePlaceholder(ATL.er* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // Reaches the host object the same way, with no flag test to follow.
        var thisRef = @pThis != null ? (CPrinovanGroupProductOrderNoah3Host*)((byte*)@pThis - 128) : null;

        // Code -5; mlv depends on whether this returns a non-negative value.
        int cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -5, prcPosRect);
        // mlv runs only on success, and a failure code returns without it. Example: lyv 0 leads to
        // mlv and a result of 0.
        if (cComControlBase_DoPaint >= 0)
        {
            cComControlBase_DoPaint = 0;
            mlv((ATL.CComControlBase*)((byte*)thisRef + 4));
        }

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// DoPaintNonVisiblePlaceholder
    /// </summary>
    internal unsafe static int CPrinovanGroupProductOrderNoah3Host_DoPaintNonVisiblePlaceholder(ATL.er* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // Same 128-byte step back for the code -1 variant.
        var thisRef = @pThis != null ? (CPrinovanGroupProductOrderNoah3Host*)((byte*)@pThis - 128) : null;

        // Example of the clamp below: a result of 7 becomes 0.
        int cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -1, prcPosRect);
        cComControlBase_DoPaint = cComControlBase_DoPaint < 0 ? cComControlBase_DoPaint : 0;

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// Compares and stores extents at offsets 248 and 252 of the received pointer, returning true
    /// on any difference. Example: stored 800 by 600, a call with 1024 by 600 returns true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CPrinovanGroupProductOrderNoah3Host_CZoomedControl_OnSetZoomedExtents(cr* @pThis, int nWidth, int nHeight)
    {
        bool hasChanged = false;

        // True if either value differs from its stored counterpart.
        if ((nWidth != *((int*)((byte*)@pThis + 248))) || (nHeight != *((int*)((byte*)@pThis + 252))))
        {
            hasChanged = true;
        }

        *((int*)((byte*)@pThis + 248)) = nWidth;
        *((int*)((byte*)@pThis + 252)) = nHeight;

        // Both fields were overwritten above regardless of the outcome.
        return hasChanged;
    }


    /// <summary>
    /// ATL_ProcessWindowMessage
    /// </summary>
    internal unsafe static int CPrinovanGroupProductOrderNoah3Host_CZoomedControl_ATL_ProcessWindowMessage(cr* @pThis, uint __unnamed000, uint __unnamed001, int __unnamed002, int* bHandled)
    {
        // Returns 0 and leaves bHandled as the caller set it.
        return 0;
    }


    /// <summary>
    /// OnHelp
    /// </summary>
    internal unsafe static int CPrinovanGroupProductOrderNoah3Host_CZoomedControl_OnHelp(cr* @pThis, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        // Shows help through the shared bootstrapper instance and returns 0, ignoring the message
        // values and bHandled.
        InspireBootstrapper.Instance.DisplayHelp();

        return 0;
    }


    internal unsafe static IUnknown* CPrinovanGroupProductOrderNoah3Host_CZoomedControl_GetAmbientPersistence(cr* @pThis)
    {
        // The same address comes back typed as IUnknown*, with no AddRef here.
        return (IUnknown*)@pThis;
    }


    /// <summary>
    /// DoDefault
    /// </summary>
    internal unsafe static int CPrinovanGroupFittingNoah3Host_DoDefault(ATL.fe* @pThis, tagRECT* __unnamed000, HWND__* __unnamed001)
    {
        // Returns 0 and leaves its arguments unused, as in the other DoDefault callbacks.
        return 0;
    }


    /// <summary>
    /// GetZoomedExtentsOrDefault
    /// </summary>
    internal unsafe static int CPrinovanGroupFittingNoah3Host_GetZoomedExtentsOrDefault(ATL.fe* @pThis, tagRECT* __unnamed000, HWND__* __unnamed001)
    {
        // Returns 0 and leaves the rectangle as passed.
        return 0;
    }


    /// <summary>
    /// DoPaint
    /// </summary>
    internal unsafe static int CPrinovanGroupFittingNoah3Host_DoPaint(ATL.fe* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // 0 is the result when the flag below suppresses drawing.
        int cComControlBase_DoPaint = 0;
        // Recovers the host object 128 bytes before pThis. Example: pThis at 0x7080 gives 0x7000.
        var thisRef = @pThis != null ? (CPrinovanGroupFittingNoah3Host*)((byte*)@pThis - 128) : null;
        cComControlBase_DoPaint = 0;

        // A set bit with value 8 at offset 72 means no call to lyv. Example: a word of 0x18 has
        // it, and a word of 0x10 does not.
        if ((*((int*)((byte*)thisRef + 72)) & 8) == 0)
        {
            // Code -4 with the part at offset 4 and the unchanged rectangle.
            cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -4, prcPosRect);
            // Only negative results survive, and every other result reads as 0.
            cComControlBase_DoPaint = cComControlBase_DoPaint < 0 ? cComControlBase_DoPaint : 0;
        }

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// DoPaintInvisiblePlaceholder
    /// </summary>
    internal unsafe static int CPrinovanGroupFittingNoah3Host_DoPaintInvisiblePlaceholder(ATL.fe* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // 128-byte step back with no flag gate in this variant.
        var thisRef = @pThis != null ? (CPrinovanGroupFittingNoah3Host*)((byte*)@pThis - 128) : null;

        // Code -5, and the sign of the result controls mlv.
        int cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -5, prcPosRect);
        // On zero or more, the result is set to 0 and mlv follows; on a negative value, that value
        // is returned and mlv is skipped.
        if (cComControlBase_DoPaint >= 0)
        {
            cComControlBase_DoPaint = 0;
            mlv((ATL.CComControlBase*)((byte*)thisRef + 4));
        }

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// DoPaintNonVisiblePlaceholder
    /// </summary>
    internal unsafe static int CPrinovanGroupFittingNoah3Host_DoPaintNonVisiblePlaceholder(ATL.fe* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // Same step back for the code -1 callback.
        var thisRef = @pThis != null ? (CPrinovanGroupFittingNoah3Host*)((byte*)@pThis - 128) : null;

        // Code -1, then the usual clamp to 0 for non-negative results.
        int cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -1, prcPosRect);
        cComControlBase_DoPaint = cComControlBase_DoPaint < 0 ? cComControlBase_DoPaint : 0;

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// Extents stored at offsets 248 and 252 of the received pointer; the one-byte result is true
    /// on any change. Example: stored 320 by 240 and called again with 320 by 240, it returns
    /// false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CPrinovanGroupFittingNoah3Host_CZoomedControl_OnSetZoomedExtents(co* @pThis, int nWidth, int nHeight)
    {
        bool hasChanged = false;

        // Both dimensions must match for false.
        if ((nWidth != *((int*)((byte*)@pThis + 248))) || (nHeight != *((int*)((byte*)@pThis + 252))))
        {
            hasChanged = true;
        }

        *((int*)((byte*)@pThis + 248)) = nWidth;
        *((int*)((byte*)@pThis + 252)) = nHeight;

        // Fields hold the new values whether or not a change was reported.
        return hasChanged;
    }


    /// <summary>
    /// ATL_ProcessWindowMessage
    /// </summary>
    internal unsafe static int CPrinovanGroupFittingNoah3Host_CZoomedControl_ATL_ProcessWindowMessage(co* @pThis, uint __unnamed000, uint __unnamed001, int __unnamed002, int* bHandled)
    {
        // 0 with bHandled untouched.
        return 0;
    }


    /// <summary>
    /// OnHelp
    /// </summary>
    internal unsafe static int CPrinovanGroupFittingNoah3Host_CZoomedControl_OnHelp(co* @pThis, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        // Displays help and returns 0; no parameter is read.
        InspireBootstrapper.Instance.DisplayHelp();

        return 0;
    }


    internal unsafe static IUnknown* CPrinovanGroupFittingNoah3Host_CZoomedControl_GetAmbientPersistence(co* @pThis)
    {
        // Returns pThis as IUnknown*, unchanged as an address.
        return (IUnknown*)@pThis;
    }


    /// <summary>
    /// DoDefault
    /// </summary>
    internal unsafe static int CLanraVelGeneralProductOrderNoah3Host_DoDefault(ATL.fr* @pThis, tagRECT* __unnamed000, HWND__* __unnamed001)
    {
        // Returns 0 with its arguments unused.
        return 0;
    }


    /// <summary>
    /// GetZoomedExtentsOrDefault
    /// </summary>
    internal unsafe static int CLanraVelGeneralProductOrderNoah3Host_GetZoomedExtentsOrDefault(ATL.fr* @pThis, tagRECT* __unnamed000, HWND__* __unnamed001)
    {
        // Returns 0 and writes no extents.
        return 0;
    }


    /// <summary>
    /// DoPaint
    /// </summary>
    internal unsafe static int CLanraVelGeneralProductOrderNoah3Host_DoPaint(ATL.fr* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // 0 stands when drawing is suppressed.
        int cComControlBase_DoPaint = 0;
        // Declares the host pointer type explicitly, but the computation matches the other
        // callbacks: pThis minus 128 bytes, or null.
        CLanraVelGeneralProductOrderNoah3Host* thisRef = @pThis != null ? (CLanraVelGeneralProductOrderNoah3Host*)((byte*)@pThis - 128) : null;
        cComControlBase_DoPaint = 0;

        // Bit value 8 at offset 72 set means skip lyv and return 0.
        if ((*((int*)((byte*)thisRef + 72)) & 8) == 0)
        {
            // Code -4 call on the part at offset 4.
            cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -4, prcPosRect);
            // Clamp to 0 unless negative. Example: 4 becomes 0.
            cComControlBase_DoPaint = cComControlBase_DoPaint < 0 ? cComControlBase_DoPaint : 0;
        }

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// DoPaintInvisiblePlaceholder
    /// </summary>
    internal unsafe static int CLanraVelGeneralProductOrderNoah3Host_DoPaintInvisiblePlaceholder(ATL.fr* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // Same explicit host pointer, 128 bytes before pThis.
        CLanraVelGeneralProductOrderNoah3Host* thisRef = @pThis != null ? (CLanraVelGeneralProductOrderNoah3Host*)((byte*)@pThis - 128) : null;

        // Code -5; only a non-negative result leads on to mlv.
        int cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -5, prcPosRect);
        // Example: lyv 1 gives a result of 0 after mlv runs; lyv -2 returns -2 without mlv.
        if (cComControlBase_DoPaint >= 0)
        {
            cComControlBase_DoPaint = 0;
            mlv((ATL.CComControlBase*)((byte*)thisRef + 4));
        }

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// DoPaintNonVisiblePlaceholder
    /// </summary>
    internal unsafe static int CLanraVelGeneralProductOrderNoah3Host_DoPaintNonVisiblePlaceholder(ATL.fr* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // Code -1 variant reached through the same step back.
        CLanraVelGeneralProductOrderNoah3Host* thisRef = @pThis != null ? (CLanraVelGeneralProductOrderNoah3Host*)((byte*)@pThis - 128) : null;

        // Forwards the rectangle with code -1; the clamp follows.
        int cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -1, prcPosRect);
        cComControlBase_DoPaint = cComControlBase_DoPaint < 0 ? cComControlBase_DoPaint : 0;

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// Same extents logic at offsets 248 and 252. Example: stored 100 by 100, a call with 100 by
    /// 120 returns true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CLanraVelGeneralProductOrderNoah3Host_CZoomedControl_OnSetZoomedExtents(cl* @pThis, int nWidth, int nHeight)
    {
        bool hasChanged = false;
        // A difference in either dimension marks a change.
        if ((nWidth != *((int*)((byte*)@pThis + 248))) || (nHeight != *((int*)((byte*)@pThis + 252))))
        {
            hasChanged = true;
        }
        *((int*)((byte*)@pThis + 248)) = nWidth;
        *((int*)((byte*)@pThis + 252)) = nHeight;

        // Stored values now equal the arguments.
        return hasChanged;
    }


    /// <summary>
    /// ATL_ProcessWindowMessage
    /// </summary>
    internal unsafe static int CLanraVelGeneralProductOrderNoah3Host_CZoomedControl_ATL_ProcessWindowMessage(cl* @pThis, uint __unnamed000, uint __unnamed001, int __unnamed002, int* bHandled)
    {
        // 0 with bHandled left as it was.
        return 0;
    }


    /// <summary>
    /// OnHelp
    /// </summary>
    internal unsafe static int CLanraVelGeneralProductOrderNoah3Host_CZoomedControl_OnHelp(cl* @pThis, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        // Help display with a 0 result; the parameters are unused.
        InspireBootstrapper.Instance.DisplayHelp();

        return 0;
    }


    internal unsafe static IUnknown* CLanraVelGeneralProductOrderNoah3Host_CZoomedControl_GetAmbientPersistence(cl* @pThis)
    {
        // Same address, typed as IUnknown*.
        return (IUnknown*)@pThis;
    }


    /// <summary>
    /// DoDefault
    /// </summary>
    internal unsafe static int CLanraVelGeneralFittingNoah3Host_DoDefault(ATL.ge* @pThis, tagRECT* __unnamed000, HWND__* __unnamed001)
    {
        // 0, with the rectangle and window unused.
        return 0;
    }


    /// <summary>
    /// GetZoomedExtentsOrDefault
    /// </summary>
    internal unsafe static int CLanraVelGeneralFittingNoah3Host_GetZoomedExtentsOrDefault(ATL.ge* @pThis, tagRECT* __unnamed000, HWND__* __unnamed001)
    {
        // 0, with the rectangle unwritten.
        return 0;
    }


    /// <summary>
    /// DoPaint
    /// </summary>
    internal unsafe static int CLanraVelGeneralFittingNoah3Host_DoPaint(ATL.ge* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // Default 0 covers the skipped-draw path.
        int cComControlBase_DoPaint = 0;
        // Host object 128 bytes before pThis, or null when pThis is null.
        var thisRef = @pThis != null ? (CLanraVelGeneralFittingNoah3Host*)((byte*)@pThis - 128) : null;
        cComControlBase_DoPaint = 0;

        // Skips lyv when the bit with value 8 at offset 72 is set.
        if ((*((int*)((byte*)thisRef + 72)) & 8) == 0)
        {
            // Code -4 on the part at offset 4, with the rectangle passed through.
            cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -4, prcPosRect);
            // Non-negative results read as 0.
            cComControlBase_DoPaint = cComControlBase_DoPaint < 0 ? cComControlBase_DoPaint : 0;
        }

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// DoPaintInvisiblePlaceholder
    /// </summary>
    internal unsafe static int CLanraVelGeneralFittingNoah3Host_DoPaintInvisiblePlaceholder(ATL.ge* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // Step back without a flag test.
        var thisRef = @pThis != null ? (CLanraVelGeneralFittingNoah3Host*)((byte*)@pThis - 128) : null;

        // Code -5 decides whether mlv follows.
        int cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -5, prcPosRect);
        // mlv runs after a non-negative lyv result and the result becomes 0; a negative result is
        // returned alone.
        if (cComControlBase_DoPaint >= 0)
        {
            cComControlBase_DoPaint = 0;
            mlv((ATL.CComControlBase*)((byte*)thisRef + 4));
        }

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// DoPaintNonVisiblePlaceholder
    /// </summary>
    internal unsafe static int CLanraVelGeneralFittingNoah3Host_DoPaintNonVisiblePlaceholder(ATL.ge* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // Code -1 variant reached by the same 128-byte step back.
        var thisRef = @pThis != null ? (CLanraVelGeneralFittingNoah3Host*)((byte*)@pThis - 128) : null;

        // Example of the clamp below: 0 stays 0, and -6 stays -6.
        int cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -1, prcPosRect);
        cComControlBase_DoPaint = cComControlBase_DoPaint < 0 ? cComControlBase_DoPaint : 0;

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// Compares and overwrites the pair at offsets 248 and 252, returning a one-byte true on any
    /// change.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CLanraVelGeneralFittingNoah3Host_CZoomedControl_OnSetZoomedExtents(ci* @pThis, int nWidth, int nHeight)
    {
        bool hasChanged = false;

        // Either differing dimension sets the flag.
        if ((nWidth != *((int*)((byte*)@pThis + 248))) || (nHeight != *((int*)((byte*)@pThis + 252))))
        {
            hasChanged = true;
        }

        *((int*)((byte*)@pThis + 248)) = nWidth;
        *((int*)((byte*)@pThis + 252)) = nHeight;

        // Latest arguments are stored even when false is returned.
        return hasChanged;
    }


    /// <summary>
    /// ATL_ProcessWindowMessage
    /// </summary>
    internal unsafe static int CLanraVelGeneralFittingNoah3Host_CZoomedControl_ATL_ProcessWindowMessage(ci* @pThis, uint __unnamed000, uint __unnamed001, int __unnamed002, int* bHandled)
    {
        // 0 with bHandled untouched.
        return 0;
    }


    /// <summary>
    /// OnHelp
    /// </summary>
    internal unsafe static int CLanraVelGeneralFittingNoah3Host_CZoomedControl_OnHelp(ci* @pThis, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        // Help is displayed, then 0 is returned; the message values are ignored.
        InspireBootstrapper.Instance.DisplayHelp();

        return 0;
    }


    internal unsafe static IUnknown* CLanraVelGeneralFittingNoah3Host_CZoomedControl_GetAmbientPersistence(ci* @pThis)
    {
        // The incoming address returned as IUnknown*.
        return (IUnknown*)@pThis;
    }


    /// <summary>
    /// DoDefault
    /// </summary>
    internal unsafe static int CSyleDorProductOrderNoah3Host_DoDefault(ATL.gr* @pThis, tagRECT* __unnamed000, HWND__* __unnamed001)
    {
        // Returns 0 and does nothing else.
        return 0;
    }


    /// <summary>
    /// GetZoomedExtentsOrDefault
    /// </summary>
    internal unsafe static int CSyleDorProductOrderNoah3Host_GetZoomedExtentsOrDefault(ATL.gr* @pThis, tagRECT* __unnamed000, HWND__* __unnamed001)
    {
        // Returns 0; the rectangle is not filled.
        return 0;
    }


    /// <summary>
    /// DoPaint
    /// </summary>
    internal unsafe static int CSyleDorProductOrderNoah3Host_DoPaint(ATL.gr* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // 0 is kept if drawing is skipped.
        int cComControlBase_DoPaint = 0;
        // Host object located 128 bytes before pThis.
        var thisRef = @pThis != null ? (CSyleDorProductOrderNoah3Host*)((byte*)@pThis - 128) : null;
        cComControlBase_DoPaint = 0;

        // Bit value 8 at offset 72 suppresses the lyv call. Example: a word of 8 skips, and a word
        // of 0 draws.
        if ((*((int*)((byte*)thisRef + 72)) & 8) == 0)
        {
            // Code -4, the part at offset 4, and the caller's rectangle.
            cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -4, prcPosRect);
            // Failures pass through and successes become 0.
            cComControlBase_DoPaint = cComControlBase_DoPaint < 0 ? cComControlBase_DoPaint : 0;
        }

        return cComControlBase_DoPaint;
    }


    /// <summary>
    /// DoPaintInvisiblePlaceholder
    /// </summary>
    internal unsafe static int CSyleDorProductOrderNoah3Host_DoPaintInvisiblePlaceholder(ATL.gr* @pThis, tagRECT* prcPosRect, HWND__* __unnamed001)
    {
        // Step back 128 bytes with no flag test.
        var thisRef = @pThis != null ? (CSyleDorProductOrderNoah3Host*)((byte*)@pThis - 128) : null;

        // Code -5; the result decides whether mlv is called.
        int cComControlBase_DoPaint = lyv((ATL.CComControlBase*)((byte*)thisRef + 4), -5, prcPosRect);
        // Zero or more leads to a result of 0 followed by mlv; a negative value is returned and
        // mlv is not called.
        if (cComControlBase_DoPaint >= 0)
        {
            cComControlBase_DoPaint = 0;
            mlv((ATL.CComControlBase*)((byte*)thisRef + 4));
        }

        return cComControlBase_DoPaint;
    }
}
