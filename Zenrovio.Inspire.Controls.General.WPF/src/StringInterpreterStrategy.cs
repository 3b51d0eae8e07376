namespace Zenrovio.Inspire.Controls.General.WPF
{
   using System.Collections.Generic;
   using System.Linq;

   /// <summary>
   /// An interpreter to display the string information in the binaural combo box control.
   /// </summary>
   internal class StringInterpreterStrategy : IBinauralComboBoxDataInterpreter
   {
      /// <summary>
      /// Checks the value of the two selections and determines if they are different or not.
      /// </summary>
      /// <param name="selection1"> The first selection to be compared. </param>
      /// <param name="selection2"> The second selection to be compared. </param>
      /// <returns> Whether or not they are different. </returns>
      public bool SelectionsAreDifferent(object selection1, object selection2)
      {
         var left = (string)selection1;
         var right = (string)selection2;

         // Ordinal, case-sensitive comparison, for example "Low" and "low" are different. A null
         // left value throws; the caller screens out null.
         return !left.Equals(right);
      }

      /// <summary>
      /// Runs through the two sources and determines their differences or similarities.
      /// </summary>
      /// <param name="taper1"> One source that is being compared. </param>
      /// <param name="taper2"> The other source that is being compared. </param>
      /// <returns> Returns pertinent information as to whether they are different or similar. </returns>
      public bool TapersAreDifferent(object taper1, object taper2)
      {
         var left = (IEnumerable<string>)taper1;
         var right = (IEnumerable<string>)taper2;

         for (var i = 0; i < left.Count(); i++)
         {
            // A null entry on the left throws; right must have at least left's count.
            if (!left.ElementAt(i).Equals(right.ElementAt(i)))
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Gets the string that to display based on the information passed in.
      /// </summary>
      /// <param name="item1"> The item being displayed. </param>
      /// <returns> The string item that was being passed in. </returns>
      public string GetDisplayString(object item1)
      {
         // Null passes through as a null display string.
         return (string)item1;
      }

      /// <summary>
      /// Gets the item that is selected based on which one is selected.
      /// </summary>
      /// <param name="items"> The items being looked through. </param>
      /// <param name="previouslySelectedItem"> The selected item. </param>
      /// <returns> Which object is going to be displayed. </returns>
      public object GetSelectedItem(IEnumerable<object> items, object previouslySelectedItem)
      {
         var strings = (IEnumerable<string>)items;
         var previousItem = (string)previouslySelectedItem;

         // The previous string is kept only while it still appears in the new list, otherwise
         // null. A null items argument throws here.
         return strings.Contains(previousItem) ? previousItem : null;
      }
   }
}
