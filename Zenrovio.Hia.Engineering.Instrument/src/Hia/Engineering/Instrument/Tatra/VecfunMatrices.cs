using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware.Tatra;
namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// This class will hold the 3D matrix
    /// of vecfun matrices
    /// </summary>
    public class Vecfun3DMatrix
    {
        /// <summary>
        /// vecfun array
        /// </summary>
        public VecfunMatrix[] vecfunMatrix;

        /// <summary>
        /// number of matrices
        /// </summary>
        private uint _numberOfMatrices;

        /// <summary>
        /// This constructor will take number of
        /// of matrices and number of vecfun objects 
        /// and number of elements to create an vecfun matrix array
        /// </summary>
        /// <param name="numberOfElements">number of elements inside each vecfun</param>
        /// <param name="numberOfVecfunObject">number of vecfun objects in each matrix</param>
        /// <param name="numberOfMatrices">number of matrices</param>
        public Vecfun3DMatrix(uint numberOfElements, uint numberOfVecfunObject, uint numberOfMatrices)
        {
            _numberOfMatrices = numberOfMatrices;
            // Every matrix in the array gets the same vector count and the same vector length.
            vecfunMatrix = new VecfunMatrix[numberOfMatrices];

            for (int i = 0; i < numberOfMatrices; i++)
            {
                vecfunMatrix[i] = new VecfunMatrix(numberOfElements, numberOfVecfunObject);
            }
        }

        /// <summary>
        ///  This constructor will take a float 3D matrix and create vecfun matrix array 
        /// </summary>
        /// <param name="inputMatrix">float 3D matrix</param>
        public Vecfun3DMatrix(float[,,] inputMatrix)
        {
            // Dimension 1 chooses the Vecfun and dimension 2 the element within it.
            uint numberOfElements = (uint)inputMatrix.GetLength(1);
            uint numberOfVecfunObject = (uint)inputMatrix.GetLength(2);
            _numberOfMatrices = (uint)inputMatrix.GetLength(0);

            vecfunMatrix = new VecfunMatrix[_numberOfMatrices];
            for (uint i = 0; i < _numberOfMatrices; i++)
            {
                // The VecfunMatrix constructor takes the element length first and the vector count
                // second, so this builds numberOfElements vectors, each numberOfVecfunObject long.
                vecfunMatrix[i] = new VecfunMatrix(numberOfVecfunObject, numberOfElements);
                for (uint j = 0; j < numberOfElements; j++)
                {
                    for (uint k = 0; k < numberOfVecfunObject; k++)
                    {
                        vecfunMatrix[i].vecfunArray[j].FloatSetValue(inputMatrix[i, j, k], k);
                    }
                }
            }
        }

    }

	/// <summary>
	/// This class will hold the matrices
	/// of vector function (vecfun)
	/// </summary>
	public class VecfunMatrix
	{
		/// <summary>
		/// vecfun array
		/// </summary>
		public Vecfun[] vecfunArray;

		/// <summary>
		/// number of vector in vecfun
		/// </summary>
		private uint _numberOfVectors;

		/// <summary>
		/// ctor setting up the array of vecfun objects
		/// </summary>
		/// <param name="numberOfElements">
		/// number of vector inside vecfun
		/// </param>
		/// <param name="numberOfVecfunObject">
		/// number of vecfun object in the matrix
		/// </param>
		public VecfunMatrix( uint numberOfElements, uint numberOfVecfunObject )
		{
			// The vector count is the second argument. The first argument is the length of each
			// Vecfun.
			_numberOfVectors = numberOfVecfunObject;
			vecfunArray = new Vecfun[numberOfVecfunObject];
			for( int i = 0; i < numberOfVecfunObject; i++ )
			{
				vecfunArray[i] = new Vecfun( numberOfElements );
			}
		}

		public VecfunMatrix( float[,] inputMatrix )
		{
			// Each row of the 2D array becomes one Vecfun whose length is the column count.
			uint numberOfElements = ( uint ) inputMatrix.GetLength( 1 ); 
			_numberOfVectors = ( uint ) inputMatrix.GetLength( 0 );

			vecfunArray = new Vecfun[_numberOfVectors];
			for( uint i = 0; i < _numberOfVectors; i++ )
			{
				vecfunArray[i] = new Vecfun( numberOfElements );
				for( uint j = 0; j < numberOfElements; j++ )
				{
					vecfunArray[i].FloatSetValue( inputMatrix[i, j], j );
				}
			}
		}

		public VecfunMatrix(float[][] inputMatrix)
		{
			// The element length is taken from the first row only, so an empty outer array throws
			// here. Every row is assumed to be that length.
			uint numberOfElements = (uint)inputMatrix[0].Length;
			_numberOfVectors = (uint)inputMatrix.Length;
			vecfunArray = new Vecfun[_numberOfVectors];
			for (uint i = 0; i < _numberOfVectors; i++)
			{
				vecfunArray[i] = new Vecfun(numberOfElements, inputMatrix[i]);
            }

		}

        public VecfunMatrix(double[][] inputMatrix) 
        {
            // Like the float overload, this needs at least one row, and every row is treated as
            // being the first row's length.
            uint numberOfElements = (uint)inputMatrix[0].Length;
            uint actualLength = 0;
            _numberOfVectors = (uint)inputMatrix.Length;
            vecfunArray = new Vecfun[_numberOfVectors];
            for (uint i = 0; i < _numberOfVectors; i++)
            {
                vecfunArray[i] = new Vecfun(numberOfElements);
                // actualLength is shared across rows and is not checked afterwards.
                vecfunArray[i].DoubleSet(inputMatrix[i], numberOfElements, 0, ref actualLength);
            }
        }

		/// <summary>
		/// returns the length of the matrix
		/// </summary>
		public uint GetNumberOfVector
		{
			get
			{
				return _numberOfVectors;
			}
		}

	}

}
