/*
 * Provides the native entry points for three parallel host controls, each group serving one host
 * type through the same set of COM interfaces. Every entry point receives a pointer to one
 * interface inside a larger host object. Methods that need host state subtract a fixed offset to
 * get back to the host's start, then either read its fields or forward to a shared helper at a
 * further offset (usually +4). Many entry points just return a fixed HRESULT without touching any
 * argument. The three groups differ only in the host type, the helper names and the constant each
 * passes to `mgp`. An int at host offset +72 is shared state: one method sets bit 128 in it, and
 * the window getters test its bit 256 before doing anything else.
 */
using ATL;

internal partial class Module1
{
	/// <summary>
	/// Returns E_NOTIMPL (-2147467263) without writing *ppmk, so callers must not read the out
	/// pointer after this call. The sibling methods that only return this value behave the same
	/// way.
	/// </summary>
	internal unsafe static int hna(jj* h, uint dwAssign, uint dwWhichMoniker, IMoniker** ppmk)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hnb(jj* h, uint dwWhichMoniker, IMoniker* pmk)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// Gets the host by stepping back 128 bytes from the interface pointer, then adds 4 to reach
	/// the base object that `mka` expects. The save option goes through unchanged, and `mka`'s
	/// HRESULT is the result.
	/// </summary>
	internal unsafe static int hnc(jj* h, uint dwSaveOption)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			// The 128-byte offset must match where this interface sits inside the host. If the
			// layout changes, every entry point using this offset will read the wrong object. The
			// null test keeps a null interface pointer from becoming a negative address.
			ptr = checked((CComControlBase*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mka((CComControlBase*)((nint)ptr + 4), dwSaveOption);
			return result;
		}
	}

