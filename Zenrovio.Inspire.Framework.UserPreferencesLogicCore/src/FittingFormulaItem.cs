/*
 * Holds one fitting formula with the user preference it belongs to, a string key for its display
 * text, a linear flag and an optional list of required firmware. The display text is translated
 * lazily on the first ToString call and then cached. Clone builds a new item from the same
 * constructor arguments.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using InspireStringEnums;

namespace Zenrovio.Inspire.Framework.UserPreferencesLogicCore
{
	public class FittingFormulaItem
    {
        private FittingFormula _fittingFormula;
        private UserPreference _userPreference;
        private string _displayName;
        private InspireStringKeys _stringKey;
        private bool _isFormulaLinear = false;
        private bool _requiresSpecificFirmware = false;
        private List<Firmware> _firmwaresSupported = null;

		public FittingFormulaItem(UserPreference up, FittingFormula ff, InspireStringKeys inspireStringKey, bool isFormulaLinear, List<Firmware> firmwaresSupported = null)
        {
            _fittingFormula = ff;
            _userPreference = up;
            _stringKey = inspireStringKey;
            _isFormulaLinear = isFormulaLinear; 
            // Any non-null list, even an empty one, marks the item as needing specific firmware;
            // null marks it as needing none.
            _requiresSpecificFirmware = (firmwaresSupported != null);
            _firmwaresSupported = firmwaresSupported;
        }

        private string DisplayName
        {
            get
            {
                // The translation is looked up on first use and a non-null result is kept, so
                // later ToString calls skip UITranslator.
                if (_displayName == null)
                {
                    _displayName = UITranslator.GetString(_stringKey);
                }

                return _displayName;
            }
        }

        public FittingFormula FittingFormula
        {
            get
            {
                return _fittingFormula;
            }
        }

        public UserPreference UserPreference
        {
            get
            {
                return _userPreference;
            }
        }

        public bool IsFormulaLinear
        {
            get { return _isFormulaLinear; }
        }

        public bool RequiresSpecificFirmware
        {
            get { return _requiresSpecificFirmware; }
        }

        public List<Firmware> FirmwaresSupported
        {
            get { return _firmwaresSupported; }
        }

        public FittingFormulaItem Clone()
        {
            FittingFormulaItem ffi;
            // The clone gets the same firmware list reference, not a copy, so changes to that list
            // show through both items. The clone's display-name cache starts empty, so its text is
            // translated again.
            if(RequiresSpecificFirmware)
                ffi = new FittingFormulaItem(_userPreference, _fittingFormula, _stringKey, _isFormulaLinear, FirmwaresSupported);
            else
                ffi = new FittingFormulaItem(_userPreference, _fittingFormula, _stringKey, _isFormulaLinear);

            return ffi;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
