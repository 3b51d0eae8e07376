using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Data;


using Zenrovio.Hia.Engineering.Firmware.Tatra;
namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// A class which contain all required variable neccessary for Tatra firmware.
    /// The required variable has value, label, type and size, which can assign or get
    /// using the corresponding properties and method call.
    /// </summary>
    public class ElectricalFirmwareTatraParameter
    {
        /// <summary>
        /// Set together with _type and _uSize by every constructor and setter; the label stays
        /// fixed unless ParameterLabel is assigned.
        /// </summary>
        private ElectricalFirmwareTatraParameterLabel _firmwareLabel;
        /// <summary>
        /// Element count of whichever store _type selects: vector length for Double and Integer,
        /// pair count for List, row count for DoubleMatrix and HearingAidState.
        /// </summary>
        private UInt32 _uSize;
        /// <summary>
        /// Shows which of the backing fields below holds the current value. Setters replace the
        /// store they use but never clear the others, so a field for another type can still hold
        /// data.
        /// </summary>
        private ElectricalFirmwareTatraParameterType _type;

        // These parameters are used only for list
        private SortedList<int, double> _listValue;

        //  These parameters are used for different operation like get/set 
        //  according to their type

        // For num
        private double[] _doubleValue;
        //used for for2/Se
        private double[][] _doubleMatrix;
        //Used for int
        private int[] _integerValue;
        //used for hearingAidsatte
        private HearingAidState[][] _hearingAidState;

        /// <summary>
        /// Leaves every store null with size 0. Reading DoubleScalar or IntScalar before a setter
        /// runs throws.
        /// </summary>
        public ElectricalFirmwareTatraParameter()
        {
            _uSize = 0;
            _type = ElectricalFirmwareTatraParameterType.NotAssigned;
            _firmwareLabel = ElectricalFirmwareTatraParameterLabel.NotAssigned;

        }
        public ElectricalFirmwareTatraParameter(
                ElectricalFirmwareTatraParameterLabel firmwareLabel)
        {
            _uSize = 0;
            _type = ElectricalFirmwareTatraParameterType.NotAssigned;
            _firmwareLabel = firmwareLabel;
        }
        /// <summary>
        /// This contructor should call when non-scalar double values assigned to variable.
        /// </summary>
        /// <param name="firmwareLabel">firmware label string</param>
        /// <param name="doubleValue">double vector values</param>
        public ElectricalFirmwareTatraParameter(
                    ElectricalFirmwareTatraParameterLabel firmwareLabel,
                    double[] doubleValue)
        {
            // Takes the length from the argument, so a null array throws here. An empty array
            // gives size 0 and an empty store.
            _uSize = (UInt32)doubleValue.Length;

            _doubleValue = new double[_uSize];
            // Copies the elements, so later changes to the caller's array do not reach this
            // parameter. The DoubleValue setter, by contrast, keeps the caller's array itself.
            doubleValue.CopyTo(_doubleValue, 0);

            _type = ElectricalFirmwareTatraParameterType.Double;
            _firmwareLabel = firmwareLabel;
        }
        /// <summary>
        /// This contructor should call when scalar double value assigned to variable.
        /// </summary>
        /// <param name="firmwareLabel">firmware label string</param>
        /// <param name="doubleValue">double scalar value</param>
        public ElectricalFirmwareTatraParameter(
                    ElectricalFirmwareTatraParameterLabel firmwareLabel,
                    double doubleValue)
        {

            // A scalar is stored as a one-element vector, so DoubleValue and DoubleScalar read the
            // same store.
            _uSize = 1;

            _doubleValue = new double[_uSize];
            _doubleValue[0] = doubleValue;

            _type = ElectricalFirmwareTatraParameterType.Double;
            _firmwareLabel = firmwareLabel;
        }


        /// <summary>
        /// This contructor should call when non-scalar integer values assigned to variable.
        /// </summary>
        /// <param name="firmwareLabel">firmware label string</param>
        /// <param name="integerValue">integer vector values</param>
        public ElectricalFirmwareTatraParameter(
                    ElectricalFirmwareTatraParameterLabel firmwareLabel,
                    int[] integerValue)
        {
            _uSize = (UInt32)integerValue.Length;

            _integerValue = new int[_uSize];
            // Copies the elements, as the double vector constructor does. The IntValue setter
            // keeps the caller's array instead.
            integerValue.CopyTo(_integerValue, 0);

            _type = ElectricalFirmwareTatraParameterType.Integer;
            _firmwareLabel = firmwareLabel;
        }

        /// <summary>
        /// This contructor should call when list values assigned to variable.
        /// </summary>
        /// <param name="firmwareLabel">firmware label string</param>
        /// <param name="listValue">set of paired values to assign with list varirable</param>
        public ElectricalFirmwareTatraParameter(
                    ElectricalFirmwareTatraParameterLabel firmwareLabel,
                    SortedList<int, double> listValue)
        {
            _firmwareLabel = firmwareLabel;


            // Size is the number of key/value pairs. Duplicate keys cannot occur because
            // SortedList rejects them.
            _uSize = (UInt32)listValue.Count;

            // A new SortedList is built from the argument, so later edits to the caller's list are
            // not seen here.
            _listValue = new SortedList<int, double>(listValue);
            _type = ElectricalFirmwareTatraParameterType.List;
        }

        #region Basic Get Set Properties for size, type values and label

        /// <summary>
        /// Parameter for assigning or receiving Parameter firmware label associated
        /// in this class of the corresponding variable.
        /// </summary>
        public ElectricalFirmwareTatraParameterLabel ParameterLabel
        {
            get
            {
                return _firmwareLabel; ;
            }
            set
            {
                _firmwareLabel = value;
            }
        }

        /// <summary>
        /// Paramter getting  only type(that is not assigned,boolean, interger, Double),
        ///  size in this variable.
        /// </summary>
        public ElectricalFirmwareTatraParameterType GetParameterType
        {
            get
            {
                return _type;
            }
        }

        /// <summary>
        /// Paramter for getting  only size of type(boolean, interger, Double, etc)
        /// in this variable.
        /// </summary>
        public UInt32 GetParameterSize
        {
            get
            {

                return _uSize;
            }
        }

        #endregion

        #region Get and Set Double Values


        /// <summary>
        /// Paramter for assigning or receiving non scalar double values
        /// associated in this class of the corresponding variable.
        /// </summary>
        public double[] DoubleValue
        {
            set
            {

                // Keeps a reference to the caller's array, so changes made through either side are
                // visible to both. A null value throws when the length is read on the next line.
                _doubleValue = value;

                _uSize = (UInt32)_doubleValue.Length;
                _type = ElectricalFirmwareTatraParameterType.Double;
            }

            get
            {

                return _doubleValue;
            }
        }

        /// <summary>
        /// Paramter for assigning or receiving scalar double value
        /// associated in this class of the corresponding variable.
        /// </summary>
        public double DoubleScalar
        {
            set
            {

                _uSize = 1;
                _type = ElectricalFirmwareTatraParameterType.Double;

                // Each assignment allocates a fresh one-element array. An array handed out earlier
                // by DoubleValue is left unchanged.
                _doubleValue = new double[_uSize];

                // copy only send data into set
                _doubleValue[0] = value;
            }

            get
            {

                // Returns only the first element even when a vector is stored. Throws when no
                // double value has been set.
                return _doubleValue[0];
            }
        }

        /// <summary>
        /// Paramter for assigning or receiving non- scalar double value
        /// associated in this class of the corresponding variable
        /// </summary>
        public Vecfun DoubleValueVecfun
        {
            set
            {

                // The buffer is sized to the incoming Vecfun's length before DoubleGet fills it.
                _doubleValue = new double[value.GetLength];

                // _uSize is passed as the out-count of DoubleGet. It is then overwritten below, so
                // the stored size is always value.GetLength, whatever count DoubleGet reports.
                value.DoubleGet(ref _doubleValue, value.GetLength, 0, ref _uSize);

                _type = ElectricalFirmwareTatraParameterType.Double;
                _uSize = value.GetLength;
            }

            get
            {

                // Wraps the current double store in a new Vecfun on every read.
                Vecfun returnType = new Vecfun((UInt32)_doubleValue.Length, _doubleValue);
                return returnType;
            }
        }

        /// <summary>
        /// Paramter for assigning or receiving non- scalar double value
        /// associated in this class of the corresponding variable
        /// </summary>
        public VecfunMatrix DoubleValueVecfunMatrix
        {
            set
            {
                // Every row is sized from the first vector's length, so the value must hold at
                // least one vector. A longer later vector is read only up to this length.
                UInt32 length = value.vecfunArray[0].GetLength;
                UInt32 actualLength = 0;

                _doubleMatrix = new double[value.GetNumberOfVector][];

                for (UInt32 i = 0; i < value.GetNumberOfVector; i++)
                {
                    _doubleMatrix[i] = new double[length];
                    // actualLength is reused across rows and its result is not checked.
                    value.vecfunArray[i].DoubleGet(ref _doubleMatrix[i], length, 0, ref actualLength);
                }


                _type = ElectricalFirmwareTatraParameterType.DoubleMatrix;
                // For a matrix the size is the number of rows, not the total element count.
                _uSize = value.GetNumberOfVector;
            }

            get
            {

                // Builds a new VecfunMatrix from the stored rows on every read.
                VecfunMatrix returnType = new VecfunMatrix(_doubleMatrix);
                return returnType;
            }

        }

        #endregion

        #region Get and Set Int Values

        /// <summary>
        /// Paramter for assigning or receiving non scalar integer values
        /// associated in this class of the corresponding variable.
        /// </summary>
        public int[] IntValue
        {
            set
            {

                // Keeps the caller's array by reference, as the DoubleValue setter does.
                _integerValue = value;

                _uSize = (UInt32)_integerValue.Length;
                _type = ElectricalFirmwareTatraParameterType.Integer;
            }

            get
            {

                return _integerValue;
            }
        }

        /// <summary>
        /// Paramter for assigning or receiving scalar integer value
        /// associated in this class of the corresponding variable.
        /// </summary>
        public int IntScalar
        {
            set
            {

                _uSize = 1;
                _type = ElectricalFirmwareTatraParameterType.Integer;

                _integerValue = new int[_uSize];

                _integerValue[0] = value;
            }

            get
            {

                // Returns only the first element and throws when no integer value has been set.
                return _integerValue[0];
            }
        }

        #endregion

        #region List
        /// <summary>
        /// This function will be used for getting corresponding value associated with Vecfun key.
        /// </summary>
        /// <param name="listKey">Vecfun keys</param>
        /// <param name="vecfunValue">Vecfun values</param>
        /// <param name="isCorrectKey">get information whether the ListKey correct or wrong</param>
        public void SetListValueVecfun(Vecfun listKey, ref Vecfun vecfunValue, ref bool isCorrectKey)
        {
            // The key check is made against the stored pairs. vecfunValue is filled only when the
            // keys match, and is otherwise left as it was.
            isCorrectKey = listKey.FloatMatchKey(_listValue, (UInt32)_listValue.Count);

            if (isCorrectKey)
            {
                vecfunValue.FloatCopyListValue(_listValue);
            }
        }


        public void GetListValue(Vecfun vecfunKey, Vecfun vecfunValue)
        {
            // Despite its name, this method replaces the stored list with pairs built from the two
            // Vecfuns, then updates the type and size to match.
            vecfunValue.FloatGetList(vecfunKey, vecfunValue.GetLength, out _listValue);
            _type = ElectricalFirmwareTatraParameterType.List;
            _uSize = (UInt32)_listValue.Count;

        }

        #endregion

        #region Hearing Aid state
        /// <summary>
        /// Paramter for assigning or receiving Hear Aid state
        /// associated in this class of the corresponding variable.
        /// </summary>
        public HearingAidState[][] GetHearingAidState
        {
            set
            {


                _hearingAidState = value;
                // Size counts the outer array only, not the states inside each row.
                _uSize = (UInt32)_hearingAidState.Length;
                _type = ElectricalFirmwareTatraParameterType.HearingAidState;

            }

            get
            {

                return _hearingAidState;
            }
        }

        #endregion


    }


}
