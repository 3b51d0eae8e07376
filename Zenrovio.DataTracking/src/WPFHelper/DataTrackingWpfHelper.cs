/*
 * Records clicks on WPF buttons by hooking every ButtonBase in a visual tree. On each click it
 * builds a slash-separated path from the button up through its visual ancestors. EnumVisual must
 * run on a tree before its clicks are seen, and AddControlUIDToTrack lists the Uids whose clicks
 * raise ControlClicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Management;
using System.Windows.Media;
using System.Windows;

namespace Zenrovio.DataTracking.WPFHelper
{
   public class DataTrackingWpfHelper
   {
      private WeakMulticastDelegate<EventHandler> _ControlClicked;

      public void AddControlUIDToTrack(string uid)
      {
         _controlsToTrack.Add(uid);
      }

      public string ControlID { get; private set; }

      /// <summary>
      /// Walks the whole subtree depth first. Calling it twice on the same tree attaches
      /// Button_Click twice, and each click is then handled twice.
      /// </summary>
      public void EnumVisual(Visual myVisual)
      {
         for (int i = 0; i < VisualTreeHelper.GetChildrenCount(myVisual); i++)
         {

            Visual childVisual = (Visual)VisualTreeHelper.GetChild(myVisual, i);
            //here you can check type of control and register your event      
            if (childVisual is System.Windows.Controls.Primitives.ButtonBase)
            {
               (childVisual as System.Windows.Controls.Primitives.ButtonBase).Click += new RoutedEventHandler(Button_Click);
            }
            EnumVisual(childVisual);
         }
      }

      void Button_Click(object sender, RoutedEventArgs e)
      {
         DependencyObject element = sender as DependencyObject;
         // ControlID is rebuilt from empty on every click and runs from innermost to outermost.
         // Example: a button with Uid "Save" inside a panel with Uid "Bar" gives "/Save/Bar".
         // Elements with neither a Uid nor a Control Name add nothing.
         ControlID = string.Empty;
         while (element != null)
         {
            if (element is UIElement)
            {
               UIElement uiElement = element as UIElement;
               string uId = uiElement.Uid;
               if (!string.IsNullOrEmpty(uId))
               {
                  ControlID += "/" + uId;
               }
               else if (uiElement is System.Windows.Controls.Control)
               {
                  string name = (uiElement as System.Windows.Controls.Control).Name;
                  if (!string.IsNullOrEmpty(name))
                  {
                     ControlID += "/" + name;
                  }
               }

               // Checked at each ancestor, so a tracked container raises the event for any button
               // inside it, and several tracked ancestors raise it several times. The sender is
               // always the clicked button, and ControlID at that moment holds only the path up to
               // the current element.
               if (_controlsToTrack.Contains(uId))
               {
                  if (_ControlClicked != null)
                  {
                     _ControlClicked.Invoke.Invoke(sender, EventArgs.Empty);
                  }
               }
            }


            element = VisualTreeHelper.GetParent(element);
         }
      }
      /// <summary>
      /// Uids to track. Only Contains is used, so duplicates have no extra effect.
      /// </summary>
      private IList<string> _controlsToTrack = new List<string>();
      [WeakEvent("_ControlClicked")]
      public event EventHandler ControlClicked
      {
         // Handlers are kept in _ControlClicked through WeakMulticastDelegate's Add and Remove,
         // and Button_Click invokes that field.
         add { WeakMulticastDelegate<EventHandler>.Add(ref _ControlClicked, value); }
         remove { WeakMulticastDelegate<EventHandler>.Remove(ref _ControlClicked, value); }
      }
   }

}