	/// <summary>
	/// Uses the same offset as the close method above and hands the out pointer straight to `mjv`.
	/// Any null check on ppClientSite is up to `mjv`.
	/// </summary>
	internal unsafe static int hnd(jj* h, IOleClientSite** ppClientSite)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mjv((CComControlBase*)((nint)ptr + 4), ppClientSite);
			return result;
		}
	}

	/// <summary>
	/// Unlike its siblings, this passes the host pointer itself to `iqy`, typed as `bo`, with no +4
	/// step. `iqy` therefore gets the full host rather than its embedded base.
	/// </summary>
	internal unsafe static int hne(jj* h, IOleClientSite* pClientSite)
	{
		bo* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((bo*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = iqy(ptr, pClientSite);
			return result;
		}
	}

	/// <summary>
	/// Keeps a nesting count in the int at host offset +68. This interface sits 124 bytes into the
	/// host, so the step back differs from the 128 used by the interface above.
	/// </summary>
	internal unsafe static int hnf(jk* h, int bFreeze)
	{
		CTaldaVanFittingNoah3Host* ptr;
		if (h != null)
		{
			ptr = checked((CTaldaVanFittingNoah3Host*)((nint)h - 124));
		}
		else
		{
			ptr = null;
		}
		int result;
		checked
		{
			if (bFreeze != 0)
			{
				// The change is `unchecked`, so the count wraps instead of throwing inside the
				// checked block. There is no lower bound. From 0, a freeze gives 1 and an unfreeze
				// gives 0 again, but an unfreeze at 0 gives -1.
				int* freezeCount = (int*)((nint)ptr + 68);
				*freezeCount = unchecked(*freezeCount + 1);
			}
			else
			{
				int* freezeCount = (int*)((nint)ptr + 68);
				*freezeCount = unchecked(*freezeCount + -1);
			}
			result = 0;
			return result;
		}
	}

	/// <summary>
	/// Returns success for any dispid and ignores the property change completely.
	/// </summary>
	internal unsafe static int hng(jk* h, int dispid)
	{
		checked
		{
			return 0;
		}
	}

	/// <summary>
	/// Returns E_NOTIMPL for mnemonic messages and control-info requests. pMsg and pControlInfo are
	/// never read or written.
	/// </summary>
	internal unsafe static int hnh(jk* h, tagMSG* pMsg)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hni(jk* h, tagCONTROLINFO* pControlInfo)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// Returns success without keeping or releasing any storage. The storage-taking overload below
	/// does the same.
	/// </summary>
	internal unsafe static int hnj(jl* h)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static int hnk(jl* h, IStorage* pStorage)
	{
		checked
		{
			return 0;
		}
	}

	/// <summary>
	/// The offset from this interface back to the host is 116 bytes. The only effect is setting bit
	/// 128 of the host int at +72.
	/// </summary>
	internal unsafe static int hno(jm* h)
	{
		CTaldaVanFittingNoah3Host* ptr;
		if (h != null)
		{
			ptr = checked((CTaldaVanFittingNoah3Host*)((nint)h - 116));
		}
		else
		{
			ptr = null;
		}
		// OR makes repeated calls harmless, because the bit stays set. The window getters test bit
		// 256 of this same int, so setting bit 128 does not change their results.
		int* controlFlags = (int*)((nint)ptr + 72);
		*controlFlags = (*controlFlags | 128);
		checked
		{
			return 0;
		}
	}

	/// <summary>
	/// Picks a helper by whether pv is null: `iqn` is called with a null first argument, otherwise
	/// `iqm` gets pv. riid and ppv go to either helper unchanged, and its HRESULT is returned.
	/// </summary>
	internal unsafe static int hnu(void* pv, _GUID* riid, void** ppv)
	{
		int result;
		if (pv == null)
		{
			result = iqn(null, riid, ppv);
		}
		else
		{
			result = iqm(pv, riid, ppv);
		}
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// Always returns a null string pointer, so callers must handle null rather than an empty
	/// string.
	/// </summary>
	internal unsafe static sbyte* hnv()
	{
		checked
		{
			return null;
		}
	}

	/// <summary>
	/// Reports success without reading drawInfo, so nothing is drawn through this entry point.
	/// </summary>
	internal unsafe static int hod(bo* h, ATL_DRAWINFO* drawInfo)
	{
		checked
		{
			return 0;
		}
	}

	/// <summary>
	/// Returns 1 for every pending message, whatever the callee, tick count or pending type.
	/// </summary>
	internal unsafe static uint hok(bo* h, HTASK__* htaskCallee, uint dwTickCount, uint dwPendingType)
	{
		checked
		{
			return 1u;
		}
	}

	/// <summary>
	/// Chooses whether and when to retry a rejected call. A reject type of 1 returns 0xFFFFFFFF
	/// straight away, and the tick count is never looked at.
	/// </summary>
	internal unsafe static uint hol(bo* h, HTASK__* htaskCallee, uint dwTickCount, uint dwRejectType)
	{
		if (1u == dwRejectType)
		{
			return unchecked((uint)(-1));
		}
		// The threshold is read from offset +32 of h itself, with no host adjustment. Example:
		// stored 5000 with dwTickCount 6000 returns 5000, while dwTickCount 3000 (or exactly 5000)
		// returns 0.
		uint retryDelay = unchecked((uint)(*(int*)((nint)h + 32)));
		return (dwTickCount > retryDelay) ? retryDelay : 0u;
	}

	/// <summary>
	/// Returns 0 for every incoming call and does not read the interface info.
	/// </summary>
	internal unsafe static uint hom(bo* h, uint dwCallType, HTASK__* htaskCaller, uint dwTickCount, tagINTERFACEINFO* lpInterfaceInfo)
	{
		checked
		{
			return 0u;
		}
	}

	/// <summary>
	/// Accepts the container names without reading or storing them.
	/// </summary>
	internal unsafe static int hon(bo* h, char* szContainerApp, char* szContainerObj)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static int hoo(bo* h, tagFORMATETC* pFormatEtc)
	{
		checked
		{
			return 0;
		}
	}

	/// <summary>
	/// Passes module state `epr`, the constant 208 and the register flag to `mgp`, and returns its
	/// result. The other two hosts pass 202 and 102 instead.
	/// </summary>
	internal unsafe static int hoq(int bRegister)
	{
		return mgp(epr, 208u, bRegister, 0);
	}

	/// <summary>
	/// The document-view entry points in this group all return E_NOTIMPL and leave their out and
	/// rect pointers untouched.
	/// </summary>
	internal unsafe static int hos(jq* h, IOleInPlaceSite* pInPlaceSite, IOleDocumentView** ppView)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hot(jq* h, IStream* pStream)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hou(jq* h, IStream* pStream)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int how(jq* h)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hoz(jq* h, tagRECT* prcView, tagRECT* prcHScroll, tagRECT* prcVScroll, tagRECT* prcSizeBox)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// Writes 8 through pdwStatus with no null check, so the caller must pass a valid pointer. The
	/// value is stored as a 32-bit int.
	/// </summary>
	internal unsafe static int hpg(jr* h, uint* pdwStatus)
	{
		uint status = 8u;
		*(int*)pdwStatus = (int)status;
		checked
		{
			return 0;
		}
	}

	/// <summary>
	/// All data-object members except the last return E_NOTIMPL. Only the data-fetch method below
	/// does real work.
	/// </summary>
	internal unsafe static int hpl(js* h, uint dwDirection, IEnumFORMATETC** ppEnumFormatEtc)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hpm(js* h, tagFORMATETC* pFormatEtc, tagSTGMEDIUM* pMedium, int fRelease)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hpn(js* h, tagFORMATETC* pFormatEtcIn, tagFORMATETC* pFormatEtcOut)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hpo(js* h, tagFORMATETC* pFormatEtc, tagSTGMEDIUM* pMedium)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// This interface sits 144 bytes into the host. After the +4 step, `moe` gets both format and
	/// medium pointers unchanged.
	/// </summary>
	internal unsafe static int hpp(js* h, tagFORMATETC* pformatetcIn, tagSTGMEDIUM* pmedium)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 144));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = moe((CComControlBase*)((nint)ptr + 4), pformatetcIn, pmedium);
			return result;
		}
	}

	/// <summary>
	/// Returns E_NOTIMPL, and *ppDropTarget is not written.
	/// </summary>
	internal unsafe static int hpq(jt* h, IDropTarget** ppDropTarget)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hps(jt* h)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// This interface sits 140 bytes into the host. Both rectangles go to `mnk`, whose result is
	/// returned.
	/// </summary>
	internal unsafe static int hpt(jt* h, tagRECT* prcPos, tagRECT* prcClip)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 140));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mnk((CComControlBase*)((nint)ptr + 4), prcPos, prcClip);
			return result;
		}
	}

	/// <summary>
	/// Forwards to `mnj` with only the base pointer. The next method does the same with `mmv`.
	/// </summary>
	internal unsafe static int hpu(jt* h)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 140));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mnj((CComControlBase*)((nint)ptr + 4));
			return result;
		}
	}

	internal unsafe static int hpv(jt* h)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 140));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mmv((CComControlBase*)((nint)ptr + 4));
			return result;
		}
	}

	internal unsafe static int hpw(jt* h, int fUndoable)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// Gets the window handle from the host. The order of the checks fixes which error the caller
	/// sees.
	/// </summary>
	internal unsafe static int hpx(jt* h, HWND__** phwnd)
	{
		CZenrovioProductOrderNoah3Host* ptr;
		if (h != null)
		{
			ptr = checked((CZenrovioProductOrderNoah3Host*)((nint)h - 140));
		}
		else
		{
			ptr = null;
		}
		int result = -2147467261;
		checked
		{
			// The flag test runs before the null test on phwnd. So when bit 256 of +72 is set, the
			// result is E_FAIL (-2147467259) even if phwnd is null.
			if ((*(int*)((nint)ptr + 72) & 256) != 0)
			{
				return -2147467259;
			}
			if (phwnd != null)
			{
				// Copies the 32-bit value stored at host offset +80 into the caller's slot.
				int hwnd = *(int*)((nint)ptr + 80);
				*(int*)phwnd = hwnd;
				// A zero handle is still written out, but the result is E_UNEXPECTED
				// (-2147418113). If phwnd is null, the default E_POINTER (-2147467261) stays the
				// result.
				result = ((hwnd != 0) ? 0 : (-2147418113));
			}
			return result;
		}
	}

	/// <summary>
	/// Hit test: a null pHitResult gives E_POINTER with nothing written. Aspect 1 tests the point
	/// against the rectangle, and any other aspect writes 0 and fails.
	/// </summary>
	internal unsafe static int hqa(ju* h, uint dwAspect, tagRECT* pRectBounds, tagPOINT ptlLoc, int lCloseHint, uint* pHitResult)
	{
		int result;
		if (pHitResult == null)
		{
			result = -2147467261;
		}
		else if (1u == dwAspect)
		{
			// `PtInRect` decides the value: a point inside the bounds stores 3, one outside stores
			// 0. For example, (5,5) against the rectangle (0,0)-(10,10) stores 3.
			checked
			{
				*(int*)pHitResult = ((PtInRect(pRectBounds, ptlLoc) != 0) ? 3 : 0);
			}
			result = 0;
		}
		else
		{
			*(int*)pHitResult = 0;
			// Other aspects still leave a defined 0 in *pHitResult before returning E_FAIL.
			result = -2147467259;
		}
		return result;
	}

	/// <summary>
	/// Reports a fixed status of 1, but only after a null check. That differs from the status
	/// method above, which writes without checking.
	/// </summary>
	internal unsafe static int hqb(ju* h, uint* pdwStatus)
	{
		int result;
		if (pdwStatus == null)
		{
			result = -2147467261;
		}
		else
		{
			uint status = 1u;
			*(int*)pdwStatus = (int)status;
			result = 0;
		}
		return result;
	}

	internal unsafe static int hqc(ju* h, uint dwAspect, _RECTL* pRect)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// This interface sits 136 bytes into the host. The sink goes to `itr` on the member at host
	/// +24. aspects and advf are ignored, and the result is 0 whatever `itr` does.
	/// </summary>
	internal unsafe static int hqf(ju* h, uint aspects, uint advf, IAdviseSink* pAdvSink)
	{
		CComControlBase* ptr;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 136));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			itr((ms*)((nint)ptr + 24), pAdvSink);
			return 0;
		}
	}

	internal unsafe static int hqg(ju* h, uint dwFreeze)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hqh(ju* h, uint dwDrawAspect, int lindex, void* pvAspect, uint* pdwFreeze)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hqi(ju* h, uint dwDrawAspect, int lindex, void* pvAspect, tagDVTARGETDEVICE* ptd, HDC__* hicTargetDev, tagLOGPALETTE** ppColorSet)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// Both activation notices return success and ignore fActivate.
	/// </summary>
	internal unsafe static int hqk(jv* h, int fActivate)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static int hql(jv* h, int fActivate)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static int hqm(jv* h, int fEnterMode)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// Same checks as the window getter above, reached from an interface 132 bytes into the host.
	/// Both methods read the same +72 flags and +80 handle.
	/// </summary>
	internal unsafe static int hqn(jv* h, HWND__** phwnd)
	{
		CZenrovioProductOrderNoah3Host* ptr;
		if (h != null)
		{
			ptr = checked((CZenrovioProductOrderNoah3Host*)((nint)h - 132));
		}
		else
		{
			ptr = null;
		}
		int result = -2147467261;
		checked
		{
			if ((*(int*)((nint)ptr + 72) & 256) != 0)
			{
				return -2147467259;
			}
			if (phwnd != null)
			{
				int hwnd = *(int*)((nint)ptr + 80);
				*(int*)phwnd = hwnd;
				result = ((hwnd != 0) ? 0 : (-2147418113));
			}
			return result;
		}
	}

	internal unsafe static int hqo(jw* h, tagLOGPALETTE* pLogPalette)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// Forwards the advise sink and the connection out pointer to `mlz` through the base at host
	/// +4.
	/// </summary>
	internal unsafe static int hqs(jw* h, IAdviseSink* pAdvSink, uint* pdwConnection)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mlz((CComControlBase*)((nint)ptr + 4), pAdvSink, pdwConnection);
			return result;
		}
	}

	/// <summary>
	/// Asks `mlw` for the extent of the given aspect. psizel goes through unchanged.
	/// </summary>
	internal unsafe static int hqu(jw* h, uint dwDrawAspect, tagSIZE* psizel)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mlw((CComControlBase*)((nint)ptr + 4), dwDrawAspect, psizel);
			return result;
		}
	}

	/// <summary>
	/// Both of these return success without touching any state.
	/// </summary>
	internal unsafe static int hqx(jw* h)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static int hqy(jw* h)
	{
		checked
		{
			return 0;
		}
	}

	/// <summary>
	/// Runs an OLE verb. The active site is checked first, positive verbs share one path, and verbs
	/// 0 to -7 are dispatched by the switch.
	/// </summary>
	internal unsafe static int hra(jw* h, int iVerb, tagMSG* lpmsg, IOleClientSite* pActiveSite, int lindex, HWND__* hwndParent, tagRECT* lprcPosRect)
	{
		CZenrovioProductOrderNoah3Host* ptr;
		if (h != null)
		{
			ptr = checked((CZenrovioProductOrderNoah3Host*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		int result;
		checked
		{
			// If `itt` rejects the active site for the member at host +20, the result is
			// E_UNEXPECTED and no verb runs.
			if (!itt((mu*)((nint)ptr + 20), (IUnknown*)pActiveSite))
			{
				result = -2147418113;
			}
			else if (iVerb > 0)
			{
				// Every positive verb runs `irl` on this same interface: host +128 gets back to h.
				// Its result is dropped and 262528 (OLEOBJ_S_INVALIDVERB) is returned.
				irl((jw*)((nint)ptr + 128), lprcPosRect, hwndParent);
				result = 262528;
			}
			else
			{
				// Adding 7 maps verbs -7..0 onto cases 0..7. For example, iVerb -4 lands on case 3
				// and calls `iri`, and iVerb 0 lands on case 7, the same `irl` call used for
				// positive verbs.
				switch (iVerb + 7)
				{
				// Verb -7 is the only case that goes through the base object's `mlk` instead of
				// the interface-level helpers.
				case 0:
					result = mlk((CComControlBase*)((nint)ptr + 4), lprcPosRect, hwndParent);
					break;
				case 1:
					result = 0;
					break;
				case 2:
					result = irj((jw*)((nint)ptr + 128), lprcPosRect, hwndParent);
					break;
				case 3:
					result = iri((jw*)((nint)ptr + 128), lprcPosRect, hwndParent);
					break;
				case 4:
					result = irh((jw*)((nint)ptr + 128), lprcPosRect, hwndParent);
					break;
				case 5:
					result = 0;
					break;
				case 6:
				{
					// Verb -1 calls `lyv` with -1 and the position rectangle.
					int hr = lyv((CComControlBase*)((nint)ptr + 4), -1, lprcPosRect);
					// Any success code becomes plain 0, while failures pass through. An hr of 1
					// returns 0, and a negative hr is returned as-is.
					int collapsedHr = ((hr >= 0) ? 0 : hr);
					hr = collapsedHr;
					result = hr;
					break;
				}
				case 7:
					result = irl((jw*)((nint)ptr + 128), lprcPosRect, hwndParent);
					break;
				// Verbs below -7 fall through to E_NOTIMPL.
				default:
					result = -2147467263;
					break;
				}
			}
			return result;
		}
	}

	internal unsafe static int hrb(jw* h, uint dwReserved, IDataObject** ppDataObject)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hrc(jw* h, IDataObject* pDataObject, int fCreation, uint dwReserved)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hrd(jw* h, uint dwAssign, uint dwWhichMoniker, IMoniker** ppmk)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hre(jw* h, uint dwWhichMoniker, IMoniker* pmk)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// Second host's close entry point. It takes the same 128-byte step and +4 forward as the first
	/// host's.
	/// </summary>
	internal unsafe static int hrf(jw* h, uint dwSaveOption)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mka((CComControlBase*)((nint)ptr + 4), dwSaveOption);
			return result;
		}
	}

	internal unsafe static int hrg(jw* h, IOleClientSite** ppClientSite)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mjv((CComControlBase*)((nint)ptr + 4), ppClientSite);
			return result;
		}
	}

	/// <summary>
	/// Passes the host itself, typed `bl`, to `isa` without the +4 step, just like the first host's
	/// client-site setter.
	/// </summary>
	internal unsafe static int hrh(jw* h, IOleClientSite* pClientSite)
	{
		bl* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((bl*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = isa(ptr, pClientSite);
			return result;
		}
	}

	/// <summary>
	/// Freeze counter for the second host, at the same +68 host offset. Because it is unchecked,
	/// int.MaxValue plus one freeze wraps to int.MinValue.
	/// </summary>
	internal unsafe static int hri(jx* h, int bFreeze)
	{
		CZenrovioProductOrderNoah3Host* ptr;
		if (h != null)
		{
			ptr = checked((CZenrovioProductOrderNoah3Host*)((nint)h - 124));
		}
		else
		{
			ptr = null;
		}
		int result;
		checked
		{
			if (bFreeze != 0)
			{
				int* freezeCount = (int*)((nint)ptr + 68);
				*freezeCount = unchecked(*freezeCount + 1);
			}
			else
			{
				int* freezeCount = (int*)((nint)ptr + 68);
				*freezeCount = unchecked(*freezeCount + -1);
			}
			result = 0;
			return result;
		}
	}

	internal unsafe static int hrj(jx* h, int dispid)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static int hrk(jx* h, tagMSG* pMsg)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hrl(jx* h, tagCONTROLINFO* pControlInfo)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hrm(jy* h)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static int hrn(jy* h, IStorage* pStorage)
	{
		checked
		{
			return 0;
		}
	}

	/// <summary>
	/// Sets bit 128 at host +72 for the second host, reached from 116 bytes into it.
	/// </summary>
	internal unsafe static int hrr(jz* h)
	{
		CZenrovioProductOrderNoah3Host* ptr;
		if (h != null)
		{
			ptr = checked((CZenrovioProductOrderNoah3Host*)((nint)h - 116));
		}
		else
		{
			ptr = null;
		}
		int* controlFlags = (int*)((nint)ptr + 72);
		*controlFlags = (*controlFlags | 128);
		checked
		{
			return 0;
		}
	}

	/// <summary>
	/// Null pv goes to `irp`, and a non-null pv goes to `iro`. Only the helper names differ from
	/// the first host's version.
	/// </summary>
	internal unsafe static int hrx(void* pv, _GUID* riid, void** ppv)
	{
		int result;
		if (pv == null)
		{
			result = irp(null, riid, ppv);
		}
		else
		{
			result = iro(pv, riid, ppv);
		}
		checked
		{
			return result;
		}
	}

	internal unsafe static sbyte* hry()
	{
		checked
		{
			return null;
		}
	}

	internal unsafe static int hsg(bl* h, ATL_DRAWINFO* drawInfo)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static uint hsn(bl* h, HTASK__* htaskCallee, uint dwTickCount, uint dwPendingType)
	{
		checked
		{
			return 1u;
		}
	}

	/// <summary>
	/// Same retry rule with this host's threshold at +32. Example: stored 100 with dwTickCount 250
	/// returns 100, while dwTickCount 40 returns 0.
	/// </summary>
	internal unsafe static uint hso(bl* h, HTASK__* htaskCallee, uint dwTickCount, uint dwRejectType)
	{
		if (1u == dwRejectType)
		{
			return unchecked((uint)(-1));
		}
		uint retryDelay = unchecked((uint)(*(int*)((nint)h + 32)));
		return (dwTickCount > retryDelay) ? retryDelay : 0u;
	}

	internal unsafe static uint hsp(bl* h, uint dwCallType, HTASK__* htaskCaller, uint dwTickCount, tagINTERFACEINFO* lpInterfaceInfo)
	{
		checked
		{
			return 0u;
		}
	}

	internal unsafe static int hsq(bl* h, char* szContainerApp, char* szContainerObj)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static int hsr(bl* h, tagFORMATETC* pFormatEtc)
	{
		checked
		{
			return 0;
		}
	}

	/// <summary>
	/// Registration for the second host, passing constant 202 to `mgp`.
	/// </summary>
	internal unsafe static int hst(int bRegister)
	{
		return mgp(epr, 202u, bRegister, 0);
	}

	internal unsafe static int hsv(kd* h, IOleInPlaceSite* pInPlaceSite, IOleDocumentView** ppView)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hsw(kd* h, IStream* pStream)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hsx(kd* h, IStream* pStream)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hsz(kd* h)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int htc(kd* h, tagRECT* prcView, tagRECT* prcHScroll, tagRECT* prcVScroll, tagRECT* prcSizeBox)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// Writes status 8 unconditionally, so pdwStatus must be valid.
	/// </summary>
	internal unsafe static int htj(ke* h, uint* pdwStatus)
	{
		uint status = 8u;
		*(int*)pdwStatus = (int)status;
		checked
		{
			return 0;
		}
	}

	internal unsafe static int hto(kf* h, uint dwDirection, IEnumFORMATETC** ppEnumFormatEtc)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int htp(kf* h, tagFORMATETC* pFormatEtc, tagSTGMEDIUM* pMedium, int fRelease)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int htq(kf* h, tagFORMATETC* pFormatEtcIn, tagFORMATETC* pFormatEtcOut)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int htr(kf* h, tagFORMATETC* pFormatEtc, tagSTGMEDIUM* pMedium)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// Data fetch for the second host, from 144 bytes in, forwarded to `moe`.
	/// </summary>
	internal unsafe static int hts(kf* h, tagFORMATETC* pformatetcIn, tagSTGMEDIUM* pmedium)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 144));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = moe((CComControlBase*)((nint)ptr + 4), pformatetcIn, pmedium);
			return result;
		}
	}

	internal unsafe static int htt(kg* h, IDropTarget** ppDropTarget)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int htv(kg* h)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int htw(kg* h, tagRECT* prcPos, tagRECT* prcClip)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 140));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mnk((CComControlBase*)((nint)ptr + 4), prcPos, prcClip);
			return result;
		}
	}

	internal unsafe static int htx(kg* h)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 140));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mnj((CComControlBase*)((nint)ptr + 4));
			return result;
		}
	}

	internal unsafe static int hty(kg* h)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 140));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mmv((CComControlBase*)((nint)ptr + 4));
			return result;
		}
	}

	internal unsafe static int htz(kg* h, int fUndoable)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// Window getter for the third host. Bit 256 at +72 gives E_FAIL, and otherwise the +80 value
	/// is copied out, with zero giving E_UNEXPECTED.
	/// </summary>
	internal unsafe static int hua(kg* h, HWND__** phwnd)
	{
		CZenrovioFittingNoah3Host* ptr;
		if (h != null)
		{
			ptr = checked((CZenrovioFittingNoah3Host*)((nint)h - 140));
		}
		else
		{
			ptr = null;
		}
		int result = -2147467261;
		checked
		{
			if ((*(int*)((nint)ptr + 72) & 256) != 0)
			{
				return -2147467259;
			}
			if (phwnd != null)
			{
				int hwnd = *(int*)((nint)ptr + 80);
				*(int*)phwnd = hwnd;
				result = ((hwnd != 0) ? 0 : (-2147418113));
			}
			return result;
		}
	}

	/// <summary>
	/// Hit test for the third host. With aspect 1, the point (20,3) against the rectangle
	/// (0,0)-(10,10) stores 0 and still returns success.
	/// </summary>
	internal unsafe static int hud(kh* h, uint dwAspect, tagRECT* pRectBounds, tagPOINT ptlLoc, int lCloseHint, uint* pHitResult)
	{
		int result;
		if (pHitResult == null)
		{
			result = -2147467261;
		}
		else if (1u == dwAspect)
		{
			checked
			{
				*(int*)pHitResult = ((PtInRect(pRectBounds, ptlLoc) != 0) ? 3 : 0);
			}
			result = 0;
		}
		else
		{
			*(int*)pHitResult = 0;
			result = -2147467259;
		}
		return result;
	}

	internal unsafe static int hue(kh* h, uint* pdwStatus)
	{
		int result;
		if (pdwStatus == null)
		{
			result = -2147467261;
		}
		else
		{
			uint status = 1u;
			*(int*)pdwStatus = (int)status;
			result = 0;
		}
		return result;
	}

	internal unsafe static int huf(kh* h, uint dwAspect, _RECTL* pRect)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// Advise for the third host. The sink goes to `itr` at host +24, and the result is always 0.
	/// </summary>
	internal unsafe static int hui(kh* h, uint aspects, uint advf, IAdviseSink* pAdvSink)
	{
		CComControlBase* ptr;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 136));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			itr((ms*)((nint)ptr + 24), pAdvSink);
			return 0;
		}
	}

	internal unsafe static int huj(kh* h, uint dwFreeze)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int huk(kh* h, uint dwDrawAspect, int lindex, void* pvAspect, uint* pdwFreeze)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hul(kh* h, uint dwDrawAspect, int lindex, void* pvAspect, tagDVTARGETDEVICE* ptd, HDC__* hicTargetDev, tagLOGPALETTE** ppColorSet)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hun(ki* h, int fActivate)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static int huo(ki* h, int fActivate)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static int hup(ki* h, int fEnterMode)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	/// <summary>
	/// Second window getter for the third host, reached 132 bytes back from its interface pointer.
	/// </summary>
	internal unsafe static int huq(ki* h, HWND__** phwnd)
	{
		CZenrovioFittingNoah3Host* ptr;
		if (h != null)
		{
			ptr = checked((CZenrovioFittingNoah3Host*)((nint)h - 132));
		}
		else
		{
			ptr = null;
		}
		int result = -2147467261;
		checked
		{
			if ((*(int*)((nint)ptr + 72) & 256) != 0)
			{
				return -2147467259;
			}
			if (phwnd != null)
			{
				int hwnd = *(int*)((nint)ptr + 80);
				*(int*)phwnd = hwnd;
				result = ((hwnd != 0) ? 0 : (-2147418113));
			}
			return result;
		}
	}

	internal unsafe static int hur(kj* h, tagLOGPALETTE* pLogPalette)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int huv(kj* h, IAdviseSink* pAdvSink, uint* pdwConnection)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mlz((CComControlBase*)((nint)ptr + 4), pAdvSink, pdwConnection);
			return result;
		}
	}

	internal unsafe static int hux(kj* h, uint dwDrawAspect, tagSIZE* psizel)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mlw((CComControlBase*)((nint)ptr + 4), dwDrawAspect, psizel);
			return result;
		}
	}

	internal unsafe static int hva(kj* h)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static int hvb(kj* h)
	{
		checked
		{
			return 0;
		}
	}

	/// <summary>
	/// Verb handling for the third host. It uses the same verb mapping, with `isn`, `isl`, `isk`
	/// and `isj` on host +128, and returns 262528 for positive verbs.
	/// </summary>
	internal unsafe static int hvd(kj* h, int iVerb, tagMSG* lpmsg, IOleClientSite* pActiveSite, int lindex, HWND__* hwndParent, tagRECT* lprcPosRect)
	{
		CZenrovioFittingNoah3Host* ptr;
		if (h != null)
		{
			ptr = checked((CZenrovioFittingNoah3Host*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		int result;
		checked
		{
			if (!itt((mu*)((nint)ptr + 20), (IUnknown*)pActiveSite))
			{
				result = -2147418113;
			}
			else if (iVerb > 0)
			{
				isn((kj*)((nint)ptr + 128), lprcPosRect, hwndParent);
				result = 262528;
			}
			else
			{
				switch (iVerb + 7)
				{
				case 0:
					result = mlk((CComControlBase*)((nint)ptr + 4), lprcPosRect, hwndParent);
					break;
				case 1:
					result = 0;
					break;
				case 2:
					result = isl((kj*)((nint)ptr + 128), lprcPosRect, hwndParent);
					break;
				case 3:
					result = isk((kj*)((nint)ptr + 128), lprcPosRect, hwndParent);
					break;
				case 4:
					result = isj((kj*)((nint)ptr + 128), lprcPosRect, hwndParent);
					break;
				case 5:
					result = 0;
					break;
				case 6:
				{
					int hr = lyv((CComControlBase*)((nint)ptr + 4), -1, lprcPosRect);
					int collapsedHr = ((hr >= 0) ? 0 : hr);
					hr = collapsedHr;
					result = hr;
					break;
				}
				case 7:
					result = isn((kj*)((nint)ptr + 128), lprcPosRect, hwndParent);
					break;
				default:
					result = -2147467263;
					break;
				}
			}
			return result;
		}
	}

	internal unsafe static int hve(kj* h, uint dwReserved, IDataObject** ppDataObject)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hvf(kj* h, IDataObject* pDataObject, int fCreation, uint dwReserved)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hvg(kj* h, uint dwAssign, uint dwWhichMoniker, IMoniker** ppmk)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hvh(kj* h, uint dwWhichMoniker, IMoniker* pmk)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hvi(kj* h, uint dwSaveOption)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mka((CComControlBase*)((nint)ptr + 4), dwSaveOption);
			return result;
		}
	}

	internal unsafe static int hvj(kj* h, IOleClientSite** ppClientSite)
	{
		CComControlBase* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((CComControlBase*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = mjv((CComControlBase*)((nint)ptr + 4), ppClientSite);
			return result;
		}
	}

	/// <summary>
	/// Passes the host, typed `bg`, straight to `itc` with no +4 step.
	/// </summary>
	internal unsafe static int hvk(kj* h, IOleClientSite* pClientSite)
	{
		bg* ptr;
		int result;
		if (h != null)
		{
			ptr = checked((bg*)((nint)h - 128));
		}
		else
		{
			ptr = null;
		}
		checked
		{
			result = itc(ptr, pClientSite);
			return result;
		}
	}

	/// <summary>
	/// Third host's freeze counter at +68. Each freeze must be balanced by an unfreeze to get back
	/// to the starting count.
	/// </summary>
	internal unsafe static int hvl(kk* h, int bFreeze)
	{
		CZenrovioFittingNoah3Host* ptr;
		if (h != null)
		{
			ptr = checked((CZenrovioFittingNoah3Host*)((nint)h - 124));
		}
		else
		{
			ptr = null;
		}
		int result;
		checked
		{
			if (bFreeze != 0)
			{
				int* freezeCount = (int*)((nint)ptr + 68);
				*freezeCount = unchecked(*freezeCount + 1);
			}
			else
			{
				int* freezeCount = (int*)((nint)ptr + 68);
				*freezeCount = unchecked(*freezeCount + -1);
			}
			result = 0;
			return result;
		}
	}

	internal unsafe static int hvm(kk* h, int dispid)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static int hvn(kk* h, tagMSG* pMsg)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hvo(kk* h, tagCONTROLINFO* pControlInfo)
	{
		int result = -2147467263;
		checked
		{
			return result;
		}
	}

	internal unsafe static int hvp(kl* h)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static int hvq(kl* h, IStorage* pStorage)
	{
		checked
		{
			return 0;
		}
	}

	/// <summary>
	/// Sets bit 128 in the third host's +72 flags.
	/// </summary>
	internal unsafe static int hvu(km* h)
	{
		CZenrovioFittingNoah3Host* ptr;
		if (h != null)
		{
			ptr = checked((CZenrovioFittingNoah3Host*)((nint)h - 116));
		}
		else
		{
			ptr = null;
		}
		int* controlFlags = (int*)((nint)ptr + 72);
		*controlFlags = (*controlFlags | 128);
		checked
		{
			return 0;
		}
	}

	/// <summary>
	/// Null pv goes to `isr`, and otherwise pv goes to `isq`.
	/// </summary>
	internal unsafe static int hwa(void* pv, _GUID* riid, void** ppv)
	{
		int result;
		if (pv == null)
		{
			result = isr(null, riid, ppv);
		}
		else
		{
			result = isq(pv, riid, ppv);
		}
		checked
		{
			return result;
		}
	}

	internal unsafe static sbyte* hwb()
	{
		checked
		{
			return null;
		}
	}

	internal unsafe static int hwj(bg* h, ATL_DRAWINFO* drawInfo)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static uint hwq(bg* h, HTASK__* htaskCallee, uint dwTickCount, uint dwPendingType)
	{
		checked
		{
			return 1u;
		}
	}

	/// <summary>
	/// Third host's retry rule. Reject type 1 returns 0xFFFFFFFF, and otherwise the +32 threshold
	/// is returned only once dwTickCount exceeds it.
	/// </summary>
	internal unsafe static uint hwr(bg* h, HTASK__* htaskCallee, uint dwTickCount, uint dwRejectType)
	{
		if (1u == dwRejectType)
		{
			return unchecked((uint)(-1));
		}
		uint retryDelay = unchecked((uint)(*(int*)((nint)h + 32)));
		return (dwTickCount > retryDelay) ? retryDelay : 0u;
	}

	internal unsafe static uint hws(bg* h, uint dwCallType, HTASK__* htaskCaller, uint dwTickCount, tagINTERFACEINFO* lpInterfaceInfo)
	{
		checked
		{
			return 0u;
		}
	}

	internal unsafe static int hwt(bg* h, char* szContainerApp, char* szContainerObj)
	{
		checked
		{
			return 0;
		}
	}

	internal unsafe static int hwu(bg* h, tagFORMATETC* pFormatEtc)
	{
		checked
		{
			return 0;
		}
	}

	/// <summary>
	/// Registration for the third host, with constant 102.
	/// </summary>
	internal unsafe static int hww(int bRegister)
	{
		return mgp(epr, 102u, bRegister, 0);
	}

	/// <summary>
	/// Reports one type-info entry, or E_POINTER if pctinfo is null.
	/// </summary>
	internal unsafe static int hxc(kr* h, uint* pctinfo)
	{
		int result;
		if (pctinfo == null)
		{
			result = -2147467261;
		}
		else
		{
			uint typeInfoCount = 1u;
			*(int*)pctinfo = (int)typeInfoCount;
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Each of these methods returns its argument unchanged, null included. They only retype or
	/// pass through the pointer, with no offset and no reference counting.
	/// </summary>
	internal unsafe static kr* hxf(kr* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static IModuleHost* hxg(IModuleHost* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static dq* hxh(dq* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static IProvideClassInfo2* hxi(IProvideClassInfo2* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static IProvideClassInfo* hxj(IProvideClassInfo* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static dm* hxk(dm* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static IPersistStreamInit* hxl(IPersistStreamInit* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static IPersist* hxm(IPersist* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static dl* hxn(dl* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static IPersistStorage* hxo(IPersistStorage* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static dk* hxp(dk* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static IOleControl* hxq(IOleControl* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static dj* hxr(dj* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static IOleObject* hxs(IOleObject* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static dh* hxt(dh* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static IOleInPlaceActiveObject* hxu(IOleInPlaceActiveObject* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static dg* hxv(dg* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static IViewObjectEx* hxw(IViewObjectEx* h)
	{
		checked
		{
			return h;
		}
	}

	internal unsafe static IViewObject2* hxx(IViewObject2* h)
	{
		checked
		{
			return h;
		}
	}
}
