/*
 * Groups a fixed set of WolaFunReal vectors of one element count, built in the constructor. Set
 * fills the first numberOfVectors of them with one value, as WolaAf does to seed its per-tap
 * powers.
 */
using System;

namespace Zenrovio.Hia.Engineering.Firmware.Roxo
{
    public class WolaFunRealMatrix
    {
        public readonly WolaFunReal[] realMatrix;

        public WolaFunRealMatrix(UInt32 numberOfElements, UInt32 numberOfVectors)
        {
            realMatrix = new WolaFunReal[(int)numberOfVectors];
            for (UInt32 v = 0; v < numberOfVectors; v++)
            {
                realMatrix[v] = new WolaFunReal(numberOfElements);
            }
        }

        public void Set(UInt32 numberOfElements, UInt32 numberOfVectors, float realValue)
        { // set real value to all 32 bits, all vectors and elements
            for (UInt32 vector = 0; vector < numberOfVectors; vector++)
            {
                realMatrix[vector].Set(numberOfElements, realValue);
            }
        }
    }
}
