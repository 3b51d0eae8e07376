using System;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    /// <summary>
    /// Vecfun 2D Matrix. It is made up from vecfun objects.
    /// 
    /// Example usage:
    ///     Vecfun2DMatrix[0](0)
    ///     Where the preceding index is the vector row number, and the second is the element index.
    /// </summary>
    public class VecfunMatrix
    {
        public Vecfun[] vecfunArray;

        private uint _numberOfVectors;

        /// <summary>
        /// Constructor for the C# VecfunMatrix class to emulate the 2D array which tatra implements.
        /// </summary>
        /// <param name="numberOfElements">length of the vector</param>
        /// <param name="numberOfVecfunObject">The size of the object.</param>
        public VecfunMatrix(uint numberOfElements, uint numberOfVecfunObject)
        {
            // The row count comes from the second argument, and every row gets numberOfElements
            // values.
            _numberOfVectors = numberOfVecfunObject;
            vecfunArray = new Vecfun[numberOfVecfunObject];
            for (int i = 0; i < numberOfVecfunObject; i++)
            {
                vecfunArray[i] = new Vecfun(numberOfElements);
            }
        }

        /// <summary>
        /// Constructor for the C# VecfunMatrix class to emulate the 2D array which tatra implements.  
        /// This can be used for taking a C# 2D array and turning it into a Vecfun2DMatrix in order to be used
        /// in Tatra 2D matrix functions.
        /// </summary>
        /// <param name="inputMatrix">2D Array to turn into the VecfunMatrix object.</param>
        public VecfunMatrix(Single[,] inputMatrix)
        {
            // Row i of the result is row i of the array.
            uint m = (uint)inputMatrix.GetLength(1);
            _numberOfVectors = (uint)inputMatrix.GetLength(0);
            vecfunArray = new Vecfun[_numberOfVectors];

            for (uint i = 0; i < _numberOfVectors; i++)
            {
                vecfunArray[i] = new Vecfun(m);
                for (uint j = 0; j < m; j++)
                {
                    vecfunArray[i].FloatSetValue(inputMatrix[i, j], j);
                }
            }
        }

        /// <summary>
        /// Constructor for the C# VecfunMatrix class to emulate the 2D array which tatra implements.  
        /// This can be used for taking a C# 2D array and turning it into a Vecfun2DMatrix in order to be used
        /// in Tatra 2D matrix functions.
        /// </summary>
        /// <param name="inputMatrix">2D Array to turn into the VecfunMatrix object.</param>
        public VecfunMatrix(Single[][] inputMatrix)
        {
            // Every row takes the length of row 0, so the jagged array must be non-empty and its
            // rows no shorter than row 0.
            uint m = (uint)inputMatrix[0].Length;
            _numberOfVectors = (uint)inputMatrix.Length;
            vecfunArray = new Vecfun[_numberOfVectors];

            for (uint i = 0; i < _numberOfVectors; i++)
            {
                vecfunArray[i] = new Vecfun(m, inputMatrix[i]);
            }
        }

        /// <summary>
        /// Constructor for the C# VecfunMatrix class to emulate the 2D array which tatra implements.  
        /// This can be used for taking a C# 2D array and turning it into a Vecfun2DMatrix in order to be used
        /// in Tatra 2D matrix functions.
        /// </summary>
        /// <param name="inputMatrix">2D Array to turn into the VecfunMatrix object.</param>
        public VecfunMatrix(double[][] inputMatrix)
        {
            // Every row takes the length of row 0, and a row shorter than row 0 will not fit. An
            // empty outer array fails on the first access.
            uint m = (uint)inputMatrix[0].Length;
            uint index = 0;
            _numberOfVectors = (uint)inputMatrix.Length;
            vecfunArray = new Vecfun[_numberOfVectors];

            for (uint i = 0; i < _numberOfVectors; i++)
            {
                vecfunArray[i] = new Vecfun(m);
                // The values are converted from double to float.
                vecfunArray[i].DoubleSet(inputMatrix[i], m, 0, ref index);
            }
        }

        /// <summary>
        /// Get the length of the vector matrix.
        /// </summary>
        public uint GetNumberOfVector { get { return _numberOfVectors; } }
    }
}
