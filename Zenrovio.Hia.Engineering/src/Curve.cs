/*
 * A Points collection that can start with 83 zero-valued frequency points and that enumerates
 * through the one-argument CurveEnumerator constructor.
 */
using System;
using System.Collections;

namespace Zenrovio.Hia.Engineering
{
	/// <summary>
	/// This is an extension of the Points class.
	/// 
	/// Engineering SDK
	/// </summary>
	public partial class Curve : Points
	{
		public Curve()
			: this(false)
		{
		}

		public Curve(Boolean fillWithStandard83FrequencyPoints)
		{
			if (fillWithStandard83FrequencyPoints)
			{
				for (int intCounter = 100; intCounter <= 8000; intCounter = intCounter + 100)
				{
					Add(intCounter, 0);
				}
				// The loop adds 80 keys, 100 to 8000 by 100; these three are not among them,
				// giving 83.
				Add(125, 0);
				Add(250, 0);
				Add(750, 0);
			}
		}

		protected override IDictionaryEnumerator InnerGetDictionaryEnumerator()
		{
			return new CurveEnumerator(this);
		}
	}
}
