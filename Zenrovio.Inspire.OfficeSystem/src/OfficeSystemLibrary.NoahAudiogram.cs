using System.Collections;
using System.IO;
using System.Xml;
using Zenrovio.AudiogramModule.Data;
using Zenrovio.Hia.Audiology;
using AudiogramSide = Zenrovio.Hia.Audiology.Side;
using NoahSide = Zenrovio.AudiogramModule.Data.Side;

namespace Zenrovio.Inspire.OfficeSystem
{
    public abstract partial class OfficeSystemLibrary
    {
        /// <summary>
        /// Only this code selects DataConverter200. Any other value, 100 included, is read with
        /// DataConverter100.
        /// </summary>
        private const int NOAH_AUDIOGRAM_FORMAT_200 = 200;

        /// <summary>
        /// Reads an audiogram record kept in NOAH's public audiogram format (200, else 100) with Zenrovio.AudiogramModule.Data's converters, as
        /// Zenrovio.Inspire.GlobalViews.WPF's audiogram editor does, into the audiogram state XML: air, bone and UCL curves of both sides.
        /// </summary>
        protected void GetLatestAudiogram(int audiogramFormat, byte[] data, OfficeSystemAudiogram audiogram)
        {
            // Null data clears the audiogram XML instead of leaving an earlier one in place.
            if (data == null) { audiogram.SetAudiogramXml(null); return; }
            SessionData session = audiogramFormat == NOAH_AUDIOGRAM_FORMAT_200
                ? new DataConverter200().SetAudiogramData(data)
                : new DataConverter100().SetAudiogramData(data);
            Audiogram result = new Audiogram();
            // Each side is set on its own because the NOAH and audiology Side enums are distinct
            // types.
            result.SetATLCurve(AudiogramSide.Left, ToAudiogramCurve(session, PureToneAudiogramType.Air, NoahSide.Left));
            result.SetATLCurve(AudiogramSide.Right, ToAudiogramCurve(session, PureToneAudiogramType.Air, NoahSide.Right));
            result.SetBoneThresholdCurve(AudiogramSide.Left, ToAudiogramCurve(session, PureToneAudiogramType.Bone, NoahSide.Left));
            result.SetBoneThresholdCurve(AudiogramSide.Right, ToAudiogramCurve(session, PureToneAudiogramType.Bone, NoahSide.Right));
            result.SetUCLCurve(AudiogramSide.Left, ToAudiogramCurve(session, PureToneAudiogramType.UCL, NoahSide.Left));
            result.SetUCLCurve(AudiogramSide.Right, ToAudiogramCurve(session, PureToneAudiogramType.UCL, NoahSide.Right));
            using (MemoryStream stream = new MemoryStream())
            {
                result.SerializeState(stream, true);
                // Serializing leaves the position at the end, so without this rewind Load would
                // read nothing.
                stream.Seek(0, SeekOrigin.Begin);
                XmlDocument audiogramXml = new XmlDocument();
                audiogramXml.Load(stream);
                audiogram.SetAudiogramXml(audiogramXml);
            }
        }

        private static AudiogramCurve ToAudiogramCurve(SessionData session, PureToneAudiogramType curveType, NoahSide side)
        {
            AudiogramCurve curve = new AudiogramCurve();
            ArrayList points = session.GetPointsForToneCurve(curveType, side);
            // Without points the curve comes back empty, never null.
            if (points == null) return curve;
            foreach (TonePoint point in points)
                if (point.Intensity1 != AudiogramDataConstants.UndefInt && !curve.ContainsKey(point.Freq1))
                    curve.Add(point.Freq1, new AudiogramPoint(point.Intensity1));
            return curve;
        }
    }
}
