/*
 * Carries six curves as double arrays under protobuf tags 1 to 6: an on and an off curve for each
 * of Omni, Directional and HfDirectional. Nothing here fixes their lengths.
 */
using ProtoBuf;

namespace Zenrovio.Inspire.Framework.Remoting.ProtoBufDeserialization.FeedbackCanceller
{
    [ProtoContract]
    public class MsgCurvesEntity
    {
        [ProtoMember(1)] public double[] FbcOnOmniCurve;

        [ProtoMember(2)] public double[] FbcOffOmniCurve;

        [ProtoMember(3)] public double[] FbcOnDirectionalCurve;

        [ProtoMember(4)] public double[] FbcOffDirectionalCurve;

        [ProtoMember(5)] public double[] FbcOnHfDirectionalCurve;

        [ProtoMember(6)] public double[] FbcOffHfDirectionalCurve;
    }
}
