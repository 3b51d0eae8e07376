/*
 * Defines XML-serializable models for a user-controls report. GestureBasedUserControlModel keeps
 * its left and right side models in a private pair. XML sees only GestureName and the
 * SerializedSideModels array, while the per-side convenience properties are ignored by XML and
 * read or write the pair directly. When the array is deserialized, the pair is reset to blank
 * models and each non-null entry is placed by its own Side. UserControlsReportControlModel wraps a
 * list of these models together with a CurrentSide that raises change notifications.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion;
using Zenrovio.Shared.Controls.WPF;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;
using System.Xml.Serialization;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls
{
    [XmlRoot(Namespace = "clr-namespace:Zenrovio.Inspire.FittingViews.WPF.UserControls;assembly=Zenrovio.Inspire.FittingViews.WPF")]
    public class GestureBasedUserControlModel
    {
        [XmlAttribute]
        public string GestureName { get; set; }

        [XmlIgnore]
        public string RightGesture
        {
            get { return genericPairSideModels.GetValue(Side.Right).Gesture; }
            set { genericPairSideModels.GetValue(Side.Right).Gesture = value; }
        }

        [XmlIgnore]
        public string LeftGesture
        {
            get { return genericPairSideModels.GetValue(Side.Left).Gesture; }
            set { genericPairSideModels.GetValue(Side.Left).Gesture = value; }
        }

        [XmlIgnore]
        public UserControlEarToEarData RightEarToEarData
        {
            // Side models made with the parameterless constructor have no ear-to-ear data, so this
            // can return null.
            get { return genericPairSideModels.GetValue(Side.Right).UserControlEarToEarData; }
            set { genericPairSideModels.GetValue(Side.Right).UserControlEarToEarData = value; }
        }

        [XmlIgnore]
        public UserControlEarToEarData LeftEarToEarData
        {
            get { return genericPairSideModels.GetValue(Side.Left).UserControlEarToEarData; }
            set { genericPairSideModels.GetValue(Side.Left).UserControlEarToEarData = value; }
        }

        [XmlIgnore]
        public List<GestureBasedUserControlSideModel> SideModels
        {
            get
            {
                // Builds a new list on each read and also stamps Side onto each stored model; for
                // example, the left model gets Side = Left before it is written out, which lets
                // the setter place it correctly on reload.
                var resultList = new List<GestureBasedUserControlSideModel>();
                foreach (var supportedSide in SideHelper.GenericBinauralSingleSideIterator)
                {
                    var sideModel = genericPairSideModels.GetValue(supportedSide);
                    sideModel.Side = supportedSide;
                    resultList.Add(sideModel);
                }
                return resultList;
            }
            set
            {
                // Resetting first means a side missing from the incoming list ends up with a blank
                // model instead of a stale one, and a null list leaves both sides blank.
                genericPairSideModels.SetValues(new GestureBasedUserControlSideModel(), new GestureBasedUserControlSideModel());

                if (value == null)
                {
                    return;
                }
                // Null entries are skipped; if two entries share a Side, the later one overwrites
                // the earlier one.
                foreach (var sideModel in value.Where(x => x != null))
                {
                    genericPairSideModels.SetValue(sideModel.Side, sideModel);
                }
            }
        }

        /// <summary>
        /// Serialized form of SideModels. An array is read whole and then passed to the setter.
        /// </summary>
        [XmlArray("GestureBasedUserControlModel.SideModels")]
        public GestureBasedUserControlSideModel[] SerializedSideModels
        {
            // Goes through SideModels, so the serialized entries carry freshly stamped Side
            // values.
            get { return SideModels.ToArray(); }
            set { SideModels = value == null ? null : value.ToList(); }
        }

        private GenericPair<GestureBasedUserControlSideModel> genericPairSideModels = new GenericPair<GestureBasedUserControlSideModel>(new GestureBasedUserControlSideModel(), new GestureBasedUserControlSideModel());
    }

    /// <summary>
    /// Lets XAML give a side model's ear-to-ear data as element content, without a property
    /// element.
    /// </summary>
    [ContentProperty("UserControlEarToEarData")]
    public class GestureBasedUserControlSideModel
    {
        [XmlAttribute]
        public Side Side { get; set; }

        [XmlAttribute]
        public string Gesture { get; set; }

        [XmlElement("UserControlEarToEarData")]
        public UserControlEarToEarData UserControlEarToEarData { get; set; }
    }

    public class UserControlEarToEarData
    {
        [XmlAttribute]
        public bool IsE2ESupported { get; set; }

        [XmlAttribute]
        public bool IsE2EEnabled { get; set; }

        [XmlAttribute]
        public bool IsE2ESelected { get; set; }
    }

    [XmlRoot(Namespace = "clr-namespace:Zenrovio.Inspire.FittingViews.WPF.UserControls;assembly=Zenrovio.Inspire.FittingViews.WPF")]
    public class UserControlsReportControlModel : PropertyChangedViewModel
    {
        #region PropertyHolders

        private Side currentSide;

        #endregion PropertyHolders

        /// <summary>
        /// No initializer, so Gestures stays null until it is assigned or deserialized.
        /// </summary>
        [XmlArray("UserControlsReportControlModel.Gestures")]
        public List<GestureBasedUserControlModel> Gestures { get; set; }

        [XmlAttribute]
        public Side CurrentSide
        {
            get
            {
                return currentSide;
            }
            set
            {
                SetProperty(ref currentSide, value, () => CurrentSide);
            }
        }
    }
}
