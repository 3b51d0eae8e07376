/*
 * An observable list of SelectionInput with lookups by display text and by key; both lookups scan
 * the list in order.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
  public class SelectionInputs : ObservableCollection<SelectionInput>, IUnitTest
  {
    [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
    public bool ContainsMatch(object item)
    {
      // The argument must be a SelectionInput, and matching compares Text only.
      var retVal = false;
      foreach (SelectionInput input in this)
      {
        if (input.Text == ((SelectionInput)item).Text)
        {
          retVal = true;
          break;
        }
      }
      return retVal;
    }

    public SelectionInput this[string key]
    {
      // Returns the first input whose Key matches, or null when none does.
      get
      {
        foreach (SelectionInput input in this)
        {
          if (input.Key == key)
          {
            return input;
          }
        }
        return null;
      }
    }

  }
}
