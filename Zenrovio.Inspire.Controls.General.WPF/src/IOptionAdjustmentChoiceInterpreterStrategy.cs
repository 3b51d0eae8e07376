namespace Zenrovio.Inspire.Controls.General.WPF
{
   using System;
   using System.Collections.Generic;
   using System.Linq;

   /// <summary>
   /// An adjustment choice I-Option interpreter strategy for the nested Binaural combo box control.
   /// </summary>
   internal class IOptionAdjustmentChoiceInterpreterStrategy : IBinauralComboBoxDataInterpreter
   {
      /// <summary>
      /// Checks the value of the two selections and determines if they are different or not.
      /// </summary>
      /// <param name="selection1"> The first selection to be compared. </param>
      /// <param name="selection2"> The second selection to be compared. </param>
      /// <returns> Whether or not they are different. </returns>
      public bool SelectionsAreDifferent(object selection1, object selection2)
      {
         // Both arguments must be non-null IOptionAdjustmentChoice objects; the caller screens out
         // null, and a wrong type throws InvalidCastException.
         var left = (IOptionAdjustmentChoice)selection1;
         var right = (IOptionAdjustmentChoice)selection2;

         // Choices match only when both ID and Name are equal; Name must be non-null or Equals
         // throws.
         return !left.ID.Equals(right.ID) || !left.Name.Equals(right.Name);
      }

      /// <summary>
      /// Runs through the two sources and determines their differences or similarities.
      /// </summary>
      /// <param name="taper1"> One source that is being compared. </param>
      /// <param name="taper2"> The other source that is being compared. </param>
      /// <returns> Returns pertinent information as to whether they are different or similar. </returns>
      public bool TapersAreDifferent(object taper1, object taper2)
      {
         var left = (IEnumerable<IOptionAdjustmentChoice>)taper1;
         var right = (IEnumerable<IOptionAdjustmentChoice>)taper2;

         // Assumes right has at least as many items as left; the caller checks that the counts are
         // equal. ElementAt and Count re-enumerate the lists, so a long lazy sequence costs
         // quadratic time.
         for (var i = 0; i < left.Count(); i++)
         {
            // Enabled state is compared too, so the same options with one disabled on one side
            // count as different lists.
            if (left.ElementAt(i).ID.Equals(right.ElementAt(i).ID)
               && left.ElementAt(i).Name.Equals(right.ElementAt(i).Name)
               && left.ElementAt(i).IsEnabled.Equals(right.ElementAt(i).IsEnabled))
            {
               continue;
            }

            return true;
         }

         return false;
      }

      /// <summary>
      /// Gets the string that to display based on the information passed in.
      /// </summary>
      /// <param name="item1"> The item being displayed. </param>
      /// <returns> The string of the item name. </returns>
      public string GetDisplayString(object item1)
      {
         // A null item yields a null display string instead of throwing.
         return ((IOptionAdjustmentChoice)item1)?.Name;
      }

      /// <summary>
      /// Gets the item that is selected based on which one is selected.
      /// </summary>
      /// <param name="items"> The items being looked through. </param>
      /// <param name="previouslySelectedItem"> The selected item. </param>
      /// <returns> Which object is going to be displayed. </returns>
      public object GetSelectedItem(IEnumerable<object> items, object previouslySelectedItem)
      {
         IEnumerable<IOptionAdjustmentChoice> options = (IEnumerable<IOptionAdjustmentChoice>)items;

         // previouslySelectedItem is ignored; the first item flagged IsSelected wins, and null is
         // returned if none is flagged.
         return options == null ? null : options.FirstOrDefault(i => i.IsSelected);
      }
   }
}
