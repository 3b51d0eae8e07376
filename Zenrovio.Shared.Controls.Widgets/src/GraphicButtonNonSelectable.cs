using System;
using System.Linq;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
    #region GraphicButtonNonSelectable Class

    ///<summary>
    ///A GraphicButton that can't receive focus.
    ///</summary>
    ///<overview>
    ///<para>Derived from the GraphicButton Class, the GraphicButtonNonSelectable Class creates a GraphicButton control that will not receive focus if the user clicks on it.</para>
    ///</overview>
    public class GraphicButtonNonSelectable : GraphicButton {
        #region Constructors

        ///<summary>
        ///Default Constructor. Constructs a new GraphicButtonNonSelectable Object.
        ///</summary>
        public GraphicButtonNonSelectable() {
            // Clears ControlStyles.Selectable so a click never moves focus to this button.
            Selectable = false;
        }
        #endregion
    }
    #endregion
}
