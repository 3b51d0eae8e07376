using System;

namespace Zenrovio.Hia.Engineering.Firmware.Tatra
{
    /// <summary>
    /// Vecfun 3D Matrix. It is made up from VecfunMatrix objects.
    /// 
    /// Example usage:
    ///     Vecfun3DMatrix[0][0](0)
    ///     Where the preceding index is the main matricx index, second is the vector RowIndex, and third is the object index.
    /// </summary>
    public class Vecfun3DMatrix
    {
        /// <summary>
        /// Index the matrix, then the row vector, then the element.
        /// </summary>
        public VecfunMatrix[] vecfunMatrix;

        uint _numberOfMatrices;

        /// <summary>
        /// Constructor for the C# Vecfun3DMatrix class to emulate the 3D array which tatra implements.
        /// </summary>
        /// <param name="numberOfElements">length of the vector</param>
        /// <param name="numberOfVecfunObject">The size of the 2D VecfunMatrix portion of the 3D.</param>
        public Vecfun3DMatrix(uint numberOfElements, uint numberOfVecfunObject, uint numberOfMatrices)
        {
            // Each matrix has numberOfVecfunObject rows of numberOfElements values.
            _numberOfMatrices = numberOfMatrices;
            vecfunMatrix = new VecfunMatrix[numberOfMatrices];
            for (int j = 0; j < numberOfMatrices; j++)
            {
                vecfunMatrix[j] = new VecfunMatrix(numberOfElements, numberOfVecfunObject);
            }
        }

        /// <summary>
        /// Constructor for the C# VecfunMatrix class to emulate the 2D array which tatra implements.  
        /// This can be used for taking a C# 2D array and turning it into a Vecfun2DMatrix in order to be used
        /// in Tatra 2D matrix functions.
        /// 
        /// This constructor takes in a 3D array, in which each 2D array is turned into the VecfunMatrix class.
        /// </summary>
        /// <param name="inputMatrix">3D Array to turn into the Vecfun3DMatrix object.</param>
        public Vecfun3DMatrix(Single[,,] inputMatrix)
        {
            // Dimension 0 picks the matrix, dimension 1 picks the row, and dimension 2 picks the
            // element.
            uint m = (uint)inputMatrix.GetLength(1);
            uint n = (uint)inputMatrix.GetLength(2);
            _numberOfMatrices = (uint)inputMatrix.GetLength(0);
            vecfunMatrix = new VecfunMatrix[_numberOfMatrices];

            for (uint j = 0; j < _numberOfMatrices; j++)
            {
                // The arguments go as (element count, row count), which matches the VecfunMatrix
                // constructor order.
                vecfunMatrix[j] = new VecfunMatrix(n, m);
                for (uint i = 0; i < m; i++)
                {
                    for (uint k = 0; k < n; k++)
                    {
                        vecfunMatrix[j].vecfunArray[i].FloatSetValue(inputMatrix[j, i, k], k);
                    }
                }
            }
        }

    }
}
