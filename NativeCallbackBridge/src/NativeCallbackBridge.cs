using System;
using System.Runtime.InteropServices;
using TelririaProgrammerCoreNative;

internal static unsafe partial class NativeCallbackBridge
{
    private const uint ShortStringCapacity = 16u;
    private const int StringCapacityOffset = 20;
    private const int CandidateIdOffset = 4;
    private const int CandidateTextOffset = 28;
    private const int FunctionImplOffset = 36;

    private const int OfferFunctionOffset = 8;
    private const int CandidateFunctionOffset = 48;
    private const int ConnectionStateFunctionOffset = 88;
    private const int DataChannelStateFunctionOffset = 128;
    private const int DataChannelMessageFunctionOffset = 168;
    private const int StatisticsFunctionOffset = 208;

    // Reads a native std::string, which keeps short text inline and longer text on the heap.
    internal static string ReadNativeString(void* nativeString)
    {
        // Starts by assuming the text sits inline at the start of the object. For example, a
        // stored capacity of 15 keeps the inline buffer, while 16 or more switches to the heap
        // pointer stored in the first pointer-sized bytes.
        sbyte* characters = (sbyte*)nativeString;
        if (*(uint*)((byte*)nativeString + StringCapacityOffset) >= ShortStringCapacity)
        {
            characters = *(sbyte**)nativeString;
        }

        // Reads up to the first zero byte, so the text must be zero-terminated. Bytes are widened
        // one by one, not decoded as UTF-8.
        return new string(characters);
    }

    /// <summary>
    /// The slot holds an IntPtr made by GCHandle.ToIntPtr. A zero slot, such as one cleared by
    /// FreeHandle, makes GCHandle.FromIntPtr throw.
    /// </summary>
    internal static T GetTarget<T>(void* handleSlot) where T : class
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)handleSlot);
        return (T)handle.Target;
    }

    /// <summary>
    /// Each handle made by CopyHandle or elsewhere must be freed exactly once through its own slot.
    /// </summary>
    internal static void FreeHandle(void* handleSlot)
    {
        GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)handleSlot);
        handle.Free();
        *(IntPtr*)handleSlot = IntPtr.Zero;
    }

    /// <summary>
    /// Allocates a second strong handle to the same managed object instead of sharing the source
    /// handle. Both slots then keep the target alive and must be freed separately.
    /// </summary>
    internal static void* CopyHandle(void* targetSlot, void* sourceSlot)
    {
        GCHandle source = GCHandle.FromIntPtr(*(IntPtr*)sourceSlot);
        *(IntPtr*)targetSlot = GCHandle.ToIntPtr(GCHandle.Alloc(source.Target));
        return targetSlot;
    }

    internal static void OnLogMessage(void* closure, void* message)
    {
        string logMessage = ReadNativeString(message);
        GetTarget<OnSetLoggingCallbackDelegate>(closure).Invoke(logMessage);
    }

    internal static void OnLocalOfferReady(void* closure, void* sdp)
    {
        string sdpText = ReadNativeString(sdp);
        GetTarget<OnLocalOfferReadyDelegate>(closure).Invoke(sdpText);
    }

    internal static void OnLocalCandidateGenerated(void* closure, ICECandidate* candidate)
    {
        IceCandidate managedCandidate = default(IceCandidate);
        // The candidate layout is an int label at offset 0, then two native strings at offsets 4
        // and 28. Those offsets are 24 bytes apart, which fits the capacity field at offset 20
        // inside each string.
        managedCandidate.label = *(int*)candidate;
        managedCandidate.id = ReadNativeString((byte*)candidate + CandidateIdOffset);
        managedCandidate.candidate = ReadNativeString((byte*)candidate + CandidateTextOffset);
        GetTarget<OnLocalCandidatesGeneratedDelegate>(closure).Invoke(managedCandidate);
    }

    internal static void OnDataChannelMessage(void* closure, byte* data, uint size)
    {
        // A size above int.MaxValue turns negative in this cast, and the allocation then throws.
        byte[] buffer = new byte[(int)size];
        // When size is zero, this skips the copy and leaves the empty array, so data is never read
        // and may be null.
        if (size != 0u)
        {
            Marshal.Copy(new IntPtr(data), buffer, 0, (int)size);
        }

        GetTarget<OnDataChannelMessageDelegate>(closure).Invoke(buffer);
    }

    internal static void OnStatisticsAvailable(void* closure, void* statistics)
    {
        string statisticsText = ReadNativeString(statistics);
        GetTarget<OnStatisticsAvailableDelegate>(closure).Invoke(statisticsText);
    }

    internal static void OnDataChannelStateChange(void* closure, bool* isOpened)
    {
        // Reads the raw byte, so any non-zero value counts as open, not only 1.
        bool opened = *(byte*)isOpened != 0;
        GetTarget<OnDataChannelStateChangeDelegate>(closure).Invoke(opened);
    }

    internal static void OnPeerConnectionStateChange(void* closure, ICEConnectionState* state)
    {
        // Reads the native state as a plain int and casts it straight to IceState, with no range
        // check.
        GetTarget<OnPeerConnectionStateChangeDelegate>(closure).Invoke((IceState)(*(int*)state));
    }

    // A native std::function is empty when its implementation pointer is null.
    private static bool HasTarget(byte* function)
    {
        return *(void**)(function + FunctionImplOffset) != null;
    }

    internal static void ForwardLocalOffer(TelririaProgrammerCallbackImplementer* implementer, void* sdp)
    {
        // Each Forward method finds its own function slot inside the implementer. The slots are 40
        // bytes apart, at 8, 48, 88, 128, 168 and 208.
        byte* function = (byte*)implementer + OfferFunctionOffset;
        // A slot with no function set is skipped quietly, so the event is dropped and no error is
        // raised.
        if (HasTarget(function))
        {
            InvokeStringFunction(function, sdp);
        }
    }

    internal static void ForwardLocalCandidate(TelririaProgrammerCallbackImplementer* implementer, ICECandidate* candidate)
    {
        byte* function = (byte*)implementer + CandidateFunctionOffset;
        if (HasTarget(function))
        {
            InvokeCandidateFunction(function, candidate);
        }
    }

    internal static void ForwardConnectionState(TelririaProgrammerCallbackImplementer* implementer, ICEConnectionState* state)
    {
        byte* function = (byte*)implementer + ConnectionStateFunctionOffset;
        if (HasTarget(function))
        {
            InvokeStateFunction(function, state);
        }
    }

    internal static void ForwardDataChannelState(TelririaProgrammerCallbackImplementer* implementer, bool isOpened)
    {
        byte* function = (byte*)implementer + DataChannelStateFunctionOffset;
        if (HasTarget(function))
        {
            InvokeBoolFunction(function, isOpened);
        }
    }

    internal static void ForwardDataChannelMessage(TelririaProgrammerCallbackImplementer* implementer, byte* data, uint size)
    {
        byte* function = (byte*)implementer + DataChannelMessageFunctionOffset;
        if (HasTarget(function))
        {
            InvokeDataFunction(function, data, size);
        }
    }

    internal static void ForwardStatistics(TelririaProgrammerCallbackImplementer* implementer, void* statistics)
    {
        byte* function = (byte*)implementer + StatisticsFunctionOffset;
        if (HasTarget(function))
        {
            // Statistics reuse the string path that offers use, because both carry a single native
            // string.
            InvokeStringFunction(function, statistics);
        }
    }
}
