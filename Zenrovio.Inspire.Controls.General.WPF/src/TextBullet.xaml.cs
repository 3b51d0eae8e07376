/*
 * Defines a user control whose visual tree is loaded from its XAML, and which exposes four
 * dependency properties: the bullet text, text wrapping, text trimming and a Uid string. None of
 * them has a change callback, so a value takes effect only through whatever the markup binds to
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public partial class TextBullet : UserControl
    {
        public TextBullet()
        {
            // Builds the tree from the XAML, so named elements exist only after this call returns.
            InitializeComponent();
        }

        #region Properties

        #region Dependency Properties
        public string BulletText
        {
            get { return (string)GetValue(BulletTextProperty); }
            set { SetValue(BulletTextProperty, value); }
        }
        public static readonly DependencyProperty BulletTextProperty =
            DependencyProperty.Register("BulletText", typeof(string), typeof(TextBullet));

       

        public TextWrapping TextWrapping
        {
            get { return (TextWrapping)GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }
        /// <summary>
        /// Defaults to Wrap, so long bullet text goes onto more lines instead of being cut off at
        /// the edge.
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register("TextWrapping", typeof(TextWrapping), 
            typeof(TextBullet), new PropertyMetadata(TextWrapping.Wrap));


        public TextTrimming TextTrimming
        {
            get { return (TextTrimming) GetValue(TextTrimmingProperty); }
            set { SetValue(TextTrimmingProperty, value); }
        }
        /// <summary>
        /// Defaults to None, so text that overflows is clipped with no ellipsis.
        /// </summary>
        public static readonly DependencyProperty TextTrimmingProperty =
            DependencyProperty.Register("TextTrimming", typeof(TextTrimming),
            typeof(TextBullet), new PropertyMetadata(TextTrimming.None));


        public string TextBlockUid
        {
            get { return (string) GetValue(TextBlockUidProperty); }
            set { SetValue(TextBlockUidProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so its default value is null.
        /// </summary>
        public static readonly DependencyProperty TextBlockUidProperty =
            DependencyProperty.Register("TextBlockUid", typeof (string), typeof (TextBullet));

        #endregion
        #endregion
    }
}
