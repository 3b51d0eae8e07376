/*
 * Static helpers behind several in-place control hosts and their class-factory objects, all
 * working on raw pointers at fixed byte offsets. The verb handlers subtract 128 from an interface
 * pointer to reach its owning object and add 4 to reach the control base. They pass a verb number
 * to lyv and fold its code into either 0 or a negative failure. Size, message, help and identity
 * helpers repeat once per host type. The rest are wrapper accessors, string-length helpers, a
 * critical-section initializer and counters that read and write 32-bit fields in place, so all
 * state lives in the memory the caller passes.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Show verb for ATL.gr. The interface sits 128 bytes into its owner, and the control base sits
    /// 4 bytes past the owner's start. That base goes to lyv with verb -1, and the rectangle is
    /// forwarded unchanged. hwndParent is not read on this path.
    /// </summary>
    internal static unsafe int DoVerbShow(ATL.gr* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr = lyv((ATL.CComControlBase*)(owner + 4), -1, prcPosRect);
        int result;
        // Only negative codes, which mark failure, survive as they are. Any non-negative code,
        // such as 1, is reported as 0.
        if (hr < 0) {
            result = hr;
        } else {
            result = 0;
        }
        hr = result;
        return hr;
    }
    /// <summary>
    /// Stores the new size at offsets 248 and 252 and returns whether it differs from what was
    /// there. Example: with 100 by 50 stored, a call with 100 and 60 returns true and stores 100 by
    /// 60, and repeating that call returns false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool UpdateSize(ce* self, int nWidth, int nHeight)
    {
        bool changed = false;
        // A difference in either dimension is enough. The stores below run even when nothing
        // changed and then write the same values back.
        if (nWidth != *(int*)((byte*)self + 248) || nHeight != *(int*)((byte*)self + 252)) {
            changed = true;
        }
        *(int*)((byte*)self + 248) = nWidth;
        *(int*)((byte*)self + 252) = nHeight;
        return changed;
    }
    /// <summary>
    /// Returns 0 and never writes bHandled, so the handled flag keeps whatever the caller set
    /// before dispatch.
    /// </summary>
    internal static unsafe int OnDefaultMessage(ce* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        return 0;
    }
    /// <summary>
    /// Opens help through the bootstrapper's shared Instance whatever the message arguments hold,
    /// then returns 0. bHandled is left untouched.
    /// </summary>
    internal static unsafe int OnHelp(ce* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        Zenrovio.Inspire.Host.Common.InspireBootstrapper.Instance.DisplayHelp();
        return 0;
    }
    /// <summary>
    /// Returns the same address typed as IUnknown. No reference is added, so the caller gains no
    /// count to release.
    /// </summary>
    internal static unsafe IUnknown* GetUnknown(ce* self)
    {
        return (IUnknown*)self;
    }
    /// <summary>
    /// Discard-undo has no effect and reports success.
    /// </summary>
    internal static unsafe int DoVerbDiscardUndo(ATL.he* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        return 0;
    }
    /// <summary>
    /// The open verb does nothing here and reports 0.
    /// </summary>
    internal static unsafe int DoVerbOpen(ATL.he* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        return 0;
    }
    /// <summary>
    /// UI-activate verb: recovers the owner 128 bytes before self and tests bit 8 of the 32-bit
    /// field at offset 72. Only when that bit is clear is lyv called with verb -4 on the base 4
    /// bytes into the owner.
    /// </summary>
    internal static unsafe int DoVerbUIActivate(ATL.he* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        int hr;
        CSyleDorFittingNoah3Host* host;
        if (self != null) {
            host = (CSyleDorFittingNoah3Host*)((byte*)self - 128);
        } else {
            host = null;
        }
        hr = 0;
        // A field value of 4 leaves bit 8 clear, so activation proceeds. A value of 8 or 12 sets
        // it, so no call is made and the initial 0 is returned.
        if ((*(int*)((byte*)host + 72) & 8) == 0) {
            hr = lyv((ATL.CComControlBase*)((byte*)host + 4), -4, prcPosRect);
            int result;
            // Same folding as the show verb: a negative code passes through and anything else
            // becomes 0.
            if (hr < 0) {
                result = hr;
            } else {
                result = 0;
            }
            hr = result;
        }
        return hr;
    }
    /// <summary>
    /// In-place activation: lyv gets verb -5 on the control base, and mlv runs on that same base
    /// only after lyv succeeds.
    /// </summary>
    internal static unsafe int DoVerbInPlaceActivate(ATL.he* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr;
        CSyleDorFittingNoah3Host* host = (CSyleDorFittingNoah3Host*)(owner + 4);
        hr = lyv((ATL.CComControlBase*)host, -5, prcPosRect);
        // The check precedes mlv, so a failed activation returns its negative code and mlv is
        // never reached. When mlv does run, its outcome does not change the 0 returned.
        if (hr >= 0) {
            hr = 0;
            mlv((ATL.CComControlBase*)host);
        }
        return hr;
    }
    /// <summary>
    /// Show verb for this host type, matching the ATL.gr version: verb -1 on owner plus 4, with the
    /// result folded to 0 or a negative code.
    /// </summary>
    internal static unsafe int DoVerbShow(ATL.he* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr = lyv((ATL.CComControlBase*)(owner + 4), -1, prcPosRect);
        int result;
        if (hr < 0) {
            result = hr;
        } else {
            result = 0;
        }
        hr = result;
        return hr;
    }
    /// <summary>
    /// Same width and height bookkeeping at offsets 248 and 252, for the next host type.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool UpdateSize(cb* self, int nWidth, int nHeight)
    {
        bool changed = false;
        if (nWidth != *(int*)((byte*)self + 248) || nHeight != *(int*)((byte*)self + 252)) {
            changed = true;
        }
        *(int*)((byte*)self + 248) = nWidth;
        *(int*)((byte*)self + 252) = nHeight;
        return changed;
    }
    /// <summary>
    /// No handling: returns 0 and leaves bHandled as the caller set it.
    /// </summary>
    internal static unsafe int OnDefaultMessage(cb* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        return 0;
    }
    /// <summary>
    /// Shows help through the shared bootstrapper instance and returns 0.
    /// </summary>
    internal static unsafe int OnHelp(cb* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        Zenrovio.Inspire.Host.Common.InspireBootstrapper.Instance.DisplayHelp();
        return 0;
    }
    /// <summary>
    /// Identity cast to IUnknown with no reference added.
    /// </summary>
    internal static unsafe IUnknown* GetUnknown(cb* self)
    {
        return (IUnknown*)self;
    }
    /// <summary>
    /// Discard-undo is a successful no-op for this host type.
    /// </summary>
    internal static unsafe int DoVerbDiscardUndo(ATL.hs* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        return 0;
    }
    /// <summary>
    /// Open is a successful no-op as well.
    /// </summary>
    internal static unsafe int DoVerbOpen(ATL.hs* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        return 0;
    }
    /// <summary>
    /// UI activation for the next host: bit 8 of the field at offset 72 in the recovered owner
    /// gates the lyv call with verb -4.
    /// </summary>
    internal static unsafe int DoVerbUIActivate(ATL.hs* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        int hr;
        CBrarilioProductOrderNoah3Host* host;
        if (self != null) {
            host = (CBrarilioProductOrderNoah3Host*)((byte*)self - 128);
        } else {
            host = null;
        }
        hr = 0;
        if ((*(int*)((byte*)host + 72) & 8) == 0) {
            hr = lyv((ATL.CComControlBase*)((byte*)host + 4), -4, prcPosRect);
            int result;
            // A negative code is returned as is, and success of any kind becomes 0.
            if (hr < 0) {
                result = hr;
            } else {
                result = 0;
            }
            hr = result;
        }
        return hr;
    }
    /// <summary>
    /// lyv with verb -5 first, then mlv only if that succeeded. The return value is lyv's failure
    /// code or 0.
    /// </summary>
    internal static unsafe int DoVerbInPlaceActivate(ATL.hs* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr;
        CBrarilioProductOrderNoah3Host* host = (CBrarilioProductOrderNoah3Host*)(owner + 4);
        hr = lyv((ATL.CComControlBase*)host, -5, prcPosRect);
        if (hr >= 0) {
            hr = 0;
            mlv((ATL.CComControlBase*)host);
        }
        return hr;
    }
    /// <summary>
    /// Show verb: owner recovered by subtracting 128, base at plus 4, verb -1, and the result
    /// folded.
    /// </summary>
    internal static unsafe int DoVerbShow(ATL.hs* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr = lyv((ATL.CComControlBase*)(owner + 4), -1, prcPosRect);
        int result;
        if (hr < 0) {
            result = hr;
        } else {
            result = 0;
        }
        hr = result;
        return hr;
    }
    /// <summary>
    /// Compares and overwrites the stored size at offsets 248 and 252, returning true when either
    /// value changed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool UpdateSize(bx* self, int nWidth, int nHeight)
    {
        bool changed = false;
        if (nWidth != *(int*)((byte*)self + 248) || nHeight != *(int*)((byte*)self + 252)) {
            changed = true;
        }
        *(int*)((byte*)self + 248) = nWidth;
        *(int*)((byte*)self + 252) = nHeight;
        return changed;
    }
    /// <summary>
    /// Returns 0 without touching bHandled.
    /// </summary>
    internal static unsafe int OnDefaultMessage(bx* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        return 0;
    }
    /// <summary>
    /// Help request: calls DisplayHelp on the shared instance and reports 0.
    /// </summary>
    internal static unsafe int OnHelp(bx* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        Zenrovio.Inspire.Host.Common.InspireBootstrapper.Instance.DisplayHelp();
        return 0;
    }
    /// <summary>
    /// Same address returned as IUnknown, with no count change.
    /// </summary>
    internal static unsafe IUnknown* GetUnknown(bx* self)
    {
        return (IUnknown*)self;
    }
    /// <summary>
    /// No undo state is discarded; 0 is returned.
    /// </summary>
    internal static unsafe int DoVerbDiscardUndo(ATL.ih* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        return 0;
    }
    /// <summary>
    /// Open verb: nothing done, 0 returned.
    /// </summary>
    internal static unsafe int DoVerbOpen(ATL.ih* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        return 0;
    }
    /// <summary>
    /// Activation runs only while bit 8 at owner offset 72 is clear; otherwise the method returns 0
    /// at once.
    /// </summary>
    internal static unsafe int DoVerbUIActivate(ATL.ih* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        int hr;
        CBrarilioFittingNoah3Host* host;
        if (self != null) {
            host = (CBrarilioFittingNoah3Host*)((byte*)self - 128);
        } else {
            host = null;
        }
        hr = 0;
        if ((*(int*)((byte*)host + 72) & 8) == 0) {
            hr = lyv((ATL.CComControlBase*)((byte*)host + 4), -4, prcPosRect);
            int result;
            if (hr < 0) {
                result = hr;
            } else {
                result = 0;
            }
            hr = result;
        }
        return hr;
    }
    /// <summary>
    /// In-place activation with verb -5, followed by mlv on success only.
    /// </summary>
    internal static unsafe int DoVerbInPlaceActivate(ATL.ih* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr;
        CBrarilioFittingNoah3Host* host = (CBrarilioFittingNoah3Host*)(owner + 4);
        hr = lyv((ATL.CComControlBase*)host, -5, prcPosRect);
        if (hr >= 0) {
            hr = 0;
            mlv((ATL.CComControlBase*)host);
        }
        return hr;
    }
    /// <summary>
    /// Show verb with -1 on the base 4 bytes into the owner.
    /// </summary>
    internal static unsafe int DoVerbShow(ATL.ih* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr = lyv((ATL.CComControlBase*)(owner + 4), -1, prcPosRect);
        int result;
        if (hr < 0) {
            result = hr;
        } else {
            result = 0;
        }
        hr = result;
        return hr;
    }
    /// <summary>
    /// Size update for this host type. Equal inputs return false but are still written back.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool UpdateSize(bu* self, int nWidth, int nHeight)
    {
        bool changed = false;
        if (nWidth != *(int*)((byte*)self + 248) || nHeight != *(int*)((byte*)self + 252)) {
            changed = true;
        }
        *(int*)((byte*)self + 248) = nWidth;
        *(int*)((byte*)self + 252) = nHeight;
        return changed;
    }
    /// <summary>
    /// Unhandled messages yield 0 here.
    /// </summary>
    internal static unsafe int OnDefaultMessage(bu* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        return 0;
    }
    /// <summary>
    /// Opens help regardless of wParam and lParam.
    /// </summary>
    internal static unsafe int OnHelp(bu* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        Zenrovio.Inspire.Host.Common.InspireBootstrapper.Instance.DisplayHelp();
        return 0;
    }
    /// <summary>
    /// Returns self as IUnknown.
    /// </summary>
    internal static unsafe IUnknown* GetUnknown(bu* self)
    {
        return (IUnknown*)self;
    }
    /// <summary>
    /// Successful no-op.
    /// </summary>
    internal static unsafe int DoVerbDiscardUndo(ATL.iw* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        return 0;
    }
    /// <summary>
    /// Successful no-op.
    /// </summary>
    internal static unsafe int DoVerbOpen(ATL.iw* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        return 0;
    }
    /// <summary>
    /// UI activation gated by bit 8 of the field at offset 72.
    /// </summary>
    internal static unsafe int DoVerbUIActivate(ATL.iw* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        int hr;
        CTaldaVanProductOrderNoah3Host* host;
        if (self != null) {
            host = (CTaldaVanProductOrderNoah3Host*)((byte*)self - 128);
        } else {
            host = null;
        }
        hr = 0;
        if ((*(int*)((byte*)host + 72) & 8) == 0) {
            hr = lyv((ATL.CComControlBase*)((byte*)host + 4), -4, prcPosRect);
            int result;
            if (hr < 0) {
                result = hr;
            } else {
                result = 0;
            }
            hr = result;
        }
        return hr;
    }
    /// <summary>
    /// Verb -5 then mlv, with mlv skipped whenever the lyv code is negative.
    /// </summary>
    internal static unsafe int DoVerbInPlaceActivate(ATL.iw* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr;
        CTaldaVanProductOrderNoah3Host* host = (CTaldaVanProductOrderNoah3Host*)(owner + 4);
        hr = lyv((ATL.CComControlBase*)host, -5, prcPosRect);
        if (hr >= 0) {
            hr = 0;
            mlv((ATL.CComControlBase*)host);
        }
        return hr;
    }
    /// <summary>
    /// Verb -1, with the code folded to 0 unless it is negative.
    /// </summary>
    internal static unsafe int DoVerbShow(ATL.iw* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr = lyv((ATL.CComControlBase*)(owner + 4), -1, prcPosRect);
        int result;
        if (hr < 0) {
            result = hr;
        } else {
            result = 0;
        }
        hr = result;
        return hr;
    }
    /// <summary>
    /// Records width at 248 and height at 252, and reports whether either one changed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool UpdateSize(br* self, int nWidth, int nHeight)
    {
        bool changed = false;
        if (nWidth != *(int*)((byte*)self + 248) || nHeight != *(int*)((byte*)self + 252)) {
            changed = true;
        }
        *(int*)((byte*)self + 248) = nWidth;
        *(int*)((byte*)self + 252) = nHeight;
        return changed;
    }
    /// <summary>
    /// Returns 0 and leaves the handled flag alone.
    /// </summary>
    internal static unsafe int OnDefaultMessage(br* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        return 0;
    }
    /// <summary>
    /// Help through the shared bootstrapper instance.
    /// </summary>
    internal static unsafe int OnHelp(br* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        Zenrovio.Inspire.Host.Common.InspireBootstrapper.Instance.DisplayHelp();
        return 0;
    }
    /// <summary>
    /// Unadjusted cast to IUnknown.
    /// </summary>
    internal static unsafe IUnknown* GetUnknown(br* self)
    {
        return (IUnknown*)self;
    }
    /// <summary>
    /// Nothing to discard; 0.
    /// </summary>
    internal static unsafe int DoVerbDiscardUndo(ATL.jj* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        return 0;
    }
    /// <summary>
    /// Nothing to open; 0.
    /// </summary>
    internal static unsafe int DoVerbOpen(ATL.jj* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        return 0;
    }
    /// <summary>
    /// Bit 8 set at offset 72 means no lyv call and a result of 0.
    /// </summary>
    internal static unsafe int DoVerbUIActivate(ATL.jj* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        int hr;
        CTaldaVanFittingNoah3Host* host;
        if (self != null) {
            host = (CTaldaVanFittingNoah3Host*)((byte*)self - 128);
        } else {
            host = null;
        }
        hr = 0;
        if ((*(int*)((byte*)host + 72) & 8) == 0) {
            hr = lyv((ATL.CComControlBase*)((byte*)host + 4), -4, prcPosRect);
            int result;
            if (hr < 0) {
                result = hr;
            } else {
                result = 0;
            }
            hr = result;
        }
        return hr;
    }
    /// <summary>
    /// Activation with verb -5. mlv is reached only after a non-negative code, which is then
    /// reported as 0.
    /// </summary>
    internal static unsafe int DoVerbInPlaceActivate(ATL.jj* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr;
        CTaldaVanFittingNoah3Host* host = (CTaldaVanFittingNoah3Host*)(owner + 4);
        hr = lyv((ATL.CComControlBase*)host, -5, prcPosRect);
        if (hr >= 0) {
            hr = 0;
            mlv((ATL.CComControlBase*)host);
        }
        return hr;
    }
    /// <summary>
    /// Show: verb -1 on owner plus 4, folded result.
    /// </summary>
    internal static unsafe int DoVerbShow(ATL.jj* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr = lyv((ATL.CComControlBase*)(owner + 4), -1, prcPosRect);
        int result;
        if (hr < 0) {
            result = hr;
        } else {
            result = 0;
        }
        hr = result;
        return hr;
    }
    /// <summary>
    /// Width and height compare and store at offsets 248 and 252.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool UpdateSize(bo* self, int nWidth, int nHeight)
    {
        bool changed = false;
        if (nWidth != *(int*)((byte*)self + 248) || nHeight != *(int*)((byte*)self + 252)) {
            changed = true;
        }
        *(int*)((byte*)self + 248) = nWidth;
        *(int*)((byte*)self + 252) = nHeight;
        return changed;
    }
    /// <summary>
    /// Default handler returns 0.
    /// </summary>
    internal static unsafe int OnDefaultMessage(bo* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        return 0;
    }
    /// <summary>
    /// Displays help and returns 0.
    /// </summary>
    internal static unsafe int OnHelp(bo* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        Zenrovio.Inspire.Host.Common.InspireBootstrapper.Instance.DisplayHelp();
        return 0;
    }
    /// <summary>
    /// Identity cast, no reference.
    /// </summary>
    internal static unsafe IUnknown* GetUnknown(bo* self)
    {
        return (IUnknown*)self;
    }
    /// <summary>
    /// No-op reporting success.
    /// </summary>
    internal static unsafe int DoVerbDiscardUndo(ATL.jw* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        return 0;
    }
    /// <summary>
    /// No-op reporting success.
    /// </summary>
    internal static unsafe int DoVerbOpen(ATL.jw* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        return 0;
    }
    /// <summary>
    /// lyv with verb -4, called only while bit 8 of the offset-72 field is clear.
    /// </summary>
    internal static unsafe int DoVerbUIActivate(ATL.jw* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        int hr;
        CZenrovioProductOrderNoah3Host* host;
        if (self != null) {
            host = (CZenrovioProductOrderNoah3Host*)((byte*)self - 128);
        } else {
            host = null;
        }
        hr = 0;
        if ((*(int*)((byte*)host + 72) & 8) == 0) {
            hr = lyv((ATL.CComControlBase*)((byte*)host + 4), -4, prcPosRect);
            int result;
            if (hr < 0) {
                result = hr;
            } else {
                result = 0;
            }
            hr = result;
        }
        return hr;
    }
    /// <summary>
    /// In-place activation: lyv with -5, then mlv on success.
    /// </summary>
    internal static unsafe int DoVerbInPlaceActivate(ATL.jw* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr;
        CZenrovioProductOrderNoah3Host* host = (CZenrovioProductOrderNoah3Host*)(owner + 4);
        hr = lyv((ATL.CComControlBase*)host, -5, prcPosRect);
        if (hr >= 0) {
            hr = 0;
            mlv((ATL.CComControlBase*)host);
        }
        return hr;
    }
    /// <summary>
    /// Show verb with -1, its code folded to 0 or a negative value.
    /// </summary>
    internal static unsafe int DoVerbShow(ATL.jw* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr = lyv((ATL.CComControlBase*)(owner + 4), -1, prcPosRect);
        int result;
        if (hr < 0) {
            result = hr;
        } else {
            result = 0;
        }
        hr = result;
        return hr;
    }
    /// <summary>
    /// Size bookkeeping at 248 and 252. The result is true only when a dimension moved.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool UpdateSize(bl* self, int nWidth, int nHeight)
    {
        bool changed = false;
        if (nWidth != *(int*)((byte*)self + 248) || nHeight != *(int*)((byte*)self + 252)) {
            changed = true;
        }
        *(int*)((byte*)self + 248) = nWidth;
        *(int*)((byte*)self + 252) = nHeight;
        return changed;
    }
    /// <summary>
    /// Returns 0; bHandled is untouched.
    /// </summary>
    internal static unsafe int OnDefaultMessage(bl* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        return 0;
    }
    /// <summary>
    /// Help request routed to the shared instance.
    /// </summary>
    internal static unsafe int OnHelp(bl* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        Zenrovio.Inspire.Host.Common.InspireBootstrapper.Instance.DisplayHelp();
        return 0;
    }
    /// <summary>
    /// Self returned as IUnknown.
    /// </summary>
    internal static unsafe IUnknown* GetUnknown(bl* self)
    {
        return (IUnknown*)self;
    }
    /// <summary>
    /// Successful no-op.
    /// </summary>
    internal static unsafe int DoVerbDiscardUndo(ATL.kj* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        return 0;
    }
    /// <summary>
    /// Successful no-op.
    /// </summary>
    internal static unsafe int DoVerbOpen(ATL.kj* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        return 0;
    }
    /// <summary>
    /// Last host's UI activation, with the same bit-8 gate at offset 72 and verb -4.
    /// </summary>
    internal static unsafe int DoVerbUIActivate(ATL.kj* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        int hr;
        CZenrovioFittingNoah3Host* host;
        if (self != null) {
            host = (CZenrovioFittingNoah3Host*)((byte*)self - 128);
        } else {
            host = null;
        }
        hr = 0;
        if ((*(int*)((byte*)host + 72) & 8) == 0) {
            hr = lyv((ATL.CComControlBase*)((byte*)host + 4), -4, prcPosRect);
            int result;
            if (hr < 0) {
                result = hr;
            } else {
                result = 0;
            }
            hr = result;
        }
        return hr;
    }
    /// <summary>
    /// Verb -5, with mlv run only after success.
    /// </summary>
    internal static unsafe int DoVerbInPlaceActivate(ATL.kj* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr;
        CZenrovioFittingNoah3Host* host = (CZenrovioFittingNoah3Host*)(owner + 4);
        hr = lyv((ATL.CComControlBase*)host, -5, prcPosRect);
        if (hr >= 0) {
            hr = 0;
            mlv((ATL.CComControlBase*)host);
        }
        return hr;
    }
    /// <summary>
    /// Verb -1 on the control base, result folded.
    /// </summary>
    internal static unsafe int DoVerbShow(ATL.kj* self, tagRECT* prcPosRect, HWND__* hwndParent)
    {
        byte* owner;
        if (self != null) {
            owner = (byte*)self - 128;
        } else {
            owner = null;
        }
        int hr = lyv((ATL.CComControlBase*)(owner + 4), -1, prcPosRect);
        int result;
        if (hr < 0) {
            result = hr;
        } else {
            result = 0;
        }
        hr = result;
        return hr;
    }
    /// <summary>
    /// Stores width and height at 248 and 252 and returns whether either differed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool UpdateSize(bg* self, int nWidth, int nHeight)
    {
        bool changed = false;
        if (nWidth != *(int*)((byte*)self + 248) || nHeight != *(int*)((byte*)self + 252)) {
            changed = true;
        }
        *(int*)((byte*)self + 248) = nWidth;
        *(int*)((byte*)self + 252) = nHeight;
        return changed;
    }
    /// <summary>
    /// Returns 0 with bHandled unchanged.
    /// </summary>
    internal static unsafe int OnDefaultMessage(bg* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        return 0;
    }
    /// <summary>
    /// Opens help and returns 0.
    /// </summary>
    internal static unsafe int OnHelp(bg* self, uint nMsg, uint wParam, int lParam, int* bHandled)
    {
        Zenrovio.Inspire.Host.Common.InspireBootstrapper.Instance.DisplayHelp();
        return 0;
    }
    /// <summary>
    /// Identity cast to IUnknown with no reference added.
    /// </summary>
    internal static unsafe IUnknown* GetUnknown(bg* self)
    {
        return (IUnknown*)self;
    }
    /// <summary>
    /// Reads the wrapper's first 32-bit field and returns it as the held pointer. Nothing is
    /// changed and no reference is taken.
    /// </summary>
    internal static unsafe ATL.mm* GetPointer(ATL.kq* self)
    {
        return (ATL.mm*)*(int*)self;
    }
    /// <summary>
    /// Zeroes the first 32-bit field and returns the same wrapper so calls can chain. The old value
    /// is overwritten with no release call.
    /// </summary>
    internal static unsafe ATL.bj* SetNull(ATL.bj* self)
    {
        *(int*)self = 0;
        return self;
    }
    /// <summary>
    /// Measures the null-terminated text and forwards text, start offset and length to itk,
    /// returning its result. Example: "abc" with _Off 2 reaches itk as offset 2, length 3.
    /// </summary>
    internal static unsafe uint Find(std.mn* self, sbyte* _Ptr, uint _Off)
    {
        uint length;
        // An empty string is caught by its first byte, so strlen is skipped and the length passed
        // is 0. _Ptr must not be null, because that byte is always read.
        if (*_Ptr == 0) {
            length = 0u;
        } else {
            length = strlen(_Ptr);
        }
        return itk(self, _Ptr, _Off, length);
    }
    /// <summary>
    /// Same length rule as Find. lwj receives the text and its length, and the pointer lwj returns
    /// is passed back.
    /// </summary>
    internal static unsafe std.mn* Assign(std.mn* self, sbyte* _Ptr)
    {
        uint length;
        if (*_Ptr == 0) {
            length = 0u;
        } else {
            length = strlen(_Ptr);
        }
        return lwj(self, _Ptr, length);
    }
    /// <summary>
    /// Compares the held pointer, read as the first 32-bit field, with pT by address and returns
    /// true when they differ. With pT null, it is true whenever the wrapper holds anything.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEquals(ATL.mp* self, IOleAdviseHolder* pT)
    {
        return !(*(int*)self == (int)pT);
    }
    /// <summary>
    /// Address equality between the held advise holder and pT.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AreEqual(ATL.mq* self, IDataAdviseHolder* pT)
    {
        return *(int*)self == (int)pT;
    }
    /// <summary>
    /// The negation of AreEqual for the same wrapper type.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEquals(ATL.mq* self, IDataAdviseHolder* pT)
    {
        return !(*(int*)self == (int)pT);
    }
    /// <summary>
    /// Returns the wrapper's own address as a pointer to its stored field. A callee writing through
    /// it replaces the held value directly, and the old value is not released.
    /// </summary>
    internal static unsafe IDataAdviseHolder** AddressOf(ATL.mq* self)
    {
        return (IDataAdviseHolder**)self;
    }
    /// <summary>
    /// Address inequality for the stream-init wrapper.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEquals(ATL.mt* self, IPersistStreamInit* pT)
    {
        return !(*(int*)self == (int)pT);
    }
    /// <summary>
    /// Address inequality for the frame wrapper.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEquals(ATL.mv* self, IOleInPlaceFrame* pT)
    {
        return !(*(int*)self == (int)pT);
    }
    /// <summary>
    /// Initializes the critical section 4 bytes into the object by calling lvr. The byte 24 bytes
    /// into that section is set to 1 only after success.
    /// </summary>
    internal static unsafe int InitCriticalSection(ATL.mx* self)
    {
        int hr;
        ATL.CComSafeDeleteCriticalSection* section = (ATL.CComSafeDeleteCriticalSection*)((byte*)self + 4);
        hr = lvr((ATL.CComCriticalSection*)section);
        // On a negative code the byte keeps its prior value and that code is returned, so the flag
        // marks only a section whose setup succeeded.
        if (hr >= 0) {
            *(sbyte*)((byte*)section + 24) = 1;
        }
        return hr;
    }
    /// <summary>
    /// Returns its argument unchanged.
    /// </summary>
    internal static unsafe IClassFactory* AsClassFactory(IClassFactory* self)
    {
        return self;
    }
    /// <summary>
    /// Clears the first field of this wrapper type and returns self, like the earlier SetNull.
    /// </summary>
    internal static unsafe ATL.ku* SetNull(ATL.ku* self)
    {
        *(int*)self = 0;
        return self;
    }
    /// <summary>
    /// NoOp01 through NoOp12 for ATL.dj each return 0 without reading self.
    /// </summary>
    internal static unsafe int NoOp01(ATL.dj* self)
    {
        return 0;
    }
    internal static unsafe int NoOp02(ATL.dj* self)
    {
        return 0;
    }
    internal static unsafe int NoOp03(ATL.dj* self)
    {
        return 0;
    }
    internal static unsafe int NoOp04(ATL.dj* self)
    {
        return 0;
    }
    internal static unsafe int NoOp05(ATL.dj* self)
    {
        return 0;
    }
    internal static unsafe int NoOp06(ATL.dj* self)
    {
        return 0;
    }
    internal static unsafe int NoOp07(ATL.dj* self)
    {
        return 0;
    }
    internal static unsafe int NoOp08(ATL.dj* self)
    {
        return 0;
    }
    internal static unsafe int NoOp09(ATL.dj* self)
    {
        return 0;
    }
    internal static unsafe int NoOp10(ATL.dj* self)
    {
        return 0;
    }
    internal static unsafe int NoOp11(ATL.dj* self)
    {
        return 0;
    }
    internal static unsafe int NoOp12(ATL.dj* self)
    {
        return 0;
    }
    /// <summary>
    /// Returns null, so no description text is supplied.
    /// </summary>
    internal static unsafe sbyte* GetObjectDescription1()
    {
        return null;
    }
    /// <summary>
    /// Increments the 32-bit count at offset 4 and returns the new value. A count of 1 becomes 2
    /// and 2 is returned.
    /// </summary>
    internal static unsafe uint AddRef(ATL.nm* self)
    {
        *(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 1;
        return (uint)(*(int*)((byte*)self + 4));
    }
    /// <summary>
    /// Forwards construction to ixo on the inner object 8 bytes in, so any failure code propagates
    /// straight out.
    /// </summary>
    internal static unsafe int FinalConstruct(ATL.nm* self)
    {
        return ixo((cy*)((byte*)self + 8));
    }
    /// <summary>
    /// Nothing happens after construction; reports 0.
    /// </summary>
    internal static unsafe int PostConstruct(ATL.nm* self)
    {
        return 0;
    }
    /// <summary>
    /// Same increment, on the count at offset 168.
    /// </summary>
    internal static unsafe uint AddRef(ATL.nn* self)
    {
        *(int*)((byte*)self + 168) = *(int*)((byte*)self + 168) + 1;
        return (uint)(*(int*)((byte*)self + 168));
    }
    /// <summary>
    /// IsMenu screens the handle, so a null or non-menu handle returns without calling jvw. A valid
    /// menu is passed to jvw with true.
    /// </summary>
    internal static unsafe void UpdateMenu(cy* self, HMENU__* hTopLevelMenu)
    {
        if (IsMenu(hTopLevelMenu) != 0) {
            jvw(self, hTopLevelMenu, true);
        }
    }
    /// <summary>
    /// Subtracts 1 from the count at offset 168 with no floor, so a call at 0 leaves -1.
    /// </summary>
    internal static unsafe void DecrementLockCount(cy* self)
    {
        *(int*)((byte*)self + 168) = *(int*)((byte*)self + 168) + -1;
    }
    /// <summary>
    /// Adds 1 at offset 168. Matched increment and decrement calls restore the starting value.
    /// </summary>
    internal static unsafe void IncrementLockCount(cy* self)
    {
        *(int*)((byte*)self + 168) = *(int*)((byte*)self + 168) + 1;
    }
    /// <summary>
    /// Identity cast to IUnknown.
    /// </summary>
    internal static unsafe IUnknown* GetUnknown(cy* self)
    {
        return (IUnknown*)self;
    }
    /// <summary>
    /// The twelve ATL.ee no-ops each return 0 with no side effect.
    /// </summary>
    internal static unsafe int NoOp01(ATL.ee* self)
    {
        return 0;
    }
    internal static unsafe int NoOp02(ATL.ee* self)
    {
        return 0;
    }
    internal static unsafe int NoOp03(ATL.ee* self)
    {
        return 0;
    }
    internal static unsafe int NoOp04(ATL.ee* self)
    {
        return 0;
    }
    internal static unsafe int NoOp05(ATL.ee* self)
    {
        return 0;
    }
    internal static unsafe int NoOp06(ATL.ee* self)
    {
        return 0;
    }
    internal static unsafe int NoOp07(ATL.ee* self)
    {
        return 0;
    }
    internal static unsafe int NoOp08(ATL.ee* self)
    {
        return 0;
    }
    internal static unsafe int NoOp09(ATL.ee* self)
    {
        return 0;
    }
    internal static unsafe int NoOp10(ATL.ee* self)
    {
        return 0;
    }
    internal static unsafe int NoOp11(ATL.ee* self)
    {
        return 0;
    }
    internal static unsafe int NoOp12(ATL.ee* self)
    {
        return 0;
    }
    /// <summary>
    /// No description; null.
    /// </summary>
    internal static unsafe sbyte* GetObjectDescription2()
    {
        return null;
    }
    /// <summary>
    /// Increments the count at offset 4 and returns the new value.
    /// </summary>
    internal static unsafe uint AddRef(ATL.no* self)
    {
        *(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 1;
        return (uint)(*(int*)((byte*)self + 4));
    }
    /// <summary>
    /// Construction is delegated to iyw on the object at offset 8, and its code is returned.
    /// </summary>
    internal static unsafe int FinalConstruct(ATL.no* self)
    {
        return iyw((cv*)((byte*)self + 8));
    }
    /// <summary>
    /// Post-construction step reports 0.
    /// </summary>
    internal static unsafe int PostConstruct(ATL.no* self)
    {
        return 0;
    }
    /// <summary>
    /// Increments the offset-168 count and returns the new value.
    /// </summary>
    internal static unsafe uint AddRef(ATL.np* self)
    {
        *(int*)((byte*)self + 168) = *(int*)((byte*)self + 168) + 1;
        return (uint)(*(int*)((byte*)self + 168));
    }
    /// <summary>
    /// Only a handle that IsMenu accepts reaches jvr, together with true.
    /// </summary>
    internal static unsafe void UpdateMenu(cv* self, HMENU__* hTopLevelMenu)
    {
        if (IsMenu(hTopLevelMenu) != 0) {
            jvr(self, hTopLevelMenu, true);
        }
    }
    /// <summary>
    /// Lowers the offset-168 count by 1.
    /// </summary>
    internal static unsafe void DecrementLockCount(cv* self)
    {
        *(int*)((byte*)self + 168) = *(int*)((byte*)self + 168) + -1;
    }
    /// <summary>
    /// Raises the offset-168 count by 1.
    /// </summary>
    internal static unsafe void IncrementLockCount(cv* self)
    {
        *(int*)((byte*)self + 168) = *(int*)((byte*)self + 168) + 1;
    }
    /// <summary>
    /// Returns self as IUnknown.
    /// </summary>
    internal static unsafe IUnknown* GetUnknown(cv* self)
    {
        return (IUnknown*)self;
    }
    /// <summary>
    /// ATL.er no-ops, each returning 0.
    /// </summary>
    internal static unsafe int NoOp01(ATL.er* self)
    {
        return 0;
    }
    internal static unsafe int NoOp02(ATL.er* self)
    {
        return 0;
    }
    internal static unsafe int NoOp03(ATL.er* self)
    {
        return 0;
    }
    internal static unsafe int NoOp04(ATL.er* self)
    {
        return 0;
    }
    internal static unsafe int NoOp05(ATL.er* self)
    {
        return 0;
    }
    internal static unsafe int NoOp06(ATL.er* self)
    {
        return 0;
    }
    internal static unsafe int NoOp07(ATL.er* self)
    {
        return 0;
    }
    internal static unsafe int NoOp08(ATL.er* self)
    {
        return 0;
    }
    internal static unsafe int NoOp09(ATL.er* self)
    {
        return 0;
    }
    internal static unsafe int NoOp10(ATL.er* self)
    {
        return 0;
    }
    internal static unsafe int NoOp11(ATL.er* self)
    {
        return 0;
    }
    internal static unsafe int NoOp12(ATL.er* self)
    {
        return 0;
    }
    /// <summary>
    /// Returns null.
    /// </summary>
    internal static unsafe sbyte* GetObjectDescription3()
    {
        return null;
    }
    /// <summary>
    /// Count at offset 4: 3 becomes 4, and 4 is returned.
    /// </summary>
    internal static unsafe uint AddRef(ATL.nq* self)
    {
        *(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 1;
        return (uint)(*(int*)((byte*)self + 4));
    }
    /// <summary>
    /// Delegates to jae on the inner object 8 bytes in.
    /// </summary>
    internal static unsafe int FinalConstruct(ATL.nq* self)
    {
        return jae((cr*)((byte*)self + 8));
    }
    /// <summary>
    /// Reports 0.
    /// </summary>
    internal static unsafe int PostConstruct(ATL.nq* self)
    {
        return 0;
    }
    /// <summary>
    /// Bumps the count at offset 168.
    /// </summary>
    internal static unsafe uint AddRef(ATL.nr* self)
    {
        *(int*)((byte*)self + 168) = *(int*)((byte*)self + 168) + 1;
        return (uint)(*(int*)((byte*)self + 168));
    }
    /// <summary>
    /// jvm receives the menu handle and true, but only for a handle IsMenu accepts.
    /// </summary>
    internal static unsafe void UpdateMenu(cr* self, HMENU__* hTopLevelMenu)
    {
        if (IsMenu(hTopLevelMenu) != 0) {
            jvm(self, hTopLevelMenu, true);
        }
    }
    /// <summary>
    /// Decrements the offset-168 count without a lower bound.
    /// </summary>
    internal static unsafe void DecrementLockCount(cr* self)
    {
        *(int*)((byte*)self + 168) = *(int*)((byte*)self + 168) + -1;
    }
    /// <summary>
    /// Increments the offset-168 count.
    /// </summary>
    internal static unsafe void IncrementLockCount(cr* self)
    {
        *(int*)((byte*)self + 168) = *(int*)((byte*)self + 168) + 1;
    }
    /// <summary>
    /// Identity cast, no reference added.
    /// </summary>
    internal static unsafe IUnknown* GetUnknown(cr* self)
    {
        return (IUnknown*)self;
    }
    /// <summary>
    /// ATL.fe no-ops, each returning 0.
    /// </summary>
    internal static unsafe int NoOp01(ATL.fe* self)
    {
        return 0;
    }
    internal static unsafe int NoOp02(ATL.fe* self)
    {
        return 0;
    }
    internal static unsafe int NoOp03(ATL.fe* self)
    {
        return 0;
    }
    internal static unsafe int NoOp04(ATL.fe* self)
    {
        return 0;
    }
    internal static unsafe int NoOp05(ATL.fe* self)
    {
        return 0;
    }
    internal static unsafe int NoOp06(ATL.fe* self)
    {
        return 0;
    }
    internal static unsafe int NoOp07(ATL.fe* self)
    {
        return 0;
    }
    internal static unsafe int NoOp08(ATL.fe* self)
    {
        return 0;
    }
    internal static unsafe int NoOp09(ATL.fe* self)
    {
        return 0;
    }
    internal static unsafe int NoOp10(ATL.fe* self)
    {
        return 0;
    }
    internal static unsafe int NoOp11(ATL.fe* self)
    {
        return 0;
    }
    internal static unsafe int NoOp12(ATL.fe* self)
    {
        return 0;
    }
    /// <summary>
    /// Returns null.
    /// </summary>
    internal static unsafe sbyte* GetObjectDescription4()
    {
        return null;
    }
    /// <summary>
    /// Increments the count at offset 4 and returns it.
    /// </summary>
    internal static unsafe uint AddRef(ATL.ns* self)
    {
        *(int*)((byte*)self + 4) = *(int*)((byte*)self + 4) + 1;
        return (uint)(*(int*)((byte*)self + 4));
    }
    /// <summary>
    /// Delegates construction to jbm on the object 8 bytes in.
    /// </summary>
    internal static unsafe int FinalConstruct(ATL.ns* self)
    {
        return jbm((co*)((byte*)self + 8));
    }
    /// <summary>
    /// Reports 0.
    /// </summary>
    internal static unsafe int PostConstruct(ATL.ns* self)
    {
        return 0;
    }
    /// <summary>
    /// Increments the count at offset 168 and returns the new value.
    /// </summary>
    internal static unsafe uint AddRef(ATL.nt* self)
    {
        *(int*)((byte*)self + 168) = *(int*)((byte*)self + 168) + 1;
        return (uint)(*(int*)((byte*)self + 168));
    }
}
