/*
 * Supplies the environment line break, which CatStringExtension passes as format argument {1}.
 */
using System;
using System.Windows;

namespace Inspire.Setup.Translation
{
    public class CATSupport
    {
        public static String NewLine
        {
            get
            {
                return Environment.NewLine;
            }
        }
    }
}
