/*
 * Holds the points of an audiometric curve as an observable collection. It can be rebuilt from a
 * Curve and turned into a compact text form.
 */
using System.Linq;
using System.Text;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.MVC;


namespace Zenrovio.Inspire.CounselingTools.HearingLossSimulator
{
    public class AudiometricCurve : AddRangeObservableCollection<AudiometricPoint>
    {
        /// <summary>
        /// Clear raises a Reset, and then each Add notifies on its own. Every point is built as
        /// Normal and not hidden.
        /// </summary>
        public void PopulateCurve(Curve curve)
        {
            this.Clear();
            for (int i = 0; i < curve.Count; i++)
            {
                this.Add(new AudiometricPoint(curve.GetKey(i), curve.GetByIndex(i), AudiogramPointType.Normal));
            }
        }

        /// <summary>
        /// Two points (500, 20) and (1000, 35) give "500,20:1000,35:". An empty curve gives "".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (AudiometricPoint pt in this)
            {
                sb.Append(pt.ToString());
                sb.Append(":");
            }

            return sb.ToString();
        }


    }
}
